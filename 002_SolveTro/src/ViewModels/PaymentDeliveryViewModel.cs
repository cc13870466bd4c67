/*
 * Drives the delivery payment screen: it loads receipt totals and saved customer details from a
 * RootPayment, holds card and address input, and turns them into DataSets of named tables for the
 * server. InitializeAsync has to run first, because the dataset builders read rootCurrent and the
 * totals it computes. InitDatasetToExecutePayment builds the gateway parameters,
 * InitDatasetForSumit and InitDatasetForPayment build receipt tables, and the latter also computes
 * fee splits and records the payment line on rootCurrent. ResultSubmit and
 * ResultPaymentUpdateReceipt serialize a finished DataSet to JSON and send it as a newReceipt or
 * updateReceipt request.
 */
using SolveTro.Contracts.Base;
using SolveTro.Contracts.General;
using SolveTro.Model;
using SolveTro.Model.Class;
using SolveTro.Model.Class.Payment;
using SolveTro.Model.Class.Payment.PaymentMethods;
using SolveTro.Model.RootObject;
using SolveTro.Models;
using SolveTro.Services.Data;
using SolveTro.Utility;
using SolveTro.Utility.Enum;
using SolveTro.Utility.Logs;
using SolveTro.Views;
using SolveTro.ViewModels.Base;
using Newtonsoft.Json;
using Plugin.LatestVersion;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SolveTro.ViewModels
{
    public partial class PaymentDeliveryViewModel : ViewModelBase
    {
        #region // Fields
        /// <summary>
        /// Payment context handed to InitializeAsync; its receipt supplies the totals and is later
        /// changed in place and serialized by the dataset builders.
        /// </summary>
        private RootPayment rootCurrent;
        /// <summary>
        /// Facade, action and JSON payload of the latest request; both request methods overwrite
        /// these shared fields before each call.
        /// </summary>
        private string sTargetFacade ;
        private string sTargetAction ;
        private string dsParamsNew;
        /// <summary>
        /// Reference number copied into every gateway parameter row built by
        /// InitDatasetToExecutePayment.
        /// </summary>
        private string RefNo ;
        private string IDTransactionDetail = string.Empty;
        private string SaleReceiptPaymentID = string.Empty;
        private RootResultReceipt rootResultReceipt;
        private RootFindReceipt resultReceiptCurrent;
        private ReceiptService receiptService = new ReceiptService();
        private bool _IsGetForPrint = false;
        public bool ReloadDataSourcePickupTime = false;
        #endregion

        #region // Properties

        #region "TotalAmount"
        public decimal TotalFinalAmount { get; set; }
        #endregion "TotalAmount"

        #region "Total"
        public decimal Total { get; set; }
        #endregion "Total"

        #region "TotalCashDiscount"
        public decimal TotalCashDiscount { get; set; }
        #endregion "TotalCashDiscount"

        #region "BlanceDueByCredit"
        /// <summary>
        /// Amount still owed when paying by card: TotalFinalAmount minus PAID, so it includes the
        /// SVC fee.
        /// </summary>
        public decimal BlanceDueByCredit { get; set; }
        #endregion "BlanceDueByCredit"

        #region "BlanceDueByCash"
        /// <summary>
        /// Amount still owed when paying by cash: Total minus PAID, so it leaves out the SVC fee.
        /// </summary>
        public decimal BlanceDueByCash { get; set; }
        #endregion "BlanceDueByCash"

        #region "PAID"
        public decimal PAID { get; set; }
        #endregion

        #region "SaleReceiptPaymentDetails"
        public List<SaleReceiptPaymentDetail> SaleReceiptPaymentDetails { get; set; }
        #endregion

        #region "TipAmount"
        public decimal TipAmount { get; set; }
        #endregion

        #region "TableName"
        public string TableName { get; set; }
        #endregion

        public string CardName { get; set; }
        public string Phone { get; set; }
        public string ZipCode { get; set; }
        public string CardNumber { get; set; }
        public string ExpDate { get; set; }
        public string CVV { get; set; }
        public string Email { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public ObservableCollection<object> StartDate { get; set; }

        public decimal TotalSubTotal { get; set; }
        public decimal TotalTax { get; set; }
        public decimal TotalDiscount { get; set; }
        public decimal TotalParty { get; set; }
        public decimal TotalServiceFee { get; set; }
        public decimal TotalArea { get; set; }
        public decimal TotalAutoGratuity { get; set; }
        public decimal TotalSVCFee { get; set; }

        public bool HasErrorCardName { get; set; }
        public bool HasErrorCardNumber { get; set; }
        public bool HasErrorCVV { get; set; }
        public string StrErrorCVV { get; set; }
        public bool HasErrorExpDate { get; set; }
        public bool HasErrorPhone { get; set; }
        public bool HasErrorStreet { get; set; }
        public bool HasErrorState { get; set; }
        public bool HasErrorCity { get; set; }
        public bool HasErrorZipCode { get; set; }

        /// <summary>
        /// Each read of a command property builds a new Command around the same handler.
        /// </summary>
        public ICommand BackCommand => new Command(Back);
        public ICommand PaymentCommand => new Command(Payment);
        public ICommand PayWithApplePayCommand => new Command(PayWithApplePay);
        public ICommand PayWithGooglePayCommand => new Command(PayWithGooglePay);
        #endregion

        public PaymentDeliveryViewModel(INavigationService navigationService, IDialogService dialogService) : base(navigationService, dialogService)
        {
        }

        public override Task InitializeAsync(object data)
        {
            // An argument that is not a RootPayment leaves every total and contact field at its
            // default and goes straight to the base call.
            rootCurrent = data as RootPayment;
            if (rootCurrent != null)
            {
                var receipt = rootCurrent.saleReceipts;
                TipAmount = rootCurrent.TipAmount;
                Total = receipt.TotalAmount;
                TotalTax = receipt.TaxAmount;
                TotalDiscount = receipt.TotalDiscountAmount;
                // Backs the subtotal out of the receipt total, e.g. TotalAmount 110, tax 8,
                // SalesOrderFee 2 and discount 5 give 110 - 8 - 2 + 5 = 105.
                TotalSubTotal = receipt.TotalAmount - receipt.TaxAmount - receipt.SalesOrderFee + receipt.TotalDiscountAmount;
                TotalAutoGratuity = receipt.AutoGratuityAmount.GetValueOrDefault();
                TotalSVCFee = receipt.SVCFeeAmount;
                TotalCashDiscount = receipt.CashDiscountAmount;
                PAID = receipt.PaidAmount;
                // With Total 100, SVC fee 3 and PAID 20, TotalFinalAmount is 103, the card balance
                // 83 and the cash balance 80.
                TotalFinalAmount = Total + TotalSVCFee;
                BlanceDueByCredit = TotalFinalAmount - PAID;
                BlanceDueByCash = Total - PAID;
                // Contact fields start from the saved user profile and stay null when no profile
                // is loaded.
                Email = AppSettings.UserInfo?.Email;
                Phone = AppSettings.UserInfo?.PhoneNumber;
                Street = AppSettings.UserInfo?.Address;
                City = AppSettings.UserInfo?.City;
                State = AppSettings.UserInfo?.State;
                ZipCode = AppSettings.UserInfo?.ZipCode;
                // Resets the shared payment method to credit card on every load;
                // InitDatasetToExecutePayment switches on this value when the provider is not
                // USAePay.
                AppSettings.paymentMethod = PaymentMethod.CREDIT_CARD;
                SetPickupTimeDefault();
            }
            return base.InitializeAsync(data);
        }

        private void Back(object obj)
        {
            _navigationService.NavigateBackAsync();
        }

        /// <summary>
        /// Command click Close
        /// </summary>
        private void ButtonInforBackHome(object obj)
        {
            try
            {
                // Notifies PaymentOrdering listeners and drops this view model's AutoGetMenu
                // subscription before popping the page; if any step throws, navigation falls back
                // to the root page.
                MessagingCenter.Send<object>(this._paySuccess, "PaymentOrdering");
                MessagingCenter.Unsubscribe<AutoSendMesssage>(this, "AutoGetMenu");
                _navigationService.PopAsync();
            }
            catch (Exception)
            {
                _navigationService.PopToRootAsync();
            }
        }

        #region "Method"
        /// <summary>
        /// Adds a single "Params" table holding the gateway request for the current balance, or no
        /// table at all when the chosen method has no parameters here.
        /// </summary>
        private void InitDatasetToExecutePayment(DataSet dataSet)
        {
            DataTable dataTable;
            // USAePay takes precedence over the selected method: with it a card request is built
            // whatever AppSettings.paymentMethod holds, with AmountPurchase = BlanceDueByCredit +
            // TipAmount, e.g. 83 + 10 = 93.
            if (AppSettings._paymentGateway_Provider == (int)eGateWay_Provider.USAePay)
            {
                // InvNum is the local time formatted as month, day, hour, minute, second and
                // milliseconds, so two calls within the same millisecond get the same number.
                var paramCreditCard = new ParamCreditCard
                {
                    AmountPurchase = BlanceDueByCredit + TipAmount,
                    InvNum = DateTime.Now.ToString("MMddHHmmssfff"),
                    ServerAddress = AppSettings.USAePayServerAddress,
                    MerchantID = AppSettings.USAePayMerchantID,
                    PinCode = AppSettings.USAePayPinCode,
                    TenderType = "USAePay",
                    TransType = "SALE",
                    RefNo = RefNo,
                    TipAmount = TipAmount,
                    CardNumber = CardNumber,
                    Cvv2 = CVV,
                    AvsZip = ZipCode,
                    CardExp = ExpDate
                };
                dataTable = new DataTable();

                dataTable = paramCreditCard.ObjectToDataTable();
                dataTable.TableName = "Params";
                dataSet.Tables.Add(dataTable);
            }
            else
            {
                // For other providers the row depends on the method; Google Pay and unlisted
                // methods add nothing, so the DataSet then has no Params table.
                switch (AppSettings.paymentMethod)
                {
                    case PaymentMethod.CREDIT_CARD:
                        {
                            // Both the LoginID/TransactionKey and MerchantID/PinCode pairs come
                            // from the same two settings, and the total goes in Amount rather than
                            // AmountPurchase.
                            var paramCreditCard = new ParamCreditCard
                            {
                                LoginID = AppSettings.kClientName,
                                TransactionKey = AppSettings.kClientTransationKey,
                                Amount = BlanceDueByCredit + TipAmount,
                                InvNum = DateTime.Now.ToString("MMddHHmmssfff"),
                                ServerAddress = AppSettings.kAuthorisedAPI,
                                MerchantID = AppSettings.kClientName,
                                PinCode = AppSettings.kClientTransationKey,
                                TenderType = "Authorize",
                                TransType = "SALE",
                                RefNo = RefNo,
                                TipAmount = TipAmount,
                                CardNumber = CardNumber,
                                Cvv2 = CVV,
                                AvsZip = ZipCode,
                                CardExp = ExpDate
                            };
                            dataTable = new DataTable();

                            dataTable = paramCreditCard.ObjectToDataTable();
                            dataTable.TableName = "Params";
                            dataSet.Tables.Add(dataTable);
                            break;
                        }
                    case PaymentMethod.GOOGLE_PAY:
                        break;
                    case PaymentMethod.APPLE_PAY:
                        {
                            // The Apple Pay row carries credentials, descriptor, amount, tip and
                            // reference only, with no card fields.
                            var paramCreditCard = new ParamApplePay
                            {
                                LoginID = AppSettings.kClientName,
                                TransactionKey = AppSettings.kClientTransationKey,
                                Descriptor = AppSettings.kDescriptor,
                                Amount = BlanceDueByCredit + TipAmount,
                                TipAmount = TipAmount,
                                InvNum = DateTime.Now.ToString("MMddHHmmssfff"),
                                RefNo = RefNo
                            };
                            dataTable = new DataTable();

                            dataTable = paramCreditCard.ObjectToDataTable();
                            dataTable.TableName = "Params";
                            dataSet.Tables.Add(dataTable);
                            break;
                        }
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the DataSet for submitting the receipt alone: context tables, the receipt with
        /// customer details, an empty SaleReceiptDetails table and optional marker tables.
        /// </summary>
        private void InitDatasetForSumit(DataSet dataSet)
        {
            var dataTable = new DataTable();

            dataTable = rootCurrent.waiters.ObjectToDataTable();
            dataTable.TableName = "Waiters";
            dataSet.Tables.Add(dataTable);


            dataTable = rootCurrent.sessionModel.ObjectToDataTable();
            dataTable.TableName = "SessionID";
            dataSet.Tables.Add(dataTable);

            dataTable = rootCurrent.workstation.ObjectToDataTable();
            dataTable.TableName = "Workstation";
            dataSet.Tables.Add(dataTable);

            dataTable = new DataTable();
            // Customer name, phone, address and email are written onto the shared receipt before
            // it is serialized, so they also stay on rootCurrent afterwards.
            rootCurrent.saleReceipts.PhoneAppCustomerName = CardName?.Trim();
            rootCurrent.saleReceipts.CurrentCustomerPhone = Phone;
            rootCurrent.saleReceipts.CurrentCustomerAddress = GetFullAddress();
            rootCurrent.saleReceipts.CurrentCustomerEmail = AppSettings.UserInfo?.Email;

            dataTable = rootCurrent.saleReceipts.ObjectToDataTable();
            dataTable.TableName = "SaleReceipts";
            dataSet.Tables.Add(dataTable);

            dataTable = new DataTable();
            // An empty list still yields a SaleReceiptDetails table, so the table is present even
            // with no line items.
            dataTable = (new List<SaleReceiptDetails>()).ListObjectToDataTable();
            dataTable.TableName = "SaleReceiptDetails";
            dataSet.Tables.Add(dataTable);

            // NewDeleted is added only when the list has entries; a null or empty list adds no
            // table.
            if (rootCurrent.NewDeleted != null && rootCurrent.NewDeleted.Count > 0)
            {
                dataTable = new DataTable();
                dataTable = rootCurrent.NewDeleted.ListObjectToDataTable();
                dataTable.TableName = "NewDeleted";
                dataSet.Tables.Add(dataTable);
            }

            // IsOrderOnline is added without columns or rows, so only its presence is sent.
            dataTable = new DataTable();
            dataTable.TableName = "IsOrderOnline";
            dataSet.Tables.Add(dataTable);

            // TimeAwaitAccept is likewise an empty table, added only when the wait time setting is
            // positive.
            if (AppSettings.TimeAwaitAccept > 0)
            {
                dataTable = new DataTable();
                dataTable.TableName = "TimeAwaitAccept";
                dataSet.Tables.Add(dataTable);
            }
        }

        /// <summary>
        /// Builds the DataSet for a paid or pending receipt; unless the status is PEN it also
        /// creates one SaleReceiptPaymentDetail with fee splits and stores it on rootCurrent.
        /// </summary>
        private void InitDatasetForPayment(RootPayment rootPayment, DataSet dataSet, int paymentMethodID, string TransactionStatusID = eTransactionStatus.FIN, TransactionDetail transactionDetail = null)
        {
            var dataTable = new DataTable();

            dataTable = rootPayment.waiters.ObjectToDataTable();
            dataTable.TableName = "Waiters";
            dataSet.Tables.Add(dataTable);

            // SessionFull is always added as an empty table next to SessionID.
            dataSet.Tables.Add(new DataTable("SessionFull"));

            dataTable = rootPayment.sessionModel.ObjectToDataTable();
            dataTable.TableName = "SessionID";
            dataSet.Tables.Add(dataTable);

            dataTable = rootPayment.workstation.ObjectToDataTable();
            dataTable.TableName = "Workstation";
            dataSet.Tables.Add(dataTable);

            dataTable = new DataTable();
            // The receipt is changed on rootCurrent while the SaleReceipts table is built from
            // rootPayment's receipt, so these values appear in the table when both refer to the
            // same receipt.
            rootCurrent.saleReceipts.SVCFeePaidAmount = rootCurrent.saleReceipts.SVCFeeAmount;
            rootCurrent.saleReceipts.PhoneAppCustomerName = CardName?.Trim();
            // With no accept wait configured the status is None; otherwise PEN maps to Pending and
            // any other status to Accepted.
            rootCurrent.saleReceipts.StatusProcess = AppSettings.TimeAwaitAccept <= 0
                                                     ? eStatusProcess.None
                                                     : (TransactionStatusID == eTransactionStatus.PEN
                                                        ? eStatusProcess.Pending
                                                        : eStatusProcess.Accepted);

            rootCurrent.saleReceipts.TransactionStatusID = TransactionStatusID;

            dataTable = rootPayment.saleReceipts.ObjectToDataTable();
            dataTable.TableName = "SaleReceipts";
            dataSet.Tables.Add(dataTable);

            dataTable = new DataTable();
            dataTable = rootPayment.saleReceiptDetails.ListObjectToDataTable();
            dataTable.TableName = "SaleReceiptDetails";
            dataSet.Tables.Add(dataTable);

            // A PEN transaction sends receipt tables only, with no SaleReceiptPaymentDetails table
            // and no change to rootCurrent's payment list.
            if (TransactionStatusID != eTransactionStatus.PEN)
            {
                var listObjectDate = new List<SaleReceiptPaymentDetail>();
                if (listObjectDate == null || listObjectDate.Count == 0)
                {
                    var saleReceiptPaymentDetail = new SaleReceiptPaymentDetail
                    {
                        PaymentMethodID = paymentMethodID
                    };
                    // Cash and CC Mobile tender the cash balance with the cash discount; a payment
                    // method ID outside these three cases sets no name or amount here.
                    switch (saleReceiptPaymentDetail.PaymentMethodID)
                    {
                        case (int)ePaymentMethod.CASH:
                            saleReceiptPaymentDetail.PaymentMethodName = "Cash";
                            // A closed transaction records zero tendered, which also keeps the fee
                            // block below charging nothing.
                            saleReceiptPaymentDetail.AmountTendered = TransactionStatusID == eTransactionStatus.CLO  ? 0 : BlanceDueByCash;
                            saleReceiptPaymentDetail.CashDiscountAmount = TotalCashDiscount;
                            break;
                        case (int)ePaymentMethod.CREDIT_CARD:
                            saleReceiptPaymentDetail.PaymentMethodName = "Credit Card";
                            saleReceiptPaymentDetail.Gratuity = TipAmount;
                            // The card line tenders Total - PAID, which leaves out the SVC fee and
                            // tip; the tip is recorded separately as Gratuity.
                            saleReceiptPaymentDetail.AmountTendered = TransactionStatusID == eTransactionStatus.CLO ? 0 : Total - PAID;
                            // Gateway result fields are copied only when a transaction detail was
                            // passed; without one the card line carries no auth code or reference.
                            if (transactionDetail != null)
                            {
                                saleReceiptPaymentDetail.CreditCardAuthCode = transactionDetail.AuthCode;
                                saleReceiptPaymentDetail.CreditCardTransactionCardNumber = transactionDetail.CardNumber;
                                saleReceiptPaymentDetail.CreditCardTransactionID = transactionDetail.ID;
                                saleReceiptPaymentDetail.CreditCardTransactionNumber = transactionDetail.Number.ToString();
                                saleReceiptPaymentDetail.CreditCardTransactionRefNo = transactionDetail.RefNo;
                                saleReceiptPaymentDetail.CreditCardTransactionType = transactionDetail.TranType;
                                saleReceiptPaymentDetail.CardHolderName = CardName?.Trim();
                            }
                            break;
                        case (int)ePaymentMethod.CONSUMER_CLIP:
                            saleReceiptPaymentDetail.PaymentMethodName = "CC Mobile";
                            saleReceiptPaymentDetail.AmountTendered = TransactionStatusID == eTransactionStatus.CLO ? 0 : BlanceDueByCash;
                            saleReceiptPaymentDetail.CashDiscountAmount = TotalCashDiscount;
                            break;
                    }

                    #region SVCFee
                    // A limit of zero, nothing tendered, or a tendered amount above the limit,
                    // zeroes every fee on this payment line; fees apply only when 0 <
                    // AmountTendered <= MaxAmountPhone.
                    if(AppSettings.MaxAmountPhone == 0 || saleReceiptPaymentDetail.AmountTendered <= 0 || saleReceiptPaymentDetail.AmountTendered > AppSettings.MaxAmountPhone)
                    {
                        saleReceiptPaymentDetail.SVCFeeAmount = 0;

                        saleReceiptPaymentDetail.SVCFeeForGratuity = 0;

                        saleReceiptPaymentDetail.MerchantFeeForTip = 0;

                        saleReceiptPaymentDetail.MerchantFee = 0;
                    }
                    else 
                    {
                        // Mode 1 charges the flat phone amount; any other mode charges a rounded
                        // percentage, e.g. 80 tendered at a DividePercent_SVC of 0.035 gives 2.80,
                        // and a midpoint such as 2.345 rounds away from zero to 2.35.
                        var feeBySVCAmount = AppSettings.SVCFeeModePhone == 1
                                            ? AppSettings.SVCFlatAmountPhone
                                            : Math.Round(saleReceiptPaymentDetail.AmountTendered * rootCurrent.DividePercent_SVC, 2, MidpointRounding.AwayFromZero);

                        // With inline tips the SVC fee goes on the line as computed; the tip fee
                        // is 0 in flat mode, otherwise a rate on a custom tip or the precomputed
                        // SVCTipCurrent.
                        if (rootCurrent.IsUseTipInline)
                        {
                            saleReceiptPaymentDetail.SVCFeeAmount = feeBySVCAmount;
                            if (rootCurrent.IsCustomeTip)
                            {

                                // A custom tip is charged at the SVC rate when no merchant fee is
                                // set and at the merchant rate otherwise, e.g. tip 10 at 0.03
                                // gives 0.30.
                                saleReceiptPaymentDetail.SVCFeeForGratuity = (AppSettings.SVCFeeModePhone == 1)
                                                                             ? 0
                                                                             : Math.Round(TipAmount * (AppSettings.MerchantFee == 0 ? rootCurrent.DividePercent_SVC : rootCurrent.DividePercent_Merchant), 
                                                                                          2,
                                                                                          MidpointRounding.AwayFromZero);
                            }
                            else
                            {
                                saleReceiptPaymentDetail.SVCFeeForGratuity = (AppSettings.SVCFeeModePhone == 1)
                                                                             ? 0
                                                                             : rootCurrent.SVCTipCurrent;
                            }
                        }
                        else
                        {
                            // send merchant fee to SF
                            saleReceiptPaymentDetail.SVCFeeForGratuity = Math.Round(TipAmount * (AppSettings.SVCFeeModePhone == 1 ? 0 : AppSettings.SVCFee > 0 ? rootCurrent.DividePercent_Merchant : 0),
                                                                        2,
                                                          MidpointRounding.AwayFromZero);

                            // send svcc fee SF
                            saleReceiptPaymentDetail.SVCFeeAmount = feeBySVCAmount;
                        }

                        // for Tip
                        var feeByMerchant = Math.Round(TotalFinalAmount * rootCurrent.DividePercent_Merchant,
                                                       2,
                                                       MidpointRounding.AwayFromZero);

                        // The tip's merchant fee is TipAmount times the merchant rate in either
                        // mode, e.g. 10 at 0.03 gives 0.30.
                        saleReceiptPaymentDetail.MerchantFeeForTip = AppSettings.SVCFeeModePhone == 1
                                                                     ? Math.Round(TipAmount * rootCurrent.DividePercent_Merchant, 2, MidpointRounding.AwayFromZero)
                                                                     : Math.Round(TipAmount * rootCurrent.DividePercent_Merchant, 2, MidpointRounding.AwayFromZero);

                        // The merchant fee is taken on TotalFinalAmount, so it includes the SVC
                        // fee, e.g. 103 at 0.03 gives 3.09 whatever the mode.
                        saleReceiptPaymentDetail.MerchantFee = AppSettings.SVCFeeModePhone == 1 ? feeByMerchant : feeByMerchant;
                    }
                    #endregion


                    saleReceiptPaymentDetail.CurrencyID = 1;

                    listObjectDate.Add(saleReceiptPaymentDetail);

                    if(rootCurrent.SaleReceiptPaymentDetails == null)
                    {
                        rootCurrent.SaleReceiptPaymentDetails = new List<SaleReceiptPaymentDetail>();
                    }

                    // Entries with an ID of zero or less are removed before adding, so repeated
                    // calls keep a single new line next to entries that already have positive IDs.
                    rootCurrent.SaleReceiptPaymentDetails.RemoveAll(o => o.SaleReceiptPaymentDetailID <= 0);
                    rootCurrent.SaleReceiptPaymentDetails.Add(saleReceiptPaymentDetail);
                }

                // The table is built from the local one-item list, not from rootCurrent's full
                // payment list.
                dataTable = new DataTable();
                dataTable = listObjectDate.ListObjectToDataTable();
                dataTable.TableName = "SaleReceiptPaymentDetails";
                dataSet.Tables.Add(dataTable);
            }
        }

        /// <summary>
        /// Serializes the DataSet to JSON and posts it as Receipt/newReceipt, returning the raw
        /// response text.
        /// </summary>
        private async Task<string> ResultSubmit(DataSet dataSet)
        {
            var jsonDataSet = "";
            try
            {
                jsonDataSet = JsonConvert.SerializeObject(dataSet);

                sTargetFacade = "Receipt";

                sTargetAction = "newReceipt";

                dsParamsNew = jsonDataSet;

                // The request service is resolved from DependencyService on each call, and the
                // shared target fields are set just before it.
                var result = await DependencyService.Get<IRequestService>().NewProcessRequest(sTargetFacade, sTargetAction, dsParamsNew);

                return result;
            }
            catch (Exception ex)
            {
                // Any failure while serializing or sending is logged and turned into an empty
                // string, so callers get "" rather than an exception.
                BraroLioQOderLogger.Error("ResultPaymentUpdateReceipt on PaymentDeliveryModel", ex.Message);

                return string.Empty;
            }
        }

        /// <summary>
        /// Same flow as ResultSubmit but sends Receipt/updateReceipt, again returning "" after
        /// logging on failure.
        /// </summary>
        private async Task<string> ResultPaymentUpdateReceipt(DataSet dataSet)
        {
            var jsonDataSet = "";
            try
            {
                jsonDataSet = JsonConvert.SerializeObject(dataSet);

                sTargetFacade = "Receipt";

                sTargetAction = "updateReceipt";

                dsParamsNew = jsonDataSet;

                var result = await DependencyService.Get<IRequestService>().NewProcessRequest(sTargetFacade, sTargetAction, dsParamsNew);

                return result;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("ResultPaymentUpdateReceipt on PaymentDeliveryModel", ex.Message);

                return string.Empty;
            }
        }
        #endregion

        private bool IsValidApplePay()
        {
            return true;
        }

        /// <summary>
        /// If starting the Apple Pay save throws, IsBusy is cleared so the screen does not stay
        /// busy.
        /// </summary>
        private void PayWithApplePay(object obj)
        {
            try
            {
                SavePayment_ApplePayAsync();
            }
            catch (Exception)
            {
                IsBusy = false;
            }
        }
    }
}
