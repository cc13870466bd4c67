/*
 * Disposable repository contract for Area records keyed by a string id, with list, fetch, insert,
 * update, single delete and delete-all.
 */
using System;
using System.Collections.Generic;
using SolveTro.Model;
namespace SolveTro.Database.Servcies.Interface
{
    public interface IAreaRepository: IDisposable
    {
        List<Area> GetAllAreasData();

        Area GetAreaData(string AreaID);

        void DeleteAllAreas();

        void DeleteArea(string AreaID);

        void InsertArea(Area Area);

        void UpdateArea(Area Area);
    }
}
