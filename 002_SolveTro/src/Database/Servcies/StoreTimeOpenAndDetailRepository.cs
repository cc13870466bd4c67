/*
 * StoreTimeOpenAndDetail table access over the shared Repository base. Every method forwards
 * there, so lookups give the first row with the key or the default, and deletes remove all such
 * rows.
 */
using SolveTro.Database.Servcies.Interface;
using SolveTro.Model;
using System.Collections.Generic;

namespace SolveTro.Database.Servcies
{
    public class StoreTimeOpenAndDetailRepository : Repository<StoreTimeOpenAndDetail>, IStoreTimeOpenAndDetailRepository
    {
        /// <summary>
        /// KeyID is the column that the ID parameters are matched against.
        /// </summary>
        public StoreTimeOpenAndDetailRepository() : base(nameof(StoreTimeOpenAndDetail.KeyID))
        {
        }

        public List<StoreTimeOpenAndDetail> GetAllStoreTimeOpenAndDetailData()
        {
            return GetAll();
        }

        public StoreTimeOpenAndDetail GetStoreTimeOpenAndDetailData(string StoreTimeOpenAndDetailID)
        {
            return Get(StoreTimeOpenAndDetailID);
        }

        public void DeleteAllStoreTimeOpenAndDetail()
        {
            DeleteAll();
        }

        public void DeleteStoreTimeOpenAndDetail(string StoreTimeOpenAndDetailID)
        {
            Delete(StoreTimeOpenAndDetailID);
        }

        public void InsertStoreTimeOpenAndDetail(StoreTimeOpenAndDetail StoreTimeOpenAndDetail)
        {
            Insert(StoreTimeOpenAndDetail);
        }

        public void UpdateStoreTimeOpenAndDetail(StoreTimeOpenAndDetail StoreTimeOpenAndDetail)
        {
            // Without a mapped primary key, rows sharing the item's KeyID are deleted before the
            // item is inserted.
            Update(StoreTimeOpenAndDetail);
        }
    }
}
