/*
 * Links an item ID to a department ID under its own ID, with an isEnable flag.
 */
namespace SolveTro.Model
{
    public class ItemDepartmentModifiers
    {
        public string ItemDepartmentModifierID { get; set; }
        public string ItemID { get; set; }
        public int DepartmentID { get; set; }
        public bool isEnable { get; set; }
    }
}
