/*
 * Disposable repository contract for Category records keyed by an int id: list all, fetch one,
 * insert, update, delete one or delete all.
 */
using System;
using System.Collections.Generic;
using SolveTro.Model;
namespace SolveTro.Database.Servcies
{
    public interface ICategoryRepository : IDisposable
    {
        List<Category> GetAllCategorysData();

        Category GetCategoryData(int CategoryID);

        void DeleteAllCategorys();

        void DeleteCategory(int CategoryID);

        void InsertCategory(Category Category);

        void UpdateCategory(Category Category);

     
    }
}
