using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using SysaRen.Core.Configuration;
using SysaRen.Core.Entities;
using SysaRen.Core.Helpers;
using SysaRen.Core.Models;
using SysaRen.Core.Resources;
using SysaRen.Core.Services;
using SysaRen.Core.Services.Interfaces;
using SysaRen.Core.Services.Managers;
using SysaRen.Core.ViewModels.Core;
using SysaRen.Core.ViewModels.Popup;
using SysaRen.Core.Views;
using SysaRen.Core.Views.Popup;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SysaRen.Core.ViewModels.Common
{
    public class EpreuveDetailsViewModel : BaseViewModel
    {
        /// <summary>
        /// One recorder serves the test recording, the real recording and playback, so the commands
        /// check IsRecording and Isplaying before they call it.
        /// </summary>
        private readonly IAudioRecorder _audio;
        private readonly ILoginManager _loginManager;
        private readonly ITeletransmissionService _teletransmissionService;
        private string _messagePicker1;
        /// <summary>
        /// Kept so CloseEmargementPopup can remove the exact popup instance that
        /// ShowEmargementPopup pushed. A null field makes the close handler ignore the message.
        /// </summary>
        private SignaturePopup _signaturePopup;
        private SignaturePopupT _signaturePopupT;
        private Epreuve _theEpreuve;
        /// <summary>
        /// Elapsed seconds of the real recording. StartTimer increments it once per tick and
        /// StartBlinking reads it to decide when the limit is passed.
        /// </summary>
        private int _duration;
        /// <summary>
        /// The stored record linking TheCandidate to TheEpreuve. It stays null until
        /// InitializeAsync loads it, and SelectedItemPicker1_Changed relies on that null to skip
        /// its checks during early resets.
        /// </summary>
        private AssocCandidateEpreuve _assoc;
        private bool _isRecording;
        /// <summary>
        /// Only written by the setter. The matching getter computes its value from IsRecording and
        /// HasExistingRecord instead of reading this field.
        /// </summary>
        private bool _hasExistingRecordAndIsNotRecording;
        private bool _isSubjectsExpanded;
        private bool _isEvaluationExpanded;
        private bool _epreuveEnded;
        private Candidate _theCandidate;
        private bool _besoinSignature;
        private DateTime _dateEnregistrement;
        private bool _hasExistingRecord;
        private bool _isRecordVisible;
        private bool _alreadyRecordedTest;
        private bool _recordStopped;
        private bool _isplaying;
        private DateTime _dateSignature;
        private ImageSource _myImageSignature;
        private bool _subjectT1CheckBox1Selected;
        private bool _subjectT1CheckBox2Selected;
        private bool _subjectT1CheckBox3Selected;
        private bool _subjectT1CheckBox4Selected;
        private bool _subjectT1CheckBox5Selected;
        private bool _subjectT2CheckBox1Selected;
        private bool _subjectT2CheckBox2Selected;
        private bool _subjectT2CheckBox3Selected;
        private bool _subjectT2CheckBox4Selected;
        private bool _subjectT2CheckBox5Selected;
        private bool _subjectT3CheckBox1Selected;
        private bool _subjectT3CheckBox2Selected;
        private bool _subjectT3CheckBox3Selected;
        private bool _subjectT3CheckBox4Selected;
        private bool _subjectT3CheckBox5Selected;
        private string _messagePicker2;
        private string _messagePicker3;
        private KeyValuePair<int, string>? _selectedItemPicker1;
        private KeyValuePair<int, string>? _selectedItemPicker2;
        private KeyValuePair<int, string>? _selectedItemPicker3;
        /// <summary>
        /// Maximum oral length, set by StartTimer from configuration and read by StartBlinking. For
        /// example, MaxTimeOralMin = 10 gives 10 minutes.
        /// </summary>
        private TimeSpan _configTimeSpan;
        /// <summary>
        /// Backing fields that cache the recording commands after first use, so bindings keep one
        /// instance. The other commands are built again on every property read.
        /// </summary>
        private ICommand _startRecording;
        private ICommand _stopRecording;
        private ICommand _startStopRecordingTest;
        private ICommand _playPauseTestRecord;
        private ICommand _playPauseRecord;

        /// <summary>
        /// Chains to the parameterless constructor so the services are resolved before the epreuve
        /// and candidate are assigned.
        /// </summary>
        public EpreuveDetailsViewModel(Epreuve selectedEpreuve, Candidate candidat) : this()
        {
            TheEpreuve = selectedEpreuve;
            TheCandidate = candidat;
        }

        /// <summary>
        /// Builds a new list on every read. Key 0 is the resource text for a level below A1, and
        /// keys 1 to 6 are A1, A2, B1, B2, C1 and C2. The Key of the chosen entry is what ends up
        /// in NiveauTache1 to 3.
        /// </summary>
        private static IEnumerable<KeyValuePair<int, string>> _levels => new List<KeyValuePair<int, string>>(){new KeyValuePair<int, string>(0, Resources.Resources.A1NotReached), new KeyValuePair<int, string>(1, "A1"), new KeyValuePair<int, string>(2, "A2"), new KeyValuePair<int, string>(3, "B1"), new KeyValuePair<int, string>(4, "B2"), new KeyValuePair<int, string>(5, "C1"), new KeyValuePair<int, string>(6, "C2"), };

        private string _testRecordTime = "00:00";
        private string _recordTime = "00:00";
        private Color _recordTimeColor = Color.FromHex("#62a4ed");
        private bool _isOralNeeded = true;
        private bool _isTestRecordVisible = true;
        private double _testRecord_Opacity = 0.7;
        /// <summary>
        /// Each task gets its own collection copied from _levels, so changing one picker's list
        /// leaves the other two untouched.
        /// </summary>
        private ObservableCollection<KeyValuePair<int, string>> _task1Levels = new ObservableCollection<KeyValuePair<int, string>>(_levels);
        private ObservableCollection<KeyValuePair<int, string>> _task2Levels = new ObservableCollection<KeyValuePair<int, string>>(_levels);
        private ObservableCollection<KeyValuePair<int, string>> _task3Levels = new ObservableCollection<KeyValuePair<int, string>>(_levels);

        /// <summary>
        /// Resolves the login, recorder and teletransmission services through Xamarin.Forms
        /// DependencyService. Nothing else is initialised here; per-page state is set in
        /// InitializeAsync.
        /// </summary>
        public EpreuveDetailsViewModel()
        {
            _loginManager = DependencyService.Get<ILoginManager>();
            _audio = DependencyService.Get<IAudioRecorder>();
            _teletransmissionService = DependencyService.Get<ITeletransmissionService>();
        }

        /// <summary>
        /// Every change also refreshes HasExistingRecordAndIsNotRecording, which is what enables
        /// playback of the real record.
        /// </summary>
        public bool IsRecording
        {
            get => _isRecording;
            set
            {
                _isRecording = value;
                HasExistingRecordAndIsNotRecording = HasExistingRecord && !value;
                OnPropertyChanged("IsRecording");
                // Any assignment clears RecordStopped. Callers that want RecordStopped true must
                // therefore set it after IsRecording, as the stop paths of the test recording do.
                RecordStopped = false;
            }
        }
        /// <summary>
        /// The getter ignores the backing field and combines the two flags live. The setter exists
        /// so that IsRecording and HasExistingRecord can raise a change notification for this name.
        /// </summary>
        public bool HasExistingRecordAndIsNotRecording { get => !IsRecording && HasExistingRecord; set { _hasExistingRecordAndIsNotRecording = value; OnPropertyChanged(); } }
        public bool IsSubjectsExpanded { get => _isSubjectsExpanded; set { _isSubjectsExpanded = value; OnPropertyChanged(); } }
        public bool IsEvaluationExpanded { get => _isEvaluationExpanded; set { _isEvaluationExpanded = value; OnPropertyChanged(); } }
        public bool EpreuveEnded { get => _epreuveEnded; set => SetProperty(ref _epreuveEnded, value); }
        public Epreuve TheEpreuve { get => _theEpreuve; set { _theEpreuve = value; OnPropertyChanged(); } }
        public Candidate TheCandidate { get => _theCandidate; set { _theCandidate = value; OnPropertyChanged(); } }
        public bool BesoinSignature { get => _besoinSignature; set { _besoinSignature = value; OnPropertyChanged(); } }
        public DateTime DateEnregistrement { get => _dateEnregistrement; set { _dateEnregistrement = value; OnPropertyChanged(); } }
        public string TestRecordTime { get => _testRecordTime; set { _testRecordTime = value; OnPropertyChanged(); } }
        public string RecordTime { get => _recordTime; set { _recordTime = value; OnPropertyChanged(); } }
        public Color RecordTimeColor { get => _recordTimeColor; set { _recordTimeColor = value; OnPropertyChanged(); } }
        /// <summary>
        /// Recomputes the combined playback flag on each set. For example, true while IsRecording
        /// is true gives false until recording stops.
        /// </summary>
        public bool HasExistingRecord { get => _hasExistingRecord; set { _hasExistingRecord = value; HasExistingRecordAndIsNotRecording = !IsRecording && value; OnPropertyChanged(); } }
        /// <summary>
        /// Computed on each read with no backing field, so the setters that affect it call
        /// OnPropertyChanged(nameof(ReadyToEnd)) themselves. It needs a record, a subject for tasks
        /// 2 and 3, all three levels, and no recording in progress.
        /// </summary>
        public bool ReadyToEnd => HasExistingRecord && CheckSubjectT2() && CheckSubjectT3() && CheckEvalT1() && CheckEvalT2() && CheckEvalT3() && !IsRecording;
        public bool IsOralNeeded { get => _isOralNeeded; set { _isOralNeeded = value; OnPropertyChanged(); } }
        public bool IsTestRecordVisible { get => _isTestRecordVisible; set { _isTestRecordVisible = value; OnPropertyChanged(); } }
        /// <summary>
        /// Stays at 0.7 until the test start is tapped, which sets it to 1. SwitchToRealRecord
        /// refuses to switch while it is not 1.
        /// </summary>
        public double TestRecord_Opacity { get => _testRecord_Opacity; set { _testRecord_Opacity = value; OnPropertyChanged(); } }
        public bool IsRecordVisible { get => _isRecordVisible; set { _isRecordVisible = value; OnPropertyChanged(); } }
        public bool AlreadyRecordedTest { get => _alreadyRecordedTest; set { _alreadyRecordedTest = value; OnPropertyChanged(); } }
        public bool RecordStopped { get => _recordStopped; set { _recordStopped = value; OnPropertyChanged(); } }
        public bool Isplaying { get => _isplaying; set { _isplaying = value; OnPropertyChanged(); } }
        /// <summary>
        /// Reads TheCandidate and TheEpreuve directly, so both must be set before the title is
        /// bound. Tablets add the session code, session type and epreuve code.
        /// </summary>
        public string MyTitle { get { if (App.IsTablet) { return TheCandidate.Prenom + " " + TheCandidate.Nom + " - " + TheEpreuve.CodeSession + " - " + TheEpreuve.TypeSession + " - " + TheEpreuve.CodeEpreuve; } return TheCandidate.Prenom + " " + TheCandidate.Nom; } }
        public DateTime DateSignature { get => _dateSignature; set { _dateSignature = value; OnPropertyChanged(); } }
        public ImageSource MyImageSignature { get => _myImageSignature; set { _myImageSignature = value; OnPropertyChanged(); } }
        /// <summary>
        /// The five task-1 boxes act as one exclusive choice. Checking one clears the other four,
        /// and unlike tasks 2 and 3 they are not blocked by a pending signature or an active
        /// recording.
        /// </summary>
        public bool SubjectT1CheckBox1Selected
        {
            get => _subjectT1CheckBox1Selected;
            set
            {
                if (SetProperty(ref _subjectT1CheckBox1Selected, value))
                {
                    if (value)
                    {
                        // Each cleared box re-enters its own setter with false. That call only
                        // notifies and does not cascade further, because the clearing branch runs
                        // only on true.
                        SubjectT1CheckBox2Selected = false;
                        SubjectT1CheckBox3Selected = false;
                        SubjectT1CheckBox4Selected = false;
                        SubjectT1CheckBox5Selected = false;
                    }
                    OnPropertyChanged(nameof(ReadyToEnd));
                }
            }
        }
        public bool SubjectT1CheckBox2Selected
        {
            get => _subjectT1CheckBox2Selected;
            set
            {
                if (SetProperty(ref _subjectT1CheckBox2Selected, value))
                {
                    if (value)
                    {
                        SubjectT1CheckBox1Selected = false;
                        SubjectT1CheckBox3Selected = false;
                        SubjectT1CheckBox4Selected = false;
                        SubjectT1CheckBox5Selected = false;
                    }
                    OnPropertyChanged(nameof(ReadyToEnd));
                }
            }
        }

        public bool SubjectT1CheckBox3Selected
        {
            get => _subjectT1CheckBox3Selected;
            set
            {
                if (SetProperty(ref _subjectT1CheckBox3Selected, value))
                {
                    if (value)
                    {
                        SubjectT1CheckBox2Selected = false;
                        SubjectT1CheckBox1Selected = false;
                        SubjectT1CheckBox4Selected = false;
                        SubjectT1CheckBox5Selected = false;
                    }
                    OnPropertyChanged(nameof(ReadyToEnd));
                }
            }
        }

        public bool SubjectT1CheckBox4Selected
        {
            get => _subjectT1CheckBox4Selected;
            set
            {
                if (SetProperty(ref _subjectT1CheckBox4Selected, value))
                {
                    if (value)
                    {
                        SubjectT1CheckBox2Selected = false;
                        SubjectT1CheckBox3Selected = false;
                        SubjectT1CheckBox1Selected = false;
                        SubjectT1CheckBox5Selected = false;
                    }
                    OnPropertyChanged(nameof(ReadyToEnd));
                }
            }
        }

        public bool SubjectT1CheckBox5Selected
        {
            get => _subjectT1CheckBox5Selected;
            set
            {
                if (SetProperty(ref _subjectT1CheckBox5Selected, value))
                {
                    if (value)
                    {
                        SubjectT1CheckBox2Selected = false;
                        SubjectT1CheckBox3Selected = false;
                        SubjectT1CheckBox4Selected = false;
                        SubjectT1CheckBox1Selected = false;
                    }
                    OnPropertyChanged(nameof(ReadyToEnd));
                }
            }
        }

        /// <summary>
        /// The task-2 boxes are exclusive like task 1's. Any change is first checked by
        /// CheckNeedEmargementOrIsRecording, which shows a toast and refuses while a signature is
        /// pending or audio is recording.
        /// </summary>
        public bool SubjectT2CheckBox1Selected
        {
            get => _subjectT2CheckBox1Selected;
            set
            {
                // The equality test comes first so that setting an unchanged value shows no toast.
                // This matters when another box clears this one and it was already false.
                if (_subjectT2CheckBox1Selected != value && CheckNeedEmargementOrIsRecording())
                {
                    if (SetProperty(ref _subjectT2CheckBox1Selected, value))
                    {
                        if (value)
                        {
                            SubjectT2CheckBox2Selected = false;
                            SubjectT2CheckBox3Selected = false;
                            SubjectT2CheckBox4Selected = false;
                            SubjectT2CheckBox5Selected = false;
                        }
                        else if (SelectedItemPicker2 != null && !CheckSubjectT2())
                        {
                            // SetProperty has already stored the new value when this runs. Trace:
                            // box 1 is checked and the user checks box 2. Box 2 is stored as true,
                            // then box 1 is set to false, and CheckSubjectT2 still sees box 2, so
                            // the level is kept. Only unchecking the last box drops the task-2
                            // level.
                            SelectedItemPicker2 = null;
                        }
                    }
                }
                // Raised even when the guard refused, so a check box the user toggled is told to
                // re-read the stored value and snaps back.
                OnPropertyChanged();
            }
        }
        public bool SubjectT2CheckBox2Selected
        {
            get => _subjectT2CheckBox2Selected;
            set
            {
                if (_subjectT2CheckBox2Selected != value && CheckNeedEmargementOrIsRecording())
                {
                    if (SetProperty(ref _subjectT2CheckBox2Selected, value))
                    {
                        if (value)
                        {
                            SubjectT2CheckBox1Selected = false;
                            SubjectT2CheckBox3Selected = false;
                            SubjectT2CheckBox4Selected = false;
                            SubjectT2CheckBox5Selected = false;
                        }
                        else if (SelectedItemPicker2 != null && !CheckSubjectT2())
                        {
                            SelectedItemPicker2 = null;
                        }
                    }
                }
                OnPropertyChanged();
            }
        }
        public bool SubjectT2CheckBox3Selected
        {
            get => _subjectT2CheckBox3Selected;
            set
            {
                if (_subjectT2CheckBox3Selected != value && CheckNeedEmargementOrIsRecording())
                {
                    if (SetProperty(ref _subjectT2CheckBox3Selected, value))
                    {
                        if (value)
                        {
                            SubjectT2CheckBox1Selected = false;
                            SubjectT2CheckBox2Selected = false;
                            SubjectT2CheckBox4Selected = false;
                            SubjectT2CheckBox5Selected = false;
                        }
                        else if (SelectedItemPicker2 != null && !CheckSubjectT2())
                        {
                            SelectedItemPicker2 = null;
                        }
                    }
                }
                OnPropertyChanged();
            }
        }
        public bool SubjectT2CheckBox4Selected
        {
            get => _subjectT2CheckBox4Selected;
            set
            {
                if (_subjectT2CheckBox4Selected != value && CheckNeedEmargementOrIsRecording())
                {
                    if (SetProperty(ref _subjectT2CheckBox4Selected, value))
                    {
                        if (value)
                        {
                            SubjectT2CheckBox1Selected = false;
                            SubjectT2CheckBox2Selected = false;
                            SubjectT2CheckBox3Selected = false;
                            SubjectT2CheckBox5Selected = false;
                        }
                        else if (SelectedItemPicker2 != null && !CheckSubjectT2())
                        {
                            SelectedItemPicker2 = null;
                        }
                    }
                }
                OnPropertyChanged();
            }
        }
        public bool SubjectT2CheckBox5Selected
        {
            get => _subjectT2CheckBox5Selected;
            set
            {
                if (_subjectT2CheckBox5Selected != value && CheckNeedEmargementOrIsRecording())
                {
                    if (SetProperty(ref _subjectT2CheckBox5Selected, value))
                    {
                        if (value)
                        {
                            SubjectT2CheckBox1Selected = false;
                            SubjectT2CheckBox2Selected = false;
                            SubjectT2CheckBox3Selected = false;
                            SubjectT2CheckBox4Selected = false;
                        }
                        else if (SelectedItemPicker2 != null && !CheckSubjectT2())
                        {
                            SelectedItemPicker2 = null;
                        }
                    }
                }
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Same rules as task 2, applied to the task-3 boxes, CheckSubjectT3 and
        /// SelectedItemPicker3.
        /// </summary>
        public bool SubjectT3CheckBox1Selected
        {
            get => _subjectT3CheckBox1Selected;
            set
            {
                if (value != _subjectT3CheckBox1Selected && CheckNeedEmargementOrIsRecording())
                {
                    if (SetProperty(ref _subjectT3CheckBox1Selected, value))
                    {
                        if (value)
                        {
                            SubjectT3CheckBox5Selected = false;
                            SubjectT3CheckBox2Selected = false;
                            SubjectT3CheckBox3Selected = false;
                            SubjectT3CheckBox4Selected = false;
                        }
                        else if (SelectedItemPicker3 != null && !CheckSubjectT3())
                        {
                            // A task-3 level is only valid with a task-3 subject, so clearing the
                            // last checked box also clears the level.
                            SelectedItemPicker3 = null;
                        }
                    }
                }
                OnPropertyChanged();
            }
        }
        public bool SubjectT3CheckBox2Selected
        {
            get => _subjectT3CheckBox2Selected;
            set
            {
                if (value != _subjectT3CheckBox2Selected && CheckNeedEmargementOrIsRecording())
                {
                    if (SetProperty(ref _subjectT3CheckBox2Selected, value))
                    {
                        if (value)
                        {
                            SubjectT3CheckBox5Selected = false;
                            SubjectT3CheckBox1Selected = false;
                            SubjectT3CheckBox3Selected = false;
                            SubjectT3CheckBox4Selected = false;

                        }
                        else if (SelectedItemPicker3 != null && !CheckSubjectT3())
                        {
                            SelectedItemPicker3 = null;
                        }
                    }
                }
                OnPropertyChanged();
            }
        }
        public bool SubjectT3CheckBox3Selected
        {
            get => _subjectT3CheckBox3Selected;
            set
            {
                if (value != _subjectT3CheckBox3Selected && CheckNeedEmargementOrIsRecording())
                {
                    if (SetProperty(ref _subjectT3CheckBox3Selected, value))
                    {
                        if (value)
                        {
                            SubjectT3CheckBox5Selected = false;
                            SubjectT3CheckBox2Selected = false;
                            SubjectT3CheckBox1Selected = false;
                            SubjectT3CheckBox4Selected = false;
                        }
                        else if (SelectedItemPicker3 != null && !CheckSubjectT3())
                        {
                            SelectedItemPicker3 = null;
                        }
                    }
                }
                OnPropertyChanged();
            }
        }
        public bool SubjectT3CheckBox4Selected
        {
            get => _subjectT3CheckBox4Selected;
            set
            {
                if (value != _subjectT3CheckBox4Selected && CheckNeedEmargementOrIsRecording())
                {
                    if (SetProperty(ref _subjectT3CheckBox4Selected, value))
                    {
                        if (value)
                        {
                            SubjectT3CheckBox5Selected = false;
                            SubjectT3CheckBox2Selected = false;
                            SubjectT3CheckBox3Selected = false;
                            SubjectT3CheckBox1Selected = false;
                        }
                        else if (SelectedItemPicker3 != null && !CheckSubjectT3())
                        {
                            SelectedItemPicker3 = null;
                        }
                    }
                }
                OnPropertyChanged();
            }
        }
        public bool SubjectT3CheckBox5Selected
        {
            get => _subjectT3CheckBox5Selected;
            set
            {
                if (value != _subjectT3CheckBox5Selected && CheckNeedEmargementOrIsRecording())
                {
                    if (SetProperty(ref _subjectT3CheckBox5Selected, value))
                    {
                        if (value)
                        {
                            SubjectT3CheckBox1Selected = false;
                            SubjectT3CheckBox2Selected = false;
                            SubjectT3CheckBox3Selected = false;
                            SubjectT3CheckBox4Selected = false;
                        }
                        else if (SelectedItemPicker3 != null && !CheckSubjectT3())
                        {
                            SelectedItemPicker3 = null;
                        }
                    }
                }
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The pickers bind to these collections. Replacing one through the setter notifies the
        /// view, while the default contents come from _levels.
        /// </summary>
        public ObservableCollection<KeyValuePair<int, string>> Task1Levels { get => _task1Levels; set => SetProperty(ref _task1Levels, value); }

        public ObservableCollection<KeyValuePair<int, string>> Task2Levels { get => _task2Levels; set => SetProperty(ref _task2Levels, value); }

        public ObservableCollection<KeyValuePair<int, string>> Task3Levels { get => _task3Levels; set => SetProperty(ref _task3Levels, value); }

        /// <summary>
        /// Passes SelectedItemPicker1_Changed to SetProperty so a new choice can be checked and
        /// undone. Only a reported change re-evaluates ReadyToEnd.
        /// </summary>
        public KeyValuePair<int, string>? SelectedItemPicker1 { get => _selectedItemPicker1; set { if (SetProperty(ref _selectedItemPicker1, value, nameof(SelectedItemPicker1), SelectedItemPicker1_Changed)) { OnPropertyChanged(nameof(ReadyToEnd)); } } }

        public KeyValuePair<int, string>? SelectedItemPicker2 { get => _selectedItemPicker2; set { if (SetProperty(ref _selectedItemPicker2, value, nameof(SelectedItemPicker2), SelectedItemPicker2_Changed)) { OnPropertyChanged(nameof(ReadyToEnd)); } } }

        public KeyValuePair<int, string>? SelectedItemPicker3 { get => _selectedItemPicker3; set { if (SetProperty(ref _selectedItemPicker3, value, nameof(SelectedItemPicker3), SelectedItemPicker3_Changed)) { OnPropertyChanged(nameof(ReadyToEnd)); } } }

        /// <summary>
        /// Set by ShowSubject just before the subject file is opened outside the page. The next
        /// InitializeAsync sees it, clears it and skips the reset, so returning from the viewer
        /// keeps the entered state.
        /// </summary>
        public bool DisplaySubjectIsLaunched { get; private set; }

        /// <summary>
        /// These commands are built again on every property read, unlike the cached recording
        /// commands below.
        /// </summary>
        public ICommand OpenEmargement => new ActivityCommand(async () => await ShowEmargementPopup());
        public ICommand ShowSubjects => new ActivityCommand(async () => await ShowSubject());
        /// <summary>
        /// Starts the real recording, or, when one already exists and the user agrees, deletes it.
        /// After a deletion, a second tap is needed to start recording again.
        /// </summary>
        public ICommand StartRecording => _startRecording ?? (_startRecording = new ActivityCommand(obj =>
        {
            Logger.Log(() => "Start Recording");
            InactivityCheckService.RaiseActivity();
            if (IsRecording)
            {
                return;
            }
            // Refuses to start when the charge is at or below MinimumBatteryNeededPercent and the
            // device is not charging. For example, with a minimum of 15, a reading of 15 percent
            // on battery is refused, while 15 percent on charge is allowed.
            int remainingBattery = DependencyService.Get<IBattery>().RemainingChargePercent;
            var status = DependencyService.Get<IBattery>().Status;

            if (remainingBattery <= Config.AppConfig.MinimumBatteryNeededPercent && status != BatteryStatus.Charging)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Application.Current.MainPage.DisplayAlert(string.Empty, ResxHelper.GetString("BatteryIsTooLow"), "OK");
                });
                return;
            }
            // A pending signature blocks recording, and the else branch at the end tells the user
            // so.
            if (!BesoinSignature)
            {
                // The deletion runs inside BeginInvokeOnMainThread, so the command returns before
                // the user answers the dialog.
                if (HasExistingRecord)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        var answer = await Application.Current.MainPage.DisplayAlert(string.Empty, ResxHelper.GetString("RecordWillBeDeleted"), ResxHelper.GetString("Yes"), ResxHelper.GetString("No"));
                        if (!answer) return;

                        // Task-1's level depends on the recording, so it is wiped together with
                        // the audio before both saves.
                        _assoc.Oral = null;
                        EraseEvalT1();
                        await App.Database.SaveAssoc_Candidate_EpreuveTransfertAsync(_assoc);
                        await App.Database.SaveAssoc_Candidate_EpreuveAsync(_assoc);
                        _audio.IsPlayerReset();
                        // Resets the player and shows the player's duration as mm:ss in place of
                        // the old record's length.
                        RecordTime = TimeSpan.FromSeconds(_audio.GetDurationTime()).ToString(@"mm\:ss");
                        HasExistingRecord = false;
                    });
                }
                else
                {
                    try
                    {
                        // HasExistingRecord is raised before the recorder starts and lowered again
                        // if it fails. While recording, pickers still reject choices because
                        // IsRecording is checked alongside it.
                        HasExistingRecord = true;
                        // A false return means the recorder did not start, so nothing counts as
                        // recorded.
                        if (!_audio.StartRecording())
                        {
                            HasExistingRecord = false;
                            return;
                        }
                        // IsRecording must be true before StartTimer, because the timer's first
                        // tick stops when it is false.
                        IsRecording = true;
                        StartTimer();
                    }
                    catch (Exception ex)
                    {
                        // Stops the recorder as far as possible and resets both flags, leaving the
                        // page as if no record existed. A second failure while stopping is only
                        // logged.
                        Logger.Log(null, ex, GetErrorLogDetails());
                        try
                        {
                            _audio.StopRecording();
                        }
                        catch (Exception e)
                        {
                            Logger.Log(null, e, GetErrorLogDetails());
                        }
                        IsRecording = false;
                        HasExistingRecord = false;
                    }
                }
            }
            else
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Application.Current.MainPage.DisplayAlert(string.Empty, ResxHelper.GetString("SignatureNeededBeforeAudio"), "OK");
                });
            }
        }));

        /// <summary>
        /// Asks for confirmation and, on Yes, stops the real recording. The running timer notices
        /// IsRecording is false on its next tick and stops counting.
        /// </summary>
        public ICommand StopRecording => _stopRecording ?? (_stopRecording = new ActivityCommand(async (obj) =>
        {
            Logger.Log(() => "Stop Recording");
            InactivityCheckService.RaiseActivity();
            if (!IsRecording) return;

            // A No answer leaves the recorder running and changes nothing.
            var answer = await Application.Current.MainPage.DisplayAlert(string.Empty, ResxHelper.GetString("PopupMessageKeepRecordingOnStopPressed"), ResxHelper.GetString("Yes"), ResxHelper.GetString("No"));
            if (answer)
            {
                try
                {
                    _audio.StopRecording();
                }
                catch (Exception ex)
                {
                    Logger.Log(null, ex, GetErrorLogDetails());
                }
                // Cleared even when StopRecording threw, so the page never stays stuck in the
                // recording state.
                IsRecording = false;
            }
        }));

        /// <summary>
        /// One button toggles the test recording. Taps are ignored while a test playback runs, and
        /// a stop needs the same confirmation as the real recording.
        /// </summary>
        public ICommand StartStopRecordingTest => _startStopRecordingTest ?? (_startStopRecordingTest = new ActivityCommand(async (obj) =>
        {
            InactivityCheckService.RaiseActivity();
            // Playback and recording share one device, so starting a recording during playback is
            // refused.
            if (Isplaying) return;

            if (IsRecording)
            {
                Logger.Log(() => "Stop Test Recording");
                var answer = await Application.Current.MainPage.DisplayAlert(string.Empty, ResxHelper.GetString("PopupMessageKeepRecordingOnStopPressed"), ResxHelper.GetString("Yes"), ResxHelper.GetString("No"));
                if (answer)
                {
                    try
                    {
                        _audio.StopRecording();
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(null, ex, GetErrorLogDetails());
                    }
                    // RecordStopped is set after IsRecording because the IsRecording setter resets
                    // it.
                    IsRecording = false;
                    RecordStopped = true;
                }
            }
            else
            {
                Logger.Log(() => "Start Test Recording");
                // Raised before the battery and signature checks, so even a refused attempt lets
                // EndTestRecord switch to the real recording later, once a test exists.
                TestRecord_Opacity = 1;
                int remainingBattery = DependencyService.Get<IBattery>().RemainingChargePercent;
                var status = DependencyService.Get<IBattery>().Status;

                if (remainingBattery <= Config.AppConfig.MinimumBatteryNeededPercent && status != BatteryStatus.Charging)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Application.Current.MainPage.DisplayAlert(string.Empty, ResxHelper.GetString("BatteryIsTooLow"), "OK");
                    });
                    return;
                }

                if (!BesoinSignature)
                {
                    try
                    {
                        // Microphone and then storage permission are required. Each refusal shows
                        // a toast and opens the app's settings page instead of recording.
                        var statusForMic = await PermissionsHelper.RequestPermissionAsync<Permissions.Microphone>();
                        if (statusForMic != PermissionStatus.Granted)
                        {
                            DependencyService.Get<IToast>().ShortAlert(ResxHelper.GetString("MustAuthorizeMic"));
                            AppInfo.ShowSettingsUI();
                            return;
                        }

                        if (!await PermissionsHelper.CheckPermissionsForStorage())
                        {
                            DependencyService.Get<IToast>().ShortAlert(ResxHelper.GetString("StoragePermission"));
                            AppInfo.ShowSettingsUI();
                            return;
                        }

                        // A false return means the recorder did not start, so no test counts as
                        // recorded and no timer is started.
                        var startedTheRecord = _audio.StartRecording();
                        if (!startedTheRecord)
                        {
                            return;
                        }

                        // AlreadyRecordedTest enables PlayPauseTestRecord and SwitchToRealRecord.
                        // StartTestTimer caps the length of the test.
                        AlreadyRecordedTest = true;
                        IsRecording = true;
                        StartTestTimer();
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(null, ex, GetErrorLogDetails());
                        try
                        {
                            _audio.StopRecording();
                        }
                        catch (Exception e)
                        {
                            Logger.Log(null, e, GetErrorLogDetails());
                        }
                        // Ends in the same flags as a normal stop, but AlreadyRecordedTest keeps
                        // its previous value.
                        IsRecording = false;
                        RecordStopped = true;
                    }
                }
                else
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Application.Current.MainPage.DisplayAlert(string.Empty, ResxHelper.GetString("SignatureNeededBeforeAudio"), "OK");
                    });
                }
            }
        }));

        /// <summary>
        /// Toggles playback of the test recording. It needs a test to exist and nothing to be
        /// recording, and StartTestTimer updates the shown time while playing.
        /// </summary>
        public ICommand PlayPauseTestRecord => _playPauseTestRecord ?? (_playPauseTestRecord = new ActivityCommand((obj) =>
        {
            InactivityCheckService.RaiseActivity();
            if (!AlreadyRecordedTest || IsRecording) return;

            if (Isplaying)
            {
                _audio.PausePlaying();
                Isplaying = false;
            }
            else
            {
                _audio.PlayRecording();
                Isplaying = true;
                StartTestTimer();
            }
        }));

        /// <summary>
        /// Toggles playback of the real record. HasExistingRecordAndIsNotRecording is false while
        /// recording, so playback cannot overlap it.
        /// </summary>
        public ICommand PlayPauseRecord => _playPauseRecord ?? (_playPauseRecord = new ActivityCommand((obj) =>
        {
            InactivityCheckService.RaiseActivity();
            if (!HasExistingRecordAndIsNotRecording) return;

            if (Isplaying)
            {
                _audio.PausePlaying();
                Isplaying = false;
            }
            else
            {
                _audio.PlayRecording();
                Isplaying = true;
                StartPlayTimer();
            }
        }));

        /// <summary>
        /// Only flips the flag that the view binds to show or hide the section.
        /// </summary>
        public ICommand ExpandSubjects => new ActivityCommand(() => IsSubjectsExpanded = !IsSubjectsExpanded);

        public ICommand ExpandEvaluation => new ActivityCommand(() => IsEvaluationExpanded = !IsEvaluationExpanded);

        public ICommand EndEpreuve => new ActivityCommand(async () => await FinishEvaluation());

        public ICommand OralToolTipCommand => new ActivityCommand(ShowOralToolTip);

        public ICommand TestOralToolTipCommand => new ActivityCommand(ShowTestOralToolTip);

        public ICommand EvalToolTipCommand => new ActivityCommand(ShowEvalToolTip);

        /// <summary>
        /// Leaves the test step for the real recording through SwitchToRealRecord.
        /// </summary>
        public ICommand EndTestRecord => new ActivityCommand(SwitchToRealRecord);

        /// <summary>
        /// Null-conditional reads keep logging usable before the candidate, epreuve or record is
        /// set; missing ids are logged as null values.
        /// </summary>
        public override Dictionary<string, string> GetErrorLogDetails()
        {
            Dictionary<string, string> result = new Dictionary<string, string>
            {
                { "IdCandidat", TheCandidate?.Id.ToString() },
                { "IdEpreuve", TheEpreuve?.Id.ToString() },
                { "IdAssocCandidateEpreuve", _assoc?.Id.ToString() }
            };

            return result;
        }
        /// <summary>
        /// Sets the candidate and epreuve to the vm and resets the vm
        /// </summary>
        /// <param name="candidat">The selected candidate</param>
        /// <param name="selectedEpreuve">The selected epreuve</param>
        public void Set_CandidateAndEpreuve(Epreuve selectedEpreuve, Candidate candidat)
        {
            // The reset runs while the previous epreuve and candidate are still assigned, so the
            // old choices are cleared before the new pair is set.
            ResetPropertiesToDefaultValue();
            this.TheEpreuve = selectedEpreuve;
            this.TheCandidate = candidat;
        }

        /// <summary>
        /// The task-2 and task-3 boxes are cleared through their setters. A box that is checked
        /// stays checked while a signature is pending or recording runs, because the same guard
        /// applies to these calls.
        /// </summary>
        public void ResetPropertiesToDefaultValue()
        {
            SubjectT2CheckBox1Selected = false;
            SubjectT2CheckBox2Selected = false;
            SubjectT2CheckBox3Selected = false;
            SubjectT2CheckBox4Selected = false;
            SubjectT2CheckBox5Selected = false;
            SubjectT3CheckBox1Selected = false;
            SubjectT3CheckBox2Selected = false;
            SubjectT3CheckBox3Selected = false;
            SubjectT3CheckBox4Selected = false;
            SubjectT3CheckBox5Selected = false;
            SelectedItemPicker1 = null;
            SelectedItemPicker2 = null;
            SelectedItemPicker3 = null;
        }

        /// <summary>
        /// Always removes the MessagingCenter subscriptions. The form is kept when the app went to
        /// the background, so InitializeAsync can resume it without reloading.
        /// </summary>
        public void OnDisappearing()
        {
            App.IsInEo = false;
            Unsubscribes();
            if (!App.AppHasBeenInBackground)
            {
                ResetPropertiesToDefaultValue();
            }
        }

        public void OnAppearing()
        {
            App.IsInEo = true;
        }

        /// <summary>
        /// Has three outcomes. It returns early after the subject viewer, returns early after the
        /// app resumes from the background, and otherwise rebuilds the whole page state from the
        /// stored record.
        /// </summary>
        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            // Coming back from the subject file opened by ShowSubject keeps every value as it was.
            if (DisplaySubjectIsLaunched)
            {
                DisplaySubjectIsLaunched = false;
                return;
            }

            // After a return from the background, only the flag is cleared and ReadyToEnd is
            // refreshed. Recording state and choices are kept.
            if (App.AppHasBeenInBackground)
            {
                App.AppHasBeenInBackground = false;
                OnPropertyChanged(nameof(ReadyToEnd));
                return;
            }
            // Resets every recording and display flag before loading. HasExistingRecord and
            // IsRecording are assigned here, which also recomputes the combined playback flag.
            _duration = 0;
            TestRecordTime = "00:00";
            IsTestRecordVisible = true;
            TestRecord_Opacity = 0.7;
            AlreadyRecordedTest = false;
            Isplaying = false;
            HasExistingRecord = false;
            IsRecording = false;
            RecordStopped = false;
            IsRecordVisible = false;
            RecordTime = "00:00";
            RecordTimeColor = Color.FromHex("#62a4ed");
            BesoinSignature = false;
            DateEnregistrement = DateTime.Now;
            EpreuveEnded = false;
            IsSubjectsExpanded = false;
            IsEvaluationExpanded = false;
            App.IsInEo = true;
            // Subscriptions are only added on a full initialisation, matching the Unsubscribes
            // call in OnDisappearing.
            Subscribes();
            // The record is found by candidate Id and epreuve Key. Its EpreuveEnded and
            // BesoinSignature values override the defaults set above.
            _assoc = await App.Database.GetAssoc_Candidate_EpreuveAsync(TheCandidate.Id, TheEpreuve.Key);
            EpreuveEnded = _assoc.EpreuveEnded;
            BesoinSignature = _assoc.BesoinSignature;

            // A stored signature is shown with its date. The stream factory reads
            // `_assoc.Emargement` each time the image source is loaded.
            if (_assoc.Emargement != null)
            {
                DateSignature = _assoc.DateOfEmargement;
                MyImageSignature = ImageSource.FromStream(() => new MemoryStream(_assoc.Emargement));
            }
            // When no oral is needed, only IsOralNeeded changes and the recording sections keep
            // their defaults.
            if (!_assoc.NeedPassageOral)
            {
                IsOralNeeded = false;
            }
            else
            {
                // An existing oral skips the test step. The page shows the stored length and date
                // and makes the real record section visible.
                if (_assoc.Oral != null)
                {
                    HasExistingRecord = true;
                    RecordTime = _assoc.TimeOfOral.ToString(@"mm\:ss");
                    DateEnregistrement = _assoc.DateOfOral;
                    IsTestRecordVisible = false;
                    IsRecordVisible = true;
                }

                // Reminds the user with a long toast that the signature comes before any audio.
                if (BesoinSignature)
                {
                    DependencyService.Get<IToast>().LongAlert(Resources.Resources.SignatureNeededBeforeAudio);
                }
            }
        }


        /// <summary>
        /// Shows a pending task-1 message once as a long toast, then clears both the message and
        /// the picker.
        /// </summary>
        internal void Display_Picker1_ErrorMessageIfExist()
        {
            if (!string.IsNullOrEmpty(_messagePicker1))
            {
                DependencyService.Get<IToast>().LongAlert(_messagePicker1);
                _messagePicker1 = null;
                SelectedItemPicker1 = null;
            }
        }

        /// <summary>
        /// Loads a fresh copy of the record instead of using `_assoc`, removes the signature and
        /// its hash, marks a signature as needed again, stamps the time, and force-saves it.
        /// </summary>
        internal async Task ResetSignatureWhenCancelEO()
        {
            var assoc = await App.Database.GetAssoc_Candidate_EpreuveAsync(TheCandidate.Id, TheEpreuve.Key);
            assoc.Emargement = null;
            assoc.EmargementHash = null;
            assoc.BesoinSignature = true;
            assoc.DateOfEmargement = DateTime.Now;
            await App.Database.ForceSaveAssoc_Candidate_EpreuveAsync(assoc);
            // When a CandidatesViewModel is registered with DependencyService, it is told to
            // cancel the signature for this candidate too. Otherwise that step is skipped.
            var vm = DependencyService.Get<CandidatesViewModel>();
            if (vm != null)
            {
                vm.CancelSignatureForCandidateFromId(assoc.IdCandidate);
            }
        }

        /// <summary>
        /// Same as the task-1 version, for the task-2 message and picker.
        /// </summary>
        internal void Display_Picker2_ErrorMessageIfExist()
        {
            if (!string.IsNullOrEmpty(_messagePicker2))
            {
                DependencyService.Get<IToast>().LongAlert(_messagePicker2);
                _messagePicker2 = null;
                SelectedItemPicker2 = null;
            }
        }

        /// <summary>
        /// Same as the task-1 version, for the task-3 message and picker.
        /// </summary>
        internal void Display_Picker3_ErrorMessageIfExist()
        {
            if (!string.IsNullOrEmpty(_messagePicker3))
            {
                DependencyService.Get<IToast>().LongAlert(_messagePicker3);
                _messagePicker3 = null;
                SelectedItemPicker3 = null;
            }
        }

        /// <summary>
        /// Writes the subject file named by TheEpreuve.Sujet to the local downloads folder and
        /// opens it with the platform file opener. A missing subject or missing bytes shows an
        /// alert instead.
        /// </summary>
        private async Task ShowSubject()
        {
            var sujetEo = await App.Database.GetSubjectAsync(TheEpreuve.Sujet);
            if (sujetEo != null && sujetEo.File != null)
            {
                var localPath = DependencyService.Get<IFileHelper>().GetLocalDownloadsFilePath();
                // The file name is Libelle, a dot and then Extension. For example, Libelle
                // "Sujet1" with Extension "pdf" gives "Sujet1.pdf", which overwrites any earlier
                // copy.
                var path = Path.Combine(localPath, sujetEo.Libelle + "." + sujetEo.Extension);
                File.WriteAllBytes(path, sujetEo.File);
                if (File.Exists(path) && !string.IsNullOrEmpty(path) && !string.IsNullOrEmpty(sujetEo.Extension))
                {
                    // Set before opening, so InitializeAsync on the way back skips the reset.
                    DisplaySubjectIsLaunched = true;
                    await DependencyService.Get<IOpenFileHelper>().OpenFileAsync(path, sujetEo.Extension);
                }
            }
            else
            {
                DisplaySubjectIsLaunched = false;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Application.Current.MainPage.DisplayAlert(Resources.Resources.SubjectNotFound,
                        Resources.Resources.VersionNotAvailableYet, Resources.Resources.OK);
                });
            }
        }

        /// <summary>
        /// The tablet branch listens to the T-suffixed page and popup types and the phone branch to
        /// the plain ones. Every subscription here must be matched in Unsubscribes.
        /// </summary>
        private void Subscribes()
        {
            if (App.IsTablet)
            {
                // For recorder
                MessagingCenter.Subscribe<MainPageT>(this, "StopRecording", s => StopTheRecordingAndPlayerIfNeeded());

                // For popup emargement refresh
                MessagingCenter.Subscribe<SignaturePopupT, bool>(this, "CloseEmargementPopup", (s, needRefresh) => CloseEmargementPopup(needRefresh));
                MessagingCenter.Subscribe<SignaturePopupT, bool>(this, "CloseEmargementPopup_Fix", (s, needRefresh) => CloseEmargementPopup(needRefresh));
            }
            else
            {
                //For recorder
                MessagingCenter.Subscribe<MainPage>(this, "StopRecording", s => StopTheRecordingAndPlayerIfNeeded());

                //For popup emargement refresh
                MessagingCenter.Subscribe<SignaturePopup, bool>(this, "CloseEmargementPopup", (s, needRefresh) => CloseEmargementPopup(needRefresh));
                MessagingCenter.Subscribe<SignaturePopup, bool>(this, "CloseEmargementPopup_Fix", (s, needRefresh) => CloseEmargementPopup(needRefresh));
            }
            // The popup's view model sends these messages as itself.
            MessagingCenter.Subscribe<SignaturePopupViewModel, bool>(this, "CloseEmargementPopup", (s, needRefresh) => CloseEmargementPopup(needRefresh));
            MessagingCenter.Subscribe<SignaturePopupViewModel, bool>(this, "CloseEmargementPopup_Fix", (s, needRefresh) => CloseEmargementPopup(needRefresh));
        }

        /// <summary>
        /// Called for the StopRecording message, before switching to the real recording, and when
        /// finishing. Recorder errors are logged and not thrown, and the flags are cleared
        /// afterwards.
        /// </summary>
        private void StopTheRecordingAndPlayerIfNeeded()
        {
            if (IsRecording)
            {
                try
                {
                    _audio.StopRecording();
                }
                catch (Exception ex)
                {
                    Logger.Log(null, ex, GetErrorLogDetails());
                }
                IsRecording = false;
            }

            if (!Isplaying) return;
            _audio.PausePlaying();
            Isplaying = false;
        }
        /// <summary>
        /// Mirrors Subscribes message by message and type by type, so that no handler outlives the
        /// page.
        /// </summary>
        private void Unsubscribes()
        {
            if (App.IsTablet)
            {
                MessagingCenter.Unsubscribe<MainPageT>(this, "StopRecording");
                MessagingCenter.Unsubscribe<SignaturePopupT, bool>(this, "CloseEmargementPopup");
                MessagingCenter.Unsubscribe<SignaturePopupT, bool>(this, "CloseEmargementPopup_Fix");
            }
            else
            {
                MessagingCenter.Unsubscribe<MainPage>(this, "StopRecording");
                MessagingCenter.Unsubscribe<SignaturePopup, bool>(this, "CloseEmargementPopup");
                MessagingCenter.Unsubscribe<SignaturePopup, bool>(this, "CloseEmargementPopup_Fix");
            }
            MessagingCenter.Unsubscribe<SignaturePopupViewModel, bool>(this, "CloseEmargementPopup");
            MessagingCenter.Unsubscribe<SignaturePopupViewModel, bool>(this, "CloseEmargementPopup_Fix");
        }

        /// <summary>
        /// Clears task 1's level in the record and on screen. It is used when the recording it
        /// evaluated is deleted.
        /// </summary>
        private void EraseEvalT1()
        {
            _assoc.NiveauTache1 = null;
            SelectedItemPicker1 = null;
        }
        /// <summary>
        /// Opens only when a candidate is set and a signature is still needed. It copies the
        /// session's NumeroIdentiteUtilisable onto the candidate and uses false when no session is
        /// found.
        /// </summary>
        private async Task ShowEmargementPopup()
        {
            InactivityCheckService.RaiseActivity();
            if (TheCandidate == null || !BesoinSignature)
            {
                return;
            }
            var session = await App.Database.GetSessionOfCandidateAsync(TheCandidate.Id.ToString());
            TheCandidate.NumeroIdentiteUtilisable = session?.NumeroIdentiteUtilisable ?? false;
            if (App.IsTablet)
            {
                // The popup is kept in a field so CloseEmargementPopup can remove this exact
                // instance later.
                _signaturePopupT = new SignaturePopupT(TheCandidate, TheEpreuve, null);
                await PopupNavigation.Instance.PushAsync(_signaturePopupT, true);
            }
            else
            {
                _signaturePopup = new SignaturePopup(TheCandidate, TheEpreuve, null);
                await PopupNavigation.Instance.PushAsync(_signaturePopup, true);
            }
        }

        /// <summary>
        /// An async void message handler, so exceptions are not returned to the sender. A message
        /// arriving when this view model opened no popup is ignored.
        /// </summary>
        private async void CloseEmargementPopup(bool needRefresh)
        {
            if (App.IsTablet)
            {
                if (_signaturePopupT == null) return;
                // needRefresh means a signature was saved. The page clears BesoinSignature,
                // reloads the record, and shows the new signature and its date.
                if (needRefresh)
                {
                    BesoinSignature = false;
                    _assoc = await App.Database.GetAssoc_Candidate_EpreuveAsync(TheCandidate.Id, TheEpreuve.Key);
                    DateSignature = _assoc.DateOfEmargement;
                    MyImageSignature = ImageSource.FromStream(() => new MemoryStream(_assoc.Emargement));
                }
                // If removing the popup leaves the stack size unchanged, every popup is popped so
                // the signature screen cannot stay open.
                var count = PopupNavigation.Instance.PopupStack.Count;
                await PopupNavigation.Instance.RemovePageAsync(_signaturePopupT, true);
                if (PopupNavigation.Instance.PopupStack.Count == count)
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                }
            }
            else
            {
                if (_signaturePopup == null) return;
                if (needRefresh)
                {
                    BesoinSignature = false;
                    _assoc = await App.Database.GetAssoc_Candidate_EpreuveAsync(TheCandidate.Id, TheEpreuve.Key);
                    DateSignature = _assoc.DateOfEmargement;
                    MyImageSignature = ImageSource.FromStream(() => new MemoryStream(_assoc.Emargement));
                }
                var count = PopupNavigation.Instance.PopupStack.Count;
                await PopupNavigation.Instance.RemovePageAsync(_signaturePopup, true);
                if (PopupNavigation.Instance.PopupStack.Count == count) await PopupNavigation.Instance.PopAllAsync(true);
            }
        }

        /// <summary>
        /// Ticks every second with its own local counter. A test recording runs until the counter
        /// reaches 10, so it is stopped on the eleventh tick and shows 00:10. During test playback
        /// it shows the player's duration value until the player resets.
        /// </summary>
        private void StartTestTimer()
        {
            var duration = 0;
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                // The limit is checked before incrementing. The ticks raise duration 1 to 10, and
                // the next tick finds 10 and stops.
                if (duration >= 10 && IsRecording)
                {
                    TestRecordTime = TimeSpan.FromSeconds(duration).ToString(@"mm\:ss");
                    try
                    {
                        _audio.StopRecording();
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(null, ex, GetErrorLogDetails());
                    }
                    IsRecording = false;
                    RecordStopped = true;
                    return false;
                }

                // A test recording that the user stopped returns false on the next tick through
                // the final return.
                if (IsRecording)
                {
                    duration++;
                    TestRecordTime = TimeSpan.FromSeconds(duration).ToString(@"mm\:ss");
                    return true;
                }

                // Playback and recording never overlap, so this branch only runs for a timer
                // started by PlayPauseTestRecord.
                if (Isplaying)
                {
                    if (_audio.IsPlayerReset())
                    {
                        TestRecordTime = TimeSpan.FromSeconds(_audio.GetDurationTime()).ToString(@"mm\:ss");
                        Isplaying = false;
                        return false;
                    }
                    TestRecordTime = TimeSpan.FromSeconds(_audio.GetDurationTime()).ToString(@"mm\:ss");
                    return true;
                }

                return false;
            });

        }

        /// <summary>
        /// Captures the displayed length at start and shows the player's duration value each
        /// second. On reset or pause it puts the full length back.
        /// </summary>
        private void StartPlayTimer()
        {
            // RecordTime holds the record's length before playback, so restoring this value brings
            // the label back after playback ends.
            var maxOfTimer = RecordTime;
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                if (Isplaying)
                {
                    if (_audio.IsPlayerReset())
                    {
                        RecordTime = maxOfTimer;
                        Isplaying = false;
                        return false;
                    }
                    RecordTime = TimeSpan.FromSeconds(_audio.GetDurationTime()).ToString(@"mm\:ss");
                    return true;
                }
                RecordTime = maxOfTimer;
                return false;
            });

        }

        /// <summary>
        /// Counts the real recording in `_duration`, one increment per second, while IsRecording
        /// stays true. Two minutes before the configured maximum it starts StartBlinking once.
        /// </summary>
        private void StartTimer()
        {
            DateEnregistrement = DateTime.Now;
            var m = Config.AppConfig.MaxTimeOralMin;
            _configTimeSpan = TimeSpan.FromMinutes(m);

            // For example, a 10-minute maximum gives a threshold of 8 minutes. The counter reaches
            // 481 seconds, passes 480, and blinking starts once.
            var timeToBlink = _configTimeSpan - TimeSpan.FromMinutes(2);
            var hasStartedBlinking = false;

            // When called from StartRecording, HasExistingRecord is already true, so the counter
            // starts from zero.
            if (HasExistingRecord)
            {
                _duration = 0;
            }
            else
            {
                HasExistingRecord = true;
            }


            Device.StartTimer(TimeSpan.FromMilliseconds(1000), () =>
            {
                if (!IsRecording)
                {
                    return false;
                }

                _duration++;
                RecordTime = TimeSpan.FromSeconds(_duration).ToString(@"mm\:ss");

                // Before the threshold, or after blinking has started, a tick only updates the
                // time. The hasStartedBlinking flag keeps a second blinking timer from being
                // started.
                if (TimeSpan.FromSeconds(_duration) <= timeToBlink || hasStartedBlinking)
                {
                    return true;
                }

                StartBlinking();
                hasStartedBlinking = true;

                return true;
            });
        }

        /// <summary>
        /// Toggles the time colour every 500 ms, which makes one full blink per second. The colour
        /// returns to the default when recording stops.
        /// </summary>
        private void StartBlinking()
        {
            var blinkit = false;
            var secondes = 0;
            Device.StartTimer(TimeSpan.FromMilliseconds(500), () =>
            {
                if (IsRecording)
                {
                    // From the configured maximum onward, the blink alternates white and red. For
                    // example, with 10 minutes this starts at 600 seconds.
                    if (TimeSpan.FromSeconds(_duration) >= _configTimeSpan)
                    {
                        blinkit = !blinkit;
                        RecordTimeColor = blinkit ? Color.White : Color.Red;
                        return true;
                    }

                    // Before the maximum, the blink alternates white and the default colour.
                    blinkit = !blinkit;
                    if (blinkit)
                    {
                        RecordTimeColor = Color.White;
                    }
                    else
                    {
                        secondes++;
                        RecordTimeColor = Color.FromHex("#62a4ed");
                    }

                    return true;
                }

                RecordTimeColor = Color.FromHex("#62a4ed");
                return false;
            });
        }

        /// <summary>
        /// Leaves the test step only after the test start was tapped and a test was recorded.
        /// Anything running is stopped before the sections are swapped.
        /// </summary>
        private void SwitchToRealRecord()
        {
            InactivityCheckService.RaiseActivity();
            if (TestRecord_Opacity != 1)
            {
                return;
            }

            if (!AlreadyRecordedTest)
            {
                return;
            }

            StopTheRecordingAndPlayerIfNeeded();
            IsTestRecordVisible = false;
            IsRecordVisible = true;
        }

        /// <summary>
        /// Stores the recorder's bytes, their hash, the length shown on screen and the recording
        /// start time in the record, then saves it through both save methods.
        /// </summary>
        private async Task SaveAudio()
        {
            var oral = _audio.GetByteArrayFromMp3();


            // The length is parsed back from the mm:ss label. For example, "07:42" becomes 7
            // minutes and 42 seconds.
            _assoc.TimeOfOral = TimeSpan.ParseExact(RecordTime, @"mm\:ss", System.Globalization.CultureInfo.InvariantCulture);
            _assoc.DateOfOral = DateEnregistrement;
            _assoc.Oral = oral;
            _assoc.OralHash = HashHelper.GetFichierHash(oral);
            await App.Database.SaveAssoc_Candidate_EpreuveTransfertAsync(_assoc);
            await App.Database.SaveAssoc_Candidate_EpreuveAsync(_assoc);
        }

        /// <summary>
        /// A task's evaluation counts as done as soon as its picker holds any level, including key
        /// 0.
        /// </summary>
        private bool CheckEvalT3()
        {
            return SelectedItemPicker3 != null;
        }

        private bool CheckEvalT2()
        {
            return SelectedItemPicker2 != null;
        }

        private bool CheckEvalT1()
        {
            return SelectedItemPicker1 != null;
        }

        /// <summary>
        /// True when at least one box is checked. The setters keep it to at most one.
        /// </summary>
        private bool CheckSubjectT3()
        {
            return SubjectT3CheckBox1Selected || SubjectT3CheckBox2Selected || SubjectT3CheckBox3Selected || SubjectT3CheckBox4Selected || SubjectT3CheckBox5Selected;
        }

        private bool CheckSubjectT2()
        {
            return SubjectT2CheckBox1Selected || SubjectT2CheckBox2Selected || SubjectT2CheckBox3Selected || SubjectT2CheckBox4Selected || SubjectT2CheckBox5Selected;
        }

        private bool CheckSubjectT1()
        {
            return SubjectT1CheckBox1Selected || SubjectT1CheckBox2Selected || SubjectT1CheckBox3Selected || SubjectT1CheckBox4Selected || SubjectT1CheckBox5Selected;
        }

        /// <summary>
        /// The signature is checked first, so a pending signature shows its toast even while
        /// recording. Each refusal shows one short toast.
        /// </summary>
        private bool CheckNeedEmargementOrIsRecording()
        {
            if (BesoinSignature)
            {
                DependencyService.Get<IToast>().ShortAlert(Resources.Resources.SignatureNeededBeforeAudio);
                return false;
            }
            if (IsRecording)
            {
                DependencyService.Get<IToast>().ShortAlert(Resources.Resources.AudioNeededBeforeSubject);
                return false;
            }

            return true;
        }

        /// <summary>
        /// After confirmation, stops audio, saves it, copies the levels and subjects into the
        /// record, and returns early if any is missing. Otherwise it marks the test ended, stores a
        /// Transfert, attempts a send when online, and leaves the page.
        /// </summary>
        private async Task FinishEvaluation()
        {
            InactivityCheckService.RaiseActivity();
            var answer = await Application.Current.MainPage.DisplayAlert(string.Empty, Resources.Resources.ConfirmationFinEpreuve, Resources.Resources.Yes, Resources.Resources.No);
            if (!answer)
            {
                return;
            }

            // Stops the recorder first so GetByteArrayFromMp3 in SaveAudio reads a finished
            // recording.
            StopTheRecordingAndPlayerIfNeeded();
            EpreuveEnded = true;

            // The audio is saved even if the checks below then abort the finish.
            await SaveAudio();

            _assoc.NiveauTache1 = GetEvalT1();
            _assoc.NiveauTache2 = GetEvalT2();
            _assoc.NiveauTache3 = GetEvalT3();
            _assoc.SujetTache2 = GetSubjectT2();
            _assoc.SujetTache3 = GetSubjectT3();

            // Any missing level or subject undoes EpreuveEnded and refreshes ReadyToEnd, so the
            // page stays open for correction.
            if (!_assoc.NiveauTache1.HasValue || !_assoc.NiveauTache2.HasValue || !_assoc.NiveauTache3.HasValue || !_assoc.SujetTache2.HasValue || !_assoc.SujetTache3.HasValue)
            {
                OnPropertyChanged(nameof(ReadyToEnd));
                EpreuveEnded = false;
                return;
            }
            // Saves the collected levels and subjects before the Transfert is built.
            await App.Database.SaveAssoc_Candidate_EpreuveTransfertAsync(_assoc);
            await App.Database.SaveAssoc_Candidate_EpreuveAsync(_assoc);

            // A candidate photo without a hash gets one computed here, so the Transfert carries
            // both.
            if (TheCandidate.PhotoFichier != null && TheCandidate.PhotoFichierHash == null)
            {
                TheCandidate.PhotoFichierHash = HashHelper.GetFichierHash(TheCandidate.PhotoFichier);
            }

            // Copies the candidate's identity data together with the record's signature, audio,
            // levels and subjects into one Transfert for sending.
            var transfertToSave = new Transfert
            {
                IdCandidate = TheCandidate.Id,
                KeyEpreuve = TheEpreuve.Key,
                Identifiant = App.CurrentUser.Identifiant,

                CodeCandidat = TheCandidate.CodeCandidat,
                CodeEpreuve = TheEpreuve.CodeEpreuve,
                DateNaissance = TheCandidate.DateNaissance,
                Emargement = _assoc.Emargement,
                EmargementHash = _assoc.EmargementHash,
                EtatCivilMisAJour = TheCandidate.EtatCivilMisAJour,
                IdLangue = TheCandidate.IdLangue,
                IdNationalite = TheCandidate.IdNationalite,
                IdPaysNaissance = TheCandidate.IdPaysNaissance,
                IdSexe = TheCandidate.IdSexe,
                Mail = TheCandidate.Mail,
                NiveauTache1 = _assoc.NiveauTache1,
                NiveauTache2 = _assoc.NiveauTache2,
                NiveauTache3 = _assoc.NiveauTache3,
                Nom = TheCandidate.Nom,
                Prenom = TheCandidate.Prenom,
                NumeroIdentite = TheCandidate.NumeroIdentite,
                Oral = _assoc.Oral,
                OralHash = _assoc.OralHash,
                PhotoFichier = TheCandidate.PhotoFichier,
                PhotoFichierHash = TheCandidate.PhotoFichierHash,
                SujetTache2 = _assoc.SujetTache2,
                SujetTache3 = _assoc.SujetTache3,
            };
            // The ended flag is saved only after all the values above, so an interrupted finish
            // does not leave the record marked as ended.
            _assoc.EpreuveEnded = true;
            await App.Database.SaveAssoc_Candidate_EpreuveTransfertAsync(_assoc);
            await App.Database.SaveAssoc_Candidate_EpreuveAsync(_assoc);

            // The Transfert is stored locally in every case, whether or not the send below runs.
            await App.Database.AddTransfertAsync(transfertToSave);

            // A send is attempted only when App reports a network connection and IsWsOn is true.
            if (App.IsConnectedToNetwork && App.IsWsOn)
            {
                try
                {
                    // Task.Run starts the send without awaiting it, so the page can leave at once.
                    // The surrounding catch only covers starting the task.
                    async Task bcm() => await QuatavioDataService.Instance.SendTransfertAsync(transfertToSave, true);
                    _ = Task.Run(bcm);
                }
                catch (Exception ex)
                {
                    Logger.Log(null, ex, null);
                }
            }
            // Leaves the page, which triggers OnDisappearing and its unsubscribe.
            await App.NavPage.PopAsync();
        }

        /// <summary>
        /// Returns the number of the checked task-3 box, from 1 to 5, or null when none is checked.
        /// For example, box 3 returns 3, which is stored in SujetTache3.
        /// </summary>
        private int? GetSubjectT3()
        {
            if (SubjectT3CheckBox1Selected) { return 1; }
            if (SubjectT3CheckBox2Selected) { return 2; }
            if (SubjectT3CheckBox3Selected) { return 3; }
            if (SubjectT3CheckBox4Selected) { return 4; }
            if (SubjectT3CheckBox5Selected) { return 5; }
            return null;
        }

        /// <summary>
        /// Same mapping for task 2, whose result is stored in SujetTache2.
        /// </summary>
        private int? GetSubjectT2()
        {
            if (SubjectT2CheckBox1Selected) { return 1; }
            if (SubjectT2CheckBox2Selected) { return 2; }
            if (SubjectT2CheckBox3Selected) { return 3; }
            if (SubjectT2CheckBox4Selected) { return 4; }
            if (SubjectT2CheckBox5Selected) { return 5; }
            return null;
        }

        /// <summary>
        /// Returns the chosen level's Key from 0 to 6, or null. For example, choosing "B1" returns
        /// 3.
        /// </summary>
        private int? GetEvalT3()
        {
            if (SelectedItemPicker3 != null)
            {
                return SelectedItemPicker3.Value.Key;
            }
            return null;
        }

        private int? GetEvalT2()
        {
            if (SelectedItemPicker2 != null)
            {
                return SelectedItemPicker2.Value.Key;
            }
            return null;
        }

        private int? GetEvalT1()
        {
            if (SelectedItemPicker1 != null)
            {
                return SelectedItemPicker1.Value.Key;
            }
            return null;
        }

        /// <summary>
        /// These tooltip handlers are async void, so their dialog awaits are not observed by the
        /// command.
        /// </summary>
        private async void ShowOralToolTip()
        {
            await Application.Current.MainPage.DisplayAlert(Resources.Resources.StopwatchAlerts,
                Resources.Resources.StopwatchAlertsMessage, Resources.Resources.OK);
        }

        private async void ShowTestOralToolTip()
        {
            await Application.Current.MainPage.DisplayAlert(Resources.Resources.OralTest_ToUpper,
                Resources.Resources.RecordWontBeSave, Resources.Resources.OK);
        }

        private async void ShowEvalToolTip()
        {
            await Application.Current.MainPage.DisplayAlert("", Resources.Resources.EvaluationExplained, Resources.Resources.OK);
        }

        /// <summary>
        /// Checks a task-1 level choice once `_assoc` is loaded. A record must exist and no
        /// recording may be running, or the choice is undone with a toast. Before loading, any
        /// value is accepted.
        /// </summary>
        private void SelectedItemPicker1_Changed()
        {
            if (_assoc == null)
            {
                // Do nothing
            }
            else if (!HasExistingRecord || IsRecording)
            {
                DependencyService.Get<IToast>().ShortAlert(Resources.Resources.AudioNeededBeforeEvalT1);
                SelectedItemPicker1 = null;
            }
        }

        /// <summary>
        /// Only non-null choices are checked, so undoing a choice by setting null does not trigger
        /// another toast. The task-2 level needs a finished record and a task-2 subject.
        /// </summary>
        private void SelectedItemPicker2_Changed()
        {
            if (SelectedItemPicker2 != null)
            {
                if (IsRecording || !HasExistingRecord)
                {
                    DependencyService.Get<IToast>().ShortAlert(Resources.Resources.AudioNeededBeforeEvalT1);
                    SelectedItemPicker2 = null;
                }
                else if (GetSubjectT2() == null)
                {
                    // Reached only when audio conditions pass, so the user sees one reason at a
                    // time.
                    DependencyService.Get<IToast>().ShortAlert(Resources.Resources.MustSelectSubjectFirst);
                    SelectedItemPicker2 = null;
                }
            }

        }

        /// <summary>
        /// Same checks as task 2, against the task-3 subject boxes.
        /// </summary>
        private void SelectedItemPicker3_Changed()
        {
            if (SelectedItemPicker3 != null)
            {
                if (IsRecording || !HasExistingRecord)
                {
                    DependencyService.Get<IToast>().ShortAlert(Resources.Resources.AudioNeededBeforeEvalT1);
                    SelectedItemPicker3 = null;
                }
                else if (GetSubjectT3() == null)
                {
                    DependencyService.Get<IToast>().ShortAlert(Resources.Resources.MustSelectSubjectFirst);
                    SelectedItemPicker3 = null;
                }
            }
        }
    }
}
