/*
 * Backs the candidate list screens on phone and tablet, in one of two modes. In session mode,
 * TheEpreuve is set and each row comes from a candidate-epreuve association, carrying its
 * signature, photo, oral and transfer state. In general mode there is no epreuve and each row is a
 * candidate that has a session. InitializeCandidatesList loads the rows, sorts them by last name
 * and copies them into _fullListForResearch, which search and the Display* filters read. Every
 * sort or filter replaces CandidatesSource, whose setter updates the count text and the tablet
 * title. A row tap goes through BeginEvaluation (photo, then signature popup or oral page),
 * guarded by EnabledListView, candidat_temp and _isInEvaProcess. Refreshes, including those from
 * QuatavioDataService.TransmissionFinished, are skipped while a popup or evaluation is open.
 */
using Plugin.Media;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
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
using SysaRen.Core.Views;
using SysaRen.Core.Views.Common;
using SysaRen.Core.Views.Popup;
using Xamarin.Forms;

namespace SysaRen.Core.ViewModels.Common
{
    /// <summary>
    /// IsBusy, Title, SetProperty and OnPropertyChanged are not declared here, so they come from
    /// BaseViewModel; the rest of the state lives in the fields below and is shared by the phone,
    /// Android and tablet regions.
    /// </summary>
    public class CandidatesViewModel : BaseViewModel
    {
        /// <summary>
        /// The three order popups are taken from their Instance() methods and rebound to this view
        /// model in SetEpreuveAndFilterMissingSigningVisibility. OpenSettings pushes the tablet one
        /// on tablets; on phones it pushes _orderByPopup in a session and _orderCuByPopup
        /// otherwise.
        /// </summary>
        private OrderCandidatesByPopup _orderByPopup;
        private OrderCandidatesUserByPopup _orderCuByPopup;
        private OrderCandidatesTabletByPopup _orderCandidatesTabletByPopup;
        /// <summary>
        /// True from the moment an order popup or a signature popup is pushed until CloseSettings
        /// or the signature callback clears it. While true, RefreshListInternal(false) returns
        /// without reloading, so the list does not change underneath an open popup.
        /// </summary>
        private bool _popupIsOpen;
        /// <summary>
        /// Set by BeginEvaluation between the photo step and opening the signature popup or oral
        /// page, and cleared at its end or on any abort. While true, RefreshListInternal(false)
        /// does nothing, so a transmission event cannot rebuild the rows mid-evaluation.
        /// </summary>
        private bool _isInEvaProcess;
        /// <summary>
        /// Holds the bytes of the last photo returned by TakePictureAsync, or null when the camera
        /// is unavailable, the capture was cancelled or the crop failed.
        /// </summary>
        private byte[] _photoToAdd;
        private string _researchText = "";
        private bool _canMoveIntoDetails = true;
        /// <summary>
        /// Copy of the rows made at the end of each InitializeCandidatesList, already sorted by
        /// last name. Search and the Display* filters start from this list, so they ignore any sort
        /// or filter applied to CandidatesSource. Both lists hold the same CandidateWithBool
        /// objects, so changes made to an item show in both.
        /// </summary>
        private List<CandidateWithBool> _fullListForResearch = new List<CandidateWithBool>();
        /// <summary>
        /// Shows the loading text until the first assignment to CandidatesSource replaces it with a
        /// count.
        /// </summary>
        private string _numberOfCandidates = Resources.Resources.LoadingInProgress;
        /// <summary>
        /// BeginEvaluation returns at once for any candidate id found in this list.
        /// </summary>
        private List<int> _listCandidats = new List<int>();
        private bool _orderedByLastName = true;
        private bool _allCandidatesShowing = true;
        private ObservableCollection<CandidateWithBool> _candidatesSource = new ObservableCollection<CandidateWithBool>();

        /// <summary>
        /// InitializeAsync can run each time the page is shown, and this flag makes sure
        /// TransmissionFinished is attached to QuatavioDataService only once; without it, every
        /// call would add another handler and each transmission would trigger several reloads.
        /// </summary>
        private bool _transmissionFinishedEventAdded = false;

        #region **Both**
        // Commands
        public ICommand OrderByLastName => new Core.ActivityCommand(OrderListByLastName);

        /// <summary>
        /// Each command property is expression-bodied, so every read builds a new ActivityCommand
        /// around its handler; bindings get a fresh instance each time they read the property.
        /// </summary>
        public ICommand OrderByFirstName => new Core.ActivityCommand(OrderListByFirstName);

        /// <summary>
        /// Reloads the rows from the database, unlike DisplayAll, which only restores the in-memory
        /// copy in _fullListForResearch.
        /// </summary>
        public ICommand ShowAllCandidates => new Core.ActivityCommand(async () => await ReinitializeList());

        /// <summary>
        /// Filters the rows currently shown, not the full list, so it combines with whatever filter
        /// is already applied.
        /// </summary>
        public ICommand ShowNotEmargedCandidates => new Core.ActivityCommand(FilterByEmargement);

        /// <summary>
        /// Goes to the details page only while EnabledListView is true; see MoveToDetails.
        /// </summary>
        public ICommand GotoDetails => new Core.ActivityCommand<CandidateWithBool>(async (CandidateWithBool candidat) => await MoveToDetails(candidat));

        /// <summary>
        /// Goes through BeginEvaluation, so outside a session it falls back to the details page.
        /// </summary>
        public ICommand ManageEvaluation => new Core.ActivityCommand<CandidateWithBool>(async (CandidateWithBool candidat) => await BeginEvaluation(candidat));

        /// <summary>
        /// Shows the signature popup only for rows whose BesoinSignature is true.
        /// </summary>
        public ICommand OpenEmargement => new Core.ActivityCommand<CandidateWithBool>(async (CandidateWithBool candidat) => await ShowEmargementPopup(candidat));

        public ICommand Search => new Core.ActivityCommand(SearchCandidate);

        public ICommand Settings => new Core.ActivityCommand(async () => await OpenSettings());


        /// <summary>
        /// Leaves search mode, restoring the listing template and reloading the list through
        /// ResearchText.
        /// </summary>
        public ICommand BackPressed => new Core.ActivityCommand(QuitSearch);

        /// <summary>
        /// The command parameter is a column key such as "Filter_Lastname"; despite the name,
        /// Filter_Candidates sorts the rows and never removes any.
        /// </summary>
        public ICommand FilterCommand => new Core.ActivityCommand((arg) => Filter_Candidates(arg));

        /// <summary>
        /// The parameter is cast with "as", so a parameter of any other type arrives as null, and
        /// CandidateClicked ignores null.
        /// </summary>
        public ICommand CandidateClickedCommand => new Core.ActivityCommand(async (candidateWithBool) => await CandidateClicked(candidateWithBool as CandidateWithBool));

        public ICommand DisplayMissingSigningCommand => new Core.ActivityCommand(DisplayMissingSigning);

        public ICommand DisplayMissingPictureCommand => new Core.ActivityCommand(DisplayMissingPicture);

        public ICommand DisplayMissingRecordCommand => new Core.ActivityCommand(DisplayMissingRecord);

        public ICommand TakePictureCommand => new Core.ActivityCommand<CandidateWithBool>(async (CandidateWithBool candidat) => await TakePicture(candidat));

        /// <summary>
        /// Opens the oral page only for rows whose BesoinOral is true.
        /// </summary>
        public ICommand TakeOralCommand => new Core.ActivityCommand<CandidateWithBool>(TakeOral);

        /// <summary>
        /// Opens SyncPage only for rows with queued transfers, and only in a session.
        /// </summary>
        public ICommand LaunchSynchroCommand => new Core.ActivityCommand<CandidateWithBool>(async (CandidateWithBool candidat) => await LaunchSynchro(candidat));

        /// <summary>
        /// Filters against _fullListForResearch, so it replaces any filter already applied instead
        /// of narrowing it.
        /// </summary>
        public ICommand DisplayNotEvaluatedCommand => new Core.ActivityCommand(DisplayOnlyNotEvaluated);

        public ICommand DisplayAllCommand => new Core.ActivityCommand(DisplayAll);

        /// <summary>
        /// Set once in the constructor from Device.RuntimePlatform.
        /// </summary>
        public bool RuntimeIsAndroid { get; set; }

        /// <summary>
        /// Setting the text drives the search. A non-empty value filters _fullListForResearch, and
        /// an empty value reloads everything from the database.
        /// </summary>
        public string ResearchText
        {
            get => _researchText;
            set
            {
                _researchText = value;
                if (!string.IsNullOrEmpty(value))
                {
                    // Matching ignores case and accepts either name order. For example, with
                    // Prenom "Alpha" and Nom "Beta", both "alpha be" and "BETA AL" match, since
                    // the upper-cased query is looked for in "ALPHA BETA" and in "BETA ALPHA". Any
                    // sort or Display* filter in effect is dropped, because the result is built
                    // from the full copy.
                    CandidatesSource = new ObservableCollection<CandidateWithBool>((_fullListForResearch.Where(c => (c.Candidat.Prenom.ToUpper() + " " + c.Candidat.Nom.ToUpper()).Contains(value.ToUpper()) ||
                                                                                                                   (c.Candidat.Nom.ToUpper() + " " + c.Candidat.Prenom.ToUpper()).Contains(value.ToUpper()))).ToList());
                }
                else
                {
                    // The reload is started without being awaited, so the setter returns before
                    // the rows are replaced. QuitSearch and the ResetResearch messages both clear
                    // the search through this path.
                    _ = InitializeCandidatesList();
                }
            }
        }

