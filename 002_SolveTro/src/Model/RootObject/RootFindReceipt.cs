/*
 * Groups lists of sale receipts, their detail lines, items, payment details and payment method
 * details, plus two caller flags.
 */
using SolveTro.Model.Class;
using System.Collections.Generic;

namespace SolveTro.Model.RootObject
{
    public class RootFindReceipt
    {
        public List<SaleReceiptDetails> SaleReceiptDetails { get; set; }
        public List<Item> Items { get; set; }
        public List<SaleReceipts> SaleReceipts { get; set; }
        public List<SaleReceiptPaymentDetail> SaleReceiptPaymentDetails { get; set; }
        public List<PaymentMethodDetail> PaymentMethodDetails { get; set; }
        /// <summary>
        /// The list properties start null; CallFromFullService starts true and CallFromSelfOrder
        /// false, and nothing stops both being true.
        /// </summary>
        public bool CallFromSelfOrder { get; set; }
        public bool CallFromFullService { get; set; } = true;
    }
}
