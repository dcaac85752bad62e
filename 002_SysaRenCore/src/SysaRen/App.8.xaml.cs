/*
 * Builds, in code, a control template for search pages. It is a two-row grid: the top bar holds a
 * back arrow and a search entry, and the templated page content is presented below. Both controls
 * bind through TemplateBinding to the templated parent's BindingContext, so that object supplies
 * BackPressed and ResearchText. A name scope on the grid lets the entry be looked up by name.
 */
using SysaRen.Core.Helpers;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using SysaRen.Core.Controls;

namespace SysaRen
{
    public partial class App : Application
    {
        private static View LoadSearchTemplate()
        {
            var grid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            // The header row is fixed at 56 units, and the star row gives all remaining height to
            // the presenter.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(56) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var header = new StackLayout
            {
                BackgroundColor = (Color)Application.Current.Resources["PrimaryColor"],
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
            // TemplateBinding resolves against the control using this template, so BackPressed
            // must be a command on that control's BindingContext.
            backTap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("BindingContext.BackPressed"));
            backImage.GestureRecognizers.Add(backTap);
            header.Children.Add(backImage);

            var searchEntry = new CustomEntry
            {
                StyleId = "ResearchEntry",
                BackgroundColor = Color.Transparent,
                PlaceholderColor = Color.FromHex("#99CFF9"),
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.White,
                Margin = new Thickness(20, 0, 0, 0)
            };
            searchEntry.SetValue(CustomEntry.HasFocusProperty, true);
            searchEntry.SetBinding(Entry.TextProperty, new TemplateBinding("BindingContext.ResearchText"));
            // The markup extension is invoked by hand, outside XAML, to get a binding for the
            // localized placeholder keyed by "Search".
            searchEntry.SetBinding(Entry.PlaceholderProperty, ((IMarkupExtension<BindingBase>)new ResxHelper { Text = "Search" }).ProvideValue(null));
            searchEntry.FontSize = Device.GetNamedSize(NamedSize.Medium, searchEntry);
            header.Children.Add(searchEntry);
            grid.Children.Add(header);

            var presenter = new ContentPresenter
            {
                BackgroundColor = (Color)Application.Current.Resources["PrimaryColor50"],
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(presenter, 1);
            grid.Children.Add(presenter);

            // Registering the entry under "ResearchEntry" in the grid's own scope lets FindByName
            // on the grid return it.
            var nameScope = new NameScope();
            NameScope.SetNameScope(grid, nameScope);
            ((INameScope)nameScope).RegisterName("ResearchEntry", searchEntry);

            return grid;
        }
    }
}
