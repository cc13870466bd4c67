/*
 * Builds the DataSet payloads this view model sends to the payment service for online and Apple
 * Pay orders, and works out a valid pickup time. The InitDataset methods each add named DataTables
 * to a DataSet the caller supplies. The matching Task methods serialize that DataSet to JSON,
 * store the facade, action and JSON in the shared fields sTargetFacade, sTargetAction and
 * dsParamsNew, and pass them to IRequestPaymentService.ProcessRequestForQOrder; on an exception
 * they return an empty string. A sale build records IDTransactionDetail, and a later void build on
 * the same instance points its update table back at that ID, so the sale must be built first.
 * GetPickupTimeValid moves a requested time onto 5-minute steps inside store hours and after the
 * minimum lead time, and RefreshPickupTime and SetPickupTimeCustom push the result to the label
 * and to the picker.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using SolveTro.Model;
using SolveTro.Model.Class.Payment;
using SolveTro.Model.RootObject;
using SolveTro.ObjectStatic;
using SolveTro.Utility;
using SolveTro.Utility.Common;
using SolveTro.Utility.Const;
using Const = SolveTro.Utility.Const;
using SolveTro.Utility.Enum;
using SolveTro.Utility.Logs;
using SolveTro.ViewModels.Base;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace SolveTro.ViewModels
{
    public partial class PaymentViewModel : ViewModelBase
    {
        #region TransactionDetail
        /// <summary>
        /// Starts from the gateway response in transactionDetail, overwrites the money, user and
        /// merchant fields from this view model's totals and AppSettings, and appends the entity as
        /// table "TransactionDetail". With isVoid it also appends "TransactionDetailForUpdate",
        /// which carries the ID of the earlier sale. It also sets SaleReceiptPaymentID and
        /// transactionDetailCurrent. Exceptions are only logged and there is no return value, so a
        /// failure can leave dataSet without these tables.
        /// </summary>
        private void InitDataset_USAePay_ForMerchant_TransactionDetail(DataSet dataSet, Model.Class.Payment.TransactionDetail transactionDetail, bool isVoid = false)
        {
            try
            {
                var transactionDetailEntity = new TransactionDetailEntity();
                // The response properties are copied first so the assignments below override them;
                // ZipCode and TableName keep the copied values unless the conditions further down
                // replace them.
                CopyInitObject.CopyObject<TransactionDetailEntity>(transactionDetail, ref transactionDetailEntity);

                // Every call makes a fresh ID, including the call that builds a void row.
                transactionDetailEntity.ID = Guid.NewGuid().ToString();
                // Only a sale stores its ID. A void call must leave IDTransactionDetail on the
                // sale so the update table below can target that sale.
                if (!isVoid)
                {
                    IDTransactionDetail = transactionDetailEntity.ID;
                }
                // Amount and AuthorizeAmount leave out the tip, while Total includes it. Example:
                // Total 20.00, TotalSVCFee 0.60 and TipAmount 3.00 give Amount 20.60, Total 23.60,
                // and AuthorizeAmount 20.60 for a sale or 0 for a void.
                transactionDetailEntity.Amount = Total + TotalSVCFee;
                transactionDetailEntity.AuthorizeAmount = isVoid ? decimal.Zero : (Total + TotalSVCFee);
                transactionDetailEntity.Total = Total + TotalSVCFee + TipAmount;
                transactionDetailEntity.Gratuity = TipAmount;
                transactionDetailEntity.SubTotal = TotalSubTotal;
                transactionDetailEntity.TaxAmount = TotalTax;
                transactionDetailEntity.DiscountAmount = TotalDiscount;
                transactionDetailEntity.TotalAmount = Total;
                transactionDetailEntity.PartyServiceFeeAmount = TotalParty;
                transactionDetailEntity.ServiceFee = TotalServiceFee;
                transactionDetailEntity.AreaFeeAmount = TotalArea;
                transactionDetailEntity.AutoGratuityAmount = TotalAutoGratuity;
                // ServiceCharge is the sum of the four fee parts stored just above. Example:
                // service fee 1.00, area 0.50, party 2.00 and auto gratuity 0 give 3.50.
                transactionDetailEntity.ServiceCharge = TotalServiceFee + TotalArea + TotalParty + TotalAutoGratuity;

                transactionDetailEntity.Date = Utility_Common.DateTimeServer;
                // Provider 0 stores only the last four characters of the entered CardNumber, so a
                // 16-digit entry ending 4242 becomes "xxxx4242". Other providers keep the number
                // from the response. If CardNumber is shorter than four characters, Substring
                // throws and the catch below ends the build.
                transactionDetailEntity.CardNumber = AppSettings._paymentGateway_Provider == 0 ? string.Format("xxxx{0}", CardNumber.Substring(CardNumber.Length - 4, 4)) : transactionDetail.CardNumber;
                transactionDetailEntity.CardType = transactionDetail.CardType;
                transactionDetailEntity.ExpDate = "XXXX";
                transactionDetailEntity.CCEntry = isVoid ? "Swiped" : "Keyed";

                transactionDetailEntity.BatchTotal = decimal.Zero;
                transactionDetailEntity.BatchStatus = string.Empty;
                transactionDetailEntity.ItemID = string.Empty;
                transactionDetailEntity.ShiftID = string.Empty;
                transactionDetailEntity.Register = string.Empty;
                // _paymentGateway_Provider 0 picks the USAePay settings here and in MerchantID,
                // MerchantServer and Pin; any other value picks the k-prefixed settings.
                transactionDetailEntity.RegisterID = AppSettings._paymentGateway_Provider == 0 ? AppSettings.USAePayMerchantID : AppSettings.kClientTransationKey;
                // The ticket fields are read from rootCurrent.saleReceipts, which must already be
                // set when this runs.
                transactionDetailEntity.TicketNumber = rootCurrent.saleReceipts.SaleReceiptNumber;

                transactionDetailEntity.TicketOrder = rootCurrent.saleReceipts.SaleReceiptOrder;

                transactionDetailEntity.MerchantID = AppSettings._paymentGateway_Provider == 0 ? AppSettings.USAePayMerchantID : AppSettings.kClientName;
                transactionDetailEntity.InvoiceNo = rootCurrent.saleReceipts.InvoiceNum;
                transactionDetailEntity.TranType = isVoid ? eTranType.VoidSale.ToString() : eTranType.Sale.ToString();
                transactionDetailEntity.TenderType = eTenderType.CreditCard.ToString();
                // Without a logged-in Employee, the SelfOrder employee is used instead; if both
                // are missing, UserID and Cashier end up null.
                transactionDetailEntity.UserID = AppSettings.Employee == null ? AppSettings.SelfOrder?.EmployeeID : AppSettings.Employee?.EmployeeID;
                transactionDetailEntity.Cashier = AppSettings.Employee == null ? AppSettings.SelfOrder?.EmployeeFirstName : AppSettings.Employee?.EmployeeFirstName;
                transactionDetailEntity.TranStatus = eTranStatus.ACTIVE.ToString();
                // Service fees are zeroed when MaxAmountPhone is 0 or when TotalAmount (Total,
                // before fees) is above it. Example: with MaxAmountPhone 100, a Total of 120 gets
                // no fees and a Total of 80 gets the fees computed below.
                if (AppSettings.MaxAmountPhone == decimal.Zero
                                     || transactionDetailEntity.TotalAmount > AppSettings.MaxAmountPhone)
                {
                    transactionDetailEntity.SVCFee = decimal.Zero;
                    transactionDetailEntity.SVCFeeForGratuity = decimal.Zero;
                    transactionDetailEntity.MerchantFeeForTip = decimal.Zero;
                }
                else
                {
                    // Flat mode charges the configured flat amount; the other mode uses the
                    // TotalSVCFee already computed for the order.
                    transactionDetailEntity.SVCFee = AppSettings.SVCFeeModePhone == (int)eSVCMode.SVCFlat ? AppSettings.SVCFlatAmountPhone : TotalSVCFee;
                    // With the inline tip, a custom tip gets its fee computed here, while a preset
                    // tip uses the precomputed rootCurrent.SVCTipCurrent. Flat mode gives 0 in
                    // both cases.
                    if (rootCurrent.IsUseTipInline)
                    {
                        if (rootCurrent.IsCustomeTip)
                        {
                            // The rate is DividePercent_SVC when AppSettings.MerchantFee is zero,
                            // and DividePercent_Merchant otherwise, rounded to cents with halves
                            // away from zero. Example: a 2.50 tip at 0.035 is 0.0875, which rounds
                            // to 0.09.
                            transactionDetailEntity.SVCFeeForGratuity = AppSettings.SVCFeeModePhone == (int)eSVCMode.SVCFlat ? decimal.Zero : Math.Round(TipAmount * (AppSettings.MerchantFee == decimal.Zero ? rootCurrent.DividePercent_SVC : rootCurrent.DividePercent_Merchant), 2, MidpointRounding.AwayFromZero); ;
                        }
                        else
                        {
                            transactionDetailEntity.SVCFeeForGratuity = AppSettings.SVCFeeModePhone == (int)eSVCMode.SVCFlat ? decimal.Zero : rootCurrent.SVCTipCurrent;
                        }
                    }
                    else
                    {
                        // Without the inline tip, the gratuity fee uses DividePercent_Merchant
                        // only when the mode is not flat and AppSettings.SVCFee is above zero;
                        // otherwise the rate is 0 and the result is 0.
                        transactionDetailEntity.SVCFeeForGratuity = Math.Round(TipAmount * (AppSettings.SVCFeeModePhone == (int)eSVCMode.SVCFlat ? decimal.Zero : (AppSettings.SVCFee > decimal.Zero) ? rootCurrent.DividePercent_Merchant : decimal.Zero), 2, MidpointRounding.AwayFromZero);
                    }

                    // In either mode this comes to TipAmount × DividePercent_Merchant rounded to
                    // cents. Example: a 3.00 tip at 0.03 gives 0.09.
                    transactionDetailEntity.MerchantFeeForTip = AppSettings.SVCFeeModePhone == (int)eSVCMode.SVCFlat ? Math.Round(TipAmount * rootCurrent.DividePercent_Merchant, 2, MidpointRounding.AwayFromZero) : Math.Round(TipAmount * rootCurrent.DividePercent_Merchant, 2, MidpointRounding.AwayFromZero);
                }
                // MerchantFee is computed outside the MaxAmountPhone branch, so it is set even
                // when the SVC fees were zeroed. Example: 20.60 × 0.03 = 0.618, which rounds to
                // 0.62.
                transactionDetailEntity.MerchantFee = AppSettings.SVCFeeModePhone == (int)eSVCMode.SVCFlat ? Math.Round((Total + TotalSVCFee) * rootCurrent.DividePercent_Merchant, 2, MidpointRounding.AwayFromZero) : Math.Round((Total + TotalSVCFee) * rootCurrent.DividePercent_Merchant, 2, MidpointRounding.AwayFromZero);
                transactionDetailEntity.ServerID = AppSettings.Employee == null ? AppSettings.SelfOrder?.EmployeeID : AppSettings.Employee?.EmployeeID;
                transactionDetailEntity.ServerName = string.Empty;
                transactionDetailEntity.WorkstationID = AppSettings.WorkStation?.WorkstationID;
                transactionDetailEntity.WorkstationName = string.Empty;
                transactionDetailEntity.IsTryVoidOpenTab = 0;
                transactionDetailEntity.TicketCaptured = string.Empty;
                transactionDetailEntity.AmountCaptured = -1;
                transactionDetailEntity.TipCaptured = -1;
                transactionDetailEntity.Email = AppSettings.UserInfo?.Email;
                transactionDetailEntity.Address = Street;
                // The view model's ZipCode is used only when the response did not already carry
                // one.
                if (string.IsNullOrEmpty(transactionDetailEntity.ZipCode))
                {
                    transactionDetailEntity.ZipCode = this.ZipCode;
                }
                transactionDetailEntity.MerchantServer = AppSettings._paymentGateway_Provider == 0 ? AppSettings.USAePayServerAddress : AppSettings.kAuthorisedAPI;
                transactionDetailEntity.Pin = AppSettings._paymentGateway_Provider == 0 ? AppSettings.USAePayPinCode : AppSettings.kClientTransationKey;
                transactionDetailEntity.IsPhone = true;
                //get creditCard info  for transactionDetail only
                transactionDetailEntity.CreditCardInfo = Utility_Common.GetCreditCardInforForTransaction(eTypeOrder.PICKUP, "0", AppSettings._paymentGateway_Provider == 0 ? "U" : "A");

                if (isVoid)
                {
                    transactionDetailEntity.Description = "Phone Auto Void When Order Error";
                }
                // lấy tên bàn
                if (!string.IsNullOrEmpty(rootCurrent.saleReceipts.TableID))
                {
                    // If ListAllTable is null or has no matching TableID, TableName keeps whatever
                    // was copied from the response.
                    var y = QOrderDBStatic.ListAllTable?.FirstOrDefault(o => o.TableID == rootCurrent.saleReceipts.TableID);
                    if (y != null)
                    {
                        transactionDetailEntity.TableName = y.TableName;
                    }
                }

                // On a void call this becomes the void row's ID, replacing the sale ID stored by
                // the earlier call.
                SaleReceiptPaymentID = transactionDetailEntity.ID;
                DataTable dt = new DataTable();
                dt = transactionDetailEntity.ObjectToDataTable();
                dt.TableName = "TransactionDetail";
                // Json.NET writes a DataSet keyed by table name, so this name is how the receiving
                // side finds the table. DataTableCollection rejects a second table with the same
                // name, so dataSet must not already contain "TransactionDetail"; if it does, the
                // exception ends up in the catch.
                dataSet.Tables.Add(dt);

                #region Update OldTransaction
                if (isVoid)
                {
                    dt = new DataTable();

                    // The update table holds an entity whose only set field is the ID of the
                    // earlier sale; every other property keeps its default value.
                    dt = new TransactionDetailEntity()
                    {
                        ID = IDTransactionDetail,
                    }.ObjectToDataTable();
                    dt.TableName = "TransactionDetailForUpdate";
                    dataSet.Tables.Add(dt);
                }
                #endregion
                // Keeps the last entity built, sale or void, for later steps in this view model.
                transactionDetailCurrent = transactionDetailEntity;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("InitDataset_USAePay_ForMerchant_TransactionDetail On Payment", ex);
            }
        }

        /// <summary>
        /// Builds the same kind of TransactionDetail table for Apple Pay. It keeps the response
        /// CardNumber as is, always uses the k-prefixed client settings whatever the provider, and
        /// asks for card info with "1" and "A". Amount, fee and void handling follow the same steps
        /// as the builder above, including the IDTransactionDetail hand-off from the sale to the
        /// void.
        /// </summary>
        private void InitDataset_ApplePay_ForMerchant_TransactionDetail(DataSet dataSet, Model.Class.Payment.TransactionDetail transactionDetail, bool isVoid = false)
        {
            try
            {
                var transactionDetailEntity = new TransactionDetailEntity();
                CopyInitObject.CopyObject<TransactionDetailEntity>(transactionDetail, ref transactionDetailEntity);

                transactionDetailEntity.ID = Guid.NewGuid().ToString();
                if (!isVoid)
                {
                    IDTransactionDetail = transactionDetailEntity.ID;
                }
                transactionDetailEntity.Amount = Total + TotalSVCFee;
                transactionDetailEntity.AuthorizeAmount = isVoid ? decimal.Zero : (Total + TotalSVCFee);
                transactionDetailEntity.Total = Total + TotalSVCFee + TipAmount;
                transactionDetailEntity.Gratuity = TipAmount;
                transactionDetailEntity.SubTotal = TotalSubTotal;
                transactionDetailEntity.TaxAmount = TotalTax;
                transactionDetailEntity.DiscountAmount = TotalDiscount;
                transactionDetailEntity.TotalAmount = Total;
                transactionDetailEntity.PartyServiceFeeAmount = TotalParty;
                transactionDetailEntity.ServiceFee = TotalServiceFee;
                transactionDetailEntity.AreaFeeAmount = TotalArea;
                transactionDetailEntity.AutoGratuityAmount = TotalAutoGratuity;
                transactionDetailEntity.ServiceCharge = TotalServiceFee + TotalArea + TotalParty + TotalAutoGratuity;

                transactionDetailEntity.Date = Utility_Common.DateTimeServer;
                // No masking is done here; the card number is stored exactly as the response
                // supplied it.
                transactionDetailEntity.CardNumber = transactionDetail.CardNumber;
                transactionDetailEntity.CardType = transactionDetail.CardType;
                transactionDetailEntity.ExpDate = "XXXX";
                transactionDetailEntity.CCEntry = isVoid ? "Swiped" : "Keyed";

                transactionDetailEntity.BatchTotal = decimal.Zero;
                transactionDetailEntity.BatchStatus = string.Empty;
                transactionDetailEntity.ItemID = string.Empty;
                transactionDetailEntity.ShiftID = string.Empty;
                transactionDetailEntity.Register = string.Empty;
                // RegisterID, MerchantID, MerchantServer and Pin all come from the k-prefixed
                // settings, with no check on _paymentGateway_Provider.
                transactionDetailEntity.RegisterID = AppSettings.kClientTransationKey;
                transactionDetailEntity.TicketNumber = rootCurrent.saleReceipts.SaleReceiptNumber;

                transactionDetailEntity.TicketOrder = rootCurrent.saleReceipts.SaleReceiptOrder;

                transactionDetailEntity.MerchantID = AppSettings.kClientName;
                transactionDetailEntity.InvoiceNo = rootCurrent.saleReceipts.InvoiceNum;
                transactionDetailEntity.TranType = isVoid ? eTranType.VoidSale.ToString() : eTranType.Sale.ToString();
                transactionDetailEntity.TenderType = eTenderType.CreditCard.ToString();
                transactionDetailEntity.UserID = AppSettings.Employee == null ? AppSettings.SelfOrder?.EmployeeID : AppSettings.Employee?.EmployeeID;
                transactionDetailEntity.Cashier = AppSettings.Employee == null ? AppSettings.SelfOrder?.EmployeeFirstName : AppSettings.Employee?.EmployeeFirstName;
                transactionDetailEntity.TranStatus = eTranStatus.ACTIVE.ToString();
                // Same fee cap as the builder above: fees are zeroed when MaxAmountPhone is 0 or
                // Total is above it.
                if (AppSettings.MaxAmountPhone == decimal.Zero
                                     || transactionDetailEntity.TotalAmount > AppSettings.MaxAmountPhone)
                {
                    transactionDetailEntity.SVCFee = decimal.Zero;
                    transactionDetailEntity.SVCFeeForGratuity = decimal.Zero;
                    transactionDetailEntity.MerchantFeeForTip = decimal.Zero;
                }
                else
                {
                    transactionDetailEntity.SVCFee = AppSettings.SVCFeeModePhone == (int)eSVCMode.SVCFlat ? AppSettings.SVCFlatAmountPhone : TotalSVCFee;
                    if (rootCurrent.IsUseTipInline)
                    {
                        if (rootCurrent.IsCustomeTip)
                        {
                            transactionDetailEntity.SVCFeeForGratuity = AppSettings.SVCFeeModePhone == (int)eSVCMode.SVCFlat ? decimal.Zero : Math.Round(TipAmount * (AppSettings.MerchantFee == decimal.Zero ? rootCurrent.DividePercent_SVC : rootCurrent.DividePercent_Merchant), 2, MidpointRounding.AwayFromZero); ;
                        }
                        else
                        {
                            transactionDetailEntity.SVCFeeForGratuity = AppSettings.SVCFeeModePhone == (int)eSVCMode.SVCFlat ? decimal.Zero : rootCurrent.SVCTipCurrent;
                        }
                    }
                    else
                    {
                        transactionDetailEntity.SVCFeeForGratuity = Math.Round(TipAmount * (AppSettings.SVCFeeModePhone == (int)eSVCMode.SVCFlat ? decimal.Zero : (AppSettings.SVCFee > decimal.Zero) ? rootCurrent.DividePercent_Merchant : decimal.Zero), 2, MidpointRounding.AwayFromZero);
                    }

                    transactionDetailEntity.MerchantFeeForTip = AppSettings.SVCFeeModePhone == (int)eSVCMode.SVCFlat ? Math.Round(TipAmount * rootCurrent.DividePercent_Merchant, 2, MidpointRounding.AwayFromZero) : Math.Round(TipAmount * rootCurrent.DividePercent_Merchant, 2, MidpointRounding.AwayFromZero);
                }
                // Computed outside the cap branch. Example: Total 50 plus a 1.50 fee at 0.03 is
                // 1.545, which rounds to 1.55.
                transactionDetailEntity.MerchantFee = AppSettings.SVCFeeModePhone == (int)eSVCMode.SVCFlat ? Math.Round((Total + TotalSVCFee) * rootCurrent.DividePercent_Merchant, 2, MidpointRounding.AwayFromZero) : Math.Round((Total + TotalSVCFee) * rootCurrent.DividePercent_Merchant, 2, MidpointRounding.AwayFromZero);
                transactionDetailEntity.ServerID = AppSettings.Employee == null ? AppSettings.SelfOrder?.EmployeeID : AppSettings.Employee?.EmployeeID;
                transactionDetailEntity.ServerName = string.Empty;
                transactionDetailEntity.WorkstationID = AppSettings.WorkStation?.WorkstationID;
                transactionDetailEntity.WorkstationName = string.Empty;
                transactionDetailEntity.IsTryVoidOpenTab = 0;
                transactionDetailEntity.TicketCaptured = string.Empty;
                transactionDetailEntity.AmountCaptured = -1;
                transactionDetailEntity.TipCaptured = -1;
                transactionDetailEntity.Email = AppSettings.UserInfo?.Email;
                transactionDetailEntity.Address = Street;
                if (string.IsNullOrEmpty(transactionDetailEntity.ZipCode))
                {
                    transactionDetailEntity.ZipCode = this.ZipCode;
                }

                transactionDetailEntity.MerchantServer = AppSettings.kAuthorisedAPI;
                transactionDetailEntity.Pin = AppSettings.kClientTransationKey;
                transactionDetailEntity.IsPhone = true;
                //get creditCard info  for transactionDetail only
                transactionDetailEntity.CreditCardInfo = Utility_Common.GetCreditCardInforForTransaction(eTypeOrder.PICKUP, "1", "A");

                if (isVoid)
                {
                    transactionDetailEntity.Description = "Phone Auto Void When Order Error";
                }
                // lấy tên bàn
                if (!string.IsNullOrEmpty(rootCurrent.saleReceipts.TableID))
                {
                    var y = QOrderDBStatic.ListAllTable?.FirstOrDefault(o => o.TableID == rootCurrent.saleReceipts.TableID);
                    if (y != null)
                    {
                        transactionDetailEntity.TableName = y.TableName;
                    }
                }

                SaleReceiptPaymentID = transactionDetailEntity.ID;
                var dt = new DataTable();
                dt = transactionDetailEntity.ObjectToDataTable();
                dt.TableName = "TransactionDetail";
                dataSet.Tables.Add(dt);

                #region Update OldTransaction
                // Needs a non-void call to have run earlier on this instance; otherwise
                // IDTransactionDetail holds whatever it held before.
                if (isVoid)
                {
                    dt = new DataTable();

                    dt = new TransactionDetailEntity()
                    {
                        ID = IDTransactionDetail,
                    }.ObjectToDataTable();
                    dt.TableName = "TransactionDetailForUpdate";
                    dataSet.Tables.Add(dt);
                }
                #endregion

                transactionDetailCurrent = transactionDetailEntity;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("InitDataset_ApplePay_ForMerchant_TransactionDetail On Payment", ex);
            }
        }

        /// <summary>
        /// Sends a DataSet built by InitDataset_UpdateTicketNumber_TransactionDetail to the
        /// Merchant facade. The shared target fields keep these values after the call, until the
        /// next request overwrites them.
        /// </summary>
        private async Task<string> Task_UpdateTicketNumber_TransactionDetail(DataSet dataSet)
        {
            try
            {
                string sParams = JsonConvert.SerializeObject(dataSet);

                // Target...
                sTargetFacade = "Merchant";
                sTargetAction = "UpdateTicketNumberTransactionDetail";

                dsParamsNew = sParams;
                // The service's string reply is returned unchanged. Any exception, including one
                // from serialization, gives an empty string, so callers treat empty as failure.
                return await DependencyService.Get<Contracts.Base.IRequestPaymentService>().ProcessRequestForQOrder(sTargetFacade, sTargetAction, dsParamsNew);

            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("Task_UpdateTicketNumber_TransactionDetail", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Builds a one-row table with just ID and TicketNumber. Columns added by name alone are
        /// string-typed. The table reuses the name "TransactionDetail", so it cannot share a
        /// DataSet with the full row built above.
        /// </summary>
        private void InitDataset_UpdateTicketNumber_TransactionDetail(DataSet dataSet, string TransactionDetailID, string TicketNumber)
        {
            try
            {
                DataTable dt = new DataTable();
                dt.TableName = "TransactionDetail";

                dt.Columns.Add("ID");
                dt.Columns.Add("TicketNumber");

                dt.Rows.Add(new object[] { TransactionDetailID, TicketNumber });

                dataSet.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("InitDataset_USAePay_ForMerchant_TransactionDetail On Payment", ex);
            }
        }

        /// <summary>
        /// Same shape as the ticket-number table, with TicketOrder in place of TicketNumber and the
        /// same "TransactionDetail" name.
        /// </summary>
        private void InitDataset_UpdateTicketOrder_TransactionDetail(DataSet dataSet, string TransactionDetailID, string TicketOrder)
        {
            try
            {
                DataTable dt = new DataTable();
                dt.TableName = "TransactionDetail";

                dt.Columns.Add("ID");
                dt.Columns.Add("TicketOrder");

                dt.Rows.Add(new object[] { TransactionDetailID, TicketOrder });

                dataSet.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("InitDataset_UpdateTicketOrder_TransactionDetail On Payment", ex);
            }
        }

        /// <summary>
        /// Sends the ticket-order DataSet to the Merchant facade with the
        /// UpdateTicketOrderTransactionDetail action; an exception gives an empty string.
        /// </summary>
        private async Task<string> Task_UpdateTicketOrder_TransactionDetail(DataSet dataSet)
        {
            try
            {
                string sParams = JsonConvert.SerializeObject(dataSet);

                // Target...
                sTargetFacade = "Merchant";
                sTargetAction = "UpdateTicketOrderTransactionDetail";

                dsParamsNew = sParams;
                return await DependencyService.Get<Contracts.Base.IRequestPaymentService>().ProcessRequestForQOrder(sTargetFacade, sTargetAction, dsParamsNew);

            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("Task_UpdateTicketOrder_TransactionDetail", ex);
                return string.Empty;
            }
        }

        #endregion TransactionDetail

        #region USAePay
        /// <summary>
        /// Fills the "Params" table for a keyed card sale. The charged amount is the credit balance
        /// plus the tip, e.g. 20.60 + 3.00 = 23.60. This method has no try/catch, so an exception
        /// reaches the caller.
        /// </summary>
        private void InitDatasetForUSAePay(DataSet dataSet)
        {
            // InvNum is 13 digits from the device's local clock (month through milliseconds, no
            // year), not from the server time used elsewhere, so the same value can come back in a
            // later year.
            var paramsUSAePay = new ParamUSAePay()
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
            DataTable dt = new DataTable();
            dt = paramsUSAePay.ObjectToDataTable();
            dt.TableName = "Params";
            dataSet.Tables.Add(dt);
        }

        /// <summary>
        /// Runs a sale through the USAePay facade with the DataSet from InitDatasetForUSAePay; an
        /// exception gives an empty string.
        /// </summary>
        private async Task<string> Task_PaymentUSAePay(DataSet dataSet)
        {
            try
            {
                string sParams = JsonConvert.SerializeObject(dataSet);

                // Target...
                sTargetFacade = "USAePay";
                sTargetAction = "sale";

                dsParamsNew = sParams;
                return await DependencyService.Get<Contracts.Base.IRequestPaymentService>().ProcessRequestForQOrder(sTargetFacade, sTargetAction, dsParamsNew);

            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("Task_PaymentUSAePay", ex);
                return string.Empty;
            }
        }
        #endregion USAePay

        #region Credit Card
        /// <summary>
        /// The caller chooses the facade, so one method serves any gateway whose sale uses the
        /// action "sale"; an exception gives an empty string.
        /// </summary>
        private async Task<string> Task_PayByCreditCard(DataSet dataSet, string sFacade)
        {
            try
            {
                string sParams = JsonConvert.SerializeObject(dataSet);

                // Target...
                sTargetFacade = sFacade;
                sTargetAction = "sale";

                dsParamsNew = sParams;
                return await DependencyService.Get<Contracts.Base.IRequestPaymentService>().ProcessRequestForQOrder(sTargetFacade, sTargetAction, dsParamsNew);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("Task_PayByCreditCard on PaymentViewModel :  ", ex);
                return string.Empty;
            }
        }
        #endregion Credit Card

        #region USAePay
        /// <summary>
        /// The void needs only the server, merchant, PIN and the reference number of the earlier
        /// sale, so RefNumUSAePay must be set from that sale's result before this is called.
        /// </summary>
        private void InitDatasetForVOIDUSAePay(DataSet dataSet)
        {
            var paramsUSAePay = new ParamUSAePay()
            {
                ServerAddress = AppSettings.USAePayServerAddress,
                MerchantID = AppSettings.USAePayMerchantID,
                PinCode = AppSettings.USAePayPinCode,
                RefNo = RefNumUSAePay,
            };
            DataTable dt = new DataTable();
            dt = paramsUSAePay.ObjectToDataTable();
            dt.TableName = "Params";
            dataSet.Tables.Add(dt);
        }

        /// <summary>
        /// Sends the void DataSet to the USAePay facade with action "void". An empty string means
        /// an exception was raised, not a declined void.
        /// </summary>
        private async Task<string> Task_VOIDPaymentUSAePay(DataSet dataSet)
        {
            try
            {
                string sParams = JsonConvert.SerializeObject(dataSet);

                // Target...
                sTargetFacade = "USAePay";
                sTargetAction = "void";

                dsParamsNew = sParams;
                return await DependencyService.Get<Contracts.Base.IRequestPaymentService>().ProcessRequestForQOrder(sTargetFacade, sTargetAction, dsParamsNew);

            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("Task_VOIDPaymentUSAePay", ex);
                return string.Empty;
            }
        }
        #endregion USAePay

        #region Payment
        /// <summary>
        /// Action button on Payment page
        /// </summary>
        /// <param name="obj"></param>
        private void Payment(object obj)
        {
            // Dispatches on the method stored in AppSettings.paymentMethod. GOOGLE_PAY and any
            // unknown value do nothing, so pressing the button in that state has no effect.
            switch (AppSettings.paymentMethod)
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

        #region Validate Input
        /// <summary>
        /// Sets every error flag before returning, so the view can show all invalid fields at once,
        /// and returns true only when none are set. When PaymentOnPickupForPhoneApp is on, the card
        /// number, CVV and expiry flags are not touched; they keep their previous values and still
        /// count in the result.
        /// </summary>
        private bool IsValidPayment()
        {
            try
            {
                HasErrorCardName = string.IsNullOrEmpty(CardName);
                if (!AppSettings.PaymentOnPickupForPhoneApp)
                {
                    // Only the length is checked here, at least 12 characters; digits are not
                    // checked.
                    HasErrorCardNumber = string.IsNullOrEmpty(CardNumber) || CardNumber.Length < 12;
                    if (string.IsNullOrEmpty(CVV))
                    {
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
                    // The expiry must be exactly four characters in MMYY form, e.g. "0927".
                    HasErrorExpDate = string.IsNullOrEmpty(ExpDate) || ExpDate.Length != 4;
                    if (!HasErrorExpDate && ExpDate.Length == 4)
                    {
                        // A non-digit character makes int.Parse throw; the catch then returns
                        // false without changing the remaining flags.
                        var month = int.Parse(ExpDate.Substring(0, 2));
                        var year = int.Parse(ExpDate.Substring(2, 2));
                        // The year is compared as two digits. For example, 24 is rejected while
                        // the current year is 25, and so is a month already past this year.
                        var currentYear = int.Parse(DateTime.Today.ToString("yy"));
                        // The month must be 1 through 12, so "1327" is rejected even though the
                        // year is valid.
                        HasErrorExpDate = (month < 1 || month > 12 || year < currentYear || (year == currentYear && month < DateTime.Today.Month));
                    }
                }
                // The phone is checked in both modes and must pass
                // RegexUtilities.IsValidPhoneNumber.
                HasErrorPhone = string.IsNullOrEmpty(Phone) || !Utility.RegexUtilities.IsValidPhoneNumber(Phone);

                return !(HasErrorCardName || HasErrorCardNumber || HasErrorCVV || HasErrorExpDate || HasErrorPhone);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("IsValidPayment On PaymentViewModel", ex);
                return false;
            }
        }
        #endregion Validate Input
        #endregion Payment

        /// <summary>
        /// Returns value, moved when needed onto a 5-minute step that is inside the store's open
        /// hours and no earlier than server time plus TimeForPickUpFromCurrentTime. Whenever it
        /// moves the time, it sets ReloadDataSourcePickupTime. The lead-time clamp applies only
        /// when value falls on the server's current date.
        /// </summary>
        private DateTime GetPickupTimeValid(DateTime value)
        {
            try
            {
                int _MinuteFromSection = 0;
                int _MinuteFromMod = 0;
                DateTime _CurrentTimeServer = Utility_Common.DateTimeServer;
                DateTime timetmp;

                if (value.Date == Utility_Common.DateTimeServer.Date)
                {
                    _CurrentTimeServer = Utility_Common.DateTimeServer.AddMinutes(AppSettings.TimeForPickUpFromCurrentTime);

                    // Only the time of day is compared, since the date was matched just above.
                    if (value.TimeOfDay < _CurrentTimeServer.TimeOfDay)
                    {
                        _MinuteFromSection = _CurrentTimeServer.Minute / 5;
                        _MinuteFromMod = _CurrentTimeServer.Minute % 5;

                        timetmp = new DateTime(_CurrentTimeServer.Year, _CurrentTimeServer.Month, _CurrentTimeServer.Day, _CurrentTimeServer.Hour, 0, 0);
                        // Rounds the earliest allowed minute up to the next multiple of 5.
                        // Example: server time 14:07 plus a 20-minute lead is 14:27; 27/5 = 5 with
                        // remainder 2, so the result is 14:00 + 25 + 5 = 14:30. Minute 58 gives
                        // 60, which rolls into the next hour.
                        value = timetmp.AddMinutes(_MinuteFromSection * 5 + (_MinuteFromMod > 0 ? 5 : 0));

                        ReloadDataSourcePickupTime = true;
                    }
                }

                // If the weekday has no open periods, the store-hour checks and the final
                // lead-time check are skipped, and value is returned after only the first clamp.
                List<StoreTimeOpenAndDetail> list_storeTime = Utility_Common.GetList_OpenTime_ByDayOfWeek(value.DayOfWeek);
                if (list_storeTime != null && list_storeTime.Count > 0)
                {
                    if (list_storeTime.Count == 1)
                    {
                        StoreTimeOpenAndDetail storeTime = list_storeTime[0];
                        // A missing hour or minute counts as 0, so a period with no values opens
                        // and closes at midnight.
                        DateTime timeFrom = (value.Date.AddHours(storeTime.FromHour.GetValueOrDefault())).AddMinutes(storeTime.FromMinute.GetValueOrDefault());
                        DateTime timeTo = (value.Date.AddHours(storeTime.ToHour.GetValueOrDefault())).AddMinutes(storeTime.ToMinute.GetValueOrDefault());

                        // A time at or before opening moves to opening rounded up to 5 minutes.
                        // Example: opening at 10:03 gives 10:05.
                        if (value.TimeOfDay <= timeFrom.TimeOfDay)
                        {
                            _MinuteFromSection = timeFrom.Minute / 5;
                            _MinuteFromMod = timeFrom.Minute % 5;

                            timetmp = new DateTime(timeFrom.Year, timeFrom.Month, timeFrom.Day, timeFrom.Hour, 0, 0);
                            value = timetmp.AddMinutes(_MinuteFromSection * 5 + (_MinuteFromMod > 0 ? 5 : 0));

                            ReloadDataSourcePickupTime = true;
                        }
                        else if (value.TimeOfDay >= timeTo.TimeOfDay)
                        {
                            _MinuteFromSection = timeTo.Minute / 5;
                            _MinuteFromMod = 0;

                            timetmp = new DateTime(timeTo.Year, timeTo.Month, timeTo.Day, timeTo.Hour, 0, 0);
                            value = timetmp.AddMinutes(_MinuteFromSection * 5 + (_MinuteFromMod > 0 ? 5 : 0));

                            ReloadDataSourcePickupTime = true;
                        }
                    }
                    else
                    {
                        // With several periods, the earliest opening and the latest closing form
                        // one window; a time in a gap between periods is kept as is.
                        DateTime timeFrom = DateTime.MinValue;
                        DateTime timeTo = DateTime.MinValue;
                        DateTime timeFrom_Final = DateTime.MinValue;
                        DateTime timeTo_Final = DateTime.MinValue;

                        foreach (StoreTimeOpenAndDetail storeTime in list_storeTime)
                        {
                            timeFrom = (value.Date.AddHours(storeTime.FromHour.GetValueOrDefault())).AddMinutes(storeTime.FromMinute.GetValueOrDefault());
                            timeTo = (value.Date.AddHours(storeTime.ToHour.GetValueOrDefault())).AddMinutes(storeTime.ToMinute.GetValueOrDefault());

                            // DateTime.MinValue marks "not set yet", so the first period always
                            // sets both bounds.
                            if (timeFrom_Final == DateTime.MinValue || timeFrom_Final > timeFrom)
                            {
                                timeFrom_Final = timeFrom;
                            }

                            if (timeTo_Final == DateTime.MinValue || timeTo_Final < timeTo)
                            {
                                timeTo_Final = timeTo;
                            }
                        }

                        // The lead-time clamp runs before the window check, so a time pushed
                        // forward by the lead can still be snapped to opening.
                        if (value.Date == Utility_Common.DateTimeServer.Date)
                        {
                            _CurrentTimeServer = Utility_Common.DateTimeServer.AddMinutes(AppSettings.TimeForPickUpFromCurrentTime);

                            if (value.TimeOfDay < _CurrentTimeServer.TimeOfDay)
                            {
                                _MinuteFromSection = _CurrentTimeServer.Minute / 5;
                                _MinuteFromMod = _CurrentTimeServer.Minute % 5;

                                timetmp = new DateTime(_CurrentTimeServer.Year, _CurrentTimeServer.Month, _CurrentTimeServer.Day, _CurrentTimeServer.Hour, 0, 0);
                                value = timetmp.AddMinutes(_MinuteFromSection * 5 + (_MinuteFromMod > 0 ? 5 : 0));

                                ReloadDataSourcePickupTime = true;
                            }
                        }

                        if (value.TimeOfDay <= timeFrom_Final.TimeOfDay)
                        {
                            _MinuteFromSection = timeFrom_Final.Minute / 5;
                            _MinuteFromMod = timeFrom_Final.Minute % 5;

                            timetmp = new DateTime(timeFrom_Final.Year, timeFrom_Final.Month, timeFrom_Final.Day, timeFrom_Final.Hour, 0, 0);
                            value = timetmp.AddMinutes(_MinuteFromSection * 5 + (_MinuteFromMod > 0 ? 5 : 0));

                            ReloadDataSourcePickupTime = true;
                        }
                        else if (value.TimeOfDay >= timeTo_Final.TimeOfDay)
                        {
                            _MinuteFromSection = timeTo_Final.Minute / 5;
                            _MinuteFromMod = 0;

                            timetmp = new DateTime(timeTo_Final.Year, timeTo_Final.Month, timeTo_Final.Day, timeTo_Final.Hour, 0, 0);
                            value = timetmp.AddMinutes(_MinuteFromSection * 5 + (_MinuteFromMod > 0 ? 5 : 0));

                            ReloadDataSourcePickupTime = true;
                        }
                    }

                    // The lead-time clamp runs once more after snapping, because snapping to
                    // opening or closing can land before the earliest allowed time. Here the lead
                    // time wins: with closing at 21:00 and now plus the lead at 21:10, the result
                    // is 21:10, past closing.
                    if (value.Date == Utility_Common.DateTimeServer.Date)
                    {
                        _CurrentTimeServer = Utility_Common.DateTimeServer.AddMinutes(AppSettings.TimeForPickUpFromCurrentTime);

                        if (value.TimeOfDay < _CurrentTimeServer.TimeOfDay)
                        {
                            _MinuteFromSection = _CurrentTimeServer.Minute / 5;
                            _MinuteFromMod = _CurrentTimeServer.Minute % 5;

                            timetmp = new DateTime(_CurrentTimeServer.Year, _CurrentTimeServer.Month, _CurrentTimeServer.Day, _CurrentTimeServer.Hour, 0, 0);
                            value = timetmp.AddMinutes(_MinuteFromSection * 5 + (_MinuteFromMod > 0 ? 5 : 0));

                            ReloadDataSourcePickupTime = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On an exception, value is returned with whatever changes were made before the
                // throw.
                BraroLioQOderLogger.Error("ReceivedDate On PaymentViewModel", ex);
            }

            return value;
        }

        /// <summary>
        /// The server time is refreshed before it is read, so the default is the earliest valid
        /// pickup from the current server time; the label and picker are then updated from
        /// ReceivedDate.
        /// </summary>
        public void SetPickupTimeDefault()
        {
            Utility_Common.InitDateTimeFromServer();
            ReceivedDate = GetPickupTimeValid(Utility_Common.DateTimeServer);
            RefreshPickupTime();
        }

        /// <summary>
        /// Sets ReceivedDateString from ReceivedDate: "Closed" when that day or hour is closed,
        /// otherwise a today, tomorrow or dated label. SetPickupTimeCustom runs even when the
        /// result is "Closed".
        /// </summary>
        public void RefreshPickupTime()
        {
            try
            {
                Utility_Common.InitDateTimeFromServer();

                if (!Utility_Common.CheckOpenCloseWithDay(ReceivedDate.DayOfWeek))
                {
                    ReceivedDateString = "Closed";
                }
                else
                {
                    List<StoreTimeOpenAndDetail> listStoreTime = Utility_Common.GetList_OpenTime_ByDayOfWeek(ReceivedDate.DayOfWeek);
                    if (listStoreTime != null)
                    {
                        // Periods are sorted by SortStoreOpenTime, with a missing value counted as
                        // 0, before the hour check. A null list is passed on to the check
                        // unchanged.
                        listStoreTime = listStoreTime.OrderBy(o => o.SortStoreOpenTime.GetValueOrDefault()).ToList();
                    }

                    if (!Utility_Common.CheckOpenCloseWithHour(listStoreTime, ReceivedDate, true))
                    {
                        ReceivedDateString = "Closed";
                    }
                    else if (ReceivedDate.Date == Utility_Common.DateTimeServer.Date)
                    {
                        ReceivedDateString = "Ready to pickup today at " + ReceivedDate.ToString(constFormat.GetFormatTimePickerNoSpace());
                    }
                    else if (ReceivedDate.Date == Utility_Common.DateTimeServer.Date.AddDays(1).Date)
                    {
                        ReceivedDateString = "Ready to pickup tomorrow at " + ReceivedDate.ToString(constFormat.GetFormatTimePickerNoSpace());
                    }
                    else
                    {
                        ReceivedDateString = "Ready to pickup " + ReceivedDate.ToString(constFormat.GetFormatDatePicker()) + " at " + ReceivedDate.ToString(constFormat.GetFormatTimePickerNoSpace());
                    }
                }

                SetPickupTimeCustom();
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("RefreshPickupTime On PaymentViewModel", ex);
            }
        }

        /// <summary>
        /// StartDate holds two entries, the date string and then the time string, in the picker's
        /// formats. An empty or null collection is replaced with a new one. Otherwise both entries
        /// are replaced in place and a property change is raised explicitly, so a collection with
        /// fewer than two items throws and the error is logged.
        /// </summary>
        public void SetPickupTimeCustom()
        {
            try
            {
                if (this.StartDate == null || StartDate.Count == 0)
                {
                    ObservableCollection<object> temp = new ObservableCollection<object>();
                    temp = new ObservableCollection<object>();
                    temp.Add(ReceivedDate.ToString(Const.constFormat.GetFormatDatePicker()));
                    temp.Add(ReceivedDate.ToString(Const.constFormat.GetFormatTimePicker()));
                    StartDate = temp;
                }
                else
                {
                    StartDate[0] = ReceivedDate.ToString(Const.constFormat.GetFormatDatePicker());
                    StartDate[1] = ReceivedDate.ToString(Const.constFormat.GetFormatTimePicker());
                    OnPropertyChanged("StartDate");
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("SetPickupTimeCustom On PaymentViewModel", ex);
            }
        }

        /// <summary>
        /// Does the reverse of SetPickupTimeCustom. It joins the picker's date and time strings and
        /// runs the result through GetPickupTimeValid again, so edits made in the picker are
        /// clamped the same way. A null StartDate or any exception returns the device's
        /// DateTime.Now without validation.
        /// </summary>
        public DateTime GetDateTimeCustom()
        {
            try
            {
                if (StartDate == null)
                {
                    return DateTime.Now;
                }

                DateTime pickupDate = DateTime.Today;
                TimeSpan pickupTime = DateTime.Now.TimeOfDay;

                DateTime.TryParse(StartDate[0].ToString(), out pickupDate);
                // The time must match GetFormatTimePicker exactly under the invariant culture; a
                // mismatch throws and falls to the catch.
                pickupTime = DateTime.ParseExact(StartDate[1].ToString(), Const.constFormat.GetFormatTimePicker(), CultureInfo.InvariantCulture).TimeOfDay;

                return GetPickupTimeValid(pickupDate.Add(pickupTime));
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("GetDateTimeCustom On PaymentViewModel", ex);
                return DateTime.Now;
            }
        }
    }
}
