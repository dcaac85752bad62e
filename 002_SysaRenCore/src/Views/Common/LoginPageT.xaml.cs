/*
 * A login page whose bindings come from a LoginViewModel taken from DependencyService. Built after
 * a disconnect, it first clears the remembered password and the in-memory user. While shown, it
 * subscribes to App.ViewRefreshHandler to rebuild its XAML, and it clears the password field when
 * hidden.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SysaRen.Core.ViewModels.Common;

namespace SysaRen.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPageT : ContentPage
    {
        private readonly LoginViewModel _viewModel;
        private readonly EventHandler _refreshHandler;

        public LoginPageT(bool justDisconnected = false)
        {
            NavigationPage.SetHasNavigationBar(this, false);

            _viewModel = DependencyService.Get<LoginViewModel>();
            // App.Jeton is copied into Settings.Jeton before being emptied, so these two lines
            // must stay in this order.
            if (justDisconnected)
            {
                _viewModel.RememberMe = false;
                SysaRen.Core.Helpers.Settings.Password = "";
                SysaRen.Core.Helpers.Settings.Jeton = App.Jeton;
                App.Jeton = "";
                App.CurrentUser = new Models.User();
            }
            InitializeComponent();
            BindingContext = _viewModel;
            // Held in a field so the same delegate instance can be removed in OnDisappearing; a
            // new lambda there would not unsubscribe.
            _refreshHandler = (s, ev) => InitializeComponent();
        }

        protected override void OnDisappearing()
        {
            App.ViewRefreshHandler -= _refreshHandler;
            PasswordEntryT.Text = "";
            base.OnDisappearing();
        }

        protected override async void OnAppearing()
        {
            App.ViewRefreshHandler += _refreshHandler;
            base.OnAppearing();
            await _viewModel.InitializeAsync();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height); //must be called
            if (this.Width < this.Height)
            {
            }
        }

        protected override bool OnBackButtonPressed()
        {
            ShowConfirmPopup_CloseApp();
            // Returning true cancels the default back navigation, so the app closes only after the
            // user confirms.
            return true;
        }

        private void ShowConfirmPopup_CloseApp()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                bool answer = await DisplayAlert(string.Empty, Helpers.ResxHelper.GetString("DoYouWantToExit"), Helpers.ResxHelper.GetString("Yes"), Helpers.ResxHelper.GetString("No"));
                if (answer)
                {
                    // Only a "Yes" answer sends the CloseApp message.
                    MessagingCenter.Send("MyApp", "CloseApp");
                }
            });
        }
    }
}
