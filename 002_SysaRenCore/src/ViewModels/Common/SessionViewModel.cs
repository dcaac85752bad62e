/*
 * Backs the sessions list screen. It loads Epreuve rows from App.Database, keeps those linked to
 * the current user, collapses duplicates and exposes the result through SessionsSource, whose
 * setter also rebuilds the session count label. Menu commands and column-header commands reorder
 * or filter that list in place. Header sorting shares ArrowUpDown and six IsVisibleArrow flags to
 * remember which column was sorted last and in which direction. Search swaps the page's
 * ControlTemplate and filters a load-time snapshot by ResearchText. InitializeAsync subscribes to
 * ResetResearch messages and OnDisappearing removes them, so the two should be called in pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Rg.Plugins.Popup.Services;
using SysaRen.Core.Helpers;
using SysaRen.Core.Models;
using SysaRen.Core.Resources;
using SysaRen.Core.ViewModels.Core;
using SysaRen.Core.Views;
using SysaRen.Core.Views.Common;
using SysaRen.Core.Views.Popup;
using Xamarin.Forms;

namespace SysaRen.Core.ViewModels.Common
{
    /// <summary>
    /// Relies on BaseViewModel for SetProperty, OnPropertyChanged, IsBusy, Title and the base
    /// InitializeAsync used below.
    /// </summary>
    public class SessionViewModel : BaseViewModel
    {
        #region Commands

        #region Settings

        /// <summary>
        /// Both popups are fetched once in the constructor and reused; only the one matching
        /// App.IsTablet is ever pushed or removed.
        /// </summary>
        readonly OrderSessionsByPopup _orderByPopup;
        readonly OrderSessionsByPopupT _orderByPopupT;

        /// <summary>
        /// A new ActivityCommand is built on every read of the property; the commands hold no state
        /// of their own, so this has no visible effect.
        /// </summary>
        public ICommand Settings => new ActivityCommand(async () => await OpenSettings());

        private async Task OpenSettings()
        {
            if (!App.IsTablet)
                await PopupNavigation.Instance.PushAsync(_orderByPopup, true);
            else
                await PopupNavigation.Instance.PushAsync(_orderByPopupT, true);
        }

        /// <summary>
        /// Called after every menu choice. It removes the device's popup without awaiting, then, if
        /// the stack count has not dropped, clears every popup with PopAllAsync. With an empty
        /// stack it does nothing.
        /// </summary>
        private void CloseSettings()
        {
            var num = PopupNavigation.Instance.PopupStack.Count;

            if (num > 0)
            {
                if (!App.IsTablet)
                {
                    PopupNavigation.Instance.RemovePageAsync(_orderByPopup);
                }
                else
                {
                    PopupNavigation.Instance.RemovePageAsync(_orderByPopupT);
                }

                if (PopupNavigation.Instance.PopupStack.Count == num)
                {
                    PopupNavigation.Instance.PopAllAsync();
                }
            }
        }

        #endregion

        #region SessionClickedCommand

        Epreuve _sessionSelected;
        public Epreuve SessionSelected
        {
            get => _sessionSelected;
            set => SetProperty(ref _sessionSelected, value, nameof(SessionSelected));
        }

        public ICommand OrderByDate => new ActivityCommand(OrderListByDate);

        /// <summary>
        /// Only an Epreuve parameter does anything; any other value is ignored.
        /// App.IsComingFromSession is set before navigation, and the CandidatesViewModel from
        /// DependencyService gets the chosen epreuve with the flag true before the phone or tablet
        /// page is pushed.
        /// </summary>
        public ICommand SessionClickedCommand => new ActivityCommand(async (session) =>
                                                 {
                                                     if (session is Epreuve epreuve)
                                                     {
                                                         App.IsComingFromSession = true;

                                                         var vm = DependencyService.Get<CandidatesViewModel>();
                                                         vm.SetEpreuveAndFilterMissingSigningVisibility(epreuve, true);

                                                         if (App.IsTablet)
                                                             await App.NavPage.PushAsync(new CandidatesPageT(vm));
                                                         else
                                                         {
                                                             await App.NavPage.PushAsync(new CandidatesPage(vm));
                                                         }
                                                     }
                                                 });

        #endregion

        #region OrderListByDate

        /// <summary>
        /// Sorts ascending by DateDebutSession and sets the two ordering flags so that exactly one
        /// is true. InitializeSessionsList also calls this, so every reload ends in date order and
        /// tries to close the settings popup.
        /// </summary>
        void OrderListByDate()
        {
            SessionsSource = SessionsSource.OrderBy(q => q.DateDebutSession).ToList();
            OrderedByDate = true;
            OrderedByLabel = false;
            CloseSettings();
        }

        /// <summary>
        /// Starts true because every load is sorted by date.
        /// </summary>
        bool _orderedByDate = true;
        public bool OrderedByDate
        {
            get => _orderedByDate;
            set { _orderedByDate = value; OnPropertyChanged(nameof(OrderedByDate)); }
        }

        #endregion

        #region OrderListByLabel

        public ICommand OrderByLabel => new ActivityCommand(OrderListByLabel);

        void OrderListByLabel()
        {
            SessionsSource = SessionsSource.OrderBy(q => q.CodeSession).ToList();
            OrderedByLabel = true;
            OrderedByDate = false;
            CloseSettings();
        }

        bool _orderedByLabel;
        public bool OrderedByLabel
        {
            get => _orderedByLabel;
            set { _orderedByLabel = value; OnPropertyChanged(nameof(OrderedByLabel)); }
        }

        #endregion

        #region Filter

        /// <summary>
        /// Holds an image file name; the sort methods compare it with the two literal names to
        /// decide the next direction.
        /// </summary>
        string _arrowUpDown;
        public string ArrowUpDown
        {
            get => _arrowUpDown;
            set => SetProperty(ref _arrowUpDown, value, nameof(ArrowUpDown));
        }

        /// <summary>
        /// After SetColunmVisibility at most one of the six flags is true; it marks the column
        /// whose arrow is shown and that was sorted last.
        /// </summary>
        bool _isVisibleArrowSession;
        public bool IsVisibleArrowSession
        {
            get => _isVisibleArrowSession;
            set => SetProperty(ref _isVisibleArrowSession, value, nameof(IsVisibleArrowSession));
        }

        bool _isVisibleArrowType;
        public bool IsVisibleArrowType
        {
            get => _isVisibleArrowType;
            set => SetProperty(ref _isVisibleArrowType, value, nameof(IsVisibleArrowType));
        }

        bool _isVisibleArrowTest;
        public bool IsVisibleArrowTest
        {
            get => _isVisibleArrowTest;
            set => SetProperty(ref _isVisibleArrowTest, value, nameof(IsVisibleArrowTest));
        }

        bool _isVisibleArrowStatus;
        public bool IsVisibleArrowStatus
        {
            get => _isVisibleArrowStatus;
            set => SetProperty(ref _isVisibleArrowStatus, value, nameof(IsVisibleArrowStatus));
        }

        bool _isVisibleArrowBeginingDate;
        public bool IsVisibleArrowBeginingDate
        {
            get => _isVisibleArrowBeginingDate;
            set => SetProperty(ref _isVisibleArrowBeginingDate, value, nameof(IsVisibleArrowBeginingDate));
        }

        bool _isVisibleArrowEndDate;
        public bool IsVisibleArrowEndDate
        {
            get => _isVisibleArrowEndDate;
            set => SetProperty(ref _isVisibleArrowEndDate, value, nameof(IsVisibleArrowEndDate));
        }

        public ICommand FilterCommand => new ActivityCommand(arg => Filter_Sessions(arg));

        /// <summary>
        /// Dispatches on the column key; a non-string or unknown argument matches no case and
        /// leaves the list unchanged.
        /// </summary>
        void Filter_Sessions(object arg)
        {
            switch (arg as string)
            {
                case "Filter_Session":
                    Filter_Sessions_By_Session();
                    break;
                case "Filter_Type":
                    Filter_Sessions_By_Type();
                    break;
                case "Filter_Test":
                    Filter_Sessions_By_Test();
                    break;
                case "Filter_Status":
                    Filter_Sessions_By_Status();
                    break;
                case "Filter_BeginingDate":
                    Filter_Sessions_By_BeginingDate();
                    break;
                case "Filter_EndDate":
                    Filter_Sessions_By_EndDate();
                    break;
            }
        }

        /// <summary>
        /// First click on a column whose arrow is hidden sorts ascending, shows the up arrow and
        /// makes this the only visible arrow. On later clicks, an up arrow leads to a descending
        /// sort and then flips to down; a down arrow leads to ascending and flips back to up. So
        /// up, down, up follows ascending, descending, ascending, and the arrow always shows the
        /// current order. The five methods below follow the same pattern.
        /// </summary>
        void Filter_Sessions_By_Session()
        {
            if (IsVisibleArrowSession)
            {
                SessionsSource = ArrowUpDown == "arrow_downward_icon.png" ? SessionsSource.OrderBy(x => x.CodeSession).ToList() : SessionsSource.OrderByDescending(x => x.CodeSession).ToList();
                InverseArowImageSource();
            }
            else
            {
                SessionsSource = SessionsSource.OrderBy(x => x.CodeSession).ToList();
                ArrowUpDown = "arrow_upward_icon.png";
                SetColunmVisibility("Filter_Session");
            }
        }

        /// <summary>
        /// TypeSession is a string, so the order is ordinal-culture alphabetical, not by any type
        /// ranking.
        /// </summary>
        void Filter_Sessions_By_Type()
        {
            if (IsVisibleArrowType)
            {
                SessionsSource = ArrowUpDown == "arrow_downward_icon.png" ? SessionsSource.OrderBy(x => x.TypeSession).ToList() : SessionsSource.OrderByDescending(x => x.TypeSession).ToList();
                InverseArowImageSource();
            }
            else
            {
                SessionsSource = SessionsSource.OrderBy(x => x.TypeSession).ToList();
                ArrowUpDown = "arrow_upward_icon.png";
                SetColunmVisibility("Filter_Type");
            }
        }

        void Filter_Sessions_By_Test()
        {
            if (IsVisibleArrowTest)
            {
                SessionsSource = ArrowUpDown == "arrow_downward_icon.png" ? SessionsSource.OrderBy(x => x.CodeEpreuve).ToList() : SessionsSource.OrderByDescending(x => x.CodeEpreuve).ToList();
                InverseArowImageSource();
            }
            else
            {
                SessionsSource = SessionsSource.OrderBy(x => x.CodeEpreuve).ToList();
                ArrowUpDown = "arrow_upward_icon.png";
                SetColunmVisibility("Filter_Test");
            }
        }

        /// <summary>
        /// StatutSession is compared as text, so statuses sort alphabetically.
        /// </summary>
        void Filter_Sessions_By_Status()
        {
            if (IsVisibleArrowStatus)
            {
                SessionsSource = ArrowUpDown == "arrow_downward_icon.png" ? SessionsSource.OrderBy(x => x.StatutSession).ToList() : SessionsSource.OrderByDescending(x => x.StatutSession).ToList();
                InverseArowImageSource();
            }
            else
            {
                SessionsSource = SessionsSource.OrderBy(x => x.StatutSession).ToList();
                ArrowUpDown = "arrow_upward_icon.png";
                SetColunmVisibility("Filter_Status");
            }
        }

        /// <summary>
        /// InitializeAsync shows this column's arrow pointing up, matching the ascending date order
        /// of a fresh load, so the first click here after loading sorts descending.
        /// </summary>
        void Filter_Sessions_By_BeginingDate()
        {
            if (IsVisibleArrowBeginingDate)
            {
                SessionsSource = ArrowUpDown == "arrow_downward_icon.png" ? SessionsSource.OrderBy(x => x.DateDebutSession).ToList() : SessionsSource.OrderByDescending(x => x.DateDebutSession).ToList();
                InverseArowImageSource();
            }
            else
            {
                SessionsSource = SessionsSource.OrderBy(x => x.DateDebutSession).ToList();
                ArrowUpDown = "arrow_upward_icon.png";
                SetColunmVisibility("Filter_BeginingDate");
            }
        }

        void Filter_Sessions_By_EndDate()
        {
            if (IsVisibleArrowEndDate)
            {
                SessionsSource = ArrowUpDown == "arrow_downward_icon.png" ? SessionsSource.OrderBy(x => x.DateFinSession).ToList() : SessionsSource.OrderByDescending(x => x.DateFinSession).ToList();
                InverseArowImageSource();
            }
            else
            {
                SessionsSource = SessionsSource.OrderBy(x => x.DateFinSession).ToList();
                ArrowUpDown = "arrow_upward_icon.png";
                SetColunmVisibility("Filter_EndDate");
            }
        }

        /// <summary>
        /// Any value other than the upward name, including null, becomes the upward name.
        /// </summary>
        void InverseArowImageSource()
        {
            ArrowUpDown = ArrowUpDown == "arrow_upward_icon.png" ? "arrow_downward_icon.png" : "arrow_upward_icon.png";
        }

        /// <summary>
        /// Clears all six flags first so that only the named column keeps its arrow; an unknown key
        /// leaves every arrow hidden.
        /// </summary>
        void SetColunmVisibility(string arg)
        {
            IsVisibleArrowSession = false;
            IsVisibleArrowType = false;
            IsVisibleArrowTest = false;
            IsVisibleArrowStatus = false;
            IsVisibleArrowBeginingDate = false;
            IsVisibleArrowEndDate = false;

            switch (arg)
            {
                case "Filter_Session":
                    IsVisibleArrowSession = true;
                    break;
                case "Filter_Type":
                    IsVisibleArrowType = true;
                    break;
                case "Filter_Test":
                    IsVisibleArrowTest = true;
                    break;
                case "Filter_Status":
                    IsVisibleArrowStatus = true;
                    break;
                case "Filter_BeginingDate":
                    IsVisibleArrowBeginingDate = true;
                    break;
                case "Filter_EndDate":
                    IsVisibleArrowEndDate = true;
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region ShowAllSessions

        public ICommand ShowAllSessions => new ActivityCommand(async () => await ReinitializeList());

        /// <summary>
        /// Reloads from the database, which also reapplies date order and calls CloseSettings
        /// through OrderListByDate; the second CloseSettings here then finds nothing left to
        /// remove.
        /// </summary>
        async Task ReinitializeList()
        {
            await InitializeSessionsList();
            AllSessionsShowing = true;
            NotOverSessionsShowing = false;
            CloseSettings();
        }

        bool _allSessionsShowing = true;
        public bool AllSessionsShowing
        {
            get => _allSessionsShowing;
            set { _allSessionsShowing = value; OnPropertyChanged(nameof(AllSessionsShowing)); }
        }

        #endregion

        #region ShowNotOverSessions

        public ICommand ShowNotOverSessions => new ActivityCommand(FilterByStatut);

        /// <summary>
        /// Filters the list currently shown, not the database, so it stacks on any search or
        /// earlier filter and is undone only by a reload. The match is an exact, case-sensitive
        /// comparison with that one status text, and FindAll keeps the current sort order.
        /// </summary>
        void FilterByStatut()
        {
            SessionsSource = SessionsSource.FindAll(c => c.StatutSession != "Terminée");
            NotOverSessionsShowing = true;
            AllSessionsShowing = false;
            CloseSettings();
        }

        bool _notOverSessionsShowing;
        public bool NotOverSessionsShowing
        {
            get => _notOverSessionsShowing;
            set { _notOverSessionsShowing = value; OnPropertyChanged(nameof(NotOverSessionsShowing)); }
        }

        #endregion

        #region Search

        public ICommand Search => new ActivityCommand(SearchSession);

        /// <summary>
        /// Switches the current page to the search template from application resources; if the
        /// current page is not the sessions page for this device type, nothing changes.
        /// </summary>
        static void SearchSession()
        {

            if (App.IsTablet is false)
            {
                if (App.NavPage.CurrentPage is SessionsPage page)
                    page.ControlTemplate = Application.Current.Resources["ResearchTemplate"] as ControlTemplate;
            }
            else
            {
                if (App.NavPage.CurrentPage is SessionsPageT page)
                    page.ControlTemplate = Application.Current.Resources["ResearchTemplateT"] as ControlTemplate;
            }
        }

        string _researchText = "";
        public string ResearchText
        {
            get => _researchText;
            // A non-empty value filters the load-time snapshot, not the current list, so removing
            // characters widens the results again. An empty or null value starts
            // InitializeSessionsList without awaiting it, reloading the full list in the
            // background.
            set
            {
                _researchText = value;
                if (!string.IsNullOrEmpty(value))
                {
                    // Case-insensitive substring match on CodeSession, TypeSession or CodeEpreuve;
                    // for example "ab" matches a TypeSession of "Lab" because "LAB" contains "AB".
                    // Results keep the snapshot's date order, not any column sort applied since.
                    SessionsSource = _fullListForResearch.Where(c => !string.IsNullOrEmpty(App.CurrentUser.Identifiant) && c.IdUsers.Contains(App.CurrentUser.Identifiant) && (c.CodeSession.ToString().ToUpper().Contains(value.ToUpper()) || c.TypeSession.ToUpper().Contains(value.ToUpper()) || c.CodeEpreuve.ToUpper().Contains(value.ToUpper()))).ToList();
                }
                else
                    InitializeSessionsList();
            }
        }

        #endregion

        #region BackPressed

        public ICommand BackPressed => new ActivityCommand(QuitSearch);

        /// <summary>
        /// Restores the listing template, then clears ResearchText, which triggers a reload, and
        /// finally sends the HideKeyboard message.
        /// </summary>
        public void QuitSearch()
        {
            if (App.IsTablet is false)
            {
                if (App.NavPage.CurrentPage is SessionsPage page)
                    page.ControlTemplate = Application.Current.Resources["ListingTemplate"] as ControlTemplate;
            }
            else
            {
                if (App.NavPage.CurrentPage is SessionsPageT page)
                    page.ControlTemplate = Application.Current.Resources["ListingTemplateT"] as ControlTemplate;
            }

            ResearchText = "";

            MessagingCenter.Send("MyApp", "HideKeyboard");
        }

        #endregion

        #endregion

        #region Bindings

        /// <summary>
        /// Shows the loading text until SessionsSource is first assigned.
        /// </summary>
        string _numberOfSessions = Resources.Resources.LoadingInProgress;
        public string NumberOfSessions
        {
            get => _numberOfSessions;
            set
            {
                _numberOfSessions = value;
                OnPropertyChanged(nameof(NumberOfSessions));
            }
        }

        /// <summary>
        /// Snapshot taken after each load and date sort. Later sorts and filters build new lists,
        /// so this one keeps the full, user-filtered, date-ordered set for search.
        /// </summary>
        List<Epreuve> _fullListForResearch = new List<Epreuve> { };

        List<Epreuve> _sessionsSource = new List<Epreuve> { };
        public List<Epreuve> SessionsSource
        {
            get => _sessionsSource;
            set
            {
                _sessionsSource = value;
                OnPropertyChanged(nameof(SessionsSource));

                // Counts distinct CodeSession values, not rows. For example, rows with codes A, A
                // and B form 2 groups and give "2 sessions"; one group gives "1 session"; an empty
                // list gives "0 sessions". The suffix is fixed text, not a resource.
                if(_sessionsSource.GroupBy(x => x.CodeSession).ToList().Count > 1 || _sessionsSource.GroupBy(x => x.CodeSession).ToList().Count == 0)
                {
                    NumberOfSessions = _sessionsSource.GroupBy(x => x.CodeSession).ToList().Count.ToString() + " sessions";
                }
                else if(_sessionsSource.GroupBy(x => x.CodeSession).ToList().Count == 1)
                {
                    NumberOfSessions = _sessionsSource.GroupBy(x => x.CodeSession).ToList().Count.ToString() + " session";
                }               
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Setting both popups' binding context to this instance makes their menu commands run
        /// against this view model.
        /// </summary>
        public SessionViewModel()
        {
            _orderByPopup = OrderSessionsByPopup.Instance();
            _orderByPopup.ChangeBindingContext(this);

            _orderByPopupT = OrderSessionsByPopupT.Instance();
            _orderByPopupT.ChangeBindingContext(this);
        }

        /// <summary>
        /// Subscribes first, then resets the header arrows to ascending begin-date, which matches
        /// the order InitializeSessionsList produces, and finally loads.
        /// </summary>
        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            Title = ResxHelper.GetString("Sessions_ToUpper");

            Subscribes();

            ArrowUpDown = "arrow_upward_icon.png";

            IsVisibleArrowSession = false;
            IsVisibleArrowType = false;
            IsVisibleArrowTest = false;
            IsVisibleArrowStatus = false;
            IsVisibleArrowBeginingDate = true;
            IsVisibleArrowEndDate = false;

            await InitializeSessionsList();
        }

        /// <summary>
        /// Each SessionsSource assignment below raises change notification and recomputes the count
        /// label, so one load updates the label several times; IsBusy covers the whole sequence.
        /// </summary>
        async Task InitializeSessionsList()
        {
            IsBusy = true;

            SessionsSource = await App.Database.GetEpreuvesAsync();

            // Keeps rows whose IdUsers contains the current user's Identifiant, and none at all if
            // that Identifiant is empty. It then keeps the first row for each CodeSession and
            // CodeEpreuve pair. For example, (S1,E1), (S1,E1), (S1,E2) become two rows, and the
            // label reads "1 session".
            SessionsSource = SessionsSource.Where(c => !string.IsNullOrEmpty(App.CurrentUser.Identifiant) && c.IdUsers.Contains(App.CurrentUser.Identifiant)).GroupBy(e => new { e.CodeSession, e.CodeEpreuve }).Select(e => e.FirstOrDefault()).ToList();

            OrderListByDate();
            
            // The snapshot is taken after the date sort, so search results start in date order.
            _fullListForResearch = SessionsSource;
            if (!string.IsNullOrEmpty(ResearchText))
            {
                // Reapplies any active search. The user check from the setter is left out because
                // the snapshot already holds only the current user's rows.
                SessionsSource = _fullListForResearch.Where(c => c.CodeSession.ToString().ToUpper().Contains(ResearchText.ToUpper()) || c.TypeSession.ToUpper().Contains(ResearchText.ToUpper()) || c.CodeEpreuve.ToUpper().Contains(ResearchText.ToUpper())).ToList();
            }

            IsBusy = false;
        }

        #region Subscribed

        /// <summary>
        /// Either main page, phone or tablet, can send ResetResearch; clearing ResearchText then
        /// reloads the full list.
        /// </summary>
        void Subscribes()
        {
            MessagingCenter.Subscribe<MainPage>(this, "ResetResearch", (sender) =>
            {
                ResearchText = "";
            });
            MessagingCenter.Subscribe<MainPageT>(this, "ResetResearch", (sender) => ResearchText = "");
        }

        void Unsubscribes()
        {
            MessagingCenter.Unsubscribe<MainPage>(this, "ResetResearch");
            MessagingCenter.Unsubscribe<MainPageT>(this, "ResetResearch");
        }

        /// <summary>
        /// Removes the subscriptions added by InitializeAsync; the next InitializeAsync adds them
        /// again.
        /// </summary>
        public void OnDisappearing()
        {
            Unsubscribes();
        }

        #endregion

        #endregion
    }
}
