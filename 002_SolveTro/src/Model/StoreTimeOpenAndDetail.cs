/*
 * Flattens a store opening-time entry and one detail row into a record keyed by KeyID, separate
 * from StoreOpenTimeID and StoreOpenTimeDetailID.
 */
using System;
using SQLite;

namespace SolveTro.Model
{
    public class StoreTimeOpenAndDetail
    {
        [PrimaryKey]
        public string KeyID { get; set; }
        public string StoreOpenTimeID { get; set; }
        public int? DateTypeID { get; set; }
        public string DateTypeName { get; set; }
        public string StoreOpenTimeDetailID { get; set; }
        /// <summary>
        /// The window is split into hour and minute fields, each nullable, and no range check is
        /// applied here.
        /// </summary>
        public int? FromHour { get; set; }
        public int? FromMinute { get; set; }
        public int? ToHour { get; set; }
        public int? ToMinute { get; set; }
        public bool? IsClose { get; set; }
        public DateTime? DateCreated { get; set; }
        public int? SortStoreOpenTime { get; set; }
    }
}
