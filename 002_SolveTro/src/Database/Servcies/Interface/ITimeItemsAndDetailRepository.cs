/*
 * Has the same shape for time item and detail records. Callers can list all, fetch or delete one
 * by string ID, clear all, and insert or update full records, all through a disposable
 * implementer.
 */
using System;
using System.Collections.Generic;

namespace SolveTro.Database.Servcies.Interface
{
    public interface ITimeItemsAndDetailRepository : IDisposable
    {
        List<Model.TimeItemsAndDetail> GetAllTimeItemsAndDetailData();
        Model.TimeItemsAndDetail GetTimeItemsAndDetailData(string TimeItemsAndDetailID);
        void DeleteAllTimeItemsAndDetails();
        void DeleteTimeItemsAndDetail(string TimeItemsAndDetailID);
        void InsertTimeItemsAndDetail(Model.TimeItemsAndDetail TimeItemsAndDetail);
        void UpdateTimeItemsAndDetail(Model.TimeItemsAndDetail TimeItemsAndDetail);
    }
}
