/*
 * Defines a Rg.Plugins.Popup page whose whole content and layout come from its paired XAML, which
 * is compiled at build time.
 */
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages.Animations;
using Rg.Plugins.Popup.Animations;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace SysaRen.Core.Views.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SaveModifsPopup : PopupPage
    {
        public SaveModifsPopup()
        {
            // Builds the controls declared in the XAML; named elements stay unset until this call.
            InitializeComponent();
        }
    }
}
