/*
 * Holds the app's process-wide static state (busy flag, current user, session token, tablet flag,
 * lazily opened local database) and wires startup. The constructor loads page templates, detects
 * the device idiom and registers services before it resolves any of them, then subscribes to
 * connectivity changes and shows a splash page inside a NavigationPage kept in NavPage. When
 * network access returns, unfinished transfers the current user may send are resent one by one.
 * The back-button handler reads NavPage and the popup stack to choose between closing popups,
 * asking for confirmation, popping a page or returning to the main menu.
 */
using System;

using Xamarin.Forms;
using SysaRen.Core.Services;
using SysaRen.Core.Services.Interfaces;
using Xamarin.Essentials;
using DLToolkit.Forms.Controls;
using System.Threading.Tasks;
using SysaRen.Core.Helpers;
using FFImageLoading;
using Plugin.Media;
using Rg.Plugins.Popup.Services;
using SysaRen.Core.Models;
using SysaRen.Core.Services.Managers;
using SysaRen.Core.ViewModels.Common;
using SysaRen.Core.Views.Common;
using Akavache;
using Connectivity = Xamarin.Essentials.Connectivity;
using Device = Xamarin.Forms.Device;
using ExperimentalFeatures = Xamarin.Essentials.ExperimentalFeatures;
using ConnectivityChangedEventArgs = Xamarin.Essentials.ConnectivityChangedEventArgs;
using Entities = SysaRen.Core.Entities;

namespace SysaRen
{
    public partial class App : Application
    {
        /// <summary>
        /// Backing field for Database, created on first access.
        /// </summary>
        private static SysaRenDatabase _database;
        private readonly ILoginManager _loginManager;        
        private static bool _isBusy;
        public static event EventHandler IsBusyChanged;        
        public static event EventHandler OnBurgerClicked;

        /// <summary>
        /// Set when the type is first used and moved forward only by ResetInactivityTimer.
        /// </summary>
        public static DateTime LastActiveTime = DateTime.Now;

        public static bool IsBusy
        {
            get => _isBusy;
            set
            {
                // Subscribers are notified only on a real change, so setting true twice raises one
                // event. The sender is null because the property is static.
                if (_isBusy != value)
                {
                    _isBusy = value;
                    IsBusyChanged?.Invoke(null,EventArgs.Empty);
                }
            }
        }

        public static bool SyncInProgress { get; set; }
        public static bool IsInEo { get; set; }
        public static NavigationPage NavPage { get; set; }
        public static EventHandler ViewRefreshHandler { get; set; }
        public static string  Jeton { get; set; }
        public static bool IsTablet { get; set; }
        public static bool IsWsOn { get; set; }
        /// <summary>
        /// Unknown counts as connected, so callers will try network work when access cannot be
        /// determined.
        /// </summary>
        public static bool IsConnectedToNetwork => Connectivity.NetworkAccess == NetworkAccess.Internet || Connectivity.NetworkAccess == NetworkAccess.Unknown;
        public static User CurrentUser { get; set; }
        public static User LocalUser { get; set; }

        public static bool NeedToMajData { get; set; }
        public static bool DataIsLoaded { get; set; }
        /// <summary>
        /// The first read resolves IFileHelper to build the path of SysaRenData.db3; later reads
        /// return the same instance.
        /// </summary>
        public static SysaRenDatabase Database => _database ?? (_database = new SysaRenDatabase(DependencyService.Get<IFileHelper>().GetLocalFilePath("SysaRenData.db3")));


        public static bool IsComingFromSession { get; set; }
        public static bool CandidateListIsInitialized { get; set; }
        public static bool UserIsLoggedOut { get; set; }
        public static bool AppHasBeenInBackground { get; set; }
        public static string WebMethod_Connect_Message { get; set; }

        public App()
        {
            // InitializeComponent runs first because LoadTemplates reads and writes Resources,
            // including an entry it copies under another key.
            InitializeComponent();
            LoadTemplates();
            
            FlowListView.Init();
            DetectIfTablet();
            // Registration has to come before the Get calls below, since the configurator service
            // used on the next line is registered there.
            RegisterIoc();
            DependencyService.Get<IAppCenterConfiguratorService>().Initialize(true, true);
            _loginManager = DependencyService.Get<ILoginManager>();         
            Connectivity.ConnectivityChanged += HandleConnectivityChanged;
            RegisterAppStarting();
        }

        /// <summary>
        /// As an async void override, OnStart does not wait for localization; experimental features
        /// are enabled only after the saved culture has been applied.
        /// </summary>
        protected override async void OnStart()
        {
            await InitializeLocalization();
            ExperimentalFeatures.Enable("EmailAttachments_Experimental", "ShareFileRequest_Experimental");
        }

        private void OnOpenBurger(object sender, EventArgs eventArgs)
        {
            // Listeners are told in two ways, through the message and through the static event.
            MessagingCenter.Send(this, "OnOpenBurger");
            OnBurgerClicked?.Invoke(this,EventArgs.Empty);
        }

