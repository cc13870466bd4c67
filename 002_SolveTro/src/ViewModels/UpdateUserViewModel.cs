/*
 * Edits the signed-in user's profile, password and photo. InitializeAsync copies
 * AppSettings.UserInfo into the form. Save validates the fields, writes them onto that same
 * UserInfo object and sends it to LoginService.Update, replacing UserInfo with the server's copy
 * on success. ChangePassword sends the old and new passwords for the user's e-mail and stores the
 * new one on success. UploadImage sends a picked photo as Base64 and points ImageUser at the
 * returned file name. Each server call is guarded by IsBusy, logs its errors and clears IsBusy
 * afterwards.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using SolveTro.Contracts.Data;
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
    public class UpdateUserViewModel : ViewModelBase
    {
        public string ImageUser { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public bool HasErrorFirstName { get; set; }
        public string LastName { get; set; }
        public bool HasErrorLastName { get; set; }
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
        public string PasswordOld { get; set; }
        public bool HasErrorPasswordOld { get; set; }
        public string Password { get; set; }
        public bool HasErrorPassword { get; set; }
        public string ConfirmPassword { get; set; }
        public bool HasErrorConfirmPassword { get; set; }
        public bool ChangePasswordVisible { get; set; }

        public ICommand BackCommand => new Command(async () => await _navigationService.PopAsync());
        /// <summary>
        /// Shows or hides the password section; its fields keep their text while hidden.
        /// </summary>
        public ICommand EditPasswordCommand => new Command(() => ChangePasswordVisible = !ChangePasswordVisible);
        public ICommand UploadImageCommand => new Command(UploadImage);
        public ICommand SaveCommand => new Command(Save);
        public ICommand ChangePasswordCommand => new Command(ChangePassword);

        public UpdateUserViewModel(INavigationService navigationService, IDialogService dialogService) : base(navigationService, dialogService)
        {
        }

        public override Task InitializeAsync(object navigationData)
        {
            // Every field is read through user?, so with no signed-in user the form starts empty.
            var user = AppSettings.UserInfo;
            Email = user?.Email;
            FirstName = user?.FirstName;
            LastName = user?.LastName;
            Phone = user?.PhoneNumber;
            Address = user?.Address;
            City = user?.City;
            State = user?.State;
            ZipCode = user?.ZipCode;
            // Null when there is no avatar; otherwise AppSettings.UrlUserImage followed directly
            // by the stored file name, with no separator added.
            ImageUser = string.IsNullOrEmpty(user?.Avatar) ? null : AppSettings.UrlUserImage + user.Avatar;
            // The entries' handlers flag fields while the form is filled: start without errors.
            HasErrorFirstName = HasErrorLastName = HasErrorPhone = HasErrorAddress = HasErrorCity = HasErrorState = HasErrorZipCode = false;
            return base.InitializeAsync(navigationData);
        }

        private async void Save()
        {
            HasErrorFirstName = string.IsNullOrWhiteSpace(FirstName);
            HasErrorLastName = string.IsNullOrWhiteSpace(LastName);
            HasErrorPhone = !RegexUtilities.IsValidPhoneNumber(Phone);
            HasErrorAddress = string.IsNullOrWhiteSpace(Address);
            HasErrorCity = string.IsNullOrWhiteSpace(City);
            HasErrorState = string.IsNullOrWhiteSpace(State);
            HasErrorZipCode = string.IsNullOrWhiteSpace(ZipCode);
            // Email is not checked here, and Save does not write it back.
            if (HasErrorFirstName || HasErrorLastName || HasErrorPhone || HasErrorAddress || HasErrorCity || HasErrorState || HasErrorZipCode || IsBusy) return;
            IsBusy = true;
            try
            {
                // IsChangeAvatar is cleared before every profile save; the photo goes through its
                // own call in UploadImage.
                AppSettings.UserInfo.IsChangeAvatar = false;
                AppSettings.UserInfo.FirstName = FirstName.Trim();
                AppSettings.UserInfo.LastName = LastName.Trim();
                AppSettings.UserInfo.PhoneNumber = Phone.Trim();
                AppSettings.UserInfo.Address = Address.Trim();
                AppSettings.UserInfo.City = City.Trim();
                AppSettings.UserInfo.State = State.Trim();
                AppSettings.UserInfo.ZipCode = ZipCode.Trim();
                // The edited UserInfo object itself is what gets sent.
                var user = await LoginService.Update(AppSettings.UserInfo);
                if (user == null)
                {
                    await _dialogService.ShowDialog("Unable to save your profile now. Please try again later.", constMessage.Common_Message_Title_Error, "OK", eMessage.Error);
                }
                else
                {
                    // On success the server's copy replaces the local object.
                    AppSettings.UserInfo = user;
                    await _dialogService.ShowDialog("Your profile has been saved.", "My Account", "OK", eMessage.Success);
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("Save On UpdateUserViewModel", ex);
            }
            IsBusy = false;
        }

        private async void ChangePassword()
        {
            // For the old password only emptiness is checked here; the server decides whether it
            // is right, and a null reply marks it wrong.
            HasErrorPasswordOld = string.IsNullOrEmpty(PasswordOld);
            HasErrorPassword = !RegexUtilities.IsValidPassword(Password);
            HasErrorConfirmPassword = ConfirmPassword != Password;
            if (HasErrorPasswordOld || HasErrorPassword || HasErrorConfirmPassword || IsBusy) return;
            IsBusy = true;
            try
            {
                var user = await LoginService.ChangePassword(new User { Email = AppSettings.UserInfo.Email, Password = PasswordOld, NewPassword = Password });
                if (user == null)
                {
                    HasErrorPasswordOld = true;
                }
                else
                {
                    // The stored password changes only after the server has accepted the new one.
                    AppSettings.User_Password = Password;
                    // The fields and their flags are cleared, so the section opens empty the next
                    // time.
                    PasswordOld = Password = ConfirmPassword = null;
                    HasErrorPasswordOld = HasErrorPassword = HasErrorConfirmPassword = false;
                    ChangePasswordVisible = false;
                    await _dialogService.ShowDialog("Your password has been changed.", "My Account", "OK", eMessage.Success);
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("ChangePassword On UpdateUserViewModel", ex);
            }
            IsBusy = false;
        }

        private async void UploadImage()
        {
            // IsBusy is checked before the picker opens but set only once a photo is chosen, so an
            // open picker does not block other actions.
            if (IsBusy) return;
            try
            {
                var photoPickerService = DependencyService.Get<IPhotoPickerService>();
                var stream = await photoPickerService.GetImageStreamAsync();
                // No stream: the pick was cancelled.
                if (stream == null) return;
                IsBusy = true;
                // The whole image is read into memory and Base64-encoded, which makes it about a
                // third larger, then sent with the user's e-mail. The reply is used as the
                // avatar's file name.
                var file = await LoginService.UploadAvatar(new User { Email = AppSettings.UserInfo.Email, Avatar = Convert.ToBase64String(photoPickerService.ToByteArray(stream)) });
                stream.Dispose();
                if (string.IsNullOrEmpty(file))
                {
                    await _dialogService.ShowDialog("Unable to upload your photo now. Please try again later.", constMessage.Common_Message_Title_Error, "OK", eMessage.Error);
                }
                else
                {
                    AppSettings.UserInfo.Avatar = file;
                    // Built the same way InitializeAsync builds it.
                    ImageUser = AppSettings.UrlUserImage + file;
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("UploadImage On UpdateUserViewModel", ex);
            }
            IsBusy = false;
        }
    }
}
