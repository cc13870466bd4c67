using System.Windows.Input;
using SolveTro.Contracts.Data;
using SolveTro.Contracts.General;
using SolveTro.Utility;
using SolveTro.ViewModels.Base;
using Xamarin.Forms;

namespace SolveTro.ViewModels
{
    public class AboutViewModel : ViewModelBase
    {
        public string AppName => AppSettings.GetAppName;

        public string Version => DependencyService.Get<IAppService>()?.GetVersionNumber();

        public ICommand BackCommand => new Command(async () => await _navigationService.PopAsync());

        public AboutViewModel(INavigationService navigationService, IDialogService dialogService) : base(navigationService, dialogService)
        {
        }
    }
}
