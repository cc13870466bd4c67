/*
 * Lists the signed-in customer's past receipts and lets them reorder dishes. RefreshOrders reloads
 * the list on a background task. ViewOrder opens one receipt's lines in a detail overlay with
 * every tick cleared, and OnClickItemViewOrder ticks dish lines. AddToBag pushes the ticked dishes
 * and their modifier lines to the pick-up or delivery menu, as chosen by OrderPickUp.
 * ReceiptCurrent and ListOrderDetail hold the open receipt between these steps, so AddToBag acts
 * on whichever receipt ViewOrder opened last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SolveTro.Contracts.General;
using SolveTro.Model.Class;
using SolveTro.Model.Class.History;
using SolveTro.ObjectStatic;
using SolveTro.Utility;
using SolveTro.Utility.Enum;
using SolveTro.Utility.Logs;
using SolveTro.ViewModels.Base;
using Xamarin.Forms;

namespace SolveTro.ViewModels
{
    public class RecentOrdersViewModel : ViewModelBase
    {
        public List<ClsReceiptHistory> ListReceipts { get; set; }
        public bool IsVisibleListForceModifier { get; set; } = true;
        public ClsReceiptHistory ReceiptCurrent { get; set; }
        public List<SaleReceiptDetails> ListOrderDetail { get; set; } = new List<SaleReceiptDetails>();
        public bool IsVisibleDetailOrder { get; set; }
        public bool AddToBagVisible { get; set; }
        /// <summary>
        /// Chooses the menu AddToBag opens: true for pick-up, false for delivery.
        /// </summary>
        public bool OrderPickUp { get; set; } = true;
        public string DeliveryType { get; set; }
        public bool IsVisibleQRCode { get; set; }
        public string QRCodeValue { get; set; }

        public ICommand BackCommand => new Command(async () => await _navigationService.PopAsync());
        public ICommand CloseOrderDetailCommand => new Command(() => IsVisibleDetailOrder = false);
        public ICommand CloseQRCodeCommand => new Command(() => IsVisibleQRCode = false);
        public ICommand RefreshCommand => new Command(RefreshOrders);
        public ICommand ViewOrderCommand => new Command(ViewOrder);
        public ICommand OnClickItemViewOrderCommand => new Command<SaleReceiptDetails>(OnClickItemViewOrder);
        public ICommand QRCodeGenerateCommand => new Command<ClsReceiptHistory>(QRCodeGenerate);
        public ICommand AddToBagCommand => new Command(AddToBag);

        public RecentOrdersViewModel(INavigationService navigationService, IDialogService dialogService) : base(navigationService, dialogService)
        {
        }

        /// <summary>
        /// Runs each time the page appears: the overlays close, the pick-up/delivery choice follows
        /// the last order type, and the signed-in customer's orders are read again.
        /// </summary>
        public void PrefixesRefreshOrderInfo()
        {
            IsVisibleDetailOrder = false;
            IsVisibleQRCode = false;
            // Holds the enum member's name, for example "PickUp" or "Delivery".
            DeliveryType = AppSettings.eOrderTypeCurrent.ToString();
            RefreshOrders();
        }

        private void RefreshOrders()
        {
            IsBusy = true;
            // The database read runs off the calling thread. IsBusy is cleared after the
            // try/catch, so it also clears when loading threw.
            Task.Run(() =>
            {
                try
                {
                    // With no signed-in user a null e-mail is passed on.
                    QOrderDBStatic.InitDataOrderHistory(AppSettings.UserInfo?.Email);
                    ListReceipts = QOrderDBStatic.ListReceiptsHistory;
                }
                catch (Exception ex)
                {
                    BraroLioQOderLogger.Error("RefreshOrders On RecentOrdersViewModel", ex);
                }
                IsBusy = false;
            });
        }

        /// <summary>
        /// A receipt card, or one of its dish lines, opens that receipt's detail.
        /// </summary>
        private void ViewOrder(object obj)
        {
            // A receipt passed in is used as it is. A dish line is matched by SaleReceiptID
            // against the loaded receipts. When ListReceipts is not loaded or no receipt matches,
            // nothing opens.
            var receipt = obj as ClsReceiptHistory ?? ListReceipts?.FirstOrDefault(o => o.SaleReceiptID == (obj as SaleReceiptDetails)?.SaleReceiptID);
            if (receipt == null)
            {
                return;
            }
            // Ticks live on the detail objects kept inside ListReceipts, so ticks from an earlier
            // visit to this receipt are cleared here.
            receipt.ListSaleReceiptDetails.ForEach(o => o.IsCheck = false);
            ReceiptCurrent = receipt;
            ListOrderDetail = receipt.ListSaleReceiptDetails;
            AddToBagVisible = false;
            IsVisibleDetailOrder = true;
        }

        /// <summary>
        /// A tap on a dish line ticks or unticks it (its check box follows IsCheck).
        /// </summary>
        private void OnClickItemViewOrder(SaleReceiptDetails detail)
        {
            // Only group (dish) lines can be ticked. Modifier lines come along with their dish
            // through GroupID in AddToBag.
            if (detail == null || !detail.IsItemGroup)
            {
                return;
            }
            detail.IsCheck = !detail.IsCheck;
        }

        private void QRCodeGenerate(ClsReceiptHistory receipt)
        {
            if (receipt == null)
            {
                return;
            }
            QRCodeValue = receipt.SaleReceiptID;
            IsVisibleQRCode = true;
        }

        /// <summary>
        /// The ticked dishes with their modifier lines (same GroupID) go into a new pick-up or
        /// delivery order.
        /// </summary>
        private async void AddToBag()
        {
            if (AppSettings.CheckIsOpened_DoubleClick()) return;
            try
            {
                // Each ticked dish contributes its GroupID, then every line sharing one of those
                // IDs is taken in list order. For example, ticking a dish of group 4 also brings
                // the modifier lines of group 4.
                var groups = ListOrderDetail.Where(o => o.IsCheck).Select(o => o.GroupID).ToList();
                var details = ListOrderDetail.Where(o => groups.Contains(o.GroupID)).ToList();
                // With nothing ticked, no navigation happens.
                if (details.Count == 0)
                {
                    return;
                }
                if (OrderPickUp)
                {
                    // The current order type is switched to match the menu about to open, and the
                    // selected lines go to it as navigation data.
                    AppSettings.eOrderTypeCurrent = eOrderType.PickUp;
                    await _navigationService.PushAsync<MenuViewModel>(details);
                }
                else
                {
                    AppSettings.eOrderTypeCurrent = eOrderType.Delivery;
                    await _navigationService.PushAsync<MenuDeliveryViewModel>(details);
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("AddToBag On RecentOrdersViewModel", ex);
            }
        }
    }
}