        bool _enabledListView;

        /// <summary>
        /// Acts as a gate: MoveToDetails and BeginEvaluation do nothing while it is false. It is
        /// set false as soon as a navigation or popup starts, and set true again by OnAppearing,
        /// CloseSettings, ClearSelectedCandidate and some BeginEvaluation exits.
        /// </summary>
        public bool EnabledListView
        {
            get => _enabledListView;
            set => SetProperty(ref _enabledListView, value);
        }

        /// <summary>
        /// Sorts only the rows currently shown, using the default string comparer on Nom, then
        /// flips the order flags. InitializeCandidatesList also calls this method, so every load
        /// ends with a CloseSettings pass that re-enables the list.
        /// </summary>
        private void OrderListByLastName()
        {
            CandidatesSource = new ObservableCollection<CandidateWithBool>(CandidatesSource.OrderBy(q => q.Candidat.Nom).ToList());
            OrderedByLastName = true;
            OrderedByFirstName = false;
            CloseSettings();
        }

        /// <summary>
        /// Same as OrderListByLastName, but sorts on Prenom.
        /// </summary>
        private void OrderListByFirstName()
        {
            CandidatesSource = new ObservableCollection<CandidateWithBool>(CandidatesSource.OrderBy(q => q.Candidat.Prenom).ToList());
            OrderedByFirstName = true;
            OrderedByLastName = false;
            CloseSettings();
        }

        /// <summary>
        /// Reloads from the database first, then resets the filter flags. The settings popup is
        /// closed only if one is recorded as open.
        /// </summary>
        private async Task ReinitializeList()
        {
            await InitializeCandidatesList();
            AllCandidatesShowing = true;
            DisplayNotEvaluatedIsClicked = false;
            NotEmargedCandidatesShowing = false;
            if (_popupIsOpen) CloseSettings();
        }

        /// <summary>
        /// Declared async void, so the command returns before the filtering ends and exceptions are
        /// not returned to the caller. There is one database query per shown row, and
        /// TheEpreuve.Key is read for each one, so this needs a session epreuve and an association
        /// for every row. The flag is read from the database, not from the row, so signatures saved
        /// since the last load are taken into account.
        /// </summary>
        private async void FilterByEmargement()
        {
            var filteredList = new List<CandidateWithBool>();

            foreach (CandidateWithBool candidat in CandidatesSource)
            {
                AssocCandidateEpreuve assoc = await App.Database.GetAssoc_Candidate_EpreuveAsync(candidat.Candidat.Id, TheEpreuve.Key);

                if (assoc.BesoinSignature)
                {
                    filteredList.Add(candidat);
                }

            }

            CandidatesSource = new ObservableCollection<CandidateWithBool>(filteredList);
            NotEmargedCandidatesShowing = true;
            AllCandidatesShowing = false;

            CloseSettings();
        }

        /// <summary>
        /// Sets only the view model's IsBusy; unlike StopActivityIndicator, neither method touches
        /// App.IsBusy.
        /// </summary>
        internal void LockScreen()
        {
            IsBusy = true;
        }

        internal void UnlockScreen()
        {
            IsBusy = false;
        }
        #endregion


        #region **Mobile**
        #region publics
        // Constructor
        public CandidatesViewModel()
        {
            // Any platform other than Android, including iOS, gives false.
            RuntimeIsAndroid = Device.RuntimePlatform == "Android" ? true : false;
            // Starts in general mode: no epreuve, signing filter hidden, and the order popups
            // bound to this instance.
            SetEpreuveAndFilterMissingSigningVisibility(null, false);
        }

        /// <summary>
        /// With an epreuve, switches to session mode. With null, leaves session mode, clears
        /// _isInEvaProcess, and sets App.IsComingFromSession when an epreuve was set before;
        /// InitializeAsync reads that flag and clears it. The popups are rebound on every call, so
        /// their bindings follow the last view model configured.
        /// </summary>
        internal void SetEpreuveAndFilterMissingSigningVisibility(Epreuve epreuve = null, bool filterMissingSigningIsVisible = false)
        {
            FilterEmargedCandidatesIsVisible = filterMissingSigningIsVisible;
            if (epreuve != null)
            {
                TheEpreuve = epreuve;
                IsInSession = true;
            }
            else
            {
                if (TheEpreuve != null) App.IsComingFromSession = true;
                TheEpreuve = null;
                IsInSession = false;
                _isInEvaProcess = false;
            }

            // init popup
            _orderByPopup = OrderCandidatesByPopup.Instance();
            _orderByPopup.ChangeBindingContext(this);

            _orderCuByPopup = OrderCandidatesUserByPopup.Instance();
            _orderCuByPopup.ChangeBindingContext(this);

            _orderCandidatesTabletByPopup = OrderCandidatesTabletByPopup.Instance();
            _orderCandidatesTabletByPopup.ChangeBindingContext(this);
        }

        /// <summary>
        /// Called from OnAppearing and undone by UnSubscribes in OnDisappearing. A ResetResearch
        /// message from either main page clears the search, which reloads the list through the
        /// ResearchText setter.
        /// </summary>
        private void Subscribes()
        {
            MessagingCenter.Subscribe<MainPage>(this, nameof(MessengerReference.ResetResearch), (sender) =>
            {
                ResearchText = "";
            });
            MessagingCenter.Subscribe<MainPageT>(this, nameof(MessengerReference.ResetResearch), (sender) => ResearchText = "");
        }

        private void UnSubscribes()
        {
            MessagingCenter.Unsubscribe<MainPage>(this, nameof(MessengerReference.ResetResearch));
            MessagingCenter.Unsubscribe<MainPageT>(this, nameof(MessengerReference.ResetResearch));
        }

        private CandidateWithBool _selectedCandidate;
        /// <summary>
        /// Cleared by ClearSelectedCandidate, which TakePicture calls when no photo was obtained.
        /// </summary>
        public CandidateWithBool SelectedCandidate
        {
            get => _selectedCandidate;
            set => SetProperty(ref _selectedCandidate, value);
        }

        /// <summary>
        /// For example, CodeSession 12, TypeSession "A", CodeEpreuve "E1" and NumberOfCandidates
        /// "3" plus the plural resource text give "12-A-E1 : 3" followed by that text. Without an
        /// epreuve, it is the upper-case resource title with no count.
        /// </summary>
        public string MyTitle
        {
            get
            {
                if (TheEpreuve != null)
                {
                    return string.Format("{0}-{1}-{2} : {3}", TheEpreuve.CodeSession, TheEpreuve.TypeSession, TheEpreuve.CodeEpreuve, NumberOfCandidates);
                }
                else
                {
                    return ResxHelper.GetString("Candidates_ToUpper");
                }
            }
        }

        /// <summary>
        /// Call before showing the page. It resets sorting to last name ascending, marks both
        /// IsBusy flags, loads or refreshes the rows, clears the busy flags, sets the
        /// initialization flags and the title, and attaches the transmission handler once.
        /// </summary>
        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            ArrowUpDown = "arrow_upward_icon.png";
            SetColumnVisibility("Filter_Lastname");

            IsBusy = true;
            _popupIsOpen = false;
            App.IsBusy = true;

            // An empty list gets a full load. Otherwise RefreshListInternal(false) runs, which
            // returns without reloading while a popup or evaluation is open, so the rows already
            // shown are kept in that case.
            if (CandidatesSource == null || (CandidatesSource != null && CandidatesSource.Count == 0))
            {
                await InitializeCandidatesList();

            }
            else
            {
                await RefreshListInternal(false);
            }

            IsBusy = false;
            App.IsBusy = false;

            // CandidateListIsInitialized is normally left true. When App.IsComingFromSession is
            // set and an epreuve is still present, it is reset to false, and IsComingFromSession
            // is consumed so this happens only once per transition.
            App.CandidateListIsInitialized = true;
            if (App.IsComingFromSession)
            {
                if (TheEpreuve != null) App.CandidateListIsInitialized = false;
                App.IsComingFromSession = false;
            }

            _canMoveIntoDetails = true;
            // On tablets the title includes the count. On phones the session title uses " - "
            // separators and has no count. The CandidatesSource setter rewrites the tablet title
            // on every list change, so this only sets the starting value.
            if (TheEpreuve != null)
            {
                if (App.IsTablet)
                {
                    Title = string.Format("{0}-{1}-{2} : {3}", TheEpreuve.CodeSession, TheEpreuve.TypeSession, TheEpreuve.CodeEpreuve, NumberOfCandidates);
                }
                else
                {
                    Title = TheEpreuve.CodeSession.ToString() + " - " + TheEpreuve.TypeSession + " - " + TheEpreuve.CodeEpreuve;
                }
            }
            else
            {
                if (App.IsTablet)
                {
                    Title = Resources.Resources.Candidates_ToUpper + ": " + NumberOfCandidates;
                }
                else
                {
                    Title = Resources.Resources.Candidates_ToUpper;
                }
            }

            //Event transmission
            if (!_transmissionFinishedEventAdded)
            {
                // The flag is set before the handler is attached, which keeps the subscription to
                // one per view model instance.
                _transmissionFinishedEventAdded = true;
                QuatavioDataService.Instance.TransmissionFinished += TransmissionFinished;
            }
        }

