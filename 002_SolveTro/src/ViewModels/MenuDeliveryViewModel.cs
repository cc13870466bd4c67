using System;
using SolveTro.Contracts.General;
using SolveTro.Utility.Enum;

namespace SolveTro.ViewModels
{
    /// <summary>
    /// The delivery menu: the pick-up menu's cart with the delivery categories, paid on PaymentDeliveryView.
    /// </summary>
    public class MenuDeliveryViewModel : MenuViewModel
    {
        protected override eOrderType OrderType => eOrderType.Delivery;
        protected override Type PaymentViewModelType => typeof(PaymentDeliveryViewModel);

        public MenuDeliveryViewModel(INavigationService navigationService, IDialogService dialogService) : base(navigationService, dialogService)
        {
            _TicketName = "Delivery";
        }
    }
}
