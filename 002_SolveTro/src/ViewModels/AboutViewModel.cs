/*
 * Exposes the app name, version and build number. Each is fetched from the registered IAppService
 * on every read and is null when no service is registered. BackCommand pops this page.
 */
using System.Windows.Input;
using SolveTro.Contracts.Data;
using SolveTro.Contracts.General;
using SolveTro.ViewModels.Base;
using Xamarin.Forms;

namespace SolveTro.ViewModels
{
    public class AboutViewModel : ViewModelBase
    {
        public string AppName => DependencyService.Get<IAppService>()?.GetNameOfApp();

        public string Version => DependencyService.Get<IAppService>()?.GetVersionNumber();

        public string Build => DependencyService.Get<IAppService>()?.GetBuildNumber();

        public ICommand BackCommand => new Command(async () => await _navigationService.PopAsync());

        public AboutViewModel(INavigationService navigationService, IDialogService dialogService) : base(navigationService, dialogService)
        {
        }
    }
}
