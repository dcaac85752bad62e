namespace SysaRen.Core.Views.Common
{
	using System;
	using System.Text.RegularExpressions;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	using ViewModels.Common;
	/// <summary>
	/// Page showing the candidate's personal information
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class InfosCandidatePage : ContentPage
	{
		private readonly EventHandler _refreshHandler;
		private readonly CandidateDetailsViewModel _myViewModel;


		#region Constructor

		/// <summary>
		/// The constructor
		/// </summary>
		public InfosCandidatePage(CandidateDetailsViewModel candidateDetailsViewModel = null)
		{
			InitializeComponent();
			_myViewModel = candidateDetailsViewModel ?? DependencyService.Get<CandidateDetailsViewModel>();
			BindingContext = _myViewModel;

			// Kept in a field so OnDisappearing can unsubscribe the same delegate instance it
			// subscribed.
			_refreshHandler = (s, ev) => { InitializeComponent(); };
			NavigationPage.SetHasNavigationBar(this, false);
		}

		#endregion

		#region Overrides

		protected override void OnDisappearing()
		{
			App.ViewRefreshHandler -= _refreshHandler;
			_myViewModel.OnDisappearing();
			base.OnDisappearing();
		}

		protected override async void OnAppearing()
		{
			App.ViewRefreshHandler += _refreshHandler;
			await _myViewModel.InitializeAsync();
			// base.OnAppearing runs only after the view model has finished initializing.
			base.OnAppearing();
			EntryName.TextChanged += OnTextChanged;
			EntrySubName.TextChanged += OnTextChanged;
			EntryMail.TextChanged += OnMailChanged;
			EntryIdentity.TextChanged += (sender, e) =>
			{
				Entry entry = sender as Entry;
				if (string.IsNullOrEmpty(entry?.Text))
					return;
				if (entry.Text.Length > 100)
				{
					entry.Text = entry.Text.Substring(0, 100);
				}
			};
		}

		#endregion
		


		#region Private Method

		private static void OnMailChanged(object sender, TextChangedEventArgs e)
		{
			Entry entry = sender as Entry;
			if (string.IsNullOrEmpty(entry?.Text))
				return;
			if (entry.Text.Length > 250)
			{
				entry.Text = entry.Text.Substring(0, 250);
			}
		}

		private static void OnTextChanged(object sender, TextChangedEventArgs e)
		{
			Entry entry = sender as Entry;
			if (string.IsNullOrEmpty(entry?.Text))
				return;
			if (entry.Text.Length > 50)
			{
				entry.Text = entry.Text.Substring(0, 50);
				// Setting Text raises TextChanged again, so the shortened text is checked for
				// allowed characters in that nested call.
				return;
			}
			// IgnoreCase also admits uppercase accented letters. Both the straight and typographic
			// apostrophes are allowed, and \s admits any whitespace.
			Regex reg = new Regex(@"^[a-zàáâãäåçéèêëìíîïñòóôöõùúûüýÿ'’\s-]*$", RegexOptions.IgnoreCase);
			bool isMatch = reg.IsMatch(entry.Text);
			// Restoring the previous value raises TextChanged again. That value has already passed
			// this check, so the nested call leaves it unchanged.
			if (!isMatch)
				entry.Text = e.OldTextValue;
		}

		#endregion
	}
}
