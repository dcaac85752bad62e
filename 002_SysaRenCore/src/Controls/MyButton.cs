/*
 * Subclass of Button that adds no members or behavior.
 */
using Xamarin.Forms;

namespace SysaRen.Core.Controls
{
    public class MyButton : Button
    {
        public MyButton()
        {
        }
    }
}
