/*
 * Main menu page that binds a view model taken from DependencyService, hides the navigation bar
 * and turns taps into MessagingCenter messages. While the page is visible it listens on
 * App.ViewRefreshHandler to rebuild its XAML.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SysaRen.Core.ViewModels.Common;

namespace SysaRen.Core.Views.Common
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainMenuPageT : ContentPage
	{
		private readonly EventHandler _refreshHandler;
		private readonly MainMenuViewModel _viewModel;

		public MainMenuPageT ()
		{
			_viewModel = DependencyService.Get<MainMenuViewModel>();
			InitializeComponent();
			BindingContext = _viewModel;

			// Stored in a field so that OnDisappearing can remove the same delegate instance it
			// added.
			_refreshHandler = (s, ev) => InitializeComponent();

			NavigationPage.SetHasNavigationBar(this, false);
		}

		protected override void OnDisappearing() 
		{
			App.ViewRefreshHandler -= _refreshHandler;

			base.OnDisappearing();
		}

		protected override async void OnAppearing() 
		{
			App.ViewRefreshHandler += _refreshHandler;

			base.OnAppearing();
			// Runs on every appearance, so the view model is initialized again each time the page
			// comes back into view.
			await _viewModel.InitializeAsync();
		}

		#region Event Handlers & Methods
		private void OnTappedNavigateToSessions(object sender, EventArgs e)
		{
			// The string sender names the destination, and listeners subscribe to the
			// "OnElementClicked" message.
			MessagingCenter.Send<string, object>("NavigateToSessions", "OnElementClicked", null);
		}

		private void OnTappedNavigateToCandidates(object sender, EventArgs e)
		{
			MessagingCenter.Send<string, object>("NavigateToCandidates", "OnElementClicked", null);
		}

		private void OnTappedNavigateToDocumentation(object sender, EventArgs e)
		{
			MessagingCenter.Send<string, object>("NavigateToDocumentation", "OnElementClicked", null);
		}
		#endregion
	}
}
