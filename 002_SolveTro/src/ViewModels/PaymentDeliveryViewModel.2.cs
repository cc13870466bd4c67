/*
 * Runs the Apple Pay checkout for a delivery order, from the tap guard through the order checks,
 * the wallet authorization and the follow-up writes that record the transaction and close the sale
 * receipt. SavePayment_ApplePayAsync does the quick local checks first, then hands the network
 * checks to Task.Run and shows the payment sheet through ProcessApplePay with the table built by
 * InitDatasetForApplePay. The authorization result arrives later as an "AuthorizePayment"
 * MessagingCenter message. Its handler saves the transaction through Task_Save_TransactionDetail,
 * gets a receipt number, finalizes the receipt and updates the merchant ticket number and order.
 * IsBusy, the dialog service and the rootCurrent order state are shared by all these steps, and
 * the Merchant helpers share the sTargetFacade, sTargetAction and dsParamsNew fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using SolveTro.Contracts.Base;
using SolveTro.Model;
using SolveTro.Model.Class;
using SolveTro.Model.Class.Payment;
using SolveTro.Model.RootObject;
using SolveTro.Model.RootObject.Payment;
using SolveTro.Services.Data;
using SolveTro.Utility;
using SolveTro.Utility.Common;
using SolveTro.Utility.Const;
using SolveTro.Utility.Enum;
using SolveTro.Utility.Logs;
using SolveTro.ViewModels.Base;
using Newtonsoft.Json;
using Xamarin.Forms;

using ConvertObjectVsDataTable = SolveTro.Utility.ConvertObjectVsDataTable;

namespace SolveTro.ViewModels
{
    public partial class PaymentDeliveryViewModel : ViewModelBase
    {
        #region Methods

        /// <summary>
        /// Delivery Apple Pay entry point. The Task.Run body is not awaited, so this method returns
        /// once the background work is queued. The outer catch therefore covers only the steps
        /// before Task.Run; failures inside the background work go to its own catch. Each exit path
        /// is expected to clear IsBusy itself.
        /// </summary>
        private async Task SavePayment_ApplePayAsync()
        {
            try
            {
                // Both guards return before IsBusy is set, so a repeated tap leaves the busy state
                // and flags exactly as the first tap set them.
                if (AppSettings.CheckIsOpened_DoubleClick())
                {
                    return;
                }

                if (IsBusy)
                {
                    return;
                }
                // Set before any awaits so a second call that arrives during the dialogs and
                // checks below is turned away by the IsBusy test above.
                IsBusy = true;

                // For the account whose lowercased email equals
                // AppSettings.UserHardCodeForAppleReview, only the wallet sheet is shown and
                // success is reported. None of the order, inventory or merchant calls below are
                // made for this account.
                if (AppSettings.UserInfo?.Email.ToLower() == AppSettings.UserHardCodeForAppleReview)
                {
                    var dsAppleReview = new DataSet();
                    this.InitDatasetForApplePay(dsAppleReview);

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        this.IsBusy = false;
                        this.ProcessApplePay(dsAppleReview);
                    });

                    // The handler ignores the message payload. Any "AuthorizePayment" message is
                    // reported as a successful payment, and the handler then unsubscribes itself.
                    MessagingCenter.Subscribe<Object>(this, "AuthorizePayment", async (value) =>
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            this.IsBusy = false;
                            await _dialogService.ShowDialog("Thank you, your payment was successful", "Success", "Continue", eMessage.Success);
                            _paySuccess = true;
                            ButtonInforBackHome(null);
                        });
                        // Unsubscribing makes this handler run for only one message, so a later
                        // checkout does not also trigger this success path.
                        MessagingCenter.Unsubscribe<Object>(this, "AuthorizePayment");
                    });
                    return;
                }
                var autoSendMesssageService = new AutoSendMesssageService();
                // The raw service response is kept in AppSettings.DataFirstVersionGetMenu. An
                // empty string or the eConnection.ERROR text skips the menu-refresh check
                // entirely, and the payment continues.
                AppSettings.DataFirstVersionGetMenu = autoSendMesssageService.findAutoSendMesssageAll();
                if (!string.IsNullOrEmpty(AppSettings.DataFirstVersionGetMenu) && AppSettings.DataFirstVersionGetMenu != eConnection.ERROR.ToString())
                {
                    RootResultAutoSendMesssage getAutoSend = JsonConvert.DeserializeObject<RootResultAutoSendMesssage>(AppSettings.DataFirstVersionGetMenu);
                    // When the auto-send list is non-empty and CheckIsAutoGetMenu says a refresh
                    // is due, the payment stops and the menu screen opens instead. IsBusy is
                    // cleared on the main thread before the push.
                    if (getAutoSend != null && getAutoSend.AutoSendMesssage != null && getAutoSend.AutoSendMesssage.Count > 0 && Utility_Common.CheckIsAutoGetMenu(getAutoSend.AutoSendMesssage))
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            this.IsBusy = false;
                            // Cleared before opening GetMenuViewModel, so that screen runs with
                            // the clear-items option turned off.
                            AppSettings.AutoGetMenuAndClearItem = false;
                            this._navigationService.PushAsync<GetMenuViewModel>(eTable.None.ToString());
                        });
                        return;
                    }
                }
                // A non-empty result is the warning text to show the user. The user then returns
                // to the previous screen, and no payment is attempted.
                var checkSendOrderWithMenuChedulerJson = Utility_Common.CheckSendOrderWithMenuCheduler(rootCurrent.ListItemViewModel.ToList(), eOrderType.Delivery);
                if (!string.IsNullOrEmpty(checkSendOrderWithMenuChedulerJson))
                {
                    await _dialogService.ShowDialog(checkSendOrderWithMenuChedulerJson, "Warning", "OK", eMessage.Warning);
                    Device.BeginInvokeOnMainThread(() =>
                    {

                        this.IsBusy = false;
                        // The double-click flag is reset here because this path leaves the page.
                        // Without the reset, the next tap on return would be swallowed by
                        // CheckIsOpened_DoubleClick.
                        AppSettings._IsOpened_DoubleClick = false;
                        this.Back(null);
                    });

                    return;
                }

                string resultMessage = string.Empty;
                // Refreshes Utility_Common.DateTimeServer. The delivery-date comparison and the
                // earliest allowed time below are both measured against the server clock, not the
                // device clock.
                Utility_Common.InitDateTimeFromServer();
                // The earliest-time adjustment applies only to same-day deliveries; a delivery on
                // another date skips straight to CheckTimeServerDelivery.
                if (rootCurrent.saleReceiptsPhones.DeliveryDateTime.GetValueOrDefault().Date
                    == Utility_Common.DateTimeServer.Date)
                {
                    // Earliest allowed delivery time, which is server now plus
                    // TimeForDeliveryFromCurrentTime minutes.
                    DateTime _pickupDateTime = Utility_Common.DateTimeServer.AddMinutes(AppSettings.TimeForDeliveryFromCurrentTime);
                    TimeSpan _currentTime = DateTime.Now.TimeOfDay;
                    // Formatting and re-parsing with the time-picker format keeps only the parts
                    // that format shows. The comparison below then runs at the picker's precision.
                    _currentTime = DateTime.ParseExact(_pickupDateTime.ToString(constFormat.GetFormatTimePicker()), constFormat.GetFormatTimePicker(), CultureInfo.InvariantCulture).TimeOfDay;
                    if (rootCurrent.saleReceiptsPhones.DeliveryDateTime.GetValueOrDefault().TimeOfDay < _currentTime)
                    {
                        //round up pickup Time selected
                        int _hours = _pickupDateTime.Minute / 5;
                        int _minutes = _pickupDateTime.Minute % 5;

                        // Rebuilds the time from the start of the hour plus whole five-minute
                        // blocks, with one more block added if there is a remainder. At minute 37
                        // this gives 7 blocks and remainder 2, so 35 + 5 lands on :40. Minute 40
                        // stays at :40. Minute 58 gives 55 + 5 = 60, which rolls to the next
                        // hour's :00.
                        rootCurrent.saleReceiptsPhones.DeliveryDateTime = new DateTime(_pickupDateTime.Year, _pickupDateTime.Month,
                                                                    _pickupDateTime.Day, _pickupDateTime.Hour, 0, 0).AddMinutes(_hours * 5 + ((_minutes) > 0 ? 5 : 0));
                        rootCurrent.saleReceipts.DeliveryDateTime = rootCurrent.saleReceiptsPhones.DeliveryDateTime;
                        this.ReceivedDate = rootCurrent.saleReceipts.DeliveryDateTime.GetValueOrDefault();
                        this.RefreshPickupTime();

                        // If RefreshPickupTime marks the new time as "Closed", there is no prompt
                        // to review. Control falls through to CheckTimeServerDelivery, which
                        // decides whether the order can go ahead.
                        if (ReceivedDateString != "Closed")
                        {
                            this.IsBusy = false;
                            resultMessage = $"Your Delivery time has been changed to {ReceivedDate.ToString(constFormat.GetFormatTimePicker())}.\nPlease review and pay again.";
                            await _dialogService.ShowDialog(resultMessage, "Information", "OK", eMessage.Information);
                            return;
                        }
                    }
                }
                //check time
                resultMessage = Utility_CheckTime.CheckTimeServerDelivery(this.ReceivedDate);
                // A non-empty message from CheckTimeServerDelivery means ReceivedDate is not an
                // acceptable delivery time, so the payment stops here.
                if (!String.IsNullOrEmpty(resultMessage))
                {
                    this.IsBusy = false;
                    await _dialogService.ShowDialog(resultMessage, "Information", "OK", eMessage.Information);
                    return;
                }


                // From here on the checks run on a thread-pool thread. Calls ending in .Result
                // block that thread rather than the UI thread, and the dialogs are raised without
                // awaiting them.
                Task.Run(() =>
                {
                    try
                    {
                        // Probes the payment service URL, built from the UrlPaymentService format
                        // with QOrderPaymentServiceAddress, before any order or payment request is
                        // sent.
                        var checkServerExists = AppSettings.ServiceExists(String.Format(AppSettings.UrlPaymentService,
                            AppSettings.QOrderPaymentServiceAddress), 4000, 2000, 2000);

                        if (!checkServerExists)
                        {
                            this.IsBusy = false;
                            _dialogService.ShowDialog(constConnection.CheckInternet, "ERROR", "OK", eMessage.Error);
                            return;
                        }

                        // One silent AutoLogin is tried when the token is missing. If the token is
                        // still empty afterwards, the user sees the connection error.
                        if (String.IsNullOrEmpty(AppSettings.OAuth_Token))
                        {
                            AppSettings.AutoLogin();
                        }

                        if (String.IsNullOrEmpty(AppSettings.OAuth_Token))
                        {
                            this.IsBusy = false;
                            _dialogService.ShowDialog(constConnection.CheckInternet, "ERROR", "OK", eMessage.Error);
                            return;
                        }

                        var dataSet = new DataSet();
                        var data = new RootResultPaymentCreditCard();

                        //check delivery in DeliveryRegion
                        if (!string.IsNullOrEmpty(AppSettings.DeliveryRegionValue))
                        {
                            if (AppSettings.DeliveryRegionType == 0)
                            {
                                // For type 0 the region value is used as a number. Checking
                                // distance only when it parses above zero means a zero or
                                // unparsable value disables the distance check. Any type other
                                // than 0 or 1 applies no region check.
                                if (UtilityParseObject.ParseDouble(AppSettings.DeliveryRegionValue) > 0)
                                {
                                    // A non-empty result from CheckDistance is the text explaining
                                    // why the address is outside the delivery region.
                                    var resultDeliveryRegion = CheckDistance().Result;
                                    if (!string.IsNullOrEmpty(resultDeliveryRegion))
                                    {
                                        _dialogService.ShowDialog(resultDeliveryRegion, "Information", "OK", eMessage.Information);
                                        this.IsBusy = false;
                                        return;
                                    }
                                }
                            }
                            else
                            if (AppSettings.DeliveryRegionType == 1)
                            {
                                // For type 1 the value is a comma-separated zip list with empty
                                // entries dropped. For example, "90001, 90002," becomes "90001"
                                // and " 90002". Entries are trimmed only when compared and when
                                // listed in the message.
                                var arrayZipCode = AppSettings.DeliveryRegionValue.Split(',').Where(o => !String.IsNullOrEmpty(o)).ToList();

                                if (arrayZipCode != null)
                                {
                                    // Matching uses string.Equals on trimmed values, so it is
                                    // exact and case-sensitive. An empty list never matches, so
                                    // every zip code is rejected.
                                    var checkZipCode = arrayZipCode.Any(o => this.ZipCode.Trim().Equals(o.Trim()));
                                    if (!checkZipCode)
                                    {
                                        resultMessage = "Unable to deliver to zipcode " + this.ZipCode.Trim() + ". Only delivery to: " + string.Join(", ", arrayZipCode.Select(o => o.Trim()));
                                        _dialogService.ShowDialog(resultMessage, "Information", "OK", eMessage.Information);
                                        this.IsBusy = false;
                                        return;
                                    }

                                }
                            }
                        }

                        //Check minnimum Order amount
                        if (AppSettings.DeliveryMinimumOrderAmount > this.TotalFinalAmount)
                        {
                            // Both amounts are formatted as currency in the current culture. For
                            // example, a 15 minimum against a 12.50 total shows $12.50 and $15.00
                            // under en-US.
                            var currentAmount = AppSettings.DeliveryMinimumOrderAmount.ToString("C", CultureInfo.CurrentCulture);
                            resultMessage = "Minimum amount " + currentAmount;
                            resultMessage = "Unable to delivery. Total amount " + this.TotalFinalAmount.ToString("C", CultureInfo.CurrentCulture) +
                                " doesn’t meet minimum requirement for delivery  (Minimum " + @currentAmount + " or more)";

                            _dialogService.ShowDialog(resultMessage, "Information", "OK", eMessage.Information);
                            this.IsBusy = false;
                            return;
                        }

                        // A positive TimeAwaitAccept makes the store accept the order before the
                        // customer is charged. The order is saved first, then the app waits for
                        // the store's answer.
                        if (AppSettings.TimeAwaitAccept > 0)
                        {
                            this.MessageInforAwaiting = "Send order to the store, \n please wait...";
                            dataSet = new DataSet();
                            this.InitDatasetForSaveOrUpdateForQConnect(dataSet);

                            // The second argument is true when the phone order has no ID yet,
                            // which marks this as a new save rather than an update.
                            resultMessage = ResultSaveOrUpdateForQConnect(dataSet, String.IsNullOrEmpty(this.rootCurrent.saleReceiptsPhones.ID)).Result;
                            if (String.IsNullOrEmpty(resultMessage) || resultMessage == eConnection.ERROR.ToString())
                            {
                                //send error
                                this.IsBusy = false;
                                _dialogService.ShowDialog(constConnection.CheckInternet, "Error", "OK", eMessage.Error);
                                return;
                            }
                            var savedPhones = JsonConvert.DeserializeObject<List<SaleReceiptsPhone>>(resultMessage);
                            if (savedPhones == null || savedPhones.Count == 0)
                            {
                                //send error
                                this.IsBusy = false;
                                _dialogService.ShowDialog(constConnection.CheckInternet, "Error", "OK", eMessage.Error);
                                return;
                            }

                            // The server-assigned ID is stored on rootCurrent. The wait request
                            // below and any later save then refer to the same phone order.
                            this.rootCurrent.saleReceiptsPhones.ID = savedPhones[0].ID;

                            Object paramsAwait = new { SaleReceiptsPhoneID = this.rootCurrent.saleReceiptsPhones.ID, TimeAwaitAccept = AppSettings.TimeAwaitAccept };
                            resultMessage = ResultAwaitAcceptFromServer(JsonConvert.SerializeObject(paramsAwait)).Result;

                            Boolean checkAccept;
                            // Only a response that Boolean.TryParse reads as true
                            // (case-insensitive "true") counts as accepted. Any other text,
                            // including an empty or error response, is handled as a rejection.
                            Boolean.TryParse(resultMessage, out checkAccept);
                            if (checkAccept)
                            {
                                this.MessageInforAwaiting = "Please wait...";
                            }
                            else
                            {
                                this.IsBusy = false;
                                _dialogService.ShowDialog("Order Rejected", "Warning", "OK", eMessage.Warning);
                                return;
                            }
                        }

                        // Check Inventory item
                        if (Utility_Common.CheckItemsToCheckInventory(rootCurrent.ListItemViewModel))
                        {
                            dataSet = new DataSet();
                            // Builds the inventory request only for orders whose items need
                            // checking, and sends it synchronously to InventoryService.
                            this.InitDatasetForCheckInventory(dataSet);
                            resultMessage = InventoryService.CheckInventoryItems(dataSet);

                            if (String.IsNullOrEmpty(resultMessage) || resultMessage == eConnection.ERROR.ToString())
                            {
                                //send error
                                _dialogService.ShowDialog(constConnection.CheckInternet, "Error", "OK", eMessage.Error);
                                Device.BeginInvokeOnMainThread(() =>
                                {

                                    this.IsBusy = false;
                                    AppSettings._IsOpened_DoubleClick = false;
                                    this.Back(null);
                                });

                                return;
                            }

                            eMessage _eMessage = eMessage.Error;
                            // Compares the server stock response with the receipt details. It
                            // returns an empty string when everything is available; otherwise it
                            // returns a message and sets _eMessage to the dialog type to use.
                            resultMessage = Utility_Common.CheckInventoryItems(rootCurrent.saleReceiptDetails, resultMessage, out _eMessage);

                            if (!String.IsNullOrEmpty(resultMessage))
                            {
                                if (resultMessage == constConnection.CheckInternet)
                                {
                                    _dialogService.ShowDialog(resultMessage, "Error", "OK", _eMessage);
                                }
                                else
                                {
                                    // Stock problems other than the connection message are
                                    // published as "SendErrorInventory" for a subscriber to
                                    // display. The page then goes back in either case.
                                    MessagingCenter.Send<String>(resultMessage, "SendErrorInventory");
                                }
                                Device.BeginInvokeOnMainThread(() =>
                                {

                                    this.IsBusy = false;
                                    AppSettings._IsOpened_DoubleClick = false;
                                    this.Back(null);
                                });

                                return;
                            }
                        }

                        if (String.IsNullOrEmpty(this.RefNo))
                        {
                            // The reference number is only created when none exists, so a retried
                            // payment keeps its first value. The format gives 13 digits: month,
                            // day, 24-hour hour, minutes, seconds and milliseconds.
                            this.RefNo = DateTime.Now.ToString("MMddHHmmssfff");
                        }

                        dataSet = new DataSet();
                        this.InitDatasetForApplePay(dataSet);

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            this.IsBusy = false;
                            this.ProcessApplePay(dataSet);
                        });

                        // The wallet outcome arrives through this message. The handler
                        // deserializes the payload as RootResultPaymentCreditCard and reads only
                        // the first TransactionDetail entry.
                        MessagingCenter.Subscribe<Object>(this, "AuthorizePayment", async (value) =>
                        {
                            try
                            {
                                // A null payload does nothing except the unsubscribe in finally.
                                // In that case no dialog is shown, and IsBusy is left as the
                                // main-thread post below sets it.
                                if (value != null)
                                {
                                    try
                                    {
                                        resultMessage = value.ToString();
                                        data = JsonConvert.DeserializeObject<RootResultPaymentCreditCard>(resultMessage);
                                        if (data != null && data.TransactionDetail != null && data.TransactionDetail.Count > 0)
                                        {
                                            var transactionE = data.TransactionDetail[0];
                                            // The code treats ReturnCode "00000" as a charged
                                            // card. It sets _paySuccess, and every later failure
                                            // on this path is then recorded with
                                            // SaveTransactionError rather than shown as a
                                            // connection error.
                                            if (transactionE.ReturnCode == "00000")
                                            {
                                                this._paySuccess = true;
                                                this.UpdateInfoUser();
                                                // Up to RetryToSever attempts, each with a fresh
                                                // DataSet, stop at the first response that is
                                                // neither empty nor the eConnection.ERROR text.
                                                // Task_Save_TransactionDetail returns an empty
                                                // string on an exception, so that also counts as a
                                                // failed try.
                                                for (int i = 0; i < AppSettings.RetryToSever; i++)
                                                {
                                                    dataSet = new DataSet();
                                                    InitDataset_ApplePay_ForMerchant_TransactionDetail(dataSet, transactionE, false);
                                                    resultMessage = this.Task_Save_TransactionDetail(dataSet).Result;
                                                    if (!String.IsNullOrEmpty(resultMessage) && resultMessage != eConnection.ERROR.ToString()) break;
                                                }

                                                // If every save attempt failed, or the saved details
                                                // come back empty, control skips the receipt steps
                                                // and reaches the CancelPayment block further down.
                                                if (!String.IsNullOrEmpty(resultMessage) && resultMessage != eConnection.ERROR.ToString())
                                                {
                                                    var transactionDetailsSaveResult = JsonConvert.DeserializeObject<RootResultMerchant>(resultMessage);
                                                    if (transactionDetailsSaveResult != null && transactionDetailsSaveResult.TransactionDetails != null && transactionDetailsSaveResult.TransactionDetails.Count > 0)
                                                    {
                                                        transactionE = transactionDetailsSaveResult.TransactionDetails[0];
                                                        // The saved detail replaces transactionE, so the
                                                        // later ticket updates use the merchant-side ID.
                                                        // transactionDetailCurrent takes its Number when it
                                                        // exists.
                                                        if (transactionDetailCurrent != null)
                                                        {
                                                            transactionDetailCurrent.Number = transactionE.Number;
                                                        }

                                                        //get ticket number from Merchant, update sale receipt first
                                                        for (int i = 1; i <= AppSettings.RetryToSever; i++)
                                                        {
                                                            // The loop stops as soon as the receipt has a
                                                            // number. A receipt already numbered before this
                                                            // point skips the submit entirely.
                                                            if (!String.IsNullOrEmpty(rootCurrent.saleReceipts.SaleReceiptNumber))
                                                            {
                                                                break;
                                                            }

                                                            // The second attempt logs in again before
                                                            // resubmitting, to cover a token that failed during
                                                            // the first attempt.
                                                            if (i == 2)
                                                            {
                                                                AppSettings.AutoLogin();
                                                            }
                                                            // The receipt is submitted with status CLO to obtain
                                                            // its ID and number. An ERROR_TABLE with rows, or a
                                                            // ReceiptNum of "-999", counts as a failed attempt.
                                                            rootCurrent.saleReceipts.TransactionStatusID = eTransactionStatus.CLO;
                                                            var dsS = new DataSet();
                                                            this.InitDatasetForSumit(dsS);
                                                            string mailResult = ResultSubmit(dsS).Result;
                                                            RootResultReceipt deserializeObjectMail = String.IsNullOrEmpty(mailResult) || mailResult == eConnection.ERROR.ToString() ? null :
                                                               JsonConvert.DeserializeObject<RootResultReceipt>(mailResult);

                                                            if (deserializeObjectMail != null &&
                                                                    (deserializeObjectMail.ERROR_TABLE == null || deserializeObjectMail.ERROR_TABLE.Count <= 0))
                                                            {
                                                                if (deserializeObjectMail.ID != null && deserializeObjectMail.ID.Count > 0 &&
                                                                        deserializeObjectMail.ID[0].ReceiptNum != "-999")
                                                                {
                                                                    this.SaleReceiptID = deserializeObjectMail.ID[0].saleID;
                                                                    this.SaleReceiptNumber = deserializeObjectMail.ID[0].ReceiptNum;
                                                                    IsCreateReceiptOnPayment = true;
                                                                    rootCurrent.saleReceipts.SaleReceiptID = this.SaleReceiptID;
                                                                    rootCurrent.saleReceipts.SaleReceiptNumber = this.SaleReceiptNumber;
                                                                    break;
                                                                }
                                                            }
                                                        }

                                                        //Update for sale receipt String
                                                        if (String.IsNullOrEmpty(rootCurrent.saleReceipts.SaleReceiptNumber))
                                                        {
                                                            // With no receipt number after all attempts, the
                                                            // charge is recorded as a transaction error instead
                                                            // of being reported as a completed order.
                                                            this.IsBusy = false;
                                                            //transaction error status
                                                            this.SaveTransactionError(transactionE);
                                                            this.ShowTransactionOrderError();
                                                            return;
                                                        }

                                                        //updated on merchant 
                                                        dataSet = new DataSet();
                                                        // Writes the receipt number onto the saved merchant
                                                        // transaction detail. The result is parsed, but the
                                                        // flow continues whether or not the update
                                                        // succeeded.
                                                        this.InitDataset_UpdateTicketNumber_TransactionDetail(dataSet, transactionE.ID, rootCurrent.saleReceipts.SaleReceiptNumber);
                                                        resultMessage = this.Task_UpdateTicketNumber_TransactionDetail(dataSet).Result;
                                                        RootResultMerchant updateTicketOrderResult = String.IsNullOrEmpty(resultMessage) || resultMessage == eConnection.ERROR.ToString() ? null : JsonConvert.DeserializeObject<RootResultMerchant>(resultMessage);

                                                        // Update transaction for sale receipt String

                                                        dataSet = new DataSet();
                                                        // Rebuilds the receipt state before the final
                                                        // payment update. The second attempt repeats this
                                                        // with a new DataSet after logging in again.
                                                        this.InitAgainReceipt();
                                                        for (int i = 1; i <= AppSettings.RetryToSever; i++)
                                                        {
                                                            if (i == 2)
                                                            {
                                                                AppSettings.AutoLogin();
                                                                dataSet = new DataSet();
                                                                this.InitAgainReceipt();
                                                            }
                                                            // Adds the payment tables to dataSet with mode 2,
                                                            // status FIN and the saved transaction, so the
                                                            // receipt is closed as paid.
                                                            this.InitDatasetForPayment(rootCurrent, dataSet, 2, eTransactionStatus.FIN, transactionE);

                                                            resultMessage = ResultPaymentUpdateReceipt(dataSet).Result;

                                                            RootResultReceipt deserializeObject = String.IsNullOrEmpty(resultMessage) || resultMessage == eConnection.ERROR.ToString() ? null :
                                                                JsonConvert.DeserializeObject<RootResultReceipt>(resultMessage);
                                                            //"Success"
                                                            if (!String.IsNullOrEmpty(resultMessage) && resultMessage != eConnection.ERROR.ToString() && deserializeObject != null &&
                                                                (deserializeObject.ERROR_TABLE == null || deserializeObject.ERROR_TABLE.Count <= 0))
                                                            {
                                                                if (deserializeObject != null && (deserializeObject.ERROR_TABLE == null || deserializeObject.ERROR_TABLE.Count == 0))
                                                                {
                                                                    //Update TicketOrder from merchant
                                                                    if (deserializeObject.ID != null && deserializeObject.ID.Count > 0 && !String.IsNullOrEmpty(deserializeObject.ID[0].SaleReceiptOrder))
                                                                    {
                                                                        // When both ID and ShippingID carry a
                                                                        // SaleReceiptOrder, the ShippingID value is checked
                                                                        // second and wins.
                                                                        rootCurrent.saleReceipts.SaleReceiptOrder = deserializeObject.ID[0].SaleReceiptOrder;
                                                                    }

                                                                    if (deserializeObject.ShippingID != null && deserializeObject.ShippingID.Count > 0 && !String.IsNullOrEmpty(deserializeObject.ShippingID[0].SaleReceiptOrder))
                                                                    {
                                                                        rootCurrent.saleReceipts.SaleReceiptOrder = deserializeObject.ShippingID[0].SaleReceiptOrder;
                                                                    }

                                                                    // Update Ticket Order

                                                                    dataSet = new DataSet();
                                                                    // Copies the receipt order onto the merchant
                                                                    // transaction detail. As with the ticket number, a
                                                                    // failed update does not stop the success path.
                                                                    this.InitDataset_UpdateTicketOrder_TransactionDetail(dataSet, transactionE.ID, rootCurrent.saleReceipts.SaleReceiptOrder);
                                                                    resultMessage = this.Task_UpdateTicketOrder_TransactionDetail(dataSet).Result;
                                                                    updateTicketOrderResult = String.IsNullOrEmpty(resultMessage) || resultMessage == eConnection.ERROR.ToString() ? null : JsonConvert.DeserializeObject<RootResultMerchant>(resultMessage);

                                                                    // Update info for popup success in payment

                                                                    TitleInforError = "Successfully";
                                                                    // Fills the result popup with the success title and
                                                                    // the order total as currency in the current
                                                                    // culture, before mail, SMS and the success dialog.
                                                                    DescriptionInforError = this.Total.ToString("C", CultureInfo.CurrentCulture);
                                                                    //Send mail and SMS
                                                                    this.SendMail(true);
                                                                    // Mail and SMS are sent only after the receipt
                                                                    // update succeeds. None of the error paths send
                                                                    // them.
                                                                    this.SendSMSWithLink(true);
                                                                    //alert
                                                                    Device.BeginInvokeOnMainThread(() =>
                                                                    {
                                                                        this._dialogService.ShowDialog("Thank you, your payment was successful", "Success", "Continue", eMessage.Success);

                                                                        this.ButtonInforBackHome(null);
                                                                    });
                                                                    return;
                                                                }
                                                            }

                                                            // The error path runs after the last failed try,
                                                            // when i equals RetryToSever.
                                                            if (i == AppSettings.RetryToSever)
                                                            {
                                                                //save transaction data error
                                                                this.SaveTransactionError(transactionE);
                                                                this.ShowTransactionOrderError();
                                                                return;
                                                            }
                                                        }
                                                        // Reached only when RetryToSever is below 1, because
                                                        // then the update loop body never runs. With one or
                                                        // more attempts, the last iteration always returns.
                                                        return;
                                                    }
                                                }
                                                // Handles a charged card whose transaction detail
                                                // could not be saved. When CancelPayment returns
                                                // true, only the connection error is shown;
                                                // otherwise the charge is logged as a transaction
                                                // error.
                                                if (this.CancelPayment())
                                                {
                                                    _dialogService.ShowDialog(constConnection.CheckInternet, "Error", "OK", eMessage.Error);
                                                    return;
                                                }
                                                //save transaction data error
                                                this.SaveTransactionError(transactionE);

                                                this.ShowTransactionOrderError();
                                                return;
                                            }
                                            // ReturnCode "ERROR", "100011" and any other
                                            // non-"00000" code all show the result and text
                                            // response in a Close dialog on the main thread.
                                            if (transactionE.ReturnCode.ToUpper() == "ERROR")
                                            {
                                                Device.BeginInvokeOnMainThread(async () =>
                                                {
                                                    await this._dialogService.ShowDialog(
                                                    transactionE.Result + " - " + transactionE.TextResponse, "Error", "Close", eMessage.Error);
                                                });
                                                return;
                                            }
                                            if (transactionE.ReturnCode.ToUpper() == "100011")
                                            {
                                                Device.BeginInvokeOnMainThread(async () =>
                                                {
                                                    await this._dialogService.ShowDialog(
                                                    transactionE.Result + " - " + transactionE.TextResponse, "Error", "Close", eMessage.Error);
                                                });
                                                return;
                                            }
                                            Device.BeginInvokeOnMainThread(async () =>
                                            {
                                                await this._dialogService.ShowDialog(
                                                    transactionE.Result + " - " + transactionE.TextResponse, "Error", "Close", eMessage.Error);
                                            });
                                            return;
                                        }
                                        // A payload that deserializes to no transaction detail
                                        // shows the connection error.
                                        _dialogService.ShowDialog(constConnection.CheckInternet, "Error", "OK", eMessage.Error);
                                    }
                                    catch (Exception ex)
                                    {   
                                        BraroLioQOderLogger.Error("Subscribe - AuthorizePayment - on PaymentDeliveryViewModel", ex);
                                        this.IsBusy = false;
                                        // Only a charged card is reported as paid; before the
                                        // charge the connection error is shown.
                                        if (this._paySuccess)
                                        {
                                            // The charge already went through, so the exception is
                                            // recorded against transactionDetailCurrent rather
                                            // than shown as a plain connection error.
                                            this.SaveTransactionError(transactionDetailCurrent);
                                            this.ShowTransactionOrderError();
                                            return;
                                        }
                                        _dialogService.ShowDialog(constConnection.CheckInternet, "Error", "OK", eMessage.Error);
                                    }
                                }
                            }
                            finally
                            {
                                // The finally block removes the subscription after every message,
                                // including null payloads and exceptions, so each checkout handles
                                // exactly one authorization message.
                                MessagingCenter.Unsubscribe<Object>(this, "AuthorizePayment");
                            }
                        });

                        // Posted once the handler is registered. This clears the busy state while
                        // the wallet sheet is open, since the handler runs only after the user
                        // finishes on the sheet.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            this.IsBusy = false;
                        });
                    }
                    catch (Exception)
                    {
                        // Any exception in the background checks before the handler exists ends
                        // here with the connection error and IsBusy cleared.
                        this.IsBusy = false;
                        _dialogService.ShowDialog(constConnection.CheckInternet, "ERROR", "OK", eMessage.Error);
                    }

                });

            }
            catch (Exception ex)
            {
                // Catches only failures raised before Task.Run; these are logged under the
                // SavePayment_Ordering label.
                this.IsBusy = false;
                BraroLioQOderLogger.Error("SavePayment_Ordering on PaymentDeliveryViewModel", ex);
                _dialogService.ShowDialog(constConnection.CheckInternet, "Error", "OK", eMessage.Error);
            }
        }

        /// <summary>
        /// Builds the single "Params" table for the wallet request from a ParamApplePay object. The
        /// table carries the store credentials, descriptor, store name and amounts.
        /// </summary>
        private void InitDatasetForApplePay(DataSet dataSet)
        {
            //prepare data
            var param = new ParamApplePay();
            {
                param.LoginID = AppSettings.kClientName;
                param.TransactionKey = AppSettings.kClientTransationKey;
                param.Descriptor = AppSettings.kDescriptor;
                // The charged amount includes the tip, which is also sent separately. For example,
                // a balance of 20.00 with a 3.00 tip charges 23.00 and reports TipAmount 3.00.
                param.Amount = this.BlanceDueByCredit + this.TipAmount;
                param.TipAmount = this.TipAmount;
                // InvNum is stamped fresh on every call with the same 13-digit pattern as RefNo,
                // but it is not copied from RefNo.
                param.InvNum = DateTime.Now.ToString("MMddHHmmssfff");
                param.MerchantName = AppSettings.StoreCurrent.Name;
            }
            DataTable saleReceiptDataTable = new DataTable();
            saleReceiptDataTable = ConvertObjectVsDataTable.ObjectToDataTable<ParamApplePay>(param);
            saleReceiptDataTable.TableName = "Params";
            dataSet.Tables.Add(saleReceiptDataTable);
        }

        /// <summary>
        /// Hands the table to the platform IRequestPaymentService and returns its result directly.
        /// SavePayment_ApplePayAsync discards this value and reads the outcome from its
        /// "AuthorizePayment" subscription.
        /// </summary>
        private async Task<Boolean> ProcessApplePay(DataSet dataSet)
        {
            return DependencyService.Get<IRequestPaymentService>().AuthorizePayment(dataSet);
        }

        private void PayWithGooglePay(object obj)
        {
        }

        /// <summary>
        /// Serializes the whole DataSet with Json.NET and sends it as
        /// Merchant/AddTransactionDetail. An exception is logged and returns an empty string, which
        /// callers treat the same as an error response.
        /// </summary>
        private async Task<string> Task_Save_TransactionDetail(DataSet dataSet)
        {
            try
            {
                var dsParams = JsonConvert.SerializeObject(dataSet);
                // These target and parameter fields belong to the instance, so each Merchant call
                // overwrites the previous call's values before sending.
                sTargetFacade = "Merchant";
                sTargetAction = "AddTransactionDetail";
                dsParamsNew = dsParams;

                return await DependencyService.Get<IRequestPaymentService>().ProcessRequestForQOrder(sTargetFacade, sTargetAction, dsParamsNew);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("Task_Save_TransactionDetail", ex);
                // Callers test for empty or eConnection.ERROR, so this empty result makes the
                // retry loop in the payment handler try again.
                return string.Empty;
            }
        }

        /// <summary>
        /// Same request shape as Task_Save_TransactionDetail but sent to the VOIDTransactionDetail
        /// action. Exceptions likewise return an empty string.
        /// </summary>
        private async Task<string> Task_VOID_TransactionDetail(DataSet dataSet)
        {
            try
            {
                var dsParams = JsonConvert.SerializeObject(dataSet);
                sTargetFacade = "Merchant";
                sTargetAction = "VOIDTransactionDetail";
                dsParamsNew = dsParams;

                return await DependencyService.Get<IRequestPaymentService>().ProcessRequestForQOrder(sTargetFacade, sTargetAction, dsParamsNew);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("Task_Save_TransactionDetail", ex);
                return string.Empty;
            }
        }

        #endregion
    }
}
