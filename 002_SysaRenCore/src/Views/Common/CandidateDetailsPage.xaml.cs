/*
 * Shows a candidate's details page, with text limits on its entry fields and a list of tests built
 * from a template written in code. The constructor binds the page to a view model, either the one
 * it is given or one from DependencyService, and builds the list template. Each appearance
 * subscribes to App.ViewRefreshHandler and awaits the view model's InitializeAsync; each
 * disappearance unsubscribes and tells the view model. Each list row has icons whose visibility
 * comes from the row item's flags. Taps on those icons run commands on the view model, which the
 * row reaches through the gridRoot element.
 */
using System;
using System.Text.RegularExpressions;
using SysaRen.Core.Converters;
using SysaRen.Core.ViewModels.Common;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;

namespace SysaRen.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CandidateDetailsPage : ContentPage
    {
        /// <summary>
        /// Kept in a field so the same delegate instance can be removed in OnDisappearing; a fresh
        /// lambda there would not match and would stay subscribed.
        /// </summary>
        private readonly EventHandler _refreshHandler;
        private readonly CandidateDetailsViewModel _myViewModel;
        /// <summary>
        /// OnAppearing runs each time the page is shown, so this flag stops the entry handlers from
        /// piling up.
        /// </summary>
        private bool _textHandlersAdded;

        public CandidateDetailsPage(CandidateDetailsViewModel candidateDetailsViewModel = null)
        {
            InitializeComponent();
            // EpreuvesList only exists after InitializeComponent, so the template has to be
            // assigned after it.
            EpreuvesList.ItemTemplate = CreateEpreuveTemplate();
            _myViewModel = candidateDetailsViewModel ?? DependencyService.Get<CandidateDetailsViewModel>();
            BindingContext = _myViewModel;

            // The refresh re-runs InitializeComponent, which rebuilds the XAML elements, so the
            // list template has to be assigned again to the new EpreuvesList.
            _refreshHandler = (s, ev) =>
            {
                InitializeComponent();
                EpreuvesList.ItemTemplate = CreateEpreuveTemplate();
            };

            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override async void OnAppearing()
        {
            // The handler is subscribed before the await, so a refresh can arrive while the view
            // model is still initializing.
            App.ViewRefreshHandler += _refreshHandler;
            await _myViewModel.InitializeAsync();
            base.OnAppearing();

            // The entries keep their handlers from the first appearance on.
            if (_textHandlersAdded) return;
            // The flag is set before the handlers are attached.
            _textHandlersAdded = true;
            EntryName.TextChanged += OnTextChanged;
            EntrySubName.TextChanged += OnTextChanged;
            EntryMail.TextChanged += OnMailChanged;
            // The identity field is capped at 100 characters. Setting Text raises TextChanged
            // again, and that second pass stops because the length is now 100.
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

        protected override void OnDisappearing()
        {
            // Removes the same delegate instance that OnAppearing added.
            App.ViewRefreshHandler -= _refreshHandler;
            _myViewModel.OnDisappearing();
            base.OnDisappearing();
        }

        /// <summary>
        /// Caps the mail field at 250 characters. It works like the identity handler, with no check
        /// on which characters are used.
        /// </summary>
        private static void OnMailChanged(object sender, TextChangedEventArgs e)
        {
            var entry = sender as Entry;
            if (string.IsNullOrEmpty(entry?.Text))
                return;

            if (entry.Text.Length > 250)
            {
                entry.Text = entry.Text.Substring(0, 250);
            }
        }

        private static void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = sender as Entry;
            if (string.IsNullOrEmpty(entry?.Text))
                return;

            // The check is case-insensitive, so capital accented letters pass too. Text that
            // fails is rolled back to its previous value, when that value passes. Empty text
            // returns earlier, so a field can always be cleared.
            var regex = new Regex("^[a-zàáâãäåçéèêëìíîïñòóôöõùúûüýÿ'’\\s-]*$", RegexOptions.IgnoreCase);
            var isMatch = regex.IsMatch(entry.Text);
            if (!isMatch)
            {
                // A null old value, as on a field's first change, counts as empty and passes. The
                // entry is then set back to null, which clears it. If the old value also fails,
                // the invalid text stays.
                if (regex.IsMatch(e.OldTextValue ?? string.Empty))
                    entry.Text = e.OldTextValue;
            }
            // Only a text that passes is cut to 50, which fires TextChanged again: for example,
            // 60 pasted characters become 50, and that second pass finds them valid.
            else if (entry.Text.Length > 50)
            {
                entry.Text = entry.Text.Substring(0, 50);
            }
        }

        /// <summary>
        /// The factory runs once for each cell. The row has a fixed 38-unit column for the badge, a
        /// star column for the session text and an auto-sized column for the action icons.
        /// </summary>
        private DataTemplate CreateEpreuveTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Padding = new Thickness(5, 10),
                    VerticalOptions = LayoutOptions.Start
                };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(38) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var ellipse = new Ellipse
                {
                    Stroke = new SolidColorBrush(Color.FromHex("#62a4ed")),
                    Fill = new SolidColorBrush(Color.FromHex("#62a4ed")),
                    StrokeThickness = 1,
                    WidthRequest = 38,
                    HeightRequest = 38,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                Grid.SetColumn(ellipse, 0);
                grid.Children.Add(ellipse);

                var typeLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.Center
                };
                // The label shares column 0 with the ellipse and is added after it, so it is drawn
                // centred on top of the circle.
                Grid.SetColumn(typeLabel, 0);
                typeLabel.SetBinding(Label.TextProperty, "Epreuve.TypeSession");
                grid.Children.Add(typeLabel);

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

                var codeSessionLabel = new Label { TextColor = Color.Black, FontAttributes = FontAttributes.Bold };
                codeSessionLabel.SetBinding(Label.TextProperty, "Epreuve.CodeSession");
                titleLayout.Children.Add(codeSessionLabel);

                var typeSessionLabel = new Label { TextColor = Color.Black, FontAttributes = FontAttributes.Bold };
                // The " - " prefixes on this label and the next one, with Spacing 0 in
                // titleLayout, make the three labels read as one line, for example "A - B - C".
                typeSessionLabel.SetBinding(Label.TextProperty, "Epreuve.TypeSession", stringFormat: " - {0}");
                titleLayout.Children.Add(typeSessionLabel);

                var codeEpreuveLabel = new Label { TextColor = Color.Black, FontAttributes = FontAttributes.Bold };
                codeEpreuveLabel.SetBinding(Label.TextProperty, "Epreuve.CodeEpreuve", stringFormat: " - {0}");
                titleLayout.Children.Add(codeEpreuveLabel);

                infoLayout.Children.Add(titleLayout);

                var dateLabel = new Label { TextColor = Color.Gray };
                // Formats the date as day, full month name and four-digit year, using the culture
                // the binding formats with.
                dateLabel.SetBinding(Label.TextProperty, "Epreuve.DateDebutSession", stringFormat: "{0:d MMMM yyyy}");
                infoLayout.Children.Add(dateLabel);

                grid.Children.Add(infoLayout);

                var actionsLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
                Grid.SetColumn(actionsLayout, 2);

                // actionsGrid has no row or column definitions, so the edit icon and statusGrid
                // sit in the same cell. Their visibility is bound to NeedEvaluation and to its
                // inverse, so only one of them shows at a time.
                var actionsGrid = new Grid();

                var editImage = new Image
                {
                    HeightRequest = 25,
                    Source = "edit_icon.png",
                    Margin = new Thickness(5, 0, 5, 0),
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetRow(editImage, 0);
                editImage.SetBinding(VisualElement.IsVisibleProperty, "NeedEvaluation");
                var editTap = new TapGestureRecognizer();
                // The cell's own BindingContext is the list item, so the command is read through
                // gridRoot's BindingContext. The parameter "." passes the tapped item itself.
                editTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.BeginEvaluationCommand", source: gridRoot));
                editTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                editImage.GestureRecognizers.Add(editTap);
                actionsGrid.Children.Add(editImage);

                var statusGrid = new Grid { HorizontalOptions = LayoutOptions.Start };
                statusGrid.SetBinding(VisualElement.IsVisibleProperty, "NeedEvaluation", converter: new InverseBooleanConverter());

                // The status images all share one cell of statusGrid. Each one shows only when its
                // item flag is true.
                var errorImage = CreateStatusImage("report_problem_icon.png", "IsWsError");
                AddSynchroTap(errorImage);
                statusGrid.Children.Add(errorImage);

                var waitingSynchroImage = CreateStatusImage("upload_icon.png", "IsWaitingForSynchro");
                AddSynchroTap(waitingSynchroImage);
                statusGrid.Children.Add(waitingSynchroImage);

                var waitingNetworkImage = CreateStatusImage("upload_icon.png", "IsWaitingForNetWork");
                AddSynchroTap(waitingNetworkImage);
                statusGrid.Children.Add(waitingNetworkImage);

                var doneImage = new Image
                {
                    HeightRequest = 25,
                    Margin = new Thickness(0),
                    VerticalOptions = LayoutOptions.Center,
                    Source = "done_icon_dark.png"
                };
                // The done icon shows when BesoinSynchro is false and, unlike the other status
                // icons, has no tap.
                doneImage.SetBinding(VisualElement.IsVisibleProperty, "BesoinSynchro", converter: new InverseBooleanConverter());
                statusGrid.Children.Add(doneImage);

                actionsGrid.Children.Add(statusGrid);
                actionsLayout.Children.Add(actionsGrid);
                grid.Children.Add(actionsLayout);

                return new ViewCell { View = grid };
            });
        }

        /// <summary>
        /// Builds a 25-high status icon whose visibility follows the bool property named by
        /// visibilityPath on the row item.
        /// </summary>
        private static Image CreateStatusImage(string source, string visibilityPath)
        {
            var image = new Image
            {
                HeightRequest = 25,
                Margin = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                Source = source
            };
            image.SetBinding(VisualElement.IsVisibleProperty, visibilityPath);
            return image;
        }

        /// <summary>
        /// An instance method because the binding uses gridRoot. The command gets the row item as
        /// its parameter, like the edit tap.
        /// </summary>
        private void AddSynchroTap(Image image)
        {
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.LaunchSynchroCommand", source: gridRoot));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            image.GestureRecognizers.Add(tap);
        }
    }
}
