/*
 * Item table access over the shared Repository base, keyed by ItemID, plus a per-category query;
 * the other methods forward to the base.
 */
using SolveTro.Database.Servcies.Interface;
using SolveTro.Model;
using System.Collections.Generic;
using System.Linq;

namespace SolveTro.Database.Servcies
{
    public class ItemRepository : Repository<Item>, IItemRepository
    {
        public ItemRepository() : base(nameof(Item.ItemID))
        {
        }

        public List<Item> GetAllItemsData()
        {
            return GetAll();
        }

        public List<Item> GetItemsForCategogy(int CategoryID)
        {
            // sqlite-net turns this filter into a WHERE on DepartmentID, so the category id is
            // compared with each item's department; no match gives an empty list.
            return Connection.Table<Item>().Where(o => o.DepartmentID == CategoryID).ToList();
        }

        public Item GetItemData(string ItemID)
        {
            return Get(ItemID);
        }

        public void DeleteAllItems()
        {
            DeleteAll();
        }

        public void DeleteItem(string ItemID)
        {
            Delete(ItemID);
        }

        public void InsertItem(Item Item)
        {
            Insert(Item);
        }

        public void UpdateItem(Item Item)
        {
            Update(Item);
        }
    }
}
