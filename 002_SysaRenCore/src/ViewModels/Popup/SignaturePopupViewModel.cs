/*
 * Drives the signature popup for one candidate and one exam. It loads display labels for the
 * candidate, captures the signature drawn on the pad as PNG bytes and stores them on the
 * candidate-exam association row. After saving, the association's NeedPassageOral flag picks the
 * next step: either open the exam details page for the oral, or mark the exam ended, add a
 * Transfert record to the local database and try to send it in the background. Cancel, save and
 * the candidate-sheet button each close the popup through a MessagingCenter message and pop it
 * directly only if no subscriber already removed it. The caller learns the outcome through
 * ClosedCallback, which Cancel never invokes.
 */
using Akavache;
using Rg.Plugins.Popup.Services;
using SignaturePad.Forms;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SysaRen.Core.Entities;
using SysaRen.Core.Helpers;
using SysaRen.Core.Models;
using SysaRen.Core.Models.Parameters;
using SysaRen.Core.Resources;
using SysaRen.Core.Services;
using SysaRen.Core.Services.Interfaces;
using SysaRen.Core.Services.Managers;
using SysaRen.Core.ViewModels.Common;
using SysaRen.Core.ViewModels.Core;
using SysaRen.Core.Views.Common;
using Xamarin.Forms;

namespace SysaRen.Core.ViewModels.Popup
{
    public class SignaturePopupViewModel : BaseViewModel
    {
        #region -- Private properties --

        private Candidate _candidat;
        private Epreuve _epreuve;
        private string _bornLibelle;
        private string _nationaliteLibelle;
        private string _langueLibelle;
        /// <summary>
        /// The pad comes from the view. SaveSign reads its image, and dims it and blocks its input
        /// while saving.
        /// </summary>
        private readonly SignaturePadView _signaturePadView;
        private ILoginManager _loginManager;
        private ITeletransmissionService _teletransmissionService;

        /// <summary>
        /// Stops SaveSign from starting a second save while one is in progress. It is reset on the
        /// missing-association return and at the end of a save.
        /// </summary>
        private bool _isSavingSign;
        #endregion

        #region -- Public properties --

        public Action<SignaturePopupClosedParameter> ClosedCallback { get; set; }
        public Candidate Candidat { get => _candidat; set => SetProperty(ref _candidat, value); }
        public Epreuve Epreuve { get => _epreuve; set => SetProperty(ref _epreuve, value); }

        public string BornLibelle { get => _bornLibelle; set => SetProperty(ref _bornLibelle, value); }
        public string NationaliteLibelle { get => _nationaliteLibelle; set => SetProperty(ref _nationaliteLibelle, value); }
        public string LangueLibelle { get => _langueLibelle; set => SetProperty(ref _langueLibelle, value); }

        /// <summary>
        /// Each read of these properties builds a new ActivityCommand around the matching private
        /// method.
        /// </summary>
        public ICommand CancelCommand => new ActivityCommand(async () => await Cancel());
        public ICommand SaveSignCommand => new ActivityCommand(async () => await SaveSign());
        public ICommand GoToFicheCandidatCommand => new ActivityCommand(async () => await GoToFicheCandidat());

        #endregion

        #region -- Constructors --

        /// <summary>
        /// Services are resolved from DependencyService. Candidat and Epreuve go through
        /// SetProperty so bindings are notified. The label properties stay empty until
        /// InitializeAsync runs.
        /// </summary>
        public SignaturePopupViewModel(Candidate selectedcandidate, Epreuve epreuve, SignaturePadView signaturePadView, Action<SignaturePopupClosedParameter> closedCallBack)
        {
            _loginManager = DependencyService.Get<ILoginManager>();
            _teletransmissionService = DependencyService.Get<ITeletransmissionService>();

            _signaturePadView = signaturePadView;

            Candidat = selectedcandidate;
            Epreuve = epreuve;

            ClosedCallback = closedCallBack;
        }

        /// <summary>
        /// The labels read Candidat, so they depend on the constructor having set it.
        /// </summary>
        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
            await InitializeCulture(Candidat);
        }

