/*
 * Holds a store's profile: address and contact fields, receipt and logo settings, status flags,
 * server and license addresses, and merchant ID, PIN code and token strings. It has no key
 * attribute and no behaviour; every flag and time is nullable, so an unset value stays distinct
 * from false or a real time.
 */
using System;

namespace SolveTro.Model
{
    public class Stores
    {
        public string StoreID { get; set; }
        public string StoreName { get; set; }
        public string StoreStreet { get; set; }
        public string StoreCity { get; set; }
        public string StoreState { get; set; }
        public string StoreCountry { get; set; }
        public string StoreZipCode { get; set; }
        public string StorePhone1 { get; set; }
        public string StorePhone2 { get; set; }
        public string StoreFax1 { get; set; }
        public string StoreEmail2 { get; set; }
        public string StoreWebsite { get; set; }
        public string StoreFax2 { get; set; }
        public string StoreEmail1 { get; set; }
        public string Description { get; set; }
        public bool? IsHead { get; set; }
        public string ReceiptMessage { get; set; }
        public string LogoPath { get; set; }
        public bool? IsCurrent { get; set; }
        public bool? Enable { get; set; }
        public string DnsHostname { get; set; }
        public bool? OnlineMode { get; set; }
        public string PhoneMail { get; set; }
        public string RatingURL { get; set; }
        public string POSDashboardID { get; set; }
        public string LicenseBaseUrl { get; set; }
        public string ServerAddress { get; set; }
        public string MerchantID { get; set; }
        public string PinCode { get; set; }
        public string Token { get; set; }
        /// <summary>
        /// OpeningTime and ClosingTime are full DateTime values, unlike the hour and minute fields
        /// in StoreTimeOpenAndDetail, and nothing here ties the two together.
        /// </summary>
        public DateTime? OpeningTime { get; set; }
        public DateTime? ClosingTime { get; set; }
    }
}
