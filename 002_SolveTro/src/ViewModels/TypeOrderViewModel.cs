/*
 * Offers the order types the current store allows and starts the chosen one. ListTypeOrder filters
 * AppSettings.ListTypeOrder on each read. A key other than 1 or 2 is kept only when table orders
 * are allowed, and with no current store the list is empty. A tap sets
 * AppSettings.eOrderTypeCurrent and pushes the matching page; a table order goes to the QR scanner
 * first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using SolveTro.Contracts.General;
using SolveTro.Model.Class.TypeOrder;
using SolveTro.Utility;
using SolveTro.Utility.Enum;
using SolveTro.ViewModels.Base;
using Xamarin.Forms;

namespace SolveTro.ViewModels
{
    public class TypeOrderViewModel : ViewModelBase
    {
        /// <summary>
        /// Only the order types the store record allows (IsPhonePickup, IsPhoneDelivery, IsPhoneOrderFromTable).
        /// </summary>
        public List<ClsTypeOrder> ListTypeOrder => AppSettings.ListTypeOrder.Where(o => o.Key == 1 ? AppSettings.StoreCurrent?.IsPhonePickup == true : o.Key == 2 ? AppSettings.StoreCurrent?.IsPhoneDelivery == true : AppSettings.StoreCurrent?.IsPhoneOrderFromTable == true).ToList();

        public ICommand BackCommand => new Command(async () => await _navigationService.PopAsync());

        public ICommand SelectedTypeOrderCommand => new Command<ClsTypeOrder>(SelectedTypeOrder);

        public TypeOrderViewModel(INavigationService navigationService, IDialogService dialogService) : base(navigationService, dialogService)
        {
        }

        /// <summary>
        /// Keys of AppSettings.ListTypeOrder: 1 Pick-Up, 2 Delivery, 3 Order From My Table.
        /// </summary>
        private async void SelectedTypeOrder(ClsTypeOrder typeOrder)
        {
            // The double-tap check runs only for a non-null item.
            if (typeOrder == null || AppSettings.CheckIsOpened_DoubleClick()) return;

            // A key other than 1, 2 or 3 matches no case, and the tap does nothing.
            switch (typeOrder.Key)
            {
                case 1:
                    AppSettings.eOrderTypeCurrent = eOrderType.PickUp;
                    await _navigationService.PushAsync<MenuViewModel>();
                    break;
                case 2:
                    AppSettings.eOrderTypeCurrent = eOrderType.Delivery;
                    await _navigationService.PushAsync<MenuDeliveryViewModel>();
                    break;
                case 3:
                    AppSettings.eOrderTypeCurrent = eOrderType.Order_From_My_Table;
                    await _navigationService.PushAsync<ScanQRCodeViewModel>();
                    break;
            }
        }
    }
}
