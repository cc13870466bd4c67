/*
 * Pairs the one item being edited with the full list of receipt item lines.
 */
using SolveTro.Model.CustomObject;
using System.Collections.Generic;

namespace SolveTro.Models
{
    public class EditForceMoidifierModel
    {
        public ItemViewModel SalesReceiptDetail { get; set; }
        public List<ItemViewModel> ListSalesReceiptDetails { get; set; }
    }
}
