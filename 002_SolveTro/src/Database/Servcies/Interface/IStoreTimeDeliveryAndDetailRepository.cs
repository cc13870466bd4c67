/*
 * Disposable repository contract for StoreTimeDeliveryAndDetail records keyed by a string id. It
 * offers list-all, fetch by id, insert, update, delete by id and delete-all; every id parameter is
 * a string, and callers should dispose instances after use.
 */
using System;
using System.Collections.Generic;
using SolveTro.Model;
namespace SolveTro.Database.Servcies.Interface
{
    public interface IStoreTimeDeliveryAndDetailRepository : IDisposable
    {
        List<StoreTimeDeliveryAndDetail> GetAllStoreTimeDeliveryAndDetailData();

        StoreTimeDeliveryAndDetail GetStoreTimeDeliveryAndDetailData(string StoreTimeOpenAndDetailID);

        void DeleteAllStoreTimeDeliveryAndDetail();

        void DeleteStoreTimeDeliveryAndDetail(string StoreTimeOpenAndDetailID);

        void InsertStoreTimeDeliveryAndDetail(StoreTimeDeliveryAndDetail StoreTimeOpenAndDetail);

        void UpdateStoreTimeDeliveryAndDetail(StoreTimeDeliveryAndDetail StoreTimeOpenAndDetail);
    }
}
