/*
 * Maps a SQLite table row keyed by TableID, with a name and an area ID.
 */
using SQLite;

namespace SolveTro.Model
{
    public class Table
    {
        [PrimaryKey]
        public string TableID { get; set; }
        public string TableName { get; set; }
        public string AreaID { get; set; }
    }
}
