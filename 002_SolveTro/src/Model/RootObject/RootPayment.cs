/*
 * Bundles everything one payment step works on into a single object. It holds the waiter, session
 * and workstation, the sale receipt and its detail lines, and the phone-receipt variant with its
 * own lines. It also carries the lines in NewDeleted, item view models, payment methods,
 * per-receipt payment details, ticket notes and the tip settings. Reference-typed members stay
 * null until they are assigned, and the decimal and bool members default to 0 and false.
 */
using SolveTro.Model.Class;
using SolveTro.Model.CustomObject;
using SolveTro.Models;
using System.Collections.Generic;

namespace SolveTro.Model.RootObject
{
    public class RootPayment
    {
        public Waiters waiters { get; set; }
        public SessionModel sessionModel { get; set; }
        public Workstation workstation { get; set; }
        public SaleReceipts saleReceipts { get; set; }
        public List<SaleReceiptDetails> saleReceiptDetails { get; set; }
        public SaleReceiptsPhone saleReceiptsPhones { get; set; }
        public List<SaleReceiptDetailsPhone> saleReceiptDetailsPhones { get; set; }
        public List<SaleReceiptDetails> NewDeleted { get; set; }
        public List<ItemViewModel> ListItemViewModel { get; set; }
        public List<PaymentMethodDetail> PaymentMethodDetails { get; set; }
        public List<SaleReceiptPaymentDetail> SaleReceiptPaymentDetails { get; set; }
        public string TicketNotes { get; set; }
        public decimal TipAmount { get; set; }
        public bool IsCustomeTip { get; set; }
        public bool IsUseTipInline { get; set; }
        /// <summary>
        /// These are the tip-split values: SVC and merchant percentages plus the current SVC tip
        /// amount.
        /// </summary>
        public decimal DividePercent_SVC { get; set; }
        public decimal DividePercent_Merchant { get; set; }
        public decimal SVCTipCurrent { get; set; }
    }
}
