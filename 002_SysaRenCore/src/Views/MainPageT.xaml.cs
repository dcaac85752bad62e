/*
 * Hosts the main split-screen shell: a master menu list beside a detail area holding a navigation
 * stack, whose current instance is shared as App.NavPage. Menu selections, string-keyed
 * MessagingCenter messages and the hardware back button all end by either replacing App.NavPage
 * with a fresh NavigationPage assigned to Detail, or pushing or popping on the existing stack.
 * Message subscriptions are added in OnAppearing and removed in OnDisappearing, while the busy and
 * burger events are hooked once in the constructor. Leaving the exam details page goes through a
 * Yes/No confirmation that sends StopRecording before the page is left.
 */
using System;
using SysaRen.Core.ViewModels.Common;
using SysaRen.Core.Views.Common;
using SysaRen.Core.Views.Master;
using SysaRen.Core.Models;
using Rg.Plugins.Popup.Services;
using SysaRen.Core.Helpers;
using Xamarin.Forms;

namespace SysaRen.Core.Views
{
    public partial class MainPageT : MasterDetailPage
    {
        public MainPageT()
        {
            InitializeComponent();

            // Also attached again each time a MasterPage sends OnMasterPageRefresh.
            masterPage.ListView.ItemSelected += OnItemSelected;
            // Other code pushes onto and pops from App.NavPage, so it is assigned first and Detail
            // is kept pointing at the same instance.
            App.NavPage = new NavigationPage(new MainMenuPageT());
            Detail = App.NavPage;
            NavigationPage.SetHasNavigationBar(this, false);

            // In landscape the menu sits beside the detail; in portrait it opens over it.
            this.MasterBehavior = MasterBehavior.SplitOnLandscape;

            // Unlike the messages below, these two static events are subscribed once, for the
            // page's lifetime.
            App.IsBusyChanged += App_IsBusyChanged;
            App.OnBurgerClicked += App_OnBurgerClicked;
        }

        protected override void OnAppearing()
        {
            // Subscribed on every appearance and removed in OnDisappearing, so these messages are
            // handled only while the shell is on screen.
            MessagingCenter.Subscribe<string, Object>(this, "OnElementClicked", (sender, arg) =>
            {
                OnElementClicked(sender, arg);
            });

            MessagingCenter.Subscribe<MasterPage>(this, "OnMasterPageRefresh", OnMasterPageRefresh);

            MessagingCenter.Subscribe<App>(this, "AskIfSureToGoback", AskIfSureToGoback);

            MessagingCenter.Subscribe<App>(this, "SetToMainMenuPage", SetToMainMenuPage);

            base.OnAppearing();
        }

        private void App_IsBusyChanged(object sender, EventArgs e)
        {
            // While App.IsBusy is true the menu can be neither opened by swipe nor toggled by the
            // burger.
            CanChangeIsPresented = !App.IsBusy;
            IsGestureEnabled = !App.IsBusy;
        }

        private void App_OnBurgerClicked(object sender, EventArgs e)
        {
            // The toggle is skipped while busy.
            if (CanChangeIsPresented) IsPresented = !IsPresented;
        }

        private void OnMasterPageRefresh(MasterPage obj)
        {
            masterPage.ListView.ItemSelected += OnItemSelected;
        }

        protected override void OnDisappearing()
        {   
            MessagingCenter.Unsubscribe<string, Object>(this, "OnElementClicked");
            MessagingCenter.Unsubscribe<MasterPage>(this, "OnMasterPageRefresh");
            MessagingCenter.Unsubscribe<App>(this, "AskIfSureToGoback");
            MessagingCenter.Unsubscribe<App>(this, "SetToMainMenuPage");

            base.OnDisappearing();
        }

        /// <summary>
        /// obj is a route name and arg an optional payload; unknown names are ignored.
        /// </summary>
        void OnElementClicked(string obj, Object arg)
        {
            switch (obj)
            {
                case "NavigateToSessions":
                    App.NavPage = new NavigationPage(new SessionsPageT());
                    Detail = App.NavPage;
                    break;

                case "NavigateToCandidates":

                    // With a payload the candidate list is pushed onto the current stack, so back
                    // returns to the caller; without one the whole stack is replaced by the
                    // profile-wide list. arg is cast with as, so a value that is not an Epreuve
                    // reaches the view model as null.
                    if (arg != null)
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            var vmCand =  DependencyService.Get<CandidatesViewModel>();
                            vmCand.SetEpreuveAndFilterMissingSigningVisibility(arg as Epreuve,true);
                            await App.NavPage.PushAsync(new CandidatesPageT(vmCand));
                        });
                        // Runs before the queued push, re-assigning the same stack; the push
                        // itself happens later on the main thread.
                        Detail = App.NavPage;
                    }
                    else
                    {   
                        var vmCand = DependencyService.Get<CandidatesViewModel>();
                        vmCand.SetEpreuveAndFilterMissingSigningVisibility(null,false);
                        App.NavPage = new NavigationPage(new CandidatesOfProfilPageT(vmCand));
                        Detail = App.NavPage;
                    }
    
                    break;

                case "NavigateToDocumentation":
                    App.NavPage = new NavigationPage(new DocumentsPage());
                    Detail = App.NavPage;
                    break;

                case "NavigateToSync":
                    App.NavPage = new NavigationPage(new SyncPage());
                    Detail = App.NavPage;
                    break;