        /// <summary>
        /// Builds the rows and replaces both CandidatesSource and _fullListForResearch. In session
        /// mode, the state of each row comes from its association and its queued transfers. In
        /// general mode, only candidates that have a session are listed. Both branches query the
        /// database once or more per row, so the cost grows with the number of candidates.
        /// </summary>
        private async Task InitializeCandidatesList(string keyEpreuveForTeletransmissionInProgress = null)
        {
            var photoIsLoaded = QuatavioDataService.Instance.PhotoIsLoaded;

            if (TheEpreuve != null)
            {
                #region Case In Session

                // If I come from session, get therefore assoc and get good list
                var listToShow = new List<CandidateWithBool>();
                // Associations for the current epreuve; a candidate that no longer exists in the
                // database is skipped, not shown as an empty row.
                var assocs = await App.Database.GetAssocs_Candidate_EpreuveAsync(TheEpreuve.Key);
                foreach (var assoc in assocs)
                {
                    var candidat = await App.Database.GetCandidateAsync(assoc.IdCandidate);
                    if (candidat == null) continue;

                    var syncBool = false;
                    var isWsError = false;
                    var isWaitingForConnexion = false;
                    var isWaitingForSynchro = false;

                    // Transfers still queued for this candidate and epreuve decide the sync
                    // columns; with an empty queue, all four sync flags stay false and
                    // ErreurSynchro stays null.
                    var transfertsCandidat = await QuatavioDataService.Instance.GetQueuedTransferts(assoc.IdCandidate, assoc.KeyEpreuve);

                    string erreurSynchro = null;

                    // Precedence: any transfer waiting for synchro wins, then any waiting for a
                    // connection; only when neither applies is the row an error, with
                    // ErreurSynchro set to all the transfer errors joined by line breaks. For
                    // example, two transfers with errors "E1" and "E2" give "E1\nE2" after the
                    // trailing break is trimmed.
                    if (transfertsCandidat.Count > 0)
                    {
                        syncBool = true;
                        if (transfertsCandidat.Any(t => t.IsWaitingForSynchro))
                        {
                            isWaitingForSynchro = true;
                        }
                        else if (transfertsCandidat.Any(t => t.IsWaitingForConnexion))
                        {
                            isWaitingForConnexion = true;
                        }
                        else
                        {
                            isWsError = true;
                            erreurSynchro = string.Empty;
                            foreach (var transfert in transfertsCandidat)
                            {
                                erreurSynchro = erreurSynchro + transfert.ErreurTransfert + "\n";

                            }
                            erreurSynchro = erreurSynchro.Trim('\n');
                        }
                        // A queued transfer means the result is already recorded, so EpreuveEnded
                        // is forced to true on the loaded association and the row gets
                        // NeedEvaluation false. The association is not saved here.
                        assoc.EpreuveEnded = true;
                    }
                    if ((keyEpreuveForTeletransmissionInProgress != null) && (keyEpreuveForTeletransmissionInProgress == assoc.KeyEpreuve))
                    {
                        // BesoinOral is true when the association has no oral data (null or zero
                        // length); BesoinFiche is always true.
                        listToShow.Add(new CandidateWithBool
                        {
                            Candidat = candidat,
                            BesoinSignature = assoc.BesoinSignature,
                            BesoinOral = assoc.Oral == null || (assoc.Oral != null && assoc.Oral.Length < 1) ? true : false,
                            NeedEvaluation = !assoc.EpreuveEnded,
                            HasOral = assoc.NeedPassageOral,
                            BesoinPhoto = assoc.BesoinPhoto,
                            BesoinFiche = true,
                            BesoinSynchro = syncBool,
                            ErreurSynchro = erreurSynchro,
                            IsWsError = isWsError,
                            IsWaitingForNetWork = isWaitingForConnexion,
                            IsWaitingForSynchro = isWaitingForSynchro
                        });
                    }
                    else
                    {
                        listToShow.Add(new CandidateWithBool
                        {
                            Candidat = candidat,
                            BesoinSignature = assoc.BesoinSignature,
                            BesoinOral = assoc.Oral == null || (assoc.Oral != null && assoc.Oral.Length < 1) ? true : false,
                            NeedEvaluation = !assoc.EpreuveEnded,
                            HasOral = assoc.NeedPassageOral,
                            BesoinPhoto = assoc.BesoinPhoto,
                            BesoinFiche = true,
                            BesoinSynchro = syncBool,
                            ErreurSynchro = erreurSynchro,
                            IsWsError = isWsError,
                            IsWaitingForNetWork = isWaitingForConnexion,
                            IsWaitingForSynchro = isWaitingForSynchro
                        });
                    }
                    erreurSynchro = null;
                }
                // The rows are sorted by last name before the copy is taken, so every filter later
                // built from _fullListForResearch keeps that order.
                CandidatesSource = new ObservableCollection<CandidateWithBool>(listToShow);
                OrderListByLastName();
                IsVisibleArrowLastname = true;
                _fullListForResearch = new List<CandidateWithBool>(CandidatesSource);
                #endregion
            }
            else
            {
                #region No Session

                // If I come from general view, just take all and order them by string
                var listToShow = new List<CandidateWithBool>();
                // General mode lists all candidates; GetSessionOfCandidateAsync takes the id as a
                // string, and candidates without a session are left out.
                var list = await App.Database.GetCandidatesAsync();

                foreach (var candidate in list)
                {
                    var session = await App.Database.GetSessionOfCandidateAsync(candidate.Id.ToString());
                    if (session != null)
                    {
                        // General rows carry session fields for the tablet columns and leave every
                        // signature, photo, oral and sync flag at its default.
                        listToShow.Add(new CandidateWithBool
                        {
                            Candidat = candidate,
                            BesoinFiche = true,
                            CodeSession = session.CodeSession,
                            DateSession = session.DateDebut,
                            Declinaison = session.TypeSession
                        });
                    }
                }
                CandidatesSource = new ObservableCollection<CandidateWithBool>(listToShow);
                OrderListByLastName();
                IsVisibleArrowLastname = true;
                _fullListForResearch = new List<CandidateWithBool>(CandidatesSource);
                #endregion
            }
        }

        /// <summary>
        /// Fired by QuatavioDataService when a transmission ends; it refreshes the sync state. As an
        /// async void event handler it has to catch exceptions here, because an unhandled one would
        /// be thrown on the synchronization context.
        /// </summary>
        async void TransmissionFinished(object sender, EventArgs e)
        {
            try
            {
                // Uses the guarded refresh, so a transmission that ends while a popup or
                // evaluation is open does not update the rows; the sync flags stay as they were
                // until a later refresh.
                await RefreshListInternal();
            }
            catch (Exception ex)
            {
                Logger.Log(null, ex);
            }
        }

        /// <summary>
        /// Public entry for pages, using the same guarded refresh.
        /// </summary>
        public async Task RefreshListAsync()
        {
            await RefreshListInternal(false);
        }

        /// <summary>
        /// With true, it reloads at once, bypassing the _popupIsOpen and _isInEvaProcess checks and
        /// leaving the filter flags untouched. TakePicture needs this because it runs inside
        /// BeginEvaluation while _isInEvaProcess is true. With false, it skips the reload while a
        /// popup or evaluation is open; otherwise it resets the filter flags to the all-candidates
        /// state and reloads.
        /// </summary>
        private async Task RefreshListInternal(bool methodIsCallingFromTakePicture = false)
        {
            if (methodIsCallingFromTakePicture)
            {
                await InitializeCandidatesList();
            }
            else
            {
                if (_popupIsOpen || _isInEvaProcess) return;
                AllCandidatesShowing = true;
                DisplayNotEvaluatedIsClicked = false;
                NotEmargedCandidatesShowing = false;
                await InitializeCandidatesList();
            }
        }

        /// <summary>
        /// Does nothing while the list is disabled or the row has no candidate. The list is
        /// disabled before the push so a second tap cannot push the page twice, and OnAppearing
        /// re-enables it when the user comes back. Search is left first, so the listing template is
        /// back when the page returns.
        /// </summary>
        private async Task MoveToDetails(CandidateWithBool selectedCandidate)
        {
            if (EnabledListView)
            {
                if (selectedCandidate == null) return;
                if (selectedCandidate.Candidat == null) return;
                EnabledListView = false;
                var candidat = selectedCandidate.Candidat;

                if (App.IsTablet)
                {
                    QuitSearch();
                    await App.NavPage.PushAsync(new CandidateDetailsPageT(new CandidateDetailsViewModel(candidat)));
                }
                else
                {
                    QuitSearch();
                    await App.NavPage.PushAsync(new CandidateDetailsPage(new CandidateDetailsViewModel(candidat)));
                }
            }
        }

