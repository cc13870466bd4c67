/*
 * Pairs an item ID with a nullable quantity, where null stays distinct from zero.
 */
namespace SolveTro.Model.Class
{
    public class Inventory_Model
    {
        public string ItemID { get; set; }
        public decimal? Quantity { get; set; }
    }
}
