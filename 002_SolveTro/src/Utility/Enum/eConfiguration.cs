/*
 * Names of configuration keys, kept as string constants so that lookups share one spelling. Most
 * values carry a section prefix, either "SystemConfigValue." or "CreditCardConfigValue.", and
 * AlphabetMenuOrder uses "ItemViewModeValue.". The SMTP and SMS keys are bare names. Because every
 * field is static readonly rather than const, none of them can appear in switch case labels or
 * attribute arguments.
 */
namespace SolveTro.Utility.Enum
{
    public class eConfiguration
    {
        /// <summary>
        /// System settings for extra fees, service charge, gratuity and party size, all under the
        /// SystemConfigValue section.
        /// </summary>
        public static readonly string CalculateExtraFeeBeforeDiscount = "SystemConfigValue.CalculateExtraFeeBeforeDiscount";
        public static readonly string ServiceChargeName = "SystemConfigValue.ServiceChargeName";
        public static readonly string GetNumberOfGuests = "SystemConfigValue.GetNumberOfGuests";
        public static readonly string GratuityName = "SystemConfigValue.GratuityName";
        public static readonly string MinimumPartySize = "SystemConfigValue.MinimumPartySize";
        public static readonly string PartyServiceChargeValue = "SystemConfigValue.PartyServiceChargeValue";
        /// <summary>
        /// Credit-card section keys; the tip suggestion keys here and below sit together with the
        /// card fees.
        /// </summary>
        public static readonly string CCSuggestedTips = "CreditCardConfigValue.CCSuggestedTips";


        public static readonly string IsUseSuggestedTipsAmount = "CreditCardConfigValue.IsUseSuggestedTipsAmount";
        public static readonly string SuggestedTipsAmountValue = "CreditCardConfigValue.SuggestedTipsAmountValue";

        public static readonly string CCSuggestedTipsAmount = "CreditCardConfigValue.CCSuggestedTipsAmount";
        public static readonly string TipSuggestionCalculate = "CreditCardConfigValue.TipSuggestionCalculate";

        /// <summary>
        /// Service charge tax code, followed by card fee and cash discount keys, whose label keys
        /// pair with their value keys.
        /// </summary>
        public static readonly string TaxCodeIDForServiceCharge = "SystemConfigValue.TaxCodeIDForServiceCharge";
        public static readonly string SVCFee = "CreditCardConfigValue.SVCFee";
        public static readonly string SVCFeeLabel = "CreditCardConfigValue.SVCFeeLabel";
        public static readonly string MerchantFee = "CreditCardConfigValue.MerchantFee";
        public static readonly string MerchantFeeLabel = "CreditCardConfigValue.MerchantFeeLabel";
        public static readonly string CashDiscount = "CreditCardConfigValue.CashDiscount";
        public static readonly string UsingTipInLine = "CreditCardConfigValue.UsingTipInLine";
        /// <summary>
        /// Order acceptance settings: whether confirmation is required and how long to wait for it.
        /// </summary>
        public static readonly string RequiredConfirmAccept = "SystemConfigValue.RequiredConfirmAccept";
        public static readonly string TimeAwaitAccept = "SystemConfigValue.TimeAwaitAccept";

        /// <summary>
        /// Delivery fee, lead time, region, distance unit and minimum order amount keys.
        /// </summary>
        public static readonly string UseDeliveryFeeAmount = "SystemConfigValue.UseDeliveryFeeAmount";
        public static readonly string DeliveryFeeValue = "SystemConfigValue.DeliveryFeeValue";
        public static readonly string TimeForDeliveryFromCurrentTime = "SystemConfigValue.TimeForDeliveryFromCurrentTime";
        public static readonly string DeliveryRegionType = "SystemConfigValue.DeliveryRegionType";
        public static readonly string DeliveryRegionValue = "SystemConfigValue.DeliveryRegionValue";
        public static readonly string DeliveryDistanceUnit = "SystemConfigValue.DeliveryDistanceUnit";
        public static readonly string DeliveryMinimumOrderAmount = "SystemConfigValue.DeliveryMinimumOrderAmount";

        /// <summary>
        /// Pick-up instruction text, its label and the pick-up lead time.
        /// </summary>
        public static readonly string PickUpInstructions = "SystemConfigValue.PickUpInstructions";
        public static readonly string PickUpInstructionsLabel = "SystemConfigValue.PickUpInstructionsLabel";
        public static readonly string TimeForPickUpFromCurrentTime = "SystemConfigValue.TimeForPickUpFromCurrentTime";


        /// <summary>
        /// Phone-app payment and tip display keys, plus the automatic gratuity name and percent.
        /// </summary>
        public static readonly string PaymentOnPickupForPhoneApp = "SystemConfigValue.PaymentOnPickupForPhoneApp";
        public static readonly string ShowSuggestTipPhoneApp = "SystemConfigValue.ShowSuggestTipPhoneApp";
        public static readonly string CCSuggestedTipsPhoneApp = "CreditCardConfigValue.CCSuggestedTipsPhoneApp";
        public static readonly string AutoGratuityName = "SystemConfigValue.AutoGratuityName";
        public static readonly string AutoGratuityPercent = "SystemConfigValue.AutoGratuityPercent";

        /// <summary>
        /// Decimal quantity entry and alphabetical menu order; the latter is the only key in the
        /// ItemViewModeValue section.
        /// </summary>
        public static readonly string AllowEnterDecimalQty = "SystemConfigValue.AllowEnterDecimalQty";
        public static readonly string AlphabetMenuOrder = "ItemViewModeValue.AlphabetMenuOrder";

        /// <summary>
        /// SMTP mail settings stored under bare names with no section prefix, each value equal to
        /// its field name.
        /// </summary>
        public static readonly string Host_SMTP_PhoneApp = "Host_SMTP_PhoneApp";
        public static readonly string Port_SMTP_PhoneApp = "Port_SMTP_PhoneApp";
        public static readonly string Password_SMTP_PhoneApp = "Password_SMTP_PhoneApp";
        public static readonly string SSLEnable_SMTP_PhoneApp = "SSLEnable_SMTP_PhoneApp";
        public static readonly string Username_SMTP_PhoneApp = "Username_SMTP_PhoneApp";
        public static readonly string SenderEmail_SMTP_PhoneApp = "SenderEmail_SMTP_PhoneApp";
        public static readonly string SenderFriendlyName_SMTP_PhoneApp = "SenderFriendlyName_SMTP_PhoneApp";
        public static readonly string ReplyEmail_SMTP_PhoneApp = "ReplyEmail_SMTP_PhoneApp";

        /// <summary>
        /// SMS endpoint and phone number keys; constMain separately defines same-named default
        /// constants, SMS_API_PATH_DEFAULT and SMS_API_Phone_Number_Default.
        /// </summary>
        public static readonly string SMS_API_PATH = "SMS_API_PATH";
        public static readonly string SMS_API_Phone_Number = "SMS_API_Phone_Number";


        /// <summary>
        /// The field name and the key differ: the value is "SpecialInstrLabel", so search for the
        /// value, not the field name.
        /// </summary>
        public static readonly string Special_Instruction_Label = "SystemConfigValue.SpecialInstrLabel";

    }
}
