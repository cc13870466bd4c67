/*
 * Base class whose constructor builds a MyService client with the server timeout and a URL
 * formatted from UrlService and QOrderServiceAddress, for subclasses to use.
 */
using SolveTro.Utility;

using FenriNia.Droid.QOrderConnectorService;

namespace SolveTro.Droid.Services.Base
{
    public class ServiceBase
    {
        protected MyService Service;
        public ServiceBase()
        {
            Service = new MyService
            {
                Timeout = AppSettings.TimeOutServer,
                Url = string.Format(AppSettings.UrlService, AppSettings.QOrderServiceAddress)
            };
        }
    }
}
