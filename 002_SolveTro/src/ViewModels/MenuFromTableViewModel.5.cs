/*
 * Sends the table order held in ListSaleReceiptDetails to the server, and reloads the ticket when
 * the server reports that it changed elsewhere. SubmitSaleReceipt runs its checks on a background
 * task in a fixed order: auto menu update, menu schedule, then, for a plain order send, server
 * time, store acceptance and inventory. It stops at the first failure and resets IsBusy and the
 * send button. InitDatasetForSubmit builds the DataSet that ResultSubmit serializes and posts.
 * findReceiptFromRecall is the shared state: it chooses update over new, supplies the
 * changed-quantity rows, and is replaced by GetAgainSaleReceipt or by a successful send.
 */
using SolveTro.Contracts.Data;
using SolveTro.DatasetModels;
using SolveTro.Model;
using SolveTro.Model.Class;
using SolveTro.Model.RootObject;
using SolveTro.Models;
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
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SolveTro.ViewModels
{
    public partial class MenuFromTableViewModel : ViewModelBase
    {
        #region Methods

        /// <summary>
        /// Entry point for the send button; obj is not read. All network work happens inside a
        /// Task.Run, so this method returns at once and results reach the user only through bound
        /// properties and dialogs.
        /// </summary>
        private void SubmitSaleReceipt(object obj)
        {
            try
            {
                // An empty or null order list sends nothing and leaves IsBusy and the buttons as
                // they were.
                if (ListSaleReceiptDetails == null || ListSaleReceiptDetails.Count == 0)
                {
                    return;
                }
                // IsBusy guards against a second tap starting a parallel send; every early exit
                // below must set it back to false or the button stays dead.
                if (IsBusy) return;
                IsBusy = true;
                ButtonSendVisible = false;
                ErrorInventoryVisible = false;
                // The error banner and note-change flag are cleared first, so a message from a
                // previous attempt is not shown next to the new result.
                ChangeTicketNote = false;
                Task.Run(() =>
                {
                    // This inner catch handles exceptions thrown on the background task; the outer
                    // catch only sees failures that happen while the task is being scheduled.
                    try
                    {
                        //  =====================Apple Review====================
                        if (AppSettings.UserInfo?.Email.ToLower() == AppSettings.UserHardCodeForAppleReview)
                        {
                            // For this one configured account the order is never sent: the success
                            // dialog is shown and the pay button is revealed instead.
                            IsBusy = false;
                            ButtonSendVisible = false;
                            ButtonPAYVisible = true;
                            _dialogService.ShowDialog(constMessage.SalesOrder_Message_Send_Success, "Information", "OK", eMessage.Information);
                            return;
                        }
                        // AutoLogin is expected to refresh OAuth_Token; an empty token after it is
                        // reported to the user as a connection problem, not an auth error.
                        AppSettings.AutoLogin();
                        if (string.IsNullOrEmpty(AppSettings.OAuth_Token))
                        {
                            IsBusy = false;
                            ButtonSendVisible = true;
                            _dialogService.ShowDialog(constConnection.CheckInternet, "ERROR", "OK", eMessage.Error);
                            return;
                        }

                        #region  If First Version has new Menu, Navigation to GetMenuView
                        var serviceAuto = new AutoSendMesssageService();
                        // The reply is kept in AppSettings as raw JSON; an empty string or the
                        // ERROR marker both skip the menu check and let the send go on.
                        AppSettings.DataFirstVersionGetMenu = serviceAuto.findAutoSendMesssageAll();
                        if (!string.IsNullOrEmpty(AppSettings.DataFirstVersionGetMenu))
                        {
                            if (AppSettings.DataFirstVersionGetMenu != eConnection.ERROR.ToString())
                            {
                                var result = Newtonsoft.Json.JsonConvert.DeserializeObject<RootResultAutoSendMesssage>(AppSettings.DataFirstVersionGetMenu);
                                // Only when CheckIsAutoGetMenu approves the returned messages is
                                // the send abandoned in favour of reloading the menu; the order
                                // stays on screen for a later retry.
                                if (result != null && result.AutoSendMesssage != null && result.AutoSendMesssage.Count > 0 && Utility_Common.CheckIsAutoGetMenu(result.AutoSendMesssage))
                                {
                                    // Navigation must run on the UI thread because this code is on
                                    // a background task; the flag reset and push happen there
                                    // together.
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        // When verison first have menu, Apps will get menu last
                                        // IsAutoGetMenu Var temp for identify to clear even if menu is same (if old menu and new menu is diffirently we always clear menu)
                                        AppSettings.AutoGetMenuAndClearItem = false;
                                        _navigationService.PushAsync<GetMenuViewModel>(eTable.None.ToString());
                                    });
                                    IsBusy = false;
                                    ButtonSendVisible = true;
                                    ShowListItemVisible = false;
                                    return;
                                }
                            }
                        }
                        #endregion
                        //  Check Restriction Scheduler;
                        string _message = Utility_Common.CheckSendOrderWithMenuCheduler(ListSaleReceiptDetails.ToList(), eOrderType.Order_From_My_Table);
                        if (!string.IsNullOrEmpty(_message))
                        {
                            IsBusy = false;
                            ButtonSendVisible = true;
                            ErrorInventory = _message;
                            ErrorInventoryVisible = true;
                            ShowListItemVisible = false;
                            InitDataCategory();
                            return;
                        }
                        // Each request gets a fresh DataSet (here and again later), so tables from
                        // the inventory check never leak into the submit payload.
                        var dataSet = new DataSet();
                        string result_ = string.Empty;
                        // Time, acceptance and inventory checks apply only to a plain order send;
                        // sending notes skips straight to building the submit dataset.
                        if (NameButtonSend == _SendOrder)
                        {
                            // Validate Time Table
                            Utility_Common.InitDateTimeFromServer();
                            // InitDateTimeFromServer refreshes DateTimeServer first, so the
                            // opening-hours check uses server time rather than the device clock.
                            string _messageTimeValid = Utility_CheckTime.CheckTimeServer(Utility_Common.DateTimeServer, eOrderType.Order_From_My_Table);
                            if (!string.IsNullOrEmpty(_messageTimeValid))
                            {
                                IsBusy = false;
                                ButtonSendVisible = true;
                                _dialogService.ShowDialog(_messageTimeValid, "Information", "OK", eMessage.Information);
                                return;
                            }
                            // A TimeAwaitAccept of zero or less turns the store-acceptance
                            // handshake off entirely.
                            if (AppSettings.TimeAwaitAccept > 0)
                            {
                                MessageInforAwaiting = "Send order to the store, \n please wait...";
                                InitDatasetForSaveOrUpdateForQConnect(dataSet);
                                // The bool argument is true when no phone receipt ID is stored
                                // yet. .Result blocks this background thread until the reply
                                // arrives.
                                var resultSale = ResultSaveOrUpdateForQConnect(dataSet, string.IsNullOrEmpty(Utility_Config.SaleReceiptPhoneIDCurrent_Table)).Result;
                                if (string.IsNullOrEmpty(resultSale) || resultSale == eConnection.ERROR.ToString())
                                {
                                    IsBusy = false;
                                    ButtonSendVisible = true;
                                    _dialogService.ShowDialog(constConnection.CheckInternet, "Error", "OK", eMessage.Error);
                                    return;
                                }
                                // The reply must be a JSON array of SaleReceiptsPhone; an empty
                                // array is treated like a connection failure.
                                var resultObject = JsonConvert.DeserializeObject<List<SaleReceiptsPhone>>(resultSale);
                                if (resultObject == null || resultObject.Count == 0)
                                {
                                    IsBusy = false;
                                    ButtonSendVisible = true;
                                    _dialogService.ShowDialog(constConnection.CheckInternet, "Error", "OK", eMessage.Error);
                                    return;
                                }
                                // The first returned ID is stored and sent with the wait request.
                                // It is cleared only after a successful submit, so after a
                                // rejection the next attempt passes false above.
                                Utility_Config.SaleReceiptPhoneIDCurrent_Table = resultObject[0].ID;
                                var _objSentAwait = new
                                {
                                    id = Utility_Config.SaleReceiptPhoneIDCurrent_Table,
                                    timeAwait = AppSettings.TimeAwaitAccept
                                };
                                // Posts the receipt ID together with the wait time and blocks
                                // until the store answers or the server gives up.
                                var strResult = ResultAwaitAcceptFromServer(Newtonsoft.Json.JsonConvert.SerializeObject(_objSentAwait)).Result;
                                bool resultAwaitBool = false;
                                // TryParse leaves the flag false for anything but a boolean
                                // string. For example, "True" proceeds, while "ERROR" or an empty
                                // reply counts as a rejection.
                                bool.TryParse(strResult, out resultAwaitBool);
                                if (resultAwaitBool)
                                {
                                    MessageInforAwaiting = "Please wait...";
                                }
                                else
                                {
                                    IsBusy = false;
                                    ButtonSendVisible = true;
                                    _dialogService.ShowDialog("Order Rejected", "Warning", "OK", eMessage.Warning);
                                    return;
                                }
                            }

                            #region Check inventory with server
                            // The server inventory check runs only when CheckItemsToCheckInventory
                            // says at least one line needs it.
                            if (Utility_Common.CheckItemsToCheckInventory(ListSaleReceiptDetails?.ToList()))
                            {
                                dataSet = new DataSet();
                                InitDatasetForCheckInventory(dataSet);
                                result_ = InventoryService.CheckInventoryItems(dataSet);
                                if (string.IsNullOrEmpty(result_) || result_ == eConnection.ERROR.ToString())
                                {
                                    IsBusy = false;
                                    ButtonSendVisible = true;
                                    _dialogService.ShowDialog(constConnection.CheckInternet, "Error", "OK", eMessage.Error);
                                    return;
                                }
                                // Check Inventory items local and result from Server
                                eMessage typeMessage = eMessage.Error;
                                // The server reply is compared with the local details. An empty
                                // string means stock is sufficient; otherwise the text is an error
                                // and typeMessage gives the dialog type.
                                result_ = Utility_Common.CheckInventoryItems(GetSaleReceiptDetails(), result_, out typeMessage);
                                if (!string.IsNullOrEmpty(result_))
                                {
                                    // A connection-style message goes to a dialog; any other
                                    // message is a stock shortage and is shown in the inline
                                    // inventory banner.
                                    if (result_ == constConnection.CheckInternet)
                                    {
                                        _dialogService.ShowDialog(result_, "Error", "OK", typeMessage);
                                    }
                                    else
                                    {
                                        ErrorInventory = result_;
                                        ErrorInventoryVisible = true;
                                    }
                                    IsBusy = false;
                                    ButtonSendVisible = true;
                                    return;
                                }
                            }
                            #endregion
                        }
                        // The waiting text is cleared before the real submit so the overlay no
                        // longer reads as waiting for the store.
                        MessageInforAwaiting = string.Empty;
                        dataSet = new DataSet();
                        InitDatasetForSubmit(dataSet);
                        // Check Table is occupied.
                        if (findReceiptFromRecall == null)
                        {
                            ReceiptService serv = new ReceiptService();
                            var result_1 = serv.CheckExistTableByID(TableID);
                            if (result_1 == eConnection.ERROR.ToString())
                            {
                                IsBusy = false;
                                ButtonSendVisible = true;
                                _dialogService.ShowDialog(constConnection.CheckServer, "Error", "OK", eMessage.Error);
                                return;
                            }
                            SaleReceiptDatasetModel saleReceipt = JsonConvert.DeserializeObject<SaleReceiptDatasetModel>(result_1);
                            if (saleReceipt != null && saleReceipt.SaleReceipts != null && saleReceipt.SaleReceipts.Count > 0)
                            {
                                // Exactly one existing receipt is treated as this ticket having
                                // been opened elsewhere, and that receipt is loaded. Two or more
                                // mean the table is occupied by other tickets.
                                if (saleReceipt.SaleReceipts.Count == 1)
                                {
                                    // The reload waits for the user to dismiss the warning, so the
                                    // screen is not refreshed beneath the open dialog.
                                    Device.BeginInvokeOnMainThread(async () =>
                                    {
                                        await _dialogService.ShowDialog("This ticket has been changed from other workstation. It will be refreshed now. Please check all the items and try again.", "Warning", "OK", eMessage.Warning);
                                        GetAgainSaleReceipt(saleReceipt.SaleReceipts[0].SaleReceiptID);
                                    });
                                    IsBusy = false;
                                    return;
                                }
                                else
                                {
                                    IsBusy = false;
                                    string messageTableOccupied = string.Format("Table is occupied. Please select another table");
                                    _dialogService.ShowDialog(messageTableOccupied, "Warning", "OK", eMessage.Warning);
                                    return;
                                }
                            }
                        }
                        // Blocks on the submit call; the reply is parsed twice below, once as
                        // RootResultReceipt for status and once as RootFindReceipt for the saved
                        // ticket.
                        result_ = ResultSubmit(dataSet).Result;
                        if (result_ == eConnection.ERROR.ToString())
                        {
                            IsBusy = false;
                            ButtonSendVisible = true;
                            _dialogService.ShowDialog(constConnection.CheckServer, "Information", "OK", eMessage.None);
                            return;
                        }
                        var dataResult = Newtonsoft.Json.JsonConvert.DeserializeObject<RootResultReceipt>(result_);
                        // A TableExists result makes the ticket reload by table ID rather than
                        // treating the send as saved. It needs TableCurrent to be set.
                        if (dataResult != null && dataResult.TableExists != null && dataResult.TableExists.Count > 0 && dataResult.TableExists[0].Result == "TableExists" && TableCurrent != null)
                        {
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await _dialogService.ShowDialog("This ticket has been changed from other workstation. It will be refreshed now. Please check all the items and try again.", "Warning", "OK", eMessage.Warning);
                                GetAgainTableID(TableCurrent.TableID);
                            });
                            IsBusy = false;
                            return;
                        }
                        // This parsed copy becomes findReceiptFromRecall on success, which makes
                        // the next submit an updateReceipt with the server's detail IDs.
                        RootFindReceipt rootFind = Newtonsoft.Json.JsonConvert.DeserializeObject<RootFindReceipt>(result_);
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            IsBusy = false;
                            #region check is error
                            // A null parse also lands here. Because the inner test requires a
                            // non-null result, a null reply always goes to the generic failure
                            // branch.
                            if (dataResult == null || (dataResult.ERROR_TABLE != null && dataResult.ERROR_TABLE.Count > 0))
                            {
                                // Only the first error row is checked; when its code is SER0008
                                // and Retry is set, the ticket is reloaded instead of reported as
                                // failed.
                                if (dataResult != null && dataResult.ERROR_TABLE[0].ErrorCode == "SER0008" && dataResult.ERROR_TABLE[0].Retry)
                                {
                                    await _dialogService.ShowDialog("This ticket has been changed from other workstation. It will be refreshed now. Please check all the items and try again.", "Warning", "OK", eMessage.Warning);
                                    {
                                        // With a recalled receipt the same receipt is reloaded
                                        // from the server. With none, there is nothing to reload
                                        // and the page navigates back.
                                        if (findReceiptFromRecall != null && findReceiptFromRecall.SaleReceipts != null && findReceiptFromRecall.SaleReceipts.Count > 0)
                                        {
                                            Device.BeginInvokeOnMainThread(() =>
                                            {
                                                GetAgainSaleReceipt(findReceiptFromRecall.SaleReceipts[0].SaleReceiptID);
                                            });
                                            IsBusy = false;
                                            return;
                                        }
                                        await _navigationService.NavigateBackAsync();
                                    }
                                }
                                else
                                {
                                    ButtonSendVisible = true;
                                    // AutoLogin is run again after a failure so the next attempt
                                    // starts with a fresh token.
                                    AppSettings.AutoLogin();
                                    await _dialogService.ShowDialog("Send order Failed.", "Error", "OK", eMessage.Error);
                                }
                            #endregion
                            }
                            else
                            {
                                // The button name is read before SetAgainSaleReceipt rebuilds the
                                // screen, and decides which success message is shown.
                                bool _CheckIsButtonNotes = NameButtonSend == _SendNotes;
                                AppSettings._IsOpened_DoubleClick = false;
                                findReceiptFromRecall = rootFind;
                                SetAgainSaleReceipt();
                                // Clearing the phone receipt ID means the next order starts a new
                                // acceptance handshake.
                                Utility_Config.SaleReceiptPhoneIDCurrent_Table = string.Empty;
                                if (_CheckIsButtonNotes)
                                {
                                    await _dialogService.ShowDialog(constMessage.SalesOrder_Message_Send_Notes_Success, "Information", "OK", eMessage.Information);
                                }
                                else
                                {
                                    await _dialogService.ShowDialog(constMessage.SalesOrder_Message_Send_Success, "Information", "OK", eMessage.Information);
                                }
                            }
                        });
                    }
                    catch (Exception ex)
                    {
                        IsBusy = false;
                        BraroLioQOderLogger.Error("SubmitSaleReceipt on SalesViewModel", ex);
                    }
                });
            }
            catch (Exception ex)
            {
                // Reached only if scheduling the task itself throws; the exception is logged and
                // no dialog is shown.
                IsBusy = false;
                BraroLioQOderLogger.Error("SubmitSaleReceipt on SalesViewModel", ex);
            }
        }

        /// <summary>
        /// Builds the submit payload with tables in this order: Waiters, an empty SessionFull,
        /// SessionID, Workstation, SaleReceipts, SaleReceiptDetails, NewDeleted when present,
        /// SelfOrder and Receipt. The server locates each table by its TableName.
        /// </summary>
        private void InitDatasetForSubmit(DataSet dataSet)
        {
            // The waiter is the logged-in employee if there is one; otherwise it falls back to the
            // self-order employee, and it may be null if neither is set.
            var waiters = new Waiters
            {
                EmployeeID = AppSettings.Employee == null ? AppSettings.SelfOrder?.EmployeeID : AppSettings.Employee?.EmployeeID
            };
            var session = AppSettings.GetSession();
            var workstation = AppSettings.GetWorkstation();
            var saleReceipts = GetSaleReceipts();
            var receiptDetails = GetSaleReceiptDetails();
            // Computed before any tables are added. It returns null for a new ticket, in which
            // case the NewDeleted table is left out.
            var receiptDetails_NewDeleted = GetSaleReceiptDetails_NewDeleted();
            DataTable dataTable = new DataTable();
            dataTable = ConvertObjectVsDataTable.ObjectToDataTable(waiters);
            dataTable.TableName = "Waiters";
            dataSet.Tables.Add(dataTable);
            // SessionFull is always sent with no columns or rows.
            dataSet.Tables.Add(new DataTable("SessionFull"));
            dataTable = new DataTable();
            dataTable = ConvertObjectVsDataTable.ObjectToDataTable(session);
            dataTable.TableName = "SessionID";
            dataSet.Tables.Add(dataTable);
            dataTable = new DataTable();
            dataTable = ConvertObjectVsDataTable.ObjectToDataTable(workstation);
            dataTable.TableName = "Workstation";
            dataSet.Tables.Add(dataTable);
            dataTable = new DataTable();
            dataTable = ConvertObjectVsDataTable.ObjectToDataTable(saleReceipts);
            dataTable.TableName = "SaleReceipts";
            dataSet.Tables.Add(dataTable);
            dataTable = new DataTable();
            // Details go through ListObjectToDataTable, which maps one row per line, while the
            // single objects above use ObjectToDataTable.
            dataTable = ConvertObjectVsDataTable.ListObjectToDataTable(receiptDetails);
            dataTable.TableName = "SaleReceiptDetails";
            dataSet.Tables.Add(dataTable);
            if (receiptDetails_NewDeleted != null && receiptDetails_NewDeleted.Count > 0)
            {
                dataTable = new DataTable();
                dataTable = ConvertObjectVsDataTable.ListObjectToDataTable(receiptDetails_NewDeleted);
                dataTable.TableName = "NewDeleted";
                dataSet.Tables.Add(dataTable);
            }
            //------AC-65:  build 20210512.01 - self-order/Dine in and app/online ordering support /add booking table order online
            dataTable = new DataTable();
            dataTable.TableName = "SelfOrder";
            dataTable.Columns.Add("IsSelfOrder", typeof(bool));
            DataRow dataRow = dataTable.NewRow();
            // Every submit from this view is flagged as a self order with one row set to true.
            dataRow["IsSelfOrder"] = true;
            dataTable.Rows.Add(dataRow);
            dataSet.Tables.Add(dataTable);
            //------20210827.01: GL-7243 bug cashiers is missing cashier name when store2 cashier not login /G5-P2 fix cashier name
            dataTable = new DataTable();
            dataTable.TableName = "Receipt";
            dataTable.Columns.Add("id", typeof(string));
            dataTable.Columns.Add("WorkstationID", typeof(string));
            dataTable.Columns.Add("WorkstationName", typeof(string));
            DataRow newRow = dataTable.NewRow();
            // The receipt id is always sent empty here; only the workstation ID and name carry
            // values, and both are null when WorkStation is not set.
            newRow["id"] = string.Empty;
            newRow["WorkstationID"] = AppSettings.WorkStation?.WorkstationID;
            newRow["WorkstationName"] = AppSettings.WorkStation?.WorkstationName;
            dataTable.Rows.Add(newRow);
            dataSet.Tables.Add(dataTable);
        }

        /// <summary>
        /// For a recalled ticket, returns the recalled (pre-edit) version of each line whose
        /// quantity was changed on screen. Example: a line recalled with Quantity 2 and now 3 adds
        /// the recalled row with 2. Lines added or removed since the recall are not included.
        /// </summary>
        private List<SaleReceiptDetails> GetSaleReceiptDetails_NewDeleted()
        {
            if (findReceiptFromRecall == null) return null;
            List<SaleReceiptDetails> lisNewDeleted = new List<SaleReceiptDetails>();
            foreach (var detail in ListSaleReceiptDetails)
            {
                // Matching is by SaleReceiptDetailID, so new lines whose IDs are not in the
                // recalled receipt yield no match and are skipped.
                var itemFind = findReceiptFromRecall.SaleReceiptDetails.Find(o => o.SaleReceiptDetailID == detail.SaleReceiptDetailID);
                if (itemFind != null && itemFind.Quantity != detail.Quantity)
                {
                    lisNewDeleted.Add(itemFind);
                }
            }
            return lisNewDeleted;
        }

        /// <summary>
        /// Serializes the whole DataSet to JSON with Json.NET, which writes each table under its
        /// TableName as an array of row objects.
        /// </summary>
        private async Task<string> ResultSubmit(DataSet dataSet)
        {
            var strData = JsonConvert.SerializeObject(dataSet);
            sTargetFacade = "Receipt";
            sTargetAction = "newReceipt";
            // A recalled receipt with a SaleReceipts list makes the call an update; otherwise a
            // new receipt is created.
            if (findReceiptFromRecall != null && findReceiptFromRecall.SaleReceipts != null)
            {
                sTargetAction = "updateReceipt";
            }
            // The facade, action and payload are stored in view-model fields before the request
            // service is called with them.
            dsParamsNew = strData;
            return await DependencyService.Get<Contracts.Base.IRequestService>().NewProcessRequest(sTargetFacade, sTargetAction, dsParamsNew);
        }

        /// <summary>
        /// Reloads the ticket for a table after a TableExists conflict. One receipt on the table is
        /// loaded by ID, several mean the ticket is split and the page goes back, and none resets
        /// the screen with InitDataEmpty.
        /// </summary>
        private void GetAgainTableID(string TableID)
        {
            try
            {
                IsBusy = true;
                Task.Run(() =>
                {
                    ReceiptService serv = new ReceiptService();
                    var result_1 = serv.CheckExistTableByID(TableID);
                    // Only the ERROR marker is treated as a server failure; any other reply is
                    // parsed, and a null or empty result falls to InitDataEmpty.
                    if (result_1 == eConnection.ERROR.ToString())
                    {
                        IsBusy = false;
                        _dialogService.ShowDialog(constConnection.CheckServer, "Error", "OK", eMessage.Error);
                        return;
                    }
                    // Get name Table
                    SaleReceiptDatasetModel saleReceipt = JsonConvert.DeserializeObject<SaleReceiptDatasetModel>(result_1);
                    if (saleReceipt != null && saleReceipt.SaleReceipts != null && saleReceipt.SaleReceipts.Count > 0)
                    {
                        if (saleReceipt.SaleReceipts.Count == 1)
                        {
                            // GetAgainSaleReceipt starts its own background load, so the IsBusy
                            // reset below can happen before that load has finished.
                            GetAgainSaleReceipt(saleReceipt.SaleReceipts[0].SaleReceiptID);
                        }
                        else
                        {
                            string mess = "Ticket is Split. Please use the main POS terminal to open this ticket.";
                            _dialogService.ShowDialog(mess, "Warning", "OK", eMessage.Warning);
                            // Navigation is marshalled to the UI thread because this code runs on
                            // a background task.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                _navigationService.NavigateBackAsync();
                            });
                            return;
                        }
                    }
                    else
                    {
                        InitDataEmpty();
                    }
                    // The busy flag is cleared on the UI thread because bound UI properties are
                    // updated from it.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IsBusy = false;
                    });
                });
            }
            catch (Exception ex)
            {
                IsBusy = false;
                BraroLioQOderLogger.Error("GetAgainTableID On SaleViewModel", ex);
            }
        }

        /// <summary>
        /// The inner task sets the error flag when the reply is the error marker, null or holds no
        /// receipts. In that case the SYS0097 code is shown and the current ticket is kept with
        /// its buttons set again. Only a successful load replaces the recalled receipt and
        /// rebuilds the screen.
        /// </summary>
        private void GetAgainSaleReceipt(string SaleReceiptID)
        {
            try
            {
                // The flag is captured by the inner lambda; since the inner task is awaited, its
                // value is final when it is read below.
                bool _error = false;
                IsBusy = true;
                // The outer async task awaits the inner load, then applies the result, so
                // SetAgainSaleReceipt never runs before findReceiptFromRecall is replaced.
                Task.Run(async () =>
                {
                    await Task.Run(() =>
                    {
                        ReceiptService receiptServ = new ReceiptService();
                        string resultSaleReceipt = receiptServ.GetSaleReceiptByID(SaleReceiptID);
                        if (resultSaleReceipt == eConnection.ERROR.ToString())
                        {
                            _error = true;
                            return;
                        }
                        var resultSaleReceiptDe = Newtonsoft.Json.JsonConvert.DeserializeObject<RootFindReceipt>(resultSaleReceipt);
                        if (resultSaleReceiptDe != null)
                        {
                            // A parsed reply with an empty SaleReceipts list keeps the current
                            // ticket instead of replacing it with an empty one.
                            if (resultSaleReceiptDe.SaleReceipts.Count == 0)
                            {
                                _error = true;
                                return;
                            }
                            else
                            {
                                // Replacing the recalled receipt here makes later submits use
                                // updateReceipt and compare quantities against these server
                                // values.
                                findReceiptFromRecall = resultSaleReceiptDe;
                            }
                        }
                        else
                        {
                            _error = true;
                            return;
                        }
                    });
                    if (_error)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            IsBusy = false;
                            // The send button state is recomputed so the user can retry on the
                            // ticket already on screen.
                            SetVisibleButtonSend();
                            _dialogService.ShowDialog(eErrorCode.SYS0097.ToString(), constMessage.Common_Message_Title_Error, "OK", eMessage.Error);
                        });
                        IsBusy = false;
                        return;
                    }
                    // Rebuilds the screen from the newly loaded receipt. It is called from the
                    // background task, not from the UI thread.
                    SetAgainSaleReceipt();
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IsBusy = false;
                    });
                });
            }
            catch (Exception ex)
            {
                // Logs failures that happen while the task is being scheduled; IsBusy is not reset
                // on this path.
                BraroLioQOderLogger.Error("GetAgainSaleReceipt On SaleViewModel", ex);
            }
        }

        #endregion
    }
}
