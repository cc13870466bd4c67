/*
 * Disposable repository contract for ServiceCharge records keyed by a string id: list all, fetch
 * one, insert, update, delete one or delete all; dispose after use.
 */
using System;
using System.Collections.Generic;
using SolveTro.Model;
namespace SolveTro.Database.Servcies.Interface
{
    public interface IServiceChargeRepository : IDisposable
    {
        List<ServiceCharge> GetAllServiceChargesData();

        ServiceCharge GetServiceChargeData(string ServiceChargeID);

        void DeleteAllServiceCharges();

        void DeleteServiceCharge(string ServiceChargeID);

        void InsertServiceCharge(ServiceCharge ServiceCharge);

        void UpdateServiceCharge(ServiceCharge ServiceCharge);
    }
}
