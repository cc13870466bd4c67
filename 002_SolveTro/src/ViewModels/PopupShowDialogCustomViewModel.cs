/*
 * Backs a popup with a single action: OKCommand closes it through the popup plugin's navigation
 * stack, and the view model keeps no state.
 */
using System.Windows.Input;
using SolveTro.Contracts.General;
using SolveTro.ViewModels.Base;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace SolveTro.ViewModels
{
    public class PopupShowDialogCustomViewModel : ViewModelBase
    {
        public ICommand OKCommand => new Command(async () => await PopupNavigation.Instance.PopAsync());

        public PopupShowDialogCustomViewModel(INavigationService navigationService, IDialogService dialogService) : base(navigationService, dialogService)
        {
        }
    }
}
