/*
 * Builds a control template for pages: a 56-unit header bar showing the page's title and a
 * tappable save icon, above a content area that fills the remaining height. Both background colors
 * are read from the application's resources when the template is instantiated, so those keys must
 * be defined by then.
 */
using Xamarin.Forms;

namespace SysaRen
{
	public partial class App : Application
	{
		public ControlTemplate Test()
		{
			// The factory runs each time the template is applied, so every page gets its own
			// label, recognizer and grid.
			return new ControlTemplate(() => {
				var title = new Label()
				{
					FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
					Margin = new Thickness(20, 0, 0, 0),
					VerticalOptions = LayoutOptions.Center,
					TextColor = Color.White,
					FontAttributes = FontAttributes.Bold
				};
				// TemplateBinding resolves against the templated page, so the label shows that
				// page's Title.
				title.SetBinding(Label.TextProperty, new TemplateBinding("Title"));

				var save = new TapGestureRecognizer();
				// The path goes through the page's BindingContext, so the view model must expose
				// SaveModifs for the icon tap to run anything.
				save.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("BindingContext.SaveModifs"));

				return new Grid()
				{
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					ColumnSpacing = 0,
					RowSpacing = 0,
					RowDefinitions =
					{
						new RowDefinition { Height = 56 },
						new RowDefinition { Height = GridLength.Star }
					},
					Children =
				{
					{
						new StackLayout()
						{
							BackgroundColor = (Color)Resources["PrimaryColor"], Orientation = StackOrientation.Horizontal,
							Children =
							{
								title,
								new Image()
								{
									Source = "done_icon.png",
									HorizontalOptions = LayoutOptions.EndAndExpand,
									WidthRequest = 28,
									Margin = new Thickness(10, 0, 10, 0),
									VerticalOptions = LayoutOptions.Center,
									GestureRecognizers =
									{
										save
									}
								}
							}
						}, 0, 0
					},
					{
						new ContentPresenter()
						{
							// Row 1 is star-sized, so the presenter holding the page's own content
							// takes all height below the header.
							BackgroundColor = (Color)Resources["PrimaryColor50"],
							VerticalOptions = LayoutOptions.FillAndExpand,
							HorizontalOptions = LayoutOptions.FillAndExpand
						}, 0, 1
					}
				}
				};
			});
		}
	}
}
