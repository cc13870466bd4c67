/*
 * Models a sellable item stored through sqlite-net with the string ItemID as primary key: names
 * and descriptions, decimal price and cost, tax code IDs, department and display settings, and
 * template IDs. It has no behaviour.
 */
using SQLite;
using System;

namespace SolveTro.Model
{
    public class Item
    {
        [PrimaryKey]
        public string ItemID { get; set; }
        /// <summary>
        /// TaxCodeID and TaxCodeIDFullService are set independently, so an item can carry two
        /// different tax codes; nothing here checks either against TaxCode rows.
        /// </summary>
        public string TaxCodeID { get; set; }
        public int DepartmentID { get; set; }

        public string Description1 { get; set; }
        public string Description2 { get; set; }
        public string LookupCode { get; set; }
        public bool Taxable { get; set; }
        public decimal RegularPrice { get; set; }
        public string ItemName { get; set; }
        public decimal ItemCost { get; set; }
        public int DeptDeptID { get; set; }
        public DateTime DateCreated { get; set; }
        public int ItemOrder { get; set; }
    
        public string ForcedModifier { get; set; }
        public string ShortDescription { get; set; }
        public string TaxCodeIDFullService { get; set; }
        public bool ChangePrice { get; set; }
        public bool IsDefault { get; set; }
        public string DetailDescription { get; set; }
        public string ForceModifierTemplateID { get; set; }
        public int CategoryRange { get; set; }
        public int CategoryVisible { get; set; }
        public string Image { get; set; }
        public string BackgroundColor { get; set; }
        public int? Indent { get; set; }
        public string ItemTypeCode { get; set; }
        public string DetailImage { get; set; }
        public string Description3 { get; set; }
        public string ItemName2 { get; set; }
        public string Description4 { get; set; }
        public string Description5 { get; set; }
        public bool? IsVisible { get; set; }
        /// <summary>
        /// InventoryUpdatable starts true and UseImageByType starts as "" rather than null, so a
        /// new Item reads those until set; loading can still overwrite them, including with null.
        /// </summary>
        public bool? InventoryUpdatable { get; set; } = true;
        public string ServiceChargeTemplateID { get; set; }
        public string UseImageByType { get; set; } = string.Empty;
    }
}
