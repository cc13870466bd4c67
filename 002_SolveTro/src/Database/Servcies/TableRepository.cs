/*
 * Table entity access over the shared Repository base, keyed by TableID. Each method forwards
 * there, so GetTableData returns the first row with that id or the default, and DeleteTable
 * removes every row with it.
 */
using SolveTro.Database.Servcies.Interface;
using SolveTro.Model;
using System.Collections.Generic;

namespace SolveTro.Database.Servcies
{
    public class TableRepository : Repository<Table>, ITableRepository
    {
        public TableRepository() : base(nameof(Table.TableID))
        {
        }

        public List<Table> GetAllTablesData()
        {
            return GetAll();
        }

        public Table GetTableData(string TableID)
        {
            return Get(TableID);
        }

        public void DeleteAllTables()
        {
            DeleteAll();
        }

        public void DeleteTable(string TableID)
        {
            Delete(TableID);
        }

        public void InsertTable(Table Table)
        {
            Insert(Table);
        }

        public void UpdateTable(Table Table)
        {
            // Replaces by TableID when no primary key is mapped.
            Update(Table);
        }
    }
}
