/*
 * Contract for employee login, license checks, workstation lookup by IP address and name, printer
 * lists per workstation, and updates to a workstation; every call returns a string.
 */
namespace SolveTro.Contracts.Data
{
    public interface ISecurityService
    {
        string Login(string employeeId);
        string CheckLicense(string Param);
        string CheckAndGetWorkStation(string ipAddress, string workstationName);
        string GetListPrinter(string workstationID);
        string UpdateWorkStationForQOrder(string workstationID, string workstationCode, string WorkstationName, string Description, string Printer1Name, bool IsUsed, string StoreID);
    }
}
