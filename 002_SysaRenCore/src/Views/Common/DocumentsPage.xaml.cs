/*
 * Shows documents from a view model obtained through DependencyService and opens a tapped
 * document's file through IOpenFileHelper. While visible, it re-runs InitializeComponent whenever
 * App.ViewRefreshHandler fires.
 */
using System;
using SysaRen.Core.Models;
using SysaRen.Core.Services.Interfaces;
using SysaRen.Core.ViewModels.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaRen.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentsPage : ContentPage
    {
        private readonly DocumentsViewModel _vm;
        private readonly EventHandler _refreshHandler;
        public DocumentsPage()
        {
            this.InitializeComponent();
            _vm = DependencyService.Get<DocumentsViewModel>();
            this.BindingContext = _vm;
            // Kept in a field so OnDisappearing removes the same delegate instance that
            // OnAppearing added.
            _refreshHandler = (s, ev) => 
            {
                this.InitializeComponent();
            };
            NavigationPage.SetHasNavigationBar(this, false);
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            App.ViewRefreshHandler -= _refreshHandler;
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Paired with the removal in OnDisappearing, so the page reacts to refreshes only
            // while shown.
            App.ViewRefreshHandler += _refreshHandler;

            // Runs on every appearance, so data reloads each time the page returns.
            await _vm.InitializeAsync();
        }

        private async void FlowListView_DocumentTapped(object sender, ItemTappedEventArgs e)
        {
           // Any tapped item that is not a Document makes this cast throw InvalidCastException.
           var doc = (Document)e.Item;
           await DependencyService.Get<IOpenFileHelper>().OpenFileAsync(doc.FilePath, doc.Extension);
        }
    }
}
