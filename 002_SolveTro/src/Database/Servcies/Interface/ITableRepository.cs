using System;
using System.Collections.Generic;
using SolveTro.Model;
namespace SolveTro.Database.Servcies.Interface
{
    /// <summary>
    /// Table here is SolveTro.Model.Table. Its ids are strings, and instances should be disposed.
    /// </summary>
    public interface ITableRepository: IDisposable
    {
        List<Table> GetAllTablesData();

        Table GetTableData(string TableID);

        void DeleteAllTables();

        void DeleteTable(string TableID);

        void InsertTable(Table Table);

        void UpdateTable(Table Table);
    }
}
