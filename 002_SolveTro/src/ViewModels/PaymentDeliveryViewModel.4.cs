/*
 * Takes payment for a delivery order and turns it into a finished receipt, and builds the data set
 * used to print a receipt. SavePayment_OrderOnlineAsync runs its quick checks on the caller's
 * thread: repeat taps, a pending menu refresh, the menu schedule and the delivery time. It then
 * starts a background task that checks the payment service, the login token, the delivery region,
 * the minimum amount, optional store acceptance and inventory. Only then does it charge the card,
 * save the transaction, submit the receipt, finish the payment and send email and SMS. Fields
 * written along the way carry the charge result and receipt identity to later steps, the catch
 * block and InitForPrint_Receipt.
 */
using SolveTro.Model;
using SolveTro.Model.Class;
using SolveTro.Model.Class.Payment;
using SolveTro.Model.RootObject;
using SolveTro.Model.RootObject.Payment;
using SolveTro.ObjectStatic;
using SolveTro.Services.Data;
using SolveTro.Utility;
using SolveTro.Utility.Common;
using SolveTro.Utility.Const;
using SolveTro.Utility.Enum;
using SolveTro.Utility.Logs;
using SolveTro.ViewModels.Base;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using Xamarin.Forms;

namespace SolveTro.ViewModels
{
    using SolveTro.Models;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;

    public partial class PaymentDeliveryViewModel : ViewModelBase
    {
        /// <summary>
        /// Set to true only after a receipt submit returns a usable receipt number and the ID and
        /// number have been copied onto the current receipt.
        /// </summary>
        bool IsCreateReceiptOnPayment = false;
        /// <summary>
        /// Becomes true as soon as the gateway reports a successful charge. The background catch
        /// block uses it to choose between storing the paid transaction as an error and showing a
        /// plain connection error.
        /// </summary>
        bool _paySuccess = false;
        /// <summary>
        /// This file only reads this transaction and updates its Number after the merchant save.
        /// InitForPrint_Receipt copies it into the printer table, and the catch block stores it as
        /// an error.
        /// </summary>
        TransactionDetailEntity transactionDetailCurrent;
        /// <summary>
        /// Receipt ID and number from the first ID row of a successful receipt submit. They are
        /// mirrored onto rootCurrent.saleReceipts.
        /// </summary>
        string SaleReceiptID;
        string SaleReceiptNumber;
        /// <summary>
        /// Reference number the gateway returned for the successful charge. It is stored under this
        /// name for both gateway providers.
        /// </summary>
        string RefNumUSAePay;
        /// <summary>
        /// Filled with "Successfully" and the currency-formatted Total once the payment update
        /// succeeds.
        /// </summary>
        public string TitleInforError { get; set; }
        public string DescriptionInforError { get; set; }
        /// <summary>
        /// Progress text shown while the order waits for the store to accept it, then switched to a
        /// shorter wait message after acceptance.
        /// </summary>
        public string MessageInforAwaiting { get; set; }
        /// <summary>
        /// Delivery time validated against server time. It is moved forward when the chosen
        /// same-day time has already passed.
        /// </summary>
        public DateTime ReceivedDate { get; set; }
        /// <summary>
        /// Compared against "Closed" after RefreshPickupTime to decide whether an adjusted delivery
        /// time is reported to the user.
        /// </summary>
        public string ReceivedDateString { get; set; }
        /// <summary>
        /// Returns to its caller as soon as the background task is started, before the card is
        /// charged, because that task is not awaited. Pre-checks that fail show a dialog and stop.
        /// Checks inside the task block on each async helper with .Result.
        /// </summary>
        async Task SavePayment_OrderOnlineAsync()
        {
            #region QOrderStaff
            try
            {
                // A second tap while the payment flow is already open is ignored. Failure paths
                // that navigate Back clear AppSettings._IsOpened_DoubleClick so the user can try
                // again.
                if (AppSettings.CheckIsOpened_DoubleClick())
                {
                    return;
                }

                // IsBusy also blocks re-entry. Each exit below clears it, either directly or
                // through a main-thread callback.
                if (IsBusy)
                {
                    return;
                }
                IsBusy = true;

                // For the account that matches AppSettings.UserHardCodeForAppleReview, the order
                // is still validated but no card is charged. A success dialog is shown and the app
                // returns home with _paySuccess set.
                if (AppSettings.UserInfo?.Email.ToLower() == AppSettings.UserHardCodeForAppleReview)
                {
                    if (!IsValidPayment())
                    {
                        IsBusy = false;
                        return;
                    }

                    // Xử lý không tính tiền, xử lý tạm thời ở đây
                    IsBusy = false;
                    await _dialogService.ShowDialog("Thank you, your payment was successful", "Success", "Continue", eMessage.Success);
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IsBusy = false;
                        _paySuccess = true;
                        ButtonInforBackHome(null);
                        return;
                    });
                    return;
                }

