/*
 * Works out the pickup or delivery time for the delivery checkout and runs the checks done before
 * an order is sent. SetPickupTimeDefault reloads the server clock, snaps that time into the
 * store's delivery hours with GetPickupTimeValid, and then calls RefreshPickupTime.
 * RefreshPickupTime turns ReceivedDate into the status text shown to the user and always ends by
 * calling SetPickupTimeCustom unless an exception occurs. CheckDistance geocodes the store and the
 * address built by GetFullAddress, and caches the store position in
 * AppSettings.PositionStoreCurrent. UpdateInfoUser saves changed contact fields back to the
 * signed-in profile.
 */
using SolveTro.Model;
using SolveTro.Model.Class;
using SolveTro.Model.RootObject;
using SolveTro.Services.OrderOnline;
using SolveTro.Utility;
using SolveTro.Utility.Common;
using SolveTro.Utility.Const;
using SolveTro.Utility.Enum;
using SolveTro.Utility.Logs;
using SolveTro.ViewModels.Base;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using Syncfusion.SfDataGrid.XForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace SolveTro.ViewModels
{
    public partial class PaymentDeliveryViewModel : ViewModelBase
    {
        #region ==================Function=================
        /// <summary>
        /// Moves a requested time into a valid slot on a 5-minute grid, and sets
        /// ReloadDataSourcePickupTime whenever it changes the value. On the server's current day,
        /// the time is first pushed past now plus AppSettings.TimeForDeliveryFromCurrentTime. It is
        /// then clamped into that weekday's delivery hours, and the lead time is checked once more.
        /// If the weekday has no delivery hours, only the lead-time step applies.
        /// </summary>
        private DateTime GetPickupTimeValid(DateTime value)
        {
            try
            {
                int minute = 0;
                int maxMinute = 0;
                DateTime toTime = Utility_Common.DateTimeServer;
                if (value.Date == Utility_Common.DateTimeServer.Date)
                {
                    toTime = Utility_Common.DateTimeServer.AddMinutes(AppSettings.TimeForDeliveryFromCurrentTime);
                    if (value.TimeOfDay < toTime.TimeOfDay)
                    {
                        // Rounds up to the next multiple of 5 minutes. For example, 14:37 gives
                        // minute=7 and maxMinute=2, so the result is 14:00 + 35 + 5 = 14:40. A
                        // time of 14:35 stays at 14:35.
                        minute = toTime.Minute / 5;
                        maxMinute = toTime.Minute % 5;
                        value = new DateTime(toTime.Year, toTime.Month, toTime.Day, toTime.Hour + 0, 0, 0).AddMinutes((minute * 5) + (maxMinute > 0 ? 5 : 0));
                        ReloadDataSourcePickupTime = true;
                    }
                }
                var listDeliveryTimeOfStore = Utility_Common.GetList_DeliveryTime_ByDayOfWeek(value.DayOfWeek);
                if (listDeliveryTimeOfStore != null && listDeliveryTimeOfStore.Count > 0)
                {
                    if (listDeliveryTimeOfStore.Count == 1)
                    {
                        StoreTimeDeliveryAndDetail storeTimeDeliveryAndDetail = listDeliveryTimeOfStore[0];
                        // Null hour or minute parts count as 0, so a window with no data starts or
                        // ends at midnight.
                        DateTime tmpFromTime = value.Date.AddHours(storeTimeDeliveryAndDetail.FromHour ?? 0).AddMinutes(storeTimeDeliveryAndDetail.FromMinute ?? 0);
                        DateTime tmpToTime = value.Date.AddHours(storeTimeDeliveryAndDetail.ToHour ?? 0).AddMinutes(storeTimeDeliveryAndDetail.ToMinute ?? 0);
                        // A time on or before the window start becomes the start, rounded up to
                        // the grid.
                        if (value.TimeOfDay <= tmpFromTime.TimeOfDay)
                        {
                            minute = tmpFromTime.Minute / 5;
                            maxMinute = tmpFromTime.Minute % 5;
                            value = new DateTime(tmpFromTime.Year, tmpFromTime.Month, tmpFromTime.Day, tmpFromTime.Hour + 0, 0, 0).AddMinutes((minute * 5) + (maxMinute > 0 ? 5 : 0));
                            ReloadDataSourcePickupTime = true;
                        }
                        else if (value.TimeOfDay >= tmpToTime.TimeOfDay)
                        {
                            // A time on or after the window end becomes the end, rounded down
                            // because maxMinute is forced to 0. For example, an end of 21:47 gives
                            // 21:45, so the slot never goes past closing.
                            minute = tmpToTime.Minute / 5;
                            maxMinute = 0;
                            value = new DateTime(tmpToTime.Year, tmpToTime.Month, tmpToTime.Day, tmpToTime.Hour + 0, 0, 0).AddMinutes((minute * 5) + (maxMinute > 0 ? 5 : 0));
                            ReloadDataSourcePickupTime = true;
                        }
                    }
                    else
                    {
                        // With several windows, only the earliest start and the latest end are
                        // used. A time that falls in a gap between two windows is left unchanged.
                        DateTime tmpFromTime = DateTime.MinValue;
                        DateTime tmpToTime = DateTime.MinValue;
                        DateTime tmpGreatestFromTime = DateTime.MinValue;
                        DateTime tmpMaxDate = DateTime.MinValue;
                        foreach (var itemStoreTimeDelivery in listDeliveryTimeOfStore)
                        {
                            tmpFromTime = value.Date.AddHours(itemStoreTimeDelivery.FromHour ?? 0).AddMinutes(itemStoreTimeDelivery.FromMinute ?? 0);
                            tmpToTime = value.Date.AddHours(itemStoreTimeDelivery.ToHour ?? 0).AddMinutes(itemStoreTimeDelivery.ToMinute ?? 0);
                            // Despite its name, tmpGreatestFromTime keeps the smallest start,
                            // because it is replaced whenever a later window starts earlier.
                            if (tmpGreatestFromTime == DateTime.MinValue || tmpGreatestFromTime > tmpFromTime)
                            {
                                tmpGreatestFromTime = tmpFromTime;
                            }
                            if (tmpMaxDate == DateTime.MinValue || tmpMaxDate < tmpToTime)
                            {
                                tmpMaxDate = tmpToTime;
                            }
                        }
                        // The lead-time step is repeated here because this branch runs the window
                        // bounds first and checks the earliest possible time afterwards.
                        if (value.Date == Utility_Common.DateTimeServer.Date)
                        {
                            toTime = Utility_Common.DateTimeServer.AddMinutes(AppSettings.TimeForDeliveryFromCurrentTime);
                            if (value.TimeOfDay < toTime.TimeOfDay)
                            {
                                minute = toTime.Minute / 5;
                                maxMinute = toTime.Minute % 5;
                                value = new DateTime(toTime.Year, toTime.Month, toTime.Day, toTime.Hour + 0, 0, 0).AddMinutes((minute * 5) + (maxMinute > 0 ? 5 : 0));
                                ReloadDataSourcePickupTime = true;
                            }
                        }

                        // The start and end checks work on TimeOfDay only. This means the rounded
                        // value keeps the date of value.Date, which the window times were built
                        // from.
                        if (value.TimeOfDay <= tmpGreatestFromTime.TimeOfDay)
                        {
                            minute = tmpGreatestFromTime.Minute / 5;
                            maxMinute = tmpGreatestFromTime.Minute % 5;
                            value = new DateTime(tmpGreatestFromTime.Year, tmpGreatestFromTime.Month, tmpGreatestFromTime.Day, tmpGreatestFromTime.Hour + 0, 0, 0).AddMinutes((minute * 5) + (maxMinute > 0 ? 5 : 0));
                            ReloadDataSourcePickupTime = true;
                        }
                        else if (value.TimeOfDay >= tmpMaxDate.TimeOfDay)
                        {
                            minute = tmpMaxDate.Minute / 5;
                            maxMinute = 0;
                            value = new DateTime(tmpMaxDate.Year, tmpMaxDate.Month, tmpMaxDate.Day, tmpMaxDate.Hour + 0, 0, 0).AddMinutes((minute * 5) + (maxMinute > 0 ? 5 : 0));
                            ReloadDataSourcePickupTime = true;
                        }
                    }
                    //Check again
                    if (value.Date == Utility_Common.DateTimeServer.Date)
                    {
                        // A final pass is needed because clamping to an opening time earlier in
                        // the day can put the slot back before now plus the lead time. For
                        // example, with a 30-minute lead, a store opening at 09:00 and a server
                        // time of 09:50, the slot moves to 10:20.
                        toTime = Utility_Common.DateTimeServer.AddMinutes(AppSettings.TimeForDeliveryFromCurrentTime);
                        if (value.TimeOfDay < toTime.TimeOfDay)
                        {
                            minute = toTime.Minute / 5;
                            maxMinute = toTime.Minute % 5;
                            value = new DateTime(toTime.Year, toTime.Month, toTime.Day, toTime.Hour + 0, 0, 0).AddMinutes((minute * 5) + (maxMinute > 0 ? 5 : 0));
                            ReloadDataSourcePickupTime = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure, the value is returned as adjusted up to that point.
                BraroLioQOderLogger.Error("ReceivedDate On MenuDeliveryViewModel", ex);
            }
            return value;
        }
        /// <summary>
        /// Reloads the server clock first, so the default slot and the "today" or "tomorrow" labels
        /// use the same time.
        /// </summary>
        public void SetPickupTimeDefault()
        {
            Utility_Common.InitDateTimeFromServer();
            ReceivedDate = GetPickupTimeValid(Utility_Common.DateTimeServer);
            RefreshPickupTime();
        }
        /// <summary>
        /// Any of three checks sets the text to "Closed": a non-empty message from CheckTimeServer
        /// for delivery, a false day check for ReceivedDate's weekday, or a false hour check
        /// against the sorted windows. Otherwise the text says today, tomorrow, or the full date,
        /// measured from the server date.
        /// </summary>
        public void RefreshPickupTime()
        {
            try
            {
                Utility_Common.InitDateTimeFromServer();
                //check time is open or close
                var checkOpenClose = Utility_CheckTime.CheckTimeServer(Utility_Common.DateTimeServer, eOrderType.Delivery);
                if (!string.IsNullOrEmpty(checkOpenClose))
                {
                    ReceivedDateString = "Closed";
                }
                else
                {
                    bool IsTappedClosingDay = Utility_Common.CheckOpenCloseWithDayDelivery(ReceivedDate.DayOfWeek);
                    if (!IsTappedClosingDay)
                    {
                        ReceivedDateString = "Closed";
                    }
                    else
                    {
                        var sortedList = Utility_Common.GetList_DeliveryTime_ByDayOfWeek(ReceivedDate.DayOfWeek);

                        if (sortedList != null)
                        {
                            // Windows are ordered by SortStoreDeliveryTime, with a null sort value
                            // counting as 0, before the hour check. A null list is passed through
                            // unsorted.
                            sortedList = sortedList.OrderBy(o => o.SortStoreDeliveryTime.GetValueOrDefault()).ToList();
                        }
                        //check inside if close
                        bool IsClosingHour = Utility_Common.CheckOpenCloseWithHourDelivery(sortedList, ReceivedDate);
                        if (!IsClosingHour)
                        {
                            ReceivedDateString = "Closed";
                        }
                        else//ok store open
                        {
                            if (ReceivedDate.Date == Utility_Common.DateTimeServer.Date)
                            {
                                ReceivedDateString = $"Ready to delivery today at {this.ReceivedDate.ToString(constFormat.GetFormatTimePickerNoSpace())}";
                            }
                            else if (this.ReceivedDate.Date == Utility_Common.DateTimeServer.Date.AddDays(1).Date)
                            {
                                ReceivedDateString = $"Ready to delivery tomorrow at {this.ReceivedDate.ToString(constFormat.GetFormatTimePickerNoSpace())}";
                            }
                            else
                            {
                                ReceivedDateString = $"Ready to delivery {this.ReceivedDate.ToString(constFormat.GetFormatDatePicker())} at {this.ReceivedDate.ToString(constFormat.GetFormatTimePickerNoSpace())}";
                            }
                        }
                    }
                }
                // Runs after the label is set, whether the store is open or closed.
                SetPickupTimeCustom();
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("RefreshPickupTime() on PaymentDeliveryViewModel : ", ex);
            }
        }
        /// <summary>
        /// Fills the given DataSet with three tables in this order: an empty "SessionFull" table,
        /// the current receipt lines as "SaleReceiptDetails", and an empty "IsPhoneApp" table. If a
        /// step fails, the tables added before it stay in the DataSet.
        /// </summary>
        private void InitDatasetForCheckInventory(DataSet dataSet)
        {
            try
            {
                dataSet.Tables.Add(new DataTable("SessionFull"));
                var dtSaleReceiptDetails = new DataTable();
                //convert list to table
                dtSaleReceiptDetails = ConvertObjectVsDataTable.ListObjectToDataTable(rootCurrent.saleReceiptDetails);
                //add tablename
                dtSaleReceiptDetails.TableName = "SaleReceiptDetails";
                dataSet.Tables.Add(dtSaleReceiptDetails);
                // A new table is created because the converted table is already in the set, and a
                // DataTable can belong to only one DataSet.
                dtSaleReceiptDetails = new DataTable();
                //add tablename
                dtSaleReceiptDetails.TableName = "IsPhoneApp";
                dataSet.Tables.Add(dtSaleReceiptDetails);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("InitDatasetForCheckInventory On PaymentDeliveryViewModel", ex.Message);
            }
        }
        /// <summary>
        /// Returns an empty string when the address is within range. It also returns an empty
        /// string when the check can't be made, for example when the store position can't be
        /// resolved or an exception is logged. A non-empty string is the message to show the user.
        /// </summary>
        private async Task<string> CheckDistance()
        {
            string rgnReturn = string.Empty;
            try
            {
                var geocode = new Geocoder();
                // The store address is geocoded only when there is no cached position or its
                // latitude is 0, and the first result is kept in AppSettings for later calls.
                if (AppSettings.PositionStoreCurrent == null || AppSettings.PositionStoreCurrent.Value.Latitude == 0 || AppSettings.PositionStoreCurrent.Value.Latitude == 0)
                {
                    var kqPositions = await geocode.GetPositionsForAddressAsync(AppSettings.StoreServerCurrent.Address);
                    if (kqPositions != null && kqPositions.Count() > 0)
                    {
                        AppSettings.PositionStoreCurrent = kqPositions.FirstOrDefault();
                    }
                }
                if (AppSettings.PositionStoreCurrent != null && AppSettings.PositionStoreCurrent.Value.Latitude != 0 && AppSettings.PositionStoreCurrent.Value.Latitude != 0)
                {
                    var kqPositions = await geocode.GetPositionsForAddressAsync(GetFullAddress());
                    if (kqPositions != null && kqPositions.Count() > 0)
                    {
                        // DeliveryDistanceUnit 0 means miles, and any other value means
                        // kilometres. DeliveryRegionValue is compared in that same unit.
                        var distance = Location.CalculateDistance(AppSettings.PositionStoreCurrent.Value.Latitude, AppSettings.PositionStoreCurrent.Value.Longitude, kqPositions.FirstOrDefault().Latitude, kqPositions.FirstOrDefault().Longitude, AppSettings.DeliveryDistanceUnit == 0 ? DistanceUnits.Miles : DistanceUnits.Kilometers);
                        // The comparison is strict, so a distance equal to the limit is accepted.
                        // For example, 5.2 miles against a limit of 5 produces the boundary
                        // message.
                        if (distance > AppSettings.DeliveryRegionValue.ParseDouble())
                        {
                            rgnReturn = $"Distance of {distance.ToString(constFormat.GetFormatNumber())}{(AppSettings.DeliveryDistanceUnit == 0 ? " miles" : "km")} is out of boundary of delivery ({AppSettings.DeliveryRegionValue.ParseDouble().ToString(constFormat.GetFormatNumber())}{(AppSettings.DeliveryDistanceUnit == 0 ? " miles" : "km")} max)";
                        }
                    }
                    else
                    {
                        // This message is given only when the customer's address returns no
                        // geocode result.
                        rgnReturn = "Unable to delivery. Your address is Invalid";
                    }
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("CheckDistance on PaymentDeliveryModel", ex.Message);
            }
            return rgnReturn;
        }
        /// <summary>
        /// Joins the address fields into one line for geocoding. City and State are each preceded
        /// by ", ", and ZipCode by a single space. A separator is added only when text already
        /// comes before it. For example, Street "A St", City "B", State "C" and ZipCode "1" give "A
        /// St, B, C 1". With an empty Street, the result is "B, C 1" with no leading comma.
        /// </summary>
        private string GetFullAddress()
        {
            string fullAddress = Street.Trim();
            if (!string.IsNullOrEmpty(City))
            {
                if (!string.IsNullOrEmpty(fullAddress))
                {
                    fullAddress += ", ";
                }
                fullAddress += City.Trim();
            }
            if (!string.IsNullOrEmpty(State))
            {
                if (!string.IsNullOrEmpty(fullAddress))
                {
                    fullAddress += ", ";
                }
                fullAddress += State.Trim();
            }
            if (!string.IsNullOrEmpty(ZipCode))
            {
                if (!string.IsNullOrEmpty(fullAddress))
                {
                    fullAddress += " ";
                }
                fullAddress += ZipCode.Trim();
            }
            return fullAddress;
        }
        /// <summary>
        /// Callers don't wait for the save, because the method is async void. Exceptions from the
        /// update call are caught and logged here.
        /// </summary>
        private async void UpdateInfoUser()
        {
            try
            {
                // A null user ID becomes Guid.Empty through GetValueOrDefault, so guests and users
                // without an ID are skipped.
                if (AppSettings.UserInfo.UserID.GetValueOrDefault() == Guid.Empty)
                    return;

                {
                    // Fields are compared after trimming, so changes in whitespace alone don't
                    // cause a save. A null value and an empty string still count as different.
                    if (AppSettings.UserInfo.PhoneNumber?.Trim() != Phone?.Trim() ||
                        AppSettings.UserInfo.Address?.Trim() != Street?.Trim() ||
                        AppSettings.UserInfo.City?.Trim() != City?.Trim() ||
                        AppSettings.UserInfo.State?.Trim() != State?.Trim() ||
                        AppSettings.UserInfo.ZipCode?.Trim() != ZipCode?.Trim())
                    {
                        // IsChangeAvatar is cleared so this save sends only contact changes. A field
                        // left unset stays null.
                        AppSettings.UserInfo.IsChangeAvatar = false;
                        AppSettings.UserInfo.Address = Street?.Trim();
                        AppSettings.UserInfo.City = City?.Trim();
                        AppSettings.UserInfo.State = State?.Trim();
                        AppSettings.UserInfo.ZipCode = ZipCode?.Trim();
                        AppSettings.UserInfo.PhoneNumber = Phone?.Trim();
                        // The profile in AppSettings is changed before the service call, so the
                        // local copy holds the new values even if the update fails.
                        await LoginService.Update(AppSettings.UserInfo);
                    }
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("UpdateInfoUser on PaymentDeliveryModel", ex.Message);
            }
        }
        #endregion
    }
}
