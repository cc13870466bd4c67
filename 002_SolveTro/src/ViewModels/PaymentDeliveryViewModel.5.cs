/*
 * Builds the data sets that a printer service turns into sale, store and customer receipts, sends
 * them as print requests, and adds helpers for re-reading a receipt, recording a paid order that
 * failed, and sending an SMS. The two Init methods first refresh rootCurrent from receiptService,
 * at most once while _IsGetForPrint stays true. They then flatten the store, workstation, receipt
 * header, lines, payments, a tips placeholder, a ParamsInfo row and the configuration into named
 * tables. Each Result_ method serializes a DataSet to JSON and passes it to IRequestService
 * through the shared fields sTargetFacade, sTargetAction and dsParamsNew. Each Print method runs
 * on a background thread, reads the RootResultPrinter reply, shows a failure dialog when it is not
 * "1", and clears IsBusy on the main thread.
 */
using SolveTro.Contracts.Base;
using SolveTro.Model;
using SolveTro.Model.Class;
using SolveTro.Model.Class.OrderOnline;
using SolveTro.Model.Class.Payment;
using SolveTro.Model.RootObject;
using SolveTro.Model.RootObject.Printer;
using SolveTro.Models;
using SolveTro.ObjectStatic;
using SolveTro.Services.Data;
using SolveTro.Services.OrderOnline;
using SolveTro.Utility;
using SolveTro.Utility.Common;
using SolveTro.Utility.Logs;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using SolveTro.Utility.Enum;

