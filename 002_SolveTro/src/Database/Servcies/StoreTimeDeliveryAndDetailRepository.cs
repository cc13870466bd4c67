/*
 * StoreTimeDeliveryAndDetail table access over the shared Repository base. Each method forwards
 * there, so lookups return the first matching row or the default, and deletes remove all rows with
 * the key.
 */
using SolveTro.Database.Servcies.Interface;
using SolveTro.Model;
using System.Collections.Generic;

namespace SolveTro.Database.Servcies
{
    public class StoreTimeDeliveryAndDetailRepository : Repository<StoreTimeDeliveryAndDetail>, IStoreTimeDeliveryAndDetailRepository
    {
        /// <summary>
        /// KeyID is the match column, so the string parameters, though named
        /// StoreTimeOpenAndDetailID, are compared with KeyID.
        /// </summary>
        public StoreTimeDeliveryAndDetailRepository() : base(nameof(StoreTimeDeliveryAndDetail.KeyID))
        {
        }

        public List<StoreTimeDeliveryAndDetail> GetAllStoreTimeDeliveryAndDetailData()
        {
            return GetAll();
        }

        public StoreTimeDeliveryAndDetail GetStoreTimeDeliveryAndDetailData(string StoreTimeOpenAndDetailID)
        {
            return Get(StoreTimeOpenAndDetailID);
        }

        public void DeleteAllStoreTimeDeliveryAndDetail()
        {
            DeleteAll();
        }

        public void DeleteStoreTimeDeliveryAndDetail(string StoreTimeOpenAndDetailID)
        {
            Delete(StoreTimeOpenAndDetailID);
        }

        public void InsertStoreTimeDeliveryAndDetail(StoreTimeDeliveryAndDetail StoreTimeOpenAndDetail)
        {
            Insert(StoreTimeOpenAndDetail);
        }

        public void UpdateStoreTimeDeliveryAndDetail(StoreTimeDeliveryAndDetail StoreTimeOpenAndDetail)
        {
            // Without a mapped primary key, this deletes the rows with the item's KeyID and then
            // inserts the item.
            Update(StoreTimeOpenAndDetail);
        }
    }
}
