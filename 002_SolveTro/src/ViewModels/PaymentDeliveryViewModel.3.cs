/*
 * Builds DataSet payloads for the delivery payment flow and sends them to the payment service as
 * JSON. Each InitDataset_* method appends one named DataTable ("TransactionDetail",
 * "TransactionDetailForUpdate" or "Params") to a DataSet the caller supplies. Each Task_* method
 * serializes that DataSet with Json.NET, stores facade, action and payload in the shared fields
 * sTargetFacade, sTargetAction and dsParamsNew, and returns the string from
 * IRequestPaymentService.ProcessRequestForQOrder, or an empty string on an exception. A void
 * record depends on an earlier non-void build having set IDTransactionDetail, because its update
 * table points at that ID. Payment routes on the configured payment method, and IsValidPayment
 * sets one error flag per form field.
 */
using Prism.Services;
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Newtonsoft.Json;
using Prism.Navigation;
using SolveTro.ViewModels.Base;
using SolveTro.Utility;
using SolveTro.Model;
using SolveTro.Model.Class.Payment;
using SolveTro.Utility.Logs;
using SolveTro.Utility.Common;
using SolveTro.ObjectStatic;
using SolveTro.Utility.Enum;
using SolveTro.Model.RootObject;
using SolveTro.Contracts.Base;

