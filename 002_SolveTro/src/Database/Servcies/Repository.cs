using SolveTro.Database.Helpers;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolveTro.Database.Servcies
{
    /// <summary>
    /// The SQLite work shared by the repositories, on DatabaseHelper's connection. A row is found by
    /// the key column each repository names.
    /// </summary>
    public abstract class Repository<T> : IDisposable where T : new()
    {
        private readonly string keyColumn;

        protected Repository(string keyColumn)
        {
            this.keyColumn = keyColumn;
            new DatabaseHelper();
        }

        protected SQLiteConnection Connection
        {
            get { return DatabaseHelper.sqliteconnection; }
        }

        private string TableName
        {
            get { return Connection.GetMapping<T>().TableName; }
        }

        protected List<T> GetAll()
        {
            return Connection.Table<T>().ToList();
        }

        protected T Get(object key)
        {
            return Connection.Query<T>("SELECT * FROM \"" + TableName + "\" WHERE \"" + keyColumn + "\" = ?", key).FirstOrDefault();
        }

        protected void DeleteAll()
        {
            Connection.DeleteAll<T>();
        }

        protected void Delete(object key)
        {
            Connection.Execute("DELETE FROM \"" + TableName + "\" WHERE \"" + keyColumn + "\" = ?", key);
        }

        protected void Insert(T item)
        {
            Connection.Insert(item);
        }

        /// <summary>
        /// Tables without a primary key are updated by replacing the row with the same key.
        /// </summary>
        protected void Update(T item)
        {
            if (Connection.GetMapping<T>().PK != null)
            {
                Connection.Update(item);
                return;
            }
            Delete(Connection.GetMapping<T>().FindColumn(keyColumn).GetValue(item));
            Insert(item);
        }

        public void Dispose()
        {
        }
    }
}
