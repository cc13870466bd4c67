/*
 * Drives the log-in and sign-up forms, which share one page switched by SignUpVisible. Both paths
 * validate their fields into the HasError flags and send nothing while any flag is set or IsBusy
 * is true. Each then calls LoginService, and success means a returned user with a non-empty
 * UserID. On success, SetUserLogin stores the user and credentials in AppSettings, pops the page
 * and broadcasts true on "IsUserLogin". BackCommand pops and broadcasts false instead.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using SolveTro.Contracts.General;
using SolveTro.Model.Class.OrderOnline;
using SolveTro.Services.OrderOnline;
using SolveTro.Utility;
using SolveTro.Utility.Const;
using SolveTro.Utility.Enum;
using SolveTro.Utility.Logs;
using SolveTro.ViewModels.Base;
using Xamarin.Forms;

namespace SolveTro.ViewModels
{
    public class SignInViewModel : ViewModelBase
    {
        public bool SignUpVisible { get; set; }
        public string LoginEmail { get; set; }
        public bool HasErrorLoginEmail { get; set; }
        public string LoginPassword { get; set; }
        public bool HasErrorLoginPassword { get; set; }
        public string FirstName { get; set; }
        public bool HasErrorFirstName { get; set; }
        public string LastName { get; set; }
        public bool HasErrorLastName { get; set; }
        public string Email { get; set; }
        public bool HasErrorEmail { get; set; }
        public string Password { get; set; }
        public bool HasErrorPassword { get; set; }
        public string ConfirmPassword { get; set; }
        public bool HasErrorConfirmPassword { get; set; }
        public string Phone { get; set; }
        public bool HasErrorPhone { get; set; }
        public string Address { get; set; }
        public bool HasErrorAddress { get; set; }
        public string City { get; set; }
        public bool HasErrorCity { get; set; }
        public string State { get; set; }
        public bool HasErrorState { get; set; }
        public string ZipCode { get; set; }
        public bool HasErrorZipCode { get; set; }

        public ICommand BackCommand => new Command(async () =>
        {
            await _navigationService.PopAsync();
            // Sent after the pop, with false as the sender object, telling listeners that no one
            // signed in here.
            MessagingCenter.Send<object>(false, "IsUserLogin");
        });
        public ICommand ForgotPasswordCommand => new Command(async () => await _navigationService.PushAsync<ResetPasswordViewModel>());
        public ICommand LoginCommand => new Command(Login);
        public ICommand SignUpCommand => new Command(SignUp);

        public SignInViewModel(INavigationService navigationService, IDialogService dialogService) : base(navigationService, dialogService)
        {
        }

        /// <summary>
        /// MainView's "Sign Up" passes CurrentModeViewMainPage.SignUp; anything else opens the log-in form.
        /// </summary>
        public override Task InitializeAsync(object navigationData)
        {
            SignUpVisible = navigationData is CurrentModeViewMainPage mode && mode == CurrentModeViewMainPage.SignUp;
            return base.InitializeAsync(navigationData);
        }

        private async void Login()
        {
            HasErrorLoginEmail = !RegexUtilities.IsValidEmail(LoginEmail?.Trim());
            // The password error is cleared before each try; only a failed server reply sets it
            // again.
            HasErrorLoginPassword = false;
            // The password itself is not checked locally, so an empty one is still sent.
            if (HasErrorLoginEmail || IsBusy) return;
            IsBusy = true;
            try
            {
                // LoginService gives no user when the server does not know the e-mail and password or cannot be reached.
                var user = await LoginService.Login(LoginEmail.Trim(), LoginPassword);
                if (user == null || user.UserID.GetValueOrDefault() == Guid.Empty)
                {
                    // An unknown account and a wrong password show the same error on the password
                    // field.
                    HasErrorLoginPassword = true;
                }
                else
                {
                    await SetUserLogin(user, LoginPassword);
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("Login On SignInViewModel", ex);
            }
            IsBusy = false;
        }

        public async void SignUp(object obj)
        {
            HasErrorFirstName = string.IsNullOrWhiteSpace(FirstName);
            HasErrorLastName = string.IsNullOrWhiteSpace(LastName);
            HasErrorEmail = !RegexUtilities.IsValidEmail(Email?.Trim());
            HasErrorPassword = !RegexUtilities.IsValidPassword(Password);
            // Exact, case-sensitive comparison.
            HasErrorConfirmPassword = ConfirmPassword != Password;
            HasErrorPhone = !RegexUtilities.IsValidPhoneNumber(Phone);
            HasErrorAddress = string.IsNullOrWhiteSpace(Address);
            HasErrorCity = string.IsNullOrWhiteSpace(City);
            HasErrorState = string.IsNullOrWhiteSpace(State);
            HasErrorZipCode = string.IsNullOrWhiteSpace(ZipCode);
            // All ten flags are set before this check, so one tap marks every invalid field at
            // once.
            if (HasErrorFirstName || HasErrorLastName || HasErrorEmail || HasErrorPassword || HasErrorConfirmPassword || HasErrorPhone
                || HasErrorAddress || HasErrorCity || HasErrorState || HasErrorZipCode || IsBusy) return;
            IsBusy = true;
            try
            {
                // Every field except the password is trimmed, and Status marks the new account as
                // active.
                var user = await LoginService.Register(new User
                {
                    Email = Email.Trim(),
                    Password = Password,
                    FirstName = FirstName.Trim(),
                    LastName = LastName.Trim(),
                    PhoneNumber = Phone.Trim(),
                    Address = Address.Trim(),
                    City = City.Trim(),
                    State = State.Trim(),
                    ZipCode = ZipCode.Trim(),
                    Status = (int)UserStatus.Active
                });
                // On failure LoginService gives no user.
                if (user == null || user.UserID.GetValueOrDefault() == Guid.Empty)
                {
                    await _dialogService.ShowDialog("Unable to create the account. This email may already be registered.", constMessage.Common_Message_Title_Error, "OK", eMessage.Error);
                }
                else
                {
                    // The password typed on the form is stored, not a value from the reply.
                    await SetUserLogin(user, Password);
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("SignUp On SignInViewModel", ex);
            }
            IsBusy = false;
        }

        private async Task SetUserLogin(User user, string password)
        {
            // UserInfo is in place before the "IsUserLogin" message below is sent.
            AppSettings.UserInfo = user;
            // Both log-in and sign-up turn RememberMe on and keep the e-mail and the password as
            // typed.
            AppSettings.RememberMe = true;
            AppSettings.User_Email = user.Email;
            AppSettings.User_Password = password;
            await _navigationService.PopAsync();
            // true as the sender tells listeners that a user is now signed in.
            MessagingCenter.Send<object>(true, "IsUserLogin");
        }
    }
}