namespace SolveTro.ViewModels
{
    public partial class PaymentDeliveryViewModel : ViewModelBase
    {
        #region Save TransactionDetail to Database with USAePay
        /// <summary>
        /// Builds the TransactionDetail row for a card sale, or for its void when isVoid is true,
        /// and appends it to dataSet. It starts from a copy of the gateway's transactionDetail and
        /// then overwrites amounts, identifiers, fee splits and gateway settings from the view
        /// model, rootCurrent and AppSettings. Any exception is logged and swallowed, so dataSet
        /// may be left without the table and the method gives the caller no sign of it.
        /// </summary>
        private void InitDataset_USAePay_ForMerchant_TransactionDetail(DataSet dataSet, TransactionDetail transactionDetail, bool isVoid = false)
        {
            try
            {
                TransactionDetailEntity transactionDetailEntityTemp = new TransactionDetailEntity();

                CopyInitObject.CopyObject(transactionDetail, ref transactionDetailEntityTemp);

                // Every call gets a new GUID, so a sale and its later void are stored as separate
                // rows.
                transactionDetailEntityTemp.ID = Guid.NewGuid().ToString();

                // Only the sale stores its ID. A void call leaves IDTransactionDetail holding the
                // sale's ID so that the update table built at the end can refer to it.
                if (!isVoid)
                {
                    IDTransactionDetail = transactionDetailEntityTemp.ID;
                }

                // Amount and AuthorizeAmount leave out the tip, and Total includes it. Example:
                // Total 50, TotalSVCFee 1.5, TipAmount 5 give Amount 51.5, AuthorizeAmount 51.5 (0
                // for a void) and Total 56.5.
                transactionDetailEntityTemp.Amount = Total + TotalSVCFee;
                transactionDetailEntityTemp.AuthorizeAmount = isVoid ? 0 : Total + TotalSVCFee;
                transactionDetailEntityTemp.Total = Total + TotalSVCFee + TipAmount;
                transactionDetailEntityTemp.Gratuity = TipAmount; ;

                transactionDetailEntityTemp.Date = Utility_Common.DateTimeServer;

                // With provider 0, the form's CardNumber is cut to its last four digits, e.g.
                // "4111111111111111" becomes "xxxx1111". A null value or one shorter than four
                // characters makes Substring throw, which ends in the catch with no table added.
                // Any other provider keeps the number from the gateway detail.
                transactionDetailEntityTemp.CardNumber = (AppSettings._paymentGateway_Provider == 0) ?
                    $"xxxx{CardNumber.Substring(CardNumber.Length - 4, 4)}" : transactionDetail.CardNumber;

                transactionDetailEntityTemp.CardType = transactionDetail.CardType;

                // The expiry is not stored. This placeholder replaces whatever CopyObject brought
                // over.
                transactionDetailEntityTemp.ExpDate = "XXXX";
                transactionDetailEntityTemp.CCEntry = isVoid ? "Swiped" : "Keyed";

                // Batch, item, shift and register fields are overwritten with empty values,
                // replacing anything copied from transactionDetail.
                transactionDetailEntityTemp.BatchTotal = 0;
                transactionDetailEntityTemp.BatchStatus = string.Empty;
                transactionDetailEntityTemp.ItemID = string.Empty;
                transactionDetailEntityTemp.ShiftID = string.Empty;
                transactionDetailEntityTemp.Register = string.Empty;

                // With provider 0, both RegisterID and MerchantID take the USAePay merchant ID.
                // Otherwise RegisterID takes the client transaction key and MerchantID takes the
                // client name.
                transactionDetailEntityTemp.RegisterID = (AppSettings._paymentGateway_Provider == 0) ?
                    AppSettings.USAePayMerchantID : AppSettings.kClientTransationKey;

                // Needs rootCurrent.saleReceipts to be non-null. A null value throws here, and the
                // catch drops the row.
                transactionDetailEntityTemp.TicketNumber = rootCurrent.saleReceipts.SaleReceiptNumber;
                transactionDetailEntityTemp.TicketOrder = rootCurrent.saleReceipts.SaleReceiptOrder;

                transactionDetailEntityTemp.MerchantID = (AppSettings._paymentGateway_Provider == 0) ?
                    AppSettings.USAePayMerchantID : AppSettings.kClientName;

                transactionDetailEntityTemp.InvoiceNo = rootCurrent.saleReceipts.InvoiceNum;
                transactionDetailEntityTemp.TranType = isVoid ? eTranType.VoidSale.ToString() : eTranType.Sale.ToString();
                transactionDetailEntityTemp.TenderType = eTenderType.CreditCard.ToString();
                // The logged-in Employee comes first, with SelfOrder as the fallback. When both
                // are null, UserID, Cashier and ServerID stay null.
                transactionDetailEntityTemp.UserID = (AppSettings.Employee == null) ? AppSettings.SelfOrder?.EmployeeID : AppSettings.Employee?.EmployeeID;
                transactionDetailEntityTemp.Cashier = (AppSettings.Employee == null) ? AppSettings.SelfOrder?.EmployeeFirstName : AppSettings.Employee?.EmployeeFirstName;
                transactionDetailEntityTemp.TranStatus = eTranStatus.ACTIVE.ToString();
                transactionDetailEntityTemp.ServerID = (AppSettings.Employee == null) ? AppSettings.SelfOrder?.EmployeeID : AppSettings.Employee?.EmployeeID;
                transactionDetailEntityTemp.ServerName = string.Empty;
                transactionDetailEntityTemp.SubTotal = TotalSubTotal;
                transactionDetailEntityTemp.TaxAmount = TotalTax;
                transactionDetailEntityTemp.DiscountAmount = TotalDiscount;
                transactionDetailEntityTemp.TotalAmount = Total;
                transactionDetailEntityTemp.PartyServiceFeeAmount = TotalParty;
                transactionDetailEntityTemp.ServiceFee = TotalServiceFee;
                transactionDetailEntityTemp.AreaFeeAmount = TotalArea;
                transactionDetailEntityTemp.AutoGratuityAmount = TotalAutoGratuity;

                // Sum of the four fee totals. Example: service 2, area 1, party 0, auto gratuity 3
                // give 6.
                transactionDetailEntityTemp.ServiceCharge = TotalServiceFee + TotalArea + TotalParty + TotalAutoGratuity;

                transactionDetailEntityTemp.WorkstationID = AppSettings.WorkStation?.WorkstationID;
                transactionDetailEntityTemp.WorkstationName = string.Empty;

                // TotalAmount is Total without the SVC fee or tip. If MaxAmountPhone is 0 or
                // TotalAmount is above it, all three SVC and tip-fee fields are zeroed. Example:
                // with a cap of 100, 120 zeroes them and 80 goes to the computation below.
                if (AppSettings.MaxAmountPhone == 0 || transactionDetailEntityTemp.TotalAmount > AppSettings.MaxAmountPhone)
                {
                    transactionDetailEntityTemp.SVCFee = 0;
                    transactionDetailEntityTemp.SVCFeeForGratuity = 0;
                    transactionDetailEntityTemp.MerchantFeeForTip = 0;
                }
                else
                {
                    // Mode 1 records the flat SVCFlatAmountPhone whatever the order size. Any
                    // other mode records the computed TotalSVCFee.
                    transactionDetailEntityTemp.SVCFee = (AppSettings.SVCFeeModePhone == 1) ? AppSettings.SVCFlatAmountPhone : TotalSVCFee;

                    // With an inline tip, a custom tip is multiplied by DividePercent_SVC when
                    // MerchantFee is 0, or by DividePercent_Merchant otherwise, and rounded to
                    // cents. A preset tip takes rootCurrent.SVCTipCurrent as it is. Mode 1 gives 0
                    // in both cases. Example: tip 5 at 0.04 gives 0.2.
                    if (rootCurrent.IsUseTipInline)
                    {
                        if (rootCurrent.IsCustomeTip)
                        {
                            transactionDetailEntityTemp.SVCFeeForGratuity = (AppSettings.SVCFeeModePhone == 1) ? 0 : (Math.Round(TipAmount * ((AppSettings.MerchantFee == 0) ? rootCurrent.DividePercent_SVC : rootCurrent.DividePercent_Merchant), 2, MidpointRounding.AwayFromZero));
                        }
                        else
                        {
                            transactionDetailEntityTemp.SVCFeeForGratuity = (AppSettings.SVCFeeModePhone == 1) ? 0 : rootCurrent.SVCTipCurrent;
                        }
                    }
                    else
                    {
                        // Without an inline tip, the multiplier is DividePercent_Merchant only
                        // when the mode is not 1 and AppSettings.SVCFee is positive. Otherwise it
                        // is 0, which gives 0.
                        transactionDetailEntityTemp.SVCFeeForGratuity = Math.Round(TipAmount * ((AppSettings.SVCFeeModePhone == 1) ? 0 : (AppSettings.SVCFee > 0 ? rootCurrent.DividePercent_Merchant : 0)), 2, MidpointRounding.AwayFromZero);
                    }

                    // Both branches compute the tip times DividePercent_Merchant, rounded to two
                    // places away from zero. Example: tip 7 at 0.03 gives 0.21.
                    transactionDetailEntityTemp.MerchantFeeForTip = (AppSettings.SVCFeeModePhone == 1) ? (Math.Round(TipAmount * rootCurrent.DividePercent_Merchant, 2, MidpointRounding.AwayFromZero)) : (Math.Round(TipAmount * rootCurrent.DividePercent_Merchant, 2, MidpointRounding.AwayFromZero));
                }

                // This runs outside the cap check, so MerchantFee is filled in even when the SVC
                // fields were zeroed. Example: Total 50 and TotalSVCFee 1.5 at 0.02 give 51.5 ×
                // 0.02 = 1.03.
                transactionDetailEntityTemp.MerchantFee = (AppSettings.SVCFeeModePhone == 1) ? (Math.Round((Total + TotalSVCFee) * rootCurrent.DividePercent_Merchant, 2, MidpointRounding.AwayFromZero)) : (Math.Round((Total + TotalSVCFee) * rootCurrent.DividePercent_Merchant, 2, MidpointRounding.AwayFromZero));

                // Tab and capture fields are reset instead of being taken from the copy.
                transactionDetailEntityTemp.IsTryVoidOpenTab = 0;
                transactionDetailEntityTemp.TicketCaptured = string.Empty;
                transactionDetailEntityTemp.AmountCaptured = -1;
                transactionDetailEntityTemp.TipCaptured = -1;
                transactionDetailEntityTemp.Email = AppSettings.UserInfo?.Email;
                // The address always comes from the form. The zip code is only filled from the
                // form when the copied detail had none.
                transactionDetailEntityTemp.Address = GetFullAddress();

                if (string.IsNullOrEmpty(transactionDetailEntityTemp.ZipCode))
                {
                    transactionDetailEntityTemp.ZipCode = ZipCode;
                }

                // With provider 0, server and Pin use the USAePay server address and PIN code.
                // Otherwise they use the authorised API endpoint and the client transaction key.
                transactionDetailEntityTemp.MerchantServer = (AppSettings._paymentGateway_Provider == 0) ?
                    AppSettings.USAePayServerAddress : AppSettings.kAuthorisedAPI;

                transactionDetailEntityTemp.Pin = (AppSettings._paymentGateway_Provider == 0) ?
                    AppSettings.USAePayPinCode : AppSettings.kClientTransationKey;

                transactionDetailEntityTemp.IsPhone = true;

                // Passes "0" here where the Apple Pay builder passes "1". The gateway letter
                // follows the same provider test as the fields above.
                transactionDetailEntityTemp.CreditCardInfo = Utility_Common.GetCreditCardInforForTransaction(eTypeOrder.DELIVERY, "0",
                    (AppSettings._paymentGateway_Provider == 0) ? "U" : "A");

                // Void rows carry a fixed description. Sale rows keep whatever description was
                // copied.
                if (isVoid)
                {
                    transactionDetailEntityTemp.Description = "Phone Auto Void When Order Error";
                }

                // TableName is set only when the receipt has a TableID and the cached ListAllTable
                // contains a match. A null list or no match leaves the copied value.
                if (!string.IsNullOrEmpty(rootCurrent.saleReceipts.TableID))
                {
                    Table table = QOrderDBStatic.ListAllTable?.FirstOrDefault(o => o.TableID == rootCurrent.saleReceipts.TableID);
                    if (table != null)
                    {
                        transactionDetailEntityTemp.TableName = table.TableName;
                    }
                }

                // Set on every call, voids included. After a void it holds the void row's ID,
                // while IDTransactionDetail still holds the sale's.
                SaleReceiptPaymentID = transactionDetailEntityTemp.ID;

                // The table is named "TransactionDetail". A DataSet rejects a second table with
                // the same name, so one DataSet can take only one call of this or the other
                // builders that use that name.
                DataTable dataTable = new DataTable();
                dataTable = ConvertObjectVsDataTable.ObjectToDataTable(transactionDetailEntityTemp);
                dataTable.TableName = "TransactionDetail";
                dataSet.Tables.Add(dataTable);


                // The void adds a second table in which only ID is set, to IDTransactionDetail. It
                // identifies the sale row to update.
                if (isVoid)
                {
                    dataTable = new DataTable();
                    dataTable = ConvertObjectVsDataTable.ObjectToDataTable(new TransactionDetailEntity { ID = IDTransactionDetail });
                    dataTable.TableName = "TransactionDetailForUpdate";
                    dataSet.Tables.Add(dataTable);
                }

                // Assigned only when every earlier step succeeded. After an exception it keeps its
                // previous value.
                transactionDetailCurrent = transactionDetailEntityTemp;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("InitDataset_USAePay_ForMerchant_TransactionDetail On Payment", ex);
            }
        }
        #endregion

