using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaRen.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EpreuveDetailsPageT : ContentPage
    {
        /// <summary>
        /// Layout is compiled from the paired XAML at build time, not parsed at runtime.
        /// </summary>
        public EpreuveDetailsPageT()
        {
            // Must run before any named XAML element is accessed.
            InitializeComponent();
        }
    }
}
