/*
 * Records and fetches failed-order transactions through the store service's transactions
 * endpoints. AddTransationError POSTs one TransactionOrderError as JSON and returns the
 * TransactionOrderError parsed from the reply. The two Get methods build GET URLs from path
 * segments and parse a list of TransactionOrderErrorModel. Each method creates its own HttpClient
 * and ignores the HTTP status. Each one logs and returns null when anything throws.
 */
using SolveTro.Model.Class.OrderOnline;
using SolveTro.Model.CustomObject;
using SolveTro.Services.OrderOnline.Base;
using SolveTro.Utility;
using SolveTro.Utility.Const;
using SolveTro.Utility.Logs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace SolveTro.Services.OrderOnline
{
    public class TransactionOrderErrorService : BaseEntity
    {
        public static async Task<TransactionOrderError> AddTransationError(TransactionOrderError transaction)
        {
            try
            {
                var json = JsonConvert.SerializeObject(transaction);

                using (var client = new HttpClient())
                {
                    // Uses twice the timeout of the login calls; for example, a constant of 30
                    // gives 60 seconds.
                    client.Timeout = TimeSpan.FromSeconds(constMain.TimeoutServerLicense * 2);
                    HttpContent httpContent = new StringContent(json.ToString(), Encoding.UTF8, "application/json");

                    string path = AppSettings.StoreServiceAddress + "transactions/addTransaction";

                    HttpRequestMessage lst_userRegistrationUp = new HttpRequestMessage
                    {
                        RequestUri = new Uri(path),
                        Method = HttpMethod.Post,
                        Content = httpContent
                    };

                    var response = await client.SendAsync(lst_userRegistrationUp);

                    string data = response.Content.ReadAsStringAsync().Result;

                    // Unlike LoginService, no empty-body check comes before parsing. A body that
                    // cannot be parsed throws and ends in the catch's null.
                    TransactionOrderError transactionError = JsonConvert.DeserializeObject<TransactionOrderError>(data);

                    return transactionError;
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("AddOb On TransactionOrderErrorService", ex);
                return null;
            }
        }

        /// <summary>
        /// email and storeEmail are appended unescaped as path segments, so a value containing '/'
        /// or '?' changes the route. No timeout is set, so the HttpClient default of 100 seconds
        /// applies.
        /// </summary>
        public static async Task<List<TransactionOrderErrorModel>> GetDataByEmailAndStore(string email, string storeEmail)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    string path = AppSettings.StoreServiceAddress + "transactions/getByUserAndStoreEmail/" + email + "/" + storeEmail;

                    HttpRequestMessage lst_orderUpAll = new HttpRequestMessage
                    {
                        RequestUri = new Uri(path),
                        Method = HttpMethod.Get,
                    };

                    var response = await client.SendAsync(lst_orderUpAll);

                    string data = response.Content.ReadAsStringAsync().Result;

                    // Null comes back on any exception. An empty list comes back only when the
                    // service returns an empty JSON array.
                    var listOrders = JsonConvert.DeserializeObject<List<TransactionOrderErrorModel>>(data);

                    return listOrders;
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("GetDataByEmailAndStore On TransactionOrderErrorService", ex);
                return null;
            }
        }

        /// <summary>
        /// Works like GetDataByEmailAndStore but is keyed by store and sub-store IDs, building
        /// transactions/getByUserAndStoreID/{email}/{storeID}/{subStoreID}. A null or empty
        /// subStoreID leaves a trailing slash in the URL.
        /// </summary>
        public static async Task<List<TransactionOrderErrorModel>> GetDataByEmailAndStoreID(string email, string storeID, string subStoreID)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    string path = AppSettings.StoreServiceAddress + "transactions/getByUserAndStoreID/" + email + "/" + storeID + "/" + subStoreID;

                    HttpRequestMessage lst_orderUpAll = new HttpRequestMessage
                    {
                        RequestUri = new Uri(path),
                        Method = HttpMethod.Get,
                    };

                    var response = await client.SendAsync(lst_orderUpAll);

                    string data = response.Content.ReadAsStringAsync().Result;

                    var listOrders = JsonConvert.DeserializeObject<List<TransactionOrderErrorModel>>(data);

                    return listOrders;
                }
            }
            catch (Exception ex)
            {
                // Logs under the same label as GetDataByEmailAndStore.
                BraroLioQOderLogger.Error("GetDataByEmailAndStore On TransactionOrderErrorService", ex);
                return null;
            }
        }
    }
}
