/*
 * SQLite row for an area, keyed by AreaID, carrying its fee percentage.
 */
using SQLite;

namespace SolveTro.Model
{
    public class Area
    {
        [PrimaryKey]
        public string AreaID { get; set; }
        public decimal AreaFeePercent { get; set; }
    }
}
