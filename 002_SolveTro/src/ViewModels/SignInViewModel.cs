using System.Threading.Tasks;
using System.Windows.Input;
using SolveTro.Contracts.General;
using SolveTro.Utility;
using SolveTro.ViewModels.Base;
using Xamarin.Forms;

namespace SolveTro.ViewModels
{
    public class SignInViewModel : ViewModelBase
    {
        public bool SignUpVisible { get; set; }
        public string LoginEmail { get; set; }
        public string LoginPassword { get; set; }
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

        public ICommand BackCommand => new Command(async () => await _navigationService.PopAsync());
        public ICommand ForgotPasswordCommand => new Command(async () => await _navigationService.PushAsync<ResetPasswordViewModel>());
        public ICommand LoginCommand { get; }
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

        public void SignUp(object obj)
        {
        }
    }
}
