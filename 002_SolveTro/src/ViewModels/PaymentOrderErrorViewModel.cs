/*
 * Shows the failed paid-order transactions recorded for the signed-in customer at the current
 * store and server store. The list is loaded once before the base initialisation runs and again on
 * each RefreshCommand. An error during a load is logged, and ListTransactions keeps its previous
 * value.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using SolveTro.Contracts.General;
using SolveTro.Model.CustomObject;
using SolveTro.Services.OrderOnline;
using SolveTro.Utility;
using SolveTro.Utility.Logs;
using SolveTro.ViewModels.Base;
using Xamarin.Forms;

namespace SolveTro.ViewModels
{
    public class PaymentOrderErrorViewModel : ViewModelBase
    {
        public List<TransactionOrderErrorModel> ListTransactions { get; set; }

        public ICommand BackCommand => new Command(async () => await _navigationService.PopAsync());
        /// <summary>
        /// Reloads through the same method the page's initialisation uses.
        /// </summary>
        public ICommand RefreshCommand => new Command(async () => await InitListTransactions());

        public PaymentOrderErrorViewModel(INavigationService navigationService, IDialogService dialogService) : base(navigationService, dialogService)
        {
        }

        public override async Task InitializeAsync(object navigationData)
        {
            await InitListTransactions();
            await base.InitializeAsync(navigationData);
        }

        /// <summary>
        /// The failed paid orders that the payment pages recorded for this customer and store
        /// (transactions/addTransaction with StoreID = StoreIDParent, SubStoreID = the POS store).
        /// </summary>
        private async Task InitListTransactions()
        {
            IsBusy = true;
            try
            {
                // Each of the three keys is passed as null when its setting (user, store or server
                // store) is not set.
                ListTransactions = await TransactionOrderErrorService.GetDataByEmailAndStoreID(AppSettings.UserInfo?.Email, AppSettings.StoreCurrent?.StoreIDParent, AppSettings.StoreServerCurrent?.StoreID);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("InitListTransactions On PaymentOrderErrorViewModel", ex);
            }
            // Placed after the catch, so the busy flag clears on failure as well as success.
            IsBusy = false;
        }
    }
}
