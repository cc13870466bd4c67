/*
 * Requests every table from the server's Table facade. The only data sent is a Store table built
 * from AppSettings.StoreServerCurrent, with no session ID. The JSON goes through the
 * IRequestService from DependencyService, and the call blocks on .Result. A null
 * StoreServerCurrent or any request failure is logged and returns an empty string.
 */
using SolveTro.Utility;
using SolveTro.Utility.Logs;
using Newtonsoft.Json;
using System;
using System.Data;
using Xamarin.Forms;

namespace SolveTro.Services.Data
{
    public class TableService
    {
        string sTargetFacade = string.Empty;
        string sTargetAction = string.Empty;
        string dsParamsNew = string.Empty;

        public string findTableAll()
        {
            try
            {
                DataSet dsParams = new DataSet();

                // Add Remote Store
                DataTable dtRemoteStore = ConvertObjectVsDataTable.ObjectToDataTable(AppSettings.StoreServerCurrent);
                dtRemoteStore.TableName = "Store";
                dsParams.Tables.Add(dtRemoteStore);

                sTargetFacade = "Table";
                sTargetAction = "findTableAll";
                dsParamsNew = JsonConvert.SerializeObject(dsParams);
                return DependencyService.Get<Contracts.Base.IRequestService>().NewProcessRequest(sTargetFacade, sTargetAction, dsParamsNew).Result;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("findTableAll On TableService", ex);
                return string.Empty;
            }
        }
    }
}