namespace SolveTro.ViewModels
{
    public partial class PaymentDeliveryViewModel : Base.ViewModelBase
    {
        /// <summary>
        /// Returns nine tables: Stores, Workstation, SaleReceipts, SaleReceiptDetails,
        /// SaleReceiptPaymentDetail, PaymentMethodDetail, SuggestedTips, ParamsInfo and
        /// Configuration. Its ParamsInfo row takes the cashier name, phone and fees from the
        /// receipt header and carries a PrinterName column. InitForPrint_SaleReceipt fills that row
        /// from view-model totals instead.
        /// </summary>
        private DataSet InitForGetTemplate_Receipt()
        {
            DataSet dataSet = new DataSet();
            DataTable dataTable;
            // The server is asked only while _IsGetForPrint is false, and both Init methods share
            // this flag. Whichever runs first does the fetch. Later calls reuse rootCurrent as it
            // stands until something else clears the flag.
            if (!_IsGetForPrint)
            {
                RootFindReceipt root = new RootFindReceipt();
                // FindReceiptById returns JSON text. If Newtonsoft yields null, for example for an
                // empty string, the else branch runs and the flag stays false, so the next call
                // tries again.
                root = JsonConvert.DeserializeObject<RootFindReceipt>(receiptService.FindReceiptById(rootCurrent.saleReceipts.SaleReceiptID));
                if (root != null)
                {
                    if (root.SaleReceipts != null && root.SaleReceipts.Count > 0)
                    {
                        // The header is replaced only when the server returns at least one. The
                        // detail list keeps the lines already held when none come back; the
                        // payment lists below are replaced even when they come back null.
                        rootCurrent.saleReceipts = root.SaleReceipts[0];
                    }
                    rootCurrent.saleReceiptDetails = root.SaleReceiptDetails ?? rootCurrent.saleReceiptDetails;
                    rootCurrent.SaleReceiptPaymentDetails = root.SaleReceiptPaymentDetails;
                    rootCurrent.PaymentMethodDetails = root.PaymentMethodDetails;
                    resultReceiptCurrent = root;
                    // The loop needs saleReceiptDetails to be non-null, which holds only when the
                    // server or the earlier state supplied a list. Indent is copied from the
                    // cached item list by ItemID. A line whose item is not cached keeps the Indent
                    // it already has.
                    foreach (SaleReceiptDetails details in rootCurrent.saleReceiptDetails)
                    {
                        Model.Item item = QOrderDBStatic.ListAllItem.FirstOrDefault(o => o.ItemID == details.ItemID);
                        if (item != null)
                        {
                            details.Indent = item.Indent;
                        }
                    }
                    // The flag is set only after a successful parse, so a failed lookup never
                    // stops a retry.
                    _IsGetForPrint = true;
                }
                else
                {
                    resultReceiptCurrent = null;
                }
            }
            // The server may send null payment lists, and null is stored as is above. Swapping in
            // empty lists means tables five and six are always built from a list.
            if (rootCurrent.SaleReceiptPaymentDetails == null)
            {
                rootCurrent.SaleReceiptPaymentDetails = new System.Collections.Generic.List<SaleReceiptPaymentDetail>();
            }
            if (rootCurrent.PaymentMethodDetails == null)
            {
                rootCurrent.PaymentMethodDetails = new System.Collections.Generic.List<PaymentMethodDetail>();
            }
            // A null or empty TableID is written as the Guid.Empty text before the header is
            // flattened, so the SaleReceipts table gets a value in that column.
            if (rootCurrent.saleReceipts != null && string.IsNullOrEmpty(rootCurrent.saleReceipts.TableID))
            {
                rootCurrent.saleReceipts.TableID = Guid.Empty.ToString();
            }
            //DATA1-Stores
            dataTable = new DataTable();
            StoreModel store = new StoreModel();
            // The store settings are kept as JSON in AppSettings.Store and flattened here into a
            // table with the store's fields.
            dataTable = ConvertObjectVsDataTable.ObjectToDataTable(JsonConvert.DeserializeObject<StoreModel>(AppSettings.Store));
            dataTable.TableName = "Stores";
            dataSet.Tables.Add(dataTable);

            //DATA2-Workstation
            dataTable = new DataTable();
            dataTable = ConvertObjectVsDataTable.ObjectToDataTable(rootCurrent.workstation);
            dataTable.TableName = "Workstation";
            dataSet.Tables.Add(dataTable);

            //DATA3-SaleReceipts
            dataTable = new DataTable();
            dataTable = ConvertObjectVsDataTable.ObjectToDataTable(rootCurrent.saleReceipts);
            dataTable.TableName = "SaleReceipts";
            dataSet.Tables.Add(dataTable);

            //DATA4-SaleReceiptDetails
            dataTable = new DataTable();
            dataTable = ConvertObjectVsDataTable.ListObjectToDataTable(rootCurrent.saleReceiptDetails);
            dataTable.TableName = "SaleReceiptDetails";
            dataSet.Tables.Add(dataTable);

            //DATA5-SaleReceiptPaymentDetail
            dataTable = new DataTable();
            dataTable = ConvertObjectVsDataTable.ListObjectToDataTable(rootCurrent.SaleReceiptPaymentDetails);
            dataTable.TableName = "SaleReceiptPaymentDetail";
            dataSet.Tables.Add(dataTable);

            //DATA6-PaymentMethodDetail
            dataTable = new DataTable();
            dataTable = ConvertObjectVsDataTable.ListObjectToDataTable(rootCurrent.PaymentMethodDetails);
            dataTable.TableName = "PaymentMethodDetail";
            dataSet.Tables.Add(dataTable);

            //DATA7-SuggestedTips
            dataTable = new DataTable();
            // This table has one row with an empty SuggestedTips value, so a tips section in the
            // template finds a row but prints nothing.
            dataTable.Columns.Add("SuggestedTips");
            DataRow row = dataTable.NewRow();
            row["SuggestedTips"] = string.Empty;
            dataTable.Rows.Add(row);
            dataTable.TableName = "SuggestedTips";
            dataSet.Tables.Add(dataTable);

            //DATA8 - ParamsInfo
            dataTable = new DataTable();
            // ParamsInfo is a single row of print options. Every column added without a type holds
            // strings, the DataTable default, and only ExtraFee is typed decimal.
            dataTable.Columns.Add("empName");
            dataTable.Columns.Add("WorkstationID");
            dataTable.Columns.Add("ReceiptType");
            dataTable.Columns.Add("TotalTendered");
            dataTable.Columns.Add("TotalChange");
            dataTable.Columns.Add("isPreview");
            dataTable.Columns.Add("custPhone");
            dataTable.Columns.Add("custAddress");
            dataTable.Columns.Add("TableName");
            dataTable.Columns.Add("ExtraFee", typeof(decimal));
            dataTable.Columns.Add("DeliveryFee");
            dataTable.Columns.Add("printChild");
            dataTable.Columns.Add("iNumberOfCopy");
            dataTable.Columns.Add("EmployeeNamePaid");
            dataTable.Columns.Add("PrinterName");
            row = dataTable.NewRow();
            // CashierID is compared with EmployeeID directly, while EmployeePaidID is matched
            // against EmployeeID.ToString(). An id with no matching employee gives a null name
            // through the ?. operator.
            string nameCashier = QOrderDBStatic.ListAllEmployee.Find(o => o.EmployeeID == rootCurrent.saleReceipts.CashierID)?.EmployeeFirstName;
            string nameEmployeePaid = QOrderDBStatic.ListAllEmployee.Find(o => o.EmployeeID.ToString() == rootCurrent.saleReceipts.EmployeePaidID)?.EmployeeFirstName;
            // A payer who is also the cashier is not printed twice. For example, cashier "Ann" and
            // payer "Ann" give EmployeeNamePaid "". Two unknown ids, both null, are also blanked.
            if (nameCashier == nameEmployeePaid) nameEmployeePaid = string.Empty;
            row["empName"] = nameCashier;
            row["WorkstationID"] = string.Empty;
            row["ReceiptType"] = 1;
            row["TotalTendered"] = 0;
            row["TotalChange"] = 0;
            row["isPreview"] = false;
            row["custPhone"] = Phone;
            row["custAddress"] = string.Empty;
            row["TableName"] = TableName;
            // These six header amounts are summed into one figure, so DeliveryFee counts both here
            // and in its own column. For example, ServiceFee 2, DeliveryFee 3, ExtraFeeAmount 1,
            // PartyServiceFeeAmount 0, AreaFeeAmount 0.5 and AutoGratuityAmount 4 give ExtraFee
            // 10.5. The header must be non-null, as the name lookups above already require.
            row["ExtraFee"] = (rootCurrent.saleReceipts.ServiceFee + rootCurrent.saleReceipts.DeliveryFee + rootCurrent.saleReceipts.ExtraFeeAmount + rootCurrent.saleReceipts.PartyServiceFeeAmount + rootCurrent.saleReceipts.AreaFeeAmount + rootCurrent.saleReceipts.AutoGratuityAmount);
            row["DeliveryFee"] = rootCurrent.saleReceipts.DeliveryFee;
            row["printChild"] = false;
            row["iNumberOfCopy"] = 1;
            row["EmployeeNamePaid"] = nameEmployeePaid;
            row["PrinterName"] = "######";

            dataTable.Rows.Add(row);
            dataTable.TableName = "ParamsInfo";
            dataSet.Tables.Add(dataTable);

            dataTable = new DataTable();
            // The cached configuration list is added as the last table, one row per entry.
            dataTable = ConvertObjectVsDataTable.ListObjectToDataTable(QOrderDBStatic.ListConfiguration);
            dataTable.TableName = "Configuration";
            dataSet.Tables.Add(dataTable);
            return dataSet;
        }

