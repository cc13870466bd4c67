/*
 * Holds a tax code keyed by string ID, with name, description and default flag.
 */
using SQLite;

namespace SolveTro.Model
{
    public class TaxCode
    {
        [PrimaryKey]
        public string TaxCodeID { get; set; }
        public string TaxCodeName { get; set; }
        public string Description { get; set; }
        public bool DefaultTaxCode { get; set; }
    }
}
