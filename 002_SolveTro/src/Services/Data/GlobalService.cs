/*
 * Sends the app's version to the remote Global facade under the sayHello action and returns the
 * reply text. CheckVersion wraps AppSettings.Version in a ClsVersion, turns it into a table named
 * Version and adds the current store as a table named Store. It serializes both with Json.NET and
 * blocks on the request task. Exceptions are logged and yield an empty string.
 */
using SolveTro.Contracts.Data;
using SolveTro.Model.Class.Global;
using SolveTro.Models;
using SolveTro.Utility;
using SolveTro.Utility.Logs;
using Newtonsoft.Json;
using System;
using System.Data;
using Xamarin.Forms;

namespace SolveTro.Services.Data
{
    public class GlobalService : IGlobalService
    {
        string sTargetFacade = string.Empty;
        string sTargetAction = string.Empty;
        string dsParamsNew = string.Empty;

        public string CheckVersion()
        {
            try
            {
                //Create get Parameter by Json and (DataSet, DataTable)
                DataSet dsParams = new DataSet();
                DataTable dtArgs = new DataTable("Version");
                // The table made on the line above is replaced by the converted ClsVersion, so the
                // Version name is set again on the next line.
                dtArgs = ConvertObjectVsDataTable.ObjectToDataTable(new ClsVersion() { Version = AppSettings.Version });
                dtArgs.TableName = "Version";

                dsParams.Tables.Add(dtArgs);

                // Add Remote Store
                dtArgs = new DataTable();
                dtArgs = ConvertObjectVsDataTable.ObjectToDataTable(AppSettings.StoreServerCurrent);
                dtArgs.TableName = "Store";
                dsParams.Tables.Add(dtArgs);

                sTargetFacade = "Global";
                sTargetAction = $"sayHello";
                dsParamsNew = JsonConvert.SerializeObject(dsParams);
                return DependencyService.Get<Contracts.Base.IRequestService>().NewProcessRequest(sTargetFacade, sTargetAction, dsParamsNew).Result;
            }
            catch (Exception ex) 
            {
                BraroLioQOderLogger.Error("sayHello() : ",ex);
                return string.Empty;
            }
        }
    }
}
