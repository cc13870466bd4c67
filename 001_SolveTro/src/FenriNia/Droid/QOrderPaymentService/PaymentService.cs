// Stand-in for the web reference QOrderPaymentService (generated proxy of the POS server's /BraroLioPaymentService/PaymentService.asmx).
namespace FenriNia.Droid.QOrderPaymentService
{
    public class PaymentService : SoapHttpClientProtocol
    {
        public string ProcessRequestForQOrder(string sTargetFacade, string sTargetAction, string dsParamsNew)
        {
            return Invoke(nameof(ProcessRequestForQOrder), (nameof(sTargetFacade), sTargetFacade), (nameof(sTargetAction), sTargetAction), (nameof(dsParamsNew), dsParamsNew));
        }
    }
}
