/*
 * Records one failed online order transaction: when it happened, the card and customer details
 * given, the store and merchant it was for, its reference and invoice numbers, its amounts and a
 * status text.
 */
using System;

namespace SolveTro.Model.Class.OrderOnline
{
    public class TransactionOrderError
    {
        public Guid ID { get; set; }
        public DateTime DateTime { get; set; }
        public string CardNumber { get; set; }
        public string ExpDate { get; set; }
        public string Email { get; set; }
        public string CustomerName { get; set; }
        public string CustomerAddress { get; set; }
        public string CustomerPhone { get; set; }
        public string StoreName { get; set; }
        public string StoreEmail { get; set; }
        public string StoreID { get; set; }
        public string SubStoreID { get; set; }
        public string MerchantID { get; set; }
        public string RefNo { get; set; }
        public string InvoiceNo { get; set; }
        public decimal SubTotal { get; set; }
        public decimal TaxAmount { get; set; }
        /// <summary>
        /// Separate decimals; nothing here checks that TotalAmount equals SubTotal plus TaxAmount.
        /// </summary>
        public decimal TotalAmount { get; set; }
        public string Status { get; set; }
    }
}
