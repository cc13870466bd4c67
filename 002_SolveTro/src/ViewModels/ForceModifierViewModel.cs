using SolveTro.Contracts.General;
using SolveTro.ViewModels.Base;

namespace SolveTro.ViewModels
{
    public class ForceModifierViewModel : ViewModelBase
    {
        public ForceModifierViewModel(INavigationService navigationService, IDialogService dialogService) : base(navigationService, dialogService)
        {
        }
    }
}
