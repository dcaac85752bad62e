using Rg.Plugins.Popup.Services;

using System;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaRen.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CandidatesOfProfilPageT : ContentPage
    {
        private readonly ViewModels.Common.CandidatesViewModel _myViewModel;
        public CandidatesOfProfilPageT(ViewModels.Common.CandidatesViewModel candidatesViewModel = null)
        {
            InitializeComponent();
            // A passed view model takes precedence; otherwise the registered one is used.
            _myViewModel = candidatesViewModel ?? DependencyService.Get<ViewModels.Common.CandidatesViewModel>();
            BindingContext = _myViewModel;
            NavigationPage.SetHasNavigationBar(this, false);
        }
        protected override void OnDisappearing()
        {
            // Unsubscribe so the static App event no longer holds this page and refreshes run only
            // while it is shown.
            App.ViewRefreshHandler -= RefreshHandler;
            _myViewModel.OnDisappearing();
            base.OnDisappearing();
        }

        protected override async void OnAppearing()
        {
            // Subscribed before the awaits, so a refresh raised during loading already reaches
            // this page.
            App.ViewRefreshHandler += RefreshHandler;
            await _myViewModel.OnAppearing();
            await _myViewModel.InitializeAsync();
            base.OnAppearing();
        }

        private void RefreshHandler(object sender, EventArgs e)
        {
            ToolbarItems.Clear();
            InitializeComponent();
            // Singular label only when the count is exactly 1; zero and larger counts take the
            // plural label, e.g. 0 gives "0 " plus the plural string.
            _myViewModel.NumberOfCandidates = _myViewModel.CandidatesSource.Count == 1 ? _myViewModel.CandidatesSource.Count + " " + Helpers.ResxHelper.GetString("Candidate_ToLower") : _myViewModel.CandidatesSource.Count + " " + Helpers.ResxHelper.GetString("Candidates_ToLower");
            _myViewModel.Title = Helpers.ResxHelper.GetString("Candidates_ToUpper") + ": " + _myViewModel.NumberOfCandidates;
        }
    }

}
