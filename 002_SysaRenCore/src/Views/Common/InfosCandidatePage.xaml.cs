/*
 * Builds in code a scrolling form for a candidate's personal details, with every field bound to a
 * CandidateDetailsViewModel used as the binding context. InitializeComponent creates the controls
 * and layout, and the static helpers supply labels, drop-downs and spacers. OnAppearing subscribes
 * to the app-wide refresh event, awaits the view model's initialization and attaches text handlers
 * that limit input length and characters. OnDisappearing undoes the subscription and notifies the
 * view model.
 */
namespace SysaRen.Core.Views.Common
{
	using System;
	using System.Text.RegularExpressions;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	using Converters;
	using Helpers;
	using ViewModels.Common;
	/// <summary>
	/// Page showing the candidate's personal information
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class InfosCandidatePage : ContentPage
	{
		private readonly EventHandler _refreshHandler;
		private readonly CandidateDetailsViewModel _myViewModel;
		/// <summary>
		/// Guards OnAppearing so the text handlers are attached once per page instance, even when
		/// the page appears many times.
		/// </summary>
		private bool _textHandlersAdded;
		/// <summary>
		/// Shared by the photo placeholder background and by focused field labels.
		/// </summary>
		private static readonly Color AccentColor = Color.FromHex("#62a4ed");
		private StackLayout UploadedImage;
		private Entry EntryName;
		private Entry EntrySubName;
		private Entry EntryMail;
		private Entry EntryIdentity;
		private Picker SexPicker;
		private Picker NationalityPicker;
		private Picker CountryPicker;
		private Picker LanguagePicker;
		private DatePicker BirthDatePicker;


		#region Constructor

		/// <summary>
		/// The constructor
		/// </summary>
		public InfosCandidatePage(CandidateDetailsViewModel candidateDetailsViewModel = null)
		{
			InitializeComponent();
			// When no view model is passed, the one registered with DependencyService is used.
			_myViewModel = candidateDetailsViewModel ?? DependencyService.Get<CandidateDetailsViewModel>();
			BindingContext = _myViewModel;

			// Rebuilds the whole layout and replaces every control field with new instances.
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
			// The view model is initialized before base.OnAppearing runs.
			await _myViewModel.InitializeAsync();
			base.OnAppearing();
			// The entries keep their handlers from the first appearance on.
			if (_textHandlersAdded) return;
			_textHandlersAdded = true;
			EntryName.TextChanged += OnTextChanged;
			EntrySubName.TextChanged += OnTextChanged;
			EntryMail.TextChanged += OnMailChanged;
			// Caps the identity number at 100 characters; setting Text raises TextChanged again,
			// and that nested call finds 100 characters and leaves them.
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

		/// <summary>
		/// Caps the e-mail at 250 characters, in the same way as the identity entry.
		/// </summary>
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
			// Accepts only letters, including the listed accented ones, apostrophes, whitespace
			// and hyphens, ignoring case.
			Regex reg = new Regex(@"^[a-zàáâãäåçéèêëìíîïñòóôöõùúûüýÿ'’\s-]*$", RegexOptions.IgnoreCase);
			bool isMatch = reg.IsMatch(entry.Text);
			// Restoring the previous value raises TextChanged again. It is restored only when it
			// passes this check, so the nested call leaves it unchanged.
			if (!isMatch)
			{
				// For example, typing "Jean2" after "Jean" restores "Jean". When the old value
				// also fails, or was null, the invalid text stays.
				if (reg.IsMatch(e.OldTextValue ?? string.Empty))
					entry.Text = e.OldTextValue;
				return;
			}
			if (entry.Text.Length > 50)
			{
				// Setting Text raises TextChanged again; the shortened text passes in that nested
				// call.
				entry.Text = entry.Text.Substring(0, 50);
			}
		}

		#endregion

		#region Layout

		/// <summary>
		/// Builds the layout in code and assigns every control field.
		/// </summary>
		private void InitializeComponent()
		{
			UploadedImage = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.Center,
				BackgroundColor = Color.White
			};
			EntryName = new Entry { HorizontalOptions = LayoutOptions.FillAndExpand };
			EntrySubName = new Entry { HorizontalOptions = LayoutOptions.FillAndExpand };
			SexPicker = new Picker();
			NationalityPicker = new Picker();
			BirthDatePicker = new DatePicker();
			CountryPicker = new Picker();
			LanguagePicker = new Picker();
			EntryMail = new Entry { HorizontalOptions = LayoutOptions.FillAndExpand };
			EntryIdentity = new Entry { HorizontalOptions = LayoutOptions.FillAndExpand };

			this.SetBinding(TitleProperty, "FullName");
			ControlTemplate = (ControlTemplate)Application.Current.Resources["DetailsTemplate"];
			SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
			Padding = Device.RuntimePlatform == Device.iOS ? new Thickness(0, 20, 0, 0) : new Thickness(0);

			// Header: candidate photo, or a placeholder icon when there is none
			UploadedImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("MyImageSource", converter: new NullValueBoolConverter()));
			var uploadedImageView = new Image();
			uploadedImageView.SetBinding(Image.SourceProperty, "MyImageSource");
			UploadedImage.Children.Add(uploadedImageView);

