/*
 * Details page that binds to a supplied view model, or to the globally registered one, and drives
 * that view model's lifecycle. While visible, it subscribes to the app-wide refresh event.
 * Appearing and disappearing each send a "SwitchSleepMode" message.
 */
using Rg.Plugins.Popup.Extensions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SysaRen.Core.ViewModels.Common;

namespace SysaRen.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EpreuveDetailsPageT : ContentPage
    {
        private readonly EpreuveDetailsViewModel _myViewModel;
        /// <summary>
        /// Kept as one delegate instance so OnDisappearing can unsubscribe exactly what OnAppearing
        /// added.
        /// </summary>
        private readonly EventHandler _refreshHandler;

        public EpreuveDetailsPageT(EpreuveDetailsViewModel epreuveDetailsViewModel = null)
        {
            App.AppHasBeenInBackground = false;
            InitializeComponent();

            _myViewModel = epreuveDetailsViewModel ??
                            DependencyService.Get<EpreuveDetailsViewModel>(
                                DependencyFetchTarget.GlobalInstance);

            BindingContext = _myViewModel;

            // Reloads the XAML content whenever App.ViewRefreshHandler fires.
            _refreshHandler = (s, ev) =>
            {
                InitializeComponent();
            };

            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            App.ViewRefreshHandler += _refreshHandler;
            // Awaited first, so the view model's OnAppearing runs only after initialization
            // finishes.
            await _myViewModel.InitializeAsync();
            _myViewModel.OnAppearing();

            MessagingCenter.Send("MyApp", "SwitchSleepMode");
        }

        protected override void OnDisappearing()
        {
            App.ViewRefreshHandler -= _refreshHandler;
            _myViewModel.OnDisappearing();

            base.OnDisappearing();
            MessagingCenter.Send("MyApp", "SwitchSleepMode");
        }
    }
}
