/*
 * Disposable repository contract for ItemDepartmentModifiers records keyed by a string id. It
 * offers list-all, fetch by id, insert, update, delete by id and delete-all; callers should
 * dispose instances after use.
 */
using System;
using System.Collections.Generic;
using SolveTro.Model;

namespace SolveTro.Database.Servcies.Interface
{
    public interface IItemDepartmentModifiersRepository: IDisposable
    {
        List<ItemDepartmentModifiers> GetAllItemDepartmentModifierssData();

        ItemDepartmentModifiers GetItemDepartmentModifiersData(string ItemDepartmentModifiersID);

        void DeleteAllItemDepartmentModifierss();

        void DeleteItemDepartmentModifiers(string ItemDepartmentModifiersID);

        void InsertItemDepartmentModifiers(ItemDepartmentModifiers ItemDepartmentModifiers);

        void UpdateItemDepartmentModifiers(ItemDepartmentModifiers ItemDepartmentModifiers);
    }
}
