/*
 * Holds terminal settings keyed by MerchantID, so one row per merchant ID: serial, IP address, fee
 * amounts with their labels, and an inline-tip flag.
 */
using SQLite;

namespace SolveTro.Model
{
    public class TerminalInfo
    {
        [PrimaryKey]
        public string MerchantID { get; set; }
        public string Serial { get; set; }
        public string IPAddress { get; set; }
        public decimal SVCFee { get; set; }
        public decimal CashDiscount { get; set; }
        public string SVCFeeLable { get; set; }
        public decimal MerchantFee { get; set; }
        public string MerchantFeeLable { get; set; }
        public string DepositAmountLable { get; set; }
        public bool IsUseTipInline { get; set; }
    }
}
