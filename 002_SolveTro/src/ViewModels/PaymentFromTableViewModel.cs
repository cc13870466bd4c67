using SolveTro.Contracts.General;
using SolveTro.Utility;
using SolveTro.ViewModels.Base;

namespace SolveTro.ViewModels
{
    public class PaymentFromTableViewModel : ViewModelBase
    {
        public bool HasErrorCardName { get; set; }
        public bool HasErrorCardNumber { get; set; }
        public bool HasErrorExpDate { get; set; }
        public bool HasErrorCVV { get; set; }
        public bool HasErrorZipCode { get; set; }
        public bool HasErrorPhone { get; set; }

        public PaymentFromTableViewModel(INavigationService navigationService, IDialogService dialogService) : base(navigationService, dialogService)
        {
        }

        public void SelectPaymentMethod(string paymentMethod)
        {
            AppSettings.paymentMethod = paymentMethod;
        }
    }
}
