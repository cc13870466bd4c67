/*
 * Holds a store's settings as one object: its IDs and token, contact details, email accounts,
 * network address and port, card merchant server and PIN, and the phone-app options for tips, SVC
 * and merchant fees, payment gateway, Apple Pay and Google Pay, and pickup, delivery and table
 * ordering. Most phone-app options are nullable, so null stays distinct from false or zero and a
 * reader must pick a default.
 */
using Xamarin.Forms;

namespace SolveTro.Model.Class
{
    public class StoreAPI
    {
        public string StoreID { get; set; }
        public string StoreIDParent { get; set; }
        public string Token { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string EmailStore { get; set; }
        public string EmailStorePassword { get; set; }
        public string EmailCompany { get; set; }
        public string EmailCompanySupport { get; set; }
        public string EmailCompanySupportPassword { get; set; }
        public string StoreIpAddress { get; set; }
        public int? ExternalPortNumber { get; set; }
        public string MerchantID { get; set; }
        public string ServerAddress { get; set; }
        public string PinCode { get; set; }
        public bool? UseTipInlinePhone { get; set; }
        public decimal? SvcFlatAmountPhone { get; set; }
        public decimal? SvcFeePhone { get; set; }
        public int? SvcFeeModePhone { get; set; }
        public string SvcFeeLabelPhone { get; set; }
        public decimal? MaxAmountPhone { get; set; }
        public decimal? MerchantFeePhone { get; set; }
        public string MerchantFeeLabelPhone { get; set; }
        public string AuthorizeTransactionKeyForPhoneApp { get; set; }
        public string AuthorizeLoginIDForPhoneApp { get; set; }
        public string AuthorizePaymentGatewayIDForPhoneApp { get; set; }
        public int? GatewayCompanyIDForPhoneApp { get; set; }
        public bool? EnableApplePayPhone { get; set; }
        public bool? EnableGooglePayPhone { get; set; }
        public bool? IsAllowOrderWOPay { get; set; }
        public bool? IsPhonePickup { get; set; }
        public bool? IsPhoneDelivery { get; set; }
        public bool? IsPhoneOrderFromTable { get; set; }
        /// <summary>
        /// A Xamarin.Forms Color rather than a string; ItemViewModel.TextColor reads
        /// AppSettings._textColorItem, not this property.
        /// </summary>
        public Color TextColorItem { get; set; }
    }
}
