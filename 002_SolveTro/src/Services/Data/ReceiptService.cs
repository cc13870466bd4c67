/*
 * Builds and sends receipt requests: table existence, open receipts, receipt lookups, ticket
 * locking and release, email lookups, mail sending, detail deletion and print templates. Most
 * methods assemble a DataSet of named tables, often with workstation identifiers, sometimes the
 * session token from AppSettings.OAuth_Token, and a Store table from
 * AppSettings.StoreServerCurrent. They serialize it with Json.NET and call NewProcessRequest with
 * a facade and action. The email, mail and delete methods instead use NewProcessPhoneRequest with
 * only an action and a string payload. The synchronous methods block on .Result, while
 * GetTemplateReceipt awaits. Methods that send a request log exceptions and return an empty
 * string.
 */
using SolveTro.Contracts.Data;
using SolveTro.Model.Class;
using SolveTro.Models;
using SolveTro.Utility;
using SolveTro.Utility.Logs;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SolveTro.Services.Data
{
    public class ReceiptService : IReceiptService
    {
        /// <summary>
        /// These fields are shared by the instance methods. Each request overwrites them just
        /// before sending, so they hold only the latest call's facade, action and payload.
        /// </summary>
        string sTargetFacade = string.Empty;
        string sTargetAction = string.Empty;
        string dsParamsNew = string.Empty;
        public ReceiptService()
        {
        }

        /// <summary>
        /// Payload keys come out in the order the tables are added. SessionFull comes first: an
        /// empty table with no columns, serialized as an empty array. Then come SessionID with the
        /// token, Table with the ID, and Store, for example
        /// {"SessionFull":[],"SessionID":[{"SessionID":"..."}],"Table":[{"ID":"12"}],"Store":[...]}.
        /// </summary>
        public string CheckExistTableByID(string TableID)
        {
            try
            {
                //Create get Parameter by Json and (DataSet, DataTable)
                DataSet dsParams = new DataSet();
                DataTable dtArgs = new DataTable("Table");
                dtArgs.Columns.Add("ID", typeof(string));

                DataTable dtArgsSessionID = new DataTable("SessionID");
                dtArgsSessionID.Columns.Add("SessionID", typeof(string));
                DataRow drArgsSessionIDRow = dtArgsSessionID.NewRow();
                // The session token goes in its own single-row SessionID table rather than as a
                // column of the Table row.
                drArgsSessionIDRow["SessionID"] = AppSettings.OAuth_Token;

                DataRow drArgsRow = dtArgs.NewRow();
                drArgsRow["ID"] = TableID;

                // NewRow returns a detached row. It only becomes part of the table, and so of the
                // JSON, once Rows.Add is called.
                dtArgsSessionID.Rows.Add(drArgsSessionIDRow);
                dtArgs.Rows.Add(drArgsRow);

                dsParams.Tables.Add(new DataTable("SessionFull"));
                dsParams.Tables.Add(dtArgsSessionID);
                dsParams.Tables.Add(dtArgs);

                // Add Remote Store
                dtArgs = new DataTable();
                // dtArgs can be reused because the Table table is already in the DataSet. The
                // variable now points at the new Store table.
                dtArgs = ConvertObjectVsDataTable.ObjectToDataTable(AppSettings.StoreServerCurrent);
                dtArgs.TableName = "Store";
                dsParams.Tables.Add(dtArgs);


                sTargetFacade = "Receipt";
                sTargetAction = "checkExistTableByID";
                dsParamsNew = JsonConvert.SerializeObject(dsParams);
                // .Result blocks the caller until the reply arrives. A faulted request surfaces as
                // an AggregateException and is caught below, which returns an empty string.
                return DependencyService.Get<Contracts.Base.IRequestService>().NewProcessRequest(sTargetFacade, sTargetAction, dsParamsNew).Result;
            }
            catch (Exception ex) 
            {
                BraroLioQOderLogger.Error("CheckExistTableByID() : ",ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// This request carries no receipt key. It identifies the caller by session token, a
        /// Workstation table and the store.
        /// </summary>
        public string FindOpenReceiptAll()
        {
            try
            {
                DataSet dsParams = new DataSet();

                DataTable dtArgsSessionID = new DataTable("SessionID");
                dtArgsSessionID.Columns.Add("SessionID", typeof(string));
                DataRow drArgsSessionIDRow = dtArgsSessionID.NewRow();
                drArgsSessionIDRow["SessionID"] = AppSettings.OAuth_Token;
                dtArgsSessionID.Rows.Add(drArgsSessionIDRow);

                dsParams.Tables.Add(dtArgsSessionID);

                Workstation work = new Workstation();
                // The ?. operators leave WorkstationID and StoreID null when
                // AppSettings.WorkStation or StoreServerCurrent is unset, instead of throwing
                // here.
                work.WorkstationID = AppSettings.WorkStation?.WorkstationID;
                work.IsSaleReceiptFromOrder = false;
                work.StoreID = AppSettings.StoreServerCurrent?.StoreID;
                // IsSaleReceiptFromOrder false and IsRemoteStore "2" are sent on every call,
                // regardless of settings.
                work.IsRemoteStore = "2";

                DataTable dtWorkStationInfo = new DataTable();
                // The Workstation table is built from the work object just filled, so its contents
                // follow that object.
                dtWorkStationInfo = ConvertObjectVsDataTable.ObjectToDataTable(work);
                dtWorkStationInfo.TableName = "Workstation";
                dsParams.Tables.Add(dtWorkStationInfo);

                //Add Remote Store
                DataTable dtStoreInfo = new DataTable();
                // Store is added last, after SessionID and Workstation, so the JSON keys appear as
                // SessionID, Workstation, Store in that order.
                dtStoreInfo = ConvertObjectVsDataTable.ObjectToDataTable(AppSettings.StoreServerCurrent);
                dtStoreInfo.TableName = "Store";

                dsParams.Tables.Add(dtStoreInfo);

                sTargetFacade = "Receipt";
                sTargetAction = "findOpenReceiptAll";
                dsParamsNew = JsonConvert.SerializeObject(dsParams);
                return DependencyService.Get<Contracts.Base.IRequestService>().NewProcessRequest(sTargetFacade, sTargetAction, dsParamsNew).Result;
            }
            catch (Exception ex) 
            {
                BraroLioQOderLogger.Error("FindOpenReceiptAll() : ",ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Sends the receipt id with the current workstation's ID and name in one Receipt row. Then
        /// come SessionID, an empty SessionFull and Store, in that key order, which differs from
        /// CheckExistTableByID's order.
        /// </summary>
        public string FindReceiptById(string ReceiptID)
        {
            try
            {
                //Create get Parameter by Json and (DataSet, DataTable)
                DataSet dsParams = new DataSet();
                DataTable dtArgs = new DataTable("Receipt");
                //Args
                dtArgs.Columns.Add("id", typeof(string));
                dtArgs.Columns.Add("WorkstationID", typeof(string));
                dtArgs.Columns.Add("WorkstationName", typeof(string));

                DataRow drArgsRow = dtArgs.NewRow();
                drArgsRow["id"] = ReceiptID;
                // The ?. makes these null rather than throwing when no workstation is set in
                // AppSettings.
                drArgsRow["WorkstationID"] = AppSettings.WorkStation?.WorkstationID;
                drArgsRow["WorkstationName"] = AppSettings.WorkStation?.WorkstationName;

                dtArgs.Rows.Add(drArgsRow);

                DataTable dtArgsSessionID = new DataTable("SessionID");
                dtArgsSessionID.Columns.Add("SessionID", typeof(string));
                // drArgsRow is reused for the session row. The Receipt row was already added, so
                // reassigning the variable does not affect it.
                drArgsRow = dtArgsSessionID.NewRow();
                drArgsRow["SessionID"] = AppSettings.OAuth_Token;
                dtArgsSessionID.Rows.Add(drArgsRow);

                dsParams.Tables.Add(dtArgs);
                dsParams.Tables.Add(dtArgsSessionID);
                dsParams.Tables.Add(new DataTable("SessionFull"));

                //Add Remote Store
                DataTable dtRemoteStore = new DataTable();
                dtRemoteStore = ConvertObjectVsDataTable.ObjectToDataTable(AppSettings.StoreServerCurrent);
                dtRemoteStore.TableName = "Store";
                dsParams.Tables.Add(dtRemoteStore);

                sTargetFacade = "Receipt";
                sTargetAction = "findReceiptById";
                dsParamsNew = JsonConvert.SerializeObject(dsParams);
                return DependencyService.Get<Contracts.Base.IRequestService>().NewProcessRequest(sTargetFacade, sTargetAction, dsParamsNew).Result;
            }
            catch (Exception ex) 
            {
                BraroLioQOderLogger.Error("FindReceiptById() : ",ex);
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Performs exactly the same request as FindReceiptById, including the workstation and
        /// session data.
        /// </summary>
        public string GetSaleReceiptByID(string ReceiptID)
        {
            return FindReceiptById(ReceiptID);
        }

        /// <summary>
        /// A lighter lookup than FindReceiptById: only the ID column and Store are sent, with no
        /// session or workstation data, under the GetSaleReceiptsByID action.
        /// </summary>
        public string GetOnlySaleReceiptByID(string ReceiptID)
        {
            try
            {
                //Create get Parameter by Json and (DataSet, DataTable)
                DataSet dsParams = new DataSet();
                DataTable dtArgs = new DataTable("Receipt");
                //Args
                dtArgs.Columns.Add("ID", typeof(string));
                DataRow drArgsRow = dtArgs.NewRow();
                drArgsRow["ID"] = ReceiptID;
                dtArgs.Rows.Add(drArgsRow);

                dsParams.Tables.Add(dtArgs);

                //Add Remote Store
                DataTable dtRemoteStore = new DataTable();
                dtRemoteStore = ConvertObjectVsDataTable.ObjectToDataTable(AppSettings.StoreServerCurrent);
                dtRemoteStore.TableName = "Store";
                dsParams.Tables.Add(dtRemoteStore);

                sTargetFacade = "Receipt";
                sTargetAction = "GetSaleReceiptsByID";
                dsParamsNew = JsonConvert.SerializeObject(dsParams);
                return DependencyService.Get<Contracts.Base.IRequestService>().NewProcessRequest(sTargetFacade, sTargetAction, dsParamsNew).Result;
            }
            catch (Exception ex) 
            {
                BraroLioQOderLogger.Error("FindReceiptById() : ",ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Looks up sales that reference another receipt. The payload is a Receipt table with the
        /// single RefSaleReceiptID column plus Store, for example
        /// {"Receipt":[{"RefSaleReceiptID":"7"}],"Store":[...]}.
        /// </summary>
        public string GetSalesByRefSaleReceiptID(string RefSaleReceiptID)
        {
            try
            {
                //Create get Parameter by Json and (DataSet, DataTable)
                DataSet dsParams = new DataSet();
                DataTable dtArgs = new DataTable("Receipt");
                //Args
                dtArgs.Columns.Add("RefSaleReceiptID", typeof(string));
                DataRow drArgsRow = dtArgs.NewRow();
                drArgsRow["RefSaleReceiptID"] = RefSaleReceiptID;
                dtArgs.Rows.Add(drArgsRow);

                dsParams.Tables.Add(dtArgs);

                //Add Remote Store
                DataTable dtRemoteStore = new DataTable();
                dtRemoteStore = ConvertObjectVsDataTable.ObjectToDataTable(AppSettings.StoreServerCurrent);
                dtRemoteStore.TableName = "Store";
                dsParams.Tables.Add(dtRemoteStore);

                sTargetFacade = "Receipt";
                sTargetAction = "GetSalesByRefSaleReceiptID";
                dsParamsNew = JsonConvert.SerializeObject(dsParams);
                return DependencyService.Get<Contracts.Base.IRequestService>().NewProcessRequest(sTargetFacade, sTargetAction, dsParamsNew).Result;
            }
            catch (Exception ex) 
            {
                BraroLioQOderLogger.Error("FindReceiptById() : ",ex);
                return string.Empty;
            }
        }


        public string GetConfigurationInfo()
        {
            return string.Empty;
        }

        /// <summary>
        /// The single SaleReceipts row pairs the receipt with this device's workstation ID and name
        /// and the current store ID. The request goes to the Receipt facade under
        /// CheckLockTicketPayment.
        /// </summary>
        public string CheckLockTicketPayment(string ReceiptID)
        {
            try
            {
                //Create get Parameter by Json and (DataSet, DataTable)
                DataSet dsParams = new DataSet();

                DataTable dtArgs = new DataTable("SaleReceipts");
                dtArgs.Columns.Add("SaleReceiptID", typeof(string));
                dtArgs.Columns.Add("WorkstationID", typeof(string));
                dtArgs.Columns.Add("WorkstationName", typeof(string));
                dtArgs.Columns.Add("StoreID", typeof(string));

                DataRow dr = dtArgs.NewRow();
                dr["SaleReceiptID"] = ReceiptID;
                dr["WorkstationID"] = AppSettings.WorkStation?.WorkstationID;
                dr["WorkstationName"] = AppSettings.WorkStation?.WorkstationName;
                // StoreID is sent twice: in this row and again inside the Store table appended
                // below.
                dr["StoreID"] = AppSettings.StoreServerCurrent?.StoreID;

                dtArgs.Rows.Add(dr);
                dsParams.Tables.Add(dtArgs);

                // Add Remote Store
                DataTable dtRemoteStore = new DataTable();
                dtRemoteStore = ConvertObjectVsDataTable.ObjectToDataTable(AppSettings.StoreServerCurrent);
                dtRemoteStore.TableName = "Store";
                dsParams.Tables.Add(dtRemoteStore);

                sTargetFacade = "Receipt";
                sTargetAction = "CheckLockTicketPayment";
                dsParamsNew = JsonConvert.SerializeObject(dsParams);
                return DependencyService.Get<Contracts.Base.IRequestService>().NewProcessRequest(sTargetFacade, sTargetAction, dsParamsNew).Result;

            }
            catch (Exception ex) 
            {
                BraroLioQOderLogger.Error("CheckLockTicketPayment() : ",ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Uses the same row layout as CheckLockTicketPayment, but the table is named
        /// dtSaleReceipts and the action is UpdateLockTicket. The table name becomes the JSON key,
        /// so the two payloads differ in key as well as action.
        /// </summary>
        public string UpdateLockTicket(string ReceiptID)
        {
            try
            {
                //Create get Parameter by Json and (DataSet, DataTable)
                DataSet dsParams = new DataSet();

                DataTable dtArgs = new DataTable("dtSaleReceipts");
                dtArgs.Columns.Add("SaleReceiptID", typeof(string));
                dtArgs.Columns.Add("WorkstationID", typeof(string));
                dtArgs.Columns.Add("WorkstationName", typeof(string));
                dtArgs.Columns.Add("StoreID", typeof(string));

                DataRow dr = dtArgs.NewRow();
                dr["SaleReceiptID"] = ReceiptID;
                dr["WorkstationID"] = AppSettings.WorkStation?.WorkstationID;
                dr["WorkstationName"] = AppSettings.WorkStation?.WorkstationName;
                dr["StoreID"] = AppSettings.StoreServerCurrent?.StoreID;

                dtArgs.Rows.Add(dr);
                dsParams.Tables.Add(dtArgs);

                // Add Remote Store
                DataTable dtRemoteStore = new DataTable();
                dtRemoteStore = ConvertObjectVsDataTable.ObjectToDataTable(AppSettings.StoreServerCurrent);
                dtRemoteStore.TableName = "Store";
                dsParams.Tables.Add(dtRemoteStore);

                sTargetFacade = "Receipt";
                sTargetAction = "UpdateLockTicket";
                dsParamsNew = JsonConvert.SerializeObject(dsParams);
                return DependencyService.Get<Contracts.Base.IRequestService>().NewProcessRequest(sTargetFacade, sTargetAction, dsParamsNew).Result;

            }
            catch (Exception ex) 
            {
                BraroLioQOderLogger.Error("UpdateLockTicket() : ",ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Sends a ReleaseTable row with the receipt, workstation ID and store ID, but no
        /// workstation name, under updateIsOpenTicket.
        /// </summary>
        public string UpdateIsOpenTicket(string ReceiptID)
        {
            try
            {
                //Create get Parameter by Json and (DataSet, DataTable)
                DataSet dsParams = new DataSet();

                DataTable dtArgs = new DataTable("ReleaseTable");
                dtArgs.Columns.Add("SaleReceiptID", typeof(string));
                dtArgs.Columns.Add("WorkstationID", typeof(string));
                dtArgs.Columns.Add("StoreID", typeof(string));

                DataRow dr = dtArgs.NewRow();
                dr["SaleReceiptID"] = ReceiptID;
                dr["WorkstationID"] = AppSettings.WorkStation?.WorkstationID;
                dr["StoreID"] = AppSettings.StoreServerCurrent?.StoreID;

                dtArgs.Rows.Add(dr);
                dsParams.Tables.Add(dtArgs);

                // Add Remote Store
                DataTable dtRemoteStore = new DataTable();
                dtRemoteStore = ConvertObjectVsDataTable.ObjectToDataTable(AppSettings.StoreServerCurrent);
                dtRemoteStore.TableName = "Store";
                dsParams.Tables.Add(dtRemoteStore);

                sTargetFacade = "Receipt";
                sTargetAction = "updateIsOpenTicket";
                dsParamsNew = JsonConvert.SerializeObject(dsParams);
                return DependencyService.Get<Contracts.Base.IRequestService>().NewProcessRequest(sTargetFacade, sTargetAction, dsParamsNew).Result;

            }
            catch (Exception ex) 
            {
                BraroLioQOderLogger.Error("UpdateIsOpenTicket() : ",ex);
                return string.Empty;
            }

        }

        /// <summary>
        /// This uses the phone path, with no facade and no DataSet. The email string itself is the
        /// payload, not wrapped in JSON.
        /// </summary>
        public string GetSaleReceiptByEmail(string email)
        {
            try
            {
                sTargetAction = "GetSaleReceiptByEmail";
                dsParamsNew = email;
                // NewProcessPhoneRequest takes only an action and a payload, so sTargetFacade
                // keeps whatever value an earlier call left in it.
                return DependencyService.Get<Contracts.Base.IRequestService>().NewProcessPhoneRequest(sTargetAction, dsParamsNew).Result;
            }
            catch (Exception ex) 
            {
                BraroLioQOderLogger.Error("GetSaleReceiptByEmail() : ", ex);
                return string.Empty;
            }
        }

        public string GetSaleReceiptByEmailAndStatus(string email, string status)
        {
            try
            {
                // Json.NET writes the anonymous object's property names as keys, giving
                // {"email":"<email>","status":"<status>"}. A null argument becomes a JSON null.
                var dynamicObj = new
                {
                    email = email
                    ,
                    status = status
                };
                sTargetAction = "GetSaleReceiptByEmailAndStatus";
                dsParamsNew = JsonConvert.SerializeObject(dynamicObj);
                // Returns the phone request's reply text. An exception while resolving the service
                // or waiting for its result is logged and becomes an empty string.
                return DependencyService.Get<Contracts.Base.IRequestService>().NewProcessPhoneRequest(sTargetAction, dsParamsNew).Result;
            }
            catch (Exception ex) 
            {
                BraroLioQOderLogger.Error("GetSaleReceiptByEmailAndStatus() : ", ex);
                return string.Empty;
            }
        }

        #region" Sending Mail"
        /// <summary>
        /// The method is static, so it cannot touch the instance fields and declares locals of the
        /// same names instead. It passes Infos through unchanged as the payload, leaving
        /// serialization to the caller.
        /// </summary>
        public static string SendMailSaleReceipt(string Infos)
        {
            try
            {
                string sTargetAction = "SendMailSaleReceiptForPhone";
                string dsParamsNew = Infos;
                return DependencyService.Get<Contracts.Base.IRequestService>().NewProcessPhoneRequest(sTargetAction, dsParamsNew).Result;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("SendMailSaleReceipt() : ", ex);
                return string.Empty;
            }

        }
        #endregion

        public string DeleteSaleReceiptDetailBySaleReceiptID(string SaleReceiptID)
        {
            try
            {
                // These locals shadow the instance fields, so a call here leaves sTargetAction and
                // dsParamsNew as the previous request set them.
                string sTargetAction = "DeleteSaleReceiptDetailBySaleReceiptID";
                var dynamicObj = new
                {
                    SaleReceiptID = SaleReceiptID
                };
                // For example, SaleReceiptID "42" is sent as {"SaleReceiptID":"42"}.
                string dsParamsNew = JsonConvert.SerializeObject(dynamicObj);
                return DependencyService.Get<Contracts.Base.IRequestService>().NewProcessPhoneRequest(sTargetAction, dsParamsNew).Result;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("DeleteSaleReceiptDetailBySaleReceiptID() : ", ex);
                return string.Empty;
            }

        }

		/// <summary>
		/// The caller supplies the whole DataSet, so its table names and layout reach the
		/// PrinterService facade as they are. No Store table is appended here.
		/// </summary>
		public async Task<string> GetTemplateReceipt(DataSet dsParams)
		{
            try
            {
                //Create get Parameter by Json and (DataSet, DataTable)
                var Infos = JsonConvert.SerializeObject(dsParams);
                sTargetFacade = "PrinterService";
                sTargetAction = "PhoneApp_Printer_SaleReceipt";
                dsParamsNew = Infos;
                // The call is awaited rather than read through .Result, so the caller's thread is
                // not blocked. A failed request rethrows its original exception into the catch.
                return await DependencyService.Get<Contracts.Base.IRequestService>().NewProcessRequest(sTargetFacade, sTargetAction, dsParamsNew);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("GetTemplateReceipt On ReceiptService : ", ex);
                return string.Empty;
            }
        }
	}
}
