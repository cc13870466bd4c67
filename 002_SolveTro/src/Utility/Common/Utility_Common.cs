/*
 * Answers scheduling and ordering questions for a store's self-order flow from cached tables in
 * QOrderDBStatic: whether an item or category is shown now, whether a delivery or opening time
 * falls within store hours, which ordered items are unavailable, and how short stock is reported.
 * Most time checks pair a day test, which matches a schedule row to a day of week, with an
 * hour-and-minute test, which builds a from/to window on one date and checks that a time of day
 * falls inside it, inclusive at both ends. The item and category checks, and several windows, read
 * the static DateTimeServer, so InitDateTimeFromServer should run first, as
 * CheckSendOrderWithMenuCheduler does. The private static fields are scratch values that every
 * check overwrites. Most methods catch exceptions, log them through BraroLioQOderLogger and return
 * false, null or an empty string.
 */
using SolveTro.Model;
using SolveTro.Model.Class;
using SolveTro.Model.Class.Payment;
using SolveTro.Model.CustomObject;
using SolveTro.Model.RootObject;
using SolveTro.ObjectStatic;
using SolveTro.Services.Data;
using SolveTro.Utility.Const;
using SolveTro.Utility.Enum;
using SolveTro.Utility.Logs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolveTro.Utility.Common
{
    /// <summary>
    /// Static helpers only; the shared state is the static fields below, plus the QOrderDBStatic
    /// lists and AppSettings values that the methods read.
    /// </summary>
    class Utility_Common
    {
        /// <summary>
        /// Reference "now" for the visibility checks and for several time windows. Until
        /// InitDateTimeFromServer runs, it holds the local clock time from when the class was first
        /// used.
        /// </summary>
        public static DateTime DateTimeServer = DateTime.Now;
        /// <summary>
        /// Scratch window bounds and current time, shared by every hour-and-minute check; each call
        /// overwrites them, so they only hold the values from the latest comparison.
        /// </summary>
        private static DateTime timeItemFrom;
        private static DateTime timeItemTo;
        private static DateTime timeCur;
        /// <summary>
        /// Day and time captured by the public checks before they call Any; the lambdas read these
        /// fields when each row is tested.
        /// </summary>
        private static DayOfWeek dayOfWeek;
        private static int hour;
        private static int minute;
        /// <summary>
        /// Refreshes DateTimeServer from the server's time string. If the service call throws, the
        /// exception is logged and DateTimeServer keeps its previous value.
        /// </summary>
        public static void InitDateTimeFromServer()
        {
            try
            {
                DateTime dateTimeServer = DateTime.Now;
                
                // When parsing fails, TryParse sets the out value to DateTime.MinValue, so the
                // local initial value never survives past this line.
                DateTime.TryParse(Utility_CommonService.GetDateTimeServer(), out dateTimeServer);

                // An unparsable server string therefore falls back to the local clock, so
                // DateTimeServer never ends up as MinValue here.
                DateTimeServer = dateTimeServer == DateTime.MinValue ? DateTime.Now : dateTimeServer;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("InitDateTimeFromServer On Utility_Common", ex);
            }
        }
        /// <summary>
        /// Returns true when the item has no schedule rows, or when none of its rows is enabled,
        /// flagged for today's day and covers the current time; it returns false when any row
        /// matches now or when an exception occurs. For example, with a row for the item that has
        /// M2 true, Enable 1 and 11:00 to 14:00, a Monday at 12:30 on DateTimeServer gives false,
        /// and 15:00 gives true.
        /// </summary>
        public static bool CheckItemVisibleWithDayHour(ItemViewModel item)
        {
            try
            {
                // Items without any time rows skip the schedule entirely and count as visible.
                if (QOrderDBStatic.ListTimeItemsAndDetail == null || QOrderDBStatic.ListTimeItemsAndDetail.Any(p => p.ItemID == item.ItemID) == false)
                    return true;
                // DateTimeServer is public and can be reset elsewhere, so MinValue is replaced
                // with the local time before its parts are read.
                if (DateTimeServer == DateTime.MinValue)
                    DateTimeServer = DateTime.Now;
                dayOfWeek = DateTimeServer.DayOfWeek;
                hour = DateTimeServer.Hour;
                minute = DateTimeServer.Minute;
                // Only rows for this ItemID take part; the result is the negation of "some row
                // matches now".
                var result = !QOrderDBStatic.ListTimeItemsAndDetail.Any(p => p.ItemID == item.ItemID && CheckDayOfWeek_ItemVisible(p, dayOfWeek) && CheckHour_Minutes_ItemVisible(p, hour, minute));
                return result;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("CheckItemVisibleWithDayHour On Utility_Common", ex);
                return false;
            }
        }
        /// <summary>
        /// Picks the nullable day flag for the given weekday (M2 for Monday through S8 for Sunday);
        /// a null flag counts as false. The row must also have Enable equal to 1.
        /// </summary>
        private static bool CheckDayOfWeek_ItemVisible(TimeItemsAndDetail timeItem, DayOfWeek dayOfWeek)
        {
            try
            {
                bool isCheck = false;
                switch (dayOfWeek)
                {
                    case DayOfWeek.Monday:
                        isCheck = timeItem.M2.GetValueOrDefault();
                        break;
                    case DayOfWeek.Tuesday:
                        isCheck = timeItem.T3.GetValueOrDefault();
                        break;
                    case DayOfWeek.Wednesday:
                        isCheck = timeItem.W4.GetValueOrDefault();
                        break;
                    case DayOfWeek.Thursday:
                        isCheck = timeItem.T5.GetValueOrDefault();
                        break;
                    case DayOfWeek.Friday:
                        isCheck = timeItem.F6.GetValueOrDefault();
                        break;
                    case DayOfWeek.Saturday:
                        isCheck = timeItem.S7.GetValueOrDefault();
                        break;
                    case DayOfWeek.Sunday:
                        isCheck = timeItem.S8.GetValueOrDefault();
                        break;
                }
                // A flagged day on a row whose Enable is not 1 does not match.
                return isCheck && timeItem.Enable == 1;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("CheckDayOfWeek_ItemVisible On Utility_Common", ex);
                return false;
            }
        }
        /// <summary>
        /// Both bounds and the current time are built on DateTimeServer's date, so only times of
        /// day are compared. Null hours or minutes become 0, so a row with all four null gives the
        /// window 00:00 to 00:00 and matches only midnight.
        /// </summary>
        private static bool CheckHour_Minutes_ItemVisible(TimeItemsAndDetail timeItem, int Hour, int Minute)
        {
            try
            {
                // For example, FromHour 9 and FromMinute 30 give today's date at 09:30; the float
                // cast widens to the double that AddHours takes.
                timeItemFrom = DateTimeServer.Date.AddHours((float)timeItem.FromHour.GetValueOrDefault()).AddMinutes((float)timeItem.FromMinute.GetValueOrDefault());
                timeItemTo = DateTimeServer.Date.AddHours((float)timeItem.ToHour.GetValueOrDefault()).AddMinutes((float)timeItem.ToMinute.GetValueOrDefault());
                timeCur = DateTimeServer.Date.AddHours(Hour).AddMinutes(Minute);
                // Inclusive at both ends: with 09:30 to 17:00, both 09:30 and 17:00 match. A
                // window whose end is earlier than its start matches no time.
                return timeItemFrom <= timeCur && timeItemTo >= timeCur;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("CheckHour_Minutes_ItemVisible On Utility_Common", ex);
                return false;
            }
        }
        /// <summary>
        /// Same rule as CheckItemVisibleWithDayHour, applied to category rows keyed by DepartmentID
        /// against the category's id: true when no row for the category matches today and the
        /// current time, false when one does or on an exception.
        /// </summary>
        public static bool CheckCategoryVisibleWithDayHour(CategoryViewModel item)
        {
            try
            {
                // Categories with no time rows are always shown.
                if (QOrderDBStatic.ListTimeCategoryAndDetail == null || QOrderDBStatic.ListTimeCategoryAndDetail.Any(p => p.DepartmentID == item.id) == false)
                    return true;
                if (DateTimeServer == DateTime.MinValue)
                    DateTimeServer = DateTime.Now;
                dayOfWeek = DateTimeServer.DayOfWeek;
                hour = DateTimeServer.Hour;
                minute = DateTimeServer.Minute;
                // The result is the negation of "some enabled row for this category covers now".
                var result = !QOrderDBStatic.ListTimeCategoryAndDetail.Any(p => p.DepartmentID == item.id && CheckDayOfWeek_CategoryVisible(p, dayOfWeek) && CheckHour_Minutes_CategoryVisible(p, hour, minute));
                return result;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("CheckCategoryVisibleWithDayHour On Utility_Common", ex);
                return false;
            }
        }

        /// <summary>
        /// Maps the weekday to its nullable flag on the category row (M2 through S8, null as false)
        /// and also requires Enable equal to 1.
        /// </summary>
        private static bool CheckDayOfWeek_CategoryVisible(TimeCategoryAndDetail timeItem, DayOfWeek dayOfWeek)
        {
            try
            {
                bool isCheck = false;
                switch (dayOfWeek)
                {
                    case DayOfWeek.Monday:
                        isCheck = timeItem.M2.GetValueOrDefault();
                        break;
                    case DayOfWeek.Tuesday:
                        isCheck = timeItem.T3.GetValueOrDefault();
                        break;
                    case DayOfWeek.Wednesday:
                        isCheck = timeItem.W4.GetValueOrDefault();
                        break;
                    case DayOfWeek.Thursday:
                        isCheck = timeItem.T5.GetValueOrDefault();
                        break;
                    case DayOfWeek.Friday:
                        isCheck = timeItem.F6.GetValueOrDefault();
                        break;
                    case DayOfWeek.Saturday:
                        isCheck = timeItem.S7.GetValueOrDefault();
                        break;
                    case DayOfWeek.Sunday:
                        isCheck = timeItem.S8.GetValueOrDefault();
                        break;
                }
                return isCheck && timeItem.Enable == 1;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("CheckDayOfWeek_CategoryVisible On Utility_Common", ex);
                return false;
            }
        }
        /// <summary>
        /// Builds the from/to window and the current hour and minute on DateTimeServer's date and
        /// tests inclusion at both ends; null parts count as 0.
        /// </summary>
        private static bool CheckHour_Minutes_CategoryVisible(TimeCategoryAndDetail timeItem, int Hour, int Minute)
        {
            try
            {
                timeItemFrom = DateTimeServer.Date.AddHours((float)timeItem.FromHour.GetValueOrDefault()).AddMinutes((float)timeItem.FromMinute.GetValueOrDefault());
                timeItemTo = DateTimeServer.Date.AddHours((float)timeItem.ToHour.GetValueOrDefault()).AddMinutes((float)timeItem.ToMinute.GetValueOrDefault());
                timeCur = DateTimeServer.Date.AddHours(Hour).AddMinutes(Minute);
                return timeItemFrom <= timeCur && timeItemTo >= timeCur;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("CheckHour_Minutes_CategoryVisible On Utility_Common", ex);
                return false;
            }
        }

        /// <summary>
        /// True when some delivery row is for the given weekday, is not closed, and its window
        /// covers the given time of day; true as well when no delivery table is loaded. False when
        /// no row matches or on an exception.
        /// </summary>
        public static bool CheckDeliveryTimeWithDayHour(DateTime DeliveryTime)
        {
            try
            {
                if (QOrderDBStatic.ListStoreTimeDeliveryAndDetail == null)
                    return true;
                // A MinValue argument means "now", using the local clock rather than
                // DateTimeServer.
                if (DeliveryTime == DateTime.MinValue)
                    DeliveryTime = DateTime.Now;
                dayOfWeek = DeliveryTime.DayOfWeek;
                hour = DeliveryTime.Hour;
                minute = DeliveryTime.Minute;
                // Rows are not filtered by store or type here; any single matching row is enough.
                var result = QOrderDBStatic.ListStoreTimeDeliveryAndDetail.Any(p => CheckDayOfWeek_DeliveryTime(p, dayOfWeek) && CheckHour_Minutes_DeliveryTime(p, hour, minute));
                return result;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("CheckDeliveryTimeWithDayHour On Utility_Common", ex);
                return false;
            }
        }

        /// <summary>
        /// DateTypeID numbers days with Sunday as 0 and Monday to Saturday as 1 to 6, the same
        /// numbering as the DayOfWeek enum. For example, Friday matches only rows with DateTypeID
        /// 5.
        /// </summary>
        private static bool CheckDayOfWeek_DeliveryTime(StoreTimeDeliveryAndDetail delivery, DayOfWeek dayOfWeek)
        {
            bool isCheck = false;
            switch (dayOfWeek)
            {
                case DayOfWeek.Monday:
                    isCheck = delivery.DateTypeID == 1;
                    break;
                case DayOfWeek.Tuesday:
                    isCheck = delivery.DateTypeID == 2;
                    break;
                case DayOfWeek.Wednesday:
                    isCheck = delivery.DateTypeID == 3;
                    break;
                case DayOfWeek.Thursday:
                    isCheck = delivery.DateTypeID == 4;
                    break;
                case DayOfWeek.Friday:
                    isCheck = delivery.DateTypeID == 5;
                    break;
                case DayOfWeek.Saturday:
                    isCheck = delivery.DateTypeID == 6;
                    break;
                case DayOfWeek.Sunday:
                    isCheck = delivery.DateTypeID == 0;
                    break;
            }
            // A row for the right day still fails when IsClose is true, and also when IsClose is
            // null, since only false passes.
            if (isCheck)
            {
                return delivery.IsClose == false;
            }
            return false;
        }

        /// <summary>
        /// Only DeliveryTime's hour and minute reach this method; the window is laid on
        /// DateTimeServer's date, so the test is by time of day and ignores which date was asked
        /// for.
        /// </summary>
        private static bool CheckHour_Minutes_DeliveryTime(StoreTimeDeliveryAndDetail delivery, int Hour, int Minute)
        {
            try
            {
                // Null bounds become 0, so a row with no hours set spans only 00:00.
                timeItemFrom = DateTimeServer.Date.AddHours((float)delivery.FromHour.GetValueOrDefault()).AddMinutes((float)delivery.FromMinute.GetValueOrDefault());
                timeItemTo = DateTimeServer.Date.AddHours((float)delivery.ToHour.GetValueOrDefault()).AddMinutes((float)delivery.ToMinute.GetValueOrDefault());
                timeCur = DateTimeServer.Date.AddHours(Hour).AddMinutes(Minute);
                return timeItemFrom <= timeCur && timeItemTo >= timeCur;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("CheckHour_Minutes_CategoryVisible On Utility_Common", ex);
                return false;
            }
        }
        /// <summary>
        /// True when some opening row is for the requested weekday, is not closed, and passes
        /// CheckHour_Minutes_OpenTime for the order type; true as well when no opening table is
        /// loaded. An exception gives false.
        /// </summary>
        public static bool CheckOpenTimeWithDayHour(DateTime OpenTime, eOrderType orderType)
        {
            try
            {
                if (QOrderDBStatic.ListStoreTimeOpenAndDetail == null)
                    return true;
                // A MinValue argument means the local current time.
                if (OpenTime == DateTime.MinValue)
                    OpenTime = DateTime.Now;
                dayOfWeek = OpenTime.DayOfWeek;
                hour = OpenTime.Hour;
                minute = OpenTime.Minute;
                // OpenTime goes to the hour check whole, since its date decides the future-day
                // case there.
                var result = QOrderDBStatic.ListStoreTimeOpenAndDetail.Any(p => CheckDayOfWeek_OpenTime(p, dayOfWeek) && CheckHour_Minutes_OpenTime(p, hour, minute, orderType, OpenTime));
                return result;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("CheckDeliveryTimeWithDayHour On Utility_Common", ex);
                return false;
            }
        }
        private static bool CheckDayOfWeek_OpenTime(StoreTimeOpenAndDetail timeDetail, DayOfWeek dayOfWeek)
        {
            bool isCheck = false;
            switch (dayOfWeek)
            {
                case DayOfWeek.Monday:
                    isCheck = timeDetail.DateTypeID == 1;
                    break;
                case DayOfWeek.Tuesday:
                    isCheck = timeDetail.DateTypeID == 2;
                    break;
                case DayOfWeek.Wednesday:
                    isCheck = timeDetail.DateTypeID == 3;
                    break;
                case DayOfWeek.Thursday:
                    isCheck = timeDetail.DateTypeID == 4;
                    break;
                case DayOfWeek.Friday:
                    isCheck = timeDetail.DateTypeID == 5;
                    break;
                case DayOfWeek.Saturday:
                    isCheck = timeDetail.DateTypeID == 6;
                    break;
                case DayOfWeek.Sunday:
                    isCheck = timeDetail.DateTypeID == 0;
                    break;
            }
            if (isCheck)
            {
                return timeDetail.IsClose == false;
            }
            return false;
        }

        /// <summary>
        /// Decides whether an order for OpenTime is accepted against one opening row. The window is
        /// laid on DateTimeServer's date, and timeCur is OpenTime's hour and minute on that date.
        /// Most branches need both the requested time and the server's current time inside the
        /// window. With the window 10:00 to 22:00, a request for 12:00 made at server time 09:50
        /// fails, and the same request made at 10:05 passes.
        /// </summary>
        private static bool CheckHour_Minutes_OpenTime(StoreTimeOpenAndDetail timeDetail, int Hour, int Minute, eOrderType orderType, DateTime OpenTime)
        {
            try
            {
                timeItemFrom = DateTimeServer.Date.AddHours((float)timeDetail.FromHour.GetValueOrDefault()).AddMinutes((float)timeDetail.FromMinute.GetValueOrDefault());
                timeItemTo = DateTimeServer.Date.AddHours((float)timeDetail.ToHour.GetValueOrDefault()).AddMinutes((float)timeDetail.ToMinute.GetValueOrDefault());
                // Seconds are dropped from the requested time, so 10:00:45 is tested as 10:00.
                timeCur = DateTimeServer.Date.AddHours(Hour).AddMinutes(Minute);
                bool result = false;
                
                // Table orders always need both the requested time and the server's current time,
                // including its seconds, inside the window.
                if(orderType == eOrderType.Order_From_My_Table)
                {
                    result = (timeItemFrom <= timeCur && timeItemTo >= timeCur) && (timeItemFrom <= DateTimeServer && timeItemTo >= DateTimeServer);
                }
                else if (AppSettings.TimeAwaitAccept > 0)
                {
                    // When TimeAwaitAccept is above 0, pickup and every other order type use the
                    // same two-part test as table orders.
                    if (orderType == eOrderType.PickUp)
                    {  
                        result = (timeItemFrom <= timeCur && timeItemTo >= timeCur) && (timeItemFrom <= DateTimeServer && timeItemTo >= DateTimeServer);
                    }
                    else
                    {
                        result = (timeItemFrom <= timeCur && timeItemTo >= timeCur) && (timeItemFrom <= DateTimeServer && timeItemTo >= DateTimeServer);
                    }
                }
                else
                {
                    // With TimeAwaitAccept at 0 or below, an OpenTime on a later date than the
                    // server date passes on the day check alone. Pickup then only needs the window
                    // to end at or after server time plus TimeForPickUpFromCurrentTime minutes,
                    // with the seconds dropped: server 14:37:25 plus 15 gives 14:52:00, which
                    // passes a window ending at 15:00. Other types keep the two-part test.
                    if (OpenTime.Date > DateTimeServer.Date)
                    {
                        result = true;
                    }
                    else if (orderType == eOrderType.PickUp)
                        result = timeItemTo >= DateTimeServer.AddMinutes(AppSettings.TimeForPickUpFromCurrentTime).AddSeconds((DateTimeServer.Second * -1));
                    else
                        result = (timeItemFrom <= timeCur && timeItemTo >= timeCur) && (timeItemFrom <= DateTimeServer && timeItemTo >= DateTimeServer);
                }

                // Only the branch chosen above sets the result; it starts as false.
                return result;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("CheckHour_Minutes_CategoryVisible On Utility_Common", ex);
                return false;
            }
        }
        /// <summary>
        /// Returns the opening rows whose DateTypeID equals the weekday's enum value (Sunday 0 to
        /// Saturday 6), closed rows included. Returns null when the table isn't loaded or on an
        /// exception, and an empty list when no row fits.
        /// </summary>
        public static List<StoreTimeOpenAndDetail> GetList_OpenTime_ByDayOfWeek(DayOfWeek dayOfWeek)
        {
            try
            {
                // The null-conditional cuts off the whole chain, so a missing table gives null
                // rather than an empty list.
                var result = QOrderDBStatic.ListStoreTimeOpenAndDetail?.Where(o => o.DateTypeID == (int)dayOfWeek).ToList();
                return result;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("GetList_OpenTime_ByDayOfWeek On Utility_Common", ex);
                return null;
            }
        }

        /// <summary>
        /// Same as GetList_OpenTime_ByDayOfWeek, over the delivery rows: null when the table isn't
        /// loaded or on an exception, and closed rows are kept.
        /// </summary>
        public static List<StoreTimeDeliveryAndDetail> GetList_DeliveryTime_ByDayOfWeek(DayOfWeek dayOfWeek)
        {
            try
            {
                var result = QOrderDBStatic.ListStoreTimeDeliveryAndDetail?.Where(o => o.DateTypeID == (int)dayOfWeek).ToList();
                return result;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("GetList_DeliveryTime_ByDayOfWeek On Utility_Common", ex);
                return null;
            }
        }
        /// <summary>
        /// Builds one line per ordered item that can't be ordered now, ending with a request to
        /// remove them, or an empty string when everything is available. A line is listed when it
        /// is a new group item (not already on a receipt, IsItemGroup set, DeptDeptID above 0) and
        /// no category that is offered for this order type, has items and is visible now contains
        /// that ItemID as a currently visible item. An exception is logged and gives an empty
        /// string.
        /// </summary>
        public static string CheckSendOrderWithMenuCheduler(List<ItemViewModel> ListOrderDetail, eOrderType _eOrderType)
        {
            try
            {
                // Refreshes DateTimeServer first, because every category and item visibility check
                // below reads it.
                InitDateTimeFromServer();
                // Pickup accepts categories flagged for phone or phone pickup, delivery accepts
                // phone or phone delivery, and any other order type accepts POS or full-service
                // categories.
                List<CategoryViewModel> data = QOrderDBStatic.ListAllCategoryViewModelForSelfOrder?.Where(o => ((_eOrderType == eOrderType.PickUp) ? o.IsShowOnPhone.GetValueOrDefault() || o.IsShowOnPhonePickup.GetValueOrDefault() : (_eOrderType == eOrderType.Delivery) ? o.IsShowOnPhone.GetValueOrDefault() || o.IsShowOnPhoneDelivery.GetValueOrDefault() : o.IsShowOnPOS.GetValueOrDefault() || o.IsShowOnFullService.GetValueOrDefault()) && o.CountItem > 0 && CheckCategoryVisibleWithDayHour(o)).ToList();
                string text = string.Empty;
                foreach (ItemViewModel item in ListOrderDetail)
                {
                    // The item must be found through a category; an ItemID that appears only in
                    // hidden or empty categories is reported as unavailable. For example, with two
                    // qualifying lines, the text gets two sentences, each ending in a newline.
                    if (!item.IsExistsReceipt && item.DeptDeptID > 0 && item.IsItemGroup && !data.Any((CategoryViewModel o) => ((_eOrderType == eOrderType.PickUp) ? o.IsShowOnPhone.GetValueOrDefault() || o.IsShowOnPhonePickup.GetValueOrDefault() : (_eOrderType == eOrderType.Delivery) ? o.IsShowOnPhone.GetValueOrDefault() || o.IsShowOnPhoneDelivery.GetValueOrDefault() : o.IsShowOnPOS.GetValueOrDefault() || o.IsShowOnFullService.GetValueOrDefault()) && o.CountItem > 0 && o.ListItems.Any((ItemViewModel p) => p.ItemID == item.ItemID && CheckItemVisibleWithDayHour(p))))
                    {
                        text = text + item.ItemName + " is not available at this time. \n";
                    }
                }
                // The closing instruction is added only when at least one item was listed, so an
                // empty result still means "all available".
                if (!string.IsNullOrEmpty(text))
                {
                    text += "Please remove unavailable items from the order.";
                }
                return text;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("CheckSendOrderWithMenuCheduler On Utility_Common", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns true, meaning the menu should be fetched again, when the cached version list is
        /// missing or empty, when its count differs from the incoming list, or when an incoming
        /// entry shares a TableName with a cached entry but has another Version. With cached {A:1,
        /// B:2}, incoming {A:1, B:3} gives true and {A:1, B:2} gives false.
        /// </summary>
        public static bool CheckIsAutoGetMenu(List<AutoSendMesssage> autoSends)
        {
            // An incoming TableName that is absent from the cache does not trigger on its own if
            // the counts match. There is no try block, so a null autoSends throws unless the cache
            // is null or empty, which short-circuits first.
            if (QOrderDBStatic.ListAutoSendMesssage == null || QOrderDBStatic.ListAutoSendMesssage.Count == 0 || QOrderDBStatic.ListAutoSendMesssage.Count != autoSends.Count || autoSends.Any(o => QOrderDBStatic.ListAutoSendMesssage.Any(p => p.TableName == o.TableName && p.Version != o.Version)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Display label for the three order types; any other value gives an empty string.
        /// </summary>
        public static string GetOrderType(eOrderType orderType)
        {
            string _StrOrderType = string.Empty;
            switch (orderType)
            {
                case eOrderType.PickUp:
                    _StrOrderType = "Pick-Up";
                    break;
                case eOrderType.Delivery:
                    _StrOrderType = "Delivery";
                    break;
                case eOrderType.Order_From_My_Table:
                    _StrOrderType = "Order From My Table";
                    break;
            }
            return _StrOrderType;
        }

        /// <summary>
        /// True as soon as one new group line (no SaleReceiptDetailID, IsItemGroup set, not on a
        /// receipt) refers to a known item whose inventory is tracked; false when no line qualifies
        /// or on an exception.
        /// </summary>
        public static bool CheckItemsToCheckInventory(List<ItemViewModel> saleReceiptDetails)
        {
            try
            {
                foreach (var ob in saleReceiptDetails)
                {
                    if (string.IsNullOrEmpty(ob.SaleReceiptDetailID) && ob.IsItemGroup && !ob.IsExistsReceipt)
                    {
                        // The ItemID match ignores case; when ListAllItem is null, or the item
                        // isn't found, the line is skipped.
                        var temp = QOrderDBStatic.ListAllItem?.Find(p => p.ItemID?.ToUpper() == ob.ItemID?.ToUpper());
                        if (temp != null)
                        {
                            // A null InventoryUpdatable counts as tracked; only an explicit false
                            // skips the item.
                            if (temp.InventoryUpdatable != null)
                            {
                                if (temp.InventoryUpdatable == false)
                                    continue;
                            }
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("CheckInventoryItems On Utility_Common", ex);
                return false;
            }
        }
        /// <summary>
        /// Turns the server's inventory JSON into a message for the customer. An empty string means
        /// nothing to report, or that the response carried ERROR or ERROR_TABLE entries, or that no
        /// text had been built when an exception occurred.
        /// </summary>
        public static string CheckInventoryItems(List<SaleReceiptDetails> saleReceiptDetails, string content,out eMessage _eMessage)
        {
            string result = string.Empty;
            // The out parameter must be set on every path, so it gets Error before any work that
            // could throw.
            _eMessage = eMessage.Error;
            try
            {
                // A null or unparsable body makes the later checks fail or the call throw; either
                // way the result stays empty.
                var temp = JsonConvert.DeserializeObject<RootResultInventory>(content);
                if (temp != null)
                {
                    // Any ERROR or ERROR_TABLE entry skips all reporting and gives an empty
                    // string.
                    if (temp.ERROR == null || temp.ERROR.Count <= 0)
                    {
                        if (temp.ERROR_TABLE == null || temp.ERROR_TABLE.Count <= 0)
                        {
                            if (temp.Inventory != null && temp.Inventory.Count > 0)
                            {
                                decimal quantity=0;
                                
                                // Holds the inventory entries already reported, so an item ordered
                                // on several lines gets only one message.
                                var listItemRemoveds = new List<Inventory_Model>();
                                foreach (var ob in saleReceiptDetails)
                                {
                                    // Only new group lines are checked; later lines with an ItemID
                                    // already reported are skipped.
                                    if (string.IsNullOrEmpty(ob.SaleReceiptDetailID) && ob.IsItemGroup && !listItemRemoveds.Any(o=>o.ItemID == ob.ItemID))
                                    {
                                        var temp2 = temp.Inventory.Find(o => o.ItemID == ob.ItemID);
                                        if (temp2 != null)
                                        {
                                            if (!string.IsNullOrEmpty(result))
                                            {
                                                result += "\n";
                                            }

                                            if (temp2.Quantity.GetValueOrDefault() > 0)
                                            {
                                                // The requested amount is the sum over all new lines
                                                // with the same ItemID, ignoring case. For example,
                                                // lines of 2 and 3 against an inventory quantity of
                                                // 4 give "…: 4 available (requested 5)." with
                                                // numbers formatted by the quantity format.
                                                quantity = saleReceiptDetails.Where(p => string.IsNullOrEmpty(p.SaleReceiptDetailID) && p.ItemID?.ToUpper() == ob.ItemID?.ToUpper()).Sum(o => o.Quantity.GetValueOrDefault());
                                                result += ob.Description + ": " + temp2.Quantity.GetValueOrDefault().ToString(constFormat.GetFormatQuantity()) + " available (requested " + quantity.ToString(constFormat.GetFormatQuantity()) + ").";
                                            }
                                            else
                                            {
                                                result += ob.Description + ": Temporarily unavailable.";
                                            }

                                            // Every new line whose ItemID appears in the returned
                                            // Inventory list is reported, and messages are
                                            // separated by "\n".
                                            listItemRemoveds.Add(temp2);
                                        }
                                    }
                                }
                                return result;
                            }

                            // With an empty Inventory list, a first Success entry whose IsSuccess
                            // is not true gives the connection message; otherwise the result is
                            // empty.
                            if (temp.Success != null && temp.Success.Count > 0)
                            {
                                if (temp.Success[0].IsSuccess != true)
                                    result = constConnection.CheckInternet;
                            }
                        }
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                // A failure partway through the loop returns the messages built so far.
                BraroLioQOderLogger.Error("CheckInventoryItems On Utility_Common", ex);
                return result;
            }
        }

        /// <summary>
        /// Counts the enabled phone order types (pickup, delivery, order from table), from 0 to 3;
        /// null flags don't count.
        /// </summary>
        public static int GetCountTypeOrder()
        {
            try
            {
                int result = 0;
                if (AppSettings.StoreCurrent.IsPhonePickup == true)
                    result += 1;
                if (AppSettings.StoreCurrent.IsPhoneDelivery == true)
                    result += 1;
                if (AppSettings.StoreCurrent.IsPhoneOrderFromTable == true)
                    result += 1;
                return result;
            }
            catch (Exception)
            {
                // Any exception, such as a missing current store, counts as no enabled types.
                return 0;
            }
        }
        /// <summary>
        /// True when some opening row is for the given weekday and not closed, or when no opening
        /// table is loaded; no time is checked here.
        /// </summary>
        public static bool CheckOpenCloseWithDay(DayOfWeek dayOfWeek)
        {
            try
            {
                if (QOrderDBStatic.ListStoreTimeOpenAndDetail == null)
                    return true;
                return QOrderDBStatic.ListStoreTimeOpenAndDetail.Any(p => CheckDayOfWeek_OpenTime(p, dayOfWeek));
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("CheckOpenCloseWithDay On Utility_Common", ex);
                return false;
            }
        }
        /// <summary>
        /// True when some row in data has a window that covers OpenTime's hour and minute on
        /// OpenTime's own date; a null data list counts as open. Rows are not filtered by day or
        /// IsClose here, so only the rows passed in are considered.
        /// </summary>
        public static bool CheckOpenCloseWithHour(List<StoreTimeOpenAndDetail> data, DateTime OpenTime, bool IsPickUp)
        {
            try
            {
                if (data == null)
                    return true;
                // A MinValue argument means the local current time.
                if (OpenTime == DateTime.MinValue)
                    OpenTime = DateTime.Now;
                dayOfWeek = OpenTime.DayOfWeek;
                hour = OpenTime.Hour;
                minute = OpenTime.Minute;
                var result = data.Any(p => CheckHour_Minutes_OpenCloseTime(p, OpenTime, hour, minute,IsPickUp));
                return result;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("CheckDeliveryTimeWithDayHour On Utility_Common", ex);
                return false;
            }
        }
        /// <summary>
        /// Unlike the other open-time check, the window is laid on OpenTime's date, not
        /// DateTimeServer's; the test is inclusive at both ends and seconds are ignored.
        /// </summary>
        private static bool CheckHour_Minutes_OpenCloseTime(StoreTimeOpenAndDetail timeDetail, DateTime OpenTime, int Hour, int Minute,bool IsPickUp)
        {
            try
            {
                var result = false;
                if (IsPickUp)
                {
                    timeItemFrom = OpenTime.Date.AddHours((float)timeDetail.FromHour.GetValueOrDefault()).AddMinutes((float)timeDetail.FromMinute.GetValueOrDefault());
                    timeItemTo = OpenTime.Date.AddHours((float)timeDetail.ToHour.GetValueOrDefault()).AddMinutes((float)timeDetail.ToMinute.GetValueOrDefault());
                }
                else
                {
                    timeItemFrom = OpenTime.Date.AddHours((float)timeDetail.FromHour.GetValueOrDefault()).AddMinutes((float)timeDetail.FromMinute.GetValueOrDefault());
                    timeItemTo = OpenTime.Date.AddHours((float)timeDetail.ToHour.GetValueOrDefault()).AddMinutes((float)timeDetail.ToMinute.GetValueOrDefault());
                }
                // For example, a row from 11:00 to 21:30 and OpenTime 21:30:50 give timeCur 21:30,
                // which still matches.
                timeCur = OpenTime.Date.AddHours(Hour).AddMinutes(Minute);
                if (IsPickUp)
                {
                    result = timeItemFrom <= timeCur && timeItemTo >= timeCur;
                }
                else
                {
                    result = timeItemFrom <= timeCur && timeItemTo >= timeCur ;
                }
                return result;                
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("CheckHour_Minutes_CategoryVisible On Utility_Common", ex);
                return false;
            }
        }

        /// <summary>
        /// Same day mapping as CheckDayOfWeek_OpenTime (Sunday 0, Monday to Saturday 1 to 6) for
        /// delivery rows; a null or true IsClose fails.
        /// </summary>
        private static bool CheckDayOfWeek_OpenTimeDelivery(StoreTimeDeliveryAndDetail timeDetail, DayOfWeek dayOfWeek)
        {
            bool isCheck = false;
            switch (dayOfWeek)
            {
                case DayOfWeek.Monday:
                    isCheck = timeDetail.DateTypeID == 1;
                    break;
                case DayOfWeek.Tuesday:
                    isCheck = timeDetail.DateTypeID == 2;
                    break;
                case DayOfWeek.Wednesday:
                    isCheck = timeDetail.DateTypeID == 3;
                    break;
                case DayOfWeek.Thursday:
                    isCheck = timeDetail.DateTypeID == 4;
                    break;
                case DayOfWeek.Friday:
                    isCheck = timeDetail.DateTypeID == 5;
                    break;
                case DayOfWeek.Saturday:
                    isCheck = timeDetail.DateTypeID == 6;
                    break;
                case DayOfWeek.Sunday:
                    isCheck = timeDetail.DateTypeID == 0;
                    break;
            }
            if (isCheck)
            {
                return timeDetail.IsClose == false;
            }
            return false;
        }

        /// <summary>
        /// True when some delivery row is for the weekday and not closed, or when no delivery table
        /// is loaded.
        /// </summary>
        public static bool CheckOpenCloseWithDayDelivery(DayOfWeek dayOfWeek)
        {
            try
            {
                if (QOrderDBStatic.ListStoreTimeDeliveryAndDetail == null)
                    return true;
                return QOrderDBStatic.ListStoreTimeDeliveryAndDetail.Any(p => CheckDayOfWeek_OpenTimeDelivery(p, dayOfWeek));
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("CheckOpenCloseDeliveryWithDay On Utility_Common", ex);
                return false;
            }
        }
        /// <summary>
        /// Time-of-day test over the given delivery rows on OpenTime's date; null data counts as
        /// open and MinValue means the local current time.
        /// </summary>
        public static bool CheckOpenCloseWithHourDelivery(List<StoreTimeDeliveryAndDetail> data, DateTime OpenTime)
        {
            try
            {
                if (data == null)
                    return true;
                if (OpenTime == DateTime.MinValue)
                    OpenTime = DateTime.Now;
                dayOfWeek = OpenTime.DayOfWeek;
                hour = OpenTime.Hour;
                minute = OpenTime.Minute;
                var result = data.Any(p => CheckHour_Minutes_OpenCloseTimeDelivery(p, OpenTime, hour, minute));              
                return result;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("CheckDeliveryTimeWithDayHour On Utility_Common", ex);
                return false;
            }
        }
        /// <summary>
        /// Builds the window and the requested hour and minute on OpenTime's date, with null parts
        /// as 0, and checks inclusion at both ends.
        /// </summary>
        private static bool CheckHour_Minutes_OpenCloseTimeDelivery(StoreTimeDeliveryAndDetail timeDetail, DateTime OpenTime, int Hour, int Minute)
        {
            try
            {
                timeItemFrom = OpenTime.Date.AddHours((float)timeDetail.FromHour.GetValueOrDefault()).AddMinutes((float)timeDetail.FromMinute.GetValueOrDefault());
                timeItemTo = OpenTime.Date.AddHours((float)timeDetail.ToHour.GetValueOrDefault()).AddMinutes((float)timeDetail.ToMinute.GetValueOrDefault());
                timeCur = OpenTime.Date.AddHours(Hour).AddMinutes(Minute);
                var result = timeItemFrom <= timeCur && timeItemTo >= timeCur;
                return result;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("CheckHour_Minutes_OpenCloseTimeDelivery On Utility_Common", ex);
                return false;
            }
        }

        /// <summary>
        /// Serializes the store's card-payment settings together with a receipt-type code chosen by
        /// order type. Values not handled in the switch keep the pickup code. An exception gives an
        /// empty string.
        /// </summary>
        public static string GetCreditCardInforForTransaction(eTypeOrder eType, string paymentType, string company)
        {
            try
            {
                int _saleReceiptType = 65;
                switch (eType)
                {
                    case eTypeOrder.PICKUP:
                        _saleReceiptType = 65;
                        break;
                    case eTypeOrder.DELIVERY:
                        _saleReceiptType = 66;
                        break;
                    case eTypeOrder.ORDER_TABLE:
                        _saleReceiptType = 16;
                        break;
                }

                // SVCFeeType is true for every SVCFeeModePhone value except 1; SaleTypeID is fixed
                // at 4 for every order type.
                return JsonConvert.SerializeObject(new Cls_CreditCardInfo()
                {
                    CashDiscount = AppSettings.CashDiscount,
                    MaxAmount = AppSettings.MaxAmountPhone,
                    MerchantFee = AppSettings.MerchantFee,
                    MerchantFeeLabel = AppSettings.MerchantFeeLable,
                    SVCFee = AppSettings.SVCFee,
                    SVCFeeLable = AppSettings.SVCFeeLable,
                    SVCFeeType = AppSettings.SVCFeeModePhone != 1,
                    UsingTipInLine = AppSettings.UsingTipInLine,
                    SaleReceiptType = _saleReceiptType,
                    SaleTypeID = 4,
                    PaymentType = paymentType,
                    Company = company
                });
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("GetCreditCardInforForTransaction(eTypeOrder eType) : ", ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Fills the SMS link object from the store settings, the transaction and the receipt.
        /// </summary>
        public static ObSMSWithLink GenerateExpandInfoSMS(string base64string, TransactionDetailEntity ob, SaleReceipts sale)
        {
            ObSMSWithLink result = new ObSMSWithLink();
            try
            {
                result.Base64String = base64string;
                result.StoreId = AppSettings.StoreCurrent.Token.ToString();
                result.ReceiptId = sale.SaleReceiptID;
                result.SoftwareCode = 3;
                result.TicketNumber = ob.Number;
                result.SN = string.Empty;
                result.StoreName = AppSettings.StoreCurrent.Name;
                result.CustomerName = ob.CustomerName;
                result.Domain = AppSettings.BraroLioSmsAPI;
                return result;
            }
            catch (Exception)
            {
                // On an exception the object comes back partly filled: fields set before the
                // failing line keep their values and the rest stay at their defaults.
                return result;
            }
        }
    }
}
