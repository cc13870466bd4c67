/*
 * Groups an item's ID with its list of SubItemViewModel forced modifiers; the list is null until
 * set.
 */
using SolveTro.Model.CustomObject;
using System.Collections.Generic;

namespace SolveTro.Model.Class.ForceModifier
{
    public class ClsForceModifierFromJson
    {
        public string ItemID { get; set; }
        public List<SubItemViewModel> ListForceModifier { get; set; }
    }
}
