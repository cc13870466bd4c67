using SolveTro.Contracts.General;
using SolveTro.Model.RootObject;
using SolveTro.Utility.Enum;
using Xamarin.Forms;

namespace SolveTro.ViewModels
{
    /// <summary>
    /// Pays the open ticket of a table as PaymentViewModel pays a pick-up order; the ticket already has its
    /// number, so only updateReceipt (FIN) is sent.
    /// </summary>
    public class PaymentFromTableViewModel : PaymentViewModel
    {
        protected override eOrderType OrderType => eOrderType.Order_From_My_Table;

        public PaymentFromTableViewModel(INavigationService navigationService, IDialogService dialogService) : base(navigationService, dialogService)
        {
        }

        protected override void ButtonInforBackHome(object obj)
        {
            MessagingCenter.Send<RootPayment>(rootCurrent, "SendFromBackPayment");
            base.ButtonInforBackHome(obj);
        }
    }
}
