/*
 * Groups the lists for general errors, table errors, inventory rows and success flags. A list
 * stays null unless it is filled.
 */
using SolveTro.Model.Class;
using System.Collections.Generic;

namespace SolveTro.Model.RootObject
{
    public class RootResultInventory
    {
        public List<ErrorTable> ERROR { get; set; }
        public List<ErrorTable> ERROR_TABLE { get; set; }
        public List<Inventory_Model> Inventory { get; set; }
        public List<ResultSuccess> Success { get; set; }
    }
}
