// Stand-in for the web reference BraroLioService (generated proxy of the POS server's /BraroLioService/Service.asmx).
namespace FenriNia.Droid.BraroLioService
{
    /// <summary>
    /// Each method posts one SOAP call through Invoke, whose request elements take the parameter
    /// names; a null argument is left out.
    /// </summary>
    public class Service : SoapHttpClientProtocol
    {
        public string ProcessPhoneRequest(string sTargetAction, string dsParamsNew)
        {
            // Returns the text of the reply's ProcessPhoneRequestResult element, or null when it
            // is missing.
            return Invoke(nameof(ProcessPhoneRequest), (nameof(sTargetAction), sTargetAction), (nameof(dsParamsNew), dsParamsNew));
        }

        public string NewProcessRequest(string sTargetFacade, string sTargetAction, string dsParamsNew)
        {
            return Invoke(nameof(NewProcessRequest), (nameof(sTargetFacade), sTargetFacade), (nameof(sTargetAction), sTargetAction), (nameof(dsParamsNew), dsParamsNew));
        }
    }
}
