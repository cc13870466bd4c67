/*
 * Summarizes one phone order receipt: its ID and creation time, optional pickup and delivery
 * times, order type and process status, comments, customer contact fields, nullable tax and total
 * amounts, and an Expand string.
 */
using System;

namespace SolveTro.Model.Class
{
    public class SaleReceiptsPhone
    {
        public string ID { get; set; }
        public DateTime DateCreated { get; set; }
        public DateTime? PickUpDateTime { get; set; }
        public DateTime? DeliveryDateTime { get; set; }
        public string OrderType { get; set; }
        public string StatusProcess { get; set; }
        public string Comments { get; set; }
        public string CustomerName { get; set; }
        public string CustomerAddress { get; set; }
        public string CustomerEmail { get; set; }
        public string CustomerPhone { get; set; }
        public decimal? TaxAmount { get; set; }
        public decimal? TotalAmount { get; set; }
        public string Expand { get; set; }
    }
}
