/*
 * A Xamarin.Forms page that shows a candidate's details and a list of test rows whose cells are
 * built in code rather than in XAML. The constructor builds the XAML tree, sets a DataTemplate
 * whose factory creates each row, and binds the page to a view model, either the one passed in or
 * one resolved through DependencyService. OnAppearing subscribes to App.ViewRefreshHandler and
 * awaits the view model's initialization. OnDisappearing undoes the subscription and notifies the
 * view model. Entry handlers cap text length and, for the name fields, restrict characters. Row
 * icons bind their taps to commands on the page's binding context, which they reach by looking the
 * page up by name.
 */
using System;
using System.Text.RegularExpressions;
using SysaRen.Core.Converters;
using SysaRen.Core.ViewModels.Common;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;

namespace SysaRen.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CandidateDetailsPageT : ContentPage
    {
        /// <summary>
        /// Kept in a field so the same delegate instance is added and removed; a new lambda in
        /// OnDisappearing would not match and the subscription would remain.
        /// </summary>
        private readonly EventHandler _refreshHandler;
        private readonly CandidateDetailsViewModel _myViewModel;
        /// <summary>
        /// OnAppearing runs on every appearance, so this flag keeps the entry handlers from being
        /// attached more than once.
        /// </summary>
        private bool _textHandlersAdded;

        public CandidateDetailsPageT(CandidateDetailsViewModel candidateDetailsViewModel = null)
        {
           InitializeComponent();
            // Passing the page lets each generated row find the page by name and bind its taps to
            // the page's commands.
            EpreuvesList.ItemTemplate = new DataTemplate(new EpreuveCellTemplate(this).LoadDataTemplate);
            // An explicit view model takes precedence; a null argument falls back to
            // DependencyService.
            _myViewModel = candidateDetailsViewModel ?? DependencyService.Get<CandidateDetailsViewModel>();
            BindingContext = _myViewModel;
            // Re-running InitializeComponent rebuilds the XAML content, so the item template has
            // to be assigned again on the rebuilt EpreuvesList.
            _refreshHandler = (s, ev) =>
            {
                InitializeComponent();
                EpreuvesList.ItemTemplate = new DataTemplate(new EpreuveCellTemplate(this).LoadDataTemplate);
            };
           
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnDisappearing()
        {
            // Unsubscribing first means a refresh raised while the page is hidden no longer
            // rebuilds it.
            App.ViewRefreshHandler -= _refreshHandler;
            _myViewModel.OnDisappearing();
            base.OnDisappearing();

        }

        protected override async void OnAppearing()
        {
            // The subscription is made before the await, so a refresh raised during initialization
            // still rebuilds the page.
            App.ViewRefreshHandler += _refreshHandler;
            // base.OnAppearing runs only after InitializeAsync has completed.
            await _myViewModel.InitializeAsync();
            
            base.OnAppearing();
            
            // The entries keep their handlers from the first appearance on.
            if (_textHandlersAdded) return;
            _textHandlersAdded = true;
            EntryName.TextChanged += OnTextChanged;
            EntrySubName.TextChanged += OnTextChanged;
            EntryMail.TextChanged += OnMailChanged;
            // The identity entry is capped at 100 characters. For example, 101 characters are cut
            // to 100, which raises TextChanged again, and that pass finds a length of 100 and
            // stops.
            EntryIdentity.TextChanged += (sender, e) =>
            {
                var entry = sender as Entry;

                if (string.IsNullOrEmpty(entry?.Text)) return;
                if (entry.Text.Length > 100)
                {
                    entry.Text = entry.Text.Substring(0, 100);
                }
            };
            
        }

        /// <summary>
        /// The mail entry is capped at 250 characters, and its characters are not checked.
        /// </summary>
        private static void OnMailChanged(object sender, TextChangedEventArgs e)
        {
            var entry = sender as Entry;

            if (string.IsNullOrEmpty(entry?.Text)) return;
            if (entry.Text.Length > 250)
            {
                entry.Text = entry.Text.Substring(0, 250);
            }
        }
        
        /// <summary>
        /// Shared by the name and sub-name entries.
        /// </summary>
        private static void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = sender as Entry;

            // Null or empty text is never checked, so clearing the field is always allowed.
            if (string.IsNullOrEmpty(entry?.Text)) return;

            // Allowed characters are letters, the listed accented letters (either case), straight
            // and curly apostrophes, whitespace and hyphens; on a mismatch the previous text is
            // restored when it passes, which raises TextChanged again with valid text.
            var regex = new Regex(@"^[a-zàáâãäåçéèêëìíîïñòóôöõùúûüýÿ'’\s-]*$", RegexOptions.IgnoreCase);

            // For example, "Jean-Luc" matches. "Jean2" fails, so the text goes back to "Jean".
            var isValid = regex.IsMatch(entry.Text);
            
            if (!isValid)
            {
                // A null previous value is tested as an empty string, which matches, so the entry
                // is set to null. When the previous text also fails, the new text is left as it
                // is.
                if (regex.IsMatch(e.OldTextValue ?? string.Empty)) entry.Text = e.OldTextValue;
            }
            else if (entry.Text.Length > 50)
            {
                // Cutting a valid text to 50 raises TextChanged again; the second pass finds it
                // in range and valid.
                entry.Text = entry.Text.Substring(0, 50);
            }
        }

        /// <summary>
        /// Factory for the list's rows, holding the page so that command bindings can reach it.
        /// </summary>
        private sealed class EpreuveCellTemplate {
            private readonly CandidateDetailsPageT page;

            internal EpreuveCellTemplate(CandidateDetailsPageT page)
            {
                this.page = page;
            }
            
            /// <summary>
            /// Called by the DataTemplate for each cell it creates, so each call builds a fresh,
            /// independent set of views.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var viewCell = new ViewCell();
                // The cell gets its own name scope, separate from the page's.
                NameScope.SetNameScope(viewCell, new NameScope());

                // The page's XAML must declare this x:Name, or building any row throws.
                var rootPage = FindReference("RootCandidateDetailsPageT");

                // Three columns: a 38-unit badge, a star column for the text, and a 40-unit action
                // column.
                var rowGrid = new Grid { Padding = new Thickness(10, 20, 10, 0) };
                rowGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(38) });
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });

                var badge = new Ellipse
                {
                    Stroke = new SolidColorBrush(Color.FromHex("#62a4ed")),
                    Fill = new SolidColorBrush(Color.FromHex("#62a4ed")),
                    StrokeThickness = 1,
                    WidthRequest = 38,
                    HeightRequest = 38,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetColumn(badge, 0);
                rowGrid.Children.Add(badge);

                // Placed in column 0 on top of the ellipse, so the session type appears inside the
                // circle.
                var badgeLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.Center
                };
                Grid.SetColumn(badgeLabel, 0);
                badgeLabel.SetBinding(Label.TextProperty, new Binding("Epreuve.TypeSession"));
                rowGrid.Children.Add(badgeLabel);

                var infoLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.Start,
                    Padding = new Thickness(5, 0, 0, 0)
                };
                Grid.SetColumn(infoLayout, 1);

                var titleLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0
                };

                var sessionCodeLabel = new Label { TextColor = Color.Black, FontAttributes = FontAttributes.Bold };
                sessionCodeLabel.SetBinding(Label.TextProperty, new Binding("Epreuve.CodeSession"));
                titleLayout.Children.Add(sessionCodeLabel);

                var sessionTypeLabel = new Label { TextColor = Color.Black, FontAttributes = FontAttributes.Bold };
                // The three labels sit side by side with no spacing, so CodeSession "S1",
                // TypeSession "N" and CodeEpreuve "E2" read as "S1 - N - E2".
                sessionTypeLabel.SetBinding(Label.TextProperty, new Binding("Epreuve.TypeSession", stringFormat: " - {0}"));
                titleLayout.Children.Add(sessionTypeLabel);

                var testCodeLabel = new Label { TextColor = Color.Black, FontAttributes = FontAttributes.Bold };
                testCodeLabel.SetBinding(Label.TextProperty, new Binding("Epreuve.CodeEpreuve", stringFormat: " - {0}"));
                titleLayout.Children.Add(testCodeLabel);

                infoLayout.Children.Add(titleLayout);

                var dateLabel = new Label { FontSize = 12, TextColor = Color.Gray };
                // Formats the date as the day without a leading zero, the full month name for the
                // current culture, and a four-digit year.
                dateLabel.SetBinding(Label.TextProperty, new Binding("Epreuve.DateDebutSession", stringFormat: "{0:d MMMM yyyy}"));
                infoLayout.Children.Add(dateLabel);

                rowGrid.Children.Add(infoLayout);

                var actionsLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
                Grid.SetColumn(actionsLayout, 2);

                // The edit icon and the status grid go into the same cell of this grid.
                // NeedEvaluation and its inverse decide which of the two is visible.
                var actionsGrid = new Grid();

                var editImage = new Image
                {
                    HeightRequest = 25,
                    Source = "edit_icon.png",
                    Margin = new Thickness(5, 0, 5, 0),
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetRow(editImage, 0);
                // Visibility binds to the row item, while the tap command binds to the page's view
                // model through rootPage.
                editImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("NeedEvaluation"));
                editImage.GestureRecognizers.Add(CreateTap("BindingContext.BeginEvaluationCommand", rootPage));
                actionsGrid.Children.Add(editImage);

                var statusGrid = new Grid { HorizontalOptions = LayoutOptions.Start };
                // Each status icon's visibility binds to its own flag on the row item. The done
                // icon shows whenever BesoinSynchro is false.
                statusGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("NeedEvaluation", converter: new InverseBooleanConverter()));

                var errorImage = new Image
                {
                    HeightRequest = 25,
                    Margin = new Thickness(0),
                    VerticalOptions = LayoutOptions.Center,
                    Source = "report_problem_icon.png"
                };
                errorImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsWsError"));
                // The error, waiting-for-synchro and waiting-for-network icons all trigger the
                // same LaunchSynchroCommand.
                errorImage.GestureRecognizers.Add(CreateTap("BindingContext.LaunchSynchroCommand", rootPage));
                statusGrid.Children.Add(errorImage);

                var waitingSynchroImage = new Image
                {
                    HeightRequest = 25,
                    Margin = new Thickness(0),
                    VerticalOptions = LayoutOptions.Center,
                    Source = "upload_icon.png"
                };
                waitingSynchroImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsWaitingForSynchro"));
                waitingSynchroImage.GestureRecognizers.Add(CreateTap("BindingContext.LaunchSynchroCommand", rootPage));
                statusGrid.Children.Add(waitingSynchroImage);

                var waitingNetworkImage = new Image
                {
                    HeightRequest = 25,
                    Margin = new Thickness(0),
                    VerticalOptions = LayoutOptions.Center,
                    Source = "upload_icon.png"
                };
                waitingNetworkImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsWaitingForNetWork"));
                waitingNetworkImage.GestureRecognizers.Add(CreateTap("BindingContext.LaunchSynchroCommand", rootPage));
                statusGrid.Children.Add(waitingNetworkImage);

                // The done icon gets no tap recognizer, so tapping it does nothing.
                var doneImage = new Image
                {
                    HeightRequest = 25,
                    Margin = new Thickness(0),
                    VerticalOptions = LayoutOptions.Center,
                    Source = "done_icon_dark.png"
                };
                doneImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("BesoinSynchro", converter: new InverseBooleanConverter()));
                statusGrid.Children.Add(doneImage);

                actionsGrid.Children.Add(statusGrid);
                actionsLayout.Children.Add(actionsGrid);
                rowGrid.Children.Add(actionsLayout);

                viewCell.View = rowGrid;
                return viewCell;
            }

            /// <summary>
            /// The command is read along commandPath from source, here the page, so
            /// "BindingContext.X" resolves to the page view model's command. The parameter binds to
            /// "." with no source, which is the recognizer's own binding context, inherited from
            /// the row.
            /// </summary>
            private static TapGestureRecognizer CreateTap(string commandPath, object source)
            {
                var tap = new TapGestureRecognizer();
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath, source: source));
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                return tap;
            }

            /// <summary>
            /// Throws InvalidOperationException naming the missing reference, so a missing x:Name
            /// fails while the row is built rather than leaving the taps unbound.
            /// </summary>
            private object FindReference(string name)
            {
                // The page registers its x:Name in its own name scope.
                var found = page.FindByName(name);
                if (found != null)
                    return found;
                throw new InvalidOperationException("Can not find the object referenced by `" + name + "`");
            }
        }
    }
}
