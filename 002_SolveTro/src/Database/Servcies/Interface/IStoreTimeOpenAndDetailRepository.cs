/*
 * Disposable repository contract for StoreTimeOpenAndDetail records keyed by a string id. It
 * offers list-all, fetch by id, insert, update, delete by id and delete-all; callers should
 * dispose instances after use.
 */
using System;
using System.Collections.Generic;
using SolveTro.Model;
namespace SolveTro.Database.Servcies.Interface
{
    public interface IStoreTimeOpenAndDetailRepository : IDisposable
    {
        List<StoreTimeOpenAndDetail> GetAllStoreTimeOpenAndDetailData();

        StoreTimeOpenAndDetail GetStoreTimeOpenAndDetailData(string StoreTimeOpenAndDetailID);

        void DeleteAllStoreTimeOpenAndDetail();

        void DeleteStoreTimeOpenAndDetail(string StoreTimeOpenAndDetailID);

        void InsertStoreTimeOpenAndDetail(StoreTimeOpenAndDetail StoreTimeOpenAndDetail);

        void UpdateStoreTimeOpenAndDetail(StoreTimeOpenAndDetail StoreTimeOpenAndDetail);
    }
}
