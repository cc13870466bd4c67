using System.Windows.Input;
using SolveTro.Contracts.General;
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
        public ICommand ResetPasswordCommand { get; }
        public ICommand UpdatePasswordCommand { get; }

        public ResetPasswordViewModel(INavigationService navigationService, IDialogService dialogService) : base(navigationService, dialogService)
        {
        }
    }
}