        /// <summary>
        /// Refreshes the receipt the same way and builds the same nine tables as
        /// InitForGetTemplate_Receipt, but its ParamsInfo row differs. empName and custPhone are
        /// empty, TotalTendered is the cash balance due, ExtraFee comes from view-model totals,
        /// DeliveryFee is 0 and there is no PrinterName column.
        /// </summary>
        private DataSet InitForPrint_SaleReceipt()
        {
            DataSet dataSet = new DataSet();
            DataTable dataTable;
            // This shares _IsGetForPrint with InitForGetTemplate_Receipt, so a fetch by either one
            // is reused here without calling the server again.
            if (!_IsGetForPrint)
            {
                RootFindReceipt root = new RootFindReceipt();
                root = JsonConvert.DeserializeObject<RootFindReceipt>(receiptService.FindReceiptById(rootCurrent.saleReceipts.SaleReceiptID));
                if (root != null)
                {
                    if (root.SaleReceipts != null && root.SaleReceipts.Count > 0)
                    {
                        rootCurrent.saleReceipts = root.SaleReceipts[0];
                    }
                    rootCurrent.saleReceiptDetails = root.SaleReceiptDetails ?? rootCurrent.saleReceiptDetails;
                    rootCurrent.SaleReceiptPaymentDetails = root.SaleReceiptPaymentDetails;
                    rootCurrent.PaymentMethodDetails = root.PaymentMethodDetails;
                    resultReceiptCurrent = root;
                    foreach (SaleReceiptDetails details in rootCurrent.saleReceiptDetails)
                    {
                        Model.Item item = QOrderDBStatic.ListAllItem.FirstOrDefault(o => o.ItemID == details.ItemID);
                        if (item != null)
                        {
                            details.Indent = item.Indent;
                        }
                    }
                    _IsGetForPrint = true;
                }
                else
                {
                    resultReceiptCurrent = null;
                }
            }
            if (rootCurrent.SaleReceiptPaymentDetails == null)
            {
                rootCurrent.SaleReceiptPaymentDetails = new System.Collections.Generic.List<SaleReceiptPaymentDetail>();
            }
            if (rootCurrent.PaymentMethodDetails == null)
            {
                rootCurrent.PaymentMethodDetails = new System.Collections.Generic.List<PaymentMethodDetail>();
            }
            if (rootCurrent.saleReceipts != null && string.IsNullOrEmpty(rootCurrent.saleReceipts.TableID))
            {
                rootCurrent.saleReceipts.TableID = Guid.Empty.ToString();
            }
            //DATA1-Stores
            dataTable = new DataTable();
            StoreModel store = new StoreModel();
            dataTable = ConvertObjectVsDataTable.ObjectToDataTable(JsonConvert.DeserializeObject<StoreModel>(AppSettings.Store));
            dataTable.TableName = "Stores";
            dataSet.Tables.Add(dataTable);

            //DATA2-Workstation
            dataTable = new DataTable();
            dataTable = ConvertObjectVsDataTable.ObjectToDataTable(rootCurrent.workstation);
            dataTable.TableName = "Workstation";
            dataSet.Tables.Add(dataTable);

            //DATA3-SaleReceipts
            dataTable = new DataTable();
            dataTable = ConvertObjectVsDataTable.ObjectToDataTable(rootCurrent.saleReceipts);
            dataTable.TableName = "SaleReceipts";
            dataSet.Tables.Add(dataTable);

            //DATA4-SaleReceiptDetails
            dataTable = new DataTable();
            dataTable = ConvertObjectVsDataTable.ListObjectToDataTable(rootCurrent.saleReceiptDetails);
            dataTable.TableName = "SaleReceiptDetails";
            dataSet.Tables.Add(dataTable);

            //DATA5-SaleReceiptPaymentDetail
            dataTable = new DataTable();
            dataTable = ConvertObjectVsDataTable.ListObjectToDataTable(rootCurrent.SaleReceiptPaymentDetails);
            dataTable.TableName = "SaleReceiptPaymentDetail";
            dataSet.Tables.Add(dataTable);

            //DATA6-PaymentMethodDetail
            dataTable = new DataTable();
            dataTable = ConvertObjectVsDataTable.ListObjectToDataTable(rootCurrent.PaymentMethodDetails);
            dataTable.TableName = "PaymentMethodDetail";
            dataSet.Tables.Add(dataTable);

            //DATA7-SuggestedTips
            dataTable = new DataTable();
            dataTable.Columns.Add("SuggestedTips");
            DataRow row = dataTable.NewRow();
            row["SuggestedTips"] = string.Empty;
            dataTable.Rows.Add(row);
            dataTable.TableName = "SuggestedTips";
            dataSet.Tables.Add(dataTable);

            //DATA8 - ParamsInfo
            dataTable = new DataTable();
            dataTable.Columns.Add("empName");
            dataTable.Columns.Add("WorkstationID");
            dataTable.Columns.Add("ReceiptType");
            dataTable.Columns.Add("TotalTendered");
            dataTable.Columns.Add("TotalChange");
            dataTable.Columns.Add("isPreview");
            dataTable.Columns.Add("custPhone");
            dataTable.Columns.Add("custAddress");
            dataTable.Columns.Add("TableName");
            dataTable.Columns.Add("ExtraFee", typeof(decimal));
            dataTable.Columns.Add("DeliveryFee");
            dataTable.Columns.Add("printChild");
            dataTable.Columns.Add("iNumberOfCopy");
            dataTable.Columns.Add("EmployeeNamePaid");
            row = dataTable.NewRow();
            string nameCashier = QOrderDBStatic.ListAllEmployee.Find(o => o.EmployeeID == rootCurrent.saleReceipts.CashierID)?.EmployeeFirstName;
            // The paid-by name is looked up by the string form of EmployeeID, as in the template
            // builder. Here it is not blanked when it matches the cashier.
            string nameEmployeePaid = QOrderDBStatic.ListAllEmployee.Find(o => o.EmployeeID.ToString() == rootCurrent.saleReceipts.EmployeePaidID)?.EmployeeFirstName;
            row["empName"] = string.Empty;
            row["WorkstationID"] = string.Empty;
            row["ReceiptType"] = 1;
            // The phone tenders exactly the balance due (BlanceDueByCash), so no change is given.
            row["TotalTendered"] = BlanceDueByCash;
            row["TotalChange"] = 0;
            row["isPreview"] = false;
            row["custPhone"] = string.Empty;
            row["custAddress"] = string.Empty;
            row["TableName"] = TableName;
            // The fee column is summed from the view model's running totals, not from the receipt
            // header. For example, TotalServiceFee 2, TotalParty 1.5 and TotalArea 0 give ExtraFee
            // 3.5.
            row["ExtraFee"] = (TotalServiceFee + TotalParty + TotalArea);
            // DeliveryFee is written as 0 here, while the template builder copies it from the
            // header.
            row["DeliveryFee"] = 0;
            row["printChild"] = false;
            row["iNumberOfCopy"] = 1;
            // An employee id with no match leaves nameEmployeePaid null, which is printed as an
            // empty string.
            row["EmployeeNamePaid"] = nameEmployeePaid == null ? string.Empty : nameEmployeePaid;
            dataTable.Rows.Add(row);
            dataTable.TableName = "ParamsInfo";
            dataSet.Tables.Add(dataTable);

            dataTable = new DataTable();
            dataTable = ConvertObjectVsDataTable.ListObjectToDataTable(QOrderDBStatic.ListConfiguration);
            dataTable.TableName = "Configuration";
            dataSet.Tables.Add(dataTable);

            return dataSet;
        }


