/*
 * Code-behind for a XAML resource dictionary compiled at build time. The constructor calls
 * InitializeComponent to load the resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace SysaRen.Core.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewStyles : ResourceDictionary
    {
        public ViewStyles()
        {
            InitializeComponent();
        }
    }
}
