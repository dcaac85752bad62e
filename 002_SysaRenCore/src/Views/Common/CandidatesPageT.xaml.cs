/*
 * Builds the candidate list page. The constructor takes or resolves a CandidatesViewModel, makes
 * it the binding context, resets the shared popup helper state and gives the list a row template
 * built in code by the nested CandidateCellTemplate. Appearing subscribes to the app-wide refresh
 * event and lets the view model load, and disappearing unsubscribes and notifies it. Each refresh
 * reloads the XAML, rebuilds the row template and recomputes the count and title. Rows bind to
 * item properties for photo, names, title, birth date and status icons, and their taps call view
 * model commands with the row item as parameter.
 */
using FFImageLoading.Forms;
using SysaRen.Core.Controls;
using SysaRen.Core.Converters;
using SysaRen.Core.Helpers;
using SysaRen.Core.ViewModels.Common;
using System;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;

namespace SysaRen.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CandidatesPageT : ContentPage
    {
        #region Private member
        /// <summary>
        /// Set once in the constructor and then used by the lifecycle overrides and the refresh
        /// handler.
        /// </summary>
        private readonly CandidatesViewModel _myViewModel;
        #endregion

        #region Constructor
        public CandidatesPageT(CandidatesViewModel candidatesViewModel = null)
        {
            InitializeComponent();
            // DataTemplate takes the factory method, so the list calls LoadDataTemplate once per
            // cell it creates and each row gets its own controls. This must follow
            // InitializeComponent, which creates CandidatesList.
            CandidatesList.ItemTemplate = new DataTemplate(new CandidateCellTemplate(this).LoadDataTemplate);
            // An injected view model is used as given. Only a resolved one goes through the reset
            // below, so a caller's own setup of its view model is left untouched.
            _myViewModel = candidatesViewModel ?? DependencyService.Get<CandidatesViewModel>();
            if (candidatesViewModel == null)
            {
                _myViewModel.SetEpreuveAndFilterMissingSigningVisibility(null, false);
            }
            BindingContext = _myViewModel;
            // This static popup state is cleared on every construction, so a flag, candidate or
            // epreuve left by an earlier page does not reach this one.
            CandidatesPopupHelper.DisplayPopupAngain = false;
            CandidatesPopupHelper.Temporary_Candidat = null;
            CandidatesPopupHelper.Temporary_Epreuve = null;
            // Hides the bar only when the page is hosted in a NavigationPage.
            NavigationPage.SetHasNavigationBar(this, false);
        }
        #endregion

        #region On Disappearing
        protected override void OnDisappearing()
        {
            // This pairs with the subscription in OnAppearing. Without it, each appearance would
            // add one more handler, and a single refresh event would run RefreshHandler several
            // times.
            App.ViewRefreshHandler -= RefreshHandler;
            _myViewModel.OnDisappearing();
            base.OnDisappearing();
        }
        #endregion

        #region On Appearing
        /// <summary>
        /// The handler is attached before the awaits, so a refresh raised during loading already
        /// reaches the page. base.OnAppearing runs only after OnAppearing and then InitializeAsync
        /// have both completed.
        /// </summary>
        protected override async void OnAppearing()
        {
            App.ViewRefreshHandler += RefreshHandler;
            await _myViewModel.OnAppearing();
            await _myViewModel.InitializeAsync();
            base.OnAppearing();
        }
        #endregion

        #region Refresh Handler
        /// <summary>
        /// Runs on App.ViewRefreshHandler and rebuilds the XAML and every row. The singular
        /// resource is used only for exactly one candidate: 1 gives "1 " plus Candidate_ToLower,
        /// while 0 or 3 give the count plus Candidates_ToLower. The title joins CodeSession,
        /// TypeSession and CodeEpreuve with dashes, then " : " and that count text.
        /// </summary>
        private void RefreshHandler(object sender, EventArgs e)
        {
            InitializeComponent();
            CandidatesList.ItemTemplate = new DataTemplate(new CandidateCellTemplate(this).LoadDataTemplate);
            _myViewModel.NumberOfCandidates = _myViewModel.CandidatesSource.Count == 1 ? _myViewModel.CandidatesSource.Count.ToString() + " " + ResxHelper.GetString("Candidate_ToLower") : _myViewModel.CandidatesSource.Count.ToString() + " " + ResxHelper.GetString("Candidates_ToLower");
            _myViewModel.Title = _myViewModel.TheEpreuve.CodeSession.ToString() + "-" + _myViewModel.TheEpreuve.TypeSession + "-" + _myViewModel.TheEpreuve.CodeEpreuve + " : " + _myViewModel.NumberOfCandidates;
        }
        #endregion

        #region OnTapped
        private void CandidatesList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
        }
        #endregion

        #region Row template
        /// <summary>
        /// Builds each list row in code. It keeps the page so that tap commands can bind against
        /// the page or its list, and so that converters can be found in the page's resources.
        /// </summary>
        private sealed class CandidateCellTemplate
        {
            private readonly CandidatesPageT page;

            internal CandidateCellTemplate(CandidatesPageT page)
            {
                this.page = page;
            }

            /// <summary>
            /// Lays out eight columns. Column 0 is a fixed 60 units for the avatar, and columns 1
            /// to 7 share the rest equally for last name, first name, title, birth date, evaluation
            /// icon, form icon and sync status.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();

                var grid = new Grid { Margin = new Thickness(0, 10) };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60) });
                for (int column = 0; column < 7; column++)
                {
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                }

                // Photo area opening the details
                var photoArea = new ContentView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // The tap area is added after the circle, initials and photo, so it sits above
                // them in the same cell and takes their touches.
                Grid.SetColumn(photoArea, 0);
                // The command path resolves against the page rather than the cell, whose binding
                // context is the row item. The row item then arrives as the command parameter.
                photoArea.GestureRecognizers.Add(CreateTap("BindingContext.GotoDetails", page));

                var circle = new Ellipse
                {
                    Stroke = new SolidColorBrush(Color.FromHex("#62a4ed")),
                    Fill = new SolidColorBrush(Color.FromHex("#62a4ed")),
                    StrokeThickness = 1,
                    WidthRequest = 40,
                    HeightRequest = 40,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                // No column is set, so the circle stays in column 0 beneath the initials. Its
                // visibility comes from PhotoFichier through ImageBoolInvertedConverter.
                circle.SetBinding(VisualElement.IsVisibleProperty, new Binding("Candidat.PhotoFichier", converter: new ImageBoolInvertedConverter()));
                grid.Children.Add(circle);

                // Initials
                var initials = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                Grid.SetColumn(initials, 0);
                // If the key is in neither resource dictionary, casting null yields null, and the
                // initials then bind with no converter.
                var firstLetterConverter = (IValueConverter)FindResource("onlyFirstLetter");
                var firstNameInitial = new Label
                {
                    TextColor = Color.White,
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                };
                firstNameInitial.SetBinding(Label.TextProperty, new Binding("Candidat.Prenom", converter: firstLetterConverter));
                initials.Children.Add(firstNameInitial);
                var lastNameInitial = new Label
                {
                    TextColor = Color.White,
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                };
                lastNameInitial.SetBinding(Label.TextProperty, new Binding("Candidat.Nom", converter: firstLetterConverter));
                initials.Children.Add(lastNameInitial);
                grid.Children.Add(initials);

                // DownsampleToViewSize decodes the image at its displayed size rather than at full
                // resolution. Because it is added after the circle and initials, the photo draws
                // above them in the same cell.
                var photo = new CachedImage
                {
                    Margin = new Thickness(10, 0),
                    DownsampleToViewSize = true
                };
                Grid.SetColumn(photo, 0);
                photo.SetBinding(CachedImage.SourceProperty, new Binding("Candidat.PhotoFichier", converter: new StreamToImageSourceConverter()));
                grid.Children.Add(photo);
                grid.Children.Add(photoArea);

                // Last name
                var lastName = new Label
                {
                    TextColor = Color.Black,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetColumn(lastName, 1);
                lastName.SetBinding(Label.TextProperty, new Binding("Candidat.Nom"));
                // The name, title, birth date and edit icon all call ManageEvaluation for this
                // row, while the photo area and form icon call GotoDetails.
                lastName.GestureRecognizers.Add(CreateTap("BindingContext.ManageEvaluation", page));
                grid.Children.Add(lastName);

                // First name
                var firstName = new Label { VerticalOptions = LayoutOptions.Center };
                Grid.SetColumn(firstName, 2);
                firstName.SetBinding(Label.TextProperty, new Binding("Candidat.Prenom"));
                firstName.GestureRecognizers.Add(CreateTap("BindingContext.ManageEvaluation", page));
                grid.Children.Add(firstName);

                // Title by sex
                var title = new Label { VerticalOptions = LayoutOptions.Center };
                Grid.SetColumn(title, 3);
                title.GestureRecognizers.Add(CreateTap("BindingContext.ManageEvaluation", page));
                // Only the IdSexe values "2" and "1" set a prefix ("M. " and "Mme "). The label
                // has no other text source, so any other value leaves it empty.
                var maleTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("Candidat.IdSexe"),
                    Value = "2"
                };
                maleTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "M. " });
                title.Triggers.Add(maleTrigger);
                var femaleTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("Candidat.IdSexe"),
                    Value = "1"
                };
                femaleTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "Mme " });
                title.Triggers.Add(femaleTrigger);
                grid.Children.Add(title);

                // Birth date
                var birthDate = new Label { VerticalOptions = LayoutOptions.Center };
                Grid.SetColumn(birthDate, 4);
                // The format prints the day without a leading zero, the full month name of the
                // current culture and a four-digit year.
                birthDate.SetBinding(Label.TextProperty, new Binding("Candidat.DateNaissance", stringFormat: "{0:d MMMM yyyy}"));
                birthDate.GestureRecognizers.Add(CreateTap("BindingContext.ManageEvaluation", page));
                grid.Children.Add(birthDate);

                // Evaluation
                var evaluationGrid = new Grid();
                Grid.SetColumn(evaluationGrid, 5);
                var editIcon = new Image
                {
                    Margin = new Thickness(0, 0, 10, 0),
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 30,
                    Source = ImageSource.FromFile("edit_icon.png")
                };
                Grid.SetRow(editIcon, 0);
                // The two triggers cover true and false. For any other value the icon keeps its
                // default visibility, which is visible.
                var needEvaluationTrigger = new DataTrigger(typeof(Image))
                {
                    Binding = new Binding("NeedEvaluation"),
                    Value = "True"
                };
                needEvaluationTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                editIcon.Triggers.Add(needEvaluationTrigger);
                var noEvaluationTrigger = new DataTrigger(typeof(Image))
                {
                    Binding = new Binding("NeedEvaluation"),
                    Value = "False"
                };
                noEvaluationTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                editIcon.Triggers.Add(noEvaluationTrigger);
                editIcon.GestureRecognizers.Add(CreateTap("BindingContext.ManageEvaluation", page));
                evaluationGrid.Children.Add(editIcon);
                grid.Children.Add(evaluationGrid);

                // Form
                var formIcon = new Image
                {
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 30
                };
                Grid.SetColumn(formIcon, 6);
                // The image has no source of its own, so it shows nothing unless BesoinFiche
                // matches one of these two triggers.
                var needFormTrigger = new DataTrigger(typeof(Image))
                {
                    Binding = new Binding("BesoinFiche"),
                    Value = "True"
                };
                needFormTrigger.Setters.Add(new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("fiche_icon_blue.png") });
                formIcon.Triggers.Add(needFormTrigger);
                var formDoneTrigger = new DataTrigger(typeof(Image))
                {
                    Binding = new Binding("BesoinFiche"),
                    Value = "False"
                };
                formDoneTrigger.Setters.Add(new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("done_icon_dark.png") });
                formIcon.Triggers.Add(formDoneTrigger);
                formIcon.GestureRecognizers.Add(CreateTap("BindingContext.GotoDetails", page));
                grid.Children.Add(formIcon);

                // Synchronisation status
                var statusStack = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Center,
                    Spacing = 5
                };
                Grid.SetColumn(statusStack, 7);
                var statusGrid = new Grid { HorizontalOptions = LayoutOptions.Start };
                // The whole status block is hidden while NeedEvaluation is true, so the sync icons
                // appear only once it is false.
                statusGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("NeedEvaluation", converter: new InverseBooleanConverter()));

                // All four icons sit in one grid cell and overlap. Each icon's own binding decides
                // whether it shows, so several can show at once if their flags are true together.
                var errorIcon = CreateStatusIcon("report_problem_icon.png");
                errorIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsWsError"));
                // This tap binds against the page, and the next two bind against CandidatesList.
                // Each looks up LaunchSynchroCommand on its source's binding context.
                errorIcon.GestureRecognizers.Add(CreateTap("BindingContext.LaunchSynchroCommand", page));
                statusGrid.Children.Add(errorIcon);

                var waitingSynchroIcon = CreateStatusIcon("upload_icon.png");
                waitingSynchroIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsWaitingForSynchro"));
                waitingSynchroIcon.GestureRecognizers.Add(CreateTap("BindingContext.LaunchSynchroCommand", page.CandidatesList));
                statusGrid.Children.Add(waitingSynchroIcon);

                var waitingNetworkIcon = CreateStatusIcon("upload_icon.png");
                waitingNetworkIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsWaitingForNetWork"));
                waitingNetworkIcon.GestureRecognizers.Add(CreateTap("BindingContext.LaunchSynchroCommand", page.CandidatesList));
                statusGrid.Children.Add(waitingNetworkIcon);

                var syncedIcon = CreateStatusIcon("done_icon_dark.png");
                syncedIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("BesoinSynchro", converter: new InverseBooleanConverter()));
                // The synced icon has no tap, so it only shows status.
                statusGrid.Children.Add(syncedIcon);

                statusStack.Children.Add(statusGrid);
                grid.Children.Add(statusStack);

                cell.View = grid;
                return cell;
            }

            /// <summary>
            /// Gives each sync status icon the same look: 25 units high, no margin and vertically
            /// centred.
            /// </summary>
            private static Image CreateStatusIcon(string file)
            {
                return new Image
                {
                    HeightRequest = 25,
                    Margin = new Thickness(0),
                    VerticalOptions = LayoutOptions.Center,
                    Source = ImageSource.FromFile(file)
                };
            }

            /// <summary>
            /// Command binds to a path on the given source instead of the cell. CommandParameter
            /// binds to ".", so the command receives the row item the cell is bound to.
            /// </summary>
            private static TapGestureRecognizer CreateTap(string commandPath, object source)
            {
                var tap = new TapGestureRecognizer();
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath, source: source));
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                return tap;
            }

            /// <summary>
            /// The page's resources take priority over the application's for the same key. The
            /// method returns null when neither dictionary exists or neither holds the key.
            /// </summary>
            private object FindResource(string key)
            {
                if (page.Resources != null && page.Resources.TryGetValue(key, out var value))
                {
                    return value;
                }
                if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                {
                    return value;
                }
                return null;
            }
        }
        #endregion
    }
}
