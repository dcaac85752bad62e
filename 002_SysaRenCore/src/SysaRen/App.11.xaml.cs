using SysaRen.Core.Services.Interfaces;
using Rg.Plugins.Popup.Extensions;
using System;
using SysaRen.Core.Controls;
using SysaRen.Core.Helpers;
using SysaRen.Core.Models;
using SysaRen.Core.Resources;
using SysaRen.Core.Services;
using SysaRen.Core.ViewModels;
using SysaRen.Core.Views;
using SysaRen.Core.Views.Common;
using SysaRen.Core.Views.RespCentre;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SysaRen.Core.Services.Utils;
using SysaRen.Core.Enums;
using SysaRen.Core.Helpers.Navigation;

namespace SysaRen
{
    public partial class App : Xamarin.Forms.Application
    {
        public static NavigationPage NavPage;
        public static MasterDetailPage MasterDetPage;

        #region Constructors

        public App()
        {
            InitializeComponent();

            MainPage = new MainNavPage();

            // Static style slots are filled from the app resources here, so EntryStyle and
            // PickerStyle are only usable after this constructor has run.
            EntryStyle.EmptyEntryStyle = (Style)Resources["EmptyEntryStyle"];
            EntryStyle.FilledEntryStyle = (Style)Resources["FilledEntryStyle"];

            PickerStyle.EmptyPickerStyle = (Style)Resources["EmptyPickerStyle"];
            PickerStyle.FilledPickerStyle = (Style)Resources["FilledPickerStyle"];

        }

        #endregion Constructors

        #region Events

        protected override void OnStart()
        {
            // Handle when your app starts

            if (!Preferences.Get(PreferencesKeys.IS_USER_SET_UP, false))
            {
                // Setup is pushed and the method returns early, so the inactivity check and App
                // Center startup below never run on a launch where the user is not yet set up.
                NavPage.PushAsync(new ContinueSetupPage(GenuConstants.Company));
                return;
            }

            NavPage.PushAsync(new LoginPage());

            // The interval is in milliseconds: 20 * 60 * 1000 = 1,200,000, which is twenty
            // minutes.
            DependencyService.Get<IInactivityCheckService>().CheckEvery(20 * 60 * 1000);
            DependencyService.Get<IAppCenterServices>().Create();
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // On resume the inactivity rule is checked at once, so time spent in the background
            // counts without waiting for the next periodic tick.
            DependencyService.Get<IInactivityCheckService>().ImmediatelyCheck();
            Core.Helpers.BadgeHelper.ResetBadge();
            // Handle when your app resumes
        }

        #endregion Events

        #region Methods
        /// <summary>
        /// Async void means callers cannot await it and an exception thrown here is not returned to
        /// them.
        /// </summary>
        public static async void FillCacheInBackground()
        {
            // With no internet the cache is only read to fill the UI; with internet a fresh
            // caching run is started instead.
            if (!Connectivity.NetworkAccess.Equals(NetworkAccess.Internet))
            {
                LoggingService.LogDebug("CACHE_READ", null);
                await CacheUIService.InitCacheUI();
            }
            else
            {
                LoggingService.LogDebug("CACHE_WRITE", null);
                CachingService.Start();
            }
        }
        #endregion Methods

        #region Templates

        /// <summary>
        /// Builds the page template: a header row with a back arrow and the page title,
        /// and the page content below it.
        /// </summary>
        private object LoadPageHeaderTemplate()
        {
            var grid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            // The header row is fixed at 56 units and the content row takes all remaining height.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(56) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var header = new StackLayout
            {
                BackgroundColor = (Color)Resources["PrimaryColor"],
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetRow(header, 0);

            var backImage = new Image
            {
                Source = "back_arrow_icon.png",
                WidthRequest = 28,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(15, 0, 0, 0)
            };
            var backTap = new TapGestureRecognizer();
            // The tap binds through the templated page, so the page's view model must expose a
            // BackPressed command or the arrow does nothing.
            backTap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("BindingContext.BackPressed"));
            backImage.GestureRecognizers.Add(backTap);
            header.Children.Add(backImage);

            var titleLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.White,
                Margin = new Thickness(20, 0, 0, 0)
            };
            // The title comes from the templated page's Title property, not from a view model.
            titleLabel.SetBinding(Label.TextProperty, new TemplateBinding("Title"));
            header.Children.Add(titleLabel);

            grid.Children.Add(header);

            var presenter = new ContentPresenter
            {
                BackgroundColor = (Color)Resources["PrimaryColor50"],
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(presenter, 0);
            Grid.SetRow(presenter, 1);
            grid.Children.Add(presenter);

            return grid;
        }

        #endregion Templates
    }
}
