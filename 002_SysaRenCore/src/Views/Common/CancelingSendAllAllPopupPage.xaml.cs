using Xamarin.Forms.Xaml;

namespace SysaRen.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CancelingSendAllAllPopupPage : BasePopupPage
    {
        /// <summary>
        /// Popup page with no logic of its own; content comes from its XAML via
        /// InitializeComponent.
        /// </summary>
        public CancelingSendAllAllPopupPage()
        {
            InitializeComponent();
        }
    }
}
