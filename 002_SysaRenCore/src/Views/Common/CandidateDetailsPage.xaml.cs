using System;
using System.Text.RegularExpressions;
using SysaRen.Core.ViewModels.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaRen.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CandidateDetailsPage : ContentPage
    {
        private readonly EventHandler _refreshHandler;
        private readonly CandidateDetailsViewModel _myViewModel;

        public CandidateDetailsPage(CandidateDetailsViewModel candidateDetailsViewModel = null)
        {
            InitializeComponent();
            // When no view model is passed in, the page falls back to the instance registered with
            // DependencyService.
            _myViewModel = candidateDetailsViewModel ?? DependencyService.Get<CandidateDetailsViewModel>();
            BindingContext = _myViewModel;

            // This is kept in a field so OnDisappearing can unsubscribe the same delegate instance
            // from App.ViewRefreshHandler.
            _refreshHandler = (s, ev) =>
            {
                InitializeComponent();
            };

            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override async void OnAppearing()
        {
            App.ViewRefreshHandler += _refreshHandler;
            // Text handlers are attached only after the data has loaded, so values filled in by
            // the view model are not filtered or cut.
            await _myViewModel.InitializeAsync();
            base.OnAppearing();

            EntryName.TextChanged += OnTextChanged;
            EntrySubName.TextChanged += OnTextChanged;
            EntryMail.TextChanged += OnMailChanged;
            EntryIdentity.TextChanged += (sender, e) =>
            {
                var entry = sender as Entry;
                if (string.IsNullOrEmpty(entry?.Text)) return;

                if (entry.Text.Length > 100)
                {
                    entry.Text = entry.Text.Substring(0, 100);
                }
            };
        }

        protected override void OnDisappearing()
        {
            App.ViewRefreshHandler -= _refreshHandler;
            _myViewModel.OnDisappearing();
            base.OnDisappearing();
        }

        private static void OnMailChanged(object sender, TextChangedEventArgs e)
        {
            var entry = sender as Entry;
            if (string.IsNullOrEmpty(entry?.Text))
                return;

            if (entry.Text.Length > 250)
            {
                entry.Text = entry.Text.Substring(0, 250);
            }
        }

        private static void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = sender as Entry;
            if (string.IsNullOrEmpty(entry?.Text))
                return;

            // Cutting the text to 50 fires TextChanged again. For example, 60 pasted characters
            // become 50, and that second pass then runs the name check.
            if (entry.Text.Length > 50)
            {
                entry.Text = entry.Text.Substring(0, 50);
            }
            else
            {
                // The check is case-insensitive, so capital accented letters pass too. Text that
                // fails is rolled back to its previous value. Empty text returns earlier, so a
                // field can always be cleared.
                var regex = new Regex("^[a-zàáâãäåçéèêëìíîïñòóôöõùúûüýÿ'’\\s-]*$", RegexOptions.IgnoreCase);
                var isMatch = regex.IsMatch(entry.Text);
                if (!isMatch)
                    entry.Text = e.OldTextValue;
            }
        }
    }
}