        /// <summary>
        /// Gives the shared candidates and candidate details view models back their usable state:
        /// it clears the candidate selection and re-enables both list views.
        /// </summary>
        public void Unload()
        {
            var candidatesvm = DependencyService.Get<CandidatesViewModel>();
            var candidateDetailsVM = DependencyService.Get<CandidateDetailsViewModel>();
            candidatesvm.ClearSelectedCandidate(false);
            candidatesvm.EnabledListView = true;
            candidateDetailsVM.EnabledListView = true;
        }

        #endregion

        #region -- Public helpers --

        /// <summary>
        /// Looks up the country, nationality and language rows by the candidate's ids. The birth
        /// label's argument order and date pattern depend on the stored localization. When it
        /// equals Constants.LocalizationFrFr, the date comes first as "d MMMM yyyy", giving "5
        /// March 1990" under an English culture. Otherwise the country comes first and the date
        /// reads "1990, March 5".
        /// </summary>
        private async Task InitializeCulture(Candidate candidate)
        {
            var pays = await App.Database.GetPaysAsync(candidate.IdPaysNaissance);
            if (await Settings.GetLocalizationAsync() != Constants.LocalizationFrFr)
                BornLibelle = string.Format(ResxHelper.GetString("BornIn_Formatted"), pays.Libelle, _candidat.DateNaissance.ToString("yyyy, MMMM d"));
            else
                BornLibelle = string.Format(ResxHelper.GetString("BornIn_Formatted"), _candidat.DateNaissance.ToString("d MMMM yyyy"), pays.Libelle);

            var nationalite = await App.Database.GetNationaliteAsync(candidate.IdNationalite);
            NationaliteLibelle = Helpers.ResxHelper.GetString("Nationality") + ": " + nationalite.Libelle;

            var langue = await App.Database.GetLangueAsync(candidate.IdLangue);
            LangueLibelle = langue.Libelle;
        }

        #endregion

        #region -- Private Helpers --

        private async Task Cancel()
        {
            Unload();
            // The stack count is taken before the close message. If a subscriber popped the popup,
            // the count changes and the direct PopAsync is skipped, so the popup is not removed
            // twice.
            int popupStackCount = PopupNavigation.Instance.PopupStack.Count;
            MessagingCenter.Send(this, "CloseEmargementPopup", false);
            if (PopupNavigation.Instance.PopupStack.Count == popupStackCount) await PopupNavigation.Instance.PopAsync();
        }

        private async Task SaveSign()
        {
            // Logging and the activity signal come before the guard, so a tap that is then ignored
            // is still logged and still counts as activity.
            Logger.Log(() => $"Enregistrement de la signature",
                null,
                 new Dictionary<string, string>{
                { "Id Candidate", _candidat?.Id.ToString() },
                { "Key Epreuve", _epreuve.Key }
                });
            InactivityCheckService.RaiseActivity();
            // A blank pad or a save already running ends here. Nothing is changed and no callback
            // is made.
            if (_signaturePadView.IsBlank || _isSavingSign)
            {
                return;
            }

            // The pad is dimmed and ignores input so the signature cannot change while its image
            // is read and saved.
            IsBusy = true;
            _isSavingSign = true;
            _signaturePadView.Opacity = 0.5;
            _signaturePadView.InputTransparent = true;

            // 1/ Enregistrer localement le signature
            Stream stream = await _signaturePadView.GetImageStreamAsync(SignatureImageFormat.Png);
            // The PNG stream is copied into memory and disposed. The resulting bytes become the
            // emargement that is stored and hashed below.
            byte[] emargement;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                stream.CopyTo(memoryStream);
                stream.Dispose();
                emargement = memoryStream.ToArray();
            }

            // Without an association row for this candidate and exam, nothing is saved, the popup
            // stays open with its pad usable again and the callback is not invoked.
            var assoc_candidate_Epreuve = await App.Database.GetAssoc_Candidate_EpreuveAsync(_candidat.Id, _epreuve.Key);

            if (assoc_candidate_Epreuve != null)
            {
                Logger.Log(() => $"Enregistrement de la signature, association entre l'épreuve et le candidat retrouvée.",
                null,
                new Dictionary<string, string>{
                { "Id Candidate", _candidat?.Id.ToString() },
                { "Key Epreuve", _epreuve.Key },
                { "Need passage oral", assoc_candidate_Epreuve.NeedPassageOral.ToString()}
                });
            }
            else
            {
                Logger.Log(null, new Exception($"Enregistrement de la signature, {Resources.Resources.TransfertErrorMissingAssociation}"),
                    new Dictionary<string, string>{
                        {"Id Candidate", _candidat?.Id.ToString()},
                        {"Key Epreuve", _epreuve.Key}
                    }
                 );
                _isSavingSign = false;
                IsBusy = false;
                _signaturePadView.Opacity = 1;
                _signaturePadView.InputTransparent = false;
                return;
            }