                default:
                    break;
            }

        }

        async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Leaving an exam in progress needs confirmation and stops the recording before the
            // stack is replaced. A refusal clears the selection, so the same entry can be chosen
            // again.
            if(e.SelectedItem != null && App.NavPage.CurrentPage.GetType() == typeof(EpreuveDetailsPageT))
            {
                IsPresented = false;
                bool answer = await DisplayAlert(string.Empty, ResxHelper.GetString("AreYouSureToQuitEO"), ResxHelper.GetString("Yes"), ResxHelper.GetString("No"));
                if (!answer)
                {
                    masterPage.ListView.SelectedItem = null;
                    return;
                }

                MessagingCenter.Send(this, "StopRecording");
            }

            // Clearing SelectedItem below raises ItemSelected again with null, and that call stops
            // here.
            var item = e.SelectedItem as MasterPageItem;
            if (item == null)
                return;

            // Matches on the simple type name, so entries for SessionsPage, CandidatesPage,
            // UserManualPage and MainMenuPage open SessionsPageT, CandidatesOfProfilPageT,
            // DocumentsPage and MainMenuPageT instead.
            switch (item.TargetType.Name)
            {
                case "SessionsPage":

                    App.NavPage = new NavigationPage(new SessionsPageT());
                    break;

                case "CandidatesPage":

                    var vmCand = DependencyService.Get<CandidatesViewModel>();
                    vmCand.SetEpreuveAndFilterMissingSigningVisibility(null, false);
                    App.NavPage = new NavigationPage(new CandidatesOfProfilPageT(vmCand));
                    break;

                case "UserManualPage":

                    App.NavPage = new NavigationPage( new DocumentsPage());
                    break;

                case "MainMenuPage":

                    App.NavPage = new NavigationPage(new MainMenuPageT());
                    break;

                default:
   
                    // Any other target is built with its parameterless constructor; a type without
                    // one, or one that is not a Page, throws here.
                    App.NavPage = new NavigationPage((Page)Activator.CreateInstance(item.TargetType));

                    break;
            }

            Detail = App.NavPage;
            // Clearing the selection lets the same entry fire again next time.
            masterPage.ListView.SelectedItem = null;
            IsPresented = false;
        }

        /// <summary>
        /// Every path returns true, so the platform never handles back itself; the current page of
        /// App.NavPage decides what back does.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // Open popups come first: all are closed and the selected candidate cleared, with no
            // page change.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {

                DependencyService.Get<CandidatesViewModel>()?.ClearSelectedCandidate(false);

                PopupNavigation.Instance.PopAllAsync(true);


                return true;
            }

            var page = App.NavPage.CurrentPage.GetType();


            // Back does nothing on this page.
            if (page == typeof(InfosCandidatePage)) return true;

            if (page == typeof(MainMenuPageT))
            {
                ShowConfirmPopup_CloseApp();
            }

            else if (page == typeof(CandidatesPageT) || page == typeof(SessionsPageT) || page == typeof(CandidatesOfProfilPageT) || page == typeof(DocumentsPage))
            {
                var vm = App.NavPage.CurrentPage as ContentPage;

                // On listing pages back first leaves search mode by restoring the listing template
                // and sending ResetResearch; a further back pops CandidatesPageT or sends the
                // other listings to the main menu.
                if (vm?.ControlTemplate == (ControlTemplate)Application.Current.Resources["ResearchTemplateT"])
                {
                    if(vm!=null)
                        vm.ControlTemplate = (ControlTemplate)Application.Current.Resources["ListingTemplateT"];

                    MessagingCenter.Send(this, "ResetResearch");
                    
                }
                else if (page == typeof(CandidatesPageT))
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await App.NavPage.PopAsync();
                    });
                }
                else
                    SetToMainMenuPage();

            }

            else if (page == typeof(CandidateDetailsPageT))
            {
                // The details page performs its own save and exit when it receives this message.
                MessagingCenter.Send(this, "SaveAndExit");
            }

            else if (page == typeof(EpreuveDetailsPageT))
            {
                DependencyService.Get<CandidatesViewModel>()?.ClearSelectedCandidate(false);

                AskIfSureToGoback();
            }

            else
            {
                // Any other page is simply popped from the current stack.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await App.NavPage.PopAsync();
                });
            }

            return true;
        }

        /// <summary>
        /// Called by back from the exam page and by the AskIfSureToGoback message; obj is unused.
        /// On No nothing changes; on Yes recording stops, the signature is reset, then the page is
        /// popped, in that order.
        /// </summary>
        async void AskIfSureToGoback(App obj = null)
        {
            bool answer = await DisplayAlert(string.Empty, ResxHelper.GetString("AreYouSureToQuitEO"), ResxHelper.GetString("Yes"), ResxHelper.GetString("No"));
            if (!answer) return;

            MessagingCenter.Send(this, "StopRecording");
            

            Device.BeginInvokeOnMainThread(async () =>
            {
                var vm = DependencyService.Get<EpreuveDetailsViewModel>();
                await vm.ResetSignatureWhenCancelEO();
                await App.NavPage.PopAsync();
            });
        }

        /// <summary>
        /// Replaces the whole stack, discarding its history.
        /// </summary>
        private void SetToMainMenuPage(App obj=null)
        {
            App.NavPage = new NavigationPage(new MainMenuPageT());
            Detail = App.NavPage;
        }

        /// <summary>
        /// Sends CloseApp only on Yes; the exit itself is left to whatever subscribes to that
        /// message.
        /// </summary>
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
