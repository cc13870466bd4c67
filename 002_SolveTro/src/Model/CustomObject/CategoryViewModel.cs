/*
 * Mirrors the Category row's fields as a bindable view model and links it to the shared sales item
 * list in QOrderDBStatic. Nothing is cached: ListItems filters that static list afresh on every
 * read, so it reflects the list as it is at that moment, and gives an empty list when the static
 * list is null.
 */
using SolveTro.ObjectStatic;
using SolveTro.ViewModels.Base;
using System.Collections.Generic;
using System.Linq;

namespace SolveTro.Model.CustomObject
{
    public class CategoryViewModel : ViewModelBase
    {
        /// <summary>
        /// When id is null no item matches, since an int DeptDeptID never equals a null int?, so
        /// the category shows no items.
        /// </summary>
        public int? id { get; set; }
        public string name { get; set; }
        public int range { get; set; }
        public int visible { get; set; }
        public int? ButtonHeight { get; set; }
        public int? ButtonWidth { get; set; }
        public int? ChildDeptID { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public string Font { get; set; }
        public string KitchenID { get; set; }
        public int? Level { get; set; }
        public decimal? Margin { get; set; }
        public string BackgroundColor { get; set; }
        public decimal? Markup { get; set; }
        public int? ParentDeptID { get; set; }
        public string TaxCode { get; set; }
        public string TaxCodeID { get; set; }
        public string TextColor { get; set; }
        public bool? IsShowOnPhone { get; set; }
        public bool? IsShowOnPOS { get; set; }
        public bool? IsShowOnSelfOrder { get; set; }
        public bool? IsShowOnFullService { get; set; }
        public bool? IsShowOnPhonePickup { get; set; }
        public bool? IsShowOnPhoneDelivery { get; set; }
        public bool? IsShowOnQuickService { get; set; }
        public bool? IsShowQRCodeOnPhoneApp { get; set; }

        /// <summary>
        /// The items for sale whose DeptDeptID is this category's id, in the sales list's order.
        /// </summary>
        public List<ItemViewModel> ListItems => QOrderDBStatic.ListAllItemViewModelForSales?.Where(o => o.DeptDeptID == id).ToList() ?? new List<ItemViewModel>();

        /// <summary>
        /// Each read rebuilds ListItems in full, so reading it in a loop repeats the filter.
        /// </summary>
        public int CountItem => ListItems.Count;
    }
}
