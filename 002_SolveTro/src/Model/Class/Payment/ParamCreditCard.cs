/*
 * Adds an Amount, login ID and transaction key to the ParamUSAePay fields.
 */
namespace SolveTro.Model.Class.Payment
{
    public class ParamCreditCard : ParamUSAePay
    {
        public decimal Amount { get; set; }
        public string LoginID { get; set; }
        public string TransactionKey { get; set; }
    }
}
