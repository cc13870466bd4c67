/*
 * Category table access through the shared Repository base, keyed by the int id column. Each
 * method forwards there, e.g. GetCategoryData(3) returns the first row whose id is 3, or the
 * default when none matches.
 */
using SolveTro.Model;
using System.Collections.Generic;

namespace SolveTro.Database.Servcies
{
    public class CategoryRepository : Repository<Category>, ICategoryRepository
    {
        public CategoryRepository() : base(nameof(Category.id))
        {
        }

        public List<Category> GetAllCategorysData()
        {
            return GetAll();
        }

        public Category GetCategoryData(int CategoryID)
        {
            return Get(CategoryID);
        }

        public void DeleteAllCategorys()
        {
            DeleteAll();
        }

        public void DeleteCategory(int CategoryID)
        {
            // Removes every row whose id matches.
            Delete(CategoryID);
        }

        public void InsertCategory(Category Category)
        {
            Insert(Category);
        }

        public void UpdateCategory(Category Category)
        {
            Update(Category);
        }
    }
}
