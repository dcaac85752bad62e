using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SysaRen.Core.Helpers;
using SysaRen.Core.Resources.Strings;
using SysaRen.Core.Views;
using SysaRen.Core.Services;
using SysaRen.Core.ViewModels;
using SysaRen.Core.Models;
using SysaRen.Core.PopUps;
using SysaRen.Core.ViewModels.Base;
using Rg.Plugins.Popup.Extensions;
using Microsoft.AppCenter.Analytics;

namespace SysaRen
{
    public partial class App : Xamarin.Forms.Application
    {
        #region EVENTS

        public static event EventHandler WaitListFinished;

        #endregion

        #region GLOBAL VARIABLES

        public static new App Current;

        #endregion

        public App(AppSetup setup)
        {
            InitializeComponent();

            // Static handle set before anything else runs, so code reached from the constructor
            // already sees this instance; it hides Application.Current under the same name.
            App.Current = this;

            ViewModelLocator.RegisterDependencies();

            // Flags must be set before any page is created.
            Device.SetFlags(new string[] { "FastRenderers_Experimental", "Shapes_Experimental", "RadioButton_Experimental", "SwipeView_Experimental" });

            MainPage = new AppShell();
        }

        #region COMMANDS

        #endregion

        #region METHODS

        public async void OnOpenBurger(object sender, EventArgs e)
        {
            // This event name is recorded when the menu button is tapped.
            Analytics.TrackEvent("OnMenuClosed", null);

            // The header's tap handlers live on App, so the page logic is found by reflection on
            // the shell's current item, which must expose a public ViewModel property holding a
            // BaseViewModel.
            var page = Shell.Current as AppShell;
            var navPage = page.CurrentItem;
            var navPageViewModel = navPage.GetType().GetProperty("ViewModel").GetValue(navPage) as BaseViewModel;
            await navPageViewModel.CloseAndOpenBurger();
        }

        public void BackButtonTapped(object sender, EventArgs e)
        {
            Analytics.TrackEvent("OnBackButtonTapped", null);

            var page = Shell.Current as AppShell;
            var navPage = page.CurrentItem;
            var navPageViewModel = navPage.GetType().GetProperty("ViewModel").GetValue(navPage) as BaseViewModel;
            navPageViewModel.GoBackCommand.Execute(null);
        }
        #endregion

        #region AUXILIARY METHODS

        #endregion

        #region TEMPLATES

        #endregion
    }
}
