/*
 * A popup page, shared through a lazily created single instance, that binds to a SessionViewModel,
 * closes all popups on a background tap and reloads its XAML whenever the app raises its view
 * refresh event.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using SysaRen.Core.ViewModels.Common;

namespace SysaRen.Core.Views.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderSessionsByPopup : PopupPage
    {
        /// <summary>
        /// Set by Instance() on its first call and returned unchanged afterwards.
        /// </summary>
        private static OrderSessionsByPopup _instance;

        public OrderSessionsByPopup()
        {
            InitializeComponent();
            CloseWhenBackgroundIsClicked = true;
            App.ViewRefreshHandler += RefreshHandler;
        }

        public void ChangeBindingContext(SessionViewModel vm)
        {
            BindingContext = vm;
        }
        
        internal static OrderSessionsByPopup Instance()
        {
            return _instance ?? (_instance = new OrderSessionsByPopup());
        }
        
        protected override bool OnBackgroundClicked()
        {
            PopupNavigation.Instance.PopAllAsync();
            return true;
        }

        private void RefreshHandler(object sender, System.EventArgs e)
        {
            // Reloads the XAML, so the page's content is rebuilt on each refresh event.
            InitializeComponent();
        }
    }
}
