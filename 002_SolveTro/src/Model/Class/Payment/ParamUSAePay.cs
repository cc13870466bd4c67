/*
 * Gathers the inputs for a card transaction: purchase amount and tip, invoice and reference
 * numbers, merchant server, ID and PIN, tender and transaction types, and card number, CVV2, AVS
 * zip and expiry.
 */
namespace SolveTro.Model.Class.Payment
{
    public class ParamUSAePay
    {
        public decimal AmountPurchase { get; set; }
        public string InvNum { get; set; }
        public string ServerAddress { get; set; }
        public string MerchantID { get; set; }
        public string PinCode { get; set; }
        public string TenderType { get; set; }
        public string TransType { get; set; }
        public string RefNo { get; set; }
        public decimal TipAmount { get; set; }
        public string CardNumber { get; set; }
        public string Cvv2 { get; set; }
        public string AvsZip { get; set; }
        public string CardExp { get; set; }
    }
}
