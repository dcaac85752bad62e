/*
 * Builds the page for queued and completed file transfers in code: two tabs, a sync-all button, a
 * busy overlay and a send-all progress dialog. The elements bind to a SyncViewModel that the
 * constructor creates and sets as BindingContext. Tab taps, row icons and buttons call commands on
 * that view model, and visibility follows its flags. Both list views build their rows through
 * template factories that reach the page view model through listViewTransferts, so that field must
 * be set before any row exists. While the page is shown, App.ViewRefreshHandler rebuilds the whole
 * content tree, and appearing and disappearing are forwarded to the view model.
 */
using System;
using SysaRen.Core.Controls;
using SysaRen.Core.Converters;
using SysaRen.Core.Helpers;
using SysaRen.Core.ViewModels.Common;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;

namespace SysaRen.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SyncPage : ContentPage
    {
        /// <summary>
        /// Page-level view model, created once per page instance; it holds the tab flags, the
        /// transfer sources and every command the rows call.
        /// </summary>
        private readonly SyncViewModel _viewModel;
        /// <summary>
        /// Kept in a field so OnDisappearing can remove the same delegate instance that OnAppearing
        /// added. A fresh lambda at removal time would not match, and the subscription would stay.
        /// </summary>
        private readonly EventHandler _refreshHandler;
        /// <summary>
        /// Shared accent colour for unselected tab text, the selected tab's underline and the
        /// send-by-email button text.
        /// </summary>
        private static readonly Color TabAccentColor = Color.FromHex("#62a4ed");

        /// <summary>
        /// Assigned by InitializeComponent and replaced on each rebuild. The queued-row template
        /// and the e-mail button bind through its BindingContext, which is inherited from the page.
        /// </summary>
        private CustomListView listViewTransferts;
        private CustomListView listViewCompletedTransferts;

        /// <summary>
        /// InitializeComponent runs before BindingContext is set. The string bindings it creates
        /// stay unresolved until then and resolve once the view model is assigned.
        /// </summary>
        public SyncPage()
        {
            InitializeComponent();
            // Hides the navigation bar; the page uses the MainTemplate control template instead.
            NavigationPage.SetHasNavigationBar(this, false);
            _viewModel = new SyncViewModel();
            BindingContext = _viewModel;
            // The handler discards the current content and builds a new tree, including new list
            // views, and assigns it to Content. Bindings re-attach because BindingContext stays
            // the same view model.
            _refreshHandler = (s, ev) => InitializeComponent();
        }

        /// <summary>
        /// Unsubscribes before forwarding to the view model, so no rebuild is triggered for a page
        /// that is no longer visible.
        /// </summary>
        protected override void OnDisappearing()
        {
            App.ViewRefreshHandler -= _refreshHandler;
            _viewModel.OnDisappearing();
            base.OnDisappearing();
        }

        /// <summary>
        /// The subscription, the view model notification and the base call all run synchronously.
        /// Only InitializeAsync is awaited, after the page has already appeared.
        /// </summary>
        protected async override void OnAppearing()
        {
            App.ViewRefreshHandler += _refreshHandler;
            _viewModel.OnAppearing();
            base.OnAppearing();
            await _viewModel.InitializeAsync();
        }

        /// <summary>
        /// Raised by both the expand and the collapse button of a queued row. At that point the
        /// row's IsExpanded section is shown or hidden, and the list views use HasUnevenRows.
        /// </summary>
        void ExpandButton_Clicked(object sender, EventArgs e)
        {
            listViewTransferts.ForceNativeTableUpdate();
        }

        /// <summary>
        /// Counterpart of ExpandButton_Clicked for rows of the completed list; it acts on that list
        /// view only.
        /// </summary>
        void CompletedExpandButton_Clicked(object sender, EventArgs e)
        {
            listViewCompletedTransferts.ForceNativeTableUpdate();
        }

        /// <summary>
        /// Builds the full content tree on every call and replaces Content. The grid has a 50-unit
        /// tab row and a star row. The queued and completed grids share row 1, and each is shown by
        /// its own view model flag. The busy and send-all overlays span both rows and are added
        /// last. Because later grid children draw on top, the send-all dialog lies above the busy
        /// overlay. FindAppResource throws if MainTemplate or PrimaryLightColor is missing.
        /// </summary>
        private void InitializeComponent()
        {
            this.SetBinding(TitleProperty, "MyTitle");
            ControlTemplate = (ControlTemplate)FindAppResource("MainTemplate");
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);

            var primaryLightColor = (Color)FindAppResource("PrimaryLightColor");

            var mainGrid = new Grid();
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Tab headers
            var tabs = new StackLayout { Orientation = StackOrientation.Horizontal };

            var currentTab = new Grid { HorizontalOptions = LayoutOptions.Start, WidthRequest = 150 };
            currentTab.GestureRecognizers.Add(CreateTap("CurrentTransfertsCommand"));
            var currentHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            currentHeader.Children.Add(CreateTabLabel("TransfertsQueued", "IsCurrentTransfertsVisible"));

            var badge = new Grid
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                WidthRequest = 20,
                HeightRequest = 20
            };
            Grid.SetColumn(badge, 2);
            badge.SetBinding(IsVisibleProperty, "HasQueuedTransfers");
            badge.Children.Add(new Ellipse
            {
                Stroke = new SolidColorBrush(Color.FromHex("#FFEC0007")),
                Fill = new SolidColorBrush(Color.FromHex("#FFEC0007")),
                StrokeThickness = 1,
                WidthRequest = 20,
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            });
            var badgeCount = new Label
            {
                TextColor = Color.White,
                FontSize = 10,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            badgeCount.SetBinding(Label.TextProperty, "QueuedTransfersCount");
            badge.Children.Add(badgeCount);
            currentHeader.Children.Add(badge);

            currentTab.Children.Add(currentHeader);
            currentTab.Children.Add(CreateTabUnderline("IsCurrentTransfertsVisible"));
            tabs.Children.Add(currentTab);

            var completedTab = new Grid { HorizontalOptions = LayoutOptions.Start, WidthRequest = 150 };
            completedTab.GestureRecognizers.Add(CreateTap("CompletedTransfertsCommand"));
            var completedLabel = CreateTabLabel("TransfertsCompleted", "IsCompletedTransfertsVisible");
            completedLabel.HorizontalOptions = LayoutOptions.Center;
            completedLabel.VerticalOptions = LayoutOptions.Center;
            completedTab.Children.Add(completedLabel);
            completedTab.Children.Add(CreateTabUnderline("IsCompletedTransfertsVisible"));
            tabs.Children.Add(completedTab);

            mainGrid.Children.Add(tabs);

            // Queued transfers
            var currentGrid = new Grid();
            Grid.SetRow(currentGrid, 1);
            currentGrid.SetBinding(IsVisibleProperty, "IsCurrentTransfertsVisible");
            currentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            currentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var allSyncLabel = new Label
            {
                Padding = new Thickness(15),
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Color.FromHex("#2276BA")
            };
            allSyncLabel.SetBinding(IsVisibleProperty, "IsAllSync");
            allSyncLabel.SetBinding(Label.TextProperty, Translate("AllIsSync"));
            currentGrid.Children.Add(allSyncLabel);

            listViewTransferts = new CustomListView
            {
                SeparatorVisibility = SeparatorVisibility.None,
                HasUnevenRows = true,
                BackgroundColor = Color.Transparent,
                ItemTemplate = new DataTemplate(LoadTransfertTemplate)
            };
            listViewTransferts.SetBinding(ListView.ItemsSourceProperty, "TransfertsSource");
            currentGrid.Children.Add(listViewTransferts);

            var syncAllButton = new Button
            {
                BackgroundColor = primaryLightColor,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 40,
                Margin = new Thickness(10)
            };
            Grid.SetRow(syncAllButton, 1);
            syncAllButton.SetBinding(Button.TextProperty, Translate("SyncAll"));
            syncAllButton.SetBinding(Button.CommandProperty, "SendAllCommand");
            currentGrid.Children.Add(syncAllButton);

            mainGrid.Children.Add(currentGrid);

            // Completed transfers
            var completedGrid = new Grid();
            Grid.SetRow(completedGrid, 1);
            completedGrid.SetBinding(IsVisibleProperty, "IsCompletedTransfertsVisible");

            listViewCompletedTransferts = new CustomListView
            {
                SeparatorVisibility = SeparatorVisibility.None,
                HasUnevenRows = true,
                BackgroundColor = Color.Transparent,
                ItemTemplate = new DataTemplate(LoadCompletedTransfertTemplate)
            };
            listViewCompletedTransferts.SetBinding(ListView.ItemsSourceProperty, "TransfertsCompletedSource");
            completedGrid.Children.Add(listViewCompletedTransferts);

            mainGrid.Children.Add(completedGrid);

            // Busy overlay
            var busyOverlay = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRowSpan(busyOverlay, 2);
            busyOverlay.SetBinding(IsVisibleProperty, "IsBusy");
            busyOverlay.Children.Add(new BoxView { InputTransparent = true, Color = Color.White, Opacity = 0.5 });
            var busyIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            busyOverlay.Children.Add(busyIndicator);
            mainGrid.Children.Add(busyOverlay);

            // Send all overlay
            var sendAllOverlay = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRowSpan(sendAllOverlay, 2);
            sendAllOverlay.SetBinding(IsVisibleProperty, "IsSendingAll");
            sendAllOverlay.Children.Add(new BoxView { InputTransparent = true, Color = Color.Black, Opacity = 0.5 });

            var sendAllPanel = new StackLayout
            {
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(30),
                Padding = new Thickness(30)
            };

            var sendAllLabel = new Label { TextColor = Color.Black };
            sendAllLabel.SetBinding(Label.TextProperty, "SendAllText");
            sendAllPanel.Children.Add(sendAllLabel);

            var sendAllProgress = new ProgressBar { ProgressColor = primaryLightColor };
            sendAllProgress.SetBinding(ProgressBar.ProgressProperty, "SendAllProgress");
            sendAllPanel.Children.Add(sendAllProgress);

            var cancelingLabel = new Label { TextColor = Color.Black };
            cancelingLabel.SetBinding(Label.TextProperty, Translate("Canceling"));
            cancelingLabel.SetBinding(IsVisibleProperty, "IsCancellingSendAll");
            sendAllPanel.Children.Add(cancelingLabel);

            var buttons = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                Orientation = StackOrientation.Horizontal
            };
            var cancelButton = new Button
            {
                TextColor = primaryLightColor,
                BackgroundColor = Color.Transparent
            };
            cancelButton.SetBinding(Button.TextProperty, Translate("CancelMAJ"));
            cancelButton.SetBinding(Button.CommandProperty, "CancelSendAllCommand");
            buttons.Children.Add(cancelButton);
            sendAllPanel.Children.Add(buttons);

            sendAllOverlay.Children.Add(sendAllPanel);
            mainGrid.Children.Add(sendAllOverlay);

            Content = mainGrid;
        }

        /// <summary>
        /// Callers cast the result directly, so a resource of the wrong type throws
        /// InvalidCastException at the cast rather than here.
        /// </summary>
        private static object FindAppResource(string key)
        {
            // Throws if the key is absent from the application resources, so page construction
            // fails. TryGetValue also searches merged dictionaries inside merged dictionaries,
            // where the colours are; the indexer does not.
            return Application.Current.Resources.TryGetValue(key, out var value) ? value : throw new System.Collections.Generic.KeyNotFoundException(key);
        }

        /// <summary>
        /// Gets a binding from ResxHelper's IMarkupExtension&lt;BindingBase&gt; implementation with
        /// a null service provider, so ResxHelper must not need one. GetResxBinding and the local
        /// function in LoadCompletedTransfertTemplate have the same body.
        /// </summary>
        private static BindingBase Translate(string key)
        {
            return ((IMarkupExtension<BindingBase>)new ResxHelper { Text = key }).ProvideValue(null);
        }

        /// <summary>
        /// The path resolves against the BindingContext inherited from the tab grid the recognizer
        /// is added to, which here is the page view model.
        /// </summary>
        private static TapGestureRecognizer CreateTap(string commandPath)
        {
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            return tap;
        }

        /// <summary>
        /// Two DataTriggers on the same flag: false gives accent-coloured text and true gives
        /// black. While the flag matches neither, for example before the view model is set, the
        /// label keeps its default text colour.
        /// </summary>
        private static Label CreateTabLabel(string textKey, string selectedPath)
        {
            var label = new Label { FontAttributes = FontAttributes.Bold };
            label.SetBinding(Label.TextProperty, Translate(textKey));

            var unselected = new DataTrigger(typeof(Label)) { Binding = new Binding(selectedPath), Value = "false" };
            unselected.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = TabAccentColor });
            label.Triggers.Add(unselected);

            var selected = new DataTrigger(typeof(Label)) { Binding = new Binding(selectedPath), Value = "true" };
            selected.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Black });
            label.Triggers.Add(selected);

            return label;
        }

        /// <summary>
        /// Sits in the same grid cell as the tab header and is aligned to the bottom, so it draws
        /// as a 3-unit bar under the text. It shows only while the tab's flag is true.
        /// </summary>
        private static BoxView CreateTabUnderline(string selectedPath)
        {
            var underline = new BoxView
            {
                HeightRequest = 3,
                BackgroundColor = TabAccentColor,
                VerticalOptions = LayoutOptions.End
            };
            underline.SetBinding(IsVisibleProperty, selectedPath);
            return underline;
        }

        /// <summary>
        /// Builds one queued-transfer row; the factory runs for every cell the list creates.
        /// </summary>
        private object LoadTransfertTemplate()
        {
            // Computed inside the factory, so the size is looked up again for every cell the list
            // creates.
            var smallFontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));

            var cell = new ViewCell();
            // Column 0 sizes to the action icons and column 1 takes the rest. Row 1 is 1 unit high
            // and holds only the separator line.
            var grid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(1)}
                },
                Padding = 15,
                ColumnSpacing = 15,
                RowSpacing = 15
            };

            var actionsStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 15
            };

            var uploadImageStackLayout = new StackLayout { Orientation = StackOrientation.Horizontal };

            var uploadIconTapGestureRecognizer = new TapGestureRecognizer
            {
                NumberOfTapsRequired = 1
            };
            // SendCommand is on the page view model, not on the row item. The binding therefore
            // starts at listViewTransferts and goes through its BindingContext.
            uploadIconTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding
            {
                Source = listViewTransferts,
                Path = "BindingContext.SendCommand"
            });
            // Path "." passes the row item itself, the cell's BindingContext, as the command
            // parameter.
            uploadIconTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding
            {
                Path = "."
            });
            uploadImageStackLayout.GestureRecognizers.Add(uploadIconTapGestureRecognizer);

            uploadImageStackLayout.Children.Add(new Image
            {
                Source = "upload_icon.png",
                WidthRequest = 30,
                HeightRequest = 30,
                VerticalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit
            });

            actionsStackLayout.Children.Add(uploadImageStackLayout);

            var deleteImageStackLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            // The delete icon is shown only when the page view model's IsProfilGestionnaireCentre
            // is true. The same value applies to every row.
            deleteImageStackLayout.SetBinding(IsVisibleProperty, new Binding
            {
                Source = listViewTransferts,
                Path = "BindingContext.IsProfilGestionnaireCentre"
            });

            var deleteIconTapGestureRecognizer = new TapGestureRecognizer
            {
                NumberOfTapsRequired = 1
            };
            // Same route as the send command: the command is read from the page view model and the
            // row item is the parameter.
            deleteIconTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding
            {
                Source = listViewTransferts,
                Path = "BindingContext.DeleteErrorCommand"
            });
            deleteIconTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding
            {
                Path = "."
            });
            deleteImageStackLayout.GestureRecognizers.Add(deleteIconTapGestureRecognizer);

            deleteImageStackLayout.Children.Add(new Image
            {
                Source = "trash_icon_blue",
                WidthRequest = 30,
                HeightRequest = 30
            });

            actionsStackLayout.Children.Add(deleteImageStackLayout);

            grid.Children.Add(actionsStackLayout);

            var infosStackLayout = new StackLayout();
            // Column 1, the star-width column, holds the candidate details.
            Grid.SetColumn(infosStackLayout, 1);

            var candidateStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };

            var candidateIdLabel = new Label { FontSize = smallFontSize, FontAttributes = FontAttributes.Bold };
            candidateIdLabel.SetBinding(Label.TextProperty, GetResxBinding("Candidate_ID"));
            candidateStackLayout.Children.Add(candidateIdLabel);

            var candidateCodeLabel = new Label { FontSize = smallFontSize, FontAttributes = FontAttributes.Bold };
            // Plain string path, resolved against the row item that the list view sets as the
            // cell's BindingContext.
            candidateCodeLabel.SetBinding(Label.TextProperty, "Transfert.CodeCandidat");
            candidateStackLayout.Children.Add(candidateCodeLabel);

            infosStackLayout.Children.Add(candidateStackLayout);

            // Two bound spans with a literal space between them produce "first last" in a single
            // label.
            var firstNameSpan = new Span();
            firstNameSpan.SetBinding(Span.TextProperty, "Transfert.Prenom");
            var lastNameSpan = new Span();
            lastNameSpan.SetBinding(Span.TextProperty, "Transfert.Nom");

            infosStackLayout.Children.Add(new Label
            {
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                          firstNameSpan,
                          new Span { Text = " " },
                          lastNameSpan
                    }
                },
                FontSize = smallFontSize,
                FontAttributes = FontAttributes.Bold
            });

            var epreuveLabel = new Label { FontSize = smallFontSize, FontAttributes = FontAttributes.Bold };
            // The raw KeyEpreuve value passes through SplitBetweenLettersAndDigitsConverter before
            // display.
            epreuveLabel.SetBinding(Label.TextProperty, new Binding
            {
                Path = "Transfert.KeyEpreuve",
                Converter = new SplitBetweenLettersAndDigitsConverter()
            });
            infosStackLayout.Children.Add(epreuveLabel);

            var errorLabel = new Label
            {
                FontSize = smallFontSize,
                TextColor = Color.Red
            };
            errorLabel.SetBinding(Label.TextProperty, new Binding
            {
                Path = "Transfert.ErreurTransfert"
            });
            // Text and visibility come from the same ErreurTransfert property. Visibility goes
            // through NullValueBoolConverter, so the label's presence follows that property's
            // value.
            errorLabel.SetBinding(IsVisibleProperty, new Binding
            {
                Path = "Transfert.ErreurTransfert",
                Converter = new NullValueBoolConverter()
            });
            infosStackLayout.Children.Add(errorLabel);

            var waitingLabel = new Label { FontSize = smallFontSize };
            waitingLabel.SetBinding(Label.TextProperty, GetResxBinding("ConnectionWaiting"));
            // Shown only while the row's transfer reports IsWaitingForConnexion.
            waitingLabel.SetBinding(IsVisibleProperty, new Binding
            {
                Path = "Transfert.IsWaitingForConnexion"
            });
            infosStackLayout.Children.Add(waitingLabel);

            var mainStack = new StackLayout();
            // This section and its e-mail button are visible only while the row item's IsExpanded
            // is true. Toggling it changes the row's height.
            mainStack.SetBinding(IsVisibleProperty, new Binding
            {
                Path = "IsExpanded"
            });

            var oralTitleSpan = new Span();
            oralTitleSpan.SetBinding(Span.TextProperty, GetResxBinding("SyncOralFile"));
            var oralLengthSpan = new Span();
            oralLengthSpan.SetBinding(Span.TextProperty, "Transfert.OralLength");
            var signTitleSpan = new Span();
            signTitleSpan.SetBinding(Span.TextProperty, GetResxBinding("SyncSignFile"));
            var signLengthSpan = new Span();
            signLengthSpan.SetBinding(Span.TextProperty, "Transfert.EmargementLength");
            var photoTitleSpan = new Span();
            photoTitleSpan.SetBinding(Span.TextProperty, GetResxBinding("SyncPhotoFile"));
            var photoLengthSpan = new Span();
            photoLengthSpan.SetBinding(Span.TextProperty, "Transfert.PhotoFichierLength");

            // One label joins three translated titles and three bound lengths, separated by " | ".
            // Each title is followed directly by its value, with no space added here.
            mainStack.Children.Add(new Label
            {
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                          oralTitleSpan,
                          oralLengthSpan,
                          new Span { Text = " | " },
                          signTitleSpan,
                          signLengthSpan,
                          new Span { Text = " | " },
                          photoTitleSpan,
                          photoLengthSpan
                    }
                },
                FontSize = smallFontSize
            });

            // Created per cell, so each expanded row has its own button whose parameter is that
            // row.
            mainStack.Children.Add(CreateSendByEmailButton());
            infosStackLayout.Children.Add(mainStack);

            grid.Children.Add(infosStackLayout);

            // Placed in row 1, column 1, so the line starts under the details and not under the
            // icons.
            var separator = new BoxView
            {
                BackgroundColor = Color.DarkGray,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 1
            };
            Grid.SetColumn(separator, 1);
            Grid.SetRow(separator, 1);
            grid.Children.Add(separator);

            // Shares row 0, column 1 with the details stack. Its End and Start alignment overlays
            // the toggle in the top-right corner of the row.
            var expandGrid = new Grid
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetColumn(expandGrid, 1);

            // The expand and collapse buttons share one cell and one ExpandCommand. Their
            // visibility bindings on IsExpanded are opposites, one direct and one through
            // InverseBooleanConverter.
            var expandButton = new ImageButton
            {
                Source = "down_expand_icon.png",
                HeightRequest = 50,
                WidthRequest = 50,
                Padding = 10,
                BackgroundColor = Color.Transparent
            };
            expandButton.SetBinding(ImageButton.CommandProperty, "ExpandCommand");
            expandButton.SetBinding(IsVisibleProperty, new Binding
            {
                Path = "IsExpanded",
                Converter = new InverseBooleanConverter()
            });
            // Both buttons use the same handler, so the list is updated after expanding and after
            // collapsing.
            expandButton.Clicked += ExpandButton_Clicked;
            expandGrid.Children.Add(expandButton);

            // Same image as the expand button, rotated 180 degrees to point up.
            var collapseButton = new ImageButton
            {
                Source = "down_expand_icon.png",
                HeightRequest = 50,
                WidthRequest = 50,
                Padding = 10,
                Rotation = 180,
                BackgroundColor = Color.Transparent
            };
            collapseButton.SetBinding(ImageButton.CommandProperty, "ExpandCommand");
            collapseButton.SetBinding(IsVisibleProperty, new Binding
            {
                Path = "IsExpanded"
            });
            collapseButton.Clicked += ExpandButton_Clicked;
            expandGrid.Children.Add(collapseButton);

            grid.Children.Add(expandGrid);

            cell.View = grid;

            return cell;
        }

        /// <summary>
        /// Shown with the file sizes of an expanded row: exports that row's files by e-mail.
        /// </summary>
        private Button CreateSendByEmailButton()
        {
            // Built for rows of both lists. The command always comes from listViewTransferts'
            // BindingContext, the same page view model the completed list inherits, and the
            // parameter is the current row.
            var button = new Button { FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Button)), TextColor = TabAccentColor, BackgroundColor = Color.Transparent, HorizontalOptions = LayoutOptions.Start };
            button.SetBinding(Button.TextProperty, GetResxBinding("SendByEmail"));
            button.SetBinding(Button.CommandProperty, new Binding("BindingContext.SendByEmailCommand", source: listViewTransferts));
            button.SetBinding(Button.CommandParameterProperty, new Binding("."));
            return button;
        }

        /// <summary>
        /// Same result as Translate; used by the queued-row template and the e-mail button.
        /// </summary>
        private static BindingBase GetResxBinding(string key)
        {
            return ((IMarkupExtension<BindingBase>)new ResxHelper { Text = key }).ProvideValue(null);
        }

        /// <summary>
        /// Builds one completed-transfer row with the same grid layout as the queued row. It
        /// differs in four ways: the send icon calls SendWithPopupCommand, a completion date
        /// replaces the error and waiting labels, and the toggles refresh the completed list.
        /// </summary>
        private object LoadCompletedTransfertTemplate()
        {
            // This local function hides the class-level Translate inside this method; both produce
            // the same kind of ResxHelper binding.
            BindingBase Translate(string key) =>
                ((IMarkupExtension<BindingBase>)new ResxHelper { Text = key }).ProvideValue(null);
            // Looked up once per created cell.
            double smallSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));

            var grid = new Grid
            {
                Padding = new Thickness(15),
                ColumnSpacing = 15,
                RowSpacing = 15
            };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

            // Actions column
            var actionsLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 15
            };

            // The send icon sits in its own StackLayout, so a tap anywhere on that layout triggers
            // the command.
            var sendLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            var sendTap = new TapGestureRecognizer();
            // The command lives on the page view model, not on the row item, so the binding
            // reaches it through the list view's BindingContext. The row itself is passed as
            // the parameter, the type the command takes.
            sendTap.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("BindingContext.SendWithPopupCommand", source: listViewTransferts));
            sendTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            sendLayout.GestureRecognizers.Add(sendTap);
            sendLayout.Children.Add(new Image
            {
                Source = "upload_icon.png",
                WidthRequest = 30,
                HeightRequest = 30,
                VerticalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit
            });
            actionsLayout.Children.Add(sendLayout);

            var deleteLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            // Also bound through listViewTransferts. Completed rows show the delete icon under the
            // same condition as queued rows.
            deleteLayout.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("BindingContext.IsProfilGestionnaireCentre", source: listViewTransferts));
            var deleteTap = new TapGestureRecognizer();
            deleteTap.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("BindingContext.DeleteErrorCommand", source: listViewTransferts));
            deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            deleteLayout.GestureRecognizers.Add(deleteTap);
            deleteLayout.Children.Add(new Image
            {
                Source = "trash_icon_blue",
                WidthRequest = 30,
                HeightRequest = 30
            });
            actionsLayout.Children.Add(deleteLayout);

            grid.Children.Add(actionsLayout);

            // Details column
            var detailsLayout = new StackLayout();
            Grid.SetColumn(detailsLayout, 1);

            var candidateLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };
            var candidateTitle = new Label
            {
                FontSize = smallSize,
                FontAttributes = FontAttributes.Bold
            };
            candidateTitle.SetBinding(Label.TextProperty, Translate("Candidate_ID"));
            candidateLayout.Children.Add(candidateTitle);
            var candidateCode = new Label
            {
                FontSize = smallSize,
                FontAttributes = FontAttributes.Bold
            };
            candidateCode.SetBinding(Label.TextProperty, new Binding("Transfert.CodeCandidat"));
            candidateLayout.Children.Add(candidateCode);
            detailsLayout.Children.Add(candidateLayout);

            var nameLabel = new Label
            {
                FontSize = smallSize,
                FontAttributes = FontAttributes.Bold
            };
            var nameText = new FormattedString();
            var firstNameSpan = new Span();
            firstNameSpan.SetBinding(Span.TextProperty, new Binding("Transfert.Prenom"));
            nameText.Spans.Add(firstNameSpan);
            nameText.Spans.Add(new Span { Text = " " });
            var lastNameSpan = new Span();
            lastNameSpan.SetBinding(Span.TextProperty, new Binding("Transfert.Nom"));
            nameText.Spans.Add(lastNameSpan);
            nameLabel.FormattedText = nameText;
            detailsLayout.Children.Add(nameLabel);

            // Obtains the converter through its IMarkupExtension ProvideValue with no service
            // provider. The cast throws InvalidCastException if that call returns something other
            // than an IValueConverter.
            var splitConverter = (IValueConverter)((IMarkupExtension)new SplitBetweenLettersAndDigitsConverter()).ProvideValue(null);
            var epreuveLabel = new Label
            {
                FontSize = smallSize,
                FontAttributes = FontAttributes.Bold
            };
            epreuveLabel.SetBinding(Label.TextProperty, new Binding("Transfert.KeyEpreuve", converter: splitConverter));
            detailsLayout.Children.Add(epreuveLabel);

            var dateLabel = new Label { FontSize = smallSize };
            // A date string prepared on the transfer item is shown as given; no formatting happens
            // here.
            dateLabel.SetBinding(Label.TextProperty, new Binding("Transfert.TransfertCompletionDateString"));
            detailsLayout.Children.Add(dateLabel);

            var filesLayout = new StackLayout();
            // Hidden until the row item's IsExpanded is true, as in the queued-row template.
            filesLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsExpanded"));
            var filesLabel = new Label { FontSize = smallSize };
            var filesText = new FormattedString();

            var oralTitleSpan = new Span();
            oralTitleSpan.SetBinding(Span.TextProperty, Translate("SyncOralFile"));
            filesText.Spans.Add(oralTitleSpan);
            var oralLengthSpan = new Span();
            oralLengthSpan.SetBinding(Span.TextProperty, new Binding("Transfert.OralLength"));
            filesText.Spans.Add(oralLengthSpan);
            filesText.Spans.Add(new Span { Text = " | " });

            var signTitleSpan = new Span();
            signTitleSpan.SetBinding(Span.TextProperty, Translate("SyncSignFile"));
            filesText.Spans.Add(signTitleSpan);
            var signLengthSpan = new Span();
            signLengthSpan.SetBinding(Span.TextProperty, new Binding("Transfert.EmargementLength"));
            filesText.Spans.Add(signLengthSpan);
            filesText.Spans.Add(new Span { Text = " | " });

            var photoTitleSpan = new Span();
            photoTitleSpan.SetBinding(Span.TextProperty, Translate("SyncPhotoFile"));
            filesText.Spans.Add(photoTitleSpan);
            var photoLengthSpan = new Span();
            photoLengthSpan.SetBinding(Span.TextProperty, new Binding("Transfert.PhotoFichierLength"));
            filesText.Spans.Add(photoLengthSpan);

            filesLabel.FormattedText = filesText;
            filesLayout.Children.Add(filesLabel);
            filesLayout.Children.Add(CreateSendByEmailButton());
            detailsLayout.Children.Add(filesLayout);

            grid.Children.Add(detailsLayout);

            // Separator
            var separator = new BoxView
            {
                BackgroundColor = Color.DarkGray,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 1
            };
            Grid.SetColumn(separator, 1);
            Grid.SetRow(separator, 1);
            grid.Children.Add(separator);

            // Expand buttons
            var expandGrid = new Grid
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetColumn(expandGrid, 1);

            // Obtained the same way as splitConverter, and used only by the expand button's
            // visibility binding.
            var inverseConverter = (IValueConverter)((IMarkupExtension)new InverseBooleanConverter()).ProvideValue(null);
            var expandButton = new ImageButton
            {
                Source = "down_expand_icon.png",
                HeightRequest = 50,
                WidthRequest = 50,
                Padding = new Thickness(10),
                BackgroundColor = Color.Transparent
            };
            expandButton.SetBinding(ImageButton.CommandProperty, new Binding("ExpandCommand"));
            expandButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsExpanded", converter: inverseConverter));
            // Both toggles of a completed row call CompletedExpandButton_Clicked, which acts on
            // listViewCompletedTransferts and not on the queued list.
            expandButton.Clicked += CompletedExpandButton_Clicked;
            expandGrid.Children.Add(expandButton);

            var collapseButton = new ImageButton
            {
                Source = "down_expand_icon.png",
                HeightRequest = 50,
                WidthRequest = 50,
                Padding = new Thickness(10),
                Rotation = 180,
                BackgroundColor = Color.Transparent
            };
            collapseButton.SetBinding(ImageButton.CommandProperty, new Binding("ExpandCommand"));
            collapseButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsExpanded"));
            collapseButton.Clicked += CompletedExpandButton_Clicked;
            expandGrid.Children.Add(collapseButton);

            grid.Children.Add(expandGrid);

            // Unlike the queued-row template, the cell is created last and wraps the finished
            // grid.
            return new ViewCell { View = grid };
        }
    }
}
