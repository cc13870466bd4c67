/*
 * Flattens a store delivery-time entry and one of its detail rows into one record keyed by KeyID,
 * so several rows can share a StoreDeliveryTimeID. Hours and minutes are separate nullable ints
 * stored as given.
 */
using System;
using SQLite;

namespace SolveTro.Model
{
    public class StoreTimeDeliveryAndDetail
    {
        [PrimaryKey]
        public string KeyID { get; set; }
        public string StoreDeliveryTimeID { get; set; }
        public int? DateTypeID { get; set; }
        public string DateTypeName { get; set; }
        public string StoreDeliveryTimeDetailID { get; set; }
        public int? FromHour { get; set; }
        public int? FromMinute { get; set; }
        public int? ToHour { get; set; }
        public int? ToMinute { get; set; }
        public bool? IsClose { get; set; }
        public DateTime? DateCreated { get; set; }
        public int? SortStoreDeliveryTime { get; set; }
    }
}
