using SysaRen.Core.Controls;
using SysaRen.Core.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;

namespace SysaRen.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SyncPage : ContentPage
    {
        /// <summary>
        /// Shared by the unselected tab text and the selected tab underline so both use one accent.
        /// </summary>
        private static readonly Color TabAccentColor = Color.FromHex("#62a4ed");

        private CustomListView listViewTransferts;
        private CustomListView listViewCompletedTransferts;

        public SyncPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the page in code, hiding the generated XAML InitializeComponent; every binding
        /// path names a view-model property.
        /// </summary>
        private void InitializeComponent()
        {
            SetBinding(TitleProperty, "MyTitle");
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

        private static object FindAppResource(string key)
        {
            // Throws if the key is absent from the application resources, so page construction
            // fails.
            return Application.Current.Resources[key];
        }

        private static BindingBase Translate(string key)
        {
            return ((IMarkupExtension<BindingBase>)new ResxHelper { Text = key }).ProvideValue(null);
        }

        private static TapGestureRecognizer CreateTap(string commandPath)
        {
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            return tap;
        }

        private static Label CreateTabLabel(string textKey, string selectedPath)
        {
            var label = new Label { FontAttributes = FontAttributes.Bold };
            label.SetBinding(Label.TextProperty, Translate(textKey));

            // Trigger values are strings; a bound bool compares equal to "false" or "true" through
            // type conversion.
            var unselected = new DataTrigger(typeof(Label)) { Binding = new Binding(selectedPath), Value = "false" };
            unselected.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = TabAccentColor });
            label.Triggers.Add(unselected);

            var selected = new DataTrigger(typeof(Label)) { Binding = new Binding(selectedPath), Value = "true" };
            selected.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Black });
            label.Triggers.Add(selected);

            return label;
        }

        private static BoxView CreateTabUnderline(string selectedPath)
        {
            var underline = new BoxView
            {
                HeightRequest = 3,
                BackgroundColor = TabAccentColor,
                VerticalOptions = LayoutOptions.End
            };
            // The underline shows only for the tab whose visibility flag is true.
            underline.SetBinding(IsVisibleProperty, selectedPath);
            return underline;
        }
    }
}
