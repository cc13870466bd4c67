/*
 * Sends SMS requests as JSON over HTTP. Both public methods serialize a DataSet with Json.NET and
 * pass it to PostAsync. PostAsync creates a new HttpClient for each call, sets its timeout to
 * constMain.TimeoutServerLicense seconds, posts to the base address plus the action path, and
 * returns the response body. Any exception, including a timeout, is logged and becomes an empty
 * string, so callers should treat an empty result as failure.
 */
using SolveTro.Model.Class;
using SolveTro.Utility;
using SolveTro.Utility.Const;
using SolveTro.Utility.Logs;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace SolveTro.Services.BraroLioSMS
{
    /// <summary>
    /// Posts SMS requests to the BraroLio SMS service (AppSettings.BraroLioSmsAPI); the reply is a MessageDto.
    /// </summary>
    public class BraroLioSmsService
    {
        public async Task<string> SendSmsToBlsSms(DataSet dataSet)
        {
            try
            {
                return await PostAsync("sms/send", JsonConvert.SerializeObject(dataSet)).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("SendSmsToBlsSms On BraroLioSmsService", ex);
                return string.Empty;
            }
        }

        public async Task<string> SendSmsWithLink(DataSet dataSet, ObSMSWithLink obSMSWithLink)
        {
            try
            {
                DataTable dtArgs = ConvertObjectVsDataTable.ObjectToDataTable(obSMSWithLink);
                dtArgs.TableName = "SMSWithLink";
                // Adds the table to the caller's own DataSet. Passing the same DataSet twice adds
                // a second SMSWithLink table, which throws a duplicate-name exception that is
                // caught below and returned as an empty string.
                dataSet.Tables.Add(dtArgs);
                return await PostAsync("sms/sendWithLink", JsonConvert.SerializeObject(dataSet)).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("SendSmsWithLink On BraroLioSmsService", ex);
                return string.Empty;
            }
        }

        private async Task<string> PostAsync(string action, string json)
        {
            using (var client = new HttpClient())
            {
                client.Timeout = TimeSpan.FromSeconds(constMain.TimeoutServerLicense);
                HttpContent httpContent = new StringContent(json, Encoding.UTF8, "application/json");
                var response = await client.PostAsync(AppSettings.BraroLioSmsAPI + action, httpContent).ConfigureAwait(false);
                // The body is returned whatever the HTTP status is. An error status does not throw
                // here, so the caller receives the server's error text.
                return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
        }
    }
}
