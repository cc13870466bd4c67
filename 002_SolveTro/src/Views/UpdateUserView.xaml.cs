/*
 * Builds the profile-edit page entirely in code. A header shows the user image, which is bound to
 * ImageUser and uploads through UploadImageCommand, and the email. Below it sit a scrolling form
 * and a save button. A change-password panel and a busy overlay are stacked on top. Every Entry
 * binds two-way to a property of the auto-wired view model. Each TextChanged handler sets the
 * matching HasError flag on that view model, and the SfTextInputLayout binds to the flag to show
 * its error text.
 */
using System.Windows.Input;
using SolveTro.Utility;
using SolveTro.ViewModels;
using FFImageLoading.Forms;
using FormsControls.Base;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.TextInputLayout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolveTro.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class UpdateUserView: ContentPage, IAnimationPage
	{
		/// <summary>
		/// One green shared by every button that CreateSaveButton returns.
		/// </summary>
		private static readonly Color SaveButtonColor = Color.FromRgb(34, 181, 115);

		private UpdateUserView UpdateUserPage;
		private ScrollView CrollMain;
		private Entry entryFirstName;
		private Entry entryLastName;
		private Entry entryPhone;
		private Entry entryAddress;
		private Entry entryCity;
		private Entry entryState;
		private Entry entryZipCode;
		private SfButton btnSaveScrollView;
		private SfButton btnSave;
		private Entry entryPasswordOld;
		private Entry entryPassword;
		private Entry entryConfirmPassword;
		/// <summary>
		/// Covers the whole page while IsBusy is true, so taps don't reach the controls beneath it.
		/// </summary>
		private StackLayout viewPreventMulitiClick;

		/// <summary>
		/// The handlers below cast BindingContext to UpdateUserViewModel, which is set by the
		/// ViewModelLocator auto-wiring enabled in InitializeComponent.
		/// </summary>
		public UpdateUserView()
		{
			InitializeComponent();
		}

		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);
        }

		/// <summary>
		/// Only clears the flag; neither name handler ever sets it, so emptying this field shows no
		/// error from here.
		/// </summary>
		private void entryFirstName_TextChanged(object sender, TextChangedEventArgs e)
		{
			var viewModel = this.BindingContext as UpdateUserViewModel;
			viewModel.HasErrorFirstName = false;
        }

		private void entryLastName_TextChanged(object sender, TextChangedEventArgs e)
		{
			var viewModel = this.BindingContext as UpdateUserViewModel;
			viewModel.HasErrorLastName = false;
        }

		/// <summary>
		/// The flag is cleared, then set again for null or empty text, so "" sets the error and "5"
		/// clears it.
		/// </summary>
		private void entryPhone_TextChanged(object sender, TextChangedEventArgs e)
        {
            var viewModel = this.BindingContext as UpdateUserViewModel;
            viewModel.HasErrorPhone = false;
            if (((Entry)sender).Text == null || ((Entry)sender).Text == "")
            {
                viewModel.HasErrorPhone = true;
            }
        }

        private void entryPassword_TextChanged(object sender, TextChangedEventArgs e)
        {
            var viewModel = this.BindingContext as UpdateUserViewModel;
            viewModel.HasErrorPassword = false;

            // The rule shown under the entry asks for more than 6 characters: "abcdefg" clears the
            // error and "abcdef" sets it.
            if (((Entry)sender).Text == null || ((Entry)sender).Text == "" || ((Entry)sender).Text.Length < 7)
            {
                viewModel.HasErrorPassword = true;
            }

            // A confirmation typed before is checked again against the new password.
            if (!string.IsNullOrEmpty(viewModel.ConfirmPassword))
            {
                viewModel.HasErrorConfirmPassword = ((Entry)sender).Text != viewModel.ConfirmPassword;
            }
        }

		/// <summary>
		/// Follows the same clear-then-recheck pattern as Phone; City, State, ZipCode and
		/// PasswordOld repeat it.
		/// </summary>
		private void entryAddress_TextChanged(object sender, TextChangedEventArgs e)
		{
			var viewModel = this.BindingContext as UpdateUserViewModel;
			viewModel.HasErrorAddress = false;

			if (((Entry)sender).Text == null || ((Entry)sender).Text == "")
			{
				viewModel.HasErrorAddress = true;
			}
		}

		private void entryCity_TextChanged(object sender, TextChangedEventArgs e)
		{
			var viewModel = this.BindingContext as UpdateUserViewModel;
			viewModel.HasErrorCity = false;

			if (((Entry)sender).Text == null || ((Entry)sender).Text == "")
			{
				viewModel.HasErrorCity = true;
			}
		}

		private void entryState_TextChanged(object sender, TextChangedEventArgs e)
		{
			var viewModel = this.BindingContext as UpdateUserViewModel;
			viewModel.HasErrorState = false;

			if (((Entry)sender).Text == null || ((Entry)sender).Text == "")
			{
				viewModel.HasErrorState = true;
			}
		}

		private void entryZipCode_TextChanged(object sender, TextChangedEventArgs e)
		{
			var viewModel = this.BindingContext as UpdateUserViewModel;
			viewModel.HasErrorZipCode = false;

			if (((Entry)sender).Text == null || ((Entry)sender).Text == "")
			{
				viewModel.HasErrorZipCode = true;
			}
		}

        private void entryPasswordOld_TextChanged(object sender, TextChangedEventArgs e)
        {
            var viewModel = this.BindingContext as UpdateUserViewModel;
            viewModel.HasErrorPasswordOld = false;

            if (((Entry)sender).Text == null || ((Entry)sender).Text == "")
            {
                viewModel.HasErrorPasswordOld = true;
            }
        }

        private void entryConfirmPassword_TextChanged(object sender, TextChangedEventArgs e)
        {
            var viewModel = this.BindingContext as UpdateUserViewModel;
            viewModel.HasErrorConfirmPassword = false;

            // The mismatch test runs first, so a null text against a set Password still counts as
            // an error. Editing Password afterwards checks the confirmation again.
            if (((Entry)sender).Text != viewModel.Password ||((Entry)sender).Text == null || ((Entry)sender).Text == "")
            {
                viewModel.HasErrorConfirmPassword = true;
            }
        }

		/// <summary>
		/// Later children of the AbsoluteLayout draw on top. The busy overlay and its indicator,
		/// added last, therefore cover the password panel, and the panel covers the main grid. The
		/// main grid's rows 0 to 2 form the header, and the grey background spans all three. Row 3
		/// is the star-sized scrolling form, and row 4 holds the fixed save button. The password
		/// panel fills the page but is visible only while ChangePasswordVisible is true.
		/// </summary>
		private void InitializeComponent()
		{
			UpdateUserPage = this;
			SetValue(ViewModelLocator.AutoWireViewModelProperty, true);
			NavigationPage.SetHasNavigationBar(this, false);

			var mainGrid = new Grid
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.White,
				RowDefinitions =
				{
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = new GridLength(0.5) },
					new RowDefinition { Height = GridLength.Star },
					new RowDefinition { Height = GridLength.Auto }
				}
			};
			FillAbsoluteLayout(mainGrid);

			var headerBackground = new StackLayout
			{
				BackgroundColor = Color.WhiteSmoke,
				Spacing = 0
			};
			Grid.SetRow(headerBackground, 0);
			Grid.SetRowSpan(headerBackground, 3);
			mainGrid.Children.Add(headerBackground);

			var backButton = CreateBackButton(LayoutOptions.Start, new Thickness(10), "BackCommand");
			Grid.SetRow(backButton, 0);
			mainGrid.Children.Add(backButton);

			var userImage = new CachedImage
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				LoadingPlaceholder = "ic_user_no_image.png",
				ErrorPlaceholder = "ic_user_no_image.png",
				BackgroundColor = Color.Red,
				DownsampleHeight = 200,
				DownsampleWidth = 200,
				Aspect = Aspect.Fill
			};
			userImage.SetBinding(CachedImage.SourceProperty, "ImageUser");

			var userImageButton = new SfButton
			{
				CornerRadius = new Thickness(100),
				HeightRequest = 130,
				WidthRequest = 130,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				Padding = new Thickness(0),
				Margin = new Thickness(5),
				BackgroundColor = Color.Transparent,
				Content = userImage
			};
			userImageButton.SetBinding(SfButton.CommandProperty, "UploadImageCommand");
			Grid.SetRow(userImageButton, 0);
			mainGrid.Children.Add(userImageButton);

			var emailLabel = new Label
			{
				TextColor = Color.DimGray,
				FontSize = GetResource<double>("FontMedium"),
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center
			};
			emailLabel.SetBinding(Label.TextProperty, "Email");
			Grid.SetRow(emailLabel, 1);
			mainGrid.Children.Add(emailLabel);

			var separator = new StackLayout
			{
				BackgroundColor = Color.LightGray,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			Grid.SetRow(separator, 2);
			mainGrid.Children.Add(separator);

			var formGrid = new Grid();
			for (int row = 0; row < 8; row++)
			{
				formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			}

			entryFirstName = CreateEntry("FirstName");
			entryFirstName.MaxLength = 70;
			entryFirstName.TextChanged += entryFirstName_TextChanged;
			entryFirstName.Keyboard = Keyboard.Create(KeyboardFlags.CapitalizeSentence);
			formGrid.Children.Add(CreateInputLayout("First Name", "Enter your first name", "HasErrorFirstName", entryFirstName), 0, 0);

			entryLastName = CreateEntry("LastName");
			entryLastName.MaxLength = 70;
			entryLastName.TextChanged += entryLastName_TextChanged;
			entryLastName.Keyboard = Keyboard.Create(KeyboardFlags.CapitalizeSentence);
			formGrid.Children.Add(CreateInputLayout("Last Name", "Enter your last name", "HasErrorLastName", entryLastName), 0, 1);

			entryPhone = CreateEntry("Phone");
			entryPhone.Keyboard = Keyboard.Numeric;
			entryPhone.MaxLength = 12;
			entryPhone.TextChanged += entryPhone_TextChanged;
			formGrid.Children.Add(CreateInputLayout("Phone", "Enter your phone number ex: 123-456-7890", "HasErrorPhone", entryPhone), 0, 2);

			entryAddress = CreateEntry("Address");
			entryAddress.TextChanged += entryAddress_TextChanged;
			entryAddress.Keyboard = Keyboard.Create(KeyboardFlags.CapitalizeSentence);
			formGrid.Children.Add(CreateInputLayout("Address", "Providing your delivery address helps us easy to ship the order", "HasErrorAddress", entryAddress), 0, 3);

			entryCity = CreateEntry("City");
			entryCity.TextChanged += entryCity_TextChanged;
			entryCity.Keyboard = Keyboard.Create(KeyboardFlags.CapitalizeSentence);
			formGrid.Children.Add(CreateInputLayout("City", "Providing your delivery address helps us easy to ship the order", "HasErrorCity", entryCity), 0, 4);

			var stateZipGrid = new Grid
			{
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = GridLength.Star },
					new ColumnDefinition { Width = GridLength.Star }
				}
			};

			entryState = CreateEntry("State");
			entryState.TextChanged += entryState_TextChanged;
			entryState.Keyboard = Keyboard.Create(KeyboardFlags.CapitalizeSentence);
			stateZipGrid.Children.Add(CreateInputLayout("State/Province", "Providing your delivery address helps us easy to ship the order", "HasErrorState", entryState), 0, 0);

			entryZipCode = CreateEntry("ZipCode");
			entryZipCode.Keyboard = Keyboard.Numeric;
			entryZipCode.MaxLength = 9;
			entryZipCode.TextChanged += entryZipCode_TextChanged;
			stateZipGrid.Children.Add(CreateInputLayout("Zip/Postal code", "Providing your delivery address helps us to ship easy the order", "HasErrorZipCode", entryZipCode), 1, 0);

			formGrid.Children.Add(stateZipGrid, 0, 5);

			var editPasswordButton = new SfButton
			{
				Text = "Change password",
				TextColor = Color.Black,
				FontSize = GetResource<double>("FontMedium"),
				BackgroundColor = Color.Transparent,
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				BorderColor = Color.Black,
				BorderWidth = 0.5,
				CornerRadius = new Thickness(30),
				Margin = new Thickness(50, 0, 50, 0),
				Padding = new Thickness(10)
			};
			editPasswordButton.SetBinding(SfButton.CommandProperty, "EditPasswordCommand");
			formGrid.Children.Add(editPasswordButton, 0, 6);

			btnSaveScrollView = CreateSaveButton("SaveCommand");
			btnSaveScrollView.IsVisible = false;
			btnSaveScrollView.Margin = new Thickness(-20, 10, -20, 0);
			formGrid.Children.Add(btnSaveScrollView, 0, 7);

			CrollMain = new ScrollView
			{
				Padding = new Thickness(20, 10, 20, 10),
				Content = formGrid
			};
			Grid.SetRow(CrollMain, 3);
			mainGrid.Children.Add(CrollMain);

			btnSave = CreateSaveButton("SaveCommand");
			Grid.SetRow(btnSave, 4);
			mainGrid.Children.Add(btnSave);

			var passwordGrid = new Grid
			{
				RowSpacing = 5,
				RowDefinitions =
				{
					new RowDefinition { Height = new GridLength(50) },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = new GridLength(30) },
					new RowDefinition { Height = GridLength.Auto }
				}
			};

			passwordGrid.Children.Add(CreateBackButton(LayoutOptions.Fill, new Thickness(0, 10, 10, 10), "EditPasswordCommand"), 0, 0);

			entryPasswordOld = CreateEntry("PasswordOld");
			entryPasswordOld.IsPassword = true;
			entryPasswordOld.TextChanged += entryPasswordOld_TextChanged;
			passwordGrid.Children.Add(CreateInputLayout("Current password", "Incorrect password", "HasErrorPasswordOld", entryPasswordOld), 0, 1);

			const string passwordRules = "Password must be more than 6 characters \ninclude upper and lower case characters and one number";
			entryPassword = CreateEntry("Password");
			entryPassword.IsPassword = true;
			entryPassword.TextChanged += entryPassword_TextChanged;
			var newPasswordLayout = CreateInputLayout("New password", passwordRules, "HasErrorPassword", entryPassword);
			newPasswordLayout.HelperText = passwordRules;
			passwordGrid.Children.Add(newPasswordLayout, 0, 2);

			entryConfirmPassword = CreateEntry("ConfirmPassword");
			entryConfirmPassword.IsPassword = true;
			entryConfirmPassword.TextChanged += entryConfirmPassword_TextChanged;
			passwordGrid.Children.Add(CreateInputLayout("Confirm new password", "Please make sure your passwords match", "HasErrorConfirmPassword", entryConfirmPassword), 0, 3);

			passwordGrid.Children.Add(CreateSaveButton("ChangePasswordCommand"), 0, 5);

			var changePasswordView = new ContentView
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.White,
				Padding = new Thickness(20, 0, 20, 0),
				Content = passwordGrid
			};
			FillAbsoluteLayout(changePasswordView);
			changePasswordView.SetBinding(VisualElement.IsVisibleProperty, "ChangePasswordVisible");

			viewPreventMulitiClick = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = GetResource<Color>("TranparentBackgroundColor")
			};
			FillAbsoluteLayout(viewPreventMulitiClick);
			viewPreventMulitiClick.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");

			var busyIndicator = new CachedImage
			{
				HeightRequest = 20,
				WidthRequest = 20,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				Aspect = Aspect.AspectFit,
				Source = "Activity_Indicator.gif"
			};
			FillAbsoluteLayout(busyIndicator);
			busyIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");

			Content = new AbsoluteLayout
			{
				Children =
				{
					mainGrid,
					changePasswordView,
					viewPreventMulitiClick,
					busyIndicator
				}
			};
		}

		/// <summary>
		/// The cast unboxes, so the stored value must be exactly T; a resource stored as an int
		/// would fail when read as a double.
		/// </summary>
		private static T GetResource<T>(string key)
		{
			return (T)Application.Current.Resources[key];
		}

		/// <summary>
		/// Proportional bounds (0,0,1,1) with AbsoluteLayoutFlags.All make the view fill the whole
		/// AbsoluteLayout, which lets the page's layers sit on top of one another.
		/// </summary>
		private static void FillAbsoluteLayout(View view)
		{
			AbsoluteLayout.SetLayoutBounds(view, new Rectangle(0, 0, 1, 1));
			AbsoluteLayout.SetLayoutFlags(view, AbsoluteLayoutFlags.All);
		}

		/// <summary>
		/// TwoWay writes the typed text back to the view model, which is why the password handlers
		/// can compare the sender's text with viewModel.Password and viewModel.ConfirmPassword.
		/// </summary>
		private static Entry CreateEntry(string textPath)
		{
			var entry = new Entry
			{
				TextColor = Color.Black,
				FontSize = GetResource<double>("FontMedium"),
				ClearButtonVisibility = ClearButtonVisibility.WhileEditing
			};
			entry.SetBinding(Entry.TextProperty, textPath, BindingMode.TwoWay);
			return entry;
		}

		/// <summary>
		/// The layout shows errorText while the bound hasErrorPath property is true, so the
		/// TextChanged handlers drive what appears under each field.
		/// </summary>
		private static SfTextInputLayout CreateInputLayout(string hint, string errorText, string hasErrorPath, Entry inputView)
		{
			var inputLayout = new SfTextInputLayout
			{
				Hint = hint,
				ContainerType = ContainerType.Filled,
				ErrorText = errorText,
				InputViewPadding = GetResource<Thickness>("InputViewPadding"),
				InputView = inputView
			};
			inputLayout.SetBinding(SfTextInputLayout.HasErrorProperty, hasErrorPath);
			return inputLayout;
		}

		/// <summary>
		/// Used both for the header back button, bound to BackCommand, and for the password panel's
		/// back button, bound to EditPasswordCommand; only commandPath and the layout values
		/// differ.
		/// </summary>
		private static SfButton CreateBackButton(LayoutOptions verticalOptions, Thickness padding, string commandPath)
		{
			var backButton = new SfButton
			{
				BackgroundColor = Color.Transparent,
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = verticalOptions,
				Padding = padding,
				HeightRequest = 50,
				Content = new CachedImage
				{
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center,
					HeightRequest = GetResource<double>("SizeButton_Back"),
					WidthRequest = GetResource<double>("SizeButton_Back"),
					Source = "ic_back.png"
				}
			};
			backButton.SetBinding(SfButton.CommandProperty, commandPath);
			return backButton;
		}

		/// <summary>
		/// Three buttons come from here: two bound to SaveCommand (the one in the scrolling form
		/// starts hidden) and the password panel's button bound to ChangePasswordCommand.
		/// </summary>
		private static SfButton CreateSaveButton(string commandPath)
		{
			var saveButton = new SfButton
			{
				Text = "Save",
				FontSize = GetResource<double>("FontMedium"),
				BackgroundColor = SaveButtonColor,
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HeightRequest = GetResource<double>("HeightDefaultButton")
			};
			saveButton.SetBinding(SfButton.CommandProperty, commandPath);
			return saveButton;
		}
    }
}
