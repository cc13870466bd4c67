/*
 * Disposable repository contract for Item records keyed by a string id, with the usual list,
 * fetch, insert, update and delete calls.
 */
using System;
using System.Collections.Generic;
using SolveTro.Model;

namespace SolveTro.Database.Servcies.Interface
{
    public interface IItemRepository: IDisposable
    {
        List<Item> GetAllItemsData();
        /// <summary>
        /// Filters by an int category id, while items themselves use string ids.
        /// </summary>
        List<Item> GetItemsForCategogy(int CategoryID);
        Item GetItemData(string ItemID);

        void DeleteAllItems();

        void DeleteItem(string ItemID);

        void InsertItem(Item Item);

        void UpdateItem(Item Item);
    }
}
