// Stand-in for the web reference QOrderConnectorService (generated proxy of the POS server's /QOrderConnectorService/Service.asmx).
namespace FenriNia.Droid.QOrderConnectorService
{
    public class MyService : SoapHttpClientProtocol
    {
        public string NewProcessRequest(string sTargetFacade, string sTargetAction, string dsParamsNew)
        {
            return Invoke(nameof(NewProcessRequest), (nameof(sTargetFacade), sTargetFacade), (nameof(sTargetAction), sTargetAction), (nameof(dsParamsNew), dsParamsNew));
        }
    }
}
