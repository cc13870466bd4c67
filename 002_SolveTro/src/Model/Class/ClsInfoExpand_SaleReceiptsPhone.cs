/*
 * Carries a TableID with its TableName as extra data for a phone sale receipt.
 */
namespace SolveTro.Model.Class
{
    public class ClsInfoExpand_SaleReceiptsPhone
    {
        public string TableID { get; set; }
        public string TableName { get; set; }
    }
}
