/*
 * Shows a popup where a candidate's signature is drawn on a pad, with the validate button turned
 * on once a stroke is finished and off when the pad is cleared. The constructor builds the view
 * model from the candidate, the epreuve, the pad control and the caller's callback, and binds it
 * to the page. The view model is initialised each time the page appears and unloaded when it
 * disappears. Tapping the background clears the candidate selection and turns both lists back on.
 */
using System;
using Rg.Plugins.Popup.Pages;
using SignaturePad.Forms;
using SysaRen.Core.ViewModels.Popup;
using SysaRen.Core.Models;
using SysaRen.Core.ViewModels.Common;
using Xamarin.Forms;
using SysaRen.Core.Helpers;
using SysaRen.Core.Models.Parameters;



namespace SysaRen.Core.Views.Popup
{
    public partial class SignaturePopupT : PopupPage
    {

        // View Model
        private readonly SignaturePopupViewModel _vm;

        public SignaturePopupT(Candidate selectedcandidate, Epreuve theepreuve, Action<SignaturePopupClosedParameter> closedCallBack)
        {
            InitializeComponent();

            PadView.StrokeCompleted += PadView_StrokeCompleted;

            // Stuff when background is clicked
            BackgroundClicked += OnBackgroundClicked;


            _vm = new SignaturePopupViewModel(selectedcandidate, theepreuve, PadView, closedCallBack);
            BindingContext = _vm;
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            await _vm.InitializeAsync();
        }
        private void OnBackgroundClicked(object sender, EventArgs e)
        {   
            // Unsubscribing first means repeated background taps run the reset once.
            BackgroundClicked -= OnBackgroundClicked;

            var candidatesViewModel = DependencyService.Get<CandidatesViewModel>();
            var candidatesDetailsViewModel = DependencyService.Get<CandidateDetailsViewModel>();

            candidatesViewModel.ClearSelectedCandidate(true);
            candidatesViewModel.EnabledListView = true;
            candidatesDetailsViewModel.EnabledListView = true;
        }

        private void PadView_StrokeCompleted(object sender, EventArgs e)
        {
            ValidateButton.IsEnabled = true;
            ValidateButton.Opacity = 1;
        }

        void ClearSignaturePad(object sender, EventArgs e)
        {
            PadView.Clear();

            ValidateButton.IsEnabled = false;
            ValidateButton.Opacity = 0.4;
        }

        public void ClosePopup (object sender, EventArgs e)
        {
            // Subscribers get false with this message; the helper's DisplayPopupAngain flag is
            // then cleared.
            MessagingCenter.Send <SignaturePopupT, bool > (this, "CloseEmargementPopup", false);

            CandidatesPopupHelper.DisplayPopupAngain = false;

        }

        protected override void OnDisappearing()
        {
            // Removing a handler that is already gone does nothing, so this is harmless after a
            // background tap.
            BackgroundClicked -= OnBackgroundClicked;

            _vm.Unload();

            base.OnDisappearing();
        }


    }
}
