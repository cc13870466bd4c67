/*
 * Represents one modifier option of an item as a bindable view model: its IDs, the modifier level
 * with that level's min and max counts, its own quantity limits, skip, jump and notice flags,
 * price, quantity and display flags.
 */
using SolveTro.ViewModels.Base;

namespace SolveTro.Model.CustomObject
{
    public class SubItemViewModel : ViewModelBase
    {
        public string GroupItemID { get; set; }
        public string ItemID { get; set; }
        public string SubItemID { get; set; }
        public string ItemName { get; set; }
        public string LevelID { get; set; }
        public string LevelDescription { get; set; }
        public int LevelMinQty { get; set; }
        public int LevelMaxQty { get; set; }
        public int MinQty { get; set; }
        public int MaxQty { get; set; }
        public bool JumpWhenMax { get; set; }
        public bool AllowSkip { get; set; }
        public bool ShowRequiredNotice { get; set; }
        public bool ShowMaxModifierNotice { get; set; }
        public bool IsForceModifier { get; set; }
        public bool ChangePrice { get; set; }
        public bool VisibleQuantity { get; set; }
        public string PriceInitial { get; set; }
        public string Attribute { get; set; }
        public int Order { get; set; }
        public decimal Quantity { get; set; }
        public decimal RegularPrice { get; set; }
        public decimal QuantityForceModifier { get; set; }
        public bool VisibleQuantityForceModifier { get; set; }
        public bool VisibleFrameMinusPlus { get; set; }
        /// <summary>
        /// True for any non-zero price, negative ones included.
        /// </summary>
        public bool VisibleTotalAmount => RegularPrice != 0;

        public SubItemViewModel ShallowCopy()
        {
            // Every field is a string, number or bool, so reassigning a field on the copy leaves
            // the original unchanged.
            return (SubItemViewModel)MemberwiseClone();
        }
    }
}
