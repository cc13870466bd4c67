/*
 * Drives the main page: login state, the store list and picker, the side menu and the
 * remove-account view, all read from and written to AppSettings. InitializeAsync first logs a
 * remembered user back in, then InitStore and OnAppearing copy store and user state into bound
 * properties. Finally it either forces the store picker open or warns that no service address is
 * set. Store refresh and selection run on worker threads and call InitStore back on the main
 * thread, and the side-menu commands close the menu before pushing a page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SolveTro.Contracts.General;
using SolveTro.Model.Class;
using SolveTro.Model.Class.OrderOnline;
using SolveTro.Services.Data;
using SolveTro.Services.OrderOnline;
using SolveTro.Utility;
using SolveTro.Utility.Const;
using SolveTro.Utility.Enum;
using SolveTro.Utility.Logs;
using SolveTro.ViewModels.Base;
using Xamarin.Forms;

namespace SolveTro.ViewModels
{
    public class MainViewModel : ViewModelBase
    {
        public string StoreName { get; set; }
        public bool Visible_StoreName { get; set; }
        public string ImageMain { get; set; }
        public List<StoreAPI> ListStores { get; set; }
        public bool StoresVisible { get; set; }
        public bool MultiStoreVisible { get; set; }
        public bool MultiStoresBackVisible { get; set; }
        public bool MenuVisible { get; set; }
        public bool IsUserLogin { get; set; }
        public User UserInfo { get; set; }
        public string ImageUser { get; set; }
        public bool RemoveAccVisible { get; set; }
        public bool RemoveAccViewVisible { get; set; }
        public string LoginEmail { get; set; }
        public string LoginPassword { get; set; }
        public bool HasErrorLoginPassword { get; set; }
        /// <summary>
        /// Holds a CurrentModeViewMainPage value as an int, starting at MainPage (0).
        /// </summary>
        public int CurrentModeView { get; set; } = (int)CurrentModeViewMainPage.MainPage;
        public bool HasError { get; set; }
        public string TxtErrOccur { get; set; }
        public bool TxtErrOccurVisible { get; set; }
        public bool BtnSignUpIsEnabled { get; set; } = true;
        public bool ControlIsEnabled { get; set; } = true;
        public string MessageWait { get; set; } = "Please wait...";
        public string MessageGotIt1 { get; set; } = "Got it";

        /// <summary>
        /// Toggles the side menu only for a logged-in user; when no user is logged in, any tap
        /// closes it.
        /// </summary>
        public ICommand MenuMainCommand => new Command(() => MenuVisible = IsUserLogin && !MenuVisible);
        /// <summary>
        /// When opened from the button, the picker shows its back button; the forced picker opened
        /// in InitializeAsync hides it.
        /// </summary>
        public ICommand MultiStoresCommand => new Command(() =>
        {
            MultiStoreVisible = !MultiStoreVisible;
            MultiStoresBackVisible = true;
        });
        public ICommand RefreshSelectStoreCommand => new Command(RefreshSelectStore);
        public ICommand SelectedStoreCommand => new Command<StoreAPI>(SelectedStore);
        public ICommand NewOrderCommand => new Command(NewOrder);
        /// <summary>
        /// The requested mode is passed to the sign-in view model as navigation data.
        /// </summary>
        public ICommand LoginCommand => new Command(async () => await _navigationService.PushAsync<SignInViewModel>(CurrentModeViewMainPage.Login));
        public ICommand SignUpCommand => new Command(async () => await _navigationService.PushAsync<SignInViewModel>(CurrentModeViewMainPage.SignUp));
        public ICommand UpdateUserInfoCommand => new Command(async () => await OpenFromMenu<UpdateUserViewModel>());
        public ICommand MyOrdersCommand => new Command(async () => await OpenFromMenu<RecentOrdersViewModel>());
        public ICommand MyOrdersErrorCommand => new Command(async () => await OpenFromMenu<PaymentOrderErrorViewModel>());
        public ICommand AboutCommand => new Command(async () => await OpenFromMenu<AboutViewModel>());
        /// <summary>
        /// Closes the remove-account view and returns to the main mode;
        /// CheckMysteriousAccountCommand is this same command.
        /// </summary>
        public ICommand BackCommand => new Command(() =>
        {
            RemoveAccViewVisible = false;
            CurrentModeView = (int)CurrentModeViewMainPage.MainPage;
        });
        public ICommand LogOutCommand => new Command(LogOut);
        /// <summary>
        /// Opens the remove-account view, prefilled with the user's email and an empty password.
        /// </summary>
        public ICommand RemoveAccountCommand => new Command(() =>
        {
            MenuVisible = false;
            LoginEmail = UserInfo?.Email;
            LoginPassword = null;
            HasErrorLoginPassword = false;
            RemoveAccViewVisible = true;
        });
        public ICommand VerifyPasswordCommand => new Command(VerifyPassword);
        public ICommand CheckMysteriousAccountCommand => BackCommand;

        public MainViewModel(INavigationService navigationService, IDialogService dialogService) : base(navigationService, dialogService)
        {
        }

        public override async Task InitializeAsync(object navigationData)
        {
            try
            {
                // A user who logged in before is logged in again; LoginService clears RememberMe when that fails.
                if (AppSettings.RememberMe && !AppSettings.CheckUserIsLogin)
                {
                    var user = await LoginService.Login(AppSettings.User_Email, AppSettings.User_Password);
                    // A reply without a user, or with an empty UserID, leaves the stored user
                    // unchanged.
                    if (user != null && user.UserID.GetValueOrDefault() != Guid.Empty)
                    {
                        AppSettings.UserInfo = user;
                    }
                }
                InitStore();
                OnAppearing();
                // With no store chosen and more than one available, the picker is forced open
                // without a back button. Only in the other cases is a missing service address
                // reported, and that dialog is not awaited.
                if (AppSettings.StoreCurrent == null && ListStores != null && ListStores.Count > 1)
                {
                    MultiStoreVisible = true;
                    MultiStoresBackVisible = false;
                }
                else if (string.IsNullOrEmpty(AppSettings.QOrderServiceAddress))
                {
                    _dialogService.ShowDialog(constConnection.CheckServer, "ERROR", "OK", eMessage.Error);
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("InitializeAsync On MainViewModel", ex);
            }
        }

        /// <summary>
        /// Recomputes the user-bound properties from AppSettings, and LogOut calls it too.
        /// ImageUser is UrlUserImage followed by the avatar name, or null when there is no avatar.
        /// </summary>
        public void OnAppearing()
        {
            IsUserLogin = AppSettings.CheckUserIsLogin;
            UserInfo = AppSettings.UserInfo;
            ImageUser = string.IsNullOrEmpty(UserInfo?.Avatar) ? null : AppSettings.UrlUserImage + UserInfo.Avatar;
            RemoveAccVisible = IsUserLogin;
        }

        /// <summary>
        /// Clearing RememberMe and the saved password stops InitializeAsync from logging the user
        /// in again.
        /// </summary>
        private void LogOut()
        {
            AppSettings.UserInfo = null;
            AppSettings.RememberMe = false;
            AppSettings.User_Password = null;
            MenuVisible = false;
            OnAppearing();
        }

        /// <summary>
        /// Checks the password in the remove-account view. IsBusy turns away further taps until the
        /// call ends, and a null reply flags a wrong password.
        /// </summary>
        private async void VerifyPassword()
        {
            HasErrorLoginPassword = false;
            if (IsBusy) return;
            IsBusy = true;
            try
            {
                // The server removes the account only when the password is right.
                var user = await LoginService.Delete(new User { Email = LoginEmail, Password = LoginPassword });
                if (user == null)
                {
                    HasErrorLoginPassword = true;
                }
                else
                {
                    RemoveAccViewVisible = false;
                    LogOut();
                    await _dialogService.ShowDialog("Your account has been removed.", "Remove Account", "OK", eMessage.Success);
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("VerifyPassword On MainViewModel", ex);
            }
            // Reached after success, a wrong password or a logged exception, so the button works
            // again.
            IsBusy = false;
        }

        public void OnDisappearing()
        {
            MenuVisible = false;
        }

        /// <summary>
        /// The store list shows only when there is more than one store, and the main image is null
        /// while no service address is set.
        /// </summary>
        private void InitStore()
        {
            ListStores = AppSettings.ListStores;
            StoresVisible = ListStores != null && ListStores.Count > 1;
            StoreName = AppSettings.StoreCurrent?.Name;
            Visible_StoreName = !string.IsNullOrEmpty(StoreName);
            ImageMain = string.IsNullOrEmpty(AppSettings.QOrderServiceAddress) ? null : AppSettings.UrlImageMain;
        }

        /// <summary>
        /// Closes the side menu first so it is not left open when the user comes back.
        /// </summary>
        private async Task OpenFromMenu<TViewModel>() where TViewModel : ViewModelBase
        {
            MenuVisible = false;
            await _navigationService.PushAsync<TViewModel>();
        }

        private void NewOrder()
        {
            // Ignored on a repeated tap, as reported by AppSettings.CheckIsOpened_DoubleClick();
            // without a service address it shows an error dialog instead of opening the order
            // types.
            if (AppSettings.CheckIsOpened_DoubleClick()) return;

            if (string.IsNullOrEmpty(AppSettings.QOrderServiceAddress))
            {
                _dialogService.ShowDialog(constConnection.CheckServer, "ERROR", "OK", eMessage.Error);
                return;
            }
            _navigationService.PushAsync<TypeOrderViewModel>();
        }

        /// <summary>
        /// Fetches the stores for KeyStoreID on a worker thread. A null reply keeps the old list,
        /// but InitStore runs on the main thread either way.
        /// </summary>
        private void RefreshSelectStore()
        {
            IsBusy = true;
            Task.Run(() =>
            {
                try
                {
                    var stores = StoreAPIService.GetByID(AppSettings.KeyStoreID);
                    if (stores != null)
                    {
                        AppSettings.ListStores = stores;
                    }
                    Device.BeginInvokeOnMainThread(InitStore);
                }
                catch (Exception ex)
                {
                    BraroLioQOderLogger.Error("RefreshSelectStore On MainViewModel", ex);
                }
                // Cleared on the worker thread after success or a logged failure.
                IsBusy = false;
            });
        }

        /// <summary>
        /// Runs AppSettings.InitListStores with the chosen store on a worker thread, then calls
        /// InitStore and closes the picker on the main thread.
        /// </summary>
        private void SelectedStore(StoreAPI store)
        {
            IsBusy = true;
            Task.Run(() =>
            {
                try
                {
                    AppSettings.InitListStores(store);
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        InitStore();
                        MultiStoreVisible = false;
                    });
                }
                catch (Exception ex)
                {
                    BraroLioQOderLogger.Error("SelectedStore On MainViewModel", ex);
                }
                IsBusy = false;
            });
        }
    }
}
