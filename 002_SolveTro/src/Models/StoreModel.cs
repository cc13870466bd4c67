/*
 * Holds the store ID and the name, address, full phone and e-receipt footer text that are shown
 * for a store.
 */
namespace SolveTro.Models
{
    public class StoreModel
    {
        public string StoreID { get; set; }
        public string StoreName { get; set; }
        public string Address { get; set; }
        public string PhoneFull { get; set; }
        public string EReceiptFooter { get; set; }
    }
}
