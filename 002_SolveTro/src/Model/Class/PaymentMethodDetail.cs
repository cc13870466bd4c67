/*
 * Declares an empty class with no members.
 */
namespace SolveTro.Model.Class
{
    public class PaymentMethodDetail
    {
    }
}
