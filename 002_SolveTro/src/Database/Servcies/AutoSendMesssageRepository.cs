/*
 * AutoSendMesssage table access over the shared Repository base. Every method forwards to it, so a
 * lookup gives the first matching row or the default, and a delete removes all rows with that key.
 */
using SolveTro.Database.Servcies.Interface;
using SolveTro.Model;
using System.Collections.Generic;

namespace SolveTro.Database.Servcies
{
    public class AutoSendMesssageRepository : Repository<AutoSendMesssage>, IAutoSendMesssageRepository
    {
        /// <summary>
        /// The key column is the one named TableName, so lookups, deletes and key-based updates
        /// match on that column's value.
        /// </summary>
        public AutoSendMesssageRepository() : base(nameof(AutoSendMesssage.TableName))
        {
        }

        public List<AutoSendMesssage> GetAllAutoSendMesssagesData()
        {
            return GetAll();
        }

        public AutoSendMesssage GetAutoSendMesssageData(string AutoSendMesssageID)
        {
            return Get(AutoSendMesssageID);
        }

        public void DeleteAllAutoSendMesssages()
        {
            DeleteAll();
        }

        public void DeleteAutoSendMesssage(string AutoSendMesssageID)
        {
            Delete(AutoSendMesssageID);
        }

        public void InsertAutoSendMesssage(AutoSendMesssage AutoSendMesssage)
        {
            Insert(AutoSendMesssage);
        }

        public void UpdateAutoSendMesssage(AutoSendMesssage AutoSendMesssage)
        {
            Update(AutoSendMesssage);
        }
    }
}
