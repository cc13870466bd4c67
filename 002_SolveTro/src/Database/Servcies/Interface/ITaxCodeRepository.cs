/*
 * Defines how tax codes are stored. Callers can read all of them or one by string ID, insert,
 * update, or delete one or all, and implementers are disposable.
 */
using System;
using System.Collections.Generic;

namespace SolveTro.Database.Servcies.Interface
{
    public interface ITaxCodeRepository : IDisposable
    {
        List<Model.TaxCode> GetAllTaxCodesData();
        Model.TaxCode GetTaxCodeData(string TaxCodeID);
        void DeleteAllTaxCodes();
        void DeleteTaxCode(string TaxCodeID);
        void InsertTaxCode(Model.TaxCode TaxCode);
        void UpdateTaxCode(Model.TaxCode TaxCode);
    }
}
