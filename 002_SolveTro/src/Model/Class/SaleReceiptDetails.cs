/*
 * Represents one line of a sale receipt as read back for display: the item and its descriptions,
 * quantities, prices, tax, discount, fee, commission and staff fields, status flags, and a few
 * read-only values for binding. IsItemGroup decides which lines count as parent lines, and
 * ClsReceiptHistory uses it to pick those lines and size its list. Many numeric fields are
 * nullable, so null stays distinct from zero until the read-only properties fold it in.
 */
using System.ComponentModel;

namespace SolveTro.Model.Class
{
    public class SaleReceiptDetails : INotifyPropertyChanged
    {
        /// <summary>
        /// None of the auto-property setters in this class raises this event, so assigning a
        /// property does not by itself notify a bound view.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        public string SaleReceiptDetailID { get; set; }
        public string SaleReceiptID { get; set; }
        public string ItemID { get; set; }
        public string GroupID { get; set; }
        public int Range { get; set; }
        public string Description { get; set; }
        public string Description2 { get; set; }
        public string Description3 { get; set; }
        public string Lookup_Code { get; set; }
        public string Size { get; set; }
        public string Attribute { get; set; }
        public string PriceInitial { get; set; }
        public string Comments { get; set; }
        public decimal? Quantity { get; set; }
        public decimal? QtyPerItem { get; set; }
        public decimal QuantitySold { get; set; }
        public decimal? Price { get; set; }
        public decimal? ExtendedPrice { get; set; }
        public decimal ItemUnitCost { get; set; }
        public bool? Taxable { get; set; }
        public string TaxCodeID { get; set; }
        public string TaxCodeIDFullService { get; set; }
        public decimal? TaxRate { get; set; }
        public decimal? TaxAmount { get; set; }
        public int TaxMethod { get; set; }
        public int DiscountCode { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal DiscountPercent { get; set; }
        public decimal? ItemDiscountRate { get; set; }
        public decimal? ItemDiscountValue { get; set; }
        public decimal OldItemDiscountAmount { get; set; }
        public decimal? TotalSaleDiscountAmount { get; set; }
        public decimal TotalSaleDiscountAmountBySystem { get; set; }
        public decimal TotalSaleDiscountAmountByCustomer { get; set; }
        public decimal? TotalSaleDiscountPercent { get; set; }
        public decimal TotalSaleDiscountPercentByCustomer { get; set; }
        public decimal ServiceFeeAmount { get; set; }
        public decimal ServiceFeePercent { get; set; }
        public decimal CommissionValue { get; set; }
        public decimal MarkDown { get; set; }
        public string EmployeeID { get; set; }
        public string EmployeeName { get; set; }
        public string EmployeeIDComp { get; set; }
        public string EmployeeNameCOMP { get; set; }
        public string SalePersonID { get; set; }
        public bool? IsCompItem { get; set; }
        public string ReturnCode { get; set; }
        public string RefeSale { get; set; }
        public int? Status { get; set; }
        public int ModifyStatus { get; set; }
        public int? Indent { get; set; }
        public int PartIndex { get; set; }
        /// <summary>
        /// True when PriceInitial is null, empty or exactly "P"; the comparison is case-sensitive,
        /// so "p" or " P" gives false.
        /// </summary>
        public bool IsItemGroup => string.IsNullOrEmpty(PriceInitial) || PriceInitial == "P";
        public bool IsDeleted { get; set; }
        public bool InventoryUpdatable { get; set; }
        public bool isToGo { get; set; }
        public bool? OldIsToGo { get; set; }
        public string LastModifyTime { get; set; }
        public bool IsCheck { get; set; }
        public string ItemNameModifyView => Description;
        /// <summary>
        /// A null ExtendedPrice counts as 0 here, so a line with no extended price shows a total of
        /// 0 and VisibleTotalAmount is false for it.
        /// </summary>
        public decimal TotalAmount => ExtendedPrice.GetValueOrDefault();
        public bool VisibleTotalAmount => TotalAmount != 0;
    }
}
