/*
 * Runs once at startup: after base initialization it waits for the local database to initialize,
 * then replaces the application's main page with a new navigation stack rooted at a login page.
 */
using System.Threading.Tasks;
using SysaRen.Core.Views.Common;
using Xamarin.Forms;

namespace SysaRen.Core.ViewModels.Common
{
    public class SplashScreenViewModel : BaseViewModel
    {
        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
            await App.Database.InitializeAsync();
            NavigateToNextPage();
        }

        private void NavigateToNextPage()
        {
            // The tablet layout gets its own login page type; both are built with the same false
            // argument.
            if (!App.IsTablet)
            {
                App.NavPage = new NavigationPage(new LoginPage(false));
                Application.Current.MainPage = App.NavPage;
            }
            else
            {
                App.NavPage = new NavigationPage(new LoginPageT(false));
                Application.Current.MainPage = App.NavPage;
            }
        }
    }
}
