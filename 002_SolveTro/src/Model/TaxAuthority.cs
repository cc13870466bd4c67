/*
 * Stores a tax authority keyed by string ID, with a method code, a single rate percentage and
 * three threshold amounts as decimal.
 */
using SQLite;

namespace SolveTro.Model
{
    public class TaxAuthority
    {
        [PrimaryKey]
        public string TaxAuthorityID { get; set; }
        public string TaxAuthorityName { get; set; }
        public int CalculatedMethod { get; set; }
        public decimal SingleTaxRatePercentage { get; set; }
        public decimal UpToThreshold { get; set; }
        public decimal ChargeForThreshold { get; set; }
        public decimal AboveThatCharge { get; set; }
    }
}
