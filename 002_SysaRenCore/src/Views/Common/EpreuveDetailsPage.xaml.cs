/*
 * Binds an EpreuveDetailsViewModel to this page and ties the model's lifecycle to the page's
 * visibility. While visible, the page listens to the app-wide refresh event, which re-runs
 * InitializeComponent.
 */
namespace SysaRen.Core.Views.Common
{
    using SysaRen.Core.ViewModels.Common;
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EpreuveDetailsPage : ContentPage
    {
        private readonly EpreuveDetailsViewModel _myViewModel;
        private readonly EventHandler _refreshHandler;
        public EpreuveDetailsPage(EpreuveDetailsViewModel epreuveDetailsViewModel = null)
        {
            App.AppHasBeenInBackground = false;
            InitializeComponent();
            // Uses the caller's model when one is given, otherwise one from DependencyService.
            _myViewModel = epreuveDetailsViewModel ?? DependencyService.Get<EpreuveDetailsViewModel>();
            BindingContext = _myViewModel;
            // Kept in a field so that OnDisappearing removes the same delegate instance it added.
            _refreshHandler = new EventHandler((s, ev) => { InitializeComponent(); });
            NavigationPage.SetHasNavigationBar(this, false);
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            App.ViewRefreshHandler += _refreshHandler;
            // The model's OnAppearing runs only after its initialization completes.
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
