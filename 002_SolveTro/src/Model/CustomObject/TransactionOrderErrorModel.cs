/*
 * Subclasses TransactionOrderError without adding any members.
 */
using SolveTro.Model.Class.OrderOnline;

namespace SolveTro.Model.CustomObject
{
    public class TransactionOrderErrorModel : TransactionOrderError
    {
    }
}
