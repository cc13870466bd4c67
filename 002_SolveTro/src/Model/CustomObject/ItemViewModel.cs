/*
 * Represents a menu item for sale, or an order line built from it, as a bindable view model: item,
 * receipt line, group and modifier level IDs, names, prices, quantities, discounts, tax, UI flags,
 * and its forced-modifier and sub-item lists. Read-only properties derive display values such as
 * the formatted price, visibility flags and discount sum; CategoryViewModel filters the shared
 * list of these by DeptDeptID.
 */
using SolveTro.Model.Class.UseImageByItemViewModel;
using SolveTro.Utility;
using SolveTro.ViewModels.Base;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace SolveTro.Model.CustomObject
{
    public class ItemViewModel : ViewModelBase
    {
        public string ItemID { get; set; }
        public string SaleReceiptDetailID { get; set; }
        public string GroupItemID { get; set; }
        public string LevelID { get; set; }
        public string OldLevelID { get; set; }
        public int DepartmentID { get; set; }
        public int DeptDeptID { get; set; }
        public string ItemName { get; set; }
        public string ItemNameModify { get; set; }
        public string ItemNameModifyView => ItemNameModify;
        public string Description1 { get; set; }
        public string Description2 { get; set; }
        public string DetailDescription { get; set; }
        public string Attribute { get; set; }
        public string PriceInitial { get; set; }
        public string Comments { get; set; }
        public string ReturnCode { get; set; }
        public string EmployeeIDComp { get; set; }
        public string EmployeeNameCOMP { get; set; }
        public int? Status { get; set; }
        public bool ChangePrice { get; set; }
        /// <summary>
        /// A dish line has PriceInitial "P" (or none, as a receipt line); its modifier lines
        /// have "p" and share its GroupItemID.
        /// </summary>
        public bool IsItemGroup => string.IsNullOrEmpty(PriceInitial) || PriceInitial == "P";
        /// <summary>
        /// True only for a non-group line whose Attribute is exactly "F"; e.g. PriceInitial "p"
        /// with Attribute "F" gives true, while PriceInitial "P" gives false whatever the
        /// Attribute.
        /// </summary>
        public bool IsForceModifier => !IsItemGroup && Attribute == "F";
        public bool IsCompItem { get; set; }
        public bool IsExistsReceipt { get; set; }
        public bool Edit_From_AddToBag { get; set; }
        public string ForceModifierTemplateID { get; set; }
        public string ForcedModifierTypeJson { get; set; }
        public string ServiceChargeTemplateID { get; set; }
        public string UrlImage { get; set; }
        public string UrlDetailImage { get; set; }
        public UseImageByType InfoExpand { get; set; }
        public decimal Quantity { get; set; }
        public decimal QuantityExistsReceipt { get; set; }
        public decimal QuantityForceModifier { get; set; }
        public decimal RegularPrice { get; set; }
        public decimal RegularPriceModify { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal ItemDiscountRate { get; set; }
        public decimal ItemDiscountValue { get; set; }
        public decimal TotalSaleDiscountPercent { get; set; }
        public decimal TotalSaleDiscountAmount { get; set; }
        /// <summary>
        /// Item-level plus sale-level discount, e.g. 1.50 + 0.75 = 2.25; TotalSaleDiscountPercent
        /// is not part of it.
        /// </summary>
        public decimal SumDiscountAmount => ItemDiscountValue + TotalSaleDiscountAmount;
        public decimal ExtraFeeAmountForItem { get; set; }
        public bool Taxable { get; set; }
        public string TaxCodeID { get; set; }
        public string TaxCodeIDFullService { get; set; }
        public string TaxCodeIDGoTo { get; set; }
        public decimal TaxRate { get; set; }
        public decimal TotalTax { get; set; }
        public decimal TotalTaxDetail => TotalTax;
        public bool VisibleQuantity { get; set; }
        public bool VisibleImageMinus { get; set; }
        public bool IsCheck { get; set; }
        public List<SubItemViewModel> SubItemForcedModifierViewModels { get; set; }
        public ObservableCollection<SubItemViewModel> SubItemViewModels { get; set; }

        public bool VisibleTotalAmount => TotalAmount != 0;
        /// <summary>
        /// Plus and minus controls show only on a group line that is not yet on a receipt.
        /// </summary>
        public bool IsVisiblePlus_Minus_SaleReceipt => IsItemGroup && !IsExistsReceipt;
        /// <summary>
        /// Formats with the current culture's currency format, so symbol and separators follow the
        /// device settings.
        /// </summary>
        public string PriceInMenu => RegularPrice.ToString("C");
        public string UrlItemImage => UrlImage;
        public bool VisibleItemImage => !string.IsNullOrEmpty(UrlImage);
        /// <summary>
        /// Read from the static AppSettings field on each access, so every item shows the same
        /// color and a change there appears on the next read.
        /// </summary>
        public Color TextColor => AppSettings._textColorItem;

        public ItemViewModel ShallowCopy()
        {
            // MemberwiseClone copies field values only, so the copy shares the SubItemViewModels
            // collection, SubItemForcedModifierViewModels list and InfoExpand object with the
            // original; changing those through either item affects both.
            return (ItemViewModel)MemberwiseClone();
        }
    }
}
