using System;

using Xamarin.Forms;

using SysaRen.Core.ViewModels;
using SysaRen.Core.Views;
using SysaRen.Core.Localization;

namespace SysaRen.Core.Controls {
    public partial class AppShell : Shell {

        public AppShell() {

            // Registers the order check page so it can be reached by route without being a tab.
            Routing.RegisterRoute("ordercheck", typeof(OrderCheck));

            
            // Kept in a field so the shell holds the same orders page instance it placed in the
            // Home tab.
            MainOrdersPage = new MainOrdersPage();
            Items.Add(new Tab() {
                Title = AppResources.Home,
                Icon = new FileImageSource { File = "hometab_icon.png" },
                Items = {
                    new ShellContent() {
                        IsEnabled = true,
                        Route = "showorder",
                        Content = MainOrdersPage
                    },
                    new ShellContent() {
						IsEnabled = true,
						Route = "showneed",
						Content = new MainNeedsPage()
                    }
                }
            });

            Items.Add(new ShellContent() { Title = AppResources.Wallet, Icon = new FileImageSource { File = "wallet_icon_on.png" }, Content = new MainPageWallet() });
            Items.Add(new ShellContent() { Title = AppResources.Inventory, Icon = new FileImageSource { File = "boxes_icon_on.png" }, Content = new MainPageInventory() });

            this.CurrentItemChanged += AppShell_CurrentItemChanged;
        }

        Page Page = null;
        MainOrdersPage MainOrdersPage = null;

        private async void AppShell_CurrentItemChanged(object sender, EventArgs e) {
			bool Found = false;

			// Remove all visited pages from navigation stack, otherwise it will break
			int VisitedPages = Shell.Current.Navigation.NavigationStack.Count;
			// Walks down to index 1 so the root page at index 0 is never removed.
			for (int i = VisitedPages - 1; i >= 1; i--)  {
                var currentPage = (Shell.Current as AppShell).CurrentPage;

                // Keep into account the current page
                if (currentPage != Shell.Current.Navigation.NavigationStack[i])
				    Shell.Current.Navigation.RemovePage(Shell.Current.Navigation.NavigationStack[i]);
            }

			// Wait for the main tab
			if (Page?.BindingContext is TabViewModel ViewModel) {
				// Passes the new tab title, which is null when no item is selected.
				Found = await ViewModel.PageAndTabSelected(Shell.Current?.CurrentItem?.Title);
			}

			// The shell page has changed?
			if (Shell.Current?.CurrentItem == null && Page?.BindingContext is MainOrdersPage MainOrdersPage && MainOrdersPage.segmentedButton != null) {
				// Refreshes the orders segments only when the shell has no current item and the
				// stored page is an orders page with its segmented button built.
				MainOrdersPage.SegmentsList(this, null);
			}
		}

		/// <summary>
		/// Records the page shown now; the tab-change handler reads this later.
		/// </summary>
		public void TriggerTopRow() {
			Page = Shell.Current?.CurrentItem?.CurrentItem?.CurrentItem?.Content as Page;
		}

		public Page CurrentPage {
            get {
				return Shell.Current?.CurrentItem?.CurrentItem?.CurrentItem?.Content as Page;
			}
		}
    }
}
