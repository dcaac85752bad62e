/*
 * Hosts the app's master-detail shell: a menu list in the master pane and a detail pane holding a
 * NavigationPage that is also stored in App.NavPage, which every handler reads to find the current
 * screen. Navigation comes from three places: menu selection, MessagingCenter messages, and the
 * hardware back button. Each one either replaces Detail with a new NavigationPage root or pushes
 * or pops on the existing one. The App-wide busy flag decides whether the menu may open. Leaving
 * an exam screen asks for confirmation and then broadcasts "StopRecording".
 */
using System;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using SysaRen.Core.Helpers;
using SysaRen.Core.Models;
using SysaRen.Core.ViewModels.Common;
using SysaRen.Core.Views.Common;
using SysaRen.Core.Views.Master;
using SysaRen.Core.Views.Popup;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]

namespace SysaRen.Core.Views
{
    public partial class MainPage: MasterDetailPage 
    {
        public MainPage()
        {
            InitializeComponent();
            // Menu selection is wired here and again whenever the master page sends
            // "OnMasterPageRefresh".
            masterPage.ListView.ItemSelected += OnItemSelected;

            // App.NavPage is assigned before Detail because the other handlers read
            // App.NavPage.CurrentPage, so the detail pane starts on the main menu.
            App.NavPage = new NavigationPage(new MainMenuPage()); 
            Detail = App.NavPage;

            // This hides the bar of the shell itself; the detail NavigationPage manages its own
            // bar.
            NavigationPage.SetHasNavigationBar(this, false);

            // These are App-wide events: busy-state changes and the custom burger button, which
            // stands in for the default menu toggle.
            App.IsBusyChanged += App_IsBusyChanged;
            App.OnBurgerClicked += App_OnBurgerClicked;
        }

        protected override void OnAppearing()
        {
            // Each subscription is removed in OnDisappearing under the same name and type
            // arguments, so these messages are handled only while the shell is on screen.
            MessagingCenter.Subscribe<string, object>(this, "OnElementClicked", OnElementClicked);
            MessagingCenter.Subscribe<MasterPage>(this, "OnMasterPageRefresh", OnMasterPageRefresh);
            MessagingCenter.Subscribe<App>(this, "AskIfSureToGoback", AskIfSureToGoback);
            MessagingCenter.Subscribe<App>(this, "SetToMainMenuPage", SetToMainMenuPage);

            base.OnAppearing();
        }

        void App_IsBusyChanged(object sender, EventArgs e)
        {
            // While App.IsBusy is set, the menu cannot be opened, either programmatically or by
            // swipe; App_OnBurgerClicked checks the same flag.
            CanChangeIsPresented = !App.IsBusy;
            IsGestureEnabled = !App.IsBusy;
        }

        void App_OnBurgerClicked(object sender, EventArgs e)
        {
            if (CanChangeIsPresented)
            {
                IsPresented = !IsPresented;
            }
        }
        
        void OnMasterPageRefresh(MasterPage obj)
        {
            masterPage.ListView.ItemSelected += OnItemSelected;
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<string, object>(this, "OnElementClicked");
            MessagingCenter.Unsubscribe<MasterPage>(this, "OnMasterPageRefresh");
            MessagingCenter.Unsubscribe<App>(this, "AskIfSureToGoback");
            MessagingCenter.Unsubscribe<App>(this, "SetToMainMenuPage");

            base.OnDisappearing();
        }

        private void OnElementClicked(string obj, object arg)
        {
            // Unknown message names fall through the switch and change nothing.
            switch (obj)
            {
                case "NavigateToSessions":
                    App.NavPage = new NavigationPage(new SessionsPage());
                    Detail = App.NavPage;
                    break;
                case "NavigateToCandidates":
                    // Without an argument, the candidates list becomes a fresh root with the
                    // filter off. With an Epreuve, it is pushed on the current stack with the
                    // filter on, so back returns to the previous page. An argument that is not an
                    // Epreuve reaches the view model as null, because of the "as" cast.
                    if (arg is null)
                    {
                        var vm = DependencyService.Get<CandidatesViewModel>();
                        vm.SetEpreuveAndFilterMissingSigningVisibility(null, false);
                        App.NavPage = new NavigationPage(new CandidatesPage(vm));
                        Detail = App.NavPage;
                    }
                    else
                    {
                        // The push is queued on the main thread, while Detail is reassigned to the
                        // same NavPage straight away.
                        Device.BeginInvokeOnMainThread( async () =>
                        {
                            var vm = DependencyService.Get<CandidatesViewModel>();
                            vm.SetEpreuveAndFilterMissingSigningVisibility(arg as Epreuve, true);

                            await App.NavPage.PushAsync(new CandidatesPage(vm));
                        });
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
            }
        }

        private async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Switching screens from the menu during an exam needs the same confirmation as the
            // back button; recording is stopped only after the user agrees. A refusal clears the
            // list selection, so the same entry can be chosen again.
            if(e.SelectedItem != null && App.NavPage.CurrentPage.GetType() == typeof(EpreuveDetailsPage))
            {
                // The menu is closed before the alert so the dialog is not shown over the open
                // menu.
                IsPresented = false;
                bool answer = await DisplayAlert(string.Empty, ResxHelper.GetString("AreYouSureToQuitEO"), ResxHelper.GetString("Yes"), ResxHelper.GetString("No"));
                if (!answer)
                {
                    masterPage.ListView.SelectedItem = null;
                    return;
                }

                MessagingCenter.Send(this, "StopRecording");
            }

            // Clearing SelectedItem further down raises ItemSelected again with a null item. That
            // call skips the exam check, because SelectedItem is null, and stops here.
            var item = e.SelectedItem as MasterPageItem;
            if (item is null)
            {
                return;
            }

            // Matching is by type name. The "UserManualPage" entry opens DocumentsPage, and any
            // other target must be a Page with a parameterless constructor for Activator to build
            // it.
            if (item.TargetType.Name == "SessionsPage")
            {
                App.NavPage = new NavigationPage(new SessionsPage());

            }
            else if (item.TargetType.Name == "CandidatesPage")
            {
                var vm = DependencyService.Get<CandidatesViewModel>();
                vm.SetEpreuveAndFilterMissingSigningVisibility(null, false);

                App.NavPage = new NavigationPage(new CandidatesPage(vm));
            }
            else if (item.TargetType.Name == "UserManualPage")
            {
                App.NavPage = new NavigationPage(new DocumentsPage());
            }
            else
            {
                App.NavPage = new NavigationPage((Page)Activator.CreateInstance(item.TargetType));
            }

            Detail = App.NavPage;

            // Clearing the selection lets the same entry be tapped again later.
            masterPage.ListView.SelectedItem = null;
            IsPresented = false;
        }

