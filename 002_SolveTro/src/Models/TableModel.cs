/*
 * Copies a SQLite Table row's ID, name and area into a separate model object.
 */
using SolveTro.Model;

namespace SolveTro.Models
{
    public class TableModel
    {
        /// <summary>
        /// This throws NullReferenceException when table is null. The three strings are copied in,
        /// so later reassigning a property on either object leaves the other unchanged.
        /// </summary>
        public TableModel(Table table)
        {
            TableID = table.TableID;
            TableName = table.TableName;
            AreaID = table.AreaID;
        }

        public string TableID { get; set; }
        public string TableName { get; set; }
        public string AreaID { get; set; }
    }
}
