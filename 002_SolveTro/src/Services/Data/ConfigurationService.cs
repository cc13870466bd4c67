/*
 * Fetches store data from the server. GetInfoStoreAndOpenTime and GetAllStores both send the same
 * one-row Store table built by GetParamsStore to the Store facade, and they differ only in the
 * action name. Neither request carries a session ID or a remote-store table. Each one serializes
 * the DataSet to JSON, blocks on the IRequestService call from DependencyService, and on failure
 * logs the error and returns an empty string.
 */
using SolveTro.Utility;
using SolveTro.Utility.Logs;
using Newtonsoft.Json;
using System;
using System.Data;
using Xamarin.Forms;

namespace SolveTro.Services.Data
{
    public class ConfigurationService
    {
        /// <summary>
        /// These fields hold only the latest request's facade, action and JSON. Each method sets
        /// them just before sending.
        /// </summary>
        string sTargetFacade = string.Empty;
        string sTargetAction = string.Empty;
        string dsParamsNew = string.Empty;

        public string GetInfoStoreAndOpenTime()
        {
            try
            {
                sTargetFacade = "Store";
                sTargetAction = "getInfoStoreAndOpenTime";
                dsParamsNew = JsonConvert.SerializeObject(GetParamsStore());
                // The call blocks on .Result, so an exception from the request arrives wrapped in
                // an AggregateException and is caught below.
                return DependencyService.Get<Contracts.Base.IRequestService>().NewProcessRequest(sTargetFacade, sTargetAction, dsParamsNew).Result;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("GetInfoStoreAndOpenTime On ConfigurationService", ex);
                return string.Empty;
            }
        }

        public string GetAllStores()
        {
            try
            {
                sTargetFacade = "Store";
                sTargetAction = "findStoreAll";
                dsParamsNew = JsonConvert.SerializeObject(GetParamsStore());
                return DependencyService.Get<Contracts.Base.IRequestService>().NewProcessRequest(sTargetFacade, sTargetAction, dsParamsNew).Result;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("GetAllStores On ConfigurationService", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// The POS store is not known yet, so only the ID of the store chosen from the store list is sent.
        /// </summary>
        private DataSet GetParamsStore()
        {
            DataSet dsParams = new DataSet();
            DataTable dtArgs = new DataTable("Store");
            dtArgs.Columns.Add("StoreID", typeof(string));
            DataRow drArgsRow = dtArgs.NewRow();
            // The null-conditional avoids a NullReferenceException when no store has been chosen
            // yet, so the request is still sent without a usable ID.
            drArgsRow["StoreID"] = AppSettings.StoreCurrent?.StoreID;
            dtArgs.Rows.Add(drArgsRow);
            dsParams.Tables.Add(dtArgs);
            return dsParams;
        }
    }
}
