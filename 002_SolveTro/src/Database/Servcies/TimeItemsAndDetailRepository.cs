/*
 * Exposes TimeItemsAndDetail records through ITimeItemsAndDetailRepository by passing each call,
 * with its argument unchanged, to the matching method of the generic Repository base. No state is
 * kept here, so the base's handling of missing or duplicate keys applies directly.
 */
using SolveTro.Database.Servcies.Interface;
using System.Collections.Generic;

namespace SolveTro.Database.Servcies
{
    public class TimeItemsAndDetailRepository : Repository<Model.TimeItemsAndDetail>, ITimeItemsAndDetailRepository
    {
        /// <summary>
        /// Gives the base the KeyID property name as its key name.
        /// </summary>
        public TimeItemsAndDetailRepository() : base(nameof(Model.TimeItemsAndDetail.KeyID))
        {
        }

        public List<Model.TimeItemsAndDetail> GetAllTimeItemsAndDetailData()
        {
            return GetAll();
        }

        public Model.TimeItemsAndDetail GetTimeItemsAndDetailData(string TimeItemsAndDetailID)
        {
            return Get(TimeItemsAndDetailID);
        }

        public void DeleteAllTimeItemsAndDetails()
        {
            DeleteAll();
        }

        public void DeleteTimeItemsAndDetail(string TimeItemsAndDetailID)
        {
            Delete(TimeItemsAndDetailID);
        }

        public void InsertTimeItemsAndDetail(Model.TimeItemsAndDetail TimeItemsAndDetail)
        {
            Insert(TimeItemsAndDetail);
        }

        public void UpdateTimeItemsAndDetail(Model.TimeItemsAndDetail TimeItemsAndDetail)
        {
            Update(TimeItemsAndDetail);
        }
    }
}
