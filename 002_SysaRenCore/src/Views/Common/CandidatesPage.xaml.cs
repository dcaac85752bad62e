/*
 * Code-behind for the candidates page. It binds either a passed-in view model or one from
 * DependencyService, and clears the static popup state in CandidatesPopupHelper. While the page is
 * shown it listens to App.ViewRefreshHandler, and each refresh reloads the XAML and rebuilds the
 * count text. Appearing awaits the view model's OnAppearing before InitializeAsync.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SysaRen.Core.Helpers;
using SysaRen.Core.ViewModels.Common;

namespace SysaRen.Core.Views.Common
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CandidatesPage : ContentPage
    {
        /// <summary>
        /// Contexte de données
        /// </summary>
        private readonly CandidatesViewModel _myViewModel;

        /// <summary>
        /// Constructeur
        /// </summary>
        public CandidatesPage(CandidatesViewModel candidatesViewModel = null)
        {
            InitializeComponent();

            // A non-null argument wins; otherwise the page falls back to the view model from
            // DependencyService.
            _myViewModel = candidatesViewModel ?? DependencyService.Get<CandidatesViewModel>();

            if (candidatesViewModel == null)
            {
                // Only the fallback view model is reset with null and false; an injected one keeps
                // its caller's settings.
                _myViewModel.SetEpreuveAndFilterMissingSigningVisibility(null, false);
            }

            BindingContext = _myViewModel;

            // On efface la variables pour ne plus redemander l'affichage du popup
            CandidatesPopupHelper.DisplayPopupAngain = false;
            CandidatesPopupHelper.Temporary_Candidat = null;
            CandidatesPopupHelper.Temporary_Epreuve = null;

            NavigationPage.SetHasNavigationBar(this, false);
        }

        /// <summary>
        /// On affiche la page
        /// </summary>
        protected override async void OnAppearing()
        {
            // Removed again in OnDisappearing, so repeated appearances do not stack handlers.
            App.ViewRefreshHandler += RefreshHandler;

            await _myViewModel.OnAppearing();

            await _myViewModel.InitializeAsync();

            base.OnAppearing();
        }

        /// <summary>
        /// On masque la page
        /// </summary>
        protected override void OnDisappearing()
        {
            App.ViewRefreshHandler -= RefreshHandler;

            _myViewModel.OnDisappearing();

            base.OnDisappearing();
        }

        /// <summary>
        /// Rafraichissement de l'affichage de la page
        /// </summary>
        private void RefreshHandler(object sender, EventArgs e)
        {
            ToolbarItems.Clear();

            // Toolbar items are cleared first so items declared in XAML are not added twice.
            InitializeComponent();

            // The singular resource is used only for exactly 1, so 1 gives "1 " plus
            // Candidate_ToLower, while 0 or 3 use Candidates_ToLower.
            _myViewModel.NumberOfCandidates = _myViewModel.CandidatesSource.Count == 1 ? _myViewModel.CandidatesSource.Count + " " + ResxHelper.GetString("Candidate_ToLower") : _myViewModel.CandidatesSource.Count + " " + ResxHelper.GetString("Candidates_ToLower");

            if (!_myViewModel.IsInSession) _myViewModel.Title = ResxHelper.GetString("Candidates_ToUpper");
        }

	}
}