        #region Save TransactionDetail to Database with ApplePay
        /// <summary>
        /// Apple Pay counterpart of the USAePay builder, with the same amounts, fee caps, void
        /// handling and table layout. The gateway fields here do not depend on the provider
        /// setting; they always use the client name, the client transaction key and the authorised
        /// API. Exceptions are logged and swallowed in the same way.
        /// </summary>
        private void InitDataset_ApplePay_ForMerchant_TransactionDetail(DataSet dataSet, TransactionDetail transactionDetail, bool isVoid = false)
        {
            try
            {
                TransactionDetailEntity transactionDetailEntityTemp = new TransactionDetailEntity();

                CopyInitObject.CopyObject(transactionDetail, ref transactionDetailEntityTemp);

                transactionDetailEntityTemp.ID = Guid.NewGuid().ToString();

                if (!isVoid)
                {
                    IDTransactionDetail = transactionDetailEntityTemp.ID;
                }

                transactionDetailEntityTemp.Amount = Total + TotalSVCFee;
                transactionDetailEntityTemp.AuthorizeAmount = isVoid ? 0 : Total + TotalSVCFee;
                transactionDetailEntityTemp.Total = Total + TotalSVCFee + TipAmount;
                transactionDetailEntityTemp.Gratuity = TipAmount; ;

                transactionDetailEntityTemp.Date = Utility_Common.DateTimeServer;

                // The card number is taken from the gateway detail as delivered, with no masking
                // step here.
                transactionDetailEntityTemp.CardNumber = transactionDetail.CardNumber;
                transactionDetailEntityTemp.CardType = transactionDetail.CardType;
                transactionDetailEntityTemp.ExpDate = "XXXX";
                transactionDetailEntityTemp.CCEntry = isVoid ? "Swiped" : "Keyed";

                transactionDetailEntityTemp.BatchTotal = 0;
                transactionDetailEntityTemp.BatchStatus = string.Empty;
                transactionDetailEntityTemp.ItemID = string.Empty;
                transactionDetailEntityTemp.ShiftID = string.Empty;
                transactionDetailEntityTemp.Register = string.Empty;
                // RegisterID and MerchantID come from the client key and client name, whatever
                // _paymentGateway_Provider holds.
                transactionDetailEntityTemp.RegisterID = AppSettings.kClientTransationKey;
                transactionDetailEntityTemp.TicketNumber = rootCurrent.saleReceipts.SaleReceiptNumber;
                transactionDetailEntityTemp.TicketOrder = rootCurrent.saleReceipts.SaleReceiptOrder;
                transactionDetailEntityTemp.MerchantID = AppSettings.kClientName;
                transactionDetailEntityTemp.InvoiceNo = rootCurrent.saleReceipts.InvoiceNum;
                transactionDetailEntityTemp.TranType = isVoid ? eTranType.VoidSale.ToString() : eTranType.Sale.ToString();
                transactionDetailEntityTemp.TenderType = eTenderType.CreditCard.ToString();
                transactionDetailEntityTemp.UserID = (AppSettings.Employee == null) ? AppSettings.SelfOrder?.EmployeeID : AppSettings.Employee?.EmployeeID;
                transactionDetailEntityTemp.Cashier = (AppSettings.Employee == null) ? AppSettings.SelfOrder?.EmployeeFirstName : AppSettings.Employee?.EmployeeFirstName;
                transactionDetailEntityTemp.TranStatus = eTranStatus.ACTIVE.ToString();
                transactionDetailEntityTemp.ServerID = (AppSettings.Employee == null) ? AppSettings.SelfOrder?.EmployeeID : AppSettings.Employee?.EmployeeID;
                transactionDetailEntityTemp.ServerName = string.Empty;
                transactionDetailEntityTemp.SubTotal = TotalSubTotal;
                transactionDetailEntityTemp.TaxAmount = TotalTax;
                transactionDetailEntityTemp.DiscountAmount = TotalDiscount;
                transactionDetailEntityTemp.TotalAmount = Total;
                transactionDetailEntityTemp.PartyServiceFeeAmount = TotalParty;
                transactionDetailEntityTemp.ServiceFee = TotalServiceFee;
                transactionDetailEntityTemp.AreaFeeAmount = TotalArea;
                transactionDetailEntityTemp.AutoGratuityAmount = TotalAutoGratuity;

                transactionDetailEntityTemp.ServiceCharge = TotalServiceFee + TotalArea + TotalParty + TotalAutoGratuity;

                transactionDetailEntityTemp.WorkstationID = AppSettings.WorkStation?.WorkstationID;
                transactionDetailEntityTemp.WorkstationName = string.Empty;

                // Same cap rule as the USAePay builder: a cap of 0, or a TotalAmount above the
                // cap, zeroes the SVC and tip-fee fields.
                if (AppSettings.MaxAmountPhone == 0 || transactionDetailEntityTemp.TotalAmount > AppSettings.MaxAmountPhone)
                {
                    transactionDetailEntityTemp.SVCFee = 0;
                    transactionDetailEntityTemp.SVCFeeForGratuity = 0;
                    transactionDetailEntityTemp.MerchantFeeForTip = 0;
                }
                else
                {
                    transactionDetailEntityTemp.SVCFee = (AppSettings.SVCFeeModePhone == 1) ? AppSettings.SVCFlatAmountPhone : TotalSVCFee;

                    if (rootCurrent.IsUseTipInline)
                    {
                        if (rootCurrent.IsCustomeTip)
                        {
                            transactionDetailEntityTemp.SVCFeeForGratuity = (AppSettings.SVCFeeModePhone == 1) ? 0 : (Math.Round(TipAmount * ((AppSettings.MerchantFee == 0) ? rootCurrent.DividePercent_SVC : rootCurrent.DividePercent_Merchant), 2, MidpointRounding.AwayFromZero));
                        }
                        else
                        {
                            transactionDetailEntityTemp.SVCFeeForGratuity = (AppSettings.SVCFeeModePhone == 1) ? 0 : rootCurrent.SVCTipCurrent;
                        }
                    }
                    else
                    {
                        transactionDetailEntityTemp.SVCFeeForGratuity = Math.Round(TipAmount * ((AppSettings.SVCFeeModePhone == 1) ? 0 : (AppSettings.SVCFee > 0 ? rootCurrent.DividePercent_Merchant : 0)), 2, MidpointRounding.AwayFromZero);
                    }

                    transactionDetailEntityTemp.MerchantFeeForTip = (AppSettings.SVCFeeModePhone == 1) ? (Math.Round(TipAmount * rootCurrent.DividePercent_Merchant, 2, MidpointRounding.AwayFromZero)) : (Math.Round(TipAmount * rootCurrent.DividePercent_Merchant, 2, MidpointRounding.AwayFromZero));
                }

                // Computed outside the cap check, as in the USAePay builder. The result is (Total
                // + TotalSVCFee) times DividePercent_Merchant, rounded to cents.
                transactionDetailEntityTemp.MerchantFee = (AppSettings.SVCFeeModePhone == 1) ? (Math.Round((Total + TotalSVCFee) * rootCurrent.DividePercent_Merchant, 2, MidpointRounding.AwayFromZero)) : (Math.Round((Total + TotalSVCFee) * rootCurrent.DividePercent_Merchant, 2, MidpointRounding.AwayFromZero));

                transactionDetailEntityTemp.IsTryVoidOpenTab = 0;
                transactionDetailEntityTemp.TicketCaptured = string.Empty;
                transactionDetailEntityTemp.AmountCaptured = -1;
                transactionDetailEntityTemp.TipCaptured = -1;
                transactionDetailEntityTemp.Email = AppSettings.UserInfo?.Email;
                transactionDetailEntityTemp.Address = GetFullAddress();

                if (string.IsNullOrEmpty(transactionDetailEntityTemp.ZipCode))
                {
                    transactionDetailEntityTemp.ZipCode = ZipCode;
                }
                // Server and Pin are fixed to the authorised API and the client transaction key.
                transactionDetailEntityTemp.MerchantServer = AppSettings.kAuthorisedAPI;
                transactionDetailEntityTemp.Pin = AppSettings.kClientTransationKey;
                transactionDetailEntityTemp.IsPhone = true;

                // Passes "1" and "A", where the USAePay builder passes "0" and a letter that
                // depends on the provider.
                transactionDetailEntityTemp.CreditCardInfo = Utility_Common.GetCreditCardInforForTransaction(eTypeOrder.DELIVERY, "1", "A");

                if (isVoid)
                {
                    transactionDetailEntityTemp.Description = "Phone Auto Void When Order Error";
                }

                if (!string.IsNullOrEmpty(rootCurrent.saleReceipts.TableID))
                {
                    Table table = QOrderDBStatic.ListAllTable?.FirstOrDefault(o => o.TableID == rootCurrent.saleReceipts.TableID);
                    if (table != null)
                    {
                        transactionDetailEntityTemp.TableName = table.TableName;
                    }
                }

                // Like the USAePay builder, this is overwritten on voids as well, so it ends up
                // pointing at the last row built.
                SaleReceiptPaymentID = transactionDetailEntityTemp.ID;

                DataTable dataTable = new DataTable();
                dataTable = ConvertObjectVsDataTable.ObjectToDataTable(transactionDetailEntityTemp);
                dataTable.TableName = "TransactionDetail";
                dataSet.Tables.Add(dataTable);

                // The update table refers to the sale stored in IDTransactionDetail, so a sale
                // build must come before the void build.
                if (isVoid)
                {
                    dataTable = new DataTable();
                    dataTable = ConvertObjectVsDataTable.ObjectToDataTable(new TransactionDetailEntity { ID = IDTransactionDetail });
                    dataTable.TableName = "TransactionDetailForUpdate";
                    dataSet.Tables.Add(dataTable);
                }

                transactionDetailCurrent = transactionDetailEntityTemp;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("InitDataset_ApplePay_ForMerchant_TransactionDetail On PaymentDelivery", ex);
            }
        }
        #endregion

