using System.Windows.Input;
using SolveTro.Contracts.General;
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
        public ICommand EditPasswordCommand => new Command(() => ChangePasswordVisible = !ChangePasswordVisible);
        public ICommand UploadImageCommand { get; }
        public ICommand SaveCommand { get; }
        public ICommand ChangePasswordCommand { get; }

        public UpdateUserViewModel(INavigationService navigationService, IDialogService dialogService) : base(navigationService, dialogService)
        {
        }
    }
}
