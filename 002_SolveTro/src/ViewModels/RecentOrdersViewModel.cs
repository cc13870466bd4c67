using System.Collections.Generic;
using System.Windows.Input;
using SolveTro.Contracts.General;
using SolveTro.Model.Class;
using SolveTro.Model.Class.History;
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
        public bool OrderPickUp { get; set; } = true;
        public string DeliveryType { get; set; }
        public bool IsVisibleQRCode { get; set; }
        public string QRCodeValue { get; set; }

        public ICommand BackCommand => new Command(async () => await _navigationService.PopAsync());
        public ICommand CloseOrderDetailCommand => new Command(() => IsVisibleDetailOrder = false);
        public ICommand CloseQRCodeCommand => new Command(() => IsVisibleQRCode = false);
        public ICommand RefreshCommand { get; }
        public ICommand ViewOrderCommand { get; }
        public ICommand OnClickItemViewOrderCommand { get; }
        public ICommand QRCodeGenerateCommand { get; }
        public ICommand AddToBagCommand { get; }

        public RecentOrdersViewModel(INavigationService navigationService, IDialogService dialogService) : base(navigationService, dialogService)
        {
        }

        public void PrefixesRefreshOrderInfo()
        {
        }
    }
}
