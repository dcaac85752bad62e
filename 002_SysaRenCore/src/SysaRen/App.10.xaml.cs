/*
 * Builds the shared control template for sheet pages. It is a two-row grid: the header row holds a
 * back arrow, a title and a done icon, and the remaining row shows the page's own content through
 * a ContentPresenter. Each header element binds through TemplateBinding to the templated page's
 * BindingContext, so that view model must expose BackPressed, SaveModifs, FullName and
 * SheetIsReadOnly. The PrimaryColor and PrimaryColor50 keys must exist in the application
 * resources when the template is applied.
 */
using SysaRen.Core.Helpers;
using SysaRen.Core.Resources;
using Xamarin.Forms;

namespace SysaRen
{
    public partial class App : Application
    {
        internal ControlTemplate CreateSheetPageTemplate()
        {
            // The factory lambda runs each time the template is applied, so every page gets its
            // own element tree and reads the colors at that moment.
            return new ControlTemplate(() =>
            {
                var layout = new Grid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    ColumnSpacing = 0,
                    RowSpacing = 0
                };
                // Row 0 is a fixed 56-unit header, and the star row below it takes all remaining
                // height for the content.
                layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(56) });
                layout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

                var header = new StackLayout
                {
                    BackgroundColor = (Color)Resources["PrimaryColor"],
                    Orientation = StackOrientation.Horizontal
                };
                Grid.SetRow(header, 0);

                var backImage = new Image
                {
                    Source = "back_arrow_icon.png",
                    WidthRequest = 28,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(20, 0, 0, 0)
                };
                var backTap = new TapGestureRecognizer();
                // TemplateBinding resolves against the templated page, so this path reaches the
                // page's view model command rather than the header's own binding context.
                backTap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("BindingContext.BackPressed"));
                backImage.GestureRecognizers.Add(backTap);
                header.Children.Add(backImage);

                var titleLabel = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    VerticalOptions = LayoutOptions.Center,
                    TextColor = Color.White,
                    Margin = new Thickness(20, 0, 0, 0)
                };
                titleLabel.SetBinding(Label.TextProperty, new TemplateBinding("BindingContext.FullName"));
                header.Children.Add(titleLabel);

                var actions = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };

                // These two triggers toggle the done icon's container on SheetIsReadOnly, showing
                // it for False and hiding it for True.
                var editableTrigger = new DataTrigger(typeof(StackLayout))
                {
                    Binding = new TemplateBinding("BindingContext.SheetIsReadOnly"),
                    Value = "False"
                };
                editableTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                actions.Triggers.Add(editableTrigger);

                var readOnlyTrigger = new DataTrigger(typeof(StackLayout))
                {
                    Binding = new TemplateBinding("BindingContext.SheetIsReadOnly"),
                    Value = "True"
                };
                readOnlyTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                actions.Triggers.Add(readOnlyTrigger);

                var doneImage = new Image
                {
                    Source = "done_icon.png",
                    WidthRequest = 28,
                    Margin = new Thickness(10, 0, 10, 0),
                    VerticalOptions = LayoutOptions.Center
                };
                var doneTap = new TapGestureRecognizer();
                doneTap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("BindingContext.SaveModifs"));
                doneImage.GestureRecognizers.Add(doneTap);
                actions.Children.Add(doneImage);

                // Added after the title, the actions layout uses EndAndExpand to take the leftover
                // width, which pushes the done icon to the right edge.
                header.Children.Add(actions);
                layout.Children.Add(header);

                var content = new ContentPresenter
                {
                    BackgroundColor = (Color)Resources["PrimaryColor50"],
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // Places the page content in the star row, directly below the header.
                Grid.SetRow(content, 1);
                layout.Children.Add(content);

                return layout;
            });
        }
    }
}
