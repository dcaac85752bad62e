/*
 * Hosts a reduced split-screen shell that opens on the sync page, with App.NavPage shared as its
 * detail stack. While on screen it listens for OnOpenBurger to show the menu; back closes the menu
 * if it is open, otherwise asks before sending CloseApp.
 */
using System;
using SysaRen.Core.Views.Common;
using SysaRen.Core.Views.Master;
using SysaRen.Core.Models;
using Rg.Plugins.Popup.Services;
using SysaRen.Core.Helpers;
using Xamarin.Forms;


namespace SysaRen.Core.Views.RespCentre
{
    public partial class MainRCPage : MasterDetailPage
    {
        public MainRCPage()
        {
            InitializeComponent();
            // Code that pushes or pops through App.NavPage then acts on this shell's detail stack.
            App.NavPage = new NavigationPage(new SyncPage());
            Detail = App.NavPage;
            NavigationPage.SetHasNavigationBar(this, false);

            this.MasterBehavior = MasterBehavior.SplitOnLandscape;
        }

        protected override void OnAppearing()
        {    
            MessagingCenter.Subscribe<App>(this, "OnOpenBurger", OnOpenBurger);
            base.OnAppearing();
        }

        /// <summary>
        /// This message only opens the menu, never closes it.
        /// </summary>
        private void OnOpenBurger(App obj)
        {
            IsPresented = true;
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<App>(this, "OnOpenBurger");
            base.OnDisappearing();
        }

        /// <summary>
        /// Always returns true: a first press hides an open menu, and only with the menu closed
        /// does back ask about exiting.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {

            if (IsPresented)
            {
                IsPresented = false;
            }
            else
            {
                ShowConfirmPopup_CloseApp();
            }
           
            return true;
        }
        

        private void ShowConfirmPopup_CloseApp()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {

                bool answer1 = await DisplayAlert(string.Empty, ResxHelper.GetString("DoYouWantToExit"), ResxHelper.GetString("Yes"), ResxHelper.GetString("No"));
                if (answer1)
                {
                    MessagingCenter.Send<string>("MyApp", "CloseApp");
                }
            });
        }

    }
}
