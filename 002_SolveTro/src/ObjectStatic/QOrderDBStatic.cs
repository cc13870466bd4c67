/*
 * Holds app-wide static caches for an ordering client and fills some of them from services. Menu,
 * tax, table, store-hour and configuration lists are shared through static properties that other
 * code reads and replaces. Receipt history comes from ReceiptService JSON; each receipt header
 * gets the detail rows that carry its SaleReceiptID. GetInfoStoreAndOpenTime loads the store, the
 * tables and the open hours, and falls back to separate store and table calls when the response
 * does not parse. GetAgainDataForDateTimePicker then rebuilds the day and time picker collections
 * from the open-hour and delivery-hour lists, so those lists must be filled first.
 */
using SolveTro.Model;
using SolveTro.Model.Class;
using SolveTro.Model.Class.ForceModifier;
using SolveTro.Model.Class.History;
using SolveTro.Model.Class.OrderOnline;
using SolveTro.Model.CustomObject;
using SolveTro.Model.RootObject;
using SolveTro.Services.Data;
using SolveTro.Utility;
using SolveTro.Utility.Common;
using SolveTro.Utility.Const;
using SolveTro.Utility.Enum;
using SolveTro.Utility.Logs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace SolveTro.ObjectStatic
{
    public class QOrderDBStatic
    {
        #region List

        public static List<Model.Area> ListArea { get; set; }
        public static List<Item> ListAllItem { get; set; }

        public static List<Category> ListAllCategory { get; set; }
        public static List<TaxCode> ListAllTaxCode { get; set; }
        public static List<TaxCodeDetail> ListAllTaxCodeDetail { get; set; }
        public static List<TaxAuthority> ListAllTaxAuthority { get; set; }
        public static List<Table> ListAllTable { get; set; }

        public static List<ItemDepartmentModifiers> ListAllItemDepartmentModifiers { get; set; }
        public static List<ForceModifierTemplates> ListAllForceModifierTemplates { get; set; }
        public static List<AutoSendMesssage> ListAutoSendMesssage { get; set; }
        public static List<TimeItemsAndDetail> ListTimeItemsAndDetail { get; set; }
        public static List<TimeCategoryAndDetail> ListTimeCategoryAndDetail { get; set; }
        public static List<StoreTimeOpenAndDetail> ListStoreTimeOpenAndDetail { get; set; }
        public static List<StoreTimeDeliveryAndDetail> ListStoreTimeDeliveryAndDetail { get; set; }
        public static List<ServiceCharge> ListServiceCharges { get; set; }
        public static List<Employee> ListAllEmployee { get; set; }
        /// <summary>
        /// Only this list and the four picker collections below start non-null; every other list
        /// stays null until something assigns it, so readers must null-check.
        /// </summary>
        public static List<Configuration> ListConfiguration { get; set; } = new List<Configuration>();

        //Đưa vào đây để xử lí nhanh hơn VÌ mỗi lần xử lý gán node từ ClsItemFromJson -->ItemViewModel lâu
        public static List<ItemViewModel> ListAllItemViewModelForSales { get; set; }

        /// <summary>
        /// Nothing shown here fills or reads this list.
        /// </summary>
        public static List<CategoryViewModel> ListAllCategoryViewModelForSelfOrder { get; set; }

        public static List<ClsForceModifierFromJson> ListItemIncludeForceModifier { get; set; }

        /// <summary>
        /// Filled by the two InitDataOrderHistory methods. Each of them replaces the list with a
        /// new one instead of editing it in place, and it is non-null after either of them returns.
        /// </summary>
        public static List<ClsReceiptHistory> ListReceiptsHistory { get; set; }

        //Luu tru config API nếu lỗi
        public static List<ConfigurationAPI> ListConfigurationAPI { get; set; }

        /// <summary>
        /// Keyed by the integer value of DayOfWeek (0 = Sunday … 6 = Saturday). Each value holds
        /// the formatted pickup/open time slots for that weekday. A weekday with no valid slot gets
        /// no key, so callers must check for the key before indexing.
        /// </summary>
        public static Dictionary<int, System.Collections.ObjectModel.ObservableCollection<object>> DayAndTimesForPicker { get; set; } = new Dictionary<int, System.Collections.ObjectModel.ObservableCollection<object>>();
        /// <summary>
        /// Formatted dates for the next 181 days, from the server date onward, whose weekday passes
        /// the open-day check; rebuilt in place by GetAgainDayForPicker.
        /// </summary>
        public static System.Collections.ObjectModel.ObservableCollection<object> DayForPicker { get; set; } = new System.Collections.ObjectModel.ObservableCollection<object>();

        /// <summary>
        /// Same layout as DayAndTimesForPicker, but built from ListStoreTimeDeliveryAndDetail with
        /// the delivery slot check.
        /// </summary>
        public static Dictionary<int, System.Collections.ObjectModel.ObservableCollection<object>> DayAndTimesForPickerDelivery { get; set; } = new Dictionary<int, System.Collections.ObjectModel.ObservableCollection<object>>();
        /// <summary>
        /// Same layout as DayForPicker, but filtered with the delivery open-day check.
        /// </summary>
        public static System.Collections.ObjectModel.ObservableCollection<object> DayForPickerDelivery { get; set; } = new System.Collections.ObjectModel.ObservableCollection<object>();
        #endregion List

        /// <summary>
        /// Init các property cho List: ListAllItemViewModelForSales
        /// </summary>
        public static void InitItemViewModelForSales()
        {
            try
            {
                // When the list has not been loaded yet, this does nothing and raises no error.
                if (ListAllItemViewModelForSales != null)
                {
                    //Set init cho property trước khi vào bán
                    ListAllItemViewModelForSales.Where(p => p.Quantity > 0)
                        .All(o =>
                        {
                            // Only items with Quantity above zero are touched, so items at zero
                            // keep their visibility flags and ItemNameModify as they are. The
                            // lambda always returns true because All stops at the first false;
                            // returning true makes it visit every filtered item, so All works here
                            // purely as a for-each.
                            o.Quantity = 0;
                            o.VisibleImageMinus = o.VisibleQuantity = false;
                            o.IsExistsReceipt = false;
                            // Drops any per-sale name change by copying the base ItemName back.
                            o.ItemNameModify = o.ItemName;
                            return true;
                        });
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("InitItemViewModelForSales on DatabaseHelper", ex);
            }
        }

        /// <summary>
        /// Init các property cho List: ListAllItemViewModelForSales
        /// </summary>
        public static void InitCategoryForSelfOrder()
        {
            try
            {
                // Despite its name, this method runs the same reset over
                // ListAllItemViewModelForSales as InitItemViewModelForSales, not over a category
                // list.
                if (ListAllItemViewModelForSales != null)
                {
                    //Set init cho property trước khi vào bán
                    ListAllItemViewModelForSales.Where(p => p.Quantity > 0)
                        .All(o =>
                        {
                            o.Quantity = 0;
                            o.VisibleImageMinus = o.VisibleQuantity = false;
                            o.IsExistsReceipt = false;
                            o.ItemNameModify = o.ItemName;
                            return true;
                        });
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("InitItemViewModelForSales on DatabaseHelper", ex);
            }
        }

        /// <summary>
        /// Init data hiển thị qua ViewHistory
        /// </summary>
        public static void InitDataOrderHistory(string email)
        {
            try
            {
                ReceiptService receiptService = new ReceiptService();
                // The service returns a raw JSON string, and the same text is parsed twice below
                // into two differently shaped lists.
                string dataReceive = receiptService.GetSaleReceiptByEmail(email);
                List<ClsReceiptHistory> list = JsonConvert.DeserializeObject<List<ClsReceiptHistory>>(dataReceive);
                // The same JSON array is read a second time as detail rows. Every element becomes
                // both a receipt candidate and a detail candidate, and the two are told apart by
                // the filters below.
                List<SaleReceiptDetails> listReceiptDetail = JsonConvert.DeserializeObject<List<SaleReceiptDetails>>(dataReceive);
                if (list != null)
                {
                    // A null detail list is replaced with an empty one, so receipts then get empty
                    // detail lists instead of a null-reference failure inside the catch.
                    if (listReceiptDetail == null)
                    {
                        listReceiptDetail = new List<SaleReceiptDetails>();
                    }
                    // Elements without an ItemID are not item lines, so they are dropped from the
                    // details and only kept as possible headers.
                    listReceiptDetail = listReceiptDetail.Where(o => !string.IsNullOrEmpty(o.ItemID)).ToList();
                    // Keeps only receipts whose status is OPER, FIN, CLO, CANR or SLIPT. It then
                    // collapses duplicates by SaleReceiptID and keeps the first occurrence.
                    // Example: three rows for receipt R1 (one per item line) plus one row for R2
                    // give two headers, R1 and R2.
                    list = list.Where(p => p.TransactionStatusID == eTransactionStatus.OPER
                        || p.TransactionStatusID == eTransactionStatus.FIN
                        || p.TransactionStatusID == eTransactionStatus.CLO
                        || p.TransactionStatusID == eTransactionStatus.CANR
                        || p.TransactionStatusID == eTransactionStatus.SLIPT).GroupBy(o => o.SaleReceiptID).Select(group => group.First()).ToList();
                    list.ForEach(o =>
                    {
                        // Each header gets a fresh list of the details with its SaleReceiptID.
                        // With the R1/R2 example, R1 gets its three item lines and R2 gets one.
                        o.ListSaleReceiptDetails = listReceiptDetail.Where(p => p.SaleReceiptID == o.SaleReceiptID).ToList();
                    });
                    // Sorted in descending order on DateCreatedFormat, using that property's own
                    // comparison.
                    ListReceiptsHistory = list.OrderByDescending(o => o.DateCreatedFormat).ToList();
                }
                else
                {
                    ListReceiptsHistory = new List<ClsReceiptHistory>();
                }
            }
            catch (Exception ex)
            {
                // On any failure the history is reset to empty, so the view shows nothing rather
                // than a list left from an earlier email.
                ListReceiptsHistory = new List<ClsReceiptHistory>();
                BraroLioQOderLogger.Error("ViewHistory On QOrderDBStatic", ex);
            }
        }

        /// <summary>
        /// Init data hiển thị qua ViewHistory by Email and ReceiptStatus
        /// </summary>
        public static void InitDataOrderHistoryByStatus(string email, string status)
        {
            try
            {
                ReceiptService receiptService = new ReceiptService();
                string dataReceive = receiptService.GetSaleReceiptByEmailAndStatus(email, status);
                List<ClsReceiptHistory> list = new List<ClsReceiptHistory>();
                List<SaleReceiptDetails> listReceiptDetail = new List<SaleReceiptDetails>();
                // This response is a wrapper object with separate SaleReceipts and
                // SaleReceiptDetails arrays, unlike the flat array handled by
                // InitDataOrderHistory. After that point the filtering, dedupe, detail matching
                // and sort are the same.
                RootViewHistory entity = JsonConvert.DeserializeObject<RootViewHistory>(dataReceive);
                // A null wrapper leaves list as the empty list created above, so the result is an
                // empty history, not the else branch.
                if (entity != null)
                {
                    list = entity.SaleReceipts;
                    listReceiptDetail = entity.SaleReceiptDetails;
                }
                // This is null only when the wrapper parsed but had no SaleReceipts.
                if (list != null)
                {
                    if (listReceiptDetail == null)
                    {
                        listReceiptDetail = new List<SaleReceiptDetails>();
                    }
                    listReceiptDetail = listReceiptDetail.Where(o => !string.IsNullOrEmpty(o.ItemID)).ToList();
                    list = list.Where(p => p.TransactionStatusID == eTransactionStatus.OPER
                        || p.TransactionStatusID == eTransactionStatus.FIN
                        || p.TransactionStatusID == eTransactionStatus.CLO
                        || p.TransactionStatusID == eTransactionStatus.CANR
                        || p.TransactionStatusID == eTransactionStatus.SLIPT).GroupBy(o => o.SaleReceiptID).Select(group => group.First()).ToList();
                    list.ForEach(o =>
                    {
                        o.ListSaleReceiptDetails = listReceiptDetail.Where(p => p.SaleReceiptID == o.SaleReceiptID).ToList();
                    });
                    ListReceiptsHistory = list.OrderByDescending(o => o.DateCreatedFormat).ToList();
                }
                else
                {
                    ListReceiptsHistory = new List<ClsReceiptHistory>();
                }
            }
            catch (Exception ex)
            {
                ListReceiptsHistory = new List<ClsReceiptHistory>();
                BraroLioQOderLogger.Error("ViewHistory On QOrderDBStatic", ex);
            }
        }

        /// <summary>
        /// Get info Store and open time
        /// </summary>
        public static void GetInfoStoreAndOpenTime()
        {
            try
            {
                ConfigurationService configurationService = new ConfigurationService();
                // The GetInfoStoreAndOpenTime response carries stores, tables and open-time rows
                // in one RootModel.
                RootModel entity = JsonConvert.DeserializeObject<RootModel>(configurationService.GetInfoStoreAndOpenTime());
                if (entity != null)
                {
                    //Set Stores
                    if (entity.Stores != null && entity.Stores.Count > 0)
                    {
                        AppSettings.Store = JsonConvert.SerializeObject(entity.Stores[0]);
                        AppSettings.StoreServerCurrent = entity.Stores[0];
                    }
                    //Set Tables
                    if (entity.Tables != null && entity.Tables.Count > 0)
                    {
                        ListAllTable = entity.Tables;
                    }
                    //Set StoreTimeOpenAndDetails
                    if (entity.StoreTimeOpenAndDetails != null && entity.StoreTimeOpenAndDetails.Count > 0)
                    {
                        ListStoreTimeOpenAndDetail = entity.StoreTimeOpenAndDetails;
                    }
                }
                else
                {
                    // This runs only when the response did not parse to an object. Open times are
                    // cleared, so GetAgainDataForDateTimePicker will skip rebuilding the open-hour
                    // pickers, and stores and tables are fetched again through their own calls.
                    ListStoreTimeOpenAndDetail = null;

                    GetAgainStores();

                    GetAgainTables();
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("GetAgainTables On QOrderDBStatic", ex);
            }
        }

        /// <summary>
        /// Get Again Stores
        /// </summary>
        public static void GetAgainStores()
        {
            try
            {
                ConfigurationService configurationService = new ConfigurationService();
                RootModel entity = JsonConvert.DeserializeObject<RootModel>(configurationService.GetAllStores());
                //Set Stores
                if (entity != null && entity.Stores != null && entity.Stores.Count > 0)
                {
                    AppSettings.Store = JsonConvert.SerializeObject(entity.Stores[0]);
                    AppSettings.StoreServerCurrent = entity.Stores[0];
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("GetAgainTables On QOrderDBStatic", ex);
            }
        }

        /// <summary>
        /// Get Again Tables
        /// </summary>
        public static void GetAgainTables()
        {
            try
            {
                TableService tableService = new TableService();
                RootModel entity = JsonConvert.DeserializeObject<RootModel>(tableService.findTableAll());
                //Set Tables
                if (entity != null)
                {
                    ListAllTable = entity.Tables;
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("GetAgainTables On QOrderDBStatic", ex);
            }
        }
        /// <summary>
        /// GetAgainDataForDateTimePicker
        /// </summary>
        public static void GetAgainDataForDateTimePicker()
        {
            // Runs first, ahead of the day builders, which start their 181-day range at
            // Utility_Common.DateTimeServer. This call sits outside any try, so an exception from
            // it reaches the caller and no picker is rebuilt.
            Utility_Common.InitDateTimeFromServer();

            // When there are no open-hour rows, the open-hour pickers are not cleared, and they
            // keep whatever they held before.
            if (ListStoreTimeOpenAndDetail != null && ListStoreTimeOpenAndDetail.Count > 0)
            {
                //Update giờ giao hàng
                GetAgainDayForPicker();
                GetAgainDayAndTimesForPicker();
            }

            // Needs ListStoreTimeDeliveryAndDetail to be filled beforehand; when it is null or
            // empty, the delivery pickers keep their old contents.
            if (ListStoreTimeDeliveryAndDetail != null && ListStoreTimeDeliveryAndDetail.Count > 0)
            {
                //Update giờ nhận hàng
                GetAgainDayForPickerDelivery();
                GetAgainDayAndTimesForPickerDelivery();
            }
            
        }

        /// <summary>
        /// Lấy danh sách ngày + giờ mở cửa cho picker
        /// </summary>
        private async static void GetAgainDayAndTimesForPicker()
        {
            try
            {
                if (DayAndTimesForPicker == null)
                {
                    DayAndTimesForPicker = new Dictionary<int, System.Collections.ObjectModel.ObservableCollection<object>>();
                }
                // The dictionary is cleared and refilled in place, so anything holding a reference
                // to it sees the new slots.
                DayAndTimesForPicker.Clear();
                //7 dãy kí tự: [0-6] -> [Sunday->Saturday]
                for (int i = 0; i < 7; i++)
                {
                    ObservableCollection<object> listChild = new ObservableCollection<object>();
                    // Enum.Parse on the digit string maps i to the DayOfWeek with that value, for
                    // example "0" to Sunday and "6" to Saturday. This matches the 0–6 keys stored
                    // below.
                    List<StoreTimeOpenAndDetail> listOpen = Utility_Common.GetList_OpenTime_ByDayOfWeek((DayOfWeek)Enum.Parse(typeof(DayOfWeek), i.ToString()));
                    if (listOpen == null)
                    {
                        // A weekday with no open-time list gets no key at all.
                        continue;
                    }
                    //Sort asce cho giờ
                    listOpen = listOpen.OrderBy(o => o.SortStoreOpenTime.GetValueOrDefault()).ToList();
                    DateTime timeBuild = DateTime.MinValue;
                    DateTime timeTempFrom = DateTime.MinValue;
                    DateTime timeTempTo = DateTime.MinValue;
                    DateTime timeOpen = DateTime.MinValue;
                    DateTime timeClose = DateTime.MinValue;
                    int hourMax = 23;
                    // Finds the overall span for the day: the earliest From and the latest To
                    // across all ranges, with MinValue meaning "not set yet". Example: ranges
                    // 9:30–11:00 and 17:00–21:45 give timeOpen 9:30 and timeClose 21:45. An empty
                    // list leaves both at MinValue, so hours 0 to 0 are scanned.
                    foreach (StoreTimeOpenAndDetail itemTime in listOpen)
                    {
                        timeTempFrom = DateTime.Today.Date.AddHours(itemTime.FromHour.GetValueOrDefault()).AddMinutes(itemTime.FromMinute.GetValueOrDefault());
                        timeTempTo = DateTime.Today.Date.AddHours(itemTime.ToHour.GetValueOrDefault()).AddMinutes(itemTime.ToMinute.GetValueOrDefault());
                        if ((timeOpen == DateTime.MinValue || timeOpen > timeTempFrom))
                        {
                            timeOpen = timeTempFrom;
                        }
                        if ((timeClose == DateTime.MinValue || timeClose < timeTempTo))
                        {
                            timeClose = timeTempTo;
                        }
                    }
                    // Only the hour parts bound the scan. Minutes are left to the per-slot check,
                    // so with the example the candidates run from 9:00 to 21:55.
                    int hourMin = timeOpen.Hour;
                    hourMax = timeClose.Hour;
                    //Kiểm tra Giờ Phút Mở Đóng
                    //Xử lý cho từng phút, mỗi lần plus 5 phút 
                    //Với mỗi ngày bắt đầu từ giờ Mở đến giờ Đóng
                    for (int hour = hourMin; hour <= hourMax; hour++)
                    {
                        // Every candidate is on a 5-minute step, 12 per hour. The 9:30–21:45
                        // example tests 13 hours × 12 = 156 candidates.
                        for (int minute = 0; minute < 60; minute = minute + 5)
                        {
                            //Gán giờ mở cửa(vd 6:11), giờ obj=6, ph =11
                            timeTempFrom = DateTime.Today.AddHours(hour);
                            timeBuild = timeTempFrom.AddMinutes(minute);
                            // The whole span is scanned, so gaps between ranges (11:00–17:00 in
                            // the example) are removed only by this check. The check receives the
                            // day's ranges and a flag that is true when the current order type is
                            // PickUp.
                            if (Utility_Common.CheckOpenCloseWithHour(listOpen, timeBuild, AppSettings.eOrderTypeCurrent == eOrderType.PickUp))
                            {
                                // Slots are stored as preformatted strings, not DateTime values.
                                // Their date part is today's local date and plays no role after
                                // formatting.
                                listChild.Add(timeBuild.ToString(constFormat.GetFormatTimePicker()));
                            }
                        }
                    }
                    // Days whose candidates all fail the check are left out of the dictionary, the
                    // same as days with no list.
                    if (listChild.Count > 0)
                    {
                        DayAndTimesForPicker.Add(i, listChild);
                    }
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("GetAgainDayAndTimesForPicker On QOrderDBStatic", ex);
            }
        }

        /// <summary>
        /// Lấy danh sách có thể mở cửa cho 7 ngày trong tuần
        /// </summary>
        private async static void GetAgainDayForPicker()
        {
            try
            {
                if (DayForPicker == null)
                {
                    DayForPicker = new System.Collections.ObjectModel.ObservableCollection<object>();
                }
                // Cleared and refilled in place, like DayAndTimesForPicker.
                DayForPicker.Clear();
                //Get Day Open/Close
                bool checkMonday = Utility_Common.CheckOpenCloseWithDay(DayOfWeek.Monday);
                bool checkTuesday = Utility_Common.CheckOpenCloseWithDay(DayOfWeek.Tuesday);
                bool checkWednesday = Utility_Common.CheckOpenCloseWithDay(DayOfWeek.Wednesday);
                bool checkThursday = Utility_Common.CheckOpenCloseWithDay(DayOfWeek.Thursday);
                bool checkFriday = Utility_Common.CheckOpenCloseWithDay(DayOfWeek.Friday);
                bool checkSaturday = Utility_Common.CheckOpenCloseWithDay(DayOfWeek.Saturday);
                bool checkSunday = Utility_Common.CheckOpenCloseWithDay(DayOfWeek.Sunday);

                DateTime timeTemp;
                bool checkValue = false;
                // Covers day 0 through day 180 inclusive, so 181 dates counted from the server
                // date, each kept only if its weekday flag is true. Example: if only Monday is
                // open, about 26 dates are listed.
                for (int day = 0; day <= 180; day++)
                {
                    timeTemp = Utility_Common.DateTimeServer.Date.AddDays(day);
                    // The switch covers all seven DayOfWeek values, so checkValue is always set
                    // for the current date and never carries over from the previous one.
                    switch (timeTemp.DayOfWeek)
                    {
                        case DayOfWeek.Monday:
                            checkValue = checkMonday;
                            break;
                        case DayOfWeek.Tuesday:
                            checkValue = checkTuesday;
                            break;
                        case DayOfWeek.Wednesday:
                            checkValue = checkWednesday;
                            break;
                        case DayOfWeek.Thursday:
                            checkValue = checkThursday;
                            break;
                        case DayOfWeek.Friday:
                            checkValue = checkFriday;
                            break;
                        case DayOfWeek.Saturday:
                            checkValue = checkSaturday;
                            break;
                        case DayOfWeek.Sunday:
                            checkValue = checkSunday;
                            break;
                    }
                    if (checkValue)
                    {
                        //Format: Wednesday, May 1, 2019
                        DayForPicker.Add(timeTemp.ToString(constFormat.GetFormatDatePicker()));
                    }
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("GetAgainDayForPicker On QOrderDBStatic", ex);
            }
        }

        /// <summary>
        /// Lấy danh sách ngày + giờ Nhận cho picker
        /// </summary>
        private async static void GetAgainDayAndTimesForPickerDelivery()
        {
            try
            {
                if (DayAndTimesForPickerDelivery == null)
                {
                    DayAndTimesForPickerDelivery = new Dictionary<int, System.Collections.ObjectModel.ObservableCollection<object>>();
                }
                // Delivery counterpart of GetAgainDayAndTimesForPicker: same keys, span search and
                // 5-minute scan, but over ListStoreTimeDeliveryAndDetail.
                DayAndTimesForPickerDelivery.Clear();
                //7 dãy kí tự: [0-6] -> [Sunday->Saturday]
                for (int i = 0; i < 7; i++)
                {
                    ObservableCollection<object> listChild = new ObservableCollection<object>();
                    // Same digit-to-DayOfWeek mapping as the open-hour builder, so keys 0–6 mean
                    // Sunday through Saturday here too.
                    List<StoreTimeDeliveryAndDetail> listOpen = Utility_Common.GetList_DeliveryTime_ByDayOfWeek((DayOfWeek)Enum.Parse(typeof(DayOfWeek), i.ToString()));
                    if (listOpen == null)
                    {
                        continue;
                    }
                    //Sort asce cho giờ
                    listOpen = listOpen.OrderBy(o => o.SortStoreDeliveryTime.GetValueOrDefault()).ToList();
                    DateTime timeBuild = DateTime.MinValue;
                    DateTime timeTempFrom = DateTime.MinValue;
                    DateTime timeTempTo = DateTime.MinValue;
                    DateTime timeOpen = DateTime.MinValue;
                    DateTime timeClose = DateTime.MinValue;
                    int hourMax = 23;
                    foreach (StoreTimeDeliveryAndDetail itemTime in listOpen)
                    {
                        timeTempFrom = DateTime.Today.Date.AddHours(itemTime.FromHour.GetValueOrDefault()).AddMinutes(itemTime.FromMinute.GetValueOrDefault());
                        timeTempTo = DateTime.Today.Date.AddHours(itemTime.ToHour.GetValueOrDefault()).AddMinutes(itemTime.ToMinute.GetValueOrDefault());
                        if ((timeOpen == DateTime.MinValue || timeOpen > timeTempFrom))
                        {
                            timeOpen = timeTempFrom;
                        }
                        if ((timeClose == DateTime.MinValue || timeClose < timeTempTo))
                        {
                            timeClose = timeTempTo;
                        }
                    }
                    // Only the hour parts of the earliest start and the latest end bound the scan,
                    // as in the open-hour builder.
                    int hourMin = timeOpen.Hour;
                    hourMax = timeClose.Hour;
                    //Kiểm tra Giờ Phút Mở Đóng
                    //Xử lý cho từng phút, mỗi lần plus 5 phút 
                    //Với mỗi ngày bắt đầu từ giờ Mở đến giờ Đóng
                    for (int hour = hourMin; hour <= hourMax; hour++)
                    {
                        for (int minute = 0; minute < 60; minute = minute + 5)
                        {
                            //Gán giờ mở cửa(vd 6:11), giờ obj=6, ph =11
                            timeTempFrom = DateTime.Today.AddHours(hour);
                            timeBuild = timeTempFrom.AddMinutes(minute);
                            // Unlike the open-hour check, this one gets no PickUp flag, only the
                            // ranges and the candidate time.
                            if (Utility_Common.CheckOpenCloseWithHourDelivery(listOpen, timeBuild))
                            {
                                listChild.Add(timeBuild.ToString(constFormat.GetFormatTimePicker()));
                            }
                        }
                    }
                    // Only weekdays with at least one passing slot get a key.
                    if (listChild.Count > 0)
                    {
                        DayAndTimesForPickerDelivery.Add(i, listChild);
                    }
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("GetAgainDayAndTimesForPickerDelivery On QOrderDBStatic", ex);
            }
        }

        /// <summary>
        /// Lấy danh sách có thể mở cửa cho 7 ngày trong tuần
        /// </summary>
        private async static void GetAgainDayForPickerDelivery()
        {
            try
            {
                if (DayForPickerDelivery == null)
                {
                    DayForPickerDelivery = new System.Collections.ObjectModel.ObservableCollection<object>();
                }
                // Cleared and refilled in place so bound pickers see the change.
                DayForPickerDelivery.Clear();
                //Get Day Open/Close
                bool checkMonday = Utility_Common.CheckOpenCloseWithDayDelivery(DayOfWeek.Monday);
                bool checkTuesday = Utility_Common.CheckOpenCloseWithDayDelivery(DayOfWeek.Tuesday);
                bool checkWednesday = Utility_Common.CheckOpenCloseWithDayDelivery(DayOfWeek.Wednesday);
                bool checkThursday = Utility_Common.CheckOpenCloseWithDayDelivery(DayOfWeek.Thursday);
                bool checkFriday = Utility_Common.CheckOpenCloseWithDayDelivery(DayOfWeek.Friday);
                bool checkSaturday = Utility_Common.CheckOpenCloseWithDayDelivery(DayOfWeek.Saturday);
                bool checkSunday = Utility_Common.CheckOpenCloseWithDayDelivery(DayOfWeek.Sunday);
                // The second set of flags is constant true, so each case below reduces to the
                // delivery weekday flag on its own.
                bool checkMonday2 = true;
                bool checkTuesday2 = true;
                bool checkWednesday2 = true;
                bool checkThursday2 = true;
                bool checkFriday2 = true;
                bool checkSaturday2 = true;
                bool checkSunday2 = true;
                DateTime timeTemp;
                bool checkValue = false;
                // Same 181-date window from the server date as GetAgainDayForPicker, filtered by
                // the delivery weekday flags.
                for (int day = 0; day <= 180; day++)
                {
                    timeTemp = Utility_Common.DateTimeServer.Date.AddDays(day);
                    // As in the open-day builder, every DayOfWeek value has a case, so checkValue
                    // is set afresh for each date.
                    switch (timeTemp.DayOfWeek)
                    {
                        case DayOfWeek.Monday:
                            checkValue = checkMonday && checkMonday2;
                            break;
                        case DayOfWeek.Tuesday:
                            checkValue = checkTuesday && checkTuesday2;
                            break;
                        case DayOfWeek.Wednesday:
                            checkValue = checkWednesday && checkWednesday2;
                            break;
                        case DayOfWeek.Thursday:
                            checkValue = checkThursday && checkThursday2;
                            break;
                        case DayOfWeek.Friday:
                            checkValue = checkFriday && checkFriday2;
                            break;
                        case DayOfWeek.Saturday:
                            checkValue = checkSaturday && checkSaturday2;
                            break;
                        case DayOfWeek.Sunday:
                            checkValue = checkSunday && checkSunday2;
                            break;
                    }
                    if (checkValue)
                    {
                        DayForPickerDelivery.Add(timeTemp.ToString(constFormat.GetFormatDatePicker()));
                    }
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("GetAgainDayForPickerDelivery On QOrderDBStatic", ex);
            }
        }
    }
}
