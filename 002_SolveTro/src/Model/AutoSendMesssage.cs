/*
 * SQLite row keyed by TableName that records an integer Version per table.
 */
using SQLite;

namespace SolveTro.Model
{
    public class AutoSendMesssage
    {
        [PrimaryKey]
        public string TableName { get; set; }
        public int Version { get; set; }
    }
}
