/*
 * Shows candidate data in a popup page that is created once and reused through Instance(); callers
 * set its view model with ChangeBindingContext, an app-wide refresh event reloads its XAML, and
 * tapping the background closes all open popups.
 */
using Rg.Plugins.Popup.Services;
using System;
using SysaRen.Core.ViewModels.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaRen.Core.Views.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderCandidatesTabletByPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Created on the first Instance() call and reused afterwards.
        /// </summary>
        private static OrderCandidatesTabletByPopup _instance;

        public OrderCandidatesTabletByPopup()
        {
            InitializeComponent();

            CloseWhenBackgroundIsClicked = true;

            App.ViewRefreshHandler += RefreshHandler;
        }

        public void ChangeBindingContext(CandidatesViewModel vm)
        {
            BindingContext = vm;
        }

        internal static OrderCandidatesTabletByPopup Instance() => _instance ?? (_instance = new OrderCandidatesTabletByPopup());

        void RefreshHandler(object sender, EventArgs e)
        {
            InitializeComponent();
        }

        protected override bool OnBackgroundClicked()
        {
            // Not awaited; returning true marks the background click as handled.
            PopupNavigation.Instance.PopAllAsync();

            return true;
        }
    }
}
