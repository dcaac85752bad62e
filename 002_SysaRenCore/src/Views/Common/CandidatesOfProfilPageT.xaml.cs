/*
 * Shows a list of candidates bound to a CandidatesViewModel, with each row built in code rather
 * than in XAML. The constructor loads the XAML, installs the row template, takes an injected view
 * model or resolves one from DependencyService, and makes it the binding context. OnAppearing
 * subscribes to App.ViewRefreshHandler and then runs the view model's appearing and initialization
 * steps; OnDisappearing removes that subscription. A refresh rebuilds the XAML content and
 * recomputes the candidate count and title. Each row is a ten-column grid: column 0 holds a photo
 * or a coloured circle with initials, and the other columns hold candidate and session fields.
 */
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Services;

using System;
using System.Collections.Generic;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;

namespace SysaRen.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CandidatesOfProfilPageT : ContentPage
    {
        /// <summary>
        /// Set once in the constructor and used by every lifecycle and refresh handler below.
        /// </summary>
        private readonly ViewModels.Common.CandidatesViewModel _myViewModel;
        /// <summary>
        /// When no view model is passed, DependencyService.Get supplies one; by default that call
        /// returns a shared global instance rather than a new one.
        /// </summary>
        public CandidatesOfProfilPageT(ViewModels.Common.CandidatesViewModel candidatesViewModel = null)
        {
            InitializeComponent();
            // The template must be assigned after InitializeComponent, because that call creates
            // CandidatesListView. DataTemplate calls LoadDataTemplate each time the list needs a
            // new cell.
            CandidatesListView.ItemTemplate = new DataTemplate(new CandidateCellTemplate(this).LoadDataTemplate);
            _myViewModel = candidatesViewModel ?? DependencyService.Get<ViewModels.Common.CandidatesViewModel>();
            BindingContext = _myViewModel;
            NavigationPage.SetHasNavigationBar(this, false);
        }
        protected override void OnDisappearing()
        {
            // Undoes the subscription made in OnAppearing. This stops a hidden page from reacting
            // to refreshes and prevents the handler from being attached twice on the next
            // appearance.
            App.ViewRefreshHandler -= RefreshHandler;
            _myViewModel.OnDisappearing();
            base.OnDisappearing();
        }

        /// <summary>
        /// Declared async void because it overrides a void method. The refresh subscription comes
        /// before the awaits, so a refresh fired during loading still reaches the page.
        /// base.OnAppearing runs only after both view model calls have finished.
        /// </summary>
        protected override async void OnAppearing()
        {
            App.ViewRefreshHandler += RefreshHandler;
            await _myViewModel.OnAppearing();
            await _myViewModel.InitializeAsync();
            base.OnAppearing();
        }

        private void RefreshHandler(object sender, EventArgs e)
        {
            // Cleared first so that the toolbar items declared in XAML are not added a second time
            // when InitializeComponent runs again.
            ToolbarItems.Clear();
            // Reloading the XAML replaces the content tree, so CandidatesListView is a new
            // instance and needs its template assigned again on the next line.
            InitializeComponent();
            CandidatesListView.ItemTemplate = new DataTemplate(new CandidateCellTemplate(this).LoadDataTemplate);
            // The singular resource key is used only when the count is exactly 1; every other
            // count, including 0, uses the plural key. For example, 3 candidates gives "3 "
            // followed by the plural string.
            _myViewModel.NumberOfCandidates = _myViewModel.CandidatesSource.Count == 1 ? _myViewModel.CandidatesSource.Count + " " + Helpers.ResxHelper.GetString("Candidate_ToLower") : _myViewModel.CandidatesSource.Count + " " + Helpers.ResxHelper.GetString("Candidates_ToLower");
            // Builds the title as the upper-case label, then ": ", then the count text from the
            // line above.
            _myViewModel.Title = Helpers.ResxHelper.GetString("Candidates_ToUpper") + ": " + _myViewModel.NumberOfCandidates;
        }

        /// <summary>
        /// Builds the visual tree for one candidate row. It keeps a reference to the page so that
        /// converters can be resolved from the page's resources.
        /// </summary>
        private sealed class CandidateCellTemplate
        {
            private readonly CandidatesOfProfilPageT page;

            internal CandidateCellTemplate(CandidatesOfProfilPageT page)
            {
                this.page = page;
            }

            /// <summary>
            /// All bindings are relative to the row's item. That item exposes a Candidat object
            /// along with CodeSession, Declinaison, DateSession and BesoinFiche.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var viewCell = new ViewCell();
                var grid = new Grid { Margin = new Thickness(0.0, 10.0) };
                // Column 0 has a fixed width of 60 units for the picture. The nine star columns
                // that follow split the remaining width equally.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60.0) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                // No column is set, so the circle sits in column 0, behind the initials and the
                // photo that are added later.
                var ellipse = new Ellipse
                {
                    Stroke = new SolidColorBrush(Color.FromHex("#62a4ed")),
                    Fill = new SolidColorBrush(Color.FromHex("#62a4ed")),
                    StrokeThickness = 1.0,
                    WidthRequest = 40.0,
                    HeightRequest = 40.0,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                // The circle's visibility is the result of ImageBoolInvertedConverter applied to
                // the same photo value that feeds the CachedImage below.
                ellipse.SetBinding(VisualElement.IsVisibleProperty, new Binding("Candidat.PhotoFichier", converter: new Converters.ImageBoolInvertedConverter()));
                grid.Children.Add(ellipse);

                var initialsLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0.0,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                Grid.SetColumn(initialsLayout, 0);

                var firstNameInitialLabel = new Label { TextColor = Color.White };
                // FindResource runs while the template is being built, so a missing
                // "onlyFirstLetter" key throws each time a cell is created.
                firstNameInitialLabel.SetBinding(Label.TextProperty, new Binding("Candidat.Prenom", converter: (IValueConverter)FindResource("onlyFirstLetter")));
                firstNameInitialLabel.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                initialsLayout.Children.Add(firstNameInitialLabel);

                var lastNameInitialLabel = new Label { TextColor = Color.White };
                lastNameInitialLabel.SetBinding(Label.TextProperty, new Binding("Candidat.Nom", converter: (IValueConverter)FindResource("onlyFirstLetter")));
                lastNameInitialLabel.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                initialsLayout.Children.Add(lastNameInitialLabel);
                grid.Children.Add(initialsLayout);

                // This is added after the circle and initials in the same column, so it draws on
                // top of them. DownsampleToViewSize decodes the image at the displayed size.
                var photo = new CachedImage { DownsampleToViewSize = true };
                Grid.SetColumn(photo, 0);
                photo.SetBinding(CachedImage.SourceProperty, new Binding("Candidat.PhotoFichier", converter: new Converters.StreamToImageSourceConverter()));
                photo.Margin = new Thickness(10.0, 0.0);
                grid.Children.Add(photo);

                var lastNameLabel = new Label();
                Grid.SetColumn(lastNameLabel, 1);
                lastNameLabel.SetBinding(Label.TextProperty, new Binding("Candidat.Nom"));
                lastNameLabel.TextColor = Color.Black;
                lastNameLabel.VerticalOptions = LayoutOptions.Center;
                grid.Children.Add(lastNameLabel);

                var firstNameLabel = new Label();
                Grid.SetColumn(firstNameLabel, 2);
                firstNameLabel.SetBinding(Label.TextProperty, new Binding("Candidat.Prenom"));
                firstNameLabel.VerticalOptions = LayoutOptions.Center;
                grid.Children.Add(firstNameLabel);

                var titleLabel = new Label();
                Grid.SetColumn(titleLabel, 3);
                titleLabel.VerticalOptions = LayoutOptions.Center;
                // The title label starts with no text. Only an IdSexe matching "2" or "1" sets it,
                // so any other value leaves the column blank.
                var maleTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("Candidat.IdSexe"),
                    Value = "2"
                };
                maleTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "M. " });
                titleLabel.Triggers.Add(maleTrigger);
                var femaleTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("Candidat.IdSexe"),
                    Value = "1"
                };
                femaleTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "Mme " });
                titleLabel.Triggers.Add(femaleTrigger);
                grid.Children.Add(titleLabel);

                var birthDateLabel = new Label();
                Grid.SetColumn(birthDateLabel, 4);
                // The format gives the day without a leading zero, the full month name and a
                // four-digit year.
                birthDateLabel.SetBinding(Label.TextProperty, new Binding("Candidat.DateNaissance", stringFormat: "{0:d MMMM yyyy}"));
                birthDateLabel.VerticalOptions = LayoutOptions.Center;
                grid.Children.Add(birthDateLabel);

                var sessionCodeLabel = new Label();
                Grid.SetColumn(sessionCodeLabel, 5);
                // The "{0}" format turns the bound value into its plain string form.
                sessionCodeLabel.SetBinding(Label.TextProperty, new Binding("CodeSession", stringFormat: "{0}"));
                sessionCodeLabel.VerticalOptions = LayoutOptions.Center;
                grid.Children.Add(sessionCodeLabel);

                var variantLabel = new Label();
                Grid.SetColumn(variantLabel, 6);
                variantLabel.SetBinding(Label.TextProperty, new Binding("Declinaison"));
                variantLabel.VerticalOptions = LayoutOptions.Center;
                grid.Children.Add(variantLabel);

                var sessionDateLabel = new Label();
                Grid.SetColumn(sessionDateLabel, 7);
                sessionDateLabel.SetBinding(Label.TextProperty, new Binding("DateSession", stringFormat: "{0:d MMMM yyyy}"));
                sessionDateLabel.VerticalOptions = LayoutOptions.Center;
                grid.Children.Add(sessionDateLabel);

                var formStateImage = new Image();
                Grid.SetColumn(formStateImage, 8);
                formStateImage.VerticalOptions = LayoutOptions.Center;
                formStateImage.HeightRequest = 30.0;
                // As with the title, the icon has no source unless BesoinFiche matches "True" (the
                // blue form icon) or "False" (the done icon).
                var formNeededTrigger = new DataTrigger(typeof(Image))
                {
                    Binding = new Binding("BesoinFiche"),
                    Value = "True"
                };
                formNeededTrigger.Setters.Add(new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("fiche_icon_blue.png") });
                formStateImage.Triggers.Add(formNeededTrigger);
                var formDoneTrigger = new DataTrigger(typeof(Image))
                {
                    Binding = new Binding("BesoinFiche"),
                    Value = "False"
                };
                formDoneTrigger.Setters.Add(new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("done_icon_dark.png") });
                formStateImage.Triggers.Add(formDoneTrigger);
                grid.Children.Add(formStateImage);

                // A new grid and ViewCell are created on every call, so no cells share any view
                // objects.
                viewCell.View = grid;
                return viewCell;
            }

            /// <summary>
            /// Searches the page's resources first, so a page key shadows the same key at
            /// application level.
            /// </summary>
            private object FindResource(string key)
            {
                // Application.Current is checked with ?. on the next step, so a missing
                // application only skips the application lookup instead of throwing.
                if (page.Resources != null && page.Resources.TryGetValue(key, out var value))
                    return value;

                if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var applicationValue))
                    return applicationValue;

                // Throwing here makes a missing converter key fail during cell creation instead of
                // passing a null converter to the binding.
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }

}
