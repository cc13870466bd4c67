/*
 * Turns a scanned code into a table order. When the scanner has filled Result and
 * ScanResultCommand runs, the code's text is passed as the table ID to the from-table menu page.
 * IsAnalyzing works as a latch: it is cleared before the push so later results are ignored, and
 * set again on the main thread once the push completes.
 */
using SolveTro.Contracts.General;
using SolveTro.Utility.Logs;
using SolveTro.ViewModels.Base;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using ZXing;

namespace SolveTro.ViewModels
{
    public class ScanQRCodeViewModel : ViewModelBase
    {
        public bool IsScanning { get; set; } = true;
        public bool IsAnalyzing { get; set; } = true;
        public Result Result { get; set; }

        public ICommand BackCommand => new Command(Back);
        public ICommand ScanResultCommand => new Command(ScanResult);

        public ScanQRCodeViewModel(INavigationService navigationService, IDialogService dialogService) : base(navigationService, dialogService)
        {
        }

        private void Back(object obj)
        {
            // The navigation task is started but not awaited.
            _navigationService.NavigateBackAsync();
        }

        private void ScanResult(object obj)
        {
            try
            {
                if (!IsAnalyzing || Result == null || string.IsNullOrEmpty(Result.Text))
                {
                    return;
                }
                IsAnalyzing = false;
                // The whole text is used as the table ID, without parsing.
                string tableID = Result.Text;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await _navigationService.PushAsync<MenuFromTableViewModel>(tableID);
                    IsAnalyzing = true;
                });
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("ScanResult On ScanQRCodeViewModel", ex);
            }
        }
    }
}
