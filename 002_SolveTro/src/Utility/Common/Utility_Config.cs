/*
 * Holds process-wide static phone IDs for the current pickup, delivery and table sale receipts.
 */
namespace SolveTro.Utility.Common
{
    class Utility_Config
    {
        public static string SaleReceiptPhoneIDCurrent_Pickup = string.Empty;
        public static string SaleReceiptPhoneIDCurrent_Delivery = string.Empty;
        public static string SaleReceiptPhoneIDCurrent_Table = string.Empty;

        /// <summary>
        /// The fields are shared statics, so this reset is seen by every caller.
        /// </summary>
        public static void SetEmptyPhoneID()
        {
            SaleReceiptPhoneIDCurrent_Pickup = string.Empty;
            SaleReceiptPhoneIDCurrent_Delivery = string.Empty;
            SaleReceiptPhoneIDCurrent_Table = string.Empty;
        }
    }
}
