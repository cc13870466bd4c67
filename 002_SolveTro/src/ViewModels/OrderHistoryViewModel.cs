/*
 * Loads the signed-in customer's receipt history on a background task while the view model is
 * being built, then lets the view open one receipt's lines or show a QR code for it. The
 * constructor's task fills QOrderDBStatic from the user's e-mail and copies its
 * ListReceiptsHistory into ListReceipts. ViewOrder and QRCodeGenerate each ignore a null receipt,
 * set the bound properties and raise a visibility flag. The two close commands lower those flags
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SolveTro.Model.Class;
using SolveTro.Model.Class.History;
using SolveTro.ObjectStatic;
using SolveTro.Utility;
using SolveTro.Utility.Logs;
using SolveTro.ViewModels.Base;
using Xamarin.Forms;

namespace SolveTro.ViewModels
{
    public class OrderHistoryViewModel : ViewModelBase
    {
        public List<ClsReceiptHistory> ListReceipts { get; set; }
        public List<SaleReceiptDetails> Items { get; set; }
        public bool ShowBusyIndicator { get; set; }
        public string TextLabelCount { get; set; }
        public string TextLabelTotalAmount { get; set; }
        public bool IsExpandedItems { get; set; }
        public bool IsVisibleQRCode { get; set; }
        public string QRCodeValue { get; set; }

        /// <summary>
        /// A tap collapses the item panel that ViewOrder expanded.
        /// </summary>
        public ICommand ViewOrderTapCommand => new Command(() => IsExpandedItems = false);
        public ICommand ViewOrderCommand => new Command<ClsReceiptHistory>(ViewOrder);
        public ICommand QRCodeGenerateCommand => new Command<ClsReceiptHistory>(QRCodeGenerate);
        public ICommand CloseQRCodeCommand => new Command(() => IsVisibleQRCode = false);

        /// <summary>
        /// The signed-in customer's orders, read as RecentOrdersViewModel reads them.
        /// </summary>
        public OrderHistoryViewModel(INavigation navigation)
        {
            ShowBusyIndicator = true;
            Task.Run(() =>
            {
                try
                {
                    // With no signed-in user a null e-mail is passed on. The list is read back
                    // from the static ListReceiptsHistory after this call has filled it.
                    QOrderDBStatic.InitDataOrderHistory(AppSettings.UserInfo?.Email);
                    ListReceipts = QOrderDBStatic.ListReceiptsHistory;
                }
                catch (Exception ex)
                {
                    BraroLioQOderLogger.Error("OrderHistoryViewModel On OrderHistoryViewModel", ex);
                }
                // Runs after the try/catch, so the indicator clears whether loading succeeded or
                // threw and was logged.
                ShowBusyIndicator = false;
            });
        }

        private void ViewOrder(ClsReceiptHistory receipt)
        {
            if (receipt == null)
            {
                return;
            }
            Items = receipt.ListSaleReceiptDetails;
            // Counts only group (dish) lines, summing their quantities with a missing quantity
            // taken as 0. For example, dishes of 2 and 1.5 show "Items: 3.5" and a total of 1200
            // shows "Items: 1,200", with the current culture's separators.
            TextLabelCount = string.Format("Items: {0:#,##0.##}", Items.Where(o => o.IsItemGroup).Sum(o => o.Quantity.GetValueOrDefault()));
            // {0:C} formats the final total as currency in the current culture.
            TextLabelTotalAmount = string.Format("Total: {0:C}", receipt.TotalFinal);
            IsExpandedItems = true;
        }

        private void QRCodeGenerate(ClsReceiptHistory receipt)
        {
            if (receipt == null)
            {
                return;
            }
            // The QR code carries the receipt ID alone.
            QRCodeValue = receipt.SaleReceiptID;
            IsVisibleQRCode = true;
        }
    }
}