        /// <summary>
        /// Starts the sale receipt print on the thread pool and returns at once. It neither reads
        /// the printer's reply nor touches IsBusy or shows a dialog, unlike PrintSaleReceipt.
        /// Errors inside the task are logged by the inner catch. The outer catch sees only failures
        /// to schedule the task.
        /// </summary>
        private void PrintSale_Customer_Receipt()
        {
            try
            {
                DataSet dataSet = new DataSet();
                Task.Run(() =>
                {
                    try
                    {
                        dataSet = InitForPrint_SaleReceipt();
                        // The Task returned here is not awaited, so the request finishes on its
                        // own after this lambda ends.
                        Result_PrintSaleReceipt(dataSet);
                    }
                    catch (Exception ex)
                    {
                        BraroLioQOderLogger.Error("PrintSale_Customer_Receipt On PaymentDeliveryViewModel", ex);
                    }
                });
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("PrintSale_Customer_Receipt on PaymentDeliveryViewModel", ex);
            }
        }
        /// <summary>
        /// Newtonsoft writes the DataSet as a JSON object keyed by table name, each holding an
        /// array of rows, and that text is the request payload. The facade, action and payload are
        /// stored in the view model's shared fields before the call. Any exception is logged by
        /// message only and turns into an empty string.
        /// </summary>
        private async Task<string> Result_PrintSaleReceipt(DataSet dataSet)
        {
            try
            {
                string _params = JsonConvert.SerializeObject(dataSet);
                sTargetFacade = "PrinterService";
                sTargetAction = "Printer_SaleReceipt";
                dsParamsNew = _params;
                return await DependencyService.Get<IRequestService>().NewProcessRequest(sTargetFacade, sTargetAction, dsParamsNew);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("Result_PrintSaleReceipt on Payment_SOrder_NoTipInLineViewModel", ex.Message);
                return string.Empty;
            }
        }
        /// <summary>
        /// Prints the sale receipt and reports the outcome. The work runs on a dedicated thread
        /// because it blocks on .Result, and IsBackground keeps that thread from holding the
        /// process open.
        /// </summary>
        private void PrintSaleReceipt(object obj)
        {
            try
            {
                Thread thread = new Thread(() =>
                {
                    try
                    {
                        DataSet dataSet = InitForPrint_SaleReceipt();
                        // .Result blocks this worker thread until the request ends. An empty
                        // string from the Result_ method deserializes to null and is treated as a
                        // failure below.
                        RootResultPrinter result = JsonConvert.DeserializeObject<RootResultPrinter>(Result_PrintSaleReceipt(dataSet).Result);
                        // Success means the first ResultPrinter entry has a Result of exactly "1".
                        // Later entries are not checked, and a null, empty or differently valued
                        // reply shows the failure dialog.
                        if (result == null || result.ResultPrinter == null || result.ResultPrinter.Count == 0 || result.ResultPrinter[0].Result != "1")
                        {
                            _dialogService.ShowDialog("Print Sale Receipt: Failed", "Error", "OK", eMessage.Error);
                        }
                        // IsBusy is bound to the UI and is reset on the main thread, here and in
                        // the catch below.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            IsBusy = false;
                        });
                    }
                    catch (Exception ex)
                    {
                        BraroLioQOderLogger.Error("PrintSaleReceipt On Payment_SOrder_NoTipInLineViewModel", ex);
                        _dialogService.ShowDialog("Print Sale Receipt: Failed", "Error", "OK", eMessage.Error);
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            IsBusy = false;
                        });
                    }
                });
                thread.IsBackground = true;
                thread.Start();
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("PrintSaleReceipt on Payment_SOrder_NoTipInLineViewModel", ex);
            }
        }

        /// <summary>
        /// Works the same way as Result_PrintSaleReceipt but sends the action Printer_StoreReceipt
        /// to the same PrinterService facade.
        /// </summary>
        private async Task<string> Result_PrintStoreReceipt(DataSet dataSet)
        {
            try
            {
                string _params = JsonConvert.SerializeObject(dataSet);
                sTargetFacade = "PrinterService";
                sTargetAction = "Printer_StoreReceipt";
                dsParamsNew = _params;
                return await DependencyService.Get<IRequestService>().NewProcessRequest(sTargetFacade, sTargetAction, dsParamsNew);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("Result_PrintSaleReceipt on Payment_SOrder_NoTipInLineViewModel", ex.Message);
                return string.Empty;
            }
        }
        /// <summary>
        /// Follows the same thread, reply check and IsBusy pattern as PrintSaleReceipt, but takes
        /// its data set from InitForPrint_Receipt and sends it as a store receipt.
        /// </summary>
        private void PrintStoreReceipt(object obj)
        {
            try
            {
                Thread thread = new Thread(() =>
                {
                    try
                    {
                        DataSet dataSet = InitForPrint_Receipt();
                        // As with the sale receipt, the reply must list "1" in its first result
                        // entry, or the store failure dialog is shown.
                        RootResultPrinter result = JsonConvert.DeserializeObject<RootResultPrinter>(Result_PrintStoreReceipt(dataSet).Result);
                        if (result == null || result.ResultPrinter == null || result.ResultPrinter.Count == 0 || result.ResultPrinter[0].Result != "1")
                        {
                            _dialogService.ShowDialog("Print Store Receipt: Failed", "Error", "OK", eMessage.Error);
                        }
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            IsBusy = false;
                        });

                    }
                    catch (Exception ex)
                    {
                        BraroLioQOderLogger.Error("PrintStoreReceipt On Payment_SOrder_NoTipInLineViewModel", ex);
                        _dialogService.ShowDialog("Print Store Receipt: Failed", "Error", "OK", eMessage.Error);
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            IsBusy = false;
                        });
                    }
                });
                thread.IsBackground = true;
                thread.Start();
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("PrintStoreReceipt on Payment_SOrder_NoTipInLineViewModel", ex);
            }
        }
        /// <summary>
        /// Works the same way as the other Result_ methods, with the action
        /// Printer_CustomerReceipt.
        /// </summary>
        private async Task<string> Result_PrintCustomerReceipt(DataSet dataSet)
        {
            try
            {
                string _params = JsonConvert.SerializeObject(dataSet);
                sTargetFacade = "PrinterService";
                sTargetAction = "Printer_CustomerReceipt";
                dsParamsNew = _params;
                return await DependencyService.Get<IRequestService>().NewProcessRequest(sTargetFacade, sTargetAction, dsParamsNew);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("Result_PrintCustomerReceipt on Payment_SOrder_NoTipInLineViewModel", ex.Message);
                return string.Empty;
            }
        }
        /// <summary>
        /// Uses the same data source as PrintStoreReceipt, InitForPrint_Receipt, but sends it as a
        /// customer receipt. Failure and IsBusy handling match the other print commands.
        /// </summary>
        private void PrintCustomerReceipt(object obj)
        {
            try
            {
                Thread thread = new Thread(() =>
                {
                    try
                    {
                        DataSet dataSet = InitForPrint_Receipt();
                        RootResultPrinter result = JsonConvert.DeserializeObject<RootResultPrinter>(Result_PrintCustomerReceipt(dataSet).Result);
                        if (result == null || result.ResultPrinter == null || result.ResultPrinter.Count == 0 || result.ResultPrinter[0].Result != "1")
                        {
                            _dialogService.ShowDialog("Print Customer Receipt: Failed", "Error", "OK", eMessage.Error);
                        }
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            IsBusy = false;
                        });

                    }
                    catch (Exception ex)
                    {
                        BraroLioQOderLogger.Error("PrintCustomerReceipt On Payment_SOrder_NoTipInLineViewModel", ex);
                        _dialogService.ShowDialog("Print Customer Receipt: Failed", "Error", "OK", eMessage.Error);
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            IsBusy = false;
                        });
                    }
                });
                thread.IsBackground = true;
                thread.Start();
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("PrintStoreReceipt on Payment_SOrder_NoTipInLineViewModel", ex);
            }
        }

        /// <summary>
        /// Re-reads the receipt from the server whatever _IsGetForPrint holds, and touches neither
        /// that flag nor resultReceiptCurrent.
        /// </summary>
        private void InitAgainReceipt()
        {
            try
            {
                RootFindReceipt root = new RootFindReceipt();
                root = JsonConvert.DeserializeObject<RootFindReceipt>(receiptService.FindReceiptById(rootCurrent.saleReceipts.SaleReceiptID));
                if (root != null)
                {
                    if (root.SaleReceipts != null && root.SaleReceipts.Count > 0)
                    {
                        rootCurrent.saleReceipts = root.SaleReceipts[0];
                    }
                    // Unlike the Init methods, each list here is replaced only when the server
                    // sends a non-empty one. An empty or missing list therefore never wipes lines
                    // or payments already held. If the fetch or parse throws, the exception is
                    // logged and rootCurrent is left unchanged.
                    if (root.SaleReceiptDetails != null && root.SaleReceiptDetails.Count > 0)
                    {
                        rootCurrent.saleReceiptDetails = root.SaleReceiptDetails;
                    }
                    if (root.SaleReceiptPaymentDetails != null && root.SaleReceiptPaymentDetails.Count > 0)
                    {
                        rootCurrent.SaleReceiptPaymentDetails = root.SaleReceiptPaymentDetails;
                    }
                    if (root.PaymentMethodDetails != null && root.PaymentMethodDetails.Count > 0)
                    {
                        rootCurrent.PaymentMethodDetails = root.PaymentMethodDetails;
                    }
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("InitAgainReceipt On PaymentDeliveryViewModel", ex);
            }
        }
        /// <summary>
        /// Records a paid order that could not be placed. Being async void, it cannot be awaited by
        /// callers, so every failure is caught and logged here. CopyObject first copies the
        /// matching transaction fields, and the lines below then overwrite or add store, customer
        /// and amount data.
        /// </summary>
        private async void SaveTransactionError(TransactionDetail transaction)
        {
            try
            {
                TransactionOrderError transactionOrderError = new TransactionOrderError();
                CopyInitObject.CopyObject(transaction, ref transactionOrderError);
                transactionOrderError.ID = Guid.NewGuid();
                transactionOrderError.DateTime = Utility_Common.DateTimeServer;
                // Only the last four characters of the card number are kept. For example,
                // "1234567812345678" becomes "xxxx5678". A number shorter than four characters, or
                // a null one, makes this line throw, so the catch logs it and no record is saved.
                transactionOrderError.CardNumber = string.Format("xxxx{0}", CardNumber.Substring(CardNumber.Length - 4, 4));
                // The expiry date is never stored and is replaced by a fixed mask.
                transactionOrderError.ExpDate = "XXXX";
                transactionOrderError.Email = AppSettings.UserInfo?.Email;
                transactionOrderError.CustomerName = CardName;
                // The address comes from GetFullAddress and the phone and card-holder name from
                // the view model's entry fields.
                transactionOrderError.CustomerAddress = GetFullAddress();
                transactionOrderError.CustomerPhone = Phone;
                transactionOrderError.StoreName = AppSettings.NameStore;
                transactionOrderError.StoreEmail = AppSettings.EmailStore;
                transactionOrderError.MerchantID = AppSettings.USAePayMerchantID;
                transactionOrderError.RefNo = RefNo;
                transactionOrderError.InvoiceNo = rootCurrent.saleReceipts.InvoiceNum;
                transactionOrderError.SubTotal = TotalSubTotal;
                transactionOrderError.TaxAmount = TotalTax;
                transactionOrderError.TotalAmount = Total;
                // Each new record starts in the Open status of eStatusOrderError.
                transactionOrderError.Status = eStatusOrderError.Open.ToString();
                transactionOrderError.StoreID = AppSettings.StoreCurrent?.StoreIDParent;
                transactionOrderError.SubStoreID = AppSettings.StoreServerCurrent?.StoreID;
                // The exception filter below also covers a failure in this service call, which is
                // logged and not retried.
                await SolveTro.Services.OrderOnline.TransactionOrderErrorService.AddTransationError(transactionOrderError);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("SaveTransactionError On PaymentDeliveryViewModel", ex);
            }
        }
        /// <summary>
        /// Tells the user that payment went through but the order did not. The work is marshalled
        /// to the main thread because it shows a dialog and navigates.
        /// </summary>
        private void ShowTransactionOrderError()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    // SendMail(false) runs first, then the dialog, then navigation home. A null
                    // store phone is formatted as an empty placeholder by string.Format.
                    SendMail(false);
                    string ms = string.Format("Critical Error: Your payment was successful. However, there was a technical issue with placing the order.\nPlease contact store at phone number {0}. Ticket # {1}", AppSettings.StoreCurrent?.Phone, SaleReceiptNumber);
                    _dialogService.ShowDialog(ms, "Technical Problem", "Continue", eMessage.Error);
                    ButtonInforBackHome(null);
                }
                catch (Exception ex)
                {
                    BraroLioQOderLogger.Error("ShowTransactionOrderError On PaymentDeliveryViewModel", ex);
                }
            });
        }
        private bool CancelPayment()
        {
            bool result = false;
            return result;
        }

        /// <summary>
        /// Sends a phone request with the action AwaitAcceptFromStores and the given JSON
        /// parameters. It sets sTargetAction and dsParamsNew but leaves sTargetFacade as it was,
        /// since NewProcessPhoneRequest takes no facade. An exception is logged by message and
        /// returns an empty string.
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
                BraroLioQOderLogger.Error("ResultAwaitAcceptFromServer on PaymentDeliveryModel", ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Runs SendSMSOrder on the thread pool and returns at once. The task is not returned, so
        /// the caller learns nothing of the outcome.
        /// </summary>
        public void SendSMS(bool Success)
        {
            Task.Run(() =>
            {
                SendSMSOrder(Success);
            });
        }
    }
}