        /// <summary>
        /// Opens the signing popup when the candidate still needs a signature and has a mail if one
        /// is required. _popupIsOpen is set just before the popup is pushed. The callback
        /// clears it, refreshes the list after a real signature, or remembers the candidate so
        /// OnAppearing can restart the evaluation after returning from the details page.
        /// </summary>
        private async Task ShowEmargementPopup(CandidateWithBool candidat)
        {
            // The list is disabled even on the paths below that push no popup, and stays so until
            // something sets EnabledListView back to true.
            EnabledListView = false;
            if (candidat != null && candidat.BesoinSignature)
            {
                // A candidate flagged as needing a mail cannot sign without one; a toast is shown
                // and nothing is pushed.
                if (candidat.Candidat.MailObligatoire && string.IsNullOrEmpty(candidat.Candidat.Mail))
                {
                    DependencyService.Get<IToast>().LongAlert(ResxHelper.GetString("YouMustAddMailFirst"));
                }
                else
                {
                    // The signature popup reads NumeroIdentiteUtilisable from the candidate, so it
                    // is copied from the candidate's session first, or set to false when there is
                    // no session.
                    var session = await App.Database.GetSessionOfCandidateAsync(candidat.Candidat.Id.ToString());
                    candidat.Candidat.NumeroIdentiteUtilisable = (session != null) ? session.NumeroIdentiteUtilisable : false;

                    // The callback captures this row. After a saved signature that did not launch
                    // the other flow it reloads the list, since that row's flags have changed. If
                    // the popup opened the details page, the row is kept for OnAppearing to
                    // resume.
                    void signSavedCallBack(SignaturePopupClosedParameter closedParameter)
                    {
                        _popupIsOpen = false;
                        if (closedParameter.SavedSign && !closedParameter.LaunchedEO)
                        {// Un candidat vient de signer, el liste doit donc être updated en conséquence
                            _ = RefreshListInternal();
                            
                        }
                        else if (closedParameter.LaunchedCandidateDetails)
                        {// Pour reciblé dans ce popup après avoir quitter la page "Candidate Details"
                            _candiddateEpreuveToRelaunch = candidat;
                        }
                    }

                    // Set before the push, so a transmission refresh that arrives while the popup
                    // is opening is already skipped.
                    _popupIsOpen = true;
                    if (App.IsTablet)
                    {
                        // The popup is kept in a field as well as pushed; the tablet and phone
                        // variants take the same arguments.
                        _signaturePopupT = new SignaturePopupT(candidat.Candidat, TheEpreuve, signSavedCallBack);
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(_signaturePopupT);
                    }
                    else
                    {
                        _signaturePopup = new SignaturePopup(candidat.Candidat, TheEpreuve, signSavedCallBack);
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(_signaturePopup);
                    }
                }
            }
        }

        /// <summary>
        /// Set together with OrderedByFirstName by the two order methods, so the popup can show
        /// which sort is active.
        /// </summary>
        public bool OrderedByLastName
        {
            get { return _orderedByLastName; }
            set
            {
                _orderedByLastName = value;
                OnPropertyChanged("OrderedByLastName");
            }
        }

        public bool OrderedByFirstName
        {
            get { return _orderedByFirstName; }
            set
            {
                _orderedByFirstName = value;
                OnPropertyChanged("OrderedByFirstName");
            }
        }

        /// <summary>
        /// Cleared by the signing and not-evaluated filters and set again by ReinitializeList and
        /// RefreshListInternal(false).
        /// </summary>
        public bool AllCandidatesShowing
        {
            get { return _allCandidatesShowing; }
            set
            {
                _allCandidatesShowing = value;
                OnPropertyChanged("AllCandidatesShowing");
            }
        }

        public bool NotEmargedCandidatesShowing
        {
            get { return _notEmargedCandidatesShowing; }
            set
            {
                _notEmargedCandidatesShowing = value;
                OnPropertyChanged("NotEmargedCandidatesShowing");
            }
        }

        /// <summary>
        /// Text shown in the titles, rebuilt by the CandidatesSource setter on every list change.
        /// </summary>
        public string NumberOfCandidates
        {
            get { return _numberOfCandidates; }
            set
            {
                _numberOfCandidates = value;
                OnPropertyChanged("NumberOfCandidates");
            }
        }

        /// <summary>
        /// Every sort, filter, search and load assigns a new collection here instead of editing the
        /// old one, so this setter is the single place where the count text and tablet title follow
        /// the rows. Changes made to items in place do not pass through it.
        /// </summary>
        public ObservableCollection<CandidateWithBool> CandidatesSource
        {
            get { return _candidatesSource; }
            set
            {
                _candidatesSource = value;
                OnPropertyChanged("CandidatesSource");

                if (value != null)
                {
                    // Zero and more than one use the plural resource, and exactly one uses the
                    // singular. For example, 0 rows give "0 " plus the plural text, and 1 row
                    // gives "1 " plus the singular text.
                    if (_candidatesSource.Count > 1 || _candidatesSource.Count == 0)
                    {
                        NumberOfCandidates = _candidatesSource.Count.ToString() + " " + ResxHelper.GetString("Candidates_ToLower");
                    }
                    else if (_candidatesSource.Count == 1)
                    {
                        NumberOfCandidates = _candidatesSource.Count.ToString() + " " + ResxHelper.GetString("Candidate_ToLower");
                    }

                    // Phones stop here; only tablets show the count in the title.
                    if (!App.IsTablet) return;

                    if (TheEpreuve != null)
                    {
                        Title = TheEpreuve.CodeSession.ToString() + "-" + TheEpreuve.TypeSession + "-" + TheEpreuve.CodeEpreuve + " : " + NumberOfCandidates;
                    }
                    else
                    {
                        Title = ResxHelper.GetString("Candidates_ToUpper") + ": " + NumberOfCandidates;
                    }
                }
            }
        }

        /// <summary>
        /// A plain property with no change notification, written only by
        /// SetEpreuveAndFilterMissingSigningVisibility; CandidateClicked uses it to choose between
        /// details and evaluation.
        /// </summary>
        public bool IsInSession
        {
            get;
            set;
        }

        /// <summary>
        /// The session epreuve, or null in general mode. Many methods read TheEpreuve.Key or its
        /// photo flags without a null check, so they need session mode.
        /// </summary>
        public Epreuve TheEpreuve
        {
            get;
            set;
        }

        bool _filterEmargedCandidatesIsVisible = false;
        /// <summary>
        /// Chooses whether the not-signed filter is offered; set only by
        /// SetEpreuveAndFilterMissingSigningVisibility.
        /// </summary>
        public bool FilterEmargedCandidatesIsVisible
        {
            get => _filterEmargedCandidatesIsVisible;
            set => SetProperty(ref _filterEmargedCandidatesIsVisible, value);
        }

        /// <summary>
        /// Order matters: leave search, re-enable the list, subscribe to ResetResearch, then resume
        /// an evaluation left for the details page by the signature callback. The list must be
        /// enabled first, because BeginEvaluation returns at once while EnabledListView is false.
        /// The stored row is cleared after the evaluation returns.
        /// </summary>
        public async Task OnAppearing()
        {
            QuitSearch();
            EnabledListView = true;
            Subscribes();
            if (_candiddateEpreuveToRelaunch != null)
            {
                await BeginEvaluation(_candiddateEpreuveToRelaunch);
                _candiddateEpreuveToRelaunch = null;
            }
        }

        public void OnDisappearing()
        {
            UnSubscribes();
        }

        /// <summary>
        /// Static, so all instances share it; the template swap acts on App.NavPage.CurrentPage,
        /// not on a page owned by this instance.
        /// </summary>
        static bool searchTemplateIsVisible = false;

        private static void SearchCandidate()
        {
            // The flag is set before the page type is checked, so it becomes true even when the
            // current page is none of the candidate pages.
            searchTemplateIsVisible = true;
            // Bind manually the MasterDetailPage to the correct template
            if (!App.IsTablet)
            {
                // Phones swap the template on CandidatesPage only. Tablets match the exact runtime
                // type, so a subclass of either tablet page is left unchanged.
                if (App.NavPage.CurrentPage is CandidatesPage)
                    (App.NavPage.CurrentPage as CandidatesPage).ControlTemplate = (ControlTemplate)Application.Current.Resources["ResearchTemplate"];
            }
            else
            {
                var t = App.NavPage.CurrentPage.GetType();
                if (t == typeof(CandidatesPageT))
                {
                    if (App.NavPage.CurrentPage as CandidatesPageT is CandidatesPageT)
                        (App.NavPage.CurrentPage as CandidatesPageT).ControlTemplate = (ControlTemplate)Application.Current.Resources["ResearchTemplateT"];
                }
                else if (t == typeof(CandidatesOfProfilPageT))
                {
                    if (App.NavPage.CurrentPage as CandidatesOfProfilPageT is CandidatesOfProfilPageT)
                        (App.NavPage.CurrentPage as CandidatesOfProfilPageT).ControlTemplate = (ControlTemplate)Application.Current.Resources["ResearchTemplateT"];
                }
            }
        }

        // Display popup of order
        private async Task OpenSettings()
        {
            // On tablets the same popup serves both modes. _popupIsOpen is set after the push
            // completes, so a refresh that starts during the push is not yet blocked.
            if (App.IsTablet)
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(_orderCandidatesTabletByPopup);
            else
            {
                if (TheEpreuve != null)
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(_orderByPopup);
                else
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(_orderCuByPopup);
            }
            _popupIsOpen = true;
        }

