/*
 * Builds the shared page chrome for the app in code: a two-row grid with a fixed-height header bar
 * on top and the templated page's own content below. The header holds a burger icon, a back arrow,
 * a bound title and a right-aligned group of search and more icons. Taps on the burger and back
 * icons go to the OnOpenBurger and BackButtonTapped handlers. The back arrow's visibility, the
 * title and the search and more commands are all read through TemplateBinding from the
 * BindingContext of the page that uses this template.
 */
using SysaRen.Core.Controls;
using SysaRen.Core.Helpers;
using SysaRen.Core.Resources;
using SysaRen.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SysaRen
{
    public partial class App : Application
    {
        private View CreatePageTemplateContent()
        {
            var grid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            // Row 0 is fixed at 56 units for the header bar, and row 1 takes all remaining height,
            // so the presenter fills the rest of the page.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(56) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var header = new StackLayout
            {
                BackgroundColor = (Color)Resources["PrimaryColor"],
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetRow(header, 0);

            var burgerImage = new Image
            {
                Source = "burger_icon.png",
                WidthRequest = 28,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(20, 0, 0, 0)
            };
            var burgerTap = new TapGestureRecognizer();
            burgerTap.Tapped += OnOpenBurger;
            burgerImage.GestureRecognizers.Add(burgerTap);
            header.Children.Add(burgerImage);

            var backImage = new Image
            {
                Source = "back_arrow_icon.png",
                WidthRequest = 28,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(15, 0, 0, 0)
            };
            // TemplateBinding resolves against the templated parent, so this path reads
            // NeedIOSBackButton from the page's view model, and the arrow is hidden whenever that
            // value is false.
            backImage.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("BindingContext.NeedIOSBackButton"));
            var backTap = new TapGestureRecognizer();
            backTap.Tapped += BackButtonTapped;
            backImage.GestureRecognizers.Add(backTap);
            header.Children.Add(backImage);

            var titleLabel = new Label
            {
                Margin = new Thickness(20, 0, 0, 0),
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold
            };
            titleLabel.SetBinding(Label.TextProperty, new TemplateBinding("BindingContext.Title"));
            header.Children.Add(titleLabel);

            var actions = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Spacing = 20,
                Margin = new Thickness(10, 0, 10, 0)
            };

            var searchImage = new Image
            {
                Source = "search_icon.png",
                WidthRequest = 28,
                VerticalOptions = LayoutOptions.Center
            };
            var searchTap = new TapGestureRecognizer();
            // The tap runs whatever command the page's view model exposes as Search, so each page
            // supplies its own search behaviour through the same header.
            searchTap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("BindingContext.Search"));
            searchImage.GestureRecognizers.Add(searchTap);
            actions.Children.Add(searchImage);

            var moreImage = new Image
            {
                Source = "more_icon.png",
                WidthRequest = 28,
                VerticalOptions = LayoutOptions.Center
            };
            var moreTap = new TapGestureRecognizer();
            // The more icon works the same way, using the view model's Settings command.
            moreTap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("BindingContext.Settings"));
            moreImage.GestureRecognizers.Add(moreTap);
            actions.Children.Add(moreImage);

            header.Children.Add(actions);
            grid.Children.Add(header);

            // The ContentPresenter shows the Content of the page or view that uses this template,
            // placed in row 1 under the header on the "PrimaryColor50" background.
            var presenter = new ContentPresenter
            {
                BackgroundColor = (Color)Resources["PrimaryColor50"],
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(presenter, 1);
            grid.Children.Add(presenter);

            return grid;
        }
    }
}
