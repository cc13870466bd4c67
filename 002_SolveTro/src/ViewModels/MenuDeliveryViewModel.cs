using SolveTro.Contracts.General;
using SolveTro.ViewModels.Base;

namespace SolveTro.ViewModels
{
    public class MenuDeliveryViewModel : ViewModelBase
    {
        public MenuDeliveryViewModel(INavigationService navigationService, IDialogService dialogService) : base(navigationService, dialogService)
        {
        }
    }
}
