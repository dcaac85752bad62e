/*
 * Side menu page that shows the signed-in user's name and upper-cased identifier, toggles between
 * the main menu and an account panel, switches language and logs out. While visible it subscribes
 * a handler to App.ViewRefreshHandler that rebuilds the page from XAML and broadcasts
 * "OnMasterPageRefresh" through MessagingCenter. Logout resets shared App state and pushes a new
 * login page modally.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SysaRen.Core.Services;
using SysaRen.Core.Views.Common;
using SysaRen.Core.Helpers;

namespace SysaRen.Core.Views.Master
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterPage : ContentPage
    {
        public ListView ListView { get => listView; }
        public ListView AccountListView { get => accountListView; }
        /// <summary>
        /// Kept in a field so OnDisappearing removes the same delegate instance that OnAppearing
        /// added; a new lambda would not match and the subscription would remain.
        /// </summary>
        readonly EventHandler _refreshHandler;

        private async void ModifyLanguage(object sender, EventArgs e)
        {
            // The labels are refilled after the switch completes.
            await ResxHelper.Switch_ResxFile();
            NomUser.Text = App.CurrentUser.Nom; // Recharger l'affichage après que le changement de langue sur le masterpage
            PrenomUser.Text = App.CurrentUser.Prenom;
            IdUser.Text = App.CurrentUser.Identifiant.ToUpper();
        }

        public MasterPage()
        {
            InitializeComponent();
            _refreshHandler = (s, ev) =>
            {
                InitializeComponent();
                MessagingCenter.Send(this, "OnMasterPageRefresh");
            };
            NavigationPage.SetHasNavigationBar(this, false);
        }

        private void Set_HideAccountView(object sender, EventArgs e)
        {
            // Exactly one of the two panels is visible after each toggle, and only the panel being
            // shown is re-laid out.
            if (!AccountView.IsVisible)
            {
                AccountView.IsVisible = true;
                AccountView.ForceLayout();
                MainView.IsVisible = false;
            }
            else
            {
                MainView.IsVisible = true;
                MainView.ForceLayout();
                AccountView.IsVisible = false;
            }

        }
        private async void Disconnect(object sender, EventArgs e)
        {
            // Confirmation is asked only on the two epreuve details pages; answering "No" returns
            // before any state is reset.
            if (App.NavPage.CurrentPage.GetType() == typeof(EpreuveDetailsPage) || App.NavPage.CurrentPage.GetType() == typeof(EpreuveDetailsPageT))
            {
                var answer = await Application.Current.MainPage.DisplayAlert(string.Empty, ResxHelper.GetString("AreYouSureToQuitEO"), ResxHelper.GetString("Yes"), ResxHelper.GetString("No"));
                if (!answer)
                    return;
            }
            ClearViewModelHelper.ClearCandidateViewModel();
            // OnAppearing n'est pas tjrs appelé donc on remet a zero le ViewModel ici
            App.IsComingFromSession = false;
            App.CandidateListIsInitialized = false;
            // Set value of variables
            App.UserIsLoggedOut = true;
            DependencyService.Get<Services.Interfaces.IInactivityCheckService>().StopInactivtyCheck();
            QuatavioDataService.Instance.PhotoIsLoaded = false;
            // Chooses the tablet or phone login page; the inner assignments set App.NavPage to the
            // same value as the outer one.
            App.NavPage = App.IsTablet ? App.NavPage = new NavigationPage(new LoginPageT(true)) : App.NavPage = new NavigationPage(new LoginPage(true));
            await Application.Current.MainPage.Navigation.PushModalAsync(App.NavPage);
        }

        protected override void OnDisappearing()
        {
            App.ViewRefreshHandler -= _refreshHandler;
            base.OnDisappearing();
        }

        protected override void OnAppearing()
        {
            // Paired with the removal in OnDisappearing, so repeated appearances never stack
            // handlers.
            App.ViewRefreshHandler += _refreshHandler;
            // On login and splash pages App.CurrentUser is not read and the labels keep their
            // previous text.
            if (App.NavPage.CurrentPage.GetType() != typeof(LoginPage) && App.NavPage.CurrentPage.GetType() != typeof(LoginPageT) && App.NavPage.CurrentPage.GetType() != typeof(SplashScreenPage))
            {
                NomUser.Text = App.CurrentUser.Nom;
                PrenomUser.Text = App.CurrentUser.Prenom;
                IdUser.Text = App.CurrentUser.Identifiant.ToUpper();
            }
            base.OnAppearing();
        }
    }
}
