/*
 * Contract for sending a payment request to a backend facade and action, for authorizing a
 * DataSet, and for reporting tokenization results through two string events.
 */
using System.Data;
using System.Threading.Tasks;

namespace SolveTro.Contracts.Base
{
    public interface IRequestPaymentService
    {
        Task<string> ProcessRequestForQOrder(string sTargetFacade, string sTargetAction, string dsParamsNew);

        bool AuthorizePayment(DataSet dataSet);

        event System.EventHandler<string> OnTokenizationSuccessful;

        event System.EventHandler<string> OnTokenizationError;
    }
}
