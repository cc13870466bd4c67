/*
 * Extends TransactionDetail with what is recorded around one card transaction: its date, the
 * amounts charged, authorized and captured, the tip and each kind of fee, the batch, shift,
 * register, workstation, ticket and invoice it belongs to, the merchant server used, the staff
 * involved and the customer. Every value is a plain settable property and none is derived from
 * another, so totals must be filled in consistently by whoever builds the object.
 */
using System;

namespace SolveTro.Model.Class.Payment
{
    public class TransactionDetailEntity : TransactionDetail
    {
        public DateTime Date { get; set; }
        public decimal Amount { get; set; }
        public decimal AuthorizeAmount { get; set; }
        public decimal Total { get; set; }
        public decimal Gratuity { get; set; }
        public string ExpDate { get; set; }
        public string CCEntry { get; set; }
        public decimal BatchTotal { get; set; }
        public string BatchStatus { get; set; }
        public string ItemID { get; set; }
        public string ShiftID { get; set; }
        public string Register { get; set; }
        public string RegisterID { get; set; }
        /// <summary>
        /// A string here, while ObSMSWithLink holds TicketNumber as an int, so moving a value
        /// between them needs a conversion.
        /// </summary>
        public string TicketNumber { get; set; }
        public string TicketOrder { get; set; }
        public string MerchantID { get; set; }
        public string MerchantServer { get; set; }
        public string Pin { get; set; }
        public string InvoiceNo { get; set; }
        public string TenderType { get; set; }
        public string TranStatus { get; set; }
        public string UserID { get; set; }
        public string Cashier { get; set; }
        public string ServerID { get; set; }
        public string ServerName { get; set; }
        public decimal SubTotal { get; set; }
        public decimal TaxAmount { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal PartyServiceFeeAmount { get; set; }
        public decimal ServiceFee { get; set; }
        public decimal AreaFeeAmount { get; set; }
        public decimal AutoGratuityAmount { get; set; }
        public decimal ServiceCharge { get; set; }
        public decimal SVCFee { get; set; }
        public decimal SVCFeeForGratuity { get; set; }
        public decimal MerchantFee { get; set; }
        public decimal MerchantFeeForTip { get; set; }
        public string WorkstationID { get; set; }
        public string WorkstationName { get; set; }
        /// <summary>
        /// An int rather than a bool; its values are not checked here.
        /// </summary>
        public int IsTryVoidOpenTab { get; set; }
        /// <summary>
        /// TicketCaptured, AmountCaptured and TipCaptured are independent of TicketNumber, Amount
        /// and Gratuity; nothing here keeps them in step.
        /// </summary>
        public string TicketCaptured { get; set; }
        public decimal AmountCaptured { get; set; }
        public decimal TipCaptured { get; set; }
        public string CustomerName { get; set; }
        public string Email { get; set; }
        public string Address { get; set; }
        public string ZipCode { get; set; }
        public string TableName { get; set; }
        public bool IsPhone { get; set; }
        public string CreditCardInfo { get; set; }
        public string Description { get; set; }
    }
}
