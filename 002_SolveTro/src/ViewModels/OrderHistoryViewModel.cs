using System.Collections.Generic;
using System.Windows.Input;
using SolveTro.Model.Class;
using SolveTro.ViewModels.Base;
using Xamarin.Forms;

namespace SolveTro.ViewModels
{
    public class OrderHistoryViewModel : ViewModelBase
    {
        public List<SaleReceiptDetails> Items { get; set; }
        public bool ShowBusyIndicator { get; set; }
        public string TextLabelCount { get; set; }
        public string TextLabelTotalAmount { get; set; }

        public ICommand ViewOrderTapCommand { get; }
        public ICommand ViewOrderCommand { get; }
        public ICommand QRCodeGenerateCommand { get; }

        public OrderHistoryViewModel(INavigation navigation)
        {
        }
    }
}
