using System;
using System.Diagnostics;
using System.Globalization;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using Akavache;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using SysaRen.Core.Controls;
using SysaRen.Core.Localization;
using SysaRen.Core.Services;
using SysaRen.Core.ViewModels;
using SysaRen.Core.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaRen {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class App : Application {

		/// <summary>
		/// Parameterless constructor for the XAML designer and tooling; runs with the default
		/// platform value and no initializer.
		/// </summary>
		public App() : this(default, null) { }

		public App(Platforms currentPlatform, IAppInitializer initializer = null) {
			AppCenter.Start($"ios={Secrets.AppCenterKeyiOS};" +
				$"android={Secrets.AppCenterKeyAndroid}",
				typeof(Analytics), typeof(Crashes));

			// Any exception during startup is only written to debug output, so the app can come up
			// without a MainPage.
			try {
				InitializeComponent();
				AppModel.Platform = currentPlatform;

                // Cache Initialize
                Settings.StorageModel = new StorageModel();


                // A cached order means a job is in progress, so it is restored; otherwise order,
                // needs, available state and menu are cleared together in both cache and model.
                if (Settings.StorageModel.Order != null) {
                    AppModel.Order = Settings.StorageModel.Order;
                } 
                // Reset cached data
                else {
                    Settings.StorageModel.Order = null;
                    AppModel.Order = null;

                    Settings.StorageModel.Needs = null;
                    AppModel.Needs = null;

                    Settings.StorageModel.AvailableOrdersState = null;
                    AppModel.AvailableOrdersState = null;

                    Settings.StorageModel.Menu = null;
                    AppModel.Menu = null;
                }

                // Login, load and both saves run in this order before ApplicationModel.Initialize
                // receives the driver.
                if (AppModel.Driver == null) {
					AppModel.Driver = new Driver();

					AppModel.Driver.Login();
					AppModel.Driver.Load();
					AppModel.Driver.Save();
					AppModel.Driver.SaveRequest();

					// Manually set the value if the login failed because of network issue
					var currentPage = (Application.Current.MainPage as Shell).CurrentPage;

					// The cast yields null unless the current page's binding context is a Driver,
					// and this runs before Init assigns MainPage.
					var vm = currentPage.BindingContext as Driver;

					vm.Available = AppModel.Driver.Available;
				}

				// The returned task is not awaited, so initialization may still be running when
				// Init builds the pages.
				var t = ApplicationModel.Initialize(this, currentPlatform, AppModel.Driver);

				Init();
				
			} catch (Exception ex) {
				// For now is not possible to log the crash in the application
				Debug.WriteLine(ex.Message);
			}
        }

        /// <summary>
        /// Asynchronously retrieves an object of the given type out of the local caches.
        /// </summary>
        /// <exception cref="KeyNotFoundException"/>
        /// <seealso href="https://docs.microsoft.com/en-us/dotnet/api/system.collections.generic.keynotfoundexception?view=netframework-4.7.2"/>
        public static async Task<T> GetBlobCacheObject<T>(string domainName) {
            // Reads only from the in-memory cache, so nothing stored here survives an app restart.
            return await BlobCache.InMemory.GetObject<T>(domainName);
        }

        /// <summary>
        /// Asynchronously persists a certain object in the local caches
        /// </summary>
        public static Task InsertObject<TValue>(string domainName, TValue item) {
            return BlobCache.InMemory.InsertObject(domainName, item).ToTask();
        }

        #region Pages

        private void Init() {
            VisualElement view = null;

            // The platform page is built only to expose its TopStackLayout; MainPage is always the
            // shell. On other platforms TopStackLayout is left unchanged.
            switch (Device.RuntimePlatform) {
                case Device.iOS:
                    view = new iOSPage();
                    AppModel.TopStackLayout = (view as iOSPage).TopStackLayout;
                    break;
                case Device.Android:
                    view = new AndroidPage();
                    AppModel.TopStackLayout = (view as AndroidPage).TopStackLayout;
                    break;
            }

            MainPage = new AppShell();
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Only "en" and "de" are recognised; any other value leaves the current culture as it is.
        /// </summary>
        public void ForceLanguage(string lang) {
			CultureInfo cultureLocale = null;

			switch (lang) {
				case "en":
					cultureLocale = new CultureInfo("en-IN");
					break;
				case "de":
					cultureLocale = new CultureInfo("de-DE");
					break;
			}

			if (cultureLocale != null)
				AppResources.Culture = cultureLocale;
		}

		/// <summary>
		/// A null culture makes resource lookups fall back to the current UI culture.
		/// </summary>
		public void ResetLanguage() {
			AppResources.Culture = null;
		}

        public void UpdateInnerPage() {
            ApplicationModel.CurrentInnerPage.OnAppearPage();
        }

        private void OnOpenBurger(object sender, EventArgs e) {
            ApplicationModel.AppShell.FlyoutIsPresented = true;
        }

        /// <summary>
        /// Steps back one stage in the sign-up flow: ConfirmPhone to TutorialAccepted to
        /// TutorialWelcome to SignUp. Other states ignore the tap.
        /// </summary>
        private void BackButtonTapped(object sender, EventArgs e) {
            if (AppModel.Driver != null && AppModel.Driver.LoginState == LoginStateEnum.TutorialWelcome) {
                AppModel.Driver.LoginState = LoginStateEnum.SignUp;
                ApplicationModel.CurrentMainPage.OnAppearPage();
            }
            else if (AppModel.Driver != null && AppModel.Driver.LoginState == LoginStateEnum.TutorialAccepted) {
                AppModel.Driver.LoginState = LoginStateEnum.TutorialWelcome;
                ApplicationModel.CurrentMainPage.OnAppearPage();
            }
            else if (AppModel.Driver != null && AppModel.Driver.LoginState == LoginStateEnum.ConfirmPhone) {
                AppModel.Driver.LoginState = LoginStateEnum.TutorialAccepted;
                ApplicationModel.CurrentMainPage.OnAppearPage();
            }
        }

        #endregion
    }
}
