/*
 * Drives a candidate detail screen: it shows and edits a candidate's civil data, takes and crops
 * an identity photo, and lists the tests the candidate is linked to, from which an evaluation, a
 * signature popup or a sync page is started. InitializeAsync must run before any save, because it
 * takes the snapshot in _candidateBeforeAnyChanges that change detection, edited flags and the
 * discard path all compare against. The constructors load country, nationality and language lists
 * in the background and map the candidate's ids onto selected items, whose setters write ids back
 * into TheCandidate. Saves go to the local database and queue a transfer; a finished transmission
 * or a saved signature rebuilds the test list and re-evaluates whether the sheet is read-only.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Controls.ImageCropper;
using Plugin.Media;
using Plugin.Media.Abstractions;
using SysaRen.Core.Entities;
using SysaRen.Core.Views;
using SysaRen.Core.Views.Common;
using SysaRen.Core.Helpers;
using SysaRen.Core.Models;
using SysaRen.Core.Models.Parameters;
using SysaRen.Core.Resources;
using SysaRen.Core.Services;
using SysaRen.Core.Services.Interfaces;
using SysaRen.Core.ViewModels.Core;
using SysaRen.Core.Views.Popup;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SysaRen.Core.ViewModels.Common
{
    /// <summary>
    /// Every bindable property below raises a change notification with its own name, through
    /// OnPropertyChanged or BaseViewModel's SetProperty, so those strings must match the bound
    /// property names.
    /// </summary>
    public class CandidateDetailsViewModel : BaseViewModel
    {
        /// <summary>
        /// Snapshot copied field by field in InitializeAsync; HasCandidateInfoChanged, the edited
        /// flags and the discard path all compare against it, so it must exist before any save path
        /// runs.
        /// </summary>
        private Candidate _candidateBeforeAnyChanges;
        /// <summary>
        /// Starts as an empty Candidate in InitializeAsync, but both save paths then point it at
        /// the same object as _theCandidate, so trimming and flagging it edits the displayed
        /// candidate directly.
        /// </summary>
        private Candidate _candidateWhenQuitting;
        /// <summary>
        /// Phone and tablet signature popups; ShowEmargementPopup creates a fresh one on each call
        /// and keeps the latest here.
        /// </summary>
        private SignaturePopup _signaturePopup;
        private SignaturePopupT _signaturePopupT;

        /// <summary>
        /// Null when the screen is opened with the single-argument constructor; only its nullness
        /// changes the exit path, where a non-null value skips the candidate list refresh.
        /// </summary>
        private readonly Epreuve _currentEpreuve;

        /// <summary>
        /// Starts read-only; CheckIfSheetMustBeReadOnly unlocks it when at least one listed test
        /// still needs evaluation.
        /// </summary>
        private bool _sheetIsReadOnly = true;

        /// <summary>
        /// Last captured photo bytes, read again by the image source factory whenever the image
        /// reloads.
        /// </summary>
        private byte[] _photoToAdd;

        private bool _popupIsOpen;
        /// <summary>
        /// Doubles as a re-entry guard for BeginEvaluation: false while an evaluation start is in
        /// progress.
        /// </summary>
        private bool _enabledListView;

        /// <summary>
        /// This candidate's test associations, rebuilt by InitializeEpreuvesSource; it still holds
        /// associations that the user filters leave out of the visible list, and
        /// CheckIfSheetMustBeReadOnly reads its first entry.
        /// </summary>
        private List<AssocCandidateEpreuve> _listAssoc = new List<AssocCandidateEpreuve>();

        private List<Pays> _paysList;
        private Pays _paysSelected;

        private List<Nationalite> _nationalityList;
        private Nationalite _nationalitySelected;

        private List<Langue> _languagesList;
        private Langue _languageSelected;

        /// <summary>
        /// Starts as an empty Candidate so bindings have a target before a constructor assigns the
        /// real one.
        /// </summary>
        private Candidate _theCandidate = new Candidate();
        private List<EpreuveWithBool> _epreuvesSource = new List<EpreuveWithBool>();

        /// <summary>
        /// Set from the candidate's session; when true, every validation path requires an identity
        /// number.
        /// </summary>
        private bool _isNIdentityVisible;
        private bool _canTakePicture;

        /// <summary>
        /// The two tab flags are kept opposite by Go_To_Epreuves_Tab and Go_To_Infos_Tab; the info
        /// tab shows first.
        /// </summary>
        private bool _isInfosTabVisible = true;
        private bool _isEpreuvesTabVisible;

        public DateTime MinimumDate { get; set; } = new DateTime(1900, 1, 1);
        /// <summary>
        /// Evaluated once at construction, so the date picker's upper bound stays fixed while the
        /// screen is open.
        /// </summary>
        public DateTime MaximumDate { get; set; } = DateTime.Now;

        public bool SheetIsReadOnly
        {
            get => _sheetIsReadOnly;
            set
            {
                _sheetIsReadOnly = value;
                OnPropertyChanged("SheetIsReadOnly");
            }
        }

        public List<Pays> PaysList
        {
            get => _paysList;
            set
            {
                _paysList = value;
                OnPropertyChanged("PaysList");
            }
        }

        /// <summary>
        /// A non-null selection copies its Id into TheCandidate.IdPaysNaissance, the field that
        /// change detection and saving compare; a null selection, as when no list item matches,
        /// leaves the candidate's id untouched.
        /// </summary>
        public Pays PaysSelected
        {
            get => _paysSelected;
            set
            {
                _paysSelected = value;
                OnPropertyChanged("PaysSelected");
                if (value != null)
                    TheCandidate.IdPaysNaissance = value.Id;
            }
        }

        public List<Nationalite> NationalityList
        {
            get => _nationalityList;
            set
            {
                _nationalityList = value;
                OnPropertyChanged("NationalityList");
            }
        }

        /// <summary>
        /// Same write-back rule as PaysSelected, applied to IdNationalite.
        /// </summary>
        public Nationalite NationalitySelected
        {
            get => _nationalitySelected;
            set
            {
                _nationalitySelected = value;
                OnPropertyChanged("NationalitySelected");
                if (value != null)
                {
                    TheCandidate.IdNationalite = value.Id;
                }
            }
        }

        public bool EnabledListView
        {
            get => _enabledListView;
            set => SetProperty(ref _enabledListView, value, "EnabledListView");
        }

        public List<Langue> LanguagesList
        {
            get => _languagesList;
            set
            {
                _languagesList = value;
                OnPropertyChanged("LanguagesList");
            }
        }

        /// <summary>
        /// Same write-back rule as PaysSelected, applied to IdLangue.
        /// </summary>
        public Langue LanguageSelected
        {
            get => _languageSelected;
            set
            {
                _languageSelected = value;
                OnPropertyChanged("LanguageSelected");
                if (value != null)
                    TheCandidate.IdLangue = value.Id;
            }
        }

        public bool IsNIdentityVisible
        {
            get => _isNIdentityVisible;
            set
            {
                _isNIdentityVisible = value;
                OnPropertyChanged("IsNIdentityVisible");
            }
        }

        public bool CanTakePicture
        {
            get => _canTakePicture;
            set
            {
                _canTakePicture = value;
                OnPropertyChanged("CanTakePicture");
            }
        }

        public Candidate TheCandidate
        {
            get => _theCandidate;
            set
            {
                SetProperty(ref _theCandidate, value, "TheCandidate");
            }
        }

        /// <summary>
        /// Replaced as a whole list rather than modified in place, so this one notification is what
        /// refreshes the bound rows.
        /// </summary>
        public List<EpreuveWithBool> EpreuvesSource
        {
            get => _epreuvesSource;
            set
            {
                _epreuvesSource = value;
                OnPropertyChanged("EpreuvesSource");
            }
        }

        public bool IsInfosTabVisible
        {
            get => _isInfosTabVisible;
            set
            {
                _isInfosTabVisible = value;
                OnPropertyChanged("IsInfosTabVisible");
            }
        }

        public bool IsEpreuvesTabVisible
        {
            get => _isEpreuvesTabVisible;
            set
            {
                _isEpreuvesTabVisible = value;
                OnPropertyChanged("IsEpreuvesTabVisible");
            }
        }

        private string _fullName;
        public string FullName
        {
            get => _fullName;
            set
            {
                _fullName = value;
                OnPropertyChanged("FullName");
            }
        }

        private ImageSource _myImageSource;
        public ImageSource MyImageSource
        {
            get => _myImageSource;
            set
            {
                _myImageSource = value;
                OnPropertyChanged("MyImageSource");
            }
        }

        /// <summary>
        /// True when any of nine civil fields differs from the snapshot; photo fields, CodeCandidat
        /// and the rest do not count. Example: changing only IdSexe from 1 to 2 makes the
        /// conjunction false, so the result is true. The snapshot must already be set by
        /// InitializeAsync.
        /// </summary>
        public bool HasCandidateInfoChanged
        {
            get
            {
                return !(_candidateBeforeAnyChanges.DateNaissance == _theCandidate.DateNaissance &&
                         _candidateBeforeAnyChanges.Nom == _theCandidate.Nom &&
                         _candidateBeforeAnyChanges.Prenom == _theCandidate.Prenom &&
                         _candidateBeforeAnyChanges.IdSexe == _theCandidate.IdSexe &&
                         _candidateBeforeAnyChanges.IdNationalite == _theCandidate.IdNationalite &&
                         _candidateBeforeAnyChanges.IdPaysNaissance == _theCandidate.IdPaysNaissance &&
                         _candidateBeforeAnyChanges.IdLangue == _theCandidate.IdLangue &&
                         _candidateBeforeAnyChanges.Mail == _theCandidate.Mail) ||
                       _candidateBeforeAnyChanges.NumeroIdentite != _theCandidate.NumeroIdentite;
            }
        }

        /// <summary>
        /// Each read of a command property builds a new ActivityCommand. A photo is refused unless
        /// the device is in portrait, the same check that guards every capture path in
        /// BeginEvaluation.
        /// </summary>
        public ICommand TakePicture => new ActivityCommand(async () => await DoITakePicture(TheCandidate));

        private async Task DoITakePicture(Candidate theCandidate)
        {
            var orientation = DependencyService.Get<IDeviceOrientation>().GetOrientation();
            if (orientation != DeviceOrientations.Portrait)
            {
                DependencyService.Get<IToast>().LongAlert(ResxHelper.GetString("GoPortraitToTakePhoto"));
                return;
            }
            await Take_Picture(theCandidate);
        }

        public ICommand GoToEpreuvesTab => new ActivityCommand(Go_To_Epreuves_Tab);

        public ICommand GoToInfosTab => new ActivityCommand(Go_To_Infos_Tab);

        public ICommand BackPressed => new ActivityCommand(GoBack);

        public ICommand SaveModifs => new ActivityCommand(SaveModificationsAndExit);

        /// <summary>
        /// These three commands receive the tapped list row as their parameter.
        /// </summary>
        public ICommand BeginEvaluationCommand => new ActivityCommand<EpreuveWithBool>(async obj => await BeginEvaluation(obj));

        public ICommand OpenEmargement => new ActivityCommand<EpreuveWithBool>(async obj => await ShowEmargementPopup(obj));

        public ICommand LaunchSynchroCommand => new ActivityCommand<EpreuveWithBool>(async obj => await LaunchSynchro(obj));

        /// <summary>
        /// Opens the sync page only for rows that InitializeEpreuvesSource flagged as having queued
        /// transfers; other rows are ignored.
        /// </summary>
        private async Task LaunchSynchro(EpreuveWithBool epreuve)
        {
            if (TheCandidate != null && epreuve.BesoinSynchro)
            {
                await App.NavPage.PushAsync(new SyncPage());
            }
        }

        /// <summary>
        /// Sets no candidate and loads no culture lists, so TheCandidate stays the empty default.
        /// </summary>
        public CandidateDetailsViewModel()
        {
            EnabledListView = true;
        }

        /// <summary>
        /// Both constructors set this to null; while it is null, BeginEvaluation's key check lets
        /// every selection through.
        /// </summary>
        private string key_epreuve = null;

        /// <summary>
        /// The culture lists load without being awaited; InitCultureLists selects items once they
        /// arrive, and InitializeAsync selects again in case they arrived earlier.
        /// </summary>
        public CandidateDetailsViewModel(Candidate selectedCandidate)
        {
            key_epreuve = null;
            TheCandidate = selectedCandidate;
            _currentEpreuve = null;
            InitCultureLists();
        }

        /// <summary>
        /// Same as the previous constructor, but the loading runs on the thread pool through
        /// Task.Run, and the test the screen came from is kept for the exit path.
        /// </summary>
        public CandidateDetailsViewModel(Candidate selectedCandidate, Epreuve currentEpreuve)
        {
            key_epreuve = null;
            TheCandidate = selectedCandidate;
            _currentEpreuve = currentEpreuve;
            Task.Run(LoadCultureLists);
        }

        /// <summary>
        /// Loads the three lookup lists one after another, then maps the candidate's ids onto them.
        /// </summary>
        private async Task InitCultureLists()
        {
            NationalityList = await App.Database.GetNationalitesAsync();
            PaysList = await App.Database.GetAllPaysAsync();
            LanguagesList = await App.Database.GetAllLangueAsync();
            InitializeCandidateCulture();
        }

        /// <summary>
        /// Count of listed tests still needing evaluation at the last check; the large start value
        /// differs from realistic counts, so the first check applies its state.
        /// </summary>
        private int _iEvaNotEnded = 999_999;
        /// <summary>
        /// Tracks whether TransmissionFinished is attached, so repeated InitializeAsync calls
        /// attach it only once.
        /// </summary>
        private bool _transmissionFinishedEventAdded = false;

        /// <summary>
        /// Runs each time the page initializes: subscribes to save-and-exit messages, fills header
        /// and photo, reads the session to decide identity number visibility, snapshots the
        /// candidate, selects culture items and builds the test list.
        /// </summary>
        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
            // Turns the list back on in case BeginEvaluation left it disabled before navigating
            // away.
            EnabledListView = true;
            Subscribes();

            // Built once here; later edits to the names do not change the header.
            FullName = TheCandidate.Prenom + " " + TheCandidate.Nom;

            if (TheCandidate.PhotoFichier != null)
            {
                // The factory makes a new MemoryStream over the bytes on each call, so the image
                // can be loaded again.
                MyImageSource = ImageSource.FromStream(() => new MemoryStream(TheCandidate.PhotoFichier));
            }

            var sess = await App.Database.GetSessionOfCandidateAsync(TheCandidate.Id.ToString());
            // A missing session hides the identity field, which also drops the identity-number
            // requirement from validation.
            IsNIdentityVisible = sess != null && sess.NumeroIdentiteUtilisable;
            if (TheCandidate == null)
            {
                return;
            }

            // Copies values rather than keeping a reference, because TheCandidate is edited in
            // place by bindings and picker setters; a shared reference would never show a
            // difference.
            _candidateBeforeAnyChanges = new Candidate
            {
                CodeCandidat = TheCandidate.CodeCandidat,
                DateNaissance = TheCandidate.DateNaissance,
                EtatCivilMisAJour = TheCandidate.EtatCivilMisAJour,
                Id = TheCandidate.Id,
                IdEpreuves = TheCandidate.IdEpreuves,
                IdUsers = TheCandidate.IdUsers,
                IdLangue = TheCandidate.IdLangue,
                IdNationalite = TheCandidate.IdNationalite,
                IdPaysNaissance = TheCandidate.IdPaysNaissance,
                IdSexe = TheCandidate.IdSexe,
                Mail = TheCandidate.Mail,
                MailObligatoire = TheCandidate.MailObligatoire,
                Nom = TheCandidate.Nom,
                NumeroIdentite = TheCandidate.NumeroIdentite,
                PhotoDejaSauvegarde = TheCandidate.PhotoDejaSauvegarde,
                PhotoFichier = TheCandidate.PhotoFichier,
                PhotoFichierHash = TheCandidate.PhotoFichierHash,
                Prenom = TheCandidate.Prenom
            };
            // Placeholder until a save path points it at TheCandidate.
            _candidateWhenQuitting = new Candidate();

            // Covers the case where the culture lists finished loading before this point.
            InitializeCandidateCulture();

            // Guards against attaching the handler twice when InitializeAsync runs again on the
            // same instance. OnDisappearing detaches it; it is attached again before the list
            // loads, so a transmission that ends meanwhile still reloads it.
            if (!_transmissionFinishedEventAdded)
            {
                _transmissionFinishedEventAdded = true;
                QuatavioDataService.Instance.TransmissionFinished += TransmissionFinished;
            }
            await InitializeEpreuvesSource();
        }

        /// <summary>
        /// Each lookup matches by id; no match gives a null selection, which the setters ignore, so
        /// the candidate keeps its id even when the list lacks it.
        /// </summary>
        private void InitializeCandidateCulture()
        {
            if (NationalityList != null)
            {
                NationalitySelected = NationalityList.FirstOrDefault(x => x.Id == TheCandidate.IdNationalite);
            }

            if (PaysList != null)
            {
                PaysSelected = PaysList.FirstOrDefault(x => x.Id == TheCandidate.IdPaysNaissance);
            }

            if (LanguagesList != null)
            {
                LanguageSelected = LanguagesList.FirstOrDefault(x => x.Id == TheCandidate.IdLangue);
            }
        }

        /// <summary>
        /// Rebuilds the test list: keeps this candidate's associations, drops tests the current
        /// user may not see, and derives each row's sync state from the queued transfers.
        /// </summary>
        private async Task InitializeEpreuvesSource()
        {
            _listAssoc = await App.Database.GetAssocs_Candidate_EpreuveAsync();
            // The database call returns every association; this in-memory filter keeps only this
            // candidate's.
            _listAssoc.RemoveAll(x => x.IdCandidate != TheCandidate.Id);
            var listToShow = new List<EpreuveWithBool>();
            // Fetched once and filtered per association below, instead of one query per test.
            var transferts = await QuatavioDataService.Instance.GetAllQueuedTransferts();
            foreach (var assoc in _listAssoc)
            {
                var epreuveOfAssoc = await App.Database.GetEpreuveAsync(assoc.KeyEpreuve);
                var syncBool = false;
                var isWsError = false;
                var isWaitingForConnexion = false;
                var isWaitingForSynchro = false;
                string erreurSynchro = null;
                if (epreuveOfAssoc != null)
                {
                    // IdUsers is a ';'-delimited list, so wrapping the identifier in delimiters
                    // matches whole entries only. Example: IdUsers ";u1;u2;" keeps the test for
                    // "u2" but not for "u". An empty identifier skips this filter.
                    if (!string.IsNullOrEmpty(App.CurrentUser.Identifiant) &&
                        !epreuveOfAssoc.IdUsers.Contains(";" + App.CurrentUser.Identifiant + ";"))
                    {
                        continue;
                    }

                    // A test stays when it is visible to examiners and the user has the examiner
                    // profile, or visible to supervisors and the user has the supervisor profile;
                    // otherwise it is skipped.
                    if (!epreuveOfAssoc.VisibleParExaminateur || !App.CurrentUser.ProfilExaminateur)
                    {
                        if (!epreuveOfAssoc.VisibleParSurveillant || !App.CurrentUser.ProfilSurveillant)
                            continue;
                    }
                    // Transfers still queued for this candidate and test; any at all mark the row
                    // as needing sync.
                    var transfertsCandidat = transferts.Where(x => x.IdCandidate == assoc.IdCandidate && x.KeyEpreuve == assoc.KeyEpreuve).ToList();
                    if (transfertsCandidat.Count > 0)
                    {
                        syncBool = true;
                        // Status priority: waiting for sync wins over waiting for connection, and
                        // only when neither applies is the row shown as a web service error.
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
                                // Puts each transfer's error on its own line; the trim drops the
                                // trailing newline. Example: errors "E1" and "E2" give "E1\nE2".
                                erreurSynchro += transfert.ErreurTransfert + "\n";
                            }

                            erreurSynchro = erreurSynchro.Trim('\n');
                        }
                        // A queued transfer marks the association as ended, so the row is shown as
                        // not needing evaluation.
                        assoc.EpreuveEnded = true;
                    }
                    listToShow.Add(new EpreuveWithBool
                    {
                        Epreuve = epreuveOfAssoc,
                        BesoinSignature = assoc.BesoinSignature,
                        BesoinPhoto = assoc.BesoinPhoto,
                        BesoinOral = assoc.NeedPassageOral,
                        NeedEvaluation = !assoc.EpreuveEnded,
                        BesoinSynchro = syncBool,
                        IsWaitingForNetWork = isWaitingForConnexion,
                        IsWsError = isWsError,
                        ErreurSynchro = erreurSynchro,
                        IsWaitingForSynchro = isWaitingForSynchro
                    });
                    erreurSynchro = null;
                }
            }
            EpreuvesSource = listToShow;
            // Re-evaluated after every rebuild, since a finished transmission or a saved signature
            // can change how many tests remain.
            CheckIfSheetMustBeReadOnly();
        }

        /// <summary>
        /// Runs on the main thread because it sets bound properties and shows a toast. It returns
        /// early when the count of tests needing evaluation is unchanged, so the read-only toast
        /// appears once per change, not on every reload.
        /// </summary>
        private void CheckIfSheetMustBeReadOnly()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (_iEvaNotEnded == EpreuvesSource.Where(x => x.NeedEvaluation).ToList().Count) return;
                _iEvaNotEnded = EpreuvesSource.Where(x => x.NeedEvaluation).ToList().Count;
                if (_iEvaNotEnded > 0)
                {
                    // Photo permission follows BesoinPhoto of the first association in _listAssoc.
                    if (_listAssoc != null)
                        CanTakePicture = _listAssoc.FirstOrDefault().BesoinPhoto;
                    SheetIsReadOnly = false;
                }
                else
                {
                    // No test left to evaluate: civil data and photo are locked and the user is
                    // told once.
                    CanTakePicture = false;
                    SheetIsReadOnly = true;
                    DependencyService.Get<IToast>().LongAlert(ResxHelper.GetString("SheetReadOnly"));
                }
            });
        }

        /// <summary>
        /// Captures, stores and queues a new photo, but only while the candidate still has tests
        /// not completed. All photo fields and edited flags are set before the database calls; a
        /// failure in those calls is logged and leaves the in-memory photo already replaced.
        /// </summary>
        internal async Task Take_Picture(Candidate candidat)
        {
            if (candidat != null && !await TestService.Instance.Get_AllTest_IsCompleted(candidat.Id))
            {
                await CrossMedia.Current.Initialize();
                // EnabledListView is turned on at both ends, so callers in BeginEvaluation get the
                // list back whether or not a photo was taken.
                EnabledListView = true;
                _photoToAdd = await TakePictureAsync();
                if (_photoToAdd != null)
                {
                    try
                    {
                        MyImageSource = ImageSource.FromStream(() => new MemoryStream(_photoToAdd));
                        candidat.PhotoFichier = _photoToAdd;
                        candidat.PhotoFichierHash = HashHelper.GetFichierHash(_photoToAdd);
                        candidat.PhotoDejaSauvegarde = true;
                        candidat.Candidat_IsEdited = true;
                        candidat.PhotoFichier_IsEdited = true;
                        App.Database.SetHashOfCandidat(candidat);
                        await App.Database.AddCandidateTransfertAsync(candidat);
                        await App.Database.SaveCandidateAsync(candidat);
                        Logger.Log(() => "Photo saved from details");
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(exception: ex);
                    }
                }
            }

            EnabledListView = true;
        }

        /// <summary>
        /// Returns the photo bytes or null. Null comes back when the camera is missing or capture
        /// unsupported, when the user cancels capture, or when cropping faults; a cancelled crop
        /// returns the uncropped photo.
        /// </summary>
        private async Task<byte[]> TakePictureAsync()
        {
            byte[] photoToAdd = null;
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                DependencyService.Get<IToast>().LongAlert(Resources.Resources.TakePhotoNotSupported);
                return photoToAdd;
            }
            // Large size at quality 85, not kept in the device photo album.
            var mediaOptions = new StoreCameraMediaOptions
            {
                PhotoSize = PhotoSize.Large,
                CompressionQuality = 85,
                SaveToAlbum = false
            };
            // On iOS a platform-provided overlay is drawn over the camera view.
            if (Device.RuntimePlatform == Device.iOS)
            {
                mediaOptions.OverlayViewProvider = DependencyService.Get<IOverlayPhoto>().Overlay;
            }
            try
            {
                var photo = await CrossMedia.Current.TakePhotoAsync(mediaOptions);

                if (photo != null)
                {
                    var imageFilePath = photo.Path;
                    // Crops to a rectangle with a 248:319 aspect ratio. The continuation sets
                    // photoToAdd, and awaiting it ensures the value is set before the method
                    // returns.
                    await ImageCropper.Current
                        .Crop(new CropSettings { CropShape = CropSettings.CropShapeType.Rectangle, AspectRatioX = 248, AspectRatioY = 319 }, imageFilePath)
                        .ContinueWith(t =>
                        {
                            if (t.IsFaulted)
                            {
                                var ae = t.Exception;
                                Logger.Log(exception: ae);
                                DependencyService.Get<IToast>().ShortAlert(Resources.Resources.PictureCropError + " - " + ae.Message);
                            }
                            else if (t.IsCanceled)
                            {
                                // A cancelled crop falls back to the full captured photo, copied
                                // from the media file stream.
                                using (var memoryStream = new MemoryStream())
                                {
                                    using (var stream = photo.GetStream()) stream.CopyTo(memoryStream);
                                    photo.Dispose();
                                    photoToAdd = memoryStream.ToArray();
                                }
                            }
                            else if (t.IsCompleted)
                            {
                                // A completed crop yields the path of the cropped file, whose
                                // bytes are read in full.
                                var result = t.Result;
                                photoToAdd = File.ReadAllBytes(result);
                            }
                        });

                    photo.Dispose();
                    Logger.Log(() => "Photo Taken from details");
                }
            }
            catch (Exception ex)
            {
                // Capture or crop failures are logged and give a null result, which Take_Picture
                // treats as no photo.
                Logger.Log(exception: ex);
            }
            return photoToAdd;
        }

        private void Go_To_Epreuves_Tab()
        {
            IsEpreuvesTabVisible = true;
            IsInfosTabVisible = false;
        }

        private void Go_To_Infos_Tab()
        {
            IsInfosTabVisible = true;
            IsEpreuvesTabVisible = false;
        }

        /// <summary>
        /// Back navigation runs the same prompt-and-save path as the save button, so changed data
        /// is never left without asking.
        /// </summary>
        private void GoBack()
        {
            SaveModificationsAndExit();
        }

        /// <summary>
        /// Opens the signature popup only for tests that need a signature. The session is read
        /// again so the candidate carries the current NumeroIdentiteUtilisable into the popup.
        /// </summary>
        private async Task ShowEmargementPopup(EpreuveWithBool epreuve)
        {
            if (epreuve == null || !epreuve.BesoinSignature)
            {
                return;
            }
            _popupIsOpen = true;

            var session = await App.Database.GetSessionOfCandidateAsync(TheCandidate.Id.ToString());
            TheCandidate.NumeroIdentiteUtilisable = session != null && session.NumeroIdentiteUtilisable;

            // Runs when the popup closes; the list is rebuilt only when a signature was saved and
            // the popup did not go on to start the evaluation.
            Action<SignaturePopupClosedParameter> signSavedCallBack = async (SignaturePopupClosedParameter closedParameter) =>
            {
                _popupIsOpen = false;
                if (closedParameter.SavedSign &&
                    !closedParameter.LaunchedEO)
                {
                    await InitializeEpreuvesSource();
                }
            };

            // Tablets get their own popup class; both branches turn the list back on once the
            // popup is pushed.
            if (App.IsTablet)
            {
                _signaturePopupT = new SignaturePopupT(TheCandidate, epreuve.Epreuve, signSavedCallBack);
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(_signaturePopupT);
                EnabledListView = true;
            }
            else
            {
                _signaturePopup = new SignaturePopup(TheCandidate, epreuve.Epreuve, signSavedCallBack);
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(_signaturePopup);
                EnabledListView = true;
            }
        }

        /// <summary>
        /// EnabledListView serves as a re-entry guard. Every early exit turns it back on, a failed
        /// save included.
        /// </summary>
        private async Task BeginEvaluation(EpreuveWithBool epreuveselected)
        {
            // A second tap while a start is in progress finds EnabledListView false and is
            // ignored.
            if (EnabledListView)
            {
                EnabledListView = false;
                // Pending civil-data edits are settled first, with a prompt if any changed,
                // without leaving the page.
                await SaveModificationsAsync(false);
                if (key_epreuve == null || key_epreuve != epreuveselected.Epreuve.Key)
                {
                    // Tests already ended, including those with queued transfers, cannot be
                    // started again.
                    if (!epreuveselected.NeedEvaluation)
                    {
                        EnabledListView = true;
                        return;
                    }

                    // The photo step runs only when no complete photo is stored, the association
                    // asks for one, and no photo was saved before.
                    if (TheCandidate.PhotoFichier == null || TheCandidate.PhotoFichierHash == null)
                    {
                        if (epreuveselected.BesoinPhoto && !TheCandidate.PhotoDejaSauvegarde)
                        {
                            // Mandatory photo, or an earlier 'yes for all' on this test: capture
                            // directly after the portrait check, with a reminder toast when the
                            // photo is mandatory.
                            if (epreuveselected.Epreuve.PhotoObligatoire || epreuveselected.Epreuve.YesForAllPhoto)
                            {
                                var orientation = DependencyService.Get<IDeviceOrientation>().GetOrientation();
                                if (orientation != DeviceOrientations.Portrait)
                                {
                                    DependencyService.Get<IToast>().ShortAlert(ResxHelper.GetString("GoPortraitToTakePhoto"));
                                    EnabledListView = true;
                                    return;
                                }
                                if (epreuveselected.Epreuve.PhotoObligatoire)
                                    DependencyService.Get<IToast>().LongAlert(ResxHelper.GetString("MustTakePicture"));
                                await Take_Picture(TheCandidate);
                            }
                            else if (!epreuveselected.Epreuve.NoForAllPhoto && TheCandidate.PhotoFichier == null)
                            {
                                // Optional photo with no 'no for all' yet: ask with five choices.
                                // Yes captures once; yes or no for all also store the choice on
                                // the test so later candidates skip the question; No falls through
                                // without a photo; Cancel or a dismissed sheet (null answer)
                                // aborts.
                                var yes = ResxHelper.GetString("Yes");
                                var no = ResxHelper.GetString("No");
                                var yesforall = ResxHelper.GetString("YesForAll");
                                var noforall = ResxHelper.GetString("NoForAll");
                                var cancel = ResxHelper.GetString("Cancel");
                                var answer = await Application.Current.MainPage.DisplayActionSheet(ResxHelper.GetString("DoYouWantToTakePicture"),
                                    cancel, null, yes, no, yesforall, noforall);
                                if (answer == yes)
                                {
                                    var orientation = DependencyService.Get<IDeviceOrientation>().GetOrientation();
                                    if (orientation != DeviceOrientations.Portrait)
                                    {
                                        DependencyService.Get<IToast>().ShortAlert(ResxHelper.GetString("GoPortraitToTakePhoto"));
                                        EnabledListView = true;
                                        return;
                                    }
                                    await Take_Picture(TheCandidate);
                                }
                                else if (answer == yesforall)
                                {
                                    // The choice is saved before the orientation check, so it
                                    // stays even when this capture is refused in landscape.
                                    epreuveselected.Epreuve.YesForAllPhoto = true;
                                    await App.Database.SaveEpreuveAsync(epreuveselected.Epreuve);
                                    var orientation = DependencyService.Get<IDeviceOrientation>().GetOrientation();
                                    if (orientation != DeviceOrientations.Portrait)
                                    {
                                        DependencyService.Get<IToast>().ShortAlert(ResxHelper.GetString("GoPortraitToTakePhoto"));
                                        EnabledListView = true;
                                        return;
                                    }
                                    await Take_Picture(TheCandidate);
                                }
                                else if (answer == noforall)
                                {
                                    // Unlike Cancel, this continues to the signature and oral
                                    // checks below without a photo.
                                    epreuveselected.Epreuve.NoForAllPhoto = true;
                                    EnabledListView = true;
                                    await App.Database.SaveEpreuveAsync(epreuveselected.Epreuve);
                                }
                                else if (string.IsNullOrEmpty(answer) || answer == cancel)
                                {
                                    EnabledListView = true;
                                    return;
                                }
                            }
                        }
                    }

                    // Shared gate: the photo requirement is met when a complete photo exists, none
                    // is needed, one was saved before, or it is optional. A test needing a
                    // signature then goes to the signature popup; one without signature but with
                    // an oral part goes to the evaluation page.
                    if ((TheCandidate.PhotoFichier != null && TheCandidate.PhotoFichierHash != null ||
                        !epreuveselected.BesoinPhoto || TheCandidate.PhotoDejaSauvegarde ||
                        (epreuveselected.BesoinPhoto && !epreuveselected.Epreuve.PhotoObligatoire))
                        && epreuveselected.BesoinSignature)
                    {
                        // A required but empty mail, or a required but empty identity number,
                        // stops here with a toast before any save is tried.
                        if (TheCandidate.MailObligatoire && string.IsNullOrEmpty(TheCandidate.Mail))
                        {
                            DependencyService.Get<IToast>().LongAlert(ResxHelper.GetString("YouMustAddMailFirst"));
                            EnabledListView = true;
                        }
                        else if (IsNIdentityVisible &&
                                 string.IsNullOrEmpty(TheCandidate.NumeroIdentite))
                        {
                            DependencyService.Get<IToast>().LongAlert(ResxHelper.GetString("YouMustAddNIdentityFirst"));
                            EnabledListView = true;
                        }
                        else
                        {
                            // SaveModifications shows its own alert when data is invalid; only a
                            // successful save opens the popup, which turns the list back on.
                            var savedcorrectly = await SaveModifications();
                            if (savedcorrectly)
                            {
                                await ShowEmargementPopup(epreuveselected);
                            }
                            else
                            {
                                EnabledListView = true;
                            }
                        }
                    }
                    else if ((TheCandidate.PhotoFichier != null && TheCandidate.PhotoFichierHash != null ||
                              !epreuveselected.BesoinPhoto || TheCandidate.PhotoDejaSauvegarde ||
                              (epreuveselected.BesoinPhoto && !epreuveselected.Epreuve.PhotoObligatoire))
                             && !epreuveselected.BesoinSignature && epreuveselected.BesoinOral)
                    {
                        var savedcorrectly = await SaveModifications();
                        if (!savedcorrectly)
                        {
                            EnabledListView = true;
                            return;
                        }

                        // The details view model comes from DependencyService, whose default Get
                        // returns a shared instance, and is given the test and candidate before
                        // its page is pushed.
                        var vm = DependencyService.Get<EpreuveDetailsViewModel>();
                        vm.Set_CandidateAndEpreuve(epreuveselected.Epreuve, TheCandidate);
                        if (App.IsTablet)
                        {
                            await App.NavPage.PushAsync(new EpreuveDetailsPageT(vm));
                        }
                        else
                        {
                            await App.NavPage.PushAsync(new EpreuveDetailsPage(vm));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An optional, empty mail passes. Otherwise the mail must be alphanumeric runs joined by
        /// single '_', '-' or '.', an '@', a domain of the same shape, then a dot and 2 to 4
        /// alphanumerics, so a doubled separator such as '..' fails. Both callers pass
        /// _candidateWhenQuitting, which they set to TheCandidate, so the parameter and
        /// TheCandidate are the same object.
        /// </summary>
        private bool CheckIfMailValid(Candidate candidateWhenQuitting)
        {
            if (!TheCandidate.MailObligatoire && string.IsNullOrEmpty(candidateWhenQuitting.Mail))
                return true;

            var regex = new Regex("^([a-zA-Z0-9]+[_\\-\\.]?)*[a-zA-Z0-9]+@([a-zA-Z0-9]+[_\\-\\.]?)*[a-zA-Z0-9]+\\.[a-zA-Z0-9]{2,4}$", RegexOptions.IgnoreCase);
            var isValid = regex.IsMatch(TheCandidate.Mail);
            return isValid;
        }

        /// <summary>
        /// Either main page variant can broadcast SaveAndExit, which runs the prompt-and-save path
        /// and leaves the page; the subscriptions are tied to this instance and removed in
        /// OnDisappearing.
        /// </summary>
        private void Subscribes()
        {
            MessagingCenter.Subscribe<MainPage>(this, "SaveAndExit", m =>
            {
                SaveModificationsAndExit();
            });
            MessagingCenter.Subscribe<MainPageT>(this, "SaveAndExit", m =>
            {
                SaveModificationsAndExit();
            });
        }

        private void Unsubscribes()
        {
            MessagingCenter.Unsubscribe<MainPage>(this, "SaveAndExit");
            MessagingCenter.Unsubscribe<MainPageT>(this, "SaveAndExit");
        }

        /// <summary>
        /// Removes the message subscriptions and detaches the transmission handler, clearing the
        /// flag so the next InitializeAsync attaches it again.
        /// </summary>
        public void OnDisappearing()
        {
            Unsubscribes();
            QuatavioDataService.Instance.TransmissionFinished -= TransmissionFinished;
            _transmissionFinishedEventAdded = false;
        }

        /// <summary>
        /// Marks the civil data as updated, flags each field that differs from the snapshot, queues
        /// the transfer, then saves the candidate.
        /// </summary>
        private async Task<Candidate> SaveCandidateInfos()
        {
            TheCandidate.EtatCivilMisAJour = true;
            var candidate_ToSave = Set_CandidateEditedProperties(_candidateWhenQuitting);
            await App.Database.AddCandidateTransfertAsync(candidate_ToSave);
            await App.Database.SaveCandidateAsync(candidate_ToSave);
            return candidate_ToSave;
        }

        /// <summary>
        /// async void because it serves as a command action and a message handler; its caller
        /// cannot observe exceptions from SaveModificationsAsync.
        /// </summary>
        private async void SaveModificationsAndExit()
        {
            EnabledListView = true;
            await SaveModificationsAsync(true);
        }

        /// <summary>
        /// Prompt-and-save path. exit is false from BeginEvaluation, keeping the page, and true
        /// from back, save and SaveAndExit, popping it. With no change nothing is asked; with a
        /// change the user picks save, which validates first, or discard, which restores the
        /// snapshot.
        /// </summary>
        private async Task SaveModificationsAsync(bool exit)
        {
            // Same object as TheCandidate, so the trims below change the displayed values too.
            _candidateWhenQuitting = _theCandidate;
            if (HasCandidateInfoChanged)
            {
                var answer = await Application.Current.MainPage.DisplayAlert("", ResxHelper.GetString("DoYouWantToSave"), ResxHelper.GetString("Yes"), ResxHelper.GetString("No"));
                if (answer)
                {
                    // Cleared whenever the user chooses to save, even if validation then fails.
                    App.CandidateListIsInitialized = false;
                    //Trim datas for text only
                    _candidateWhenQuitting.Mail = _candidateWhenQuitting.Mail?.Trim();
                    _candidateWhenQuitting.Nom = _candidateWhenQuitting.Nom.Trim();
                    _candidateWhenQuitting.Prenom = _candidateWhenQuitting.Prenom.Trim();
                    _candidateWhenQuitting.NumeroIdentite = _candidateWhenQuitting.NumeroIdentite?.Trim();

                    var error = CheckCandidateInfos(_candidateWhenQuitting);
                    if (string.IsNullOrEmpty(error))
                    {
                        var candidate_ToSave = await SaveCandidateInfos();
                        if (exit)
                        {
                            if (_currentEpreuve == null)
                            {
                                // When opened without a current test, the edited candidate is
                                // passed to the candidates view model before the page is popped on
                                // the main thread.
                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    var vm = DependencyService.Get<CandidatesViewModel>();
                                    vm.RefreshCandidateInListAfterEditCandidateDetails(candidate_ToSave.Id, candidate_ToSave);
                                    await App.NavPage.PopAsync();
                                });
                            }
                            else
                            {
                                var epreuve = EpreuvesSource.FirstOrDefault(x => x.Epreuve.Key == _currentEpreuve.Key);
                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    await App.NavPage.PopAsync();
                                });
                            }
                        }
                    }
                    else
                    {
                        // A validation failure keeps the page open even when exit was requested,
                        // so the user can correct the data.
                        await Application.Current.MainPage.DisplayAlert(Resources.Resources.Warning, error,  "OK");
                    }
                    // Called after every 'yes' answer, valid or not.
                    DependencyService.Get<CandidatesViewModel>()?.UnlockScreen();
                }
                else
                {
                    // Discard: the snapshot values are copied back into TheCandidate before the
                    // page is left or kept.
                    ReplaceEditedValuesByOldValue();
                    if (exit)
                    {
                        if (_currentEpreuve == null)
                        {
                            DependencyService.Get<CandidatesViewModel>()?.UnlockScreen();
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await App.NavPage.PopAsync();
                            });
                        }
                        else
                        {
                            var epreuve = EpreuvesSource.FirstOrDefault(x => x.Epreuve.Key == _currentEpreuve.Key);
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await App.NavPage.PopAsync();
                            });
                            DependencyService.Get<CandidatesViewModel>()?.UnlockScreen();
                        }
                    }
                }
            }
            else
            {
                if (exit)
                {
                    if (_currentEpreuve == null)
                    {
                        DependencyService.Get<CandidatesViewModel>()?.UnlockScreen();
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await App.NavPage.PopAsync();
                        });
                    }
                    else
                    {
                        var epreuve = EpreuvesSource.FirstOrDefault(x => x.Epreuve.Key == _currentEpreuve.Key);
                        Device.BeginInvokeOnMainThread(async () => await App.NavPage.PopAsync());
                        DependencyService.Get<CandidatesViewModel>()?.UnlockScreen();
                    }
                }
            }
        }

        /// <summary>
        /// Checks names, then the identity number when visible, then the mail, and returns the
        /// first failure's message, or null when all pass.
        /// </summary>
        private string CheckCandidateInfos(Candidate candidate)
        {
            if (string.IsNullOrEmpty(candidate.Prenom) || string.IsNullOrEmpty(candidate.Nom))
            {
                return Resources.Resources.FirstAndLastnameCantBeEmpty;
            }

            if (IsNIdentityVisible && string.IsNullOrEmpty(candidate.NumeroIdentite))
            {
                return Resources.Resources.NumIdentityCantBeEmpty;
            }

            if (CheckIfMailValid(candidate))
            {
                return null;
            }

            return Resources.Resources.MailWrongMessage;
        }

        /// <summary>
        /// Copies the snapshot back field by field onto the same TheCandidate instance so bindings
        /// keep their target; CodeCandidat is not among the copied fields.
        /// </summary>
        private void ReplaceEditedValuesByOldValue()
        {
            TheCandidate.DateNaissance = _candidateBeforeAnyChanges.DateNaissance;
            TheCandidate.EtatCivilMisAJour = _candidateBeforeAnyChanges.EtatCivilMisAJour;
            TheCandidate.Id = _candidateBeforeAnyChanges.Id;
            TheCandidate.IdEpreuves = _candidateBeforeAnyChanges.IdEpreuves;
            TheCandidate.IdUsers = _candidateBeforeAnyChanges.IdUsers;
            TheCandidate.IdLangue = _candidateBeforeAnyChanges.IdLangue;
            TheCandidate.IdNationalite = _candidateBeforeAnyChanges.IdNationalite;
            TheCandidate.IdPaysNaissance = _candidateBeforeAnyChanges.IdPaysNaissance;
            TheCandidate.IdSexe = _candidateBeforeAnyChanges.IdSexe;
            TheCandidate.Mail = _candidateBeforeAnyChanges.Mail;
            TheCandidate.MailObligatoire = _candidateBeforeAnyChanges.MailObligatoire;
            TheCandidate.Nom = _candidateBeforeAnyChanges.Nom;
            TheCandidate.NumeroIdentite = _candidateBeforeAnyChanges.NumeroIdentite;
            TheCandidate.PhotoDejaSauvegarde = _candidateBeforeAnyChanges.PhotoDejaSauvegarde;
            TheCandidate.PhotoFichier = _candidateBeforeAnyChanges.PhotoFichier;
            TheCandidate.PhotoFichierHash = _candidateBeforeAnyChanges.PhotoFichierHash;
            TheCandidate.Prenom = _candidateBeforeAnyChanges.Prenom;
        }

        /// <summary>
        /// Sets a per-field edited flag plus Candidat_IsEdited for each field differing from the
        /// snapshot and returns the same instance it was given, or null for null. Flags are only
        /// ever set here, never cleared. Example: both save paths set EtatCivilMisAJour to true
        /// first, so a snapshot value of false also flags EtatCivilMisAJour_IsEdited.
        /// </summary>
        private Candidate Set_CandidateEditedProperties(Candidate value)
        {
            if (value == null)
            {
                return null;
            }

            var newCandidate = value;
            if (_candidateBeforeAnyChanges.CodeCandidat != value.CodeCandidat)
            {
                newCandidate.CodeCandidat_IsEdited = true;
                newCandidate.Candidat_IsEdited = true;
            }
            if (_candidateBeforeAnyChanges.DateNaissance != value.DateNaissance)
            {
                newCandidate.DateNaissance_IsEdited = true;
                newCandidate.Candidat_IsEdited = true;
            }
            if (_candidateBeforeAnyChanges.EtatCivilMisAJour != value.EtatCivilMisAJour)
            {
                newCandidate.EtatCivilMisAJour_IsEdited = true;
                newCandidate.Candidat_IsEdited = true;
            }
            if (_candidateBeforeAnyChanges.IdLangue != value.IdLangue)
            {
                newCandidate.IdLangue_IsEdited = true;
                newCandidate.Candidat_IsEdited = true;
            }
            if (_candidateBeforeAnyChanges.IdNationalite != value.IdNationalite)
            {
                newCandidate.IdNationalite_IsEdited = true;
                newCandidate.Candidat_IsEdited = true;
            }
            if (_candidateBeforeAnyChanges.IdPaysNaissance != value.IdPaysNaissance)
            {
                newCandidate.IdPaysNaissance_IsEdited = true;
                newCandidate.Candidat_IsEdited = true;
            }
            if (_candidateBeforeAnyChanges.IdSexe != value.IdSexe)
            {
                newCandidate.IdSexe_IsEdited = true;
                newCandidate.Candidat_IsEdited = true;
            }
            if (_candidateBeforeAnyChanges.Mail != value.Mail)
            {
                newCandidate.Mail_IsEdited = true;
                newCandidate.Candidat_IsEdited = true;
            }
            if (_candidateBeforeAnyChanges.Nom != value.Nom)
            {
                newCandidate.Nom_IsEdited = true;
                newCandidate.Candidat_IsEdited = true;
            }
            if (_candidateBeforeAnyChanges.Prenom != value.Prenom)
            {
                newCandidate.Prenom_IsEdited = true;
                newCandidate.Candidat_IsEdited = true;
            }
            if (_candidateBeforeAnyChanges.NumeroIdentite != value.NumeroIdentite)
            {
                newCandidate.NumeroIdentite_IsEdited = true;
                newCandidate.Candidat_IsEdited = true;
            }
            return newCandidate;
        }

        /// <summary>
        /// Silent save used before starting an evaluation: true with nothing written when the nine
        /// tracked fields are unchanged, false after an alert when a name, the identity number or
        /// the mail is invalid, and true after saving otherwise.
        /// </summary>
        private async Task<bool> SaveModifications()
        {
            _candidateWhenQuitting = _theCandidate;
            if (_candidateBeforeAnyChanges.DateNaissance == _candidateWhenQuitting.DateNaissance &&
                _candidateBeforeAnyChanges.Nom == _candidateWhenQuitting.Nom &&
                _candidateBeforeAnyChanges.Prenom == _candidateWhenQuitting.Prenom &&
                _candidateBeforeAnyChanges.IdSexe == _candidateWhenQuitting.IdSexe &&
                _candidateBeforeAnyChanges.IdNationalite == _candidateWhenQuitting.IdNationalite &&
                _candidateBeforeAnyChanges.IdPaysNaissance == _candidateWhenQuitting.IdPaysNaissance &&
                _candidateBeforeAnyChanges.IdLangue == _candidateWhenQuitting.IdLangue &&
                _candidateBeforeAnyChanges.Mail == _candidateWhenQuitting.Mail &&
                _candidateBeforeAnyChanges.NumeroIdentite == _candidateWhenQuitting.NumeroIdentite)
            {
                return true;
            }
            // Trimmed before validation, so a name made only of spaces counts as empty.
            _candidateWhenQuitting.Mail = _candidateWhenQuitting.Mail?.Trim();
            _candidateWhenQuitting.Nom = _candidateWhenQuitting.Nom.Trim();
            _candidateWhenQuitting.Prenom = _candidateWhenQuitting.Prenom.Trim();
            _candidateWhenQuitting.NumeroIdentite = _candidateWhenQuitting.NumeroIdentite?.Trim();
            if (string.IsNullOrEmpty(_candidateWhenQuitting.Prenom) || string.IsNullOrEmpty(_candidateWhenQuitting.Nom))
            {
                await Application.Current.MainPage.DisplayAlert(ResxHelper.GetString("Warning"), 
                    ResxHelper.GetString("FirstAndLastnameCantBeEmpty"), "OK");
                return false;
            }
            if (IsNIdentityVisible && string.IsNullOrEmpty(_candidateWhenQuitting.NumeroIdentite))
            {
                await Application.Current.MainPage.DisplayAlert(ResxHelper.GetString("Warning"), 
                    ResxHelper.GetString("NumIdentityCantBeEmpty"), "OK");
                return false;
            }

            if (CheckIfMailValid(_candidateWhenQuitting))
            {
                TheCandidate.EtatCivilMisAJour = true;
                var candidate_ToSave = Set_CandidateEditedProperties(_candidateWhenQuitting);
                await App.Database.AddCandidateTransfertAsync(candidate_ToSave);
                await App.Database.SaveCandidateAsync(candidate_ToSave);
                return true;
            }
            await Application.Current.MainPage.DisplayAlert(Resources.Resources.MailWrong, Resources.Resources.MailWrongMessage, "OK");
            return false;
        }

        /// <summary>
        /// async void event handler; the try/catch stops a failed rebuild from escaping, since
        /// exceptions leaving an async void method are rethrown on the synchronization context.
        /// </summary>
        private async void TransmissionFinished(object sender, EventArgs e)
        {
            try
            {
                await InitializeEpreuvesSource();
            }
            catch (Exception ex)
            {
                Logger.Log(exception: ex);
            }
        }

        /// <summary>
        /// Wraps InitCultureLists as a method group that Task.Run accepts.
        /// </summary>
        private async Task LoadCultureLists()
        {
            await InitCultureLists();
        }
    }
}
