/*
 * Shows sessions through a view model taken from DependencyService, with the navigation bar
 * hidden. While the page is visible it listens to App.ViewRefreshHandler, and each refresh reloads
 * the XAML and resets the title.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SysaRen.Core.ViewModels.Common;

namespace SysaRen.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SessionsPage : ContentPage
    {

        private readonly SessionViewModel _myViewModel;

        public SessionsPage()
        {

            InitializeComponent();
            _myViewModel = DependencyService.Get<SessionViewModel>();

            BindingContext = _myViewModel;

            NavigationPage.SetHasNavigationBar(this, false);

        }

        protected override async void OnAppearing()
        {

            // Subscribe before the awaited load so that a refresh raised during initialization is
            // still handled.
            App.ViewRefreshHandler += RefreshHandler;

            await _myViewModel.InitializeAsync();
            base.OnAppearing();

        }

        protected override void OnDisappearing()
        {

            // Unsubscribing keeps the static App event from calling into, and holding, a hidden
            // page.
            App.ViewRefreshHandler -= RefreshHandler;

            _myViewModel.OnDisappearing();
            base.OnDisappearing();
            
        }

        private void RefreshHandler(object sender, EventArgs e)
        {

            // Rerunning InitializeComponent adds the XAML toolbar items again, so clearing first
            // avoids duplicates.
            ToolbarItems.Clear();
            InitializeComponent();
            _myViewModel.Title = SysaRen.Core.Resources.Resources.Sessions_ToUpper;

        }

    }

}