            // BesoinSignature is cleared here, so both branch tests on it below are true and the
            // choice rests on NeedPassageOral alone.
            assoc_candidate_Epreuve.Emargement = emargement;
            assoc_candidate_Epreuve.EmargementHash = HashHelper.GetFichierHash(emargement);
            assoc_candidate_Epreuve.BesoinSignature = false;
            assoc_candidate_Epreuve.DateOfEmargement = DateTime.Now;

            // The row goes through both the transfer save and the regular save. The non-oral
            // branch repeats both saves after setting EpreuveEnded.
            await App.Database.SaveAssoc_Candidate_EpreuveTransfertAsync(assoc_candidate_Epreuve);

            await App.Database.SaveAssoc_Candidate_EpreuveAsync(assoc_candidate_Epreuve);

            // Cleared here, while GoToFicheCandidat sets it to true along with the temporary
            // candidate and exam.
            CandidatesPopupHelper.DisplayPopupAngain = false;
            bool launchOral = false;
            bool launchEO = false;

            // Si pas besoin de signature mais besoin d'un passage oral on va directement à l'épreuve
            if (assoc_candidate_Epreuve.BesoinSignature == false && assoc_candidate_Epreuve.NeedPassageOral == true)
            {
                // Same count check as Cancel, but with the _Fix message. Its payload is true when
                // moving on to the oral and false in the other branch.
                int popupStackCount = PopupNavigation.Instance.PopupStack.Count;
                MessagingCenter.Send(this, "CloseEmargementPopup_Fix", true);
                if (PopupNavigation.Instance.PopupStack.Count == popupStackCount) await PopupNavigation.Instance.PopAsync();

                // The shared exam details view model gets this exam and candidate before its page
                // is pushed. App.IsTablet picks EpreuveDetailsPageT over EpreuveDetailsPage, and
                // the candidate search is quit first.
                var vm = DependencyService.Get<EpreuveDetailsViewModel>();
                vm.Set_CandidateAndEpreuve(_epreuve, _candidat);
                launchEO = true;
                launchOral = true;

                if (App.IsTablet)
                {
                    DependencyService.Get<CandidatesViewModel>()?.QuitSearch();
                    await App.NavPage.PushAsync(new EpreuveDetailsPageT(vm));
                }
                else
                {
                    DependencyService.Get<CandidatesViewModel>()?.QuitSearch();
                    await App.NavPage.PushAsync(new EpreuveDetailsPage(vm));
                }
                vm = null;
            }
            // Si pas besoin de signature mais pas besoin de passage oral on enregistre l'évènement sans signature
            else if (assoc_candidate_Epreuve.BesoinSignature == false && assoc_candidate_Epreuve.NeedPassageOral == false)
            {
                // Fills in a missing photo hash from the photo bytes, so the Transfert carries a
                // hash whenever it carries a photo.
                if (_candidat.PhotoFichier != null && _candidat.PhotoFichierHash == null)
                    _candidat.PhotoFichierHash = HashHelper.GetFichierHash(_candidat.PhotoFichier);

                // Captures candidate identity, exam codes, signature, oral and task data into one
                // record, tagged with the current user's Identifiant.
                var transfertToSave = new Transfert
                {
                    IdCandidate = _candidat.Id,
                    KeyEpreuve = _epreuve.Key,
                    Identifiant = App.CurrentUser.Identifiant,
                    CodeCandidat = _candidat.CodeCandidat,
                    CodeEpreuve = _epreuve.CodeEpreuve,
                    DateNaissance = _candidat.DateNaissance,
                    Emargement = assoc_candidate_Epreuve.Emargement,
                    EmargementHash = assoc_candidate_Epreuve.EmargementHash,
                    EtatCivilMisAJour = _candidat.EtatCivilMisAJour,
                    IdLangue = _candidat.IdLangue,
                    IdNationalite = _candidat.IdNationalite,
                    IdPaysNaissance = _candidat.IdPaysNaissance,
                    IdSexe = _candidat.IdSexe,
                    Mail = _candidat.Mail,
                    NiveauTache1 = assoc_candidate_Epreuve.NiveauTache1,
                    NiveauTache2 = assoc_candidate_Epreuve.NiveauTache2,
                    NiveauTache3 = assoc_candidate_Epreuve.NiveauTache3,
                    Nom = _candidat.Nom,
                    Prenom = _candidat.Prenom,
                    NumeroIdentite = _candidat.NumeroIdentite,
                    Oral = assoc_candidate_Epreuve.Oral,
                    OralHash = assoc_candidate_Epreuve.OralHash,
                    PhotoFichier = _candidat.PhotoFichier,
                    PhotoFichierHash = _candidat.PhotoFichierHash,
                    SujetTache2 = assoc_candidate_Epreuve.SujetTache2,
                    SujetTache3 = assoc_candidate_Epreuve.SujetTache3,
                };

                // EpreuveEnded is set and the row is saved again through both saves before the
                // Transfert is added.
                assoc_candidate_Epreuve.EpreuveEnded = true;
                await App.Database.SaveAssoc_Candidate_EpreuveTransfertAsync(assoc_candidate_Epreuve);
                await App.Database.SaveAssoc_Candidate_EpreuveAsync(assoc_candidate_Epreuve);

                await App.Database.AddTransfertAsync(transfertToSave);

                // A send is only started when both the network and web service flags are on.
                // Otherwise only the locally added record exists.
                if (App.IsConnectedToNetwork && App.IsWsOn)
                {
                    try
                    {
                        // The send runs on the thread pool and is not awaited, so the popup closes
                        // without waiting. Exceptions raised inside the send do not reach this
                        // catch.
                        _ = Task.Run(async () => await QuatavioDataService.Instance.SendTransfertAsync(transfertToSave, true));
                    }
                    catch (Exception e)
                    {
                        Logger.Log(null, e);
                    }
                }


                int popupStackCount = PopupNavigation.Instance.PopupStack.Count;
                MessagingCenter.Send(this, "CloseEmargementPopup_Fix", false);
                if (PopupNavigation.Instance.PopupStack.Count == popupStackCount) await PopupNavigation.Instance.PopAsync();
            }

