/*
 * Contract for three asynchronous request paths; each takes an action and parameters and returns
 * the response as a string, and the phone path takes no facade.
 */
using System.Threading.Tasks;

namespace SolveTro.Contracts.Base
{
    public interface IRequestService
    {
        Task<string> NewProcessRequest(string sTargetFacade, string sTargetAction, string dsParamsNew);
        Task<string> NewProcessPhoneRequest(string sTargetAction, string dsParamsNew);
        Task<string> NewProcessPosServiceRequest(string sTargetFacade, string sTargetAction, string dsParamsNew);
    }
}
