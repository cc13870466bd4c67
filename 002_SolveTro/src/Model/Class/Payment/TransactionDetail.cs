/*
 * Holds the core outcome of one card transaction: ID, number, card number and type, auth code,
 * reference number, transaction type, return code, result and response text.
 */
namespace SolveTro.Model.Class.Payment
{
    public class TransactionDetail
    {
        public string ID { get; set; }
        public int Number { get; set; }
        public string CardNumber { get; set; }
        public string CardType { get; set; }
        public string AuthCode { get; set; }
        public string RefNo { get; set; }
        public string TranType { get; set; }
        public string ReturnCode { get; set; }
        public string Result { get; set; }
        public string TextResponse { get; set; }
    }
}