        // Close popup of order
        private void CloseSettings()
        {
            // The popup stack is changed on the main thread. Nothing is closed while an evaluation
            // holds candidat_temp or while CandidatesPopupHelper.DisplayPopupAngain is true, but
            // the list is re-enabled in every case.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (candidat_temp == null)
                {
                    if (App.IsTablet)
                    {
                        if (!CandidatesPopupHelper.DisplayPopupAngain)
                        {
                            // The stack size is read first; if the order popup was not on the
                            // stack, the size is unchanged after the remove step and every popup
                            // is popped. For example, with 2 popups including the order popup, it
                            // is removed and 1 remains; with 2 popups and no order popup, both are
                            // popped.
                            var count = Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count;
                            if (count > 0)
                            {
                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Contains(_orderCandidatesTabletByPopup)) await Rg.Plugins.Popup.Services.PopupNavigation.Instance.RemovePageAsync(_orderCandidatesTabletByPopup);
                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count == count)
                                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync();
                            }

                            // _popupIsOpen is cleared only when the popups were actually handled
                            // here; when DisplayPopupAngain is true it stays as it was.
                            _popupIsOpen = false;
                        }
                    }
                    else
                    {
                        // On phones the popup to remove depends on the mode, matching the one
                        // OpenSettings pushed.
                        if (TheEpreuve != null)
                        {
                            if (!CandidatesPopupHelper.DisplayPopupAngain)
                            {
                                var count = Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count;
                                if (count > 0)
                                {
                                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Contains(_orderByPopup)) await Rg.Plugins.Popup.Services.PopupNavigation.Instance.RemovePageAsync(_orderByPopup);
                                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count == count)
                                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync();
                                }

                                _popupIsOpen = false;
                            }
                        }
                        else
                        {
                            if (!CandidatesPopupHelper.DisplayPopupAngain)
                            {
                                var count = Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count;
                                if (count > 0)
                                {
                                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Contains(_orderCuByPopup)) await Rg.Plugins.Popup.Services.PopupNavigation.Instance.RemovePageAsync(_orderCuByPopup);
                                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count == count)
                                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync();
                                }

                                _popupIsOpen = false;
                            }
                        }
                    }
                }
                EnabledListView = true;
            });
        }

        public void QuitSearch()
        {
            // Does nothing unless SearchCandidate switched a template. Otherwise it restores the
            // listing templates on the same page types. CandidatesOfProfilPageT gets the listing
            // variant without the settings button.
            if(searchTemplateIsVisible)
            {
                searchTemplateIsVisible = false;
                // Bind manually the MasterDetailPage to the correct template
                if (!App.IsTablet)
                {
                    if (App.NavPage.CurrentPage is CandidatesPage)
                    {
                        (App.NavPage.CurrentPage as CandidatesPage).ControlTemplate = (ControlTemplate)Application.Current.Resources["ListingTemplate"];
                    }
                }
                else
                {
                    var t = App.NavPage.CurrentPage.GetType();
                    if (t == typeof(CandidatesPageT))
                    {
                        if (App.NavPage.CurrentPage as CandidatesPageT is CandidatesPageT)
                        {
                            (App.NavPage.CurrentPage as CandidatesPageT).ControlTemplate = (ControlTemplate)Application.Current.Resources["ListingTemplateT"];
                        }
                    }
                    else if (t == typeof(CandidatesOfProfilPageT))
                    {
                        if (App.NavPage.CurrentPage as CandidatesOfProfilPageT is CandidatesOfProfilPageT)
                        {
                            (App.NavPage.CurrentPage as CandidatesOfProfilPageT).ControlTemplate = (ControlTemplate)Application.Current.Resources["ListingTemplateWithoutSettingsT"];
                        }
                    }
                }
                // Clearing the text reloads the rows from the database through the ResearchText
                // setter, so any sort or filter is reset. A HideKeyboard message is then sent with
                // "MyApp" as sender.
                ResearchText = "";
                MessagingCenter.Send("MyApp", "HideKeyboard");
            }

        }

        #endregion

        /// <summary>
        /// One flag per sortable column; SetColumnVisibility turns on exactly one for a known key
        /// and none for null. The visible arrow also marks the column that the next tap reverses
        /// instead of sorting ascending.
        /// </summary>
        public bool IsVisibleArrowLastname { get =>_isVisibleArrowLastname; set => SetProperty(ref _isVisibleArrowLastname, value); }
        public bool IsVisibleArrowFirstname { get => _isVisibleArrowFirstname; set => SetProperty(ref _isVisibleArrowFirstname, value); }
        public bool IsVisibleArrowCivility { get => _isVisibleArrowCivility; set => SetProperty(ref _isVisibleArrowCivility, value); }
        public bool IsVisibleArrowBornThe { get => _isVisibleArrowBornThe; set => SetProperty(ref _isVisibleArrowBornThe, value); }
        public bool IsVisibleArrowSessionCode { get => _isVisibleArrowSessionCode; set => SetProperty(ref _isVisibleArrowSessionCode, value); }
        public bool IsVisibleArrowSessionType { get => _isVisibleArrowSessionType; set => SetProperty(ref _isVisibleArrowSessionType, value); }
        public bool IsVisibleArrowSessionDate { get => _isVisibleArrowSessionDate; set => SetProperty(ref _isVisibleArrowSessionDate, value); }

        string _arrowUpDown;
        /// <summary>
        /// The arrow image name also serves as the sort direction: the upward image means the
        /// active column is ascending, the downward one means descending.
        /// </summary>
        public string ArrowUpDown { get => _arrowUpDown; set => SetProperty(ref _arrowUpDown, value); }

        /// <summary>
        /// A non-string or unknown argument matches no case and leaves the rows as they are.
        /// </summary>
        private void Filter_Candidates(object arg)
        {
            switch (arg as string)
            {
                case "Filter_Lastname":
                    Filter_Candidates_By_Lastname();
                    break;
                case "Filter_Firstname":
                    Filter_Candidates_By_Firstname();
                    break;
                case "Filter_Civility":
                    Filter_Candidates_By_Civility();
                    break;
                case "Filter_BornThe":
                    Filter_Candidates_By_BornThe();
                    break;
                case "Filter_SessionCode":
                    Filter_Candidates_By_SessionCode();
                    break;
                case "Filter_SessionType":
                    Filter_Candidates_By_SessionType();
                    break;
                case "Filter_SessionDate":
                    Filter_Candidates_By_SessionDate();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Every column sort follows this pattern. When the column is already active, the arrow is
        /// read and the order reversed: downward sorts ascending, upward sorts descending, then the
        /// arrow flips. Otherwise the column is sorted ascending with the arrow up and made active.
        /// For example, after a load, last name is active and up, so taps on it go descending
        /// (down), ascending (up), descending again.
        /// </summary>
        private void Filter_Candidates_By_SessionCode()
        {
            if (IsVisibleArrowSessionCode)
            {
                CandidatesSource = ArrowUpDown == "arrow_downward_icon.png" ?
                    new ObservableCollection<CandidateWithBool>(CandidatesSource.OrderBy(x => x.CodeSession).ToList()) :
                    new ObservableCollection<CandidateWithBool>(CandidatesSource.OrderByDescending(x => x.CodeSession).ToList());

                InverseArowImageSource();
            }
            else
            {
                CandidatesSource = new ObservableCollection<CandidateWithBool>(CandidatesSource.OrderBy(x => x.CodeSession).ToList());
                ArrowUpDown = "arrow_upward_icon.png";
                SetColumnVisibility("Filter_SessionCode");
            }
        }
        /// <summary>
        /// Declinaison holds the session type; it is only filled for general-mode rows.
        /// </summary>
        private void Filter_Candidates_By_SessionType()
        {
            if (IsVisibleArrowSessionType)
            {
                CandidatesSource = ArrowUpDown == "arrow_downward_icon.png" ?
                    new ObservableCollection<CandidateWithBool>(CandidatesSource.OrderBy(x => x.Declinaison).ToList()) :
                    new ObservableCollection<CandidateWithBool>(CandidatesSource.OrderByDescending(x => x.Declinaison).ToList());

                InverseArowImageSource();
            }
            else
            {
                CandidatesSource = new ObservableCollection<CandidateWithBool>(CandidatesSource.OrderBy(x => x.Declinaison).ToList());
                ArrowUpDown = "arrow_upward_icon.png";
                SetColumnVisibility("Filter_SessionType");
            }
        }
        /// <summary>
        /// DateSession is filled from session.DateDebut for general-mode rows and keeps its default
        /// in session mode.
        /// </summary>
        private void Filter_Candidates_By_SessionDate()
        {
            if (IsVisibleArrowSessionDate)
            {
                CandidatesSource = ArrowUpDown == "arrow_downward_icon.png" ?
                    new ObservableCollection<CandidateWithBool>(CandidatesSource.OrderBy(x => x.DateSession).ToList()) :
                    new ObservableCollection<CandidateWithBool>(CandidatesSource.OrderByDescending(x => x.DateSession).ToList());

                InverseArowImageSource();
            }
            else
            {
                CandidatesSource = new ObservableCollection<CandidateWithBool>(CandidatesSource.OrderBy(x => x.DateSession).ToList());
                ArrowUpDown = "arrow_upward_icon.png";
                SetColumnVisibility("Filter_SessionDate");
            }
        }
        /// <summary>
        /// Last name is active after every load, since InitializeAsync and InitializeCandidatesList
        /// both make it the visible arrow, so the first tap on this column goes descending.
        /// </summary>
        private void Filter_Candidates_By_Lastname()
        {
            if (IsVisibleArrowLastname)
            {
                CandidatesSource = ArrowUpDown == "arrow_downward_icon.png" ?
                    new ObservableCollection<CandidateWithBool>(CandidatesSource.OrderBy(x => x.Candidat.Nom).ToList()) :
                    new ObservableCollection<CandidateWithBool>(CandidatesSource.OrderByDescending(x => x.Candidat.Nom).ToList());
                InverseArowImageSource();
            }
            else
            {
                CandidatesSource = new ObservableCollection<CandidateWithBool>(CandidatesSource.OrderBy(q => q.Candidat.Nom).ToList());
                ArrowUpDown = "arrow_upward_icon.png";
                SetColumnVisibility("Filter_Lastname");
            }
        }
        private void Filter_Candidates_By_Firstname()
        {
            if (IsVisibleArrowFirstname)
            {
                CandidatesSource = ArrowUpDown == "arrow_downward_icon.png" ?
                    new ObservableCollection<CandidateWithBool>(CandidatesSource.OrderBy(x => x.Candidat.Prenom).ToList()) :
                    new ObservableCollection<CandidateWithBool>(CandidatesSource.OrderByDescending(x => x.Candidat.Prenom).ToList());
                InverseArowImageSource();
            }
            else
            {
                CandidatesSource = new ObservableCollection<CandidateWithBool>(CandidatesSource.OrderBy(x => x.Candidat.Prenom).ToList());
                ArrowUpDown = "arrow_upward_icon.png";
                SetColumnVisibility("Filter_Firstname");
            }
        }
        /// <summary>
        /// Civility sorts on the IdSexe value of each candidate.
        /// </summary>
        private void Filter_Candidates_By_Civility()
        {
            if (IsVisibleArrowCivility)
            {
                CandidatesSource = ArrowUpDown == "arrow_downward_icon.png" ?
                    new ObservableCollection<CandidateWithBool>(CandidatesSource.OrderBy(x => x.Candidat.IdSexe).ToList()) :
                    new ObservableCollection<CandidateWithBool>(CandidatesSource.OrderByDescending(x => x.Candidat.IdSexe).ToList());
                InverseArowImageSource();
            }
            else
            {
                CandidatesSource = new ObservableCollection<CandidateWithBool>(CandidatesSource.OrderBy(x => x.Candidat.IdSexe).ToList());
                ArrowUpDown = "arrow_upward_icon.png";
                SetColumnVisibility("Filter_Civility");
            }
        }
        /// <summary>
        /// Sorts on DateNaissance, with the same ascending/descending toggle as the other columns.
        /// </summary>
        private void Filter_Candidates_By_BornThe()
        {
            if (IsVisibleArrowBornThe)
            {
                CandidatesSource = ArrowUpDown == "arrow_downward_icon.png" ?
                    new ObservableCollection<CandidateWithBool>(CandidatesSource.OrderBy(x => x.Candidat.DateNaissance).ToList()) :
                    new ObservableCollection<CandidateWithBool>(CandidatesSource.OrderByDescending(x => x.Candidat.DateNaissance).ToList());
                InverseArowImageSource();
            }
            else
            {
                CandidatesSource = new ObservableCollection<CandidateWithBool>(CandidatesSource.OrderBy(x => x.Candidat.DateNaissance).ToList());
                ArrowUpDown = "arrow_upward_icon.png";
                SetColumnVisibility("Filter_BornThe");
            }
        }
        /// <summary>
        /// Flips only between the two known images; any other value becomes the upward image.
        /// </summary>
        private void InverseArowImageSource()
        {
            ArrowUpDown = ArrowUpDown == "arrow_upward_icon.png" ? "arrow_downward_icon.png" : "arrow_upward_icon.png";
        }
        /// <summary>
        /// All seven flags are cleared first, so at most one arrow is visible; null or an unknown
        /// key leaves every arrow hidden, as the Display* filters require.
        /// </summary>
        private void SetColumnVisibility(string arg)
        {
            IsVisibleArrowLastname = false;
            IsVisibleArrowFirstname = false;
            IsVisibleArrowCivility = false;
            IsVisibleArrowBornThe = false;
            IsVisibleArrowSessionCode = false;
            IsVisibleArrowSessionType = false;
            IsVisibleArrowSessionDate = false;

            switch (arg)
            {
                case "Filter_Lastname":
                    IsVisibleArrowLastname = true;
                    break;
                case "Filter_Firstname":
                    IsVisibleArrowFirstname = true;
                    break;
                case "Filter_Civility":
                    IsVisibleArrowCivility = true;
                    break;
                case "Filter_BornThe":
                    IsVisibleArrowBornThe = true;
                    break;
                case "Filter_SessionCode":
                    IsVisibleArrowSessionCode = true;
                    break;
                case "Filter_SessionType":
                    IsVisibleArrowSessionType = true;
                    break;
                case "Filter_SessionDate":
                    IsVisibleArrowSessionDate = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Does nothing for a null row or when TestService reports every test of the candidate as
        /// completed. On success the bytes, their hash and PhotoDejaSauvegarde are set on the
        /// Candidate object, the hash is stored, a transfer is queued and the candidate saved, then
        /// the list reloads with the unguarded refresh. BeginEvaluation keeps its own row, whose
        /// Candidat is the same object, so its later photo checks see the new photo even though the
        /// list now holds new rows.
        /// </summary>
        private async Task TakePicture(CandidateWithBool candidat)
        {
            if (candidat != null &&
              !await TestService.Instance.Get_AllTest_IsCompleted(candidat.Candidat.Id)
              )
            {
                await CrossMedia.Current.Initialize();
                // The list is re-enabled and both busy flags set before the camera opens;
                // StopActivityIndicator clears the busy flags on both outcomes.
                EnabledListView = true;
                IsBusy = true;
                App.IsBusy = true;
                _photoToAdd = await TakePictureAsync();

                if (_photoToAdd != null)
                {
                    candidat.Candidat.PhotoFichier = _photoToAdd;
                    candidat.Candidat.PhotoFichierHash = HashHelper.GetFichierHash(_photoToAdd);
                    candidat.Candidat.PhotoDejaSauvegarde = true;
                    App.Database.SetHashOfCandidat(candidat.Candidat);
                    // passer le hash en sync box + creer un transert pour la modification du candidat en cours

                    await App.Database.AddCandidateTransfertAsync(candidat.Candidat);

                    await App.Database.SaveCandidateAsync(candidat.Candidat);
                    await RefreshListInternal(true);

                    StopActivityIndicator();
                    Logger.Log(() => "Photo Taken from list");
                }
                else
                {
                    // With no photo, the selection and candidat_temp are cleared, which also lets
                    // BeginEvaluation put candidat_temp back later.
                    ClearSelectedCandidate(true);
                    StopActivityIndicator();
                }
            }
        }

        /// <summary>
        /// Returns null when the device cannot take photos, when the user cancels the camera, when
        /// the crop faults, or when any exception is caught and logged.
        /// </summary>
        private async Task<byte[]> TakePictureAsync()
        {
            byte[] photoToAdd = null;
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                DependencyService.Get<IToast>().LongAlert(Resources.Resources.TakePhotoNotSupported);
            }
            else
            {
                try
                {
                    // Large size at JPEG quality 85, not added to the device album; on iOS an
                    // overlay view from IOverlayPhoto is shown over the camera.
                    var mediaOptions = new Plugin.Media.Abstractions.StoreCameraMediaOptions()
                    {
                        PhotoSize = Plugin.Media.Abstractions.PhotoSize.Large,
                        CompressionQuality = 85,
                        SaveToAlbum = false
                    };
                    if (Device.RuntimePlatform == "iOS")
                    {
                        mediaOptions.OverlayViewProvider = DependencyService.Get<IOverlayPhoto>().Overlay;
                    }
                    var photo = await CrossMedia.Current.TakePhotoAsync(mediaOptions);

                    if (photo != null)
                    {
                        // The photo is cropped to a 248:319 rectangle. The continuation is
                        // awaited, so photoToAdd is set before the method returns. Cancelling the
                        // crop keeps the uncropped photo, while a crop fault gives null and a
                        // toast with the error message.
                        var imageFilePath = photo.Path;

                        //Crop the photo
                        await global::Controls.ImageCropper.ImageCropper.Current.Crop(new global::Controls.ImageCropper.CropSettings
                        {
                            CropShape = global::Controls.ImageCropper.CropSettings.CropShapeType.Rectangle,
                            AspectRatioX = 248,
                            AspectRatioY = 319,
                        }, imageFilePath).ContinueWith(t =>
                        {
                            // Faulted and cancelled tasks also count as completed, so those two
                            // states must be tested before IsCompleted for the continuation to
                            // tell the outcomes apart.
                            if (t.IsFaulted)
                            {
                                var exception = t.Exception;
                                Logger.Log(exception: exception);
                                DependencyService.Get<IToast>().ShortAlert(Resources.Resources.PictureCropError + " - " + exception.Message);
                            }
                            else if (t.IsCanceled)
                            {
                                using (var memoryStream = new System.IO.MemoryStream())
                                {
                                    using (var stream = photo.GetStream()) stream.CopyTo(memoryStream);
                                    photo.Dispose();
                                    photoToAdd = memoryStream.ToArray();
                                }
                            }
                            else if (t.IsCompleted)
                            {
                                // The cropper returns a file path, and the cropped image is read
                                // back from that file.
                                var cropImagePathResult = t.Result;
                                photoToAdd = System.IO.File.ReadAllBytes(cropImagePathResult);
                            }
                        });

                        photo.Dispose();
                        Logger.Log(() => "Photo Taken from list");

                    }
                }
                catch (Exception e)
                {
                    Logger.Log(exception: e);
                    StopActivityIndicator();
                }
            }
            return (photoToAdd);
        }

        /// <summary>
        /// Clears both the view model and the application busy flags set by TakePicture.
        /// </summary>
        private void StopActivityIndicator()
        {
            IsBusy = false;
            App.IsBusy = false;
        }

        private void TakeOral(CandidateWithBool candidat)
        {
            // Ignores null rows and rows that already have oral data.
            if (candidat == null || !candidat.BesoinOral) return;

            // The EpreuveDetailsViewModel comes from DependencyService and is configured with the
            // current epreuve and candidate before the page is built, so the page opens on this
            // candidate.
            var vm = DependencyService.Get<EpreuveDetailsViewModel>();
            vm.Set_CandidateAndEpreuve(TheEpreuve, candidat.Candidat);

            if (App.IsTablet)
            {
                // Navigation is posted to the main thread, so the command returns before the page
                // is pushed.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    QuitSearch();
                    await App.NavPage.PushAsync(new EpreuveDetailsPageT(vm));
                });
            }
            else
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    QuitSearch();
                    await App.NavPage.PushAsync(new EpreuveDetailsPage(vm));
                });
            }
        }

        private async Task LaunchSynchro(CandidateWithBool candidat)
        {
            // Needs a row with queued transfers and a session epreuve; the sync page opens with no
            // parameter.
            if (candidat == null || !candidat.BesoinSynchro || TheEpreuve == null) return;
            await App.NavPage.PushAsync(new SyncPage());
        }
        #endregion
        #region **Android**
        /// <summary>
        /// Android filter state: after any Display* method exactly one of the five *IsClicked flags
        /// is true; DisplayAllIsClicked starts true.
        /// </summary>
        bool _displayAllIsClicked = true;

        public bool DisplayAllIsClicked { get => _displayAllIsClicked; set => SetProperty(ref _displayAllIsClicked, value); }

        bool _orderedByFirstName = false;

        bool _notEmargedCandidatesShowing = false;

        bool _displayNotEvaluatedIsClicked;

        /// <summary>
        /// Also reset by ReinitializeList and RefreshListInternal(false), which do not touch the
        /// other *IsClicked flags.
        /// </summary>
        public bool DisplayNotEvaluatedIsClicked
        {
            get => _displayNotEvaluatedIsClicked;
            set
            {
                _displayNotEvaluatedIsClicked = value;
                OnPropertyChanged("DisplayNotEvaluatedIsClicked");
            }
        }

        bool _displayMissingPictureIsClicked;

        public bool DisplayMissingPictureIsClicked { get => _displayMissingPictureIsClicked; set => SetProperty(ref _displayMissingPictureIsClicked, value); }

        bool _displayMissingSigningIsClicked;

        public bool DisplayMissingSigningIsClicked { get => _displayMissingSigningIsClicked; set => SetProperty(ref _displayMissingSigningIsClicked, value); }

        bool _displayMissingRecordIsClicked;

        public bool DisplayMissingRecordIsClicked { get => _displayMissingRecordIsClicked; set => SetProperty(ref _displayMissingRecordIsClicked, value); }

        private void DisplayOnlyNotEvaluated()
        {
            // Reset column visibility
            SetColumnVisibility(null);

            // NeedEvaluation was set at load time as the opposite of EpreuveEnded, so rows with
            // queued transfers count as evaluated and are left out.
            var listNotEvaluated = new List<CandidateWithBool>();
            foreach (var candidat in _fullListForResearch)
            {
                if (candidat.NeedEvaluation)
                {
                    listNotEvaluated.Add(candidat);
                }
            }

            CandidatesSource = new ObservableCollection<CandidateWithBool>(listNotEvaluated);
            DisplayNotEvaluatedIsClicked = true;
            AllCandidatesShowing = false;
            DisplayAllIsClicked = false;
            DisplayMissingPictureIsClicked = false;
            DisplayMissingRecordIsClicked = false;
            DisplayMissingSigningIsClicked = false;
            CloseSettings();
        }

        private void DisplayAll()
        {
            // Reset column visibility
            SetColumnVisibility(null);

            // Restores the snapshot without a database query; only changes made to the shared row
            // objects since the load are visible.
            CandidatesSource = new ObservableCollection<CandidateWithBool>(_fullListForResearch);
            DisplayNotEvaluatedIsClicked = false;
            DisplayAllIsClicked = true;
            DisplayMissingPictureIsClicked = false;
            DisplayMissingRecordIsClicked = false;
            DisplayMissingSigningIsClicked = false;
            CloseSettings();
        }

        /// <summary>
        /// Declared async void with one database query per row, and TheEpreuve.Key is read without
        /// a null check, so it needs session mode and an association for every candidate.
        /// </summary>
        private async void DisplayMissingSigning()
        {
            // Reset column visibility
            SetColumnVisibility(null);

            var filteredList = new List<CandidateWithBool>();

            foreach (CandidateWithBool candidat in _fullListForResearch)
            {
                AssocCandidateEpreuve assoc = await App.Database.GetAssoc_Candidate_EpreuveAsync(candidat.Candidat.Id, TheEpreuve.Key);

                // The flag comes from the database, not from the row, so a signature saved after
                // the last load removes the candidate from this list.
                if (assoc.BesoinSignature) filteredList.Add(candidat);
            }

            CandidatesSource = new ObservableCollection<CandidateWithBool>(filteredList);
            DisplayAllIsClicked = false;
            DisplayNotEvaluatedIsClicked = false;
            DisplayMissingPictureIsClicked = false;
            DisplayMissingRecordIsClicked = false;
            DisplayMissingSigningIsClicked = true;
            CloseSettings();
        }

        private void DisplayMissingPicture()
        {
            // Reset column visibility
            SetColumnVisibility(null);

            var listMissingPicture = new List<CandidateWithBool>();

            foreach (var candidat in _fullListForResearch)
            {
                // Uses the in-memory PhotoDejaSauvegarde, which TakePicture sets on the same
                // Candidate object, so a photo just taken removes the row here without a reload.
                if (!candidat.Candidat.PhotoDejaSauvegarde)
                {
                    listMissingPicture.Add(candidat);
                }
            }

            CandidatesSource = new ObservableCollection<CandidateWithBool>(listMissingPicture);
            DisplayAllIsClicked = false;
            DisplayNotEvaluatedIsClicked = false;
            DisplayMissingPictureIsClicked = true;
            DisplayMissingRecordIsClicked = false;
            DisplayMissingSigningIsClicked = false;
            CloseSettings();
        }

        private async void DisplayMissingRecord()
        {
            // Reset column visibility
            SetColumnVisibility(null);

            var filteredList = new List<CandidateWithBool>();

            foreach (CandidateWithBool candidat in _fullListForResearch)
            {
                // Unlike DisplayMissingSigning, TheEpreuve?.Key passes a null key when no epreuve
                // is set; the result then depends on what the query returns for it.
                AssocCandidateEpreuve assoc = await App.Database.GetAssoc_Candidate_EpreuveAsync(candidat.Candidat.Id, TheEpreuve?.Key);

                // A row is kept when the association has no oral data, either null or of zero
                // length, matching the BesoinOral rule used at load time.
                if (assoc.Oral == null || (assoc.Oral != null && assoc.Oral.Length == 0))
                {
                    filteredList.Add(candidat);
                }
            }

            CandidatesSource = new ObservableCollection<CandidateWithBool>(filteredList);
            DisplayAllIsClicked = false;
            DisplayNotEvaluatedIsClicked = false;
            DisplayMissingPictureIsClicked = false;
            DisplayMissingRecordIsClicked = true;
            DisplayMissingSigningIsClicked = false;
            CloseSettings();
        }
        #endregion
        #region **Tablet**

        // Vars
        bool _isVisibleArrowLastname = false;
        /// <summary>
        /// The last signature popups created by ShowEmargementPopup, one per device kind.
        /// </summary>
        SignaturePopup _signaturePopup;
        SignaturePopupT _signaturePopupT;

        bool _isVisibleArrowFirstname = false;

        bool _isVisibleArrowCivility = false;

        bool _isVisibleArrowBornThe = false;

        bool _isVisibleArrowSessionCode = false, _isVisibleArrowSessionType = false, _isVisibleArrowSessionDate = false;

        // Methods
        internal void CancelSignatureForCandidateFromId(int idCandidate)
        {
            // Negative ids are ignored. On the main thread, candidat_temp is cleared and the first
            // shown row for this id is marked as needing a signature again. The row object is
            // changed in place, so the count and title stay the same, and since
            // _fullListForResearch holds the same object, the change also shows after DisplayAll.
            if (idCandidate < 0) return;
            Device.BeginInvokeOnMainThread(() =>
            {
                candidat_temp = null;
                var listOfCanWithId = CandidatesSource.Where(x => x.Candidat != null && x.Candidat.Id == idCandidate);

                if (listOfCanWithId.Any())
                {
                    var index = CandidatesSource.IndexOf(listOfCanWithId.First());
                    if (index >= 0)
                    {
                        CandidatesSource[index].BesoinSignature = true;
                    }
                }
            });
        }

        internal void RefreshCandidateInListAfterEditCandidateDetails(int idCandidate, Candidate candidate_)
        {
            // On the main thread, replaces the Candidate of the first shown row with this id. An
            // empty list, an unknown id or a row not found leaves everything unchanged.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (CandidatesSource == null || (CandidatesSource != null && !CandidatesSource.Any()))
                {
                    return;
                }
                var candFromId = CandidatesSource.Where(x => x.Candidat != null && x.Candidat.Id == idCandidate).FirstOrDefault();
                if (candFromId == null)
                {
                    return;
                }
                var index = CandidatesSource.IndexOf(candFromId);
                if (index == -1)
                {
                    return;
                }

                CandidatesSource[index].Candidat = candidate_;
            });
        }

        /// <summary>
        /// Null rows are ignored. Outside a session the tap opens the details page; in a session it
        /// starts the evaluation flow.
        /// </summary>
        private async Task CandidateClicked(CandidateWithBool candidateWithBool)
        {
            if (candidateWithBool != null)
            {
                if (!IsInSession)
                {
                    await MoveToDetails(candidateWithBool);
                }
                else
                {
                    await BeginEvaluation(candidateWithBool);
                }
            }
        }

        /// <summary>
        /// The row whose evaluation is running. A second tap on the same candidate is ignored while
        /// it is set, and CloseSettings leaves popups alone while it is set. Cleared at the end of
        /// BeginEvaluation, on every abort, and by CancelSignatureForCandidateFromId and
        /// ClearSelectedCandidate(true).
        /// </summary>
        CandidateWithBool candidat_temp;

        /// <summary>
        /// Set by the signature popup callback when the popup opened the details page; OnAppearing
        /// restarts the evaluation for this row and then clears it.
        /// </summary>
        CandidateWithBool _candiddateEpreuveToRelaunch;

        /// <summary>
        /// Expects a non-null row, since candidat.Candidat.Id is read before any check. In a
        /// session it runs in order: re-entry check, photo step, then either the signature popup
        /// (after mail and identity-number checks) or the oral page. Both flags are cleared at the
        /// end, once the popup or page has been pushed, so they guard only the steps up to opening
        /// it.
        /// </summary>
        private async Task BeginEvaluation(CandidateWithBool candidat)
        {
            if (!EnabledListView || _listCandidats.Contains(candidat.Candidat.Id))
            {
                return;
            }
            if (!IsInSession)
            {
                await MoveToDetails(candidat);
            }
            else
            {
                if (candidat_temp != null && candidat_temp.Candidat.Id == candidat.Candidat.Id)
                {
                    return;
                }

                candidat_temp = candidat;
                EnabledListView = false;

                // A candidate already transmitted needs no evaluation, so the row just re-enables
                // the list and lets the candidate go.
                if (!candidat.NeedEvaluation)
                {
                    EnabledListView = true;
                    candidat_temp = null;
                    return;
                }

                // From here until the end or an abort, guarded refreshes are skipped, so the row
                // cannot be replaced during the photo and navigation steps.
                _isInEvaProcess = true;

                // The photo step runs only when the candidate has no photo, or a photo with no
                // hash, and the row needs one that was never saved.
                if (candidat.Candidat.PhotoFichier == null || (candidat.Candidat.PhotoFichier != null && candidat.Candidat.PhotoFichierHash == null))
                {
                    if (candidat.BesoinPhoto && !candidat.Candidat.PhotoDejaSauvegarde)
                    {
                        // A mandatory photo, or an earlier "yes for all", skips the question. The
                        // device must be in portrait first, otherwise the flow aborts and every
                        // guard is released.
                        if (TheEpreuve.PhotoObligatoire || TheEpreuve.YesForAllPhoto)
                        {
                            if (DependencyService.Get<IDeviceOrientation>().GetOrientation() != DeviceOrientations.Portrait)
                            {
                                DependencyService.Get<IToast>().ShortAlert(ResxHelper.GetString("GoPortraitToTakePhoto"));
                                EnabledListView = true;
                                candidat_temp = null;
                                _isInEvaProcess = false;
                                return;
                            }
                            // Only the mandatory case shows the toast. If TakePicture returns no
                            // photo, the flow still continues to the next check, which then
                            // decides whether signing may go on.
                            if (TheEpreuve.PhotoObligatoire) DependencyService.Get<IToast>().LongAlert(ResxHelper.GetString("MustTakePicture"));
                            await TakePicture(candidat);
                        }
                        else if (!TheEpreuve.NoForAllPhoto && candidat.Candidat.PhotoFichier == null)
                        {

                            // Asks the user when the epreuve has no standing answer and the
                            // candidate has no photo file. "Yes for all" and "No for all" are
                            // saved on the epreuve, so later candidates are not asked again. A
                            // plain "No" just falls through to the next step.
                            var yes = ResxHelper.GetString("Yes");
                            var no = ResxHelper.GetString("No");
                            var yesforall = ResxHelper.GetString("YesForAll");
                            var noforall = ResxHelper.GetString("NoForAll");
                            var cancel = ResxHelper.GetString("Cancel");

                            var answer = await Application.Current.MainPage.DisplayActionSheet(ResxHelper.GetString("DoYouWantToTakePicture"), cancel, null, yes, no, yesforall, noforall);
                            if (answer == yes)
                            {
                                if (DependencyService.Get<IDeviceOrientation>().GetOrientation() != DeviceOrientations.Portrait)
                                {
                                    DependencyService.Get<IToast>().ShortAlert(ResxHelper.GetString("GoPortraitToTakePhoto"));
                                    EnabledListView = true;
                                    candidat_temp = null;
                                    _isInEvaProcess = false;
                                    return;
                                }
                                await TakePicture(candidat);
                            }
                            else if (answer == yesforall)
                            {
                                TheEpreuve.YesForAllPhoto = true;
                                await App.Database.SaveEpreuveAsync(TheEpreuve);
                                if (DependencyService.Get<IDeviceOrientation>().GetOrientation() != DeviceOrientations.Portrait)
                                {
                                    DependencyService.Get<IToast>().ShortAlert(ResxHelper.GetString("GoPortraitToTakePhoto"));
                                    EnabledListView = true;
                                    candidat_temp = null;
                                    _isInEvaProcess = false;
                                    return;
                                }
                                await TakePicture(candidat);
                            }
                            else if (answer == noforall)
                            {
                                TheEpreuve.NoForAllPhoto = true;
                                await App.Database.SaveEpreuveAsync(TheEpreuve);
                                // "No for all" continues without a photo; the list is re-enabled
                                // here because no photo step will do it.
                                EnabledListView = true;
                            }
                            else if (string.IsNullOrEmpty(answer) || answer == cancel)
                            {
                                // Cancelling or dismissing the sheet releases every guard and
                                // leaves without signing.
                                candidat_temp = null;
                                EnabledListView = true;
                                _isInEvaProcess = false;
                                return;
                            }
                        }
                    }
                }

                // Signing may go on when the photo is ready (file and hash), not needed, already
                // saved, or optional for this epreuve. For example, after a plain "No" on an
                // optional photo, BesoinPhoto is true and PhotoObligatoire false, so the condition
                // holds. When the photo is mandatory and none was taken, it fails and neither
                // branch runs.
                if (((candidat.Candidat.PhotoFichier != null && candidat.Candidat.PhotoFichierHash != null)
                    || !candidat.BesoinPhoto
                    || candidat.Candidat.PhotoDejaSauvegarde || (candidat.BesoinPhoto && !TheEpreuve.PhotoObligatoire))
                    && candidat.BesoinSignature)
                    {
                        // TakePicture clears candidat_temp when it gets no photo, so it is set
                        // again here to keep the candidate guarded while the popup opens.
                        if (candidat_temp == null)
                        {
                            candidat_temp = candidat;
                        }

                        // The session supplies NumeroIdentiteUtilisable; when it is set and the
                        // candidate has no identity number, the user is sent to InfosCandidatePage
                        // instead of signing.
                        var sess = await App.Database.GetSessionOfCandidateAsync(candidat.Candidat.Id.ToString());

                        if (candidat.Candidat.MailObligatoire && string.IsNullOrEmpty(candidat.Candidat.Mail))
                        {
                            DependencyService.Get<IToast>().LongAlert(ResxHelper.GetString("YouMustAddMailFirst"));
                            QuitSearch();
                            await App.NavPage.PushAsync(new InfosCandidatePage(new CandidateDetailsViewModel(candidat.Candidat, TheEpreuve)));
                        }
                        else if (sess != null && sess.NumeroIdentiteUtilisable
                                                && string.IsNullOrEmpty(candidat.Candidat.NumeroIdentite))
                        {
                            DependencyService.Get<IToast>().LongAlert(ResxHelper.GetString("YouMustAddNIdentityFirst"));
                            QuitSearch();
                            await App.NavPage.PushAsync(new InfosCandidatePage(new CandidateDetailsViewModel(candidat.Candidat, TheEpreuve)));
                        }
                        else
                        {
                            await ShowEmargementPopup(candidat);
                        }
                    }
                else if (((candidat.Candidat.PhotoFichier != null && candidat.Candidat.PhotoFichierHash != null)
                        || !candidat.BesoinPhoto
                        || candidat.Candidat.PhotoDejaSauvegarde || (candidat.BesoinPhoto && !TheEpreuve.PhotoObligatoire))
                        && !candidat.BesoinSignature
                        && candidat.BesoinOral
                        )
                {
                    // With no signature needed but oral data missing, the oral page opens instead,
                    // configured as in TakeOral.
                    if (candidat_temp == null) candidat_temp = candidat;

                    var vm = DependencyService.Get<EpreuveDetailsViewModel>();
                    vm.Set_CandidateAndEpreuve(TheEpreuve, candidat.Candidat);

                    if (App.IsTablet)
                    {
                        QuitSearch();
                        await App.NavPage.PushAsync(new EpreuveDetailsPageT(vm));
                    }
                    else
                    {
                        QuitSearch();
                        await App.NavPage.PushAsync(new EpreuveDetailsPage(vm));
                    }
                }

                // Reached on every path that did not return early, including when neither the
                // popup nor the page was opened; the list itself is re-enabled later by
                // OnAppearing, CloseSettings or ClearSelectedCandidate.
                _isInEvaProcess = false;
                candidat_temp = null;
            }
        }

        /// <summary>
        /// Clears the selection and re-enables the list. With true, it also drops candidat_temp, so
        /// the same candidate can be started again and CloseSettings may close popups.
        /// </summary>
        internal void ClearSelectedCandidate(bool clearCandidateTemp = false)
        {
            SelectedCandidate = null;
            if (clearCandidateTemp)
            {
                candidat_temp = null;
            }
            EnabledListView = true;
        }

        #endregion
    }
}
