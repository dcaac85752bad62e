using SysaRen.Core.Controls;
using SysaRen.Core.Helpers;
using SysaRen.Core.ViewModels.Common;
using System;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaRen.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CandidatesPageT : ContentPage
    {
        #region Private member
        private readonly CandidatesViewModel _myViewModel;
        #endregion

        #region Constructor
        public CandidatesPageT(CandidatesViewModel candidatesViewModel = null)
        {
            InitializeComponent();
            // When no view model is passed in, the shared instance from DependencyService is used,
            // and the next step resets its test and its missing-signing filter so state left by an
            // earlier page does not carry over.
            _myViewModel = candidatesViewModel ?? DependencyService.Get<CandidatesViewModel>();
            if (candidatesViewModel == null)
            {
                _myViewModel.SetEpreuveAndFilterMissingSigningVisibility(null, false);
            }
            BindingContext = _myViewModel;
            // Clears any pending candidate popup state so a popup from a previous visit is not
            // shown again on this page.
            CandidatesPopupHelper.DisplayPopupAngain = false;
            CandidatesPopupHelper.Temporary_Candidat = null;
            CandidatesPopupHelper.Temporary_Epreuve = null;
            NavigationPage.SetHasNavigationBar(this, false);
        }
        #endregion

        #region On Disappearing
        protected override void OnDisappearing()
        {
            App.ViewRefreshHandler -= RefreshHandler;
            _myViewModel.OnDisappearing();
            base.OnDisappearing();
        }
        #endregion

        #region On Appearing
        protected override async void OnAppearing()
        {
            // The handler is added on appearing and removed on disappearing, so refreshes only
            // reach the visible page and the page is not held by App after it leaves.
            App.ViewRefreshHandler += RefreshHandler;
            await _myViewModel.OnAppearing();
            await _myViewModel.InitializeAsync();
            base.OnAppearing();
        }
        #endregion

        #region Refresh Handler
        private void RefreshHandler(object sender, EventArgs e)
        {
            InitializeComponent();
            // Uses the singular resource only for exactly one candidate; zero and larger counts
            // take the plural, e.g. "3 candidates".
            _myViewModel.NumberOfCandidates = _myViewModel.CandidatesSource.Count == 1 ? _myViewModel.CandidatesSource.Count.ToString() + " " + ResxHelper.GetString("Candidate_ToLower") : _myViewModel.CandidatesSource.Count.ToString() + " " + ResxHelper.GetString("Candidates_ToLower");
            // TheEpreuve must be set before a refresh fires, otherwise this line throws.
            _myViewModel.Title = _myViewModel.TheEpreuve.CodeSession.ToString() + "-" + _myViewModel.TheEpreuve.TypeSession + "-" + _myViewModel.TheEpreuve.CodeEpreuve + " : " + _myViewModel.NumberOfCandidates;
        }
        #endregion

        #region OnTapped
        private void CandidatesList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
        }
        #endregion
    }
}
