using System.Collections.Generic;
using System.Windows.Input;
using SolveTro.Contracts.General;
using SolveTro.Model.Class.OrderOnline;
using SolveTro.ViewModels.Base;
using Xamarin.Forms;

namespace SolveTro.ViewModels
{
    public class PaymentOrderErrorViewModel : ViewModelBase
    {
        public List<TransactionOrderError> ListTransactions { get; set; }

        public ICommand BackCommand => new Command(async () => await _navigationService.PopAsync());
        public ICommand RefreshCommand { get; }

        public PaymentOrderErrorViewModel(INavigationService navigationService, IDialogService dialogService) : base(navigationService, dialogService)
        {
        }
    }
}
