using SysaRen.Core.Converters;
using SysaRen.Core.Helpers;
using SysaRen.Core.Interfaces.repositories;
using SysaRen.Core.Models;
using SysaRen.Core.Views.Common.Popups;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaRen.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SyncPage : ContentPage
    {
        public SyncPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds each completed-transfer row in code; the factory runs once per cell, so every row
        /// gets its own views and bindings, with the row item as the binding context.
        /// </summary>
        private DataTemplate CreateCompletedTransfertTemplate()
        {
            return new DataTemplate(() =>
            {
                // Goes through the markup extension's ProvideValue so the resource lookup yields a
                // binding, the same as the XAML form; passing null works only if the extension
                // never reads the service provider.
                BindingBase Translate(string key) =>
                    ((IMarkupExtension<BindingBase>)new ResxHelper { Text = key }).ProvideValue(null);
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
                // A one-unit-high row holds only the separator. The second row stays this thin no
                // matter what else is in the grid.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

                // Actions column
                var actionsLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 15
                };

                var sendLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
                var sendTap = new TapGestureRecognizer();
                // The command lives on the page view model, not on the row item, so the binding
                // reaches it through the list view's BindingContext. The row itself is passed as
                // the parameter.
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
                // The delete action shows only when the page view model reports the centre-manager
                // profile; for other profiles the icon and its tap are both hidden.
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
                // The details stack has no row set, so it sits in row 0 beside the actions in
                // column 0, which keeps its natural width.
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
                // A literal space between the first-name and last-name spans; if either value is
                // null, that span is empty and the space stays.
                nameText.Spans.Add(new Span { Text = " " });
                var lastNameSpan = new Span();
                lastNameSpan.SetBinding(Span.TextProperty, new Binding("Transfert.Nom"));
                nameText.Spans.Add(lastNameSpan);
                nameLabel.FormattedText = nameText;
                detailsLayout.Children.Add(nameLabel);

                // The converter is obtained through its markup-extension entry point, the same
                // path XAML takes, and one instance is shared by every binding in this row.
                var splitConverter = (IValueConverter)((IMarkupExtension)new SplitBetweenLettersAndDigitsConverter()).ProvideValue(null);
                var epreuveLabel = new Label
                {
                    FontSize = smallSize,
                    FontAttributes = FontAttributes.Bold
                };
                // The raw exam key goes through the letter/digit split converter before it is
                // displayed.
                epreuveLabel.SetBinding(Label.TextProperty, new Binding("Transfert.KeyEpreuve", converter: splitConverter));
                detailsLayout.Children.Add(epreuveLabel);

                var dateLabel = new Label { FontSize = smallSize };
                dateLabel.SetBinding(Label.TextProperty, new Binding("Transfert.TransfertCompletionDateString"));
                detailsLayout.Children.Add(dateLabel);

                var filesLayout = new StackLayout();
                // File sizes show only while the row item's IsExpanded is true, and the expand and
                // collapse buttons below switch with the same flag.
                filesLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsExpanded"));
                var filesLabel = new Label { FontSize = smallSize };
                var filesText = new FormattedString();

                var oralTitleSpan = new Span();
                oralTitleSpan.SetBinding(Span.TextProperty, Translate("SyncOralFile"));
                filesText.Spans.Add(oralTitleSpan);
                var oralLengthSpan = new Span();
                oralLengthSpan.SetBinding(Span.TextProperty, new Binding("Transfert.OralLength"));
                filesText.Spans.Add(oralLengthSpan);
                // Separators between the three title/size pairs, so the sizes read as oral |
                // signature | photo.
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
                detailsLayout.Children.Add(filesLayout);

                grid.Children.Add(detailsLayout);

                // Separator
                var separator = new BoxView
                {
                    BackgroundColor = Color.DarkGray,
                    VerticalOptions = LayoutOptions.Start,
                    HeightRequest = 1
                };
                // Column 1 and row 1 together keep the line under the details and clear of the
                // actions column.
                Grid.SetColumn(separator, 1);
                Grid.SetRow(separator, 1);
                grid.Children.Add(separator);

                // Expand buttons
                var expandGrid = new Grid
                {
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.End
                };
                // Same cell as the details, aligned to the top end, so the expand arrow sits over
                // the top-right of the details text.
                Grid.SetColumn(expandGrid, 1);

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
                // Exactly one of the two buttons is visible at a time: the inverse converter hides
                // this one while the row is expanded.
                expandButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsExpanded", converter: inverseConverter));
                // Besides the row command, the click goes to a page handler as well; both run on
                // every tap.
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
                // Collapse binds the same ExpandCommand, so that command must toggle IsExpanded
                // and not just set it.
                collapseButton.SetBinding(ImageButton.CommandProperty, new Binding("ExpandCommand"));
                collapseButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsExpanded"));
                collapseButton.Clicked += CompletedExpandButton_Clicked;
                expandGrid.Children.Add(collapseButton);

                grid.Children.Add(expandGrid);

                return new ViewCell { View = grid };
            });
        }
    }
}
