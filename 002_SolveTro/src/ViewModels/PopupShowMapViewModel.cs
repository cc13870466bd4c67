/*
 * Backs a popup whose only action, BackCommand, closes it through the popup plugin's navigation
 * stack. The view model holds no state of its own.
 */
using System.Windows.Input;
using SolveTro.Contracts.General;
using SolveTro.ViewModels.Base;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace SolveTro.ViewModels
{
    public class PopupShowMapViewModel : ViewModelBase
    {
        public ICommand BackCommand => new Command(async () => await PopupNavigation.Instance.PopAsync());

        public PopupShowMapViewModel(INavigationService navigationService, IDialogService dialogService) : base(navigationService, dialogService)
        {
        }
    }
}
