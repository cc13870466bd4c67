/*
 * Describes one workstation: its ID, code, name, device ID and IP address. It also records the
 * owning store and merchant IDs, the serial number, and whether tips are entered inline.
 */
namespace SolveTro.Models
{
    public class WorkstationModel
    {
        public string WorkstationID { get; set; }
        public string WorkstationCode { get; set; }
        public string WorkstationName { get; set; }
        public string DeviceID { get; set; }
        public string IPAddress { get; set; }
        public string StoreID { get; set; }
        public string MerchantID { get; set; }
        public string SerialNumber { get; set; }
        public bool IsUseTipInline { get; set; }
    }
}
