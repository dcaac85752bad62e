using System;
using System.Text.RegularExpressions;
using SysaRen.Core.ViewModels.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaRen.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CandidateDetailsPageT : ContentPage
    {
        private readonly EventHandler _refreshHandler;
        private readonly CandidateDetailsViewModel _myViewModel;

        public CandidateDetailsPageT(CandidateDetailsViewModel candidateDetailsViewModel = null)
        {
           InitializeComponent();
            _myViewModel = candidateDetailsViewModel ?? DependencyService.Get<CandidateDetailsViewModel>();
            BindingContext = _myViewModel;
            // Raising App.ViewRefreshHandler rebuilds the XAML while the page is shown.
            _refreshHandler = (s, ev) => InitializeComponent();
           
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnDisappearing()
        {
            // Unsubscribes so a hidden page is not rebuilt by refresh events.
            App.ViewRefreshHandler -= _refreshHandler;
            _myViewModel.OnDisappearing();
            base.OnDisappearing();

        }

        protected override async void OnAppearing()
        {
            App.ViewRefreshHandler += _refreshHandler;
            // Base OnAppearing runs only after the view model has finished loading its data.
            await _myViewModel.InitializeAsync();
            
            base.OnAppearing();
            
            // These handlers are added on every appearance and never removed, so each return to
            // the page adds another copy.
            EntryName.TextChanged += OnTextChanged;
            EntrySubName.TextChanged += OnTextChanged;
            EntryMail.TextChanged += OnMailChanged;
            EntryIdentity.TextChanged += (sender, e) =>
            {
                var entry = sender as Entry;

                if (string.IsNullOrEmpty(entry?.Text)) return;
                // Identity text is cut to 100 characters; null or empty text is left as it is.
                if (entry.Text.Length > 100)
                {
                    entry.Text = entry.Text.Substring(0, 100);
                }
            };
            
        }

        private static void OnMailChanged(object sender, TextChangedEventArgs e)
        {
            var entry = sender as Entry;

            if (string.IsNullOrEmpty(entry?.Text)) return;
            if (entry.Text.Length > 250)
            {
                entry.Text = entry.Text.Substring(0, 250);
            }
        }
        
        private static void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = sender as Entry;

            if (string.IsNullOrEmpty(entry?.Text)) return;
            if (entry.Text.Length > 50)
            {
                // Cutting the text to 50 raises TextChanged again; the second pass finds it in
                // range and only runs the pattern check.
                entry.Text = entry.Text.Substring(0, 50);
            }
            
            // Allowed characters are letters, the listed accented letters (either case), straight
            // and curly apostrophes, whitespace and hyphens; on a mismatch the previous text is
            // restored, which raises TextChanged again with valid text.
            var regex = new Regex(@"^[a-zàáâãäåçéèêëìíîïñòóôöõùúûüýÿ'’\s-]*$", RegexOptions.IgnoreCase);

            var isValid = regex.IsMatch(entry.Text);
            
            if (!isValid) entry.Text = e.OldTextValue;
        }
    }
}
