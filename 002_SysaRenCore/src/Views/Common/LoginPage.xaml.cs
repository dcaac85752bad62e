/*
 * Shows the login screen bound to a LoginViewModel from DependencyService, and when opened after a
 * disconnect first clears the remembered password and session state. While visible, it listens to
 * App.ViewRefreshHandler so an app-wide refresh rebuilds its XAML. Back presses ask for
 * confirmation and send a CloseApp message rather than navigating back.
 */
using System;
using SysaRen.Core.ViewModels.Common;
using SysaRen.Core.Helpers;
using SysaRen.Core.Services;
using SysaRen.Core.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaRen.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : Xamarin.Forms.ContentPage
    {
        private readonly LoginViewModel _viewModel;
        private readonly EventHandler _refreshHandler;
        public LoginPage(bool justDisconnected = false)
		{
            _viewModel = DependencyService.Get<LoginViewModel>();
            if (justDisconnected)
            {
                _viewModel.RememberMe = false;
                Settings.Password = "";
                // App.Jeton is copied into Settings before it is blanked on the next line, so
                // these two steps cannot swap.
                Settings.Jeton = App.Jeton;
                App.Jeton = "";
                App.CurrentUser = new User();
            }
            InitializeComponent();
			BindingContext = _viewModel;
            // The delegate is kept in a field so OnDisappearing removes the exact instance that
            // OnAppearing added.
            _refreshHandler = (s, ev) => InitializeComponent();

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

            // The typed password is cleared so it is gone when the page shows again.
            PasswordEntry.Text = "";
            base.OnDisappearing();
        }

        protected override bool OnBackButtonPressed()
        {
            ShowConfirmPopup_CloseApp();
            // Returning true blocks the default back navigation and leaves the choice to the
            // popup.
            return true;
        }

        private void ShowConfirmPopup_CloseApp()
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
            {
                var answer = await DisplayAlert(string.Empty, ResxHelper.GetString("DoYouWantToExit"), ResxHelper.GetString("Yes"), ResxHelper.GetString("No"));
                if (answer)
                {
                    MessagingCenter.Send(("MyApp"), "CloseApp");
                }
            });
        }
    }
}
