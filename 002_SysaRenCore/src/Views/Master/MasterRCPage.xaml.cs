/*
 * Fills a page with the current user's last name, first name and identifier, fills them again
 * after a language switch, and logs the user out. While the page is visible it subscribes to
 * App.ViewRefreshHandler with a handler that reloads its XAML and sends "OnMasterPageRefresh".
 * Logging out resets session flags, stops the inactivity check and pushes a modal login page.
 */
using System;

using SysaRen.Core.Helpers;
using SysaRen.Core.Services;
using SysaRen.Core.Views.Common;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaRen.Core.Views.Master
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterRCPage : ContentPage
    {
        /// <summary>
        /// Kept in a field so OnDisappearing removes the same delegate instance it added, since an
        /// identical new lambda would not match.
        /// </summary>
        readonly EventHandler _refreshHandler;

        public MasterRCPage()
        {
            InitializeComponent();
            NomUser.Text = App.CurrentUser.Nom;
            PrenomUser.Text = App.CurrentUser.Prenom;
            IdUser.Text = App.CurrentUser.Identifiant;

            _refreshHandler = (s, ev) =>
            {
                InitializeComponent();
                MessagingCenter.Send(this, "OnMasterPageRefresh");
            };
        }

        protected override void OnDisappearing()
        {
            App.ViewRefreshHandler -= _refreshHandler;
            base.OnDisappearing();
        }

        protected override void OnAppearing()
        {
            // Subscribed only while visible, so a hidden page is not refreshed.
            App.ViewRefreshHandler += _refreshHandler;
            base.OnAppearing();
        }

        private async void ModifyLanguage(object sender, EventArgs e)
        {
            // The labels are set again only after the switch has finished.
            await ResxHelper.Switch_ResxFile();
            NomUser.Text = App.CurrentUser.Nom;
            PrenomUser.Text = App.CurrentUser.Prenom;
            IdUser.Text = App.CurrentUser.Identifiant;
        }

        private void Disconnect(object sender, EventArgs e)
        {

            // Runs on the main thread because it replaces the navigation stack.
            Device.BeginInvokeOnMainThread(() =>
            {
                ClearViewModelHelper.ClearCandidateViewModel();
                App.IsComingFromSession = false;
                App.CandidateListIsInitialized = false;
                App.UserIsLoggedOut = true;
                DependencyService.Get<Services.Interfaces.IInactivityCheckService>().StopInactivtyCheck();
                QuatavioDataService.Instance.PhotoIsLoaded = false;
                App.NavPage = new NavigationPage(new LoginPage(true));
                Application.Current.MainPage.Navigation.PushModalAsync(App.NavPage);
            });
        }
    }
}
