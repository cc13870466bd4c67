/*
 * Defines storage for time category and detail records. Callers can fetch all or one by string ID,
 * insert or update a whole record, and delete one or all. Implementers are IDisposable, so callers
 * can release them with using.
 */
using System;
using System.Collections.Generic;

namespace SolveTro.Database.Servcies.Interface
{
    public interface ITimeCategoryAndDetailRepository : IDisposable
    {
        List<Model.TimeCategoryAndDetail> GetAllTimeCategoryAndDetailData();
        Model.TimeCategoryAndDetail GetTimeCategoryAndDetailData(string TimeCategoryAndDetailID);
        void DeleteAllTimeCategoryAndDetails();
        void DeleteTimeCategoryAndDetail(string TimeCategoryAndDetailID);
        void InsertTimeCategoryAndDetail(Model.TimeCategoryAndDetail TimeCategoryAndDetail);
        void UpdateTimeCategoryAndDetail(Model.TimeCategoryAndDetail TimeCategoryAndDetail);
    }
}