            // LaunchedEO is true only after the oral branch, and SavedSign is true because the row
            // was saved.
            ClosedCallback?.Invoke(new SignaturePopupClosedParameter { LaunchedEO = launchEO, SavedSign = true });

            _isSavingSign = false;
            IsBusy = false;
        }

        /// <summary>
        /// Stores the candidate and exam in CandidatesPopupHelper with DisplayPopupAngain set, then
        /// closes the popup with the same count check. After closing, it locks the candidates
        /// screen and reports LaunchedCandidateDetails through the callback, with SavedSign false.
        /// </summary>
        private async Task GoToFicheCandidat()
        {
            CandidatesPopupHelper.DisplayPopupAngain = true;
            CandidatesPopupHelper.Temporary_Candidat = _candidat;
            CandidatesPopupHelper.Temporary_Epreuve = _epreuve;

            // The checks compare exact types, so a new InfosCandidatePage is pushed unless the
            // current page is exactly one of these three.
            if (App.NavPage.CurrentPage.GetType() != typeof(InfosCandidatePage) &&
                App.NavPage.CurrentPage.GetType() != typeof(CandidateDetailsPage) &&
                App.NavPage.CurrentPage.GetType() != typeof(CandidateDetailsPageT))
                await App.NavPage.PushAsync(new InfosCandidatePage(new CandidateDetailsViewModel(_candidat, _epreuve)));

            int popupStackCount = PopupNavigation.Instance.PopupStack.Count;
            MessagingCenter.Send(this, "CloseEmargementPopup", false);
            if (PopupNavigation.Instance.PopupStack.Count == popupStackCount) await PopupNavigation.Instance.PopAsync();
            DependencyService.Get<CandidatesViewModel>()?.LockScreen();
            ClosedCallback?.Invoke(new SignaturePopupClosedParameter {LaunchedCandidateDetails = true, LaunchedEO = false, SavedSign = false });
        }

        #endregion
    }
}
