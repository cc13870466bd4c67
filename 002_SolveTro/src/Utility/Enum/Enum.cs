/*
 * Holds the app's shared enums for connections, messages, orders, payments, stores, sync tables,
 * tips and transactions, plus one constant class. Most members have no explicit value and count
 * from zero in declaration order. Reordering or inserting a member therefore changes the numbers
 * of every member after it.
 */
using System;

namespace SolveTro.Utility.Enum
{
    public enum eConnection
    {
        ERROR,
        NETWORK_ERROR
    }

    public enum eErrorCode
    {
        SYS0097
    }

    public enum eGateWay_Provider
    {
        USAePay = 0
    }

    public enum eMenuMain
    {
        LogOut
    }

    public enum eMessage
    {
        Information = 0,
        Warning,
        Error,
        Success,
        None
    }
    public enum eOrderType
    {
        PickUp = 0,
        Delivery,
        Order_From_My_Table
    }
    /// <summary>
    /// PaymentMethodID of a payment line; a card payment is 2, as the Apple Pay flow sends it.
    /// </summary>
    public enum ePaymentMethod
    {
        CASH = 1,
        CREDIT_CARD = 2,
        CONSUMER_CLIP = 3
    }

    /// <summary>
    /// Counts from zero, so its CREDIT_CARD is 0, while ePaymentMethod.CREDIT_CARD is 2. The two
    /// enums cannot be swapped by numeric value.
    /// </summary>
    public enum ePaymentMethods
    {
        CREDIT_CARD,
        GOOGLE_PAY,
        APPLE_PAY
    }

    public enum eStatusOrderError
    {
        Open = 0,
        Closed
    }
    public enum eStores
    {
        BrarolioSystems,
        SolleFen,
        BrabeVex,
        TaldeTix,
        DravoVo,
        JalnoLin,
        GaldaVik,
        LordaTro_E_Tea,
        StockPot,
        Garbeto,
        TickTock,
        DrataTor,
        PelnoTo,
        DalvaBex,
        GooglePlay
    }

    public static class eStoreModule
    {
        /// <summary>
        /// Bound to ePaymentMethod.CREDIT_CARD, so it equals 2 and changes if that member's value
        /// changes.
        /// </summary>
        public const int STOREONLINE = (int)ePaymentMethod.CREDIT_CARD;
    }

    public enum eSVCMode
    {
        SVCFlat = 1
    }
    public enum eTable
    {
        SittingAreas,
        Departments,
        Items,
        Tables,
        TaxCodes,
        TaxCodeDetails,
        TaxAuthorities,
        ItemDepartmentModifiers,
        ForceModifierTemplates,
        Configurations,
        Employees,
        /// <summary>
        /// None sits in the middle of the list with value 11, so AutoGetMenuAllTablet is 12 and
        /// StoreDeliveryTimeDetail is 20.
        /// </summary>
        None,
        AutoGetMenuAllTablet,
        TimeItems,
        TimeItemDetails,
        TimeCategories,
        TimeCategoryDetails,
        StoreOpenTime,
        StoreOpenTimeDetail,
        StoreDeliveryTime,
        StoreDeliveryTimeDetail
    }

    public enum eTenderType
    {
        CreditCard,
        ApplePay
    }
    public enum eTipSuggestionType
    {
        None = 0,
        /// <summary>
        /// With None at 0, Suggestion1 through Suggestion4 take the values 1 to 4, and
        /// SuggestionOther is 5.
        /// </summary>
        Suggestion1,
        Suggestion2,
        Suggestion3,
        Suggestion4,
        SuggestionOther
    }
    public enum eTranStatus
    {
        ACTIVE, ERROR
    }

    public enum eTranType
    {
        Sale, VoidSale
    }
    public enum UserStatus
    {
        Active = 1
    }

    public enum eTypeOrder
    {
        PICKUP, DELIVERY, ORDER_TABLE
    }
}
