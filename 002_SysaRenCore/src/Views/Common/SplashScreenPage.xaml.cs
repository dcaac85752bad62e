/*
 * Shows a splash page with the navigation bar hidden and starts its view model's asynchronous
 * initialization whenever the page appears.
 */
using System;
using SysaRen.Core.ViewModels.Common;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaRen.Core.Views.Common
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SplashScreenPage : ContentPage
	{
		public readonly SplashScreenViewModel _vm;
		public SplashScreenPage()
		{
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, false);
			_vm = new SplashScreenViewModel();
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();
			// Runs on every appearance, not only the first.
			await _vm.InitializeAsync();
		}
	}
}