        protected override bool OnBackButtonPressed()
        {
            // With popups open, back closes them all, clears the selected candidate and consumes
            // the press.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                DependencyService.Get<CandidatesViewModel>()?.ClearSelectedCandidate(false);
                PopupNavigation.Instance.PopAllAsync(true);
                return true;
            }

            // Back is swallowed entirely on InfosCandidatePage.
            if (App.NavPage.CurrentPage.GetType() == typeof(InfosCandidatePage))
                return true;

            if (App.NavPage.CurrentPage.GetType() == typeof(MainMenuPage))
            {
                ShowConfirmPopup_CloseApp();
            }
            else if (App.NavPage.CurrentPage.GetType() == typeof(CandidatesPage) || App.NavPage.CurrentPage.GetType() == typeof(SessionsPage)
                || App.NavPage.CurrentPage.GetType() == typeof(DocumentsPage))
            {
                // In search mode, back restores the listing template and sends "ResetResearch"
                // instead of leaving the page.
                if (((ContentPage)App.NavPage.CurrentPage).ControlTemplate == (ControlTemplate)Application.Current.Resources["ResearchTemplate"])
                {
                    ((ContentPage)App.NavPage.CurrentPage).ControlTemplate = (ControlTemplate)Application.Current.Resources["ListingTemplate"];

                    MessagingCenter.Send(this, "ResetResearch");
                }
                else if(App.NavPage.CurrentPage.GetType() == typeof(CandidatesPage))
                {
                    //back => retour au main menu
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // Popping the root does nothing, so if CandidatesPage is still current
                        // afterwards, the list was the root and the main menu replaces the stack.
                        // A list pushed over an exam returns to that exam.
                        await App.NavPage.PopAsync();

                        if (App.NavPage.CurrentPage.GetType() == typeof(CandidatesPage))
                            SetToMainMenuPage();
                    });
                }
                else
                {
                    SetToMainMenuPage();
                }
            }
            else if (App.NavPage.CurrentPage.GetType() == typeof(CandidateDetailsPage))
            {
                // CandidateDetailsPage handles its own saving and leaving when it receives
                // "SaveAndExit".
                MessagingCenter.Send(this, "SaveAndExit");
            }
            else if (App.NavPage.CurrentPage.GetType() == typeof(EpreuveDetailsPage))
            {
                DependencyService.Get<CandidatesViewModel>()?.ClearSelectedCandidate(false);
                AskIfSureToGoback();
            }
            else
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await App.NavPage.PopAsync();                    
                });
            }

            // Every branch returns true, so the system never closes the app on back; closing goes
            // only through the "CloseApp" message.
            return true;
        }

        /// <summary>
        /// The optional parameter lets this method serve both as a MessagingCenter callback from
        /// App and as a direct call from the back handler.
        /// </summary>
        async void AskIfSureToGoback(App obj = null)
        {
            bool answer = await DisplayAlert(string.Empty, ResxHelper.GetString("AreYouSureToQuitEO"), ResxHelper.GetString("Yes"), ResxHelper.GetString("No"));
            if (!answer) return;

            // Recording is stopped before the signature is reset and the exam page is popped.
            MessagingCenter.Send(this, "StopRecording");

            Device.BeginInvokeOnMainThread(async () => 
            {
                var vm = DependencyService.Get<EpreuveDetailsViewModel>();
                // The reset is awaited so the page is popped only after it finishes.
                await vm.ResetSignatureWhenCancelEO();
                await App.NavPage.PopAsync();
            });
        }

        void SetToMainMenuPage(App obj = null)
        {
            // A new root discards the previous navigation stack instead of popping back through
            // it.
            App.NavPage = new NavigationPage(new MainMenuPage());
            Detail = App.NavPage;
        }

        private void ShowConfirmPopup_CloseApp() 
        {
            Device.BeginInvokeOnMainThread(async () => {
                bool answer = await DisplayAlert(string.Empty, ResxHelper.GetString("DoYouWantToExit"), ResxHelper.GetString("Yes"), ResxHelper.GetString("No"));
                if (answer)
                {
                    // The sender here is a string, so only subscribers registered with a string
                    // sender type receive "CloseApp".
                    MessagingCenter.Send("MyApp", "CloseApp");
                }
            });
        }
    }
}
