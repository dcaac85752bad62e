using System;
using SysaRen.Core.ViewModels.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaRen.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SyncPage : ContentPage
    {
        private readonly SyncViewModel _viewModel;
        private readonly EventHandler _refreshHandler;
        public SyncPage()
        {
            InitializeComponent();
            // The page is shown without a navigation bar.
            NavigationPage.SetHasNavigationBar(this, false);
            _viewModel = new SyncViewModel();
            BindingContext = _viewModel;
        }

        protected override void OnDisappearing()
        {
            App.ViewRefreshHandler -= _refreshHandler;
            _viewModel.OnDisappearing();
            base.OnDisappearing();
        }

        protected async override void OnAppearing()
        {
            App.ViewRefreshHandler += _refreshHandler;
            _viewModel.OnAppearing();
            base.OnAppearing();
            // Loading is awaited only after the view model and base class have handled appearing,
            // so the page shows before data arrives; as this is an async void override, an
            // exception here cannot be caught by the caller.
            await _viewModel.InitializeAsync();
        }

        void ExpandButton_Clicked(object sender, EventArgs e)
        {
            // Expanding an entry changes its height, so the native list must be redrawn to show
            // it.
            listViewTransferts.ForceNativeTableUpdate();
        }

        void CompletedExpandButton_Clicked(object sender, EventArgs e)
        {
            listViewCompletedTransferts.ForceNativeTableUpdate();
        }
    }
}