                AutoSendMesssageService autoSendMesssageService = new AutoSendMesssageService();
                // The auto-send message list is fetched and kept in
                // AppSettings.DataFirstVersionGetMenu. If it calls for a menu refresh, the app
                // opens GetMenuViewModel instead of paying, so the order is never sent with an
                // outdated menu. An empty or ERROR reply skips this check.
                AppSettings.DataFirstVersionGetMenu = autoSendMesssageService.findAutoSendMesssageAll();
                if (!String.IsNullOrEmpty(AppSettings.DataFirstVersionGetMenu) && AppSettings.DataFirstVersionGetMenu != eConnection.ERROR.ToString())
                {
                    var rootAutoSendMesssage = JsonConvert.DeserializeObject<RootResultAutoSendMesssage>(AppSettings.DataFirstVersionGetMenu);
                    if (rootAutoSendMesssage != null && rootAutoSendMesssage.AutoSendMesssage != null && rootAutoSendMesssage.AutoSendMesssage.Count > 0)
                    {
                        if (Utility_Common.CheckIsAutoGetMenu(rootAutoSendMesssage.AutoSendMesssage))
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                IsBusy = false;
                                AppSettings.AutoGetMenuAndClearItem = false;
                                _navigationService.PushAsync<GetMenuViewModel>(eTable.None.ToString());
                                return;
                            });
                            return;
                        }
                    }
                }

                #region QOrderStaff check SendOrderWithMenu

                // A non-empty message means some item cannot be ordered for delivery under the
                // menu schedule. The user is warned and sent back to the previous page.
                var messageCheckValidOrder = Utility_Common.CheckSendOrderWithMenuCheduler(rootCurrent.ListItemViewModel.ToList(), eOrderType.Delivery);
                if (!String.IsNullOrEmpty(messageCheckValidOrder))
                {
                    await _dialogService.ShowDialog(messageCheckValidOrder, "Warning", "OK", eMessage.Warning);
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IsBusy = false;
                        AppSettings._IsOpened_DoubleClick = false;
                        Back(null);
                        return;
                    });
                    return;
                }

                #endregion

                var strError = string.Empty;
                // Server time is refreshed first so the same-day comparison below uses current
                // server time, not the device clock.
                Utility_Common.InitDateTimeFromServer();

                // Only a delivery set for today, by server date, is checked against the earliest
                // allowed time. Deliveries on later days skip straight to CheckTimeServerDelivery.
                if (rootCurrent.saleReceiptsPhones.DeliveryDateTime.GetValueOrDefault().Date == Utility_Common.DateTimeServer.Date)
                {
                    // The earliest allowed time is server time plus
                    // AppSettings.TimeForDeliveryFromCurrentTime minutes. It is formatted and
                    // parsed back with the time-picker format so it is compared as the picker
                    // would show it. The device TimeOfDay read first is replaced by this value.
                    var dtServerAddTime = Utility_Common.DateTimeServer.AddMinutes(AppSettings.TimeForDeliveryFromCurrentTime);
                    var currentTime = DateTime.Now.TimeOfDay;
                    dtServerAddTime = DateTime.ParseExact(dtServerAddTime.ToString(constFormat.GetFormatTimePicker()), constFormat.GetFormatTimePicker(), CultureInfo.InvariantCulture);
                    currentTime = dtServerAddTime.TimeOfDay;

                    if (rootCurrent.saleReceiptsPhones.DeliveryDateTime.GetValueOrDefault().TimeOfDay < currentTime)
                    {
                        // A passed time is rounded up to the next multiple of five minutes. For
                        // 10:37, indexMinute is 7 and yMinute is 2, giving 10:00 + 35 + 5 = 10:40.
                        // A time of 10:35 stays at 10:35. A time of 10:57 becomes 11:00, because
                        // AddMinutes rolls over the hour.
                        int indexMinute = dtServerAddTime.Minute / 5;
                        int yMinute = dtServerAddTime.Minute % 5;
                        rootCurrent.saleReceiptsPhones.DeliveryDateTime = new DateTime(dtServerAddTime.Year, dtServerAddTime.Month, dtServerAddTime.Day, dtServerAddTime.Hour, 0, 0).AddMinutes(indexMinute * 5 + (yMinute > 0 ? 5 : 0));
                        rootCurrent.saleReceipts.DeliveryDateTime = rootCurrent.saleReceiptsPhones.DeliveryDateTime;
                        ReceivedDate = rootCurrent.saleReceipts.DeliveryDateTime.GetValueOrDefault();
                        // RefreshPickupTime updates the displayed time from ReceivedDate. The user
                        // must confirm and pay again only when the result is not "Closed". When it
                        // is "Closed", the flow goes on to the server-time check, which gives the
                        // final verdict.
                        RefreshPickupTime();
                        if (ReceivedDateString != "Closed")
                        {
                            IsBusy = false;
                            strError = "Your Delivery time has been changed to " +
                                                ReceivedDate.ToString(constFormat.GetFormatTimePicker()) +
                                                ".\nPlease review and pay again.";
                            await _dialogService.ShowDialog(strError, "Information", "OK", eMessage.Information);
                            return;
                        }
                    }
                }

                // Any non-empty message from the server-time check stops the payment before
                // validation and the network steps.
                strError = Utility_CheckTime.CheckTimeServerDelivery(ReceivedDate);
                if (!string.IsNullOrEmpty(strError))
                {
                    IsBusy = false;
                    await _dialogService.ShowDialog(strError, "Information", "OK", eMessage.Information);
                    return;
                }

                // IsValidPayment runs after the time checks. A false result only clears IsBusy, so
                // any message is left to IsValidPayment itself.
                if (!IsValidPayment())
                {
                    IsBusy = false;
                    return;
                }


                // Everything from here runs on a thread-pool thread. Its failures are reported by
                // the inner catch, not the outer one.
                Task.Run(() =>
                {
                    try
                    {
                        // The payment service address is probed with the given timeouts. If it is
                        // unreachable, nothing is sent and a connection error is shown.
                        if (!AppSettings.ServiceExists(string.Format(AppSettings.UrlPaymentService, AppSettings.QOrderPaymentServiceAddress), 4000, 2000, 2000))
                        {
                            IsBusy = false;
                            _dialogService.ShowDialog(constConnection.CheckInternet, "ERROR", "OK", eMessage.Error);
                            return;
                        }

                        // A missing token triggers one AutoLogin. If the token is still empty
                        // after that, the payment stops with a connection error.
                        if (string.IsNullOrEmpty(AppSettings.OAuth_Token))
                        {
                            AppSettings.AutoLogin();
                        }

                        if (string.IsNullOrEmpty(AppSettings.OAuth_Token))
                        {
                            IsBusy = false;
                            _dialogService.ShowDialog(constConnection.CheckInternet, "ERROR", "OK", eMessage.Error);
                            return;
                        }

                        var ds = new DataSet();
                        // An empty DeliveryRegionValue means there is no region limit. Type 0
                        // treats the value as a distance and runs CheckDistance only when it
                        // parses above zero. Type 1 treats it as a comma-separated zip list. Any
                        // other type is not checked.
                        if (!String.IsNullOrEmpty(AppSettings.DeliveryRegionValue))
                        {
                            if (AppSettings.DeliveryRegionType == 0)//diatance
                            {
                                if (UtilityParseObject.ParseDouble(AppSettings.DeliveryRegionValue) > 0)
                                {
                                    strError = CheckDistance().Result;
                                    if (!string.IsNullOrEmpty(strError))
                                    {
                                        _dialogService.ShowDialog(strError, "Information", "OK", eMessage.Information);
                                        IsBusy = false;
                                        return;
                                    }
                                }
                            }
                            else if (AppSettings.DeliveryRegionType == 1)//zipcode
                            {
                                // Empty entries are dropped and both sides are trimmed. With
                                // "90001, 90002," the list is "90001" and " 90002", so a ZipCode
                                // of "90002 " matches, while "90003" is refused with the allowed
                                // codes listed.
                                var listZipcode = AppSettings.DeliveryRegionValue.Split(',').Where(o => !string.IsNullOrEmpty(o)).ToList();
                                if (listZipcode != null)
                                {
                                    if (!listZipcode.Any(o => ZipCode.Trim().Equals(o.Trim())))
                                    {
                                        strError = "Unable to deliver to zipcode " + ZipCode.Trim() + ". Only delivery to: " + string.Join(", ", listZipcode.Select(o => o.Trim()));
                                        _dialogService.ShowDialog(strError, "Information", "OK", eMessage.Information);
                                        IsBusy = false;
                                        return;
                                    }
                                }
                            }
                        }

                        // An order whose TotalFinalAmount is below
                        // AppSettings.DeliveryMinimumOrderAmount is refused. The message shows
                        // both amounts in the current culture's currency format.
                        if (AppSettings.DeliveryMinimumOrderAmount > TotalFinalAmount)
                        {
                            strError = "Minimum amount " + AppSettings.DeliveryMinimumOrderAmount.ToString("C", CultureInfo.CurrentCulture);
                            strError = "Unable to delivery. Total amount " + TotalFinalAmount.ToString("C", CultureInfo.CurrentCulture) + " doesn’t meet minimum requirement for delivery  (Minimum " + AppSettings.DeliveryMinimumOrderAmount.ToString("C", CultureInfo.CurrentCulture) + " or more)";

                            _dialogService.ShowDialog(strError, "Information", "OK", eMessage.Information);
                            IsBusy = false;
                            return;
                        }



                        // When TimeAwaitAccept is positive, the order is saved first, as a new
                        // record if the phone receipt has no ID. The server then waits for the
                        // store to accept it, with TimeAwaitAccept sent as MiliSecond. The reply
                        // is parsed as a bool, so any reply other than "true" counts as a
                        // rejection and stops before charging.
                        if (AppSettings.TimeAwaitAccept > 0)
                        {
                            MessageInforAwaiting = "Send order to the store, \n please wait...";
                            ds = new DataSet();
                            InitDatasetForSaveOrUpdateForQConnect(ds);
                            var resultSaveOrUpdate = ResultSaveOrUpdateForQConnect(ds, string.IsNullOrEmpty(rootCurrent.saleReceiptsPhones.ID)).Result;
                            if (string.IsNullOrEmpty(resultSaveOrUpdate) || resultSaveOrUpdate == eConnection.ERROR.ToString())
                            {
                                IsBusy = false;
                                _dialogService.ShowDialog(constConnection.CheckInternet, "Error", "OK", eMessage.Error);
                                return;
                            }

                            var listSaleReceiptsPhones = JsonConvert.DeserializeObject<List<SaleReceiptsPhone>>(resultSaveOrUpdate);
                            if (listSaleReceiptsPhones == null || listSaleReceiptsPhones.Count == 0)
                            {
                                IsBusy = false;
                                _dialogService.ShowDialog(constConnection.CheckInternet, "Error", "OK", eMessage.Error);
                                return;
                            }
                            // The saved record's ID is kept on the phone receipt, so the
                            // acceptance request and any later save refer to the same record.
                            rootCurrent.saleReceiptsPhones.ID = listSaleReceiptsPhones[0].ID;

                            var dicParam = new { SaleReceiptsPhonesID = rootCurrent.saleReceiptsPhones.ID, MiliSecond = AppSettings.TimeAwaitAccept };

                            var result = ResultAwaitAcceptFromServer(JsonConvert.SerializeObject(dicParam)).Result;
                            var IsAwaitAccept = false;
                            Boolean.TryParse(result, out IsAwaitAccept);
                            if (IsAwaitAccept)
                            {
                                MessageInforAwaiting = "Please wait...";
                            }
                            else
                            {
                                IsBusy = false;
                                _dialogService.ShowDialog("Order Rejected", "Warning", "OK", eMessage.Warning);
                                return;
                            }
                        }

                        // The inventory check runs only when some item needs it. An empty or ERROR
                        // reply from the service sends the user back. Otherwise
                        // Utility_Common.CheckInventoryItems compares the reply with
                        // saleReceiptDetails and returns a message and its dialog type.
                        if (Utility_Common.CheckItemsToCheckInventory(rootCurrent.ListItemViewModel))
                        {
                            ds = new DataSet();
                            InitDatasetForCheckInventory(ds);

                            strError = InventoryService.CheckInventoryItems(ds);
                            if (string.IsNullOrEmpty(strError) || strError == eConnection.ERROR.ToString())
                            {
                                _dialogService.ShowDialog(constConnection.CheckInternet, "Error", "OK", eMessage.Error);
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    IsBusy = false;
                                    AppSettings._IsOpened_DoubleClick = false;
                                    Back(null);
                                    return;
                                });
                                return;
                            }

                            eMessage eMessageInventory = eMessage.Error;
                            strError = Utility_Common.CheckInventoryItems(rootCurrent.saleReceiptDetails, strError, out eMessageInventory);
                            if (!string.IsNullOrEmpty(strError))
                            {
                                // A connection message is shown as a dialog. Any other inventory
                                // message is broadcast on "SendErrorInventory" for a subscriber to
                                // show. Both cases return to the previous page.
                                if (strError == constConnection.CheckInternet)
                                {
                                    _dialogService.ShowDialog(strError, "Error", "OK", eMessageInventory);
                                }
                                else
                                {
                                    MessagingCenter.Send(strError, "SendErrorInventory");
                                }

                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    IsBusy = false;
                                    AppSettings._IsOpened_DoubleClick = false;
                                    Back(null);
                                    return;
                                });
                                return;
                            }
                        }

                        // RefNo is built only when empty, from local time as month, day, hour,
                        // minute, second and millisecond, which gives 13 digits. An existing RefNo
                        // is reused.
                        if (String.IsNullOrEmpty(RefNo))
                        {
                            RefNo = DateTime.Now.ToString("MMddHHmmssfff");
                        }
                        ds = new DataSet();
                        InitDatasetToExecutePayment(ds);
                        // Provider 0 selects the "USAePay" plugin. Any other value selects
                        // "Authorize".
                        string codePlugin = AppSettings._paymentGateway_Provider == 0 ? "USAePay" : "Authorize";
                        strError = Task_PayByCreditCard(ds, codePlugin).Result;
                        // A reply without a TransactionDetail row falls through to the
                        // connection-error dialog near the end. Only the first row is used.
                        RootResultPaymentCreditCard rootResultPaymentCreditCard = JsonConvert.DeserializeObject<RootResultPaymentCreditCard>(strError);
                        if (rootResultPaymentCreditCard != null && rootResultPaymentCreditCard.TransactionDetail != null && rootResultPaymentCreditCard.TransactionDetail.Count > 0)
                        {
                            TransactionDetail transactionDetail = rootResultPaymentCreditCard.TransactionDetail[0];
                            // The code treats ReturnCode "00000" as a successful charge. From this
                            // point _paySuccess is true, so any exception stores the transaction
                            // as an error instead of losing it.
                            if (transactionDetail.ReturnCode == "00000")//credit success
                            {
                                _paySuccess = true;
                                RefNumUSAePay = transactionDetail.RefNo;
                                UpdateInfoUser();
                                // The charged transaction is saved up to RetryToSever times. The
                                // loop stops at the first reply that is neither empty nor ERROR,
                                // and strError keeps the last reply.
                                for (int i = 0; i < AppSettings.RetryToSever; i++)
                                {
                                    ds = new DataSet();
                                    InitDataset_USAePay_ForMerchant_TransactionDetail(ds, transactionDetail, false);
                                    strError = Task_Save_TransactionDetail(ds).Result;
                                    if (!string.IsNullOrEmpty(strError))
                                    {
                                        if (strError != eConnection.ERROR.ToString())
                                        {
                                            break;
                                        }
                                    }
                                }
                                // If the transaction could not be saved, CancelPayment is tried.
                                // When it returns true only a connection error is shown. When it
                                // returns false the charge is stored as a transaction error and
                                // the order error screen is shown.
                                if (string.IsNullOrEmpty(strError) || strError == eConnection.ERROR.ToString())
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
                                }
                                else
                                {
                                    // The merchant reply supplies the saved transaction row, whose
                                    // ID is used by the ticket updates below. Its Number is copied
                                    // onto transactionDetailCurrent for printing.
                                    RootResultMerchant rootResultPaymentCreditCard_Merchant = JsonConvert.DeserializeObject<RootResultMerchant>(strError);
                                    if (rootResultPaymentCreditCard_Merchant != null && rootResultPaymentCreditCard_Merchant.TransactionDetails != null && rootResultPaymentCreditCard_Merchant.TransactionDetails.Count > 0)
                                    {
                                        transactionDetail = rootResultPaymentCreditCard_Merchant.TransactionDetails[0];
                                        if (transactionDetailCurrent != null)
                                        {
                                            transactionDetailCurrent.Number = transactionDetail.Number;
                                        }
                                        // The receipt is submitted with status CLO until a receipt
                                        // number exists. The second attempt logs in again first. A
                                        // receipt that already has a number skips submission
                                        // entirely.
                                        for (int i = 0; i < AppSettings.RetryToSever; i++)
                                        {
                                            if (!string.IsNullOrEmpty(rootCurrent.saleReceipts.SaleReceiptNumber))
                                            {
                                                break;
                                            }
                                            #region Reset session for Submit Receipt
                                            if (i == 1)
                                            {
                                                AppSettings.AutoLogin();
                                            }

                                            #endregion
                                            rootCurrent.saleReceipts.TransactionStatusID = eTransactionStatus.CLO;
                                            DataSet ds1 = new DataSet();
                                            InitDatasetForSumit(ds1);
                                            strError = ResultSubmit(ds1).Result;
                                            // A submit counts only when the reply is not empty or
                                            // ERROR, has no ERROR_TABLE rows, has an ID row, and
                                            // that row's ReceiptNum is not "-999". Any other reply
                                            // moves on to the next attempt.
                                            RootResultReceipt rootResultReceipt = string.IsNullOrEmpty(strError) || strError == eConnection.ERROR.ToString() ? null : JsonConvert.DeserializeObject<RootResultReceipt>(strError);
                                            if (rootResultReceipt != null)
                                            {
                                                if (rootResultReceipt.ERROR_TABLE == null || rootResultReceipt.ERROR_TABLE.Count <= 0)
                                                {
                                                    if (rootResultReceipt.ID != null && rootResultReceipt.ID.Count > 0)
                                                    {
                                                        if (rootResultReceipt.ID[0].ReceiptNum != "-999")
                                                        {
                                                            SaleReceiptID = rootResultReceipt.ID[0].saleID;
                                                            SaleReceiptNumber = rootResultReceipt.ID[0].ReceiptNum;
                                                            IsCreateReceiptOnPayment = true;
                                                            rootCurrent.saleReceipts.SaleReceiptID = SaleReceiptID;
                                                            rootCurrent.saleReceipts.SaleReceiptNumber = SaleReceiptNumber;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // A missing receipt number after all retries ends the flow
                                        // here, and the paid transaction is stored as an error.
                                        if (string.IsNullOrEmpty(rootCurrent.saleReceipts.SaleReceiptNumber))
                                        {
                                            IsBusy = false;
                                            SaveTransactionError(transactionDetail);
                                            ShowTransactionOrderError();
                                            return;
                                        }

                                        #region Update rereceiptnumber for transactiondetail
                                        // Attaches the new receipt number to the saved transaction
                                        // so the payment can be traced to the receipt. A failed
                                        // reply does not stop the receipt from being finished.
                                        ds = new DataSet();
                                        // InitDataset_UpdateTicketNumber_TransactionDetail gets
                                        // the saved transaction's ID and the new receipt number.
                                        InitDataset_UpdateTicketNumber_TransactionDetail(ds, transactionDetail.ID, rootCurrent.saleReceipts.SaleReceiptNumber);
                                        strError = Task_UpdateTicketNumber_TransactionDetail(ds).Result;
                                        rootResultPaymentCreditCard_Merchant = string.IsNullOrEmpty(strError) || strError == eConnection.ERROR.ToString() ? null : JsonConvert.DeserializeObject<RootResultMerchant>(strError);
                                        #endregion

                                        //QPay
                                        ds = new DataSet();
                                        // The payment data set is built fresh before the loop and
                                        // rebuilt after the re-login on the second attempt, so the
                                        // retry does not reuse the earlier payload.
                                        InitAgainReceipt();
                                        //Payment
                                        for (int i = 0; i < AppSettings.RetryToSever; i++)
                                        {
                                            #region Reset session for Submit Receipt
                                            if (i == 1)
                                            {
                                                AppSettings.AutoLogin();

                                                ds = new DataSet();
                                                InitAgainReceipt();
                                            }

                                            #endregion
                                            // The receipt is finished with status FIN for the
                                            // STOREONLINE module, using the saved transaction.
                                            // Success needs a reply that is not empty or ERROR,
                                            // parses, and has no ERROR_TABLE rows.
                                            InitDatasetForPayment(rootCurrent, ds, eStoreModule.STOREONLINE, eTransactionStatus.FIN, transactionDetail);
                                            strError = ResultPaymentUpdateReceipt(ds).Result;
                                            rootResultReceipt = string.IsNullOrEmpty(strError) || strError == eConnection.ERROR.ToString() ? null : JsonConvert.DeserializeObject<RootResultReceipt>(strError);
                                            if (!string.IsNullOrEmpty(strError))
                                            {
                                                if (strError != eConnection.ERROR.ToString())
                                                {
                                                    if (rootResultReceipt != null)
                                                    {
                                                        if (rootResultReceipt.ERROR_TABLE == null || rootResultReceipt.ERROR_TABLE.Count <= 0)
                                                        {
                                                            if (rootResultReceipt != null)
                                                            {
                                                                if (rootResultReceipt.ERROR_TABLE == null || rootResultReceipt.ERROR_TABLE.Count == 0)
                                                                {
                                                                    if (rootResultReceipt.ID != null && rootResultReceipt.ID.Count > 0)
                                                                    {
                                                                        // SaleReceiptOrder comes from the ID row. A
                                                                        // non-empty ShippingID row overrides it.
                                                                        if (!string.IsNullOrEmpty(rootResultReceipt.ID[0].SaleReceiptOrder))
                                                                        {
                                                                            rootCurrent.saleReceipts.SaleReceiptOrder = rootResultReceipt.ID[0].SaleReceiptOrder;
                                                                        }
                                                                    }

                                                                    if (rootResultReceipt.ShippingID != null && rootResultReceipt.ShippingID.Count > 0)
                                                                    {
                                                                        if (!string.IsNullOrEmpty(rootResultReceipt.ShippingID[0].SaleReceiptOrder))
                                                                        {
                                                                            rootCurrent.saleReceipts.SaleReceiptOrder = rootResultReceipt.ShippingID[0].SaleReceiptOrder;
                                                                        }
                                                                    }
                                                                    #region Update ticketorder for transactiondetail
                                                                    ds = new DataSet();
                                                                    // The saved transaction is tagged with the order
                                                                    // number. Its reply is parsed but does not affect
                                                                    // the outcome.
                                                                    InitDataset_UpdateTicketOrder_TransactionDetail(ds, transactionDetail.ID, rootCurrent.saleReceipts.SaleReceiptOrder);
                                                                    strError = Task_UpdateTicketOrder_TransactionDetail(ds).Result;
                                                                    rootResultPaymentCreditCard_Merchant = string.IsNullOrEmpty(strError) || strError == eConnection.ERROR.ToString() ? null : JsonConvert.DeserializeObject<RootResultMerchant>(strError);
                                                                    #endregion
                                                                    // The success title and formatted Total are set
                                                                    // before the email and SMS are sent with their flags
                                                                    // true. The dialog and the navigation home then run
                                                                    // on the main thread, and the loop ends.
                                                                    TitleInforError = "Successfully";
                                                                    DescriptionInforError = Total.ToString("C", CultureInfo.CurrentCulture);
                                                                    //goi workflow email

                                                                    SendMail(true);

                                                                    //goi sms text
                                                                    SendSMSWithLink(true);
                                                                    Device.BeginInvokeOnMainThread(() =>
                                                                    {
                                                                        _dialogService.ShowDialog("Thank you, your payment was successful", "Success", "Continue", eMessage.Success);
                                                                        ButtonInforBackHome(null);
                                                                        return;
                                                                    });

                                                                    break;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            // Reached only when the current attempt did not
                                            // succeed, because success breaks out first. On the
                                            // last attempt the paid transaction is stored as an
                                            // error.
                                            if (i == AppSettings.RetryToSever - 1)
                                            {
                                                SaveTransactionError(transactionDetail);
                                                ShowTransactionOrderError();
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // When the merchant reply cannot be parsed into a
                                        // transaction row, CancelPayment is tried. The charge is
                                        // stored as an error only if the cancel returns false.
                                        if (CancelPayment())
                                        {
                                            _dialogService.ShowDialog(constConnection.CheckInternet, "Error", "OK", eMessage.Error);
                                        }
                                        else
                                        {
                                            SaveTransactionError(transactionDetail);
                                            ShowTransactionOrderError();
                                        }
                                    }
                                }
                            }
                            else if (transactionDetail.ReturnCode.ToUpper() == "ERROR")
                            {
                                // Declined or failed charges, whether "ERROR", "100011" or any
                                // other code, all show the gateway's Result and TextResponse in
                                // the same error dialog. Nothing is saved for them.
                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    await _dialogService.ShowDialog(string.Format("{0} - {1}", transactionDetail.Result, transactionDetail.TextResponse), "Error", "Close", eMessage.Error);
                                });
                            }
                            else if (transactionDetail.ReturnCode.ToUpper() == "100011")
                            {
                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    await _dialogService.ShowDialog(string.Format("{0} - {1}", transactionDetail.Result, transactionDetail.TextResponse), "Error", "Close", eMessage.Error);
                                });
                            }
                            else
                            {
                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    await _dialogService.ShowDialog(string.Format("{0} - {1}", transactionDetail.Result, transactionDetail.TextResponse), "Error", "Close", eMessage.Error);
                                });
                            }
                        }
                        else
                        {
                            _dialogService.ShowDialog(constConnection.CheckInternet, "Error", "OK", eMessage.Error);
                        }

                        // Clears IsBusy on the main thread for every path that reaches the end of
                        // the task. Paths that returned earlier have cleared it themselves.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            IsBusy = false;
                            return;
                        });
                    }
                    catch (Exception ex)
                    {
                        // An exception after a successful charge stores transactionDetailCurrent
                        // as an error and shows the order error screen. An exception before the
                        // charge shows only a connection error.
                        BraroLioQOderLogger.Error("SavePayment_OrderOnlineAsync on PaymentDeliveryViewModel", ex);
                        IsBusy = false;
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
            }
            catch (Exception ex)
            {
                // Covers only the checks before the background task and the start of that task.
                // Exceptions thrown inside the task are handled by its own catch.
                IsBusy = false;
                BraroLioQOderLogger.Error("SavePayment_Ordering on PaymentDeliveryViewModel", ex);
                _dialogService.ShowDialog(constConnection.CheckInternet, "Error", "OK", eMessage.Error);
            }
            #endregion
        }

        /// <summary>
        /// Builds three tables for the printer: "Stores" from the store JSON in AppSettings.Store,
        /// "TransactionDetail" from transactionDetailCurrent, and "Configuration" from
        /// QOrderDBStatic.ListConfiguration.
        /// </summary>
        DataSet InitForPrint_Receipt()
        {
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            StoreModel storeModel = new StoreModel();
            dt = JsonConvert.DeserializeObject<StoreModel>(AppSettings.Store).ObjectToDataTable();
            dt.TableName = "Stores";
            ds.Tables.Add(dt);

            dt = new DataTable();
            Model.Class.Payment.Printer.TransactionDetailPrinter transactionDetailEntity = new Model.Class.Payment.Printer.TransactionDetailPrinter();
            // The current transaction is copied by CopyInitObject.CopyObject into the printer's
            // transaction type, so only that type's fields become columns of the table.
            CopyInitObject.CopyObject<Model.Class.Payment.Printer.TransactionDetailPrinter>(transactionDetailCurrent, ref transactionDetailEntity);
            dt = transactionDetailEntity.ObjectToDataTable();
            dt.TableName = "TransactionDetail";
            ds.Tables.Add(dt);

            dt = new DataTable();
            // Every loaded configuration entry becomes a row of the "Configuration" table.
            dt = QOrderDBStatic.ListConfiguration.ListObjectToDataTable();
            dt.TableName = "Configuration";
            ds.Tables.Add(dt);

            return ds;
        }
    }
}
