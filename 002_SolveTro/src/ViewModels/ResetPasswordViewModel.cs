/*
 * Runs a two-step password reset. The first step checks the e-mail and asks the server to start a
 * reset; on success it shows the second form. In the second form a verification code and a new
 * password are sent with the same e-mail. Each step marks invalid fields through the HasError
 * flags and sends nothing until all of them pass. IsBusy blocks a second request while one is
 * running and is cleared after any logged error. BackResetPasswordCommand returns to the e-mail
 * step without clearing what was typed.
 */
using System;
using System.Windows.Input;
using SolveTro.Contracts.General;
using SolveTro.Model.Class.OrderOnline;
using SolveTro.Services.OrderOnline;
using SolveTro.Utility;
using SolveTro.Utility.Enum;
using SolveTro.Utility.Logs;
using SolveTro.ViewModels.Base;
using Xamarin.Forms;

namespace SolveTro.ViewModels
{
    public class ResetPasswordViewModel : ViewModelBase
    {
        public string LoginEmail { get; set; }
        public string EmailErrorText { get; set; }
        public bool HasErrorEmail { get; set; }
        public string VerifyCode { get; set; }
        public bool HasErrorVerifyCode { get; set; }
        public string Password { get; set; }
        public bool HasErrorPassword { get; set; }
        public string ConfirmPassword { get; set; }
        public bool HasErrorConfirmPassword { get; set; }
        public bool UpdatePasswordVisible { get; set; }

        public ICommand BackCommand => new Command(async () => await _navigationService.PopAsync());
        public ICommand BackResetPasswordCommand => new Command(() => UpdatePasswordVisible = false);
        public ICommand ResetPasswordCommand => new Command(ResetPassword);
        public ICommand UpdatePasswordCommand => new Command(UpdatePassword);

        public ResetPasswordViewModel(INavigationService navigationService, IDialogService dialogService) : base(navigationService, dialogService)
        {
        }

        private async void ResetPassword()
        {
            HasErrorEmail = !RegexUtilities.IsValidEmail(LoginEmail?.Trim());
            // Setting the text on every attempt replaces the "no account" text left by an earlier
            // failed request.
            EmailErrorText = "Please enter a valid email";
            if (HasErrorEmail || IsBusy) return;
            IsBusy = true;
            try
            {
                // The server mails the verification code to the address.
                var user = await LoginService.ResetPassword(new User { Email = LoginEmail.Trim() });
                // Any null reply is shown as an unknown address on the e-mail field.
                if (user == null)
                {
                    HasErrorEmail = true;
                    EmailErrorText = "No account uses this email";
                }
                else
                {
                    UpdatePasswordVisible = true;
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("ResetPassword On ResetPasswordViewModel", ex);
            }
            IsBusy = false;
        }

        private async void UpdatePassword()
        {
            HasErrorVerifyCode = string.IsNullOrWhiteSpace(VerifyCode);
            HasErrorPassword = !RegexUtilities.IsValidPassword(Password);
            // Exact, case-sensitive comparison, so whitespace and case both count.
            HasErrorConfirmPassword = ConfirmPassword != Password;
            if (HasErrorVerifyCode || HasErrorPassword || HasErrorConfirmPassword || IsBusy) return;
            IsBusy = true;
            try
            {
                // The e-mail is read from LoginEmail again here, and the code is trimmed while the
                // new password is sent as typed.
                var user = await LoginService.UpdatePassword(new User { Email = LoginEmail.Trim(), VerifyCode = VerifyCode.Trim(), NewPassword = Password });
                if (user == null)
                {
                    // A null reply is shown as a wrong verification code.
                    HasErrorVerifyCode = true;
                }
                else
                {
                    await _dialogService.ShowDialog("Your password has been updated.", "Reset Password", "OK", eMessage.Success);
                    // The page is popped once the dialog call has completed.
                    await _navigationService.PopAsync();
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("UpdatePassword On ResetPasswordViewModel", ex);
            }
            IsBusy = false;
        }
    }
}
