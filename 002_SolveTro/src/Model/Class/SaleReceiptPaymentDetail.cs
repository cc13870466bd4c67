/*
 * Records one payment applied to a sale receipt: its method and currency, the amount tendered, the
 * cash discount and gratuity, the SVC and merchant fees with their gratuity and tip parts, and the
 * card transaction and holder details.
 */
namespace SolveTro.Model.Class
{
    public class SaleReceiptPaymentDetail
    {
        public int SaleReceiptPaymentDetailID { get; set; }
        public int PaymentMethodID { get; set; }
        public string PaymentMethodName { get; set; }
        public int CurrencyID { get; set; }
        /// <summary>
        /// All amounts are non-nullable decimals, so an unset amount reads as 0 rather than null.
        /// </summary>
        public decimal AmountTendered { get; set; }
        public decimal CashDiscountAmount { get; set; }
        public decimal Gratuity { get; set; }
        public decimal SVCFeeAmount { get; set; }
        public decimal SVCFeeForGratuity { get; set; }
        public decimal MerchantFee { get; set; }
        public decimal MerchantFeeForTip { get; set; }
        public string CreditCardAuthCode { get; set; }
        public string CreditCardTransactionCardNumber { get; set; }
        public string CreditCardTransactionID { get; set; }
        public string CreditCardTransactionNumber { get; set; }
        public string CreditCardTransactionRefNo { get; set; }
        public string CreditCardTransactionType { get; set; }
        public string CardHolderName { get; set; }
    }
}