        #region Task_UpdateTicketNumber_TransactionDetail
        /// <summary>
        /// Sends a DataSet built by InitDataset_UpdateTicketNumber_TransactionDetail to the
        /// Merchant facade. It returns the raw service response, or an empty string when
        /// serialization or the request throws.
        /// </summary>
        private async Task<string> Task_UpdateTicketNumber_TransactionDetail(DataSet dataSet)
        {
            try
            {
                var dataSetSerializeObject = JsonConvert.SerializeObject(dataSet);

                // These three fields are shared by every Task_* method. Each call overwrites them
                // before it sends, so they always show the request started most recently.
                sTargetFacade = "Merchant";
                sTargetAction = "UpdateTicketNumberTransactionDetail";
                dsParamsNew = dataSetSerializeObject;

                return await DependencyService.Get<IRequestPaymentService>().ProcessRequestForQOrder(sTargetFacade, sTargetAction, dsParamsNew);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("Task_UpdateTicketNumber_TransactionDetail", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Builds a small table with untyped ID and TicketNumber columns and one row. It is named
        /// "TransactionDetail" like the full builder's table, so it needs a DataSet of its own.
        /// </summary>
        private void InitDataset_UpdateTicketNumber_TransactionDetail(DataSet dataSet, string TransactionDetailID, string TicketNumber)
        {
            try
            {
                DataTable dataTable = new DataTable();
                dataTable.TableName = "TransactionDetail";

                dataTable.Columns.Add("ID");
                dataTable.Columns.Add("TicketNumber");
                dataTable.Rows.Add(TransactionDetailID, TicketNumber);
                dataSet.Tables.Add(dataTable);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("InitDataset_USAePay_ForMerchant_TransactionDetail On Payment", ex);
            }
        }
        #endregion

        #region Task_UpdateTicketOrder_TransactionDetail
        /// <summary>
        /// Same layout as the ticket-number update, with TicketOrder as the second column. It also
        /// uses the "TransactionDetail" table name, so it cannot share a DataSet with another table
        /// of that name.
        /// </summary>
        private void InitDataset_UpdateTicketOrder_TransactionDetail(DataSet dataSet, string TransactionDetailID, string TicketOrder)
        {
            try
            {
                DataTable dataTable = new DataTable();
                dataTable.TableName = "TransactionDetail";

                dataTable.Columns.Add("ID");
                dataTable.Columns.Add("TicketOrder");
                dataTable.Rows.Add(TransactionDetailID, TicketOrder);
                dataSet.Tables.Add(dataTable);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("InitDataset_UpdateTicketOrder_TransactionDetail On Payment", ex);
            }
        }

        /// <summary>
        /// Sends the ticket-order DataSet to the Merchant facade's
        /// UpdateTicketOrderTransactionDetail action. It returns an empty string on an exception.
        /// </summary>
        private async Task<string> Task_UpdateTicketOrder_TransactionDetail(DataSet dataSet)
        {
            try
            {
                var dataSetSerializeObject = JsonConvert.SerializeObject(dataSet);

                sTargetFacade = "Merchant";
                sTargetAction = "UpdateTicketOrderTransactionDetail";
                dsParamsNew = dataSetSerializeObject;

                return await DependencyService.Get<IRequestPaymentService>().ProcessRequestForQOrder(sTargetFacade, sTargetAction, dsParamsNew);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("Task_UpdateTicketOrder_TransactionDetail", ex);
                return string.Empty;
            }
        }
        #endregion

        #region USAePay
        /// <summary>
        /// Builds the "Params" table for a USAePay sale from the form fields and USAePay settings.
        /// There is no try/catch, so a conversion error reaches the caller. The charge includes the
        /// tip: BlanceDueByCredit 51.5 plus tip 5 gives 56.5. InvNum is the local time formatted to
        /// milliseconds, which gives 13 digits; two builds in the same millisecond get the same
        /// value.
        /// </summary>
        private void InitDatasetForUSAePay(DataSet dataSet)
        {
            var paramUSAePay = new ParamUSAePay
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
            DataTable dataTable = new DataTable();
            dataTable = ConvertObjectVsDataTable.ObjectToDataTable(paramUSAePay);
            dataTable.TableName = "Params";
            dataSet.Tables.Add(dataTable);
        }

        /// <summary>
        /// Posts the sale Params DataSet to the USAePay facade with action "sale". An empty string
        /// means the call threw.
        /// </summary>
        private async Task<string> Task_PaymentUSAePay(DataSet dataSet)
        {
            try
            {
                var dataSetSerializeObject = JsonConvert.SerializeObject(dataSet);

                sTargetFacade = "USAePay";
                sTargetAction = "sale";
                dsParamsNew = dataSetSerializeObject;

                return await DependencyService.Get<IRequestPaymentService>().ProcessRequestForQOrder(sTargetFacade, sTargetAction, dsParamsNew);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("Task_PaymentUSAePay", ex);
                return string.Empty;
            }
        }
        #endregion

        #region Task_PayByCreditCard
        /// <summary>
        /// Sale request whose facade the caller chooses. The action is fixed to "sale", and the
        /// DataSet is expected to already hold the gateway's parameters.
        /// </summary>
        private async Task<string> Task_PayByCreditCard(DataSet dataSet, string sFacade)
        {
            try
            {
                var dataSetSerializeObject = JsonConvert.SerializeObject(dataSet);

                sTargetFacade = sFacade;
                sTargetAction = "sale";
                dsParamsNew = dataSetSerializeObject;

                return await DependencyService.Get<IRequestPaymentService>().ProcessRequestForQOrder(sTargetFacade, sTargetAction, dsParamsNew);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("Task_PayByCreditCard on PaymentViewModel :  ", ex);
                return string.Empty;
            }
        }
        #endregion

        #region USAePay Void
        /// <summary>
        /// Void parameters hold only the connection settings and RefNumUSAePay. That reference must
        /// already hold the sale's reference number, or the void has nothing to point at.
        /// </summary>
        private void InitDatasetForVOIDUSAePay(DataSet dataSet)
        {
            var paramUSAePay = new ParamUSAePay
            {
                ServerAddress = AppSettings.USAePayServerAddress,
                MerchantID = AppSettings.USAePayMerchantID,
                PinCode = AppSettings.USAePayPinCode,
                RefNo = RefNumUSAePay
            };
            DataTable dataTable = new DataTable();
            dataTable = ConvertObjectVsDataTable.ObjectToDataTable(paramUSAePay);
            dataTable.TableName = "Params";
            dataSet.Tables.Add(dataTable);
        }

        /// <summary>
        /// Posts the void Params DataSet to the USAePay facade with action "void". An empty string
        /// means the call threw.
        /// </summary>
        private async Task<string> Task_VOIDPaymentUSAePay(DataSet dataSet)
        {
            try
            {
                var dataSetSerializeObject = JsonConvert.SerializeObject(dataSet);

                sTargetFacade = "USAePay";
                sTargetAction = "void";
                dsParamsNew = dataSetSerializeObject;

                return await DependencyService.Get<IRequestPaymentService>().ProcessRequestForQOrder(sTargetFacade, sTargetAction, dsParamsNew);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("Task_VOIDPaymentUSAePay", ex);
                return string.Empty;
            }
        }
        #endregion

        /// <summary>
        /// Copies ReceivedDate into both receipt delivery times before any save runs, then routes
        /// on AppSettings.paymentMethod. GOOGLE_PAY and any unknown method do nothing, and obj is
        /// not read.
        /// </summary>
        private void Payment(object obj)
        {
            rootCurrent.saleReceipts.DeliveryDateTime = rootCurrent.saleReceiptsPhones.DeliveryDateTime = ReceivedDate;
            string paymentMethod = AppSettings.paymentMethod;
            switch (paymentMethod)
            {
                case "CREDIT_CARD":
                    SavePayment_OrderOnlineAsync();
                    break;
                case "GOOGLE_PAY":
                    break;
                case "APPLE_PAY":
                    SavePayment_ApplePayAsync();
                    break;
                default:
                    break;
            }
        }

        #region IsValidPayment
        /// <summary>
        /// Checks every field, with no early exit, so each HasError* flag is refreshed for display,
        /// and returns true only when none is set. The card number is only checked for length, at
        /// 12 or more characters. The CVV must be 3 to 4 characters, and the zip code at least 3.
        /// Any exception returns false and leaves the flags as set up to that point.
        /// </summary>
        private bool IsValidPayment()
        {
            try
            {
                //CardName
                HasErrorCardName = string.IsNullOrEmpty(CardName);

                //CardNumber
                HasErrorCardNumber = (string.IsNullOrEmpty(CardNumber) || CardNumber.Length < 12);

                // CVV
                if (string.IsNullOrEmpty(CVV))
                {
                    // A missing CVV and a wrong-length CVV set the same flag but show different
                    // messages.
                    HasErrorCVV = true;
                    StrErrorCVV = "Enter your CVV";
                }
                else if (CVV.Length < 3 || CVV.Length > 4)
                {
                    HasErrorCVV = true;
                    StrErrorCVV = "CVV is invalid";
                }
                else
                {
                    HasErrorCVV = false;
                    StrErrorCVV = string.Empty;
                }

                //ExpDate
                HasErrorExpDate = string.IsNullOrEmpty(ExpDate) || ExpDate.Length != 4;

                // The expiry is read as MMYY. A non-numeric value makes int.Parse throw, and the
                // catch then returns false. The month must be 1 to 12 and, in the current
                // two-digit year, not already past. For example "1230" passes while the current
                // year is at or below 30, and month 13 fails.
                if (!HasErrorExpDate && ExpDate.Length == 4)
                {
                    int month = int.Parse(ExpDate.Substring(0, 2));
                    int year = int.Parse(ExpDate.Substring(2, 2));

                    // Today's year as two digits from the "yy" format, compared with the card's
                    // two-digit year.
                    int currentYear = int.Parse(DateTime.Today.ToString("yy"));
                    HasErrorExpDate = month < 1 || month > 12 || year < currentYear || (year == currentYear && month < DateTime.Today.Month);
                }

                //Phone
                HasErrorPhone = (string.IsNullOrEmpty(Phone) || !RegexUtilities.IsValidPhoneNumber(Phone));

                //Street
                HasErrorStreet = string.IsNullOrEmpty(Street);

                //State
                HasErrorState = string.IsNullOrEmpty(State);

                //City
                HasErrorCity = string.IsNullOrEmpty(City);

                //ZipCode
                HasErrorZipCode = string.IsNullOrEmpty(ZipCode) || ZipCode.Length < 3;

                // State, City and ZipCode take part here just like the card fields, so an
                // incomplete address fails validation on its own.
                return !HasErrorCardName && !HasErrorCardNumber && !HasErrorCVV && !HasErrorExpDate && !HasErrorPhone && !HasErrorStreet && !HasErrorZipCode && !HasErrorCity && !HasErrorState;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("IsValidPayment On PaymentDeliveryViewModel", ex);
                return false;
            }
        }
        #endregion
    }
}
