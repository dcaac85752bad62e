/*
 * A popup page reused through one lazily created instance, whose binding context callers replace
 * with a session view model. Tapping the background closes every open popup, and an app-wide
 * refresh event reloads its XAML.
 */
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaRen.Core.Views.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderSessionsByPopupT : PopupPage
    {
        private static  OrderSessionsByPopupT _instance;

        public OrderSessionsByPopupT()
        {
            InitializeComponent();
            CloseWhenBackgroundIsClicked = true;

            App.ViewRefreshHandler += RefreshHandler;
        }

        public void ChangeBindingContext(ViewModels.Common.SessionViewModel vm)
        {
            BindingContext = vm;
        }

        internal static OrderSessionsByPopupT Instance()
        {
            // Builds the page on the first call and returns that same object afterwards.
            return _instance = _instance ?? new OrderSessionsByPopupT();
        }

        protected override bool OnBackgroundClicked()
        {
            // The pop is started without awaiting it, and returning true marks the tap as handled.
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync();

            return true;
        }

        void RefreshHandler(object sender, EventArgs e)
        {
            InitializeComponent();
        }
    }
}