        private void BackButtonTapped(object sender, EventArgs eventArgs)
        {
            // Open popups take priority: while any are shown, the back button closes them all and
            // leaves the page stack unchanged.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                PopupNavigation.Instance.PopAllAsync();
            }
            else if (NavPage.CurrentPage.GetType() == typeof(EpreuveDetailsPage) || NavPage.CurrentPage.GetType() == typeof(EpreuveDetailsPageT))
            {
                MessagingCenter.Send(this, "AskIfSureToGoback");
            }
            else if(NavPage.CurrentPage.GetType() == typeof(CandidatesPage) || NavPage.CurrentPage.GetType() == typeof(CandidatesPageT))
            {
                // After the pop, the new top page is checked again. With two candidate pages
                // stacked, one pop lands on another candidate page, so the main-menu message is
                // also sent.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await NavPage.PopAsync();
                    if (NavPage.CurrentPage.GetType() == typeof(CandidatesPage) || NavPage.CurrentPage.GetType() == typeof(CandidatesPageT)) MessagingCenter.Send(this, "SetToMainMenuPage");
                });
            }
            else
            {
                MessagingCenter.Send(this, "SetToMainMenuPage");
            }
        }


        private static void DetectIfTablet()
        {
            // Every idiom except Phone, such as Tablet or Desktop, counts as a tablet.
            IsTablet = !(Device.Idiom == TargetIdiom.Phone);
        }

     
        /// <summary>
        /// Runs on each connectivity change. Resending happens only when access is Internet or
        /// Unknown, the same rule as IsConnectedToNetwork.
        /// </summary>
        private async void HandleConnectivityChanged(object sender, ConnectivityChangedEventArgs eventArgs)
        {
            DependencyService.Get<ILog>().Log(() =>  $"Connectivity changed");
            if (eventArgs.NetworkAccess == NetworkAccess.Internet || eventArgs.NetworkAccess == NetworkAccess.Unknown)
            {
                //on lance tous les transferts non terminés
                var allTransferts = await Database.GetAllTransfertAsync();
                if (allTransferts != null)
                {
                    foreach (var transfert in allTransferts)
                    {
                        if (transfert != null && !transfert.IsTransfertCompleted)
                        {
                            // A centre-manager profile resends every unfinished transfer. Other
                            // users resend only transfers whose Identifiant matches theirs, and
                            // with no user logged in nothing is sent.
                            if (CurrentUser != null && (CurrentUser.ProfilGestionnaireCentre || CurrentUser.Identifiant == transfert.Identifiant))
                            {                                
                                // Activity is raised before each send, so a long resend loop
                                // counts as activity for the inactivity service.
                                DependencyService.Get<IInactivityCheckService>()?.RaiseActivity();
                                try
                                {
                                    // Sends are awaited one at a time. A failed send is logged,
                                    // and the loop goes on with the next transfer.
                                    await QuatavioDataService.Instance.SendTransfertAsync(transfert, true);
                                }
                                catch (Exception ex)
                                {
                                    DependencyService.Resolve<ILog>()?.Log(exception:ex);
                                }
                            }
                        }
                    }
                }
            }
        }


        private static void RegisterIoc()
        {
            // DependencyService.Get returns a single shared instance by default, so each view
            // model registered here is shared by every page that asks for it.
            DependencyService.Register<SessionViewModel>();
            DependencyService.Register<CandidateDetailsViewModel>();
            DependencyService.Register<CandidatesViewModel>();
            DependencyService.Register<LoginViewModel>();
            DependencyService.Register<MainMenuViewModel>();
            DependencyService.Register<SyncViewModel>();
            DependencyService.Register<DocumentsViewModel>();
            DependencyService.Register<EpreuveDetailsViewModel>();
            DependencyService.Register<IToast>();
            DependencyService.Register<IAppCenterConfiguratorService,AppCenterConfiguratorService>();
            DependencyService.Register<ILog,AppCenterLogService>();
            DependencyService.Register<ITeletransmissionService,TeletransmissionService>();
            DependencyService.Register<ICacheService,AkavacheCacheService>();
            DependencyService.Register<IInactivityCheckService,InactivityCheckService>();
        }

        /// <summary>
        /// The page templates the pages and view models ask for by key, built from the template builders.
        /// </summary>
        private void LoadTemplates()
        {
            // Both keys point to one ControlTemplate object, so the plain and T pages get
            // identical templates.
            Resources["MainTemplate"] = Resources["MainTemplateT"] = new ControlTemplate(LoadPageTemplate);
            Resources["ListingTemplate"] = Resources["ListingTemplateT"] = new ControlTemplate(CreatePageTemplateContent);
            // Copies the existing BurgerTopMenuPage resource under a second key instead of
            // building a new template.
            Resources["ListingTemplateWithoutSettingsT"] = Resources["BurgerTopMenuPage"];
            Resources["ResearchTemplate"] = Resources["ResearchTemplateT"] = new ControlTemplate(LoadSearchTemplate);
            Resources["OnlyBackTemplate"] = new ControlTemplate(LoadPageHeaderTemplate);
            Resources["DetailsTemplate"] = CreateSheetPageTemplate();
        }

        /// <summary>
        /// Marks the current moment as the last user activity.
        /// </summary>
        public static void ResetInactivityTimer()
        {
            LastActiveTime = DateTime.Now;
        }

        private static async Task InitializeLocalization()
        {
            var localize = DependencyService.Get<ILocalize>();
            // The stored culture is read asynchronously and then applied to the resource files.
            var savedCulture = await Settings.GetLocalizationAsync();
            await ResxHelper.Set_ResxFile(savedCulture);            
        }

        private void RegisterAppStarting()
        {
            
            // NavPage is set before MainPage, so the static reference is already valid when the
            // splash page first appears.
            NavPage = new NavigationPage(new SplashScreenPage());

            MainPage = NavPage;
        }




    }
}
