/*
 * ServiceCharge table access through the shared Repository base, keyed by ServiceChargeID. Every
 * method forwards there, so a lookup returns the first matching row or the default, and a delete
 * removes every match.
 */
using SolveTro.Database.Servcies.Interface;
using SolveTro.Model;
using System.Collections.Generic;

namespace SolveTro.Database.Servcies
{
    public class ServiceChargeRepository : Repository<ServiceCharge>, IServiceChargeRepository
    {
        public ServiceChargeRepository() : base(nameof(ServiceCharge.ServiceChargeID))
        {
        }

        public List<ServiceCharge> GetAllServiceChargesData()
        {
            return GetAll();
        }

        public ServiceCharge GetServiceChargeData(string ServiceChargeID)
        {
            return Get(ServiceChargeID);
        }

        public void DeleteAllServiceCharges()
        {
            DeleteAll();
        }

        public void DeleteServiceCharge(string ServiceChargeID)
        {
            Delete(ServiceChargeID);
        }

        public void InsertServiceCharge(ServiceCharge ServiceCharge)
        {
            Insert(ServiceCharge);
        }

        public void UpdateServiceCharge(ServiceCharge ServiceCharge)
        {
            // Uses the mapped primary key when there is one; otherwise rows with the same
            // ServiceChargeID are replaced by this one.
            Update(ServiceCharge);
        }
    }
}
