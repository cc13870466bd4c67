/*
 * Asks the server's Global facade for its current date-time, sending only the Store table built
 * from AppSettings.StoreServerCurrent. The request blocks on .Result through the IRequestService
 * from DependencyService. On any failure it logs the error and returns an empty string, which
 * DateTime.TryParse rejects.
 */
using SolveTro.Utility;
using SolveTro.Utility.Logs;
using Newtonsoft.Json;
using System;
using System.Data;
using Xamarin.Forms;

namespace SolveTro.Services.Data
{
    public static class Utility_CommonService
    {
        /// <summary>
        /// The server's local time as text, for DateTime.TryParse.
        /// </summary>
        public static string GetDateTimeServer()
        {
            try
            {
                DataSet dsParams = new DataSet();

                // Add Remote Store
                DataTable dtRemoteStore = ConvertObjectVsDataTable.ObjectToDataTable(AppSettings.StoreServerCurrent);
                dtRemoteStore.TableName = "Store";
                dsParams.Tables.Add(dtRemoteStore);

                return DependencyService.Get<Contracts.Base.IRequestService>().NewProcessRequest("Global", "getDateTimeServer", JsonConvert.SerializeObject(dsParams)).Result;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("GetDateTimeServer On Utility_CommonService", ex);
                return string.Empty;
            }
        }
    }
}
