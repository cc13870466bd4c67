/*
 * Area table access over the shared Repository base, keyed by the AreaID column. Each method
 * passes straight to the base, so lookups return the first matching row or the default, and
 * deletes remove every row with that key.
 */
using SolveTro.Database.Servcies.Interface;
using SolveTro.Model;
using System.Collections.Generic;

namespace SolveTro.Database.Servcies
{
    public class AreaRepository : Repository<Area>, IAreaRepository
    {
        public AreaRepository() : base(nameof(Area.AreaID))
        {
        }

        public List<Area> GetAllAreasData()
        {
            return GetAll();
        }

        public Area GetAreaData(string AreaID)
        {
            return Get(AreaID);
        }

        public void DeleteAllAreas()
        {
            DeleteAll();
        }

        public void DeleteArea(string AreaID)
        {
            Delete(AreaID);
        }

        public void InsertArea(Area Area)
        {
            Insert(Area);
        }

        public void UpdateArea(Area Area)
        {
            Update(Area);
        }
    }
}
