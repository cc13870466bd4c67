/*
 * View model for the pay screen of an online pick-up order: it takes the order passed in by
 * navigation, derives the totals the screen shows, lets the customer choose a payment method, and
 * runs the card payment through to a finished sale receipt. SavePayment_OrderOnlineAsync drives
 * the whole flow. It checks the menu, pickup time and form, optionally waits for the store to
 * accept, checks inventory, then builds a DataSet for each step and sends it as JSON through the
 * request helpers: card sale, transaction record, newReceipt, then updateReceipt. Every builder
 * reads and changes the shared rootCurrent. Once the card is charged, _paySuccess is set, and any
 * later failure is stored through SaveTransactionError and reported by ShowTransactionOrderError
 * instead of a plain error.
 */
namespace SolveTro.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using SolveTro.Contracts.Base;
    using SolveTro.Contracts.General;
    using SolveTro.Model;
    using SolveTro.Model.Class;
    using SolveTro.Model.Class.OrderOnline;
    using SolveTro.Model.Class.Payment;
    using SolveTro.Model.RootObject;
    using SolveTro.Model.RootObject.Payment;
    using SolveTro.Utility;
    using SolveTro.Utility.Common;
    using SolveTro.Utility.Const;
    using SolveTro.Utility.Enum;
    using SolveTro.Utility.Logs;
    using SolveTro.Services.Data;
    using SolveTro.Services.OrderOnline;
    using SolveTro.ViewModels.Base;
    using global::FormsControls.Base;
    using Newtonsoft.Json;
    using Xamarin.Forms;
    using Utility = SolveTro.Utility;
    using SolveTro.Services;

    public partial class PaymentViewModel : ViewModelBase
    {
        /// <summary>
        /// The request helpers overwrite these three fields just before each call, so they only
        /// ever hold the last request's facade, action and JSON.
        /// </summary>
        string sTargetFacade = string.Empty;
        string sTargetAction = string.Empty;
        string dsParamsNew = string.Empty;
        /// <summary>
        /// Set by InitializeAsync from the navigation data. Every dataset builder reads it and
        /// writes into it, and InitAgainReceipt replaces its receipt parts with the server copy.
        /// </summary>
        protected RootPayment rootCurrent;
        /// <summary>
        /// When set, its Number is refreshed from the saved merchant record. It is the record given
        /// to the email template and the one stored as an error in the worker's catch path.
        /// </summary>
        private TransactionDetailEntity transactionDetailCurrent;
        /// <summary>
        /// Becomes true as soon as the gateway approves the sale, or for the review account. It
        /// decides whether a later exception is stored as a paid-but-failed order, and
        /// ButtonInforBackHome sends it out with "PaymentOrdering".
        /// </summary>
        private bool _paySuccess = false;
        /// <summary>
        /// Filled only when empty, so a second Pay press on the same screen reuses the same gateway
        /// reference. It is 13 digits: month, day, hour, minute, second and millisecond of local
        /// time.
        /// </summary>
        private string RefNo = string.Empty;
        private string RefNumUSAePay = string.Empty;
        private string IDTransactionDetail = string.Empty;
        private string SaleReceiptPaymentID = string.Empty;
        private string SaleReceiptNumber = string.Empty;
        /// <summary>
        /// Colour pairs for the payment method buttons. SelectPaymentMethod gives the selected pair
        /// to the chosen method and the default pair to the other two.
        /// </summary>
        private string _Selected_BackgroundColor = UtilityResource.TipBackgroundColorSelected;
        private string _Selected_TextColor = UtilityResource.TipFontColorSelected;
        private string _Default_BackgroundColor = UtilityResource.TipBackgroundColorDefault;
        private string _Default_TextColor = UtilityResource.TipFontColorDefault;

        /// <summary>
        /// Set to true by the "AutoGetMenu" subscription made in the constructor.
        /// </summary>
        public bool AlReady_AutoGetMenu { get; set; }
        public bool ReloadDataSourcePickupTime = false;
        public DateTime ReceivedDate { get; set; }
        public string ReceivedDateString { get; set; }
        public ObservableCollection<object> StartDate { get; set; }

        /// <summary>
        /// True only while the credit card method is selected.
        /// </summary>
        public bool IsPaymentMethod { get; set; }
        public string CreditCardBg { get; set; }
        public string CreditCardTextColor { get; set; }
        public string GooglePayBg { get; set; }
        public string GooglePayTextColor { get; set; }
        public string ApplePayBg { get; set; }
        public string ApplePayTextColor { get; set; }
        public bool Visible_CreditCardPayment { get; set; }
        public bool Visible_ApplePayment { get; set; }
        public bool Visible_GooglePayment { get; set; }
        /// <summary>
        /// The method list shows first. ContinueProcessPayment hides it and shows the payment
        /// panel.
        /// </summary>
        public bool VisiblePaymentOption { get; set; } = true;
        public bool VisiblePayment { get; set; }

        public decimal TotalFinalAmount { get; set; }
        public decimal Total { get; set; }
        public decimal TotalCashDiscount { get; set; }
        /// <summary>
        /// Card and cash balances differ by the SVC fee: the card balance starts from
        /// TotalFinalAmount, which includes it, and the cash balance starts from Total, which does
        /// not.
        /// </summary>
        public decimal BlanceDueByCredit { get; set; }
        public decimal BlanceDueByCash { get; set; }
        public decimal PAID { get; set; }
        public decimal TipAmount { get; set; }
        public decimal TotalSubTotal { get; set; }
        public decimal TotalTax { get; set; }
        public decimal TotalDiscount { get; set; }
        public decimal TotalParty { get; set; }
        public decimal TotalServiceFee { get; set; }
        public decimal TotalArea { get; set; }
        public decimal TotalAutoGratuity { get; set; }
        public decimal TotalSVCFee { get; set; }

        public string CardName { get; set; }
        public string Phone { get; set; }
        public string Street { get; set; }
        public string ZipCode { get; set; }
        public string CardNumber { get; set; }
        public string ExpDate { get; set; }
        public string CVV { get; set; }
        public bool HasErrorCardName { get; set; }
        public bool HasErrorCardNumber { get; set; }
        public bool HasErrorCVV { get; set; }
        public string StrErrorCVV { get; set; }
        public bool HasErrorExpDate { get; set; }
        public bool HasErrorPhone { get; set; }
        public bool HasErrorZipCode { get; set; }

        /// <summary>
        /// Each read of these expression-bodied properties builds a new Command instance.
        /// </summary>
        public ICommand ContinueProcessPaymentCommand => new Command(ContinueProcessPayment);
        public ICommand ButtonInforBackHomeCommand => new Command(ButtonInforBackHome);
        public ICommand PayWithApplePayCommand => new Command(PayWithApplePay);
        public ICommand PaymentCommand => new Command(Payment);
        public ICommand ShowMapCommand => new Command(ShowMap);
        /// <summary>
        /// Derived view models can override this. Only PickUp turns on the pickup-time checks in
        /// SavePayment_OrderOnlineAsync, and the value is also passed to the menu scheduler check
        /// and the email template.
        /// </summary>
        protected virtual eOrderType OrderType => eOrderType.PickUp;

        public PaymentViewModel(INavigationService navigationService, IDialogService dialogService) : base(navigationService, dialogService)
        {
            // The subscription stays active until ButtonInforBackHome unsubscribes when the screen
            // closes.
            MessagingCenter.Subscribe<AutoSendMesssage>(this, "AutoGetMenu", (value) =>
            {
                AlReady_AutoGetMenu = true;
            });
        }

        public override Task InitializeAsync(object data)
        {
            // Data that is not a RootPayment leaves every total at its default, but the base
            // initialisation still runs.
            rootCurrent = data as RootPayment;
            if (rootCurrent != null)
            {
                var receipt = rootCurrent.saleReceipts;
                TipAmount = rootCurrent.TipAmount;
                Total = receipt.TotalAmount;
                TotalTax = receipt.TaxAmount;
                TotalDiscount = receipt.TotalDiscountAmount;
                // Total already has the discount taken off, so the discount is added back.
                // Example: total 54.00, tax 4.00, order fee 2.00, discount 3.00 gives 54 - 4 - 2 +
                // 3 = 51.00.
                TotalSubTotal = receipt.TotalAmount - receipt.TaxAmount - receipt.SalesOrderFee + receipt.TotalDiscountAmount;
                TotalParty = receipt.PartyServiceFeeAmount;
                TotalServiceFee = receipt.ServiceFee;
                TotalArea = receipt.AreaFeeAmount;
                TotalAutoGratuity = receipt.AutoGratuityAmount.GetValueOrDefault();
                TotalSVCFee = receipt.SVCFeeAmount;
                TotalCashDiscount = receipt.CashDiscountAmount;
                PAID = receipt.PaidAmount;
                // Example: Total 54.00, SVC fee 1.62, paid 10.00 gives a final amount of 55.62, a
                // card balance of 45.62 and a cash balance of 44.00.
                TotalFinalAmount = Total + TotalSVCFee;
                BlanceDueByCredit = TotalFinalAmount - PAID;
                BlanceDueByCash = Total - PAID;
                // When the receipt has no pickup time, the current ReceivedDate is kept.
                ReceivedDate = receipt.PickUpDateTime.GetValueOrDefault(ReceivedDate);
                RefreshPickupTime();
            }
            return base.InitializeAsync(data);
        }

        private void Back(object obj)
        {
            // Goes back one page without waiting for the navigation to finish.
            _navigationService.NavigateBackAsync();
        }

        /// <summary>
        /// Card payment of a pick-up order, as PaymentDeliveryViewModel pays a delivery: checks, card
        /// sale, transaction record, receipt (newReceipt, then updateReceipt as FIN), mail, success.
        /// </summary>
        private async Task SavePayment_OrderOnlineAsync()
        {
            // The outer try handles failures before the worker starts. The worker has its own
            // catch, so this one mostly sees errors from the checks.
            try
            {
                // Blocks a second tap while a payment is already running. Each early return below
                // resets IsBusy itself.
                if (AppSettings.CheckIsOpened_DoubleClick() || IsBusy)
                {
                    return;
                }
                IsBusy = true;

                // The account in UserHardCodeForAppleReview only passes form validation and sees
                // the success dialog. Nothing is charged and no receipt is sent, but _paySuccess
                // is still set so the close message reports success.
                if (AppSettings.UserInfo?.Email.ToLower() == AppSettings.UserHardCodeForAppleReview)
                {
                    IsBusy = false;
                    if (!IsValidPayment())
                    {
                        return;
                    }
                    await _dialogService.ShowDialog("Thank you, your payment was successful", "Success", "Continue", eMessage.Success);
                    _paySuccess = true;
                    ButtonInforBackHome(null);
                    return;
                }

                // Fetches the auto-send messages first. If they say the menu must be reloaded, the
                // customer is sent to GetMenuViewModel instead of paying. An empty or ERROR
                // response skips this check.
                AutoSendMesssageService autoSendMesssageService = new AutoSendMesssageService();
                AppSettings.DataFirstVersionGetMenu = autoSendMesssageService.findAutoSendMesssageAll();
                if (!string.IsNullOrEmpty(AppSettings.DataFirstVersionGetMenu) && AppSettings.DataFirstVersionGetMenu != eConnection.ERROR.ToString())
                {
                    var rootAutoSendMesssage = JsonConvert.DeserializeObject<RootResultAutoSendMesssage>(AppSettings.DataFirstVersionGetMenu);
                    if (rootAutoSendMesssage?.AutoSendMesssage != null && rootAutoSendMesssage.AutoSendMesssage.Count > 0 && Utility_Common.CheckIsAutoGetMenu(rootAutoSendMesssage.AutoSendMesssage))
                    {
                        IsBusy = false;
                        AppSettings.AutoGetMenuAndClearItem = false;
                        await _navigationService.PushAsync<GetMenuViewModel>(eTable.None.ToString());
                        return;
                    }
                }

                // Checks the cart against the menu schedule for this order type. A non-empty
                // message means some item can't be ordered now, so the user is warned and sent
                // back.
                var messageCheckValidOrder = Utility_Common.CheckSendOrderWithMenuCheduler(rootCurrent.ListItemViewModel.ToList(), OrderType);
                if (!string.IsNullOrEmpty(messageCheckValidOrder))
                {
                    IsBusy = false;
                    await _dialogService.ShowDialog(messageCheckValidOrder, "Warning", "OK", eMessage.Warning);
                    Back(null);
                    return;
                }

                var strError = string.Empty;
                // Refreshes server time so the pickup comparisons below use the server's clock.
                Utility_Common.InitDateTimeFromServer();
                // A pickup time that has become too early is moved to the first valid slot, and the
                // customer pays again.
                if (OrderType == eOrderType.PickUp && ReceivedDate.Date == Utility_Common.DateTimeServer.Date)
                {
                    // Example: server time 11:50 with a 20-minute lead gives 12:10. Formatting and
                    // re-parsing keeps only what the picker format shows, and a pickup at 12:00 is
                    // then too early.
                    var dtServerAddTime = Utility_Common.DateTimeServer.AddMinutes(AppSettings.TimeForPickUpFromCurrentTime);
                    dtServerAddTime = DateTime.ParseExact(dtServerAddTime.ToString(constFormat.GetFormatTimePicker()), constFormat.GetFormatTimePicker(), CultureInfo.InvariantCulture);
                    if (ReceivedDate.TimeOfDay < dtServerAddTime.TimeOfDay)
                    {
                        ReceivedDate = GetPickupTimeValid(ReceivedDate);
                        RefreshPickupTime();
                        // If no valid slot remains, this does not return. The CheckTimeServer
                        // check below reports the problem instead.
                        if (ReceivedDateString != "Closed")
                        {
                            IsBusy = false;
                            strError = "Your Pickup time has been changed to " + ReceivedDate.ToString(constFormat.GetFormatTimePicker()) + ".\nPlease review and pay again.";
                            await _dialogService.ShowDialog(strError, "Information", "OK", eMessage.Information);
                            return;
                        }
                    }
                }

                // Only pick-up orders get this server check. Other order types pass with an empty
                // message.
                strError = OrderType == eOrderType.PickUp ? Utility_CheckTime.CheckTimeServer(ReceivedDate, eOrderType.PickUp) : string.Empty;
                if (!string.IsNullOrEmpty(strError))
                {
                    IsBusy = false;
                    await _dialogService.ShowDialog(strError, "Information", "OK", eMessage.Information);
                    return;
                }

                if (!IsValidPayment())
                {
                    IsBusy = false;
                    return;
                }
                // The final pickup time is written to both the receipt and the phone-order copy
                // before either is sent.
                rootCurrent.saleReceipts.PickUpDateTime = rootCurrent.saleReceiptsPhones.PickUpDateTime = ReceivedDate;

                // All network steps run on a worker thread and block on each helper with .Result
                // or .Wait. IsBusy stays true until this finishes.
                await Task.Run(() =>
                {
                    try
                    {
                        // Probes the payment service address before anything is sent. If it can't
                        // be reached, the generic connection error is shown and nothing is
                        // charged.
                        if (!AppSettings.ServiceExists(string.Format(AppSettings.UrlPaymentService, AppSettings.QOrderPaymentServiceAddress), 4000, 2000, 2000))
                        {
                            _dialogService.ShowDialog(constConnection.CheckInternet, "ERROR", "OK", eMessage.Error);
                            return;
                        }
                        // A missing token gets one auto-login attempt. If it is still empty
                        // afterwards, the flow stops before charging.
                        if (string.IsNullOrEmpty(AppSettings.OAuth_Token))
                        {
                            AppSettings.AutoLogin();
                        }
                        if (string.IsNullOrEmpty(AppSettings.OAuth_Token))
                        {
                            _dialogService.ShowDialog(constConnection.CheckInternet, "ERROR", "OK", eMessage.Error);
                            return;
                        }

                        var ds = new DataSet();
                        // A positive TimeAwaitAccept means the store must accept the order before
                        // the card is charged. The phone order is saved if it has no ID and
                        // updated if it has one, and the returned ID is kept so a retry updates
                        // the same record.
                        if (AppSettings.TimeAwaitAccept > 0)
                        {
                            InitDatasetForSaveOrUpdateForQConnect(ds);
                            var resultSaveOrUpdate = ResultSaveOrUpdateForQConnect(ds, string.IsNullOrEmpty(rootCurrent.saleReceiptsPhones.ID)).Result;
                            var listSaleReceiptsPhones = string.IsNullOrEmpty(resultSaveOrUpdate) || resultSaveOrUpdate == eConnection.ERROR.ToString() ? null : JsonConvert.DeserializeObject<List<SaleReceiptsPhone>>(resultSaveOrUpdate);
                            if (listSaleReceiptsPhones == null || listSaleReceiptsPhones.Count == 0)
                            {
                                _dialogService.ShowDialog(constConnection.CheckInternet, "Error", "OK", eMessage.Error);
                                return;
                            }
                            rootCurrent.saleReceiptsPhones.ID = listSaleReceiptsPhones[0].ID;
                            var IsAwaitAccept = false;
                            // Waits up to TimeAwaitAccept milliseconds for the store. Any reply
                            // that does not parse as true, including an empty one from a failed
                            // request, counts as a rejection.
                            bool.TryParse(ResultAwaitAcceptFromServer(JsonConvert.SerializeObject(new { SaleReceiptsPhonesID = rootCurrent.saleReceiptsPhones.ID, MiliSecond = AppSettings.TimeAwaitAccept })).Result, out IsAwaitAccept);
                            if (!IsAwaitAccept)
                            {
                                _dialogService.ShowDialog("Order Rejected", "Warning", "OK", eMessage.Warning);
                                return;
                            }
                        }

                        // Runs only when some cart item needs an inventory check. An empty or
                        // ERROR reply becomes the connection message. Any other reply is turned
                        // into a message and severity by Utility_Common.CheckInventoryItems.
                        if (Utility_Common.CheckItemsToCheckInventory(rootCurrent.ListItemViewModel))
                        {
                            ds = new DataSet();
                            InitDatasetForCheckInventory(ds);
                            strError = InventoryService.CheckInventoryItems(ds);
                            eMessage eMessageInventory = eMessage.Error;
                            if (!string.IsNullOrEmpty(strError) && strError != eConnection.ERROR.ToString())
                            {
                                strError = Utility_Common.CheckInventoryItems(rootCurrent.saleReceiptDetails, strError, out eMessageInventory);
                            }
                            else
                            {
                                strError = constConnection.CheckInternet;
                            }
                            if (!string.IsNullOrEmpty(strError))
                            {
                                if (strError == constConnection.CheckInternet)
                                {
                                    _dialogService.ShowDialog(strError, "Error", "OK", eMessageInventory);
                                }
                                else
                                {
                                    // Stock problems go out over MessagingCenter, not as a dialog.
                                    // The double-click flag is cleared and the user is sent back
                                    // to edit the cart.
                                    MessagingCenter.Send(strError, "SendErrorInventory");
                                }
                                AppSettings._IsOpened_DoubleClick = false;
                                Back(null);
                                return;
                            }
                        }

                        if (string.IsNullOrEmpty(RefNo))
                        {
                            RefNo = DateTime.Now.ToString("MMddHHmmssfff");
                        }
                        ds = new DataSet();
                        InitDatasetToExecutePayment(ds);
                        // Gateway provider 0 selects the first tender label and any other value
                        // selects the second. InitDatasetToExecutePayment builds the matching
                        // parameter table.
                        strError = Task_PayByCreditCard(ds, AppSettings._paymentGateway_Provider == 0 ? "USAePay" : "Authorize").Result;
                        RootResultPaymentCreditCard rootResultPaymentCreditCard = JsonConvert.DeserializeObject<RootResultPaymentCreditCard>(strError);
                        if (rootResultPaymentCreditCard?.TransactionDetail == null || rootResultPaymentCreditCard.TransactionDetail.Count == 0)
                        {
                            _dialogService.ShowDialog(constConnection.CheckInternet, "Error", "OK", eMessage.Error);
                            return;
                        }
                        TransactionDetail transactionDetail = rootResultPaymentCreditCard.TransactionDetail[0];
                        // Only return code "00000" counts as approved. Any other code shows the
                        // gateway's result and text, and _paySuccess stays false.
                        if (transactionDetail.ReturnCode != "00000")
                        {
                            _dialogService.ShowDialog(string.Format("{0} - {1}", transactionDetail.Result, transactionDetail.TextResponse), "Error", "Close", eMessage.Error);
                            return;
                        }
                        // From this point the card is charged, so each later failure records a
                        // transaction error and shows the critical-error message instead of a
                        // plain one.
                        _paySuccess = true;
                        RefNumUSAePay = transactionDetail.RefNo;
                        // Tries to store the gateway transaction up to RetryToSever times and
                        // stops at the first reply that is neither empty nor ERROR.
                        for (int i = 0; i < AppSettings.RetryToSever; i++)
                        {
                            ds = new DataSet();
                            InitDataset_USAePay_ForMerchant_TransactionDetail(ds, transactionDetail, false);
                            strError = Task_Save_TransactionDetail(ds).Result;
                            if (!string.IsNullOrEmpty(strError) && strError != eConnection.ERROR.ToString())
                            {
                                break;
                            }
                        }
                        RootResultMerchant rootResultMerchant = string.IsNullOrEmpty(strError) || strError == eConnection.ERROR.ToString() ? null : JsonConvert.DeserializeObject<RootResultMerchant>(strError);
                        if (rootResultMerchant?.TransactionDetails == null || rootResultMerchant.TransactionDetails.Count == 0)
                        {
                            if (CancelPayment())
                            {
                                _dialogService.ShowDialog(constConnection.CheckInternet, "Error", "OK", eMessage.Error);
                            }
                            else
                            {
                                SaveTransactionError(transactionDetail);
                                ShowTransactionOrderError();
                            }
                            return;
                        }
                        // The stored server record replaces the gateway record. Its ID and Number
                        // feed the ticket updates and the payment detail below.
                        transactionDetail = rootResultMerchant.TransactionDetails[0];
                        if (transactionDetailCurrent != null)
                        {
                            transactionDetailCurrent.Number = transactionDetail.Number;
                        }
                        // The newReceipt call with status CLO runs until a receipt number comes
                        // back, at most RetryToSever times. A reply counts only with no
                        // ERROR_TABLE rows, at least one ID row, and a ReceiptNum other than
                        // "-999".
                        for (int i = 0; i < AppSettings.RetryToSever && string.IsNullOrEmpty(rootCurrent.saleReceipts.SaleReceiptNumber); i++)
                        {
                            // Before the second attempt the session is logged in again, in case
                            // the token expired during the earlier calls.
                            if (i == 1)
                            {
                                AppSettings.AutoLogin();
                            }
                            rootCurrent.saleReceipts.TransactionStatusID = eTransactionStatus.CLO;
                            DataSet ds1 = new DataSet();
                            InitDatasetForSumit(ds1);
                            strError = ResultSubmit(ds1).Result;
                            RootResultReceipt rootResultReceipt = string.IsNullOrEmpty(strError) || strError == eConnection.ERROR.ToString() ? null : JsonConvert.DeserializeObject<RootResultReceipt>(strError);
                            if (rootResultReceipt != null && (rootResultReceipt.ERROR_TABLE == null || rootResultReceipt.ERROR_TABLE.Count <= 0) && rootResultReceipt.ID != null && rootResultReceipt.ID.Count > 0 && rootResultReceipt.ID[0].ReceiptNum != "-999")
                            {
                                rootCurrent.saleReceipts.SaleReceiptID = rootResultReceipt.ID[0].saleID;
                                rootCurrent.saleReceipts.SaleReceiptNumber = SaleReceiptNumber = rootResultReceipt.ID[0].ReceiptNum;
                            }
                        }
                        if (string.IsNullOrEmpty(rootCurrent.saleReceipts.SaleReceiptNumber))
                        {
                            SaveTransactionError(transactionDetail);
                            ShowTransactionOrderError();
                            return;
                        }

                        ds = new DataSet();
                        // Links the receipt number to the stored transaction. The call is waited
                        // on, but its reply is not checked.
                        InitDataset_UpdateTicketNumber_TransactionDetail(ds, transactionDetail.ID, rootCurrent.saleReceipts.SaleReceiptNumber);
                        Task_UpdateTicketNumber_TransactionDetail(ds).Wait();

                        // Each updateReceipt attempt first reloads the receipt from the server,
                        // then sends it as FIN with the card payment detail. The first reply
                        // without errors ends the flow with success.
                        for (int i = 0; i < AppSettings.RetryToSever; i++)
                        {
                            if (i == 1)
                            {
                                AppSettings.AutoLogin();
                            }
                            ds = new DataSet();
                            InitAgainReceipt();
                            InitDatasetForPayment(rootCurrent, ds, eStoreModule.STOREONLINE, eTransactionStatus.FIN, transactionDetail);
                            strError = ResultPaymentUpdateReceipt(ds).Result;
                            RootResultReceipt rootResultReceipt = string.IsNullOrEmpty(strError) || strError == eConnection.ERROR.ToString() ? null : JsonConvert.DeserializeObject<RootResultReceipt>(strError);
                            if (rootResultReceipt != null && (rootResultReceipt.ERROR_TABLE == null || rootResultReceipt.ERROR_TABLE.Count == 0))
                            {
                                // The order number is taken from the ID row, and a ShippingID row,
                                // when present, overrides it.
                                if (rootResultReceipt.ID != null && rootResultReceipt.ID.Count > 0 && !string.IsNullOrEmpty(rootResultReceipt.ID[0].SaleReceiptOrder))
                                {
                                    rootCurrent.saleReceipts.SaleReceiptOrder = rootResultReceipt.ID[0].SaleReceiptOrder;
                                }
                                if (rootResultReceipt.ShippingID != null && rootResultReceipt.ShippingID.Count > 0 && !string.IsNullOrEmpty(rootResultReceipt.ShippingID[0].SaleReceiptOrder))
                                {
                                    rootCurrent.saleReceipts.SaleReceiptOrder = rootResultReceipt.ShippingID[0].SaleReceiptOrder;
                                }
                                ds = new DataSet();
                                InitDataset_UpdateTicketOrder_TransactionDetail(ds, transactionDetail.ID, rootCurrent.saleReceipts.SaleReceiptOrder);
                                Task_UpdateTicketOrder_TransactionDetail(ds).Wait();
                                // The mail is sent in the background. The success dialog and
                                // navigation are posted to the UI thread, and the worker returns
                                // at once.
                                SendMail(true);
                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    await _dialogService.ShowDialog("Thank you, your payment was successful", "Success", "Continue", eMessage.Success);
                                    ButtonInforBackHome(null);
                                });
                                return;
                            }
                        }
                        // Reached only when every updateReceipt attempt failed after the card was
                        // charged and a receipt number was issued.
                        SaveTransactionError(transactionDetail);
                        ShowTransactionOrderError();
                    }
                    catch (Exception ex)
                    {
                        // Before the charge, an exception only shows the connection error. After
                        // it, the paid transaction is recorded as described by the existing
                        // comment below.
                        BraroLioQOderLogger.Error("SavePayment_OrderOnlineAsync On PaymentViewModel", ex);
                        // Once the card is charged, the paid transaction is stored as an error.
                        if (_paySuccess)
                        {
                            SaveTransactionError(transactionDetailCurrent);
                            ShowTransactionOrderError();
                            return;
                        }
                        _dialogService.ShowDialog(constConnection.CheckInternet, "ERROR", "OK", eMessage.Error);
                    }
                });
                // Runs after the worker finishes, whichever way it ended, so the screen is usable
                // again.
                IsBusy = false;
            }
            catch (Exception ex)
            {
                IsBusy = false;
                BraroLioQOderLogger.Error("SavePayment_OrderOnlineAsync On PaymentViewModel", ex);
                await _dialogService.ShowDialog(constConnection.CheckInternet, "Error", "OK", eMessage.Error);
            }
        }

        private async Task SavePayment_ApplePayAsync()
        {
            await Task.CompletedTask;
        }

        /// <summary>
        /// The chosen method is stored in the global AppSettings.paymentMethod, which
        /// ContinueProcessPayment and the payment dataset builder read later. A null or unknown
        /// value changes nothing.
        /// </summary>
        public void SelectPaymentMethod(object obj)
        {
            if(obj == null)
                return;

            string paymentMethod = obj.ToString();

            switch (paymentMethod)
            {
                case "CREDIT_CARD":
                    {
                        AppSettings.paymentMethod = Utility.Enum.ePaymentMethods.CREDIT_CARD.ToString();

                        IsPaymentMethod = true;

                        CreditCardBg = _Selected_BackgroundColor;
                        CreditCardTextColor = _Selected_TextColor;
                        GooglePayBg = _Default_BackgroundColor;
                        GooglePayTextColor = _Default_TextColor;
                        ApplePayBg = _Default_BackgroundColor;
                        ApplePayTextColor = _Default_TextColor;
                        break;
                    }
                case "GOOGLE_PAY":
                    {
                        AppSettings.paymentMethod = Utility.Enum.ePaymentMethods.GOOGLE_PAY.ToString();
                        IsPaymentMethod = false;

                        CreditCardBg = _Default_BackgroundColor;
                        CreditCardTextColor = _Default_TextColor;
                        GooglePayBg = _Selected_BackgroundColor;
                        GooglePayTextColor = _Selected_TextColor;
                        ApplePayBg = _Default_BackgroundColor;
                        ApplePayTextColor = _Default_TextColor;
                        break;
                    }
                case "APPLE_PAY":
                    {
                        AppSettings.paymentMethod = Utility.Enum.ePaymentMethods.APPLE_PAY.ToString();
                        IsPaymentMethod = false;

                        CreditCardBg = _Default_BackgroundColor;
                        CreditCardTextColor = _Default_TextColor;
                        GooglePayBg = _Default_BackgroundColor;
                        GooglePayTextColor = _Default_TextColor;
                        ApplePayBg = _Selected_BackgroundColor;
                        ApplePayTextColor = _Selected_TextColor;
                        break;
                    }
            }
        }

        /// <summary>
        /// Shows only the panel for the stored method. An unknown method leaves the three flags as
        /// they were but still swaps the method list for the payment panel.
        /// </summary>
        private void ContinueProcessPayment(object obj)
        {
            switch (AppSettings.paymentMethod)
            {
                case "CREDIT_CARD":
                    {
                        Visible_CreditCardPayment = true;
                        Visible_ApplePayment = false;
                        Visible_GooglePayment = false;
                    }
                    break;
                case "GOOGLE_PAY":
                    {
                        Visible_CreditCardPayment = false;
                        Visible_ApplePayment = false;
                        Visible_GooglePayment = true;
                    }
                    break;
                case "APPLE_PAY":
                    {
                        Visible_CreditCardPayment = false;
                        Visible_ApplePayment = true;
                        Visible_GooglePayment = false;
                    }
                    break;
            }

            this.VisiblePaymentOption = false;
            this.VisiblePayment = true;
        }

        /// <summary>
        /// Command click Close
        /// </summary>
        protected virtual void ButtonInforBackHome(object obj)
        {
            // Sends the boxed _paySuccess as the "PaymentOrdering" sender, drops the "AutoGetMenu"
            // subscription, then pops this page. If any of these throws, it returns to the root
            // page instead.
            try
            {
                MessagingCenter.Send<object>(this._paySuccess, "PaymentOrdering");
                MessagingCenter.Unsubscribe<AutoSendMesssage>(this, "AutoGetMenu");
                _navigationService.PopAsync();
            }
            catch (Exception)
            {
                _navigationService.PopToRootAsync();
            }
        }

        /// <summary>
        /// Chuẩn bị dữ liệu bao gồm bắt đầu nhập bảng Header và Detail cho việc process 
        /// </summary>
        private void InitDatasetToExecutePayment(DataSet dataSet)
        {
            // Provider 0 always builds the same card-sale row, whatever method is selected, and
            // returns early. Other providers branch on the selected method. Example: card balance
            // 45.62 plus tip 5.00 gives a purchase amount of 50.62.
            if (AppSettings._paymentGateway_Provider == 0)
            {
                Model.Class.Payment.ParamCreditCard bill = new Model.Class.Payment.ParamCreditCard
                {
                    AmountPurchase = this.BlanceDueByCredit+this.TipAmount,
                    InvNum = DateTime.Now.ToString("MMddHHmmssfff"),
                    ServerAddress = AppSettings.USAePayServerAddress,
                    MerchantID = AppSettings.USAePayMerchantID,
                    PinCode = AppSettings.USAePayPinCode,
                    TenderType = "USAePay",
                    TransType = "SALE",
                    RefNo = RefNo,
                    TipAmount = this.TipAmount,
                    CardNumber = CardNumber,
                    Cvv2 = CVV,
                    AvsZip = ZipCode,
                    CardExp = ExpDate
                };

                DataTable dtbBill = new DataTable();
                dtbBill = ConvertObjectVsDataTable.ObjectToDataTable(bill);
                dtbBill.TableName = "Params";
                dataSet.Tables.Add(dtbBill);
                return;
            }

            switch (AppSettings.paymentMethod)
            {
                case "CREDIT_CARD":
                    {
                        Model.Class.Payment.ParamCreditCard bill = new Model.Class.Payment.ParamCreditCard
                        {
                            LoginID = AppSettings.kClientName,
                            TransactionKey = AppSettings.kClientTransationKey,
                            Amount = this.BlanceDueByCredit + this.TipAmount,
                            InvNum = DateTime.Now.ToString("MMddHHmmssfff"),
                            ServerAddress = AppSettings.kAuthorisedAPI,
                            MerchantID = AppSettings.kClientName,
                            PinCode = AppSettings.kClientTransationKey,
                            TenderType = "Authorize",
                            TransType = "SALE",
                            RefNo = RefNo,
                            TipAmount = this.TipAmount,
                            CardNumber = CardNumber,
                            Cvv2 = CVV,
                            AvsZip = ZipCode,
                            CardExp = ExpDate
                        };

                        DataTable dtbBill = new DataTable();
                        dtbBill = ConvertObjectVsDataTable.ObjectToDataTable(bill);
                        dtbBill.TableName = "Params";
                        dataSet.Tables.Add(dtbBill);
                    }
                    break;
                case "GOOGLE_PAY":
                    {

                    }
                    break;
                case "APPLE_PAY":
                    {
                        Model.Class.Payment.ParamApplePay bill = new Model.Class.Payment.ParamApplePay
                        {
                            LoginID = AppSettings.kClientName,
                            TransactionKey = AppSettings.kClientTransationKey,
                            Descriptor = AppSettings.kDescriptor,
                            Amount = this.BlanceDueByCredit + this.TipAmount,
                            InvNum = DateTime.Now.ToString("MMddHHmmssfff"),
                            RefNo = RefNo,
                            TipAmount = TipAmount,
                        };
                        DataTable dtbBill = new DataTable();
                        dtbBill = ConvertObjectVsDataTable.ObjectToDataTable(bill);
                        dtbBill.TableName = "Params";
                        dataSet.Tables.Add(dtbBill);
                    }
                    break;
            }
        }

        /// <summary>
        /// Chuẩn bị dữ liệu bao gồm bắt đầu nhập bảng Receipt Header và Receipt Detail cho việc process
        /// trong trường hợp ko phải là PEN (Pending)
        /// </summary>
        private void InitDatasetForSumit(DataSet dataSet)
        {
            // The tables, with their names, are what the newReceipt call reads. Customer name,
            // phone, street and email from the form are copied onto the receipt before it is
            // turned into a table.
            DataTable dbtWaitersNew = new DataTable();
            dbtWaitersNew = ConvertObjectVsDataTable.ObjectToDataTable(rootCurrent.waiters);
            dbtWaitersNew.TableName = "Waiters";
            dataSet.Tables.Add(dbtWaitersNew);

            DataTable dtbSessionIDNew = new DataTable();
            dtbSessionIDNew = ConvertObjectVsDataTable.ObjectToDataTable(rootCurrent.sessionModel);
            dtbSessionIDNew.TableName = "SessionID";
            dataSet.Tables.Add(dtbSessionIDNew);

            DataTable dtbWorkstation = new DataTable();
            dtbWorkstation = ConvertObjectVsDataTable.ObjectToDataTable(rootCurrent.workstation);
            dtbWorkstation.TableName = "Workstation";
            dataSet.Tables.Add(dtbWorkstation);

            DataTable dtbSaleReceipts = new DataTable();
            rootCurrent.saleReceipts.PhoneAppCustomerName = this.CardName?.Trim();
            rootCurrent.saleReceipts.CurrentCustomerPhone = this.Phone;
            rootCurrent.saleReceipts.CurrentCustomerAddress = this.Street;
            rootCurrent.saleReceipts.CurrentCustomerEmail = AppSettings.UserInfo?.Email;

            dtbSaleReceipts = ConvertObjectVsDataTable.ObjectToDataTable(rootCurrent.saleReceipts);
            dtbSaleReceipts.TableName = "SaleReceipts";
            dataSet.Tables.Add(dtbSaleReceipts);

            DataTable dtbSaleReceiptDetails = new DataTable();
            // The items are sent only when PaymentOnPickupForPhoneApp is on. Otherwise an empty
            // details table keeps the table present.
            dtbSaleReceiptDetails = ConvertObjectVsDataTable.ListObjectToDataTable(AppSettings.PaymentOnPickupForPhoneApp ? rootCurrent.saleReceiptDetails : new List<Model.Class.SaleReceiptDetails>());
            dtbSaleReceiptDetails.TableName = "SaleReceiptDetails";
            dataSet.Tables.Add(dtbSaleReceiptDetails);

            // The NewDeleted table is added only when there are deleted lines to send.
            if (rootCurrent.NewDeleted != null && rootCurrent.NewDeleted.Count > 0)
            {
                DataTable dtbSaleReceiptDetailsDeleted = new DataTable();
                dtbSaleReceiptDetailsDeleted = ConvertObjectVsDataTable.ListObjectToDataTable(rootCurrent.NewDeleted);
                dtbSaleReceiptDetailsDeleted.TableName = "NewDeleted";
                dataSet.Tables.Add(dtbSaleReceiptDetailsDeleted);
            }

            // IsOrderOnline, and TimeAwaitAccept below, carry no rows. Only their presence in the
            // set is sent.
            DataTable dtbIsOrderOnline = new DataTable();
            dtbIsOrderOnline.TableName = "IsOrderOnline";
            dataSet.Tables.Add(dtbIsOrderOnline);


            if (AppSettings.TimeAwaitAccept > 0)
            {
                DataTable dtbTimeAwaitAccept = new DataTable();
                dtbTimeAwaitAccept.TableName = "TimeAwaitAccept";
                dataSet.Tables.Add(dtbTimeAwaitAccept);
            }
        }

        /// <summary>
        /// Chuẩn bị dữ liệu bao gồm bắt đầu nhập bảng Receipt Header, Receipt Detail và PaymentDetails cho việc process payment
        /// trong trường hợp ko phải là PEN (Pending) và 
        /// </summary>
        private void InitDatasetForPayment(Model.RootObject.RootPayment rootPayment, DataSet dataSet, int paymentMethodID, string TransactionStatusID = "FIN", Model.Class.Payment.TransactionDetail transactionDetail = null)
        {
            #region Save sessionID, workerID, ReceiptID, WorkstationID
            //Waiters
            DataTable dbtWaiters = new DataTable();
            // Writes to rootCurrent but turns rootPayment into tables. The one caller passes
            // rootCurrent, so both are the same object. SessionFull is added as an empty table
            // between Waiters and SessionID.
            dbtWaiters = ConvertObjectVsDataTable.ObjectToDataTable(rootPayment.waiters);
            dbtWaiters.TableName = "Waiters";
            dataSet.Tables.Add(dbtWaiters);
            // End

            // Kiểm tra xem đã có Session trên POS hay chưa (Auto Ordering)
            DataTable dtbSessionFull = new DataTable("SessionFull");
            dataSet.Tables.Add(dtbSessionFull);

            DataTable dtbSessionID = new DataTable();
            dtbSessionID = ConvertObjectVsDataTable.ObjectToDataTable(rootPayment.sessionModel);
            dtbSessionID.TableName = "SessionID";
            dataSet.Tables.Add(dtbSessionID);

            DataTable dtbWorkstation = new DataTable();
            dtbWorkstation = ConvertObjectVsDataTable.ObjectToDataTable(rootPayment.workstation);
            dtbWorkstation.TableName = "Workstation";
            dataSet.Tables.Add(dtbWorkstation);

            DataTable dtbSaleReceipts = new DataTable();

            // Cập nhật thông tin Hóa đơn trên Scloud
            rootCurrent.saleReceipts.SVCFeePaidAmount = rootCurrent.saleReceipts.SVCFeeAmount;
            rootCurrent.saleReceipts.PhoneAppCustomerName = this.CardName?.Trim();
            // Status is None when no store acceptance is used, Pending for PEN, and Accepted for
            // every other status.
            rootCurrent.saleReceipts.StatusProcess = AppSettings.TimeAwaitAccept <= 0 ? Utility.Enum.eStatusProcess.None : (TransactionStatusID == Utility.Enum.eTransactionStatus.PEN ? Utility.Enum.eStatusProcess.Pending : Utility.Enum.eStatusProcess.Accepted);
            rootCurrent.saleReceipts.TransactionStatusID = TransactionStatusID;

            dtbSaleReceipts = ConvertObjectVsDataTable.ObjectToDataTable(rootPayment.saleReceipts);
            dtbSaleReceipts.TableName = "SaleReceipts";
            dataSet.Tables.Add(dtbSaleReceipts);

            DataTable dtbSaleReceiptDetails = new DataTable();
            dtbSaleReceiptDetails = ConvertObjectVsDataTable.ListObjectToDataTable(rootPayment.saleReceiptDetails);
            dtbSaleReceiptDetails.TableName = "SaleReceiptDetails";
            dataSet.Tables.Add(dtbSaleReceiptDetails);
            #endregion

            // A PEN receipt is sent without any payment detail table.
            if (TransactionStatusID != Utility.Enum.eTransactionStatus.PEN)
            {
           
                List<Model.Class.SaleReceiptPaymentDetail> lstPaymentDetails = new List<Model.Class.SaleReceiptPaymentDetail>();

                if (lstPaymentDetails == null || lstPaymentDetails.Count == 0)
                {
                    Model.Class.SaleReceiptPaymentDetail receiptPaymentDetail = new Model.Class.SaleReceiptPaymentDetail();
                    // Only method IDs 1, 2 and 4 fill a name and tendered amount. Any other ID
                    // keeps their defaults, and the fee rules below still run.
                    receiptPaymentDetail.PaymentMethodID = paymentMethodID;

                    switch (receiptPaymentDetail.PaymentMethodID)
                    {
                        case 1:
                            // Format Cash Transaction
                            receiptPaymentDetail.PaymentMethodName = "Cash";
                            receiptPaymentDetail.AmountTendered = TransactionStatusID == Utility.Enum.eTransactionStatus.CLO ? 0 : this.BlanceDueByCash;
                            receiptPaymentDetail.CashDiscountAmount = this.TotalCashDiscount;
                            break;
                        case 2:
                            // Format Credit Card Transaction
                            receiptPaymentDetail.PaymentMethodName = "Credit Card";
                            receiptPaymentDetail.Gratuity = this.TipAmount;
                            // With CLO nothing is tendered. Otherwise the amount is Total minus
                            // PAID, without the SVC fee: 54.00 - 10.00 = 44.00.
                            receiptPaymentDetail.AmountTendered = TransactionStatusID == Utility.Enum.eTransactionStatus.CLO ? 0 : this.Total - this.PAID;

                            if(transactionDetail != null)
                            {
                                receiptPaymentDetail.CreditCardAuthCode = transactionDetail.AuthCode;
                                // Provider 0 masks the typed number as xxxx plus its last four
                                // digits, so CardNumber must have at least four characters. Other
                                // providers take the card number the gateway returned.
                                receiptPaymentDetail.CreditCardTransactionCardNumber = AppSettings._paymentGateway_Provider == 0 ? string.Format("xxxx{0}", CardNumber.Substring(CardNumber.Length - 4, 4)) : transactionDetail.CardNumber;
                                receiptPaymentDetail.CreditCardTransactionID = transactionDetail.ID;
                                receiptPaymentDetail.CreditCardTransactionNumber = transactionDetail.Number.ToString();
                                receiptPaymentDetail.CreditCardTransactionRefNo = transactionDetail.RefNo;
                                receiptPaymentDetail.CreditCardTransactionType = transactionDetail.TranType;
                                receiptPaymentDetail.CardHolderName = this.CardName?.Trim();
                            }
                            break;
                        case 4:
                            // Format CC Phone Transaction
                            receiptPaymentDetail.PaymentMethodName = "CC Mobile";
                            receiptPaymentDetail.AmountTendered = TransactionStatusID == Utility.Enum.eTransactionStatus.CLO ? 0 : this.BlanceDueByCash;
                            receiptPaymentDetail.CashDiscountAmount = this.TotalCashDiscount;
                            break;
                    }
                    // A MaxAmountPhone of 0, nothing tendered, or a tendered amount above that cap,
                    // zeroes all four fee fields. Fees are charged only when a cap is set and the
                    // amount is above zero and within it.
                    if(AppSettings.MaxAmountPhone == 0 || receiptPaymentDetail.AmountTendered <= 0 || (receiptPaymentDetail.AmountTendered > AppSettings.MaxAmountPhone))
                    {
                        receiptPaymentDetail.SVCFeeAmount = 0;
                        receiptPaymentDetail.SVCFeeForGratuity = 0;
                        receiptPaymentDetail.MerchantFeeForTip = 0;
                        receiptPaymentDetail.MerchantFee = 0;
                    }
                    else
                    {
                        // SVC mode 1 uses the flat amount. Otherwise the fee is the tendered
                        // amount times the SVC rate, rounded to cents half away from zero: 44.50 ×
                        // 0.035 = 1.5575 becomes 1.56.
                        decimal SVCFeeAmount = AppSettings.SVCFeeModePhone == 1 ? AppSettings.SVCFlatAmountPhone : Math.Round(receiptPaymentDetail.AmountTendered * rootCurrent.DividePercent_SVC, 2, MidpointRounding.AwayFromZero);
                        // With inline tips, a custom tip pays the SVC rate, or the merchant rate
                        // when MerchantFee is non-zero, while a preset tip uses SVCTipCurrent.
                        // Flat mode makes both zero. Without inline tips, the tip pays the
                        // merchant rate only when SVCFee is positive and the mode is not flat.
                        if (rootCurrent.IsUseTipInline == true)
                        {
                            receiptPaymentDetail.SVCFeeAmount = SVCFeeAmount;

                            if (rootCurrent.IsCustomeTip == true)
                            {
                                receiptPaymentDetail.SVCFeeForGratuity = AppSettings.SVCFeeModePhone == 1 ? 0 : Math.Round(this.TipAmount * (AppSettings.MerchantFee == 0 ? rootCurrent.DividePercent_SVC : rootCurrent.DividePercent_Merchant), 2, MidpointRounding.AwayFromZero);
                            }
                            else
                            {
                                receiptPaymentDetail.SVCFeeForGratuity = AppSettings.SVCFeeModePhone == 1 ? 0 : rootCurrent.SVCTipCurrent;
                            }
                        }
                        else
                        {
                            receiptPaymentDetail.SVCFeeForGratuity = Math.Round(this.TipAmount * (AppSettings.SVCFeeModePhone == 1 ? 0 : (AppSettings.SVCFee > 0 ? rootCurrent.DividePercent_Merchant : 0)), 2, MidpointRounding.AwayFromZero);
                            receiptPaymentDetail.SVCFeeAmount = SVCFeeAmount;
                        }

                        // The merchant fee is based on TotalFinalAmount, not the tendered amount.
                        // Example: 55.62 × 0.03 = 1.6686, rounded to 1.67.
                        decimal MerchantFee = Math.Round(this.TotalFinalAmount * rootCurrent.DividePercent_Merchant, 2, MidpointRounding.AwayFromZero);

                        receiptPaymentDetail.MerchantFeeForTip = AppSettings.SVCFeeModePhone == 1 ? Math.Round(this.TipAmount * rootCurrent.DividePercent_Merchant, 2, MidpointRounding.AwayFromZero) : Math.Round(this.TipAmount * rootCurrent.DividePercent_Merchant, 2, MidpointRounding.AwayFromZero);
                        receiptPaymentDetail.MerchantFee = AppSettings.SVCFeeModePhone == 1 ? MerchantFee : MerchantFee;
                       
                    }
                   receiptPaymentDetail.CurrencyID = 1;
                    lstPaymentDetails.Add(receiptPaymentDetail);
                    if(rootCurrent.SaleReceiptPaymentDetails == null)
                    {
                        rootCurrent.SaleReceiptPaymentDetails = new List<Model.Class.SaleReceiptPaymentDetail>();
                    }
                    // Rows with an ID of zero or below are unsaved ones from an earlier attempt.
                    // Removing them first leaves only one new payment row after retries, while
                    // rows already stored on the server are kept.
                    rootCurrent.SaleReceiptPaymentDetails.RemoveAll(o => o.SaleReceiptPaymentDetailID <= 0);
                    rootCurrent.SaleReceiptPaymentDetails.Add(receiptPaymentDetail);
                }

                DataTable dtbSaleReceiptPaymentDetails = new DataTable();
                dtbSaleReceiptPaymentDetails = ConvertObjectVsDataTable.ListObjectToDataTable(lstPaymentDetails);
                dtbSaleReceiptPaymentDetails.TableName = "SaleReceiptPaymentDetails";
                dataSet.Tables.Add(dtbSaleReceiptPaymentDetails);
            }
        }

        /// <summary>
        /// Xử lí hoàn tất đối với case isn't Apple Pay
        /// </summary>
        private async Task<string> ResultSubmit(DataSet dataSet)
        {
            // Sends the set as JSON to Receipt/newReceipt. An exception is logged and turned into
            // an empty string, which the caller treats like a failed attempt.
            try
            {
                string json = JsonConvert.SerializeObject(dataSet);
                sTargetFacade = "Receipt";
                sTargetAction = "newReceipt";
                dsParamsNew = json;

                return await DependencyService.Get<IRequestService>().NewProcessRequest(sTargetFacade, sTargetAction, dsParamsNew);
            }
            catch (Exception e)
            {
                BraroLioQOderLogger.Error("ResultPaymentUpdateReceipt on PaymentModel", e.Message);
                return string.Empty;
            }
        }


        /// <summary>
        /// Việc xử lí Payment diễn ra trước sau đó mới xử lí để tiếp tục send Sale Receipt
        /// </summary>
        private async Task<string> ResultPaymentUpdateReceipt(DataSet dataSet)
        {
            // Same as ResultSubmit but with the updateReceipt action, which the final FIN step
            // uses.
            try
            {
                string json = JsonConvert.SerializeObject(dataSet);
                sTargetFacade = "Receipt";
                sTargetAction = "updateReceipt";
                dsParamsNew = json;

                return await DependencyService.Get<IRequestService>().NewProcessRequest(sTargetFacade, sTargetAction, dsParamsNew);
            }
            catch (Exception e)
            {
                BraroLioQOderLogger.Error("ResultPaymentUpdateReceipt on PaymentModel", e.Message);
                return string.Empty;
            }
        }

        #region FOR PAY WITH APPLE PAY

        /// <summary>
        /// Kiểm tra dữ liệu đủ chặt chẽ thỏa đk để thanh toán
        /// </summary>
        private bool IsValidApplePay()
        {
            return true;
        }

        /// <summary>
        /// Xử lí thanh toán
        /// </summary>
        private void PayWithApplePay(object obj)
        {
            try
            {
                SavePayment_ApplePayAsync();
            }
            catch (Exception e)
            {
                BraroLioQOderLogger.Error("PayWithApplePay(object obj) on PaymentViewModel : ", e.Message);
                IsBusy = false;
            }
        }

        #endregion

        /// <summary>
        /// Opens the popup map of the current store.
        /// </summary>
        private void ShowMap(object obj)
        {
            _dialogService.ShowPopupMapLocationStoreCurrent();
        }

        /// <summary>
        /// Goes through the payment request service, not the receipt one, to the Merchant facade.
        /// An exception returns an empty string, which the retry loop treats as a failure.
        /// </summary>
        private async Task<string> Task_Save_TransactionDetail(DataSet dataSet)
        {
            try
            {
                sTargetFacade = "Merchant";
                sTargetAction = "AddTransactionDetail";
                dsParamsNew = JsonConvert.SerializeObject(dataSet);
                return await DependencyService.Get<IRequestPaymentService>().ProcessRequestForQOrder(sTargetFacade, sTargetAction, dsParamsNew);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("Task_Save_TransactionDetail On PaymentViewModel", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// As on PaymentDeliveryViewModel, a charged card is never voided here.
        /// </summary>
        private bool CancelPayment()
        {
            return false;
        }

        /// <summary>
        /// Reloads the receipt by SaleReceiptID and replaces only the parts the server returned
        /// with rows. If the lookup fails or throws, the local copy is kept and the update goes
        /// ahead with it.
        /// </summary>
        private void InitAgainReceipt()
        {
            try
            {
                RootFindReceipt root = JsonConvert.DeserializeObject<RootFindReceipt>(new ReceiptService().FindReceiptById(rootCurrent.saleReceipts.SaleReceiptID));
                if (root?.SaleReceipts != null && root.SaleReceipts.Count > 0)
                {
                    rootCurrent.saleReceipts = root.SaleReceipts[0];
                }
                if (root?.SaleReceiptDetails != null && root.SaleReceiptDetails.Count > 0)
                {
                    rootCurrent.saleReceiptDetails = root.SaleReceiptDetails;
                }
                if (root?.SaleReceiptPaymentDetails != null && root.SaleReceiptPaymentDetails.Count > 0)
                {
                    rootCurrent.SaleReceiptPaymentDetails = root.SaleReceiptPaymentDetails;
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("InitAgainReceipt On PaymentViewModel", ex);
            }
        }

        /// <summary>
        /// The customer email and Pending status are set before the phone order is turned into
        /// tables, so the server stores them with it.
        /// </summary>
        private void InitDatasetForSaveOrUpdateForQConnect(DataSet dataSet)
        {
            rootCurrent.saleReceiptsPhones.CustomerEmail = AppSettings.UserInfo?.Email;
            rootCurrent.saleReceiptsPhones.StatusProcess = Utility.Enum.eStatusProcess.Pending;
            DataTable dataTable = ConvertObjectVsDataTable.ObjectToDataTable(rootCurrent.saleReceiptsPhones);
            dataTable.TableName = "SaleReceiptsPhone";
            dataSet.Tables.Add(dataTable);
            dataTable = ConvertObjectVsDataTable.ListObjectToDataTable(rootCurrent.saleReceiptDetailsPhones);
            dataTable.TableName = "SaleReceiptDetailsPhone";
            dataSet.Tables.Add(dataTable);
        }

        /// <summary>
        /// The phone request takes only an action name. SaveNew chooses between the save and update
        /// actions.
        /// </summary>
        private async Task<string> ResultSaveOrUpdateForQConnect(DataSet dataSet, bool SaveNew)
        {
            try
            {
                sTargetAction = SaveNew ? "SaveSaleReceiptsPhoneAndDetail" : "UpdateSaleReceiptsPhoneAndDetail";
                dsParamsNew = JsonConvert.SerializeObject(dataSet);
                return await DependencyService.Get<IRequestService>().NewProcessPhoneRequest(sTargetAction, dsParamsNew);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("ResultSaveOrUpdateForQConnect On PaymentViewModel", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Expects a JSON object with the phone order ID and the wait in milliseconds. The reply
        /// text is parsed as a bool by the caller.
        /// </summary>
        private async Task<string> ResultAwaitAcceptFromServer(string _params)
        {
            try
            {
                sTargetAction = "AwaitAcceptFromStores";
                dsParamsNew = _params;
                return await DependencyService.Get<IRequestService>().NewProcessPhoneRequest(sTargetAction, dsParamsNew);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("ResultAwaitAcceptFromServer On PaymentViewModel", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// The item lines are sent between two empty tables, SessionFull and IsPhoneApp, which
        /// carry no rows.
        /// </summary>
        private void InitDatasetForCheckInventory(DataSet dataSet)
        {
            dataSet.Tables.Add(new DataTable("SessionFull"));
            DataTable dataTable = ConvertObjectVsDataTable.ListObjectToDataTable(rootCurrent.saleReceiptDetails);
            dataTable.TableName = "SaleReceiptDetails";
            dataSet.Tables.Add(dataTable);
            dataSet.Tables.Add(new DataTable("IsPhoneApp"));
        }

        /// <summary>
        /// Being async void, callers can't wait for it, so the error dialog can appear before the
        /// record is stored. Exceptions are caught and logged here.
        /// </summary>
        private async void SaveTransactionError(TransactionDetail transaction)
        {
            try
            {
                TransactionOrderError transactionOrderError = new TransactionOrderError();
                // Copies the transaction's matching fields first, then overwrites them with a new
                // ID, server time, masked card number, hidden expiry, customer and store details,
                // reference and totals, and the Open status.
                CopyInitObject.CopyObject(transaction, ref transactionOrderError);
                transactionOrderError.ID = Guid.NewGuid();
                transactionOrderError.DateTime = Utility_Common.DateTimeServer;
                transactionOrderError.CardNumber = string.Format("xxxx{0}", CardNumber.Substring(CardNumber.Length - 4, 4));
                transactionOrderError.ExpDate = "XXXX";
                transactionOrderError.Email = AppSettings.UserInfo?.Email;
                transactionOrderError.CustomerName = CardName;
                transactionOrderError.CustomerPhone = Phone;
                transactionOrderError.StoreName = AppSettings.NameStore;
                transactionOrderError.StoreEmail = AppSettings.EmailStore;
                transactionOrderError.MerchantID = AppSettings.USAePayMerchantID;
                transactionOrderError.RefNo = RefNo;
                transactionOrderError.InvoiceNo = rootCurrent.saleReceipts.InvoiceNum;
                transactionOrderError.SubTotal = TotalSubTotal;
                transactionOrderError.TaxAmount = TotalTax;
                transactionOrderError.TotalAmount = Total;
                transactionOrderError.Status = eStatusOrderError.Open.ToString();
                transactionOrderError.StoreID = AppSettings.StoreCurrent?.StoreIDParent;
                transactionOrderError.SubStoreID = AppSettings.StoreServerCurrent?.StoreID;
                await TransactionOrderErrorService.AddTransationError(transactionOrderError);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("SaveTransactionError On PaymentViewModel", ex);
            }
        }

        /// <summary>
        /// Runs on the UI thread. It sends the failure mail in the background, shows the
        /// critical-error message with the store phone and SaleReceiptNumber, which stays empty if
        /// newReceipt never succeeded, then closes the screen without waiting for the dialog.
        /// </summary>
        private void ShowTransactionOrderError()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    SendMail(false);
                    string message = string.Format("Critical Error: Your payment was successful. However, there was a technical issue with placing the order.\nPlease contact store at phone number {0}. Ticket # {1}",
                    AppSettings.StoreCurrent?.Phone, SaleReceiptNumber);
                    _dialogService.ShowDialog(message, "Technical Problem", "Continue", eMessage.Error);
                    ButtonInforBackHome(null);
                }
                catch (Exception ex)
                {
                    BraroLioQOderLogger.Error("ShowTransactionOrderError On PaymentViewModel", ex);
                }
            });
        }

        /// <summary>
        /// Runs the mail on the thread pool and drops its result, so neither the flow nor the
        /// dialog waits for it.
        /// </summary>
        public void SendMail(bool Success)
        {
            Task.Run(() =>
            {
                SendMailOrder(Success);
            });
        }

        /// <summary>
        /// The receipt mail goes through the store's POS (SendMailSaleReceiptForPhone) to the signed-in
        /// customer; a failed order also goes to support.
        /// </summary>
        public bool SendMailOrder(bool Success)
        {
            try
            {
                // Example subject: store name, " - Ticket #", the receipt number, then "
                // confirmed" or " failed". A null StoreCurrent throws here and makes the method
                // return false.
                string mailSubject = AppSettings.StoreCurrent.Name + " - Ticket #" + rootCurrent.saleReceipts?.SaleReceiptNumber + (Success ? " confirmed" : " failed");
                StringBuilder messageBody = UtilityEmail.AddEmailTemplate(rootCurrent, transactionDetailCurrent, OrderType);

                bool Value_Result = false;
                DataSet dataSet = new DataSet();
                DataTable dtblParams = new DataTable("Params");
                // The values in Rows.Add below map to these columns by position, so both lists
                // must stay in the same order.
                foreach (string column in new[] { "Subject", "Body", "Type", "BraroLioMailServer", "EmailReceipt", "EmailReceiptPassword", "BraroLioMailPort", "EnableSsl", "SenderEmail" })
                {
                    dtblParams.Columns.Add(column);
                }
                dtblParams.Rows.Add(mailSubject, messageBody.ToString(), "EmailReceipt", AppSettings.HostSmtpEmail, AppSettings.UserNameSmtpEmail, AppSettings.PasswordSmtpEmail, AppSettings.PortSmtpEmail, AppSettings.SSLEnableSmtpEmail, AppSettings.SenderEmailSmtp);
                dataSet.Tables.Add(dtblParams);

                DataTable dtlEmail = new DataTable("EmailInfosTable");
                dtlEmail.Columns.Add("EmailAddress");
                dtlEmail.Rows.Add(AppSettings.UserInfo?.Email);
                dataSet.Tables.Add(dtlEmail);

                // A reply that does not parse as a bool leaves the result false.
                bool.TryParse(ReceiptService.SendMailSaleReceipt(JsonConvert.SerializeObject(dataSet)), out Value_Result);

                if (!Success)
                {
                    // The support address comes from the configuration service and falls back to a
                    // fixed one when that is empty. This mail uses the store's own mail settings.
                    string EmailSupport = ConfigurationAPIService.GetValueConfigurationAPI(eConfigurationAPI.EmailSupport);
                    if (string.IsNullOrEmpty(EmailSupport))
                    {
                        EmailSupport = "support.team@mail.example";
                    }
                    var send = new
                    {
                        MailTo = EmailSupport,
                        Subject = mailSubject,
                        Body = messageBody.ToString(),
                        EmailStore = AppSettings.StoreCurrent?.EmailStore,
                        EmailStorePassword = AppSettings.StoreCurrent?.EmailStorePassword,
                        EmailCompany = AppSettings.StoreCurrent?.EmailCompany,
                        EmailCompanySupport = AppSettings.StoreCurrent?.EmailCompanySupport,
                        EmailCompanySupportPassword = AppSettings.StoreCurrent?.EmailCompanySupportPassword,
                        Status = AppSettings.StoreCurrent?.Name,
                        IsMailFromCompany = true
                    };
                    bool.TryParse(ReceiptService.SendMailSaleReceipt(JsonConvert.SerializeObject(send)), out bool supportResult);
                    // A failed order reports true only when both the customer mail and the support
                    // mail report true.
                    Value_Result = Value_Result && supportResult;
                }
                return Value_Result;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("SendMailOrder On PaymentViewModel", ex);
                return false;
            }
        }
    }
}
