/*
 * Builds the table and area lookup requests and sends them to the remote service. Each public
 * method packs its arguments into a DataSet of named tables and serializes it to JSON with
 * Json.NET. It then passes a facade name, an action name and that JSON to the IRequestService
 * resolved through DependencyService, and blocks on .Result for the reply string. The three string
 * fields are overwritten on every call and hold only the latest request. Any exception is logged
 * and turned into an empty string.
 */
using SolveTro.Contracts.Data;
using SolveTro.Models;
using SolveTro.Utility;
using SolveTro.Utility.Logs;
using Newtonsoft.Json;
using System;
using System.Data;
using Xamarin.Forms;

namespace SolveTro.Services.Data
{
    public class FullService : IFullService
    {
        string sTargetFacade = string.Empty;
        string sTargetAction = string.Empty;
        string dsParamsNew = string.Empty;
        public FullService()
        {
        }


        /// <summary>
        /// Sends the area ID with the current store. Json.NET writes each table as a key holding an
        /// array of row objects, for example {"Areas":[{"AreaID":"5"}],"Store":[...]}.
        /// </summary>
        public string FindTableByAreaId(string AreaId)
        {
            try
            {
                DataSet dsParams = new DataSet();

                //Args
                DataTable dtArgs = new DataTable("Areas");
                dtArgs.Columns.Add("AreaID", typeof(string));
                DataRow drArgsRow = dtArgs.NewRow();
                drArgsRow["AreaID"] = AreaId;
                dtArgs.Rows.Add(drArgsRow);
                dsParams.Tables.Add(dtArgs);

                // Add Remote Store
                dtArgs = new DataTable();
                dtArgs = ConvertObjectVsDataTable.ObjectToDataTable(AppSettings.StoreServerCurrent);
                dtArgs.TableName = "Store";
                dsParams.Tables.Add(dtArgs);

                sTargetFacade = "Table";
                sTargetAction = "findTableByAreaId";
                dsParamsNew = JsonConvert.SerializeObject(dsParams);
                // .Result blocks until the request completes. A faulted task throws here as an
                // AggregateException and lands in the catch below.
                return DependencyService.Get<Contracts.Base.IRequestService>().NewProcessRequest(sTargetFacade, sTargetAction, dsParamsNew).Result;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("FindTableByAreaId() : ",ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Unlike FindTableByAreaId, no table is built from StoreServerCurrent. The only table is
        /// Store, with the single StoreID column.
        /// </summary>
        public string GetAreaListDataPDA(string StoreId)
        {
            try
            {
                //Create get Parameter by Json and (DataSet, DataTable)
                DataSet dsParams = new DataSet();

                DataTable dtArgs = new DataTable("Store");
                dtArgs.Columns.Add("StoreID", typeof(string));

                DataRow drArgsRow = dtArgs.NewRow();
                drArgsRow["StoreID"] = StoreId;
                dtArgs.Rows.Add(drArgsRow);
                dsParams.Tables.Add(dtArgs);

                sTargetFacade = "Area";
                sTargetAction = $"findAreaAll";
                dsParamsNew = JsonConvert.SerializeObject(dsParams);
                return DependencyService.Get<Contracts.Base.IRequestService>().NewProcessRequest(sTargetFacade, sTargetAction, dsParamsNew).Result;
            }
            catch (Exception ex) 
            {
                BraroLioQOderLogger.Error("GetAreaListDataPDA() : ",ex);
                return string.Empty;
            }
        }
    }
}
