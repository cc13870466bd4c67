/*
 * Defines three string constants taken with nameof from ePaymentMethods, so each equals its enum
 * member's name exactly.
 */
using SolveTro.Utility.Enum;

namespace SolveTro.Model.Class.Payment.PaymentMethods
{
    public static class PaymentMethod
    {
        public const string CREDIT_CARD = nameof(ePaymentMethods.CREDIT_CARD);
        public const string GOOGLE_PAY = nameof(ePaymentMethods.GOOGLE_PAY);
        public const string APPLE_PAY = nameof(ePaymentMethods.APPLE_PAY);
    }
}
