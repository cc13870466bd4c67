/*
 * Android implementation of IRequestService, registered with the Forms DependencyService, that
 * sends requests to the order backend through web service clients. Each method builds a new client
 * per call with the server timeout and a URL formatted from the service address. It calls the
 * client synchronously and wraps the reply in an already-completed Task. On any exception it logs
 * the error, and the task carries the text "NETWORK_ERROR" taken by nameof from the eConnection
 * enum, so callers compare replies against that string.
 */
using SolveTro.Contracts.Base;
using SolveTro.Utility;
using SolveTro.Utility.Logs;

using FenriNia.Droid.BraroLioService;
using FenriNia.Droid.QOrderConnectorService;

using System;
using System.Threading.Tasks;

[assembly: Xamarin.Forms.Dependency(typeof(SolveTro.Droid.Services.QOrderService))]

namespace SolveTro.Droid.Services
{
    public class QOrderService : IRequestService
    {
        public Task<string> NewProcessPhoneRequest(string sTargetAction, string dsParamsNew)
        {
            try
            {
                // The phone and POS requests both use the Service client with UrlPOSService; only
                // NewProcessRequest uses MyService with UrlService.
                var service = new Service
                {
                    Url = string.Format(AppSettings.UrlPOSService, AppSettings.QOrderServiceAddress),
                    Timeout = AppSettings.TimeOutServer,
                };
                // The web call runs on the caller's thread before the Task is created.
                return Task.FromResult(service.ProcessPhoneRequest(sTargetAction, dsParamsNew));
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("NewProcessPhoneRequest on QOrderService", ex);
                // nameof yields the member name as text, so renaming that enum member changes the
                // error string callers receive.
                return Task.FromResult(nameof(SolveTro.Utility.Enum.eConnection.NETWORK_ERROR));
            }

        }

        public Task<string> NewProcessPosServiceRequest(string sTargetFacade, string sTargetAction, string dsParamsNew)
        {
            try
            {
                var service = new Service
                {
                    Url = string.Format(AppSettings.UrlPOSService, AppSettings.QOrderServiceAddress),
                    Timeout = AppSettings.TimeOutServer,
                };
                return Task.FromResult(service.NewProcessRequest(sTargetFacade, sTargetAction, dsParamsNew));
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("NewProcessPosServiceRequest on QOrderService", ex);
                return Task.FromResult(nameof(SolveTro.Utility.Enum.eConnection.NETWORK_ERROR));
            }

        }

        public Task<string> NewProcessRequest(string sTargetFacade, string sTargetAction, string dsParamsNew)
        {
            try
            {
                var service = new MyService
                {
                    Url = string.Format(AppSettings.UrlService, AppSettings.QOrderServiceAddress),
                    Timeout = AppSettings.TimeOutServer,
                };
                return Task.FromResult(service.NewProcessRequest(sTargetFacade, sTargetAction, dsParamsNew));
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("NewProcessRequest on QOrderService", ex);
                return Task.FromResult(nameof(SolveTro.Utility.Enum.eConnection.NETWORK_ERROR));
            }
        }
    }
}
