/*
 * Exposes TimeCategoryAndDetail records through ITimeCategoryAndDetailRepository by passing each
 * call, with its argument unchanged, to the matching method of the generic Repository base. No
 * state is kept here, so whatever the base does on a missing or duplicate key is what callers get.
 */
using SolveTro.Database.Servcies.Interface;
using System.Collections.Generic;

namespace SolveTro.Database.Servcies
{
    public class TimeCategoryAndDetailRepository : Repository<Model.TimeCategoryAndDetail>, ITimeCategoryAndDetailRepository
    {
        /// <summary>
        /// Gives the base the KeyID property name as its key name.
        /// </summary>
        public TimeCategoryAndDetailRepository() : base(nameof(Model.TimeCategoryAndDetail.KeyID))
        {
        }

        public List<Model.TimeCategoryAndDetail> GetAllTimeCategoryAndDetailData()
        {
            return GetAll();
        }

        public Model.TimeCategoryAndDetail GetTimeCategoryAndDetailData(string TimeCategoryAndDetailID)
        {
            // The ID string is handed to the base's Get as is.
            return Get(TimeCategoryAndDetailID);
        }

        public void DeleteAllTimeCategoryAndDetails()
        {
            DeleteAll();
        }

        public void DeleteTimeCategoryAndDetail(string TimeCategoryAndDetailID)
        {
            Delete(TimeCategoryAndDetailID);
        }

        public void InsertTimeCategoryAndDetail(Model.TimeCategoryAndDetail TimeCategoryAndDetail)
        {
            Insert(TimeCategoryAndDetail);
        }

        public void UpdateTimeCategoryAndDetail(Model.TimeCategoryAndDetail TimeCategoryAndDetail)
        {
            Update(TimeCategoryAndDetail);
        }
    }
}
