/*
 * Carries a reduced receipt line: receipt, item and group IDs, range, three descriptions,
 * attribute, price initial, comments, and nullable quantity, price, extended price and tax.
 */
namespace SolveTro.Model.Class
{
    public class SaleReceiptDetailsPhone
    {
        public string SaleReceiptID { get; set; }
        public string ItemID { get; set; }
        public string GroupID { get; set; }
        public int Range { get; set; }
        public string Description { get; set; }
        public string Description2 { get; set; }
        public string Description3 { get; set; }
        public string Attribute { get; set; }
        public string PriceInitial { get; set; }
        public string Comments { get; set; }
        public decimal? Quantity { get; set; }
        public decimal? Price { get; set; }
        public decimal? ExtendedPrice { get; set; }
        public decimal? TaxAmount { get; set; }
    }
}
