/*
 * Gathers the inputs for an Apple Pay charge: gateway login and transaction key, descriptor,
 * merchant name, amount, tip, invoice and reference numbers.
 */
namespace SolveTro.Model.Class.Payment
{
    public class ParamApplePay
    {
        public string LoginID { get; set; }
        public string TransactionKey { get; set; }
        public string Descriptor { get; set; }
        public string MerchantName { get; set; }
        public decimal Amount { get; set; }
        public decimal TipAmount { get; set; }
        public string InvNum { get; set; }
        public string RefNo { get; set; }
    }
}
