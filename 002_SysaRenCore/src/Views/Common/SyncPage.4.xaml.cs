using System;
using SysaRen.Core.Converters;
using SysaRen.Core.Helpers;
using SysaRen.Core.Managers;
using SysaRen.Core.Services;
using SysaRen.Core.ViewModels.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaRen.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SyncPage : ContentPage
    {

        public SyncPage()
        {
            NavigationPage.SetBackButtonTitle(this, "");

            // The view model is assigned before InitializeComponent, so bindings declared in the
            // XAML resolve against it from the start.
            BindingContext = new SyncViewModel(new DataService(), new PopupService(this));

            AppManager._isConnectionModuleVisible = true;

            InitializeComponent();

            // This must run after InitializeComponent, because listViewTransferts exists only once
            // the XAML is loaded. The factory runs for every cell the list creates, so everything
            // below is built once per row.
            listViewTransferts.ItemTemplate = new DataTemplate(() =>
            {
                // The named size is looked up again each time a cell is built, and every label in
                // the row shares it.
                var smallFontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));

                var cell = new ViewCell();
                // Row 0 holds the content. Row 1 is one unit high and holds only the separator
                // line.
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
                // A cell's BindingContext is its row item, so page-level commands are reached
                // through the list view's BindingContext instead.
                uploadIconTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding
                {
                    Source = listViewTransferts,
                    Path = "BindingContext.SendCommand"
                });
                // The path "." hands the row item itself to the command as its parameter.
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
                // The visibility comes from the page view model, so the delete action appears on
                // every row or on none of them.
                deleteImageStackLayout.SetBinding(IsVisibleProperty, new Binding
                {
                    Source = listViewTransferts,
                    Path = "BindingContext.IsProfilGestionnaireCentre"
                });

                var deleteIconTapGestureRecognizer = new TapGestureRecognizer
                {
                    NumberOfTapsRequired = 1
                };
                deleteIconTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding
                {
                    Source = listViewTransferts,
                    Path = "BindingContext.DeleteErrorCommand"
                });
                // Like the upload action, the row item itself is the command parameter.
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

                // With no row or column set, the actions sit in column 0, row 0, whose width is
                // sized to them.
                grid.Children.Add(actionsStackLayout);

                var infosStackLayout = new StackLayout();
                // The details go in the star column, which takes the width the actions leave.
                Grid.SetColumn(infosStackLayout, 1);

                var candidateStackLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0
                };

                var candidateIdLabel = new Label { FontSize = smallFontSize, FontAttributes = FontAttributes.Bold };
                // Resource text is used here through a binding rather than a fixed string, so it
                // goes through the same helper as the other labels.
                candidateIdLabel.SetBinding(Label.TextProperty, GetResxBinding("Candidate_ID"));
                candidateStackLayout.Children.Add(candidateIdLabel);

                var candidateCodeLabel = new Label { FontSize = smallFontSize, FontAttributes = FontAttributes.Bold };
                candidateCodeLabel.SetBinding(Label.TextProperty, "Transfert.CodeCandidat");
                candidateStackLayout.Children.Add(candidateCodeLabel);

                infosStackLayout.Children.Add(candidateStackLayout);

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
                // The same error value drives both the text and, through the converter, whether
                // the label is shown.
                errorLabel.SetBinding(IsVisibleProperty, new Binding
                {
                    Path = "Transfert.ErreurTransfert",
                    Converter = new NullValueBoolConverter()
                });
                infosStackLayout.Children.Add(errorLabel);

                var waitingLabel = new Label { FontSize = smallFontSize };
                waitingLabel.SetBinding(Label.TextProperty, GetResxBinding("ConnectionWaiting"));
                // The waiting text shows only while the row's IsWaitingForConnexion is true.
                waitingLabel.SetBinding(IsVisibleProperty, new Binding
                {
                    Path = "Transfert.IsWaitingForConnexion"
                });
                infosStackLayout.Children.Add(waitingLabel);

                var mainStack = new StackLayout();
                // The file counts belong to the row item's IsExpanded, so each row expands on its
                // own.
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

                // Each title span is placed right before its count with no spacer in between. Only
                // the " | " spans separate the three groups.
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

                infosStackLayout.Children.Add(mainStack);

                grid.Children.Add(infosStackLayout);

                var separator = new BoxView
                {
                    BackgroundColor = Color.DarkGray,
                    VerticalOptions = LayoutOptions.Start,
                    HeightRequest = 1
                };
                // Row 1, column 1 puts the line under the details only, leaving the action column
                // without a line.
                Grid.SetColumn(separator, 1);
                Grid.SetRow(separator, 1);
                grid.Children.Add(separator);

                // This grid shares column 1 with the details and is pinned to the top-right
                // corner, so the buttons sit over that area rather than taking space of their own.
                var expandGrid = new Grid
                {
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.End
                };
                Grid.SetColumn(expandGrid, 1);

                var expandButton = new ImageButton
                {
                    Source = "down_expand_icon.png",
                    HeightRequest = 50,
                    WidthRequest = 50,
                    Padding = 10,
                    BackgroundColor = Color.Transparent
                };
                // This is bound relative to the row item, so ExpandCommand is looked up on the row
                // and not on the page view model.
                expandButton.SetBinding(ImageButton.CommandProperty, "ExpandCommand");
                // The expand and collapse buttons share one cell of expandGrid. Because their
                // visibilities are inverses of IsExpanded, only one of them shows at a time.
                expandButton.SetBinding(IsVisibleProperty, new Binding
                {
                    Path = "IsExpanded",
                    Converter = new InverseBooleanConverter()
                });
                // Clicked fires in addition to the bound command, so both run on a tap.
                expandButton.Clicked += ExpandButton_Clicked;
                expandGrid.Children.Add(expandButton);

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
                // Both buttons share one handler and one command, so a tap toggles the row
                // whichever state it is in.
                collapseButton.Clicked += ExpandButton_Clicked;
                expandGrid.Children.Add(collapseButton);

                grid.Children.Add(expandGrid);

                cell.View = grid;

                return cell;
            });
        }

        private static BindingBase GetResxBinding(string key)
        {
            // This calls the markup extension from code with a null service provider. It therefore
            // only works as long as ResxHelper does not depend on that provider.
            return ((IMarkupExtension<BindingBase>)new ResxHelper { Text = key }).ProvideValue(null);
        }
    }
}
