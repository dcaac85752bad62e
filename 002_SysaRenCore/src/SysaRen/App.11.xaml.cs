/*
 * Builds in code the layout for a page control template: a two-row grid whose top row holds a
 * coloured header with a tappable back arrow and the bound page title, and whose lower row shows
 * the templated page's own content.
 */
using Xamarin.Forms;

namespace SysaRen
{
    public partial class App : Xamarin.Forms.Application
    {
        /// <summary>
        /// Builds the page template: a header row with a back arrow and the page title,
        /// and the page content below it.
        /// </summary>
        private object LoadPageHeaderTemplate()
        {
            var grid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            // The header row is fixed at 56 units. The Star row takes all remaining height for the
            // content.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(56) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // The header colour comes from the application's "PrimaryColor" resource, so that key
            // must exist before this method runs.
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
                Margin = new Thickness(15, 0, 0, 0)
            };
            var backTap = new TapGestureRecognizer();
            // TemplateBinding resolves against the templated page, so a tap runs the BackPressed
            // command on that page's binding context.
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
            // The title follows the templated page's Title property, including later changes.
            titleLabel.SetBinding(Label.TextProperty, new TemplateBinding("Title"));
            header.Children.Add(titleLabel);

            grid.Children.Add(header);

            var presenter = new ContentPresenter
            {
                BackgroundColor = (Color)Resources["PrimaryColor50"],
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(presenter, 0);
            // The ContentPresenter in row 1 is where the page's own content appears below the
            // header.
            Grid.SetRow(presenter, 1);
            grid.Children.Add(presenter);

            return grid;
        }
    }
}
