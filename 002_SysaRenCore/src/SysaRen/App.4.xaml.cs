/*
 * Builds in code a page frame with a fixed header bar above a content area. LoadPageTemplate
 * returns a two-row grid: the top row holds a burger icon, a back arrow and a title, and the
 * bottom row holds a ContentPresenter. Taps on the two icons go to OnOpenBurger and
 * BackButtonTapped, while the title and the back arrow's visibility come through TemplateBinding
 * from the page using the template.
 */
using Xamarin.Forms;

namespace SysaRen
{
    public partial class App : Application
    {
        /// <summary>
        /// A new view tree is built on each call; its TemplateBinding paths resolve against the
        /// templated parent.
        /// </summary>
        private View LoadPageTemplate()
        {
            var grid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            // Row 0 is fixed at 56 units for the header; row 1 takes all remaining height for page
            // content.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(56) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // The "PrimaryColor" and "PrimaryColor50" keys must exist in Resources, because the
            // indexer lookup and Color cast need them.
            var headerLayout = new StackLayout
            {
                BackgroundColor = (Color)Resources["PrimaryColor"],
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetRow(headerLayout, 0);

            var burgerImage = new Image
            {
                Source = ImageSource.FromFile("burger_icon.png"),
                Margin = new Thickness(20, 0, 0, 0),
                WidthRequest = 28,
                VerticalOptions = LayoutOptions.Center
            };
            var burgerTap = new TapGestureRecognizer();
            burgerTap.Tapped += OnOpenBurger;
            burgerImage.GestureRecognizers.Add(burgerTap);
            headerLayout.Children.Add(burgerImage);

            var backImage = new Image
            {
                Source = ImageSource.FromFile("back_arrow_icon.png"),
                WidthRequest = 28,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(15, 0, 0, 0)
            };
            // Visibility follows NeedIOSBackButton on the templated parent's BindingContext.
            backImage.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("BindingContext.NeedIOSBackButton"));
            var backTap = new TapGestureRecognizer();
            backTap.Tapped += BackButtonTapped;
            backImage.GestureRecognizers.Add(backTap);
            headerLayout.Children.Add(backImage);

            var titleLabel = new Label
            {
                Margin = new Thickness(20, 0, 0, 0),
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold
            };
            // The header text comes from the templated page's Title.
            titleLabel.SetBinding(Label.TextProperty, new TemplateBinding("Title"));
            headerLayout.Children.Add(titleLabel);

            grid.Children.Add(headerLayout);

            // The templated page's own content is placed here, below the header.
            var contentPresenter = new ContentPresenter
            {
                BackgroundColor = (Color)Resources["PrimaryColor50"],
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(contentPresenter, 1);
            grid.Children.Add(contentPresenter);

            return grid;
        }
    }
}
