/*
 * Contract for lookups of open receipts, configuration, table existence and a receipt by id, each
 * returning a string.
 */
namespace SolveTro.Contracts.Data
{
    public interface IReceiptService
    {
        string FindOpenReceiptAll();
        string GetConfigurationInfo();
        string CheckExistTableByID(string TableID);
        string FindReceiptById(string ReceiptID);
    }
}
