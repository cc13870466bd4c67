/*
 * Forwards a caller-built DataSet, serialized with Json.NET, to the POS request path as
 * SaleReceiptFacade/CheckCurrentItemInventory. It returns the reply text, or an empty string after
 * logging an exception.
 */
using SolveTro.Contracts.Data;
using SolveTro.Utility;
using SolveTro.Utility.Logs;
using Newtonsoft.Json;
using System;
using System.Data;
using Xamarin.Forms;

namespace SolveTro.Services.Data
{
    public class InventoryService
    {
        public static string CheckInventoryItems(DataSet data)
        {
            try
            {
                sTargetFacade = "SaleReceiptFacade";
                sTargetAction = "CheckCurrentItemInventory";
                dsParamsNew = JsonConvert.SerializeObject(data);
                return DependencyService.Get<Contracts.Base.IRequestService>().NewProcessPosServiceRequest(sTargetFacade, sTargetAction, dsParamsNew).Result;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("CheckInventoryItems() on InventoryService",ex);
                return string.Empty;
            }
        }
        
        /// <summary>
        /// These fields are static, so they hold the last request's values for every caller of the
        /// class, not per instance.
        /// </summary>
        static string sTargetFacade = string.Empty;
        static string sTargetAction = string.Empty;
        static string dsParamsNew = string.Empty;
    }
}
