// Stand-in for what Xamarin.Forms.Platform.Android's page renderers do when pages come on and off the screen:
// a page gets Appearing when it is shown and Disappearing when it stops being shown (or the activity pauses). Shown are the top modal
// page (else the main page) and, inside it, a flyout page's flyout and detail and a navigation or tabbed page's
// current page.
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;

namespace SysaRen.Stubs.Android
{
    internal sealed class ShownPages
    {
        readonly Application application;
        List<Page> shown = new List<Page>();
        bool active;

        public ShownPages(Application application)
        {
            this.application = application;
            application.PropertyChanged += OnPropertyChanged;
            application.ModalPushed += (s, e) => Refresh();
            application.ModalPopped += (s, e) => Refresh();
        }

        /// <summary>The activity's window shows the application (from its first resume on) or no longer (destroyed).</summary>
        public bool Active
        {
            set
            {
                active = value;
                Refresh();
            }
        }

        /// <summary>
        /// AppCompat's default (SendDisappearingEventOnPause, SendAppearingEventOnResume): while the activity is
        /// paused, the pages shown inside a navigation page have disappeared.
        /// </summary>
        public void Pause()
        {
            foreach (var page in shown.Where(p => p.Parent is NavigationPage).ToList())
                page.SendDisappearing();
        }

        public void Resume()
        {
            foreach (var page in shown.Where(p => p.Parent is NavigationPage).ToList())
                page.SendAppearing();
        }

        void Refresh()
        {
            var now = new List<Page>();
            if (active && application.MainPage != null)
                Add(now, application.MainPage.Navigation.ModalStack.LastOrDefault() ?? application.MainPage);
            var gone = shown.Except(now).Reverse().ToList();
            var come = now.Except(shown).ToList();
            shown = now;
            // A handler may change what is shown (a nested Refresh); each page is told only while that still holds.
            foreach (var page in gone.Where(p => !shown.Contains(p)))
            {
                page.PropertyChanged -= OnPropertyChanged;
                page.SendDisappearing();
            }
            foreach (var page in come.Where(p => shown.Contains(p)))
            {
                page.PropertyChanged += OnPropertyChanged;
                page.SendAppearing();
            }
        }

        static void Add(List<Page> pages, Page page)
        {
            if (page == null) return;
            pages.Add(page);
            if (page is FlyoutPage flyout)
            {
                Add(pages, flyout.Flyout);
                Add(pages, flyout.Detail);
            }
            else if (page is IPageContainer<Page> container)
                Add(pages, container.CurrentPage);
        }

        void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(Application.MainPage):
                case nameof(NavigationPage.CurrentPage):
                case nameof(FlyoutPage.Flyout):
                case "Master":
                    Refresh();
                    break;
                case nameof(FlyoutPage.Detail):
                    // The new detail's renderer attaches to the window on a later pass of the main loop, after the code that set it.
                    MainLooper.Post(Refresh);
                    break;
            }
        }
    }
}
