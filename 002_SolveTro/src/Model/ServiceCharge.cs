/*
 * Holds a service charge's ID, name, nullable value and type code, a delete flag and creation
 * date.
 */
using SQLite;
using System;

namespace SolveTro.Model
{
    public class ServiceCharge
    {
		public string ServiceChargeID { get; set; }

		public string ServiceChargeName { get; set; }

		public decimal? ServiceChargeValue { get; set; }

		public int? ServiceChargeType { get; set; }

		public bool? IsDelete { get; set; }

        public DateTime? CreatedDate { get; set; }
    }
}
