/*
 * Disposable repository contract for TaxAuthority records keyed by a string id: list all, fetch
 * one, insert, update, delete one or delete all; dispose after use.
 */
using System;
using System.Collections.Generic;
using SolveTro.Model;
namespace SolveTro.Database.Servcies.Interface
{
    public interface ITaxAuthorityRepository: IDisposable
    {
        List<TaxAuthority> GetAllTaxAuthoritysData();

        TaxAuthority GetTaxAuthorityData(string TaxAuthorityID);

        void DeleteAllTaxAuthoritys();

        void DeleteTaxAuthority(string TaxAuthorityID);

        void InsertTaxAuthority(TaxAuthority TaxAuthority);

        void UpdateTaxAuthority(TaxAuthority TaxAuthority);
    }
}
