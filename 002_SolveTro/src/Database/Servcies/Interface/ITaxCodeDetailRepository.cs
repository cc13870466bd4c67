/*
 * Disposable repository contract for TaxCodeDetail records keyed by an int id: list all, fetch
 * one, insert, update, delete one or delete all; dispose after use.
 */
using System;
using System.Collections.Generic;
using SolveTro.Model;
namespace SolveTro.Database.Servcies.Interface
{
    public interface ITaxCodeDetailRepository: IDisposable
    {
        List<TaxCodeDetail> GetAllTaxCodeDetailsData();

        TaxCodeDetail GetTaxCodeDetailData(int TaxCodeDetailID);

        void DeleteAllTaxCodeDetails();

        void DeleteTaxCodeDetail(int TaxCodeDetailID);

        void InsertTaxCodeDetail(TaxCodeDetail TaxCodeDetail);

        void UpdateTaxCodeDetail(TaxCodeDetail TaxCodeDetail);
    }
}
