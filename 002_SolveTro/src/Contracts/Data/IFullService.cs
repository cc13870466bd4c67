/*
 * Contract that returns areas by store and tables by area, both as strings.
 */
namespace SolveTro.Contracts.Data
{
    public interface IFullService
    {
        string GetAreaListDataPDA(string StoreId);
        string FindTableByAreaId(string AreaId);
    }
}