			var placeholderGrid = new Grid
			{
				BackgroundColor = AccentColor,
				BindingContext = UploadedImage
			};
			var placeholderTrigger = new DataTrigger(typeof(Grid))
			{
				Binding = new Binding("IsVisible"),
				Value = true
			};
			placeholderTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
			placeholderGrid.Triggers.Add(placeholderTrigger);
			placeholderGrid.RowDefinitions.Add(new RowDefinition { Height = 15 });
			placeholderGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			placeholderGrid.RowDefinitions.Add(new RowDefinition { Height = 15 });
			var accountIcon = new Image { Source = "account_icon.png" };
			Grid.SetRow(accountIcon, 1);
			placeholderGrid.Children.Add(accountIcon);

			var form = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.White,
				Padding = new Thickness(10, 20, 10, 5),
				Spacing = 0
			};
			Grid.SetRow(form, 1);

			// Last name
			var lastNameLabel = CreateFieldLabel("LastName_ToUpper");
			AddFocusTriggers(lastNameLabel, EntryName);
			EntryName.SetBinding(Entry.TextProperty, "TheCandidate.Nom");
			form.Children.Add(new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.Center,
				HeightRequest = 50,
				Spacing = 0,
				Children = { lastNameLabel, EntryName }
			});
			form.Children.Add(CreateSeparator());

			// First name and title
			var firstNameLabel = CreateFieldLabel("FirstName_ToUpper");
			AddFocusTriggers(firstNameLabel, EntrySubName);
			EntrySubName.SetBinding(Entry.TextProperty, "TheCandidate.Prenom");
			var firstNameLayout = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center,
				Spacing = 0,
				Children = { firstNameLabel, EntrySubName }
			};

			SexPicker.SetBinding(Picker.SelectedIndexProperty, new Binding("TheCandidate.IdSexe", converter: new IdToIndexConverter()));
			SexPicker.Items.Add("Mme");
			SexPicker.Items.Add("M.");
			var titleLayout = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				Spacing = 0,
				Children = { CreateFieldLabel("Title"), CreateDropDown(SexPicker) }
			};
			Grid.SetColumn(titleLayout, 1);

			var nameGrid = new Grid
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center,
				ColumnSpacing = 0,
				RowSpacing = 0
			};
			nameGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
			nameGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			nameGrid.Children.Add(firstNameLayout);
			nameGrid.Children.Add(titleLayout);
			form.Children.Add(new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HeightRequest = 50,
				Children = { nameGrid }
			});
			form.Children.Add(CreateSeparator());

			// Nationality and birth date
			BindListPicker(NationalityPicker, "NationalityList", "NationalitySelected");
			var nationalityLayout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center,
				Spacing = 0,
				Children = { CreateFieldLabel("Nationality"), CreateDropDown(NationalityPicker) }
			};

			BirthDatePicker.SetBinding(DatePicker.MaximumDateProperty, "MaximumDate");
			BirthDatePicker.SetBinding(DatePicker.MinimumDateProperty, "MinimumDate");
			BirthDatePicker.SetBinding(DatePicker.DateProperty, "TheCandidate.DateNaissance");
			var birthDateLayout = new StackLayout
			{
				Spacing = 0,
				Children = { CreateFieldLabel("BirthDate"), CreateDropDown(BirthDatePicker) }
			};
			Grid.SetColumn(birthDateLayout, 1);

			var originGrid = new Grid
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center,
				ColumnSpacing = 0,
				RowSpacing = 0
			};
			originGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.7, GridUnitType.Star) });
			originGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			originGrid.Children.Add(nationalityLayout);
			originGrid.Children.Add(birthDateLayout);
			form.Children.Add(new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HeightRequest = 50,
				Children = { originGrid }
			});
			form.Children.Add(CreateSeparator());

			// Birth country
			BindListPicker(CountryPicker, "PaysList", "PaysSelected");
			form.Children.Add(new StackLayout
			{
				HeightRequest = 50,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Children = { CreateFieldLabel("BirthCountry"), CreateDropDown(CountryPicker) }
			});
			form.Children.Add(CreateSeparator());

			// Everyday language
			BindListPicker(LanguagePicker, "LanguagesList", "LanguageSelected");
			form.Children.Add(new StackLayout
			{
				HeightRequest = 50,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Children = { CreateFieldLabel("EverydayLanguage"), CreateDropDown(LanguagePicker) }
			});
			form.Children.Add(CreateSeparator());

			// E-mail
			var emailLabel = CreateFieldLabel("Email");
			AddFocusTriggers(emailLabel, EntryMail);
			EntryMail.SetBinding(Entry.TextProperty, "TheCandidate.Mail");
			form.Children.Add(new StackLayout
			{
				HeightRequest = 50,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Children = { emailLabel, EntryMail }
			});
			form.Children.Add(CreateSeparator());

			// Passport or identity card number
			var identityLayout = new StackLayout
			{
				HeightRequest = 50,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			identityLayout.SetBinding(VisualElement.IsVisibleProperty, "IsNIdentityVisible");
			var identityTrigger = new DataTrigger(typeof(StackLayout))
			{
				Binding = new Binding("SelectedIndex", source: NationalityPicker),
				Value = 35
			};
			identityTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
			identityLayout.Triggers.Add(identityTrigger);
			var identityLabel = CreateFieldLabel("NPasseportOrIDCard");
			AddFocusTriggers(identityLabel, EntryIdentity);
			EntryIdentity.SetBinding(Entry.TextProperty, "TheCandidate.NumeroIdentite");
			identityLayout.Children.Add(identityLabel);
			identityLayout.Children.Add(EntryIdentity);
			form.Children.Add(identityLayout);
			form.Children.Add(CreateSeparator());

			var contentGrid = new Grid { RowSpacing = 0 };
			contentGrid.RowDefinitions.Add(new RowDefinition { Height = 200 });
			contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			contentGrid.Children.Add(UploadedImage);
			contentGrid.Children.Add(placeholderGrid);
			contentGrid.Children.Add(form);

			var rootGrid = new Grid { RowSpacing = 0 };
			rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			rootGrid.Children.Add(new ScrollView { Content = contentGrid });

			Content = rootGrid;
		}

		private static Label CreateFieldLabel(string resourceKey)
		{
			var label = new Label
			{
				FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
			};
			// The label text comes from the ResxHelper markup extension, looked up by resource
			// key.
			label.SetBinding(Label.TextProperty, ((IMarkupExtension<BindingBase>)new ResxHelper { Text = resourceKey }).ProvideValue(null));
			return label;
		}

		/// <summary>
		/// Colors the label with the accent color while the entry has focus, and black otherwise.
		/// </summary>
		private static void AddFocusTriggers(Label label, Entry entry)
		{
			var focusedTrigger = new DataTrigger(typeof(Label))
			{
				Binding = new Binding("IsFocused", source: entry),
				Value = true
			};
			focusedTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = AccentColor });
			label.Triggers.Add(focusedTrigger);

			var unfocusedTrigger = new DataTrigger(typeof(Label))
			{
				Binding = new Binding("IsFocused", source: entry),
				Value = false
			};
			unfocusedTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Black });
			label.Triggers.Add(unfocusedTrigger);
		}

		private static void BindListPicker(Picker picker, string itemsPath, string selectedPath)
		{
			picker.SetBinding(Picker.ItemsSourceProperty, itemsPath);
			// Items are shown by their Libelle property, and the selection is written back
			// two-way.
			picker.ItemDisplayBinding = new Binding("Libelle");
			picker.SetBinding(Picker.SelectedItemProperty, selectedPath, BindingMode.TwoWay);
		}

		private static Grid CreateDropDown(View input)
		{
			var grid = new Grid { RowSpacing = 0 };
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 20 });

			var inputLayout = new StackLayout
			{
				VerticalOptions = LayoutOptions.End,
				Children = { input }
			};
			// The input spans both columns, so the arrow in the 20-unit column sits on top of its
			// right edge.
			Grid.SetColumnSpan(inputLayout, 2);
			grid.Children.Add(inputLayout);

			var arrowLayout = new StackLayout
			{
				VerticalOptions = LayoutOptions.End,
				InputTransparent = true,
				Children =
				{
					new Image
					{
						// Input transparency lets taps on the arrow reach the picker underneath.
						InputTransparent = true,
						Source = "arrow_drop_down_icon.png"
					}
				}
			};
			Grid.SetColumn(arrowLayout, 1);
			grid.Children.Add(arrowLayout);

			return grid;
		}

		/// <summary>
		/// Empty vertical gap between form rows.
		/// </summary>
		private static BoxView CreateSeparator()
		{
			return new BoxView
			{
				BackgroundColor = Color.Transparent,
				HeightRequest = 30
			};
		}

		#endregion
	}
}
