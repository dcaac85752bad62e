/*
 * Shows a popup in which a signature is drawn for a candidate and an epreuve, and hands the pad
 * control and the close callback to a view model that does the rest of the work. The view model is
 * initialized when the popup appears. It is unloaded when the background is tapped or when the
 * popup disappears. The validate button is enabled once a stroke is completed, and disabled and
 * dimmed again when the pad is cleared.
 */
using System;
using Rg.Plugins.Popup.Pages;
using SignaturePad.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SysaRen.Core.Models;
using SysaRen.Core.ViewModels.Popup;
using SysaRen.Core.Helpers;
using SysaRen.Core.Models.Parameters;

namespace SysaRen.Core.Views.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignaturePopup : PopupPage
    {
        private readonly SignaturePopupViewModel _vm;

        public SignaturePopup(Candidate selectedcandidate, Epreuve theepreuve, Action<SignaturePopupClosedParameter> closedCallBack)
        {
            InitializeComponent();
            PadView.StrokeCompleted += PadView_StrokeCompleted;
            BackgroundClicked += OnBackgroundClicked;

            // The view model is given the pad control itself, not data copied from it.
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
            // Removing the handler first means a repeated background tap does not call Unload
            // again through this path.
            BackgroundClicked -= OnBackgroundClicked;
            _vm.Unload();
        }

        private void PadView_StrokeCompleted(object sender, EventArgs e)
        {
            ValidateButton.IsEnabled = true;
            ValidateButton.Opacity = 1;
        }

        private void ClearSignaturePad(object sender, EventArgs e)
        {
            PadView.Clear();
            ValidateButton.IsEnabled = false;
            ValidateButton.Opacity = 0.4;
        }

        public void ClosePopup(object sender, EventArgs e)
        {
            // The close request goes out as a "CloseEmargementPopup" message carrying false, and
            // the popup helper's redisplay flag is cleared.
            MessagingCenter.Send(this, "CloseEmargementPopup", false);
            CandidatesPopupHelper.DisplayPopupAngain = false;
        }

        protected override void OnDisappearing()
        {
            BackgroundClicked -= OnBackgroundClicked;

            _vm.Unload();
            base.OnDisappearing();
        }
    }
}
