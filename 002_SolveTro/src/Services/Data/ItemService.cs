/*
 * Requests all items within a fixed page range from the Item facade. The page object and the
 * current store are each turned into a table, gathered in a DataSet, serialized to JSON and sent
 * through IRequestService. .Result blocks for the reply, and errors are logged and return an empty
 * string.
 */
using SolveTro.Model.Class;
using SolveTro.Models;
using SolveTro.Utility;
using SolveTro.Utility.Logs;
using Newtonsoft.Json;
using System;
using System.Data;
using Xamarin.Forms;

namespace SolveTro.Services.Data
{
    class ItemService
    {
        public string FindItemAllBeginEnd()
        {
            try
            {
                Model.Class.Page pm = new Model.Class.Page();
                // The bounds are fixed: one call asks for the range 0 to 9999 instead of paging in
                // smaller windows.
                pm.Begin = 0;
                pm.End = 9999;

                //Create get Parameter by Json and (DataSet, DataTable)
                DataSet dsParams = new DataSet();

                DataTable dtArgs = new DataTable("Page");
                dtArgs = ConvertObjectVsDataTable.ObjectToDataTable(pm);
                dsParams.Tables.Add(dtArgs);

                // Add Remote Store
                dtArgs = new DataTable();
                dtArgs = ConvertObjectVsDataTable.ObjectToDataTable(AppSettings.StoreServerCurrent);
                // The store table is renamed Store because its serialized JSON key comes from
                // TableName.
                dtArgs.TableName = "Store";
                dsParams.Tables.Add(dtArgs);

                sTargetFacade = "Item";
                sTargetAction = "findItemAllBeginEnd";
                dsParamsNew = JsonConvert.SerializeObject(dsParams);
                return DependencyService.Get<Contracts.Base.IRequestService>().NewProcessRequest(sTargetFacade, sTargetAction, dsParamsNew).Result;
            }
            catch (Exception ex) 
            {
                BraroLioQOderLogger.Error("findItemAllBeginEnd() : ",ex);
                return string.Empty;
            }
        }

        string sTargetFacade = string.Empty;
        string sTargetAction = string.Empty;
        string dsParamsNew = string.Empty;
    }
}
