/*
 * Shows the main menu bound to a view model taken from DependencyService, with the navigation bar
 * hidden. While visible, it listens to App.ViewRefreshHandler to rebuild its XAML, and each
 * appearance awaits view model initialization.
 */
using System;

using Xamarin.Forms;
using SysaRen.Core.ViewModels.Common;
using Xamarin.Forms.Xaml;

namespace SysaRen.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainMenuPage : ContentPage
    {
        /// <summary>
        /// Kept in a field so the same delegate instance that is added in OnAppearing can be
        /// removed in OnDisappearing.
        /// </summary>
        readonly EventHandler _refreshHandler;
        private readonly MainMenuViewModel _viewModel;

        public MainMenuPage()
        {
            _viewModel = DependencyService.Get<MainMenuViewModel>();
            InitializeComponent();

            BindingContext = _viewModel;
            _refreshHandler = (s, ev) =>
            {
                InitializeComponent();
            };

            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override async void OnAppearing()
        {
            App.ViewRefreshHandler += _refreshHandler;
            base.OnAppearing();
            await _viewModel.InitializeAsync();
        }

        protected override void OnDisappearing()
        {
            App.ViewRefreshHandler -= _refreshHandler;

            base.OnDisappearing();
        }

        private void OnTappedNavigateToSessions(object sender, EventArgs e)
        {
            // All three taps send the message "OnElementClicked" with a string sender, so
            // subscribers tell the destinations apart only by the sender value.
            MessagingCenter.Send<string, object>("NavigateToSessions", "OnElementClicked", null);
        }

        private void OnTappedNavigateToCandidates(object sender, EventArgs e)
        {
            MessagingCenter.Send<string, object>("NavigateToCandidates", "OnElementClicked", null);
        }

        private void OnTappedNavigateToDocumentation(object sender, EventArgs e)
        {
            MessagingCenter.Send<string, object>("NavigateToDocumentation", "OnElementClicked", null);
        }
    }
}
