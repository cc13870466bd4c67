/*
 * Carries a sale ID, a receipt number and a receipt order, all as strings.
 */
namespace SolveTro.Model.RootObject
{
    public class ResultReceiptID
    {
        public string saleID { get; set; }
        public string ReceiptNum { get; set; }
        public string SaleReceiptOrder { get; set; }
    }
}
