/*
 * TaxAuthority table access over the shared Repository base, keyed by TaxAuthorityID. Each method
 * forwards there, so a lookup returns the first matching row or the default, and a delete removes
 * every row with that id.
 */
using SolveTro.Database.Servcies.Interface;
using SolveTro.Model;
using System.Collections.Generic;

namespace SolveTro.Database.Servcies
{
    public class TaxAuthorityRepository : Repository<TaxAuthority>, ITaxAuthorityRepository
    {
        public TaxAuthorityRepository() : base(nameof(TaxAuthority.TaxAuthorityID))
        {
        }

        public List<TaxAuthority> GetAllTaxAuthoritysData()
        {
            return GetAll();
        }

        public TaxAuthority GetTaxAuthorityData(string TaxAuthorityID)
        {
            return Get(TaxAuthorityID);
        }

        public void DeleteAllTaxAuthoritys()
        {
            DeleteAll();
        }

        public void DeleteTaxAuthority(string TaxAuthorityID)
        {
            Delete(TaxAuthorityID);
        }

        public void InsertTaxAuthority(TaxAuthority TaxAuthority)
        {
            Insert(TaxAuthority);
        }

        public void UpdateTaxAuthority(TaxAuthority TaxAuthority)
        {
            // Updates by primary key when one is mapped; otherwise replaces the rows with the
            // item's TaxAuthorityID.
            Update(TaxAuthority);
        }
    }
}
