/*
 * Carries the card payment settings for a sale: cash discount, maximum amount, merchant and SVC
 * fees with their labels, the inline-tip flag, receipt and sale type codes, payment type and
 * company.
 */
namespace SolveTro.Model.Class.Payment
{
    public class Cls_CreditCardInfo
    {
        public decimal CashDiscount { get; set; }
        public decimal MaxAmount { get; set; }
        public decimal MerchantFee { get; set; }
        public string MerchantFeeLabel { get; set; }
        public decimal SVCFee { get; set; }
        public string SVCFeeLable { get; set; }
        public bool SVCFeeType { get; set; }
        public bool UsingTipInLine { get; set; }
        public int SaleReceiptType { get; set; }
        public int SaleTypeID { get; set; }
        public string PaymentType { get; set; }
        public string Company { get; set; }
    }
}
