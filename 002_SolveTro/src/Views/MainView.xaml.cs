/*
 * Builds the main store page in code: a main grid, a store-selection list, a side menu, a
 * remove-account password form and a busy overlay are stacked full-size in one AbsoluteLayout, and
 * each panel shows or hides through bindings to view-model properties such as MultiStoreVisible,
 * MenuVisible, RemoveAccViewVisible and IsBusy. Buttons, swipes and taps reach the view-model only
 * through command paths bound by name. The constructor reads the view-model from BindingContext
 * after InitializeComponent has run, which is where the page is marked for view-model auto-wiring.
 * The back button steps the view-model's CurrentModeView back one stage instead of leaving the
 * page while a sub-form is open.
 */
using SolveTro.Utility;
using SolveTro.ViewModels;
using FFImageLoading.Forms;
using FormsControls.Base;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.TabView;
using Syncfusion.XForms.TextInputLayout;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SolveTro.Views
{
    /// <summary>
    /// Main View
    /// </summary>
    public partial class MainView : ContentPage, IAnimationPage
    {
        /// <summary>
        /// View-model of main view
        /// </summary>
        private MainViewModel _viewModel;

        /// <summary>
        /// The page itself, registered by name
        /// </summary>
        private MainView MainPage;

        /// <summary>
        /// Main image of the store
        /// </summary>
        private CachedImage imgMain;

        /// <summary>
        /// Image of the logged in user
        /// </summary>
        private CachedImage imgUser;

        /// <summary>
        /// Scroll view of the password confirmation form
        /// </summary>
        private ScrollView CrollLogin;

        /// <summary>
        /// Overlay that blocks input while busy
        /// </summary>
        private StackLayout viewPreventMulitiClick;

        /// <summary>
        /// Initializes a new instance of the <see
        /// cref="MainView"/> class
        /// </summary>
        public MainView()
        {
            // Must run before the cast below, since the layout and the auto-wire flag are set up
            // here.
            InitializeComponent();
            // The cast throws if BindingContext holds another type; if it is null, _viewModel
            // stays null, which the ?. calls in OnAppearing and OnDisappearing tolerate but the
            // back-button and animation handlers, which dereference it directly, do not.
            this._viewModel = (MainViewModel)this.BindingContext;
        }

        /// <summary>
        /// Animation used when this page is pushed or popped
        /// </summary>
        public IPageAnimation PageAnimation { get; } = new EmptyPageAnimation();

        /// <summary>
        /// This method is called when the page is about to appear
        /// </summary>
        protected override void OnAppearing()
        {
            this._viewModel?.OnAppearing();
        }

        /// <summary>
        /// This method is called when the page is about to disappear
        /// </summary>
        protected override void OnDisappearing()
        {
            this._viewModel?.OnDisappearing();
        }

        #region Override Method
        /// <summary>
        /// Method for page back action
        /// </summary>
        /// <returns>True - allow back, False - dot not allow</returns>
        protected override bool OnBackButtonPressed()
        {
            // While busy, back is refused and an alert is shown; DisplayAlert is not awaited, so
            // false returns at once.
            if (this._viewModel.IsBusy)
            {
                this.DisplayAlert(this._viewModel.MessageWait, null, this._viewModel.MessageGotIt1);
                return false;
            }

            // CurrentModeView holds an int from CurrentModeViewMainPage; each handled mode moves
            // one stage back and then returns false so the page stays, e.g. EnterPasswordToConfirm
            // goes to SignUp and SignUp goes to Login.
            switch (_viewModel.CurrentModeView)
            {
                case (int)CurrentModeViewMainPage.AccMysterious:
                    // Here back runs the check command instead of changing mode; if the command is
                    // null nothing runs, but back is still consumed.
                    this._viewModel.CheckMysteriousAccountCommand?.Execute(null);
                    return false;
                case (int)CurrentModeViewMainPage.EnterPasswordToConfirm:
                    // Resets the overlay to catch touches again, so it blocks input whenever
                    // IsBusy makes it visible.
                    this.viewPreventMulitiClick.InputTransparent = false;
                    this._viewModel.CurrentModeView = (int)CurrentModeViewMainPage.SignUp;
                    // Clears a leftover error and re-enables the sign-up button and controls so
                    // the form returned to is usable.
                    if (this._viewModel.HasError)
                    {
                        this._viewModel.TxtErrOccur = null;
                        this._viewModel.TxtErrOccurVisible = false;
                        this._viewModel.BtnSignUpIsEnabled = true;
                        this._viewModel.ControlIsEnabled = true;
                    }
                    break;
                case (int)CurrentModeViewMainPage.SignUp:
                    this._viewModel.CurrentModeView = (int)CurrentModeViewMainPage.Login;
                    this.viewPreventMulitiClick.InputTransparent = false;
                    if (this._viewModel.HasError)
                    {
                        this._viewModel.TxtErrOccur = null;
                        this._viewModel.TxtErrOccurVisible = false;
                        this._viewModel.BtnSignUpIsEnabled = true;
                        this._viewModel.ControlIsEnabled = true;
                    }
                    break;
                case (int)CurrentModeViewMainPage.ForgotPassword:
                // Both modes share one exit straight to Login, with no error reset.
                case (int)CurrentModeViewMainPage.InputCode:
                    this._viewModel.CurrentModeView = (int)CurrentModeViewMainPage.Login;
                    this.viewPreventMulitiClick.InputTransparent = false;
                    break;
                case (int)CurrentModeViewMainPage.MainPageThankYou:
                    this._viewModel.CurrentModeView = (int)CurrentModeViewMainPage.MainPage;
                    this.viewPreventMulitiClick.InputTransparent = false;
                    break;
                default:
                    // Any other mode, including MainPage, falls to the default behaviour, which
                    // may leave the page.
                    return base.OnBackButtonPressed();
            }

            return false;
        }

        /// <summary>
        /// This method will be invoked from Xamarin Forms platform renderer
        /// when the transition to this or another page starts
        /// </summary>
        /// <param name="isPopAnimation">True when the page is popped</param>
        public void OnAnimationStarted(bool isPopAnimation)
        {
        }

        /// <summary>
        /// This method will be invoked from Xamarin Forms platform renderer.
        /// When the transition between this and another page is finished
        /// </summary>
        /// <param name="isPopAnimation">True when the page is popped</param>
        public void OnAnimationFinished(bool isPopAnimation)
        {
            // The view-model's OnAppearing work reruns after every finished transition, push or
            // pop alike.
            this._viewModel.OnAppearing();
        }
        #endregion

        #region Layout
        /// <summary>
        /// Builds the layout of the page
        /// </summary>
        private void InitializeComponent()
        {
            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            RegisterName(nameScope, "MainPage", this);
            this.MainPage = this;

            NavigationPage.SetHasNavigationBar(this, false);
            this.SetValue(ViewModelLocator.AutoWireViewModelProperty, true);

            var rootLayout = new AbsoluteLayout();

            // Main page
            var gridMainPage = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White
            };
            AbsoluteLayout.SetLayoutBounds(gridMainPage, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(gridMainPage, AbsoluteLayoutFlags.All);
            var swipeOpenMenu = new SwipeGestureRecognizer { Direction = SwipeDirection.Right };
            swipeOpenMenu.SetBinding(SwipeGestureRecognizer.CommandProperty, "MenuMainCommand");
            gridMainPage.GestureRecognizers.Add(swipeOpenMenu);
            gridMainPage.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            gridMainPage.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gridMainPage.RowDefinitions.Add(new RowDefinition { Height = new GridLength(6, GridUnitType.Star) });
            gridMainPage.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
            gridMainPage.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });

            var btnLocations = new SfButton
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Fill,
                Padding = new Thickness(5),
                Text = "Locations",
                TextColor = Color.Black
            };
            btnLocations.SetBinding(VisualElement.IsVisibleProperty, "StoresVisible");
            btnLocations.SetBinding(SfButton.CommandProperty, "MultiStoresCommand");
            gridMainPage.Children.Add(btnLocations, 0, 0);

            var stackLoginSignUp = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };
            stackLoginSignUp.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsUserLogin", converter: (IValueConverter)GetStaticResource("CheckBoolNoVisibleConverter")));

            var btnLogin = new SfButton
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Fill,
                Padding = new Thickness(5),
                Text = "Log In",
                TextColor = Color.Black
            };
            btnLogin.SetBinding(SfButton.CommandProperty, "LoginCommand");
            stackLoginSignUp.Children.Add(btnLogin);

            stackLoginSignUp.Children.Add(new StackLayout
            {
                WidthRequest = 0.5,
                BackgroundColor = Color.Blue,
                HeightRequest = 10,
                VerticalOptions = LayoutOptions.Center
            });

            var btnSignUp = new SfButton
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Fill,
                Padding = new Thickness(5),
                Text = "Sign Up",
                TextColor = Color.Black
            };
            btnSignUp.SetBinding(SfButton.CommandProperty, "SignUpCommand");
            stackLoginSignUp.Children.Add(btnSignUp);
            gridMainPage.Children.Add(stackLoginSignUp, 0, 0);

            var btnMenu = new SfButton
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Fill,
                Padding = new Thickness(5)
            };
            btnMenu.SetBinding(SfButton.CommandProperty, "MenuMainCommand");
            btnMenu.SetBinding(VisualElement.IsVisibleProperty, "IsUserLogin");
            btnMenu.Content = new CachedImage
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = (double)GetStaticResource("SizeButton_Back"),
                WidthRequest = (double)GetStaticResource("SizeButton_Back"),
                Source = ImageSource.FromFile("icons_menu_Expand.png")
            };
            gridMainPage.Children.Add(btnMenu, 0, 0);

            var btnLogOut = new SfButton
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Fill,
                Padding = new Thickness(5),
                Text = "Log Out",
                TextColor = Color.Black
            };
            btnLogOut.SetBinding(SfButton.CommandProperty, "LogOutCommand");
            btnLogOut.SetBinding(VisualElement.IsVisibleProperty, "IsUserLogin");
            gridMainPage.Children.Add(btnLogOut, 0, 0);

            var lblStoreName = new Label
            {
                Padding = new Thickness(10, 5, 10, 5),
                FontSize = (double)GetStaticResource("FontBig"),
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center
            };
            lblStoreName.SetBinding(Label.TextProperty, "StoreName");
            lblStoreName.SetBinding(VisualElement.IsVisibleProperty, "Visible_StoreName");
            gridMainPage.Children.Add(lblStoreName, 0, 1);

            var imageMain = new CachedImage
            {
                ErrorPlaceholder = ImageSource.FromFile("img_image_main.png"),
                LoadingPlaceholder = ImageSource.FromFile("img_image_main.png"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            imageMain.SetBinding(CachedImage.SourceProperty, "ImageMain");
            RegisterName(nameScope, "imgMain", imageMain);
            this.imgMain = imageMain;
            gridMainPage.Children.Add(imageMain, 0, 2);

            var btnNewOrder = new SfButton
            {
                CornerRadius = new Thickness(50),
                BackgroundColor = Color.FromRgb(34, 181, 115),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Center,
                FontSize = (double)GetStaticResource("FontDefaultButton"),
                Margin = new Thickness(50, 0, 50, 0),
                Padding = Device.RuntimePlatform == Device.iOS ? new Thickness(20) : new Thickness(15),
                Text = "New Order",
                TextColor = Color.White
            };
            btnNewOrder.SetBinding(SfButton.CommandProperty, "NewOrderCommand");
            gridMainPage.Children.Add(btnNewOrder, 0, 4);
            rootLayout.Children.Add(gridMainPage);

            // Store selection
            var stackSelectStore = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                BackgroundColor = Color.White
            };
            AbsoluteLayout.SetLayoutBounds(stackSelectStore, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(stackSelectStore, AbsoluteLayoutFlags.All);
            stackSelectStore.SetBinding(VisualElement.IsVisibleProperty, "MultiStoreVisible");

            var gridSelectStoreHeader = new Grid
            {
                BackgroundColor = Color.White,
                ColumnSpacing = 0
            };
            gridSelectStoreHeader.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            gridSelectStoreHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });
            gridSelectStoreHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gridSelectStoreHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });

            var btnSelectStoreBack = new SfButton
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Fill,
                Padding = new Thickness(10)
            };
            btnSelectStoreBack.SetBinding(SfButton.CommandProperty, "MultiStoresCommand");
            btnSelectStoreBack.SetBinding(VisualElement.IsVisibleProperty, "MultiStoresBackVisible");
            btnSelectStoreBack.Content = new CachedImage
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = (double)GetStaticResource("SizeButton_Back"),
                WidthRequest = (double)GetStaticResource("SizeButton_Back"),
                Source = ImageSource.FromFile("ic_back.png")
            };
            gridSelectStoreHeader.Children.Add(btnSelectStoreBack, 0, 0);

            var lblLocations = new Label
            {
                Text = "Locations",
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(5, 10, 5, 10)
            };
            gridSelectStoreHeader.Children.Add(lblLocations, 1, 0);

            var btnRefreshStores = new SfButton
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Fill,
                Padding = new Thickness(10)
            };
            btnRefreshStores.SetBinding(SfButton.CommandProperty, "RefreshSelectStoreCommand");
            btnRefreshStores.Content = new CachedImage
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = (double)GetStaticResource("SizeButton_Back"),
                WidthRequest = (double)GetStaticResource("SizeButton_Back"),
                Source = ImageSource.FromFile("ic_refresh_blue.png")
            };
            gridSelectStoreHeader.Children.Add(btnRefreshStores, 2, 0);
            stackSelectStore.Children.Add(gridSelectStoreHeader);

            var listStores = new SfListView
            {
                BackgroundColor = Color.FromRgb(26, 26, 26),
                AutoFitMode = AutoFitMode.Height,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.Fill,
                SelectionBackgroundColor = Color.Transparent
            };
            listStores.SetBinding(SfListView.ItemsSourceProperty, "ListStores");
            var storeItemTemplate = new DataTemplate();
            var storeItemTemplateLoader = new StoreItemTemplateLoader
            {
                parentValues = new object[] { storeItemTemplate, listStores, stackSelectStore, rootLayout, this },
                root = this
            };
            ((IDataTemplate)storeItemTemplate).LoadTemplate = storeItemTemplateLoader.LoadDataTemplate;
            listStores.ItemTemplate = storeItemTemplate;
            stackSelectStore.Children.Add(listStores);
            rootLayout.Children.Add(stackSelectStore);

            // Side menu
            var stackMenu = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = (Color)GetStaticResource("TranparentBackgroundColor")
            };
            AbsoluteLayout.SetLayoutBounds(stackMenu, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(stackMenu, AbsoluteLayoutFlags.All);
            stackMenu.SetBinding(VisualElement.IsVisibleProperty, "MenuVisible");
            var swipeCloseMenu = new SwipeGestureRecognizer { Direction = SwipeDirection.Left };
            swipeCloseMenu.SetBinding(SwipeGestureRecognizer.CommandProperty, "MenuMainCommand");
            stackMenu.GestureRecognizers.Add(swipeCloseMenu);

            var gridMenu = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0
            };
            gridMenu.RowDefinitions.Add(new RowDefinition { Height = new GridLength(150) });
            gridMenu.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            gridMenu.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gridMenu.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });

            var stackMenuHeader = new StackLayout
            {
                BackgroundColor = Color.FromRgb(34, 181, 115)
            };

            var btnCloseMenu = new SfButton
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                Padding = new Thickness(5),
                WidthRequest = 50
            };
            btnCloseMenu.SetBinding(SfButton.CommandProperty, "MenuMainCommand");
            btnCloseMenu.Content = new CachedImage
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 30,
                WidthRequest = 30,
                Source = ImageSource.FromFile("icons_back_tip.png")
            };
            stackMenuHeader.Children.Add(btnCloseMenu);

            var gridUserInfo = new Grid();
            gridUserInfo.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });
            gridUserInfo.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var btnUserImage = new SfButton
            {
                CornerRadius = new Thickness(50),
                HeightRequest = 70,
                WidthRequest = 70,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(0),
                Margin = new Thickness(5),
                BackgroundColor = Color.Red
            };
            var imageUser = new CachedImage
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.AspectFill,
                BackgroundColor = Color.Red,
                LoadingPlaceholder = ImageSource.FromFile("ic_user_no_image.png"),
                ErrorPlaceholder = ImageSource.FromFile("ic_user_no_image.png"),
                DownsampleHeight = 200,
                DownsampleWidth = 200
            };
            imageUser.SetBinding(CachedImage.SourceProperty, "ImageUser");
            RegisterName(nameScope, "imgUser", imageUser);
            this.imgUser = imageUser;
            btnUserImage.Content = imageUser;
            gridUserInfo.Children.Add(btnUserImage, 0, 0);

            var stackUserInfo = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            var lblFullName = new Label
            {
                TextColor = Color.White,
                FontSize = (double)GetStaticResource("FontMedium"),
                FontAttributes = FontAttributes.Bold
            };
            lblFullName.SetBinding(Label.TextProperty, "UserInfo.FullName");
            stackUserInfo.Children.Add(lblFullName);
            var lblEmail = new Label
            {
                TextColor = Color.White,
                FontSize = (double)GetStaticResource("FontSmall")
            };
            lblEmail.SetBinding(Label.TextProperty, "UserInfo.Email");
            stackUserInfo.Children.Add(lblEmail);
            var lblPhoneNumber = new Label
            {
                TextColor = Color.White,
                FontSize = (double)GetStaticResource("FontSmall")
            };
            lblPhoneNumber.SetBinding(Label.TextProperty, "UserInfo.PhoneNumber");
            stackUserInfo.Children.Add(lblPhoneNumber);
            gridUserInfo.Children.Add(stackUserInfo, 1, 0);
            stackMenuHeader.Children.Add(gridUserInfo);
            gridMenu.Children.Add(stackMenuHeader, 0, 0);

            var stackMenuItems = new StackLayout
            {
                BackgroundColor = Color.White,
                Spacing = 0
            };
            stackMenuItems.Children.Add(CreateMenuButton("My Account", "UpdateUserInfoCommand"));
            stackMenuItems.Children.Add(CreateMenuSeparator());
            stackMenuItems.Children.Add(CreateMenuButton("Recent Orders", "MyOrdersCommand"));
            stackMenuItems.Children.Add(CreateMenuSeparator());
            stackMenuItems.Children.Add(CreateMenuButton("Order Errors", "MyOrdersErrorCommand"));
            stackMenuItems.Children.Add(CreateMenuSeparator());
            stackMenuItems.Children.Add(CreateMenuButton("About", "AboutCommand"));
            stackMenuItems.Children.Add(CreateMenuSeparator());
            var btnRemoveAccount = CreateMenuButton("Remove Account", "RemoveAccountCommand");
            btnRemoveAccount.SetBinding(VisualElement.IsVisibleProperty, "RemoveAccVisible");
            stackMenuItems.Children.Add(btnRemoveAccount);
            var separatorRemoveAccount = CreateMenuSeparator();
            separatorRemoveAccount.SetBinding(VisualElement.IsVisibleProperty, "RemoveAccVisible");
            stackMenuItems.Children.Add(separatorRemoveAccount);
            gridMenu.Children.Add(stackMenuItems, 0, 1);

            var stackMenuOutside = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            var tapCloseMenu = new TapGestureRecognizer();
            tapCloseMenu.SetBinding(TapGestureRecognizer.CommandProperty, "MenuMainCommand");
            stackMenuOutside.GestureRecognizers.Add(tapCloseMenu);
            gridMenu.Children.Add(stackMenuOutside, 1, 2, 0, 2);
            stackMenu.Children.Add(gridMenu);
            rootLayout.Children.Add(stackMenu);

            // Remove account
            var stackRemoveAccount = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                BackgroundColor = Color.White
            };
            AbsoluteLayout.SetLayoutBounds(stackRemoveAccount, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(stackRemoveAccount, AbsoluteLayoutFlags.All);
            stackRemoveAccount.SetBinding(VisualElement.IsVisibleProperty, "RemoveAccViewVisible");

            var gridRemoveAccount = new Grid
            {
                ColumnSpacing = 0
            };
            gridRemoveAccount.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            gridRemoveAccount.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var btnRemoveAccountBack = new SfButton
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Fill,
                Padding = new Thickness(10)
            };
            btnRemoveAccountBack.SetBinding(SfButton.CommandProperty, "BackCommand");
            btnRemoveAccountBack.Content = new CachedImage
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = (double)GetStaticResource("SizeButton_Back"),
                WidthRequest = (double)GetStaticResource("SizeButton_Back"),
                Source = ImageSource.FromFile("ic_back.png")
            };
            gridRemoveAccount.Children.Add(btnRemoveAccountBack, 0, 0);

            var tabConfirmPassword = new SfTabView
            {
                BackgroundColor = Color.White,
                VisibleHeaderCount = 1,
                SelectedIndex = 0,
                SelectionIndicatorSettings = new SelectionIndicatorSettings
                {
                    Color = Color.FromRgb(34, 181, 115),
                    Position = SelectionIndicatorPosition.Bottom,
                    AnimationDuration = 0,
                    StrokeThickness = 5
                }
            };

            var tabItemConfirmPassword = new SfTabItem
            {
                Title = "Enter Password To Confirm",
                TitleFontSize = 18,
                TitleFontColor = Color.Black,
                SelectionColor = Color.Black
            };

            var gridConfirmPassword = new Grid();
            gridConfirmPassword.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.5) });
            gridConfirmPassword.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            gridConfirmPassword.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gridConfirmPassword.Children.Add(new StackLayout
            {
                HeightRequest = 0.5,
                BackgroundColor = Color.LightGray,
                HorizontalOptions = LayoutOptions.FillAndExpand
            });

            var scrollConfirmPassword = new ScrollView();
            RegisterName(nameScope, "CrollLogin", scrollConfirmPassword);
            this.CrollLogin = scrollConfirmPassword;

            var gridConfirmPasswordForm = new Grid
            {
                Padding = new Thickness(20, 5, 20, 0)
            };
            for (int i = 0; i < 6; i++)
            {
                gridConfirmPasswordForm.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            var inputLayoutEmail = new SfTextInputLayout
            {
                Hint = "Email",
                ContainerType = ContainerType.Filled,
                IsEnabled = false
            };
            var entryEmail = new Entry
            {
                TextColor = Color.Black,
                FontSize = (double)GetStaticResource("FontMedium"),
                MaxLength = 70,
                ClearButtonVisibility = ClearButtonVisibility.WhileEditing,
                Keyboard = Keyboard.Email
            };
            entryEmail.SetBinding(Entry.TextProperty, "LoginEmail", BindingMode.TwoWay);
            inputLayoutEmail.InputView = entryEmail;
            gridConfirmPasswordForm.Children.Add(inputLayoutEmail, 0, 0);

            var inputLayoutPassword = new SfTextInputLayout
            {
                Hint = "Password",
                ContainerType = ContainerType.Filled,
                ErrorText = "Password is wrong"
            };
            inputLayoutPassword.SetBinding(SfTextInputLayout.HasErrorProperty, "HasErrorLoginPassword");
            var entryPassword = new Entry
            {
                TextColor = Color.Black,
                FontSize = (double)GetStaticResource("FontMedium"),
                IsPassword = true,
                ClearButtonVisibility = ClearButtonVisibility.WhileEditing
            };
            entryPassword.SetBinding(Entry.TextProperty, "LoginPassword", BindingMode.TwoWay);
            inputLayoutPassword.InputView = entryPassword;
            gridConfirmPasswordForm.Children.Add(inputLayoutPassword, 0, 1);

            scrollConfirmPassword.Content = gridConfirmPasswordForm;
            gridConfirmPassword.Children.Add(scrollConfirmPassword, 0, 1);

            var btnContinue = new SfButton
            {
                Margin = new Thickness(20, 0),
                CornerRadius = new Thickness(30),
                Text = "Continue",
                FontSize = (double)GetStaticResource("FontDefaultButton"),
                BackgroundColor = Color.FromRgb(34, 181, 115),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = (double)GetStaticResource("HeightDefaultButton")
            };
            btnContinue.SetBinding(SfButton.CommandProperty, "VerifyPasswordCommand");
            gridConfirmPassword.Children.Add(btnContinue, 0, 2);

            tabItemConfirmPassword.Content = gridConfirmPassword;
            tabConfirmPassword.Items.Add(tabItemConfirmPassword);
            gridRemoveAccount.Children.Add(tabConfirmPassword, 0, 1);
            stackRemoveAccount.Children.Add(gridRemoveAccount);
            rootLayout.Children.Add(stackRemoveAccount);

            // Busy overlay
            var stackPreventMultiClick = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = (Color)GetStaticResource("TranparentBackgroundColor")
            };
            AbsoluteLayout.SetLayoutBounds(stackPreventMultiClick, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(stackPreventMultiClick, AbsoluteLayoutFlags.All);
            stackPreventMultiClick.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            RegisterName(nameScope, "viewPreventMulitiClick", stackPreventMultiClick);
            this.viewPreventMulitiClick = stackPreventMultiClick;
            rootLayout.Children.Add(stackPreventMultiClick);

            var imageBusy = new CachedImage
            {
                HeightRequest = 20,
                WidthRequest = 20,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit,
                Source = ImageSource.FromFile("Activity_Indicator.gif")
            };
            AbsoluteLayout.SetLayoutBounds(imageBusy, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(imageBusy, AbsoluteLayoutFlags.All);
            imageBusy.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            rootLayout.Children.Add(imageBusy);

            this.Content = rootLayout;
        }

        /// <summary>
        /// Creates a button of the side menu
        /// </summary>
        /// <param name="text">Text of the button</param>
        /// <param name="commandPath">Path of the bound command</param>
        /// <returns>The menu button</returns>
        private static SfButton CreateMenuButton(string text, string commandPath)
        {
            // Every menu item gets the same height, left-aligned text, FontMedium size and green
            // text; only the label and command path differ.
            var button = new SfButton
            {
                HeightRequest = 50,
                Text = text,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = (double)GetStaticResource("FontMedium"),
                TextColor = Color.FromRgb(10, 96, 59),
                BackgroundColor = Color.Transparent
            };
            // The path resolves against the inherited BindingContext, so the view-model must
            // expose a command with exactly this name or the button does nothing.
            button.SetBinding(SfButton.CommandProperty, commandPath);
            return button;
        }

        /// <summary>
        /// Creates a separator line of the side menu
        /// </summary>
        /// <returns>The separator</returns>
        private static StackLayout CreateMenuSeparator()
        {
            // A 0.5-unit light-gray strip drawn between menu items.
            return new StackLayout
            {
                BackgroundColor = Color.LightGray,
                HeightRequest = 0.5,
                HorizontalOptions = LayoutOptions.Fill
            };
        }

        /// <summary>
        /// Gets a resource of the application by its key
        /// </summary>
        /// <param name="key">Key of the resource</param>
        /// <returns>The resource</returns>
        private static object GetStaticResource(string key)
        {
            // Reads the application-wide dictionary; callers cast the result, so a missing key or
            // a resource of another type (double for sizes, Color for colors) throws.
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Registers an element by name in the name scope of the page
        /// </summary>
        /// <param name="nameScope">Name scope of the page</param>
        /// <param name="name">Name of the element</param>
        /// <param name="element">The element</param>
        private static void RegisterName(INameScope nameScope, string name, Element element)
        {
            // Makes the element findable by name in the page scope, as the fields set alongside
            // these calls mirror.
            nameScope.RegisterName(name, element);
            // An existing StyleId is kept; only an unset one takes the registered name.
            if (element.StyleId == null)
            {
                element.StyleId = name;
            }
        }
        #endregion
    }
}
