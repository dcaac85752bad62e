/*
 * Lazily creates one shared popup, which callers fetch through Instance() and point at a
 * CandidatesViewModel with ChangeBindingContext. It reloads its XAML on the app-wide refresh
 * event, and tapping the background closes every open popup.
 */
using System;
using Rg.Plugins.Popup.Services;
using SysaRen.Core.ViewModels.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaRen.Core.Views.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderCandidatesByPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Created on first Instance() call and never cleared, so later calls reuse it.
        /// </summary>
        private static OrderCandidatesByPopup _instance = null;

        public OrderCandidatesByPopup()
        {
            InitializeComponent();
            CloseWhenBackgroundIsClicked = true;
            // A static event now references this page.
            App.ViewRefreshHandler += RefreshHandler;
        }

        public void ChangeBindingContext(CandidatesViewModel vm)
        {
            BindingContext = vm;
        }

        #region Singleton

        internal static OrderCandidatesByPopup Instance()
        {
            if (_instance == null)
                _instance = new OrderCandidatesByPopup();
            return _instance;
        }

        private void RefreshHandler(object sender, EventArgs e)
        {
            InitializeComponent();
        }

        #endregion Singleton

        protected override bool OnBackgroundClicked()
        {
            // Pops every popup on the stack, not just this one, without awaiting.
            PopupNavigation.Instance.PopAllAsync();
            return true;
        }
    }
}
