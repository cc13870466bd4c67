/*
 * Android implementation of IRequestPaymentService, registered with the Forms DependencyService,
 * that forwards payment requests to the payment web service client. ProcessRequestForQOrder builds
 * a new client per call with the configured URL and timeout, makes the call, and wraps the reply
 * in a completed Task. Any failure is logged and yields an empty string.
 */
using System;
using System.Threading.Tasks;

using SolveTro.Contracts.Base;
using SolveTro.Utility;
using SolveTro.Utility.Logs;

[assembly: Xamarin.Forms.Dependency(typeof(SolveTro.Droid.Services.PaymentService))]

namespace SolveTro.Droid.Services
{
    public class PaymentService : IRequestPaymentService
    {
        public event EventHandler<string> OnTokenizationSuccessful;
        public event EventHandler<string> OnTokenizationError;

        public bool AuthorizePayment(System.Data.DataSet dataSet)
        {
            throw new NotImplementedException();
        }

        public Task<string> ProcessRequestForQOrder(string sTargetFacade, string sTargetAction, string dsParamsNew)
        {
            try
            {
                var service = new FenriNia.Droid.QOrderPaymentService.PaymentService
                {
                    Url = string.Format(AppSettings.UrlPaymentService, AppSettings.QOrderPaymentServiceAddress),
                    Timeout = AppSettings.TimeOutServer,
                };
                // The web call blocks the calling thread; the Task only wraps the finished result.
                return Task.FromResult(service.ProcessRequestForQOrder(sTargetFacade, sTargetAction, dsParamsNew));
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("ProcessRequestForQOrder on PaymentService", ex);
                return Task.FromResult(string.Empty);
            }
        }
    }
}
