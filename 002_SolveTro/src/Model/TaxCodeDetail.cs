/*
 * Links one tax code ID to one tax authority ID under an integer key.
 */
using SQLite;

namespace SolveTro.Model
{
    public class TaxCodeDetail
    {
        [PrimaryKey]
        public int TaxDetailID { get; set; }
        public string TaxCodeID { get; set; }
        public string TaxAuthorityID { get; set; }
    }
}
