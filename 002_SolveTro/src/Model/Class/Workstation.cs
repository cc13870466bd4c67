/*
 * Holds a workstation's ID, store ID and two flags; IsRemoteStore is a string, not a bool.
 */
namespace SolveTro.Model.Class
{
    public class Workstation
    {
        public string WorkstationID { get; set; }
        public bool IsSaleReceiptFromOrder { get; set; }
        public string StoreID { get; set; }
        public string IsRemoteStore { get; set; }
    }
}
