/*
 * Builds in code a page layout with two rows: a 56-unit coloured navigation bar and a content area
 * below it. The bar holds a back arrow, a title and a save icon. Each of these binds through
 * TemplateBinding to the BindingContext of the control that uses the template, reading
 * BackPressed, FullName, SaveModifs and SheetIsReadOnly. The page's own content is shown in the
 * second row by a ContentPresenter.
 */
namespace SysaRen
{
    using Xamarin.Forms;

    public partial class App
    {
        /// <summary>
        /// Each call builds a fresh Grid tree and returns it as object, so callers must cast the
        /// result or wrap it themselves.
        /// </summary>
        private object LoadSheetPageTemplate()
        {
            Grid grid = new Grid();
            grid.VerticalOptions = LayoutOptions.FillAndExpand;
            grid.HorizontalOptions = LayoutOptions.FillAndExpand;
            grid.ColumnSpacing = 0;
            grid.RowSpacing = 0;
            // The first row is fixed at 56 units for the bar, and the star row gives all remaining
            // height to the content.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(56) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            StackLayout navBar = new StackLayout();
            Grid.SetRow(navBar, 0);
            // Resources must hold a Color under PrimaryColor. Otherwise the dictionary lookup
            // throws, or the cast fails.
            navBar.BackgroundColor = (Color)Resources["PrimaryColor"];
            navBar.Orientation = StackOrientation.Horizontal;

            Image backImage = new Image();
            backImage.Source = ImageSource.FromFile("back_arrow_icon.png");
            backImage.WidthRequest = 28;
            backImage.VerticalOptions = LayoutOptions.Center;
            backImage.Margin = new Thickness(15, 0, 0, 0);
            TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
            // Tapping the arrow runs whatever command the templated control's BindingContext
            // exposes as BackPressed. With no such property, the tap does nothing.
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("BindingContext.BackPressed"));
            backImage.GestureRecognizers.Add(tapGestureRecognizer);
            navBar.Children.Add(backImage);

            Label bookLabel = new Label();
            bookLabel.SetBinding(Label.TextProperty, new TemplateBinding("BindingContext.FullName"));
            bookLabel.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            bookLabel.VerticalOptions = LayoutOptions.Center;
            bookLabel.TextColor = Color.White;
            bookLabel.Margin = new Thickness(20, 0, 0, 0);
            navBar.Children.Add(bookLabel);

            StackLayout editButtonsStack = new StackLayout();
            editButtonsStack.Orientation = StackOrientation.Horizontal;
            // EndAndExpand takes the bar's leftover width, which pushes the save icon to the right
            // edge.
            editButtonsStack.HorizontalOptions = LayoutOptions.EndAndExpand;

            // The two triggers switch the edit icons by the SheetIsReadOnly value: shown on
            // "False" and hidden on "True". Any other value leaves IsVisible at its default of
            // true.
            DataTrigger trigger = new DataTrigger(typeof(StackLayout));
            trigger.Binding = new TemplateBinding("BindingContext.SheetIsReadOnly");
            trigger.Value = "False";
            trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            editButtonsStack.Triggers.Add(trigger);

            DataTrigger trigger1 = new DataTrigger(typeof(StackLayout));
            trigger1.Binding = new TemplateBinding("BindingContext.SheetIsReadOnly");
            trigger1.Value = "True";
            trigger1.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            editButtonsStack.Triggers.Add(trigger1);

            Image ok = new Image();
            ok.Source = ImageSource.FromFile("done_icon.png");
            ok.WidthRequest = 28;
            ok.Margin = new Thickness(10, 0, 10, 0);
            ok.VerticalOptions = LayoutOptions.Center;
            TapGestureRecognizer tapGestureRecognizer1 = new TapGestureRecognizer();
            // Tapping the done icon runs the SaveModifs command.
            tapGestureRecognizer1.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("BindingContext.SaveModifs"));
            ok.GestureRecognizers.Add(tapGestureRecognizer1);
            editButtonsStack.Children.Add(ok);

            navBar.Children.Add(editButtonsStack);
            grid.Children.Add(navBar);

            ContentPresenter contentPresenter = new ContentPresenter();
            // The lookup needs a Color stored under PrimaryColor50.
            contentPresenter.BackgroundColor = (Color)Resources["PrimaryColor50"];
            contentPresenter.VerticalOptions = LayoutOptions.FillAndExpand;
            contentPresenter.HorizontalOptions = LayoutOptions.FillAndExpand;
            Grid.SetColumn(contentPresenter, 0);
            // Row 1 puts the templated content under the bar rather than over it.
            Grid.SetRow(contentPresenter, 1);
            grid.Children.Add(contentPresenter);

            return grid;
        }
    }
}
