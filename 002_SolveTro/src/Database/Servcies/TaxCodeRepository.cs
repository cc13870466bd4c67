/*
 * Model.TaxCode table access over the shared Repository base, keyed by TaxCodeID. Every method
 * forwards there, so lookups return the first matching row or the default, and deletes remove all
 * rows with the key.
 */
using SolveTro.Database.Servcies.Interface;
using System.Collections.Generic;

namespace SolveTro.Database.Servcies
{
    public class TaxCodeRepository : Repository<Model.TaxCode>, ITaxCodeRepository
    {
        public TaxCodeRepository() : base(nameof(Model.TaxCode.TaxCodeID))
        {
        }

        public List<Model.TaxCode> GetAllTaxCodesData()
        {
            return GetAll();
        }

        public Model.TaxCode GetTaxCodeData(string TaxCodeID)
        {
            return Get(TaxCodeID);
        }

        public void DeleteAllTaxCodes()
        {
            DeleteAll();
        }

        public void DeleteTaxCode(string TaxCodeID)
        {
            Delete(TaxCodeID);
        }

        public void InsertTaxCode(Model.TaxCode TaxCode)
        {
            Insert(TaxCode);
        }

        public void UpdateTaxCode(Model.TaxCode TaxCode)
        {
            // Updates by primary key if mapped; otherwise deletes the rows with this TaxCodeID and
            // inserts the item.
            Update(TaxCode);
        }
    }
}
