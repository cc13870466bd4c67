/*
 * Bundles what an SMS with a link is built from: a Base64String plus store, receipt, ticket,
 * customer, software code and domain fields, all set by the caller.
 */
namespace SolveTro.Model.Class
{
    public class ObSMSWithLink
    {
        public string Base64String { get; set; }
        public string StoreId { get; set; }
        public string ReceiptId { get; set; }
        public int SoftwareCode { get; set; }
        public int TicketNumber { get; set; }
        public string SN { get; set; }
        public string StoreName { get; set; }
        public string CustomerName { get; set; }
        public string Domain { get; set; }
    }
}
