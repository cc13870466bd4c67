/*
 * Requests all auto-send message settings from the server. It builds a DataSet with a SessionID
 * table holding the OAuth token and a Store table built from AppSettings.StoreServerCurrent. The
 * DataSet is serialized to JSON and passed, with the facade and action names, to the
 * IRequestService resolved from Xamarin's DependencyService. The call blocks on .Result, and any
 * failure is logged and returned as an empty string.
 */
using SolveTro.Utility;
using SolveTro.Utility.Logs;
using Newtonsoft.Json;
using System;
using System.Data;
using Xamarin.Forms;

namespace SolveTro.Services.Data
{
    public class AutoSendMesssageService
    {
        /// <summary>
        /// These fields are overwritten on every call with the latest facade, action and JSON
        /// payload, and no other member reads them.
        /// </summary>
        string sTargetFacade = string.Empty;
        string sTargetAction = string.Empty;
        string dsParamsNew = string.Empty;

        public string findAutoSendMesssageAll()
        {
            try
            {
                DataSet dsParams = new DataSet();

                DataTable dtArgsSessionID = new DataTable("SessionID");
                dtArgsSessionID.Columns.Add("SessionID", typeof(string));
                DataRow drArgsRow = dtArgsSessionID.NewRow();
                drArgsRow["SessionID"] = AppSettings.OAuth_Token;
                dtArgsSessionID.Rows.Add(drArgsRow);
                dsParams.Tables.Add(dtArgsSessionID);

                // Add Remote Store
                DataTable dtRemoteStore = ConvertObjectVsDataTable.ObjectToDataTable(AppSettings.StoreServerCurrent);
                dtRemoteStore.TableName = "Store";
                dsParams.Tables.Add(dtRemoteStore);

                sTargetFacade = "AutoSendMesssage";
                sTargetAction = "findAutoSendMesssageAll";
                dsParamsNew = JsonConvert.SerializeObject(dsParams);
                // .Result blocks the calling thread until the request finishes. A failed request
                // surfaces as an AggregateException, which is caught below.
                return DependencyService.Get<Contracts.Base.IRequestService>().NewProcessRequest(sTargetFacade, sTargetAction, dsParamsNew).Result;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("findAutoSendMesssageAll On AutoSendMesssageService", ex);
                return string.Empty;
            }
        }
    }
}
