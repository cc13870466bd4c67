/*
 * Performs the two requests made around sign-in. Login sends an Employee table holding the PIN as
 * LoginPassword, plus a Store table from AppSettings.StoreServerCurrent, to Security/login; it
 * sends no session ID. GetConfiguration sends a SessionID table holding AppSettings.OAuth_Token,
 * plus the same Store table, to Configuration/findConfigurationAll. Both serialize the DataSet
 * with Json.NET, block on the IRequestService from DependencyService, and log any failure before
 * returning an empty string.
 */
using SolveTro.Utility;
using SolveTro.Utility.Logs;
using Newtonsoft.Json;
using System;
using System.Data;
using Xamarin.Forms;

namespace SolveTro.Services.Data
{
    public class SecurityService
    {
        string sTargetFacade = string.Empty;
        string sTargetAction = string.Empty;
        string dsParamsNew = string.Empty;

        public string Login(string pinCode)
        {
            try
            {
                DataSet dsParams = new DataSet();

                DataTable dtArgs = new DataTable("Employee");
                dtArgs.Columns.Add("LoginPassword", typeof(string));
                DataRow drArgsRow = dtArgs.NewRow();
                drArgsRow["LoginPassword"] = pinCode;
                dtArgs.Rows.Add(drArgsRow);
                dsParams.Tables.Add(dtArgs);

                // Add Remote Store
                dtArgs = ConvertObjectVsDataTable.ObjectToDataTable(AppSettings.StoreServerCurrent);
                // ObjectToDataTable returns an unnamed table. Json.NET writes each table of a
                // DataSet under its TableName, so this name is the key the table is sent under.
                dtArgs.TableName = "Store";
                dsParams.Tables.Add(dtArgs);

                sTargetFacade = "Security";
                sTargetAction = "login";
                dsParamsNew = JsonConvert.SerializeObject(dsParams);
                return DependencyService.Get<Contracts.Base.IRequestService>().NewProcessRequest(sTargetFacade, sTargetAction, dsParamsNew).Result;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("Login On SecurityService", ex);
                return string.Empty;
            }
        }

        public string GetConfiguration()
        {
            try
            {
                DataSet dsParams = new DataSet();

                DataTable dtArgsSessionID = new DataTable("SessionID");
                dtArgsSessionID.Columns.Add("SessionID", typeof(string));
                DataRow drArgsRow = dtArgsSessionID.NewRow();
                // The token is read at call time, so this should run after a successful login has
                // set OAuth_Token.
                drArgsRow["SessionID"] = AppSettings.OAuth_Token;
                dtArgsSessionID.Rows.Add(drArgsRow);
                dsParams.Tables.Add(dtArgsSessionID);

                // Add Remote Store
                DataTable dtRemoteStore = ConvertObjectVsDataTable.ObjectToDataTable(AppSettings.StoreServerCurrent);
                dtRemoteStore.TableName = "Store";
                dsParams.Tables.Add(dtRemoteStore);

                sTargetFacade = "Configuration";
                sTargetAction = "findConfigurationAll";
                dsParamsNew = JsonConvert.SerializeObject(dsParams);
                return DependencyService.Get<Contracts.Base.IRequestService>().NewProcessRequest(sTargetFacade, sTargetAction, dsParamsNew).Result;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("GetConfiguration On SecurityService", ex);
                return string.Empty;
            }
        }
    }
}
