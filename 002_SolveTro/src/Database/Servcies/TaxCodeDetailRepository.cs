/*
 * TaxCodeDetail table access over the shared Repository base. Each method forwards there, so a
 * lookup gives the first matching row or the default, and a delete removes all rows with that key.
 */
using SolveTro.Database.Servcies.Interface;
using SolveTro.Model;
using System.Collections.Generic;

namespace SolveTro.Database.Servcies
{
    public class TaxCodeDetailRepository : Repository<TaxCodeDetail>, ITaxCodeDetailRepository
    {
        /// <summary>
        /// The key is TaxDetailID, an int, so the ids passed to Get and Delete are compared with
        /// that column.
        /// </summary>
        public TaxCodeDetailRepository() : base(nameof(TaxCodeDetail.TaxDetailID))
        {
        }

        public List<TaxCodeDetail> GetAllTaxCodeDetailsData()
        {
            return GetAll();
        }

        public TaxCodeDetail GetTaxCodeDetailData(int TaxCodeDetailID)
        {
            return Get(TaxCodeDetailID);
        }

        public void DeleteAllTaxCodeDetails()
        {
            DeleteAll();
        }

        public void DeleteTaxCodeDetail(int TaxCodeDetailID)
        {
            Delete(TaxCodeDetailID);
        }

        public void InsertTaxCodeDetail(TaxCodeDetail TaxCodeDetail)
        {
            Insert(TaxCodeDetail);
        }

        public void UpdateTaxCodeDetail(TaxCodeDetail TaxCodeDetail)
        {
            Update(TaxCodeDetail);
        }
    }
}
