/*
 * Hosts a page bound to the shared SessionViewModel from DependencyService and hides its
 * navigation bar. While visible it listens to App.ViewRefreshHandler and rebuilds its XAML content
 * and title on each refresh.
 */
using System;
using SysaRen.Core.ViewModels.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaRen.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SessionsPageT : ContentPage
    {
        private readonly SessionViewModel _myViewModel;

        public SessionsPageT()
        {
            InitializeComponent();
            _myViewModel = DependencyService.Get<SessionViewModel>();
            BindingContext = _myViewModel;
            NavigationPage.SetHasNavigationBar(this, false);

        }


        protected override async void OnAppearing()
        {
            // Subscribing here and unsubscribing in OnDisappearing keeps hidden pages from
            // handling refreshes.
            App.ViewRefreshHandler += RefreshHandler;
            await _myViewModel.InitializeAsync();            
            base.OnAppearing();
            
        }

        protected override void OnDisappearing()
        {
            App.ViewRefreshHandler -= RefreshHandler;
            _myViewModel.OnDisappearing();
            base.OnDisappearing();
        }
       

        private void RefreshHandler(object sender, EventArgs e)
        {
            // Clearing first stops InitializeComponent from adding any XAML-declared toolbar items
            // a second time.
            ToolbarItems.Clear();
            InitializeComponent();
            _myViewModel.Title = SysaRen.Core.Resources.Resources.Sessions_ToUpper;
          
        }
    }
}
