/*
 * Flattens a time category and one detail row into a record keyed by KeyID and tied to a
 * department ID. It holds seven nullable bool fields, an hour-and-minute window and an int Enable
 * value, all stored as given.
 */
using SQLite;

namespace SolveTro.Model
{
    public class TimeCategoryAndDetail
    {
        [PrimaryKey]
        public string KeyID { get; set; }
        public string TimeCategoryID { get; set; }
        public string TimeCategoryName { get; set; }
        public bool? M2 { get; set; }
        public bool? T3 { get; set; }
        public bool? W4 { get; set; }
        public bool? T5 { get; set; }
        public bool? F6 { get; set; }
        public bool? S7 { get; set; }
        public bool? S8 { get; set; }
        public int? FromHour { get; set; }
        public int? FromMinute { get; set; }
        public  int? ToHour { get; set; }
        public int? ToMinute { get; set; }
        public int? Enable { get; set; }
        public string TimeCategoryDetailID { get; set; }
        public int? DepartmentID { get; set; }
    }
}
