/*
 * Hands out one lazily created popup through Instance, binds it to a CandidatesViewModel on
 * request, and re-runs its XAML setup whenever the app raises its view refresh event. Tapping the
 * background pops every open popup.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using SysaRen.Core.ViewModels.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaRen.Core.Views.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderCandidatesUserByPopup : PopupPage
    {
        static OrderCandidatesUserByPopup _instance;

        public OrderCandidatesUserByPopup()
        {
            InitializeComponent();
            CloseWhenBackgroundIsClicked = true;
            App.ViewRefreshHandler += RefreshHandler;
        }
        public void ChangeBindingContext(CandidatesViewModel vm)
        {
            BindingContext = vm;
        }

        internal static OrderCandidatesUserByPopup Instance()
        {
            // Later calls reuse the cached popup, so its binding context carries over between
            // showings.
            return _instance ?? (_instance = new OrderCandidatesUserByPopup());
        }

        void RefreshHandler(object sender, EventArgs e)
        {
            InitializeComponent();
        }

        protected override bool OnBackgroundClicked()
        {
            // Pops the whole popup stack, not just this page, without awaiting it.
            PopupNavigation.Instance.PopAllAsync(true);
            return true;
        }

    }
}
