/*
 * Fetches a brand's store list with a GET to StoreServiceAddress + "stores/getByID/" + KeyStoreID
 * and deserializes the body as a list of StoreAPI. It uses a new HttpClient with the license
 * timeout and blocks on .Result. Any failure is logged and returns null instead of a list,
 * including a non-success status, which makes GetStringAsync throw.
 */
using SolveTro.Model.Class;
using SolveTro.Utility;
using SolveTro.Utility.Const;
using SolveTro.Utility.Logs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace SolveTro.Services.Data
{
    public static class StoreAPIService
    {
        /// <summary>
        /// The stores of the brand KeyStoreID on the account/store server.
        /// </summary>
        public static List<StoreAPI> GetByID(string KeyStoreID)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    client.Timeout = TimeSpan.FromSeconds(constMain.TimeoutServerLicense);
                    string path = AppSettings.StoreServiceAddress + "stores/getByID/" + KeyStoreID;
                    string result = client.GetStringAsync(path).Result;
                    // A body of JSON null deserializes to null as well, so callers must check for
                    // null in either case.
                    return JsonConvert.DeserializeObject<List<StoreAPI>>(result);
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("GetByID On StoreAPIService", ex);
                return null;
            }
        }
    }
}
