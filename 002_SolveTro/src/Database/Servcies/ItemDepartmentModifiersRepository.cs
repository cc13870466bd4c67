/*
 * ItemDepartmentModifiers table access over the shared Repository base. Each method forwards
 * there, so a lookup yields the first matching row or the default, and a delete removes every row
 * with the key.
 */
using SolveTro.Database.Servcies.Interface;
using SolveTro.Model;
using System.Collections.Generic;

namespace SolveTro.Database.Servcies
{
    public class ItemDepartmentModifiersRepository : Repository<ItemDepartmentModifiers>, IItemDepartmentModifiersRepository
    {
        /// <summary>
        /// ItemDepartmentModifierID is the matching column for Get, Delete and key-based Update.
        /// </summary>
        public ItemDepartmentModifiersRepository() : base(nameof(ItemDepartmentModifiers.ItemDepartmentModifierID))
        {
        }

        public List<ItemDepartmentModifiers> GetAllItemDepartmentModifierssData()
        {
            return GetAll();
        }

        public ItemDepartmentModifiers GetItemDepartmentModifiersData(string ItemDepartmentModifiersID)
        {
            return Get(ItemDepartmentModifiersID);
        }

        public void DeleteAllItemDepartmentModifierss()
        {
            DeleteAll();
        }

        public void DeleteItemDepartmentModifiers(string ItemDepartmentModifiersID)
        {
            Delete(ItemDepartmentModifiersID);
        }

        public void InsertItemDepartmentModifiers(ItemDepartmentModifiers ItemDepartmentModifiers)
        {
            Insert(ItemDepartmentModifiers);
        }

        /// <summary>
        /// Updates by primary key if the mapping has one; otherwise the rows with this key are
        /// deleted and the item is inserted.
        /// </summary>
        public void UpdateItemDepartmentModifiers(ItemDepartmentModifiers ItemDepartmentModifiers)
        {
            Update(ItemDepartmentModifiers);
        }
    }
}
