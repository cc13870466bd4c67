/*
 * Builds the message shown when a pick-up or delivery time can't be accepted, and returns an empty
 * string when the time is fine. CheckTimeServer tests a time against the store's opening hours
 * through Utility_Common. CheckTimeServerDelivery first runs that check on the current server time
 * and then tests the delivery time against the delivery hours. When a check fails, the message is
 * either the generic closed text or a list of that weekday's time ranges, rebuilt on today's
 * server date and formatted with constFormat.GetFormatTimePicker. Any exception is swallowed and
 * also yields an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolveTro.Bootstrap;
using SolveTro.Model;
using SolveTro.Utility.Const;
using SolveTro.Utility.Enum;
using Syncfusion.Data.Extensions;

namespace SolveTro.Utility.Common
{
    public class Utility_CheckTime
    {
        /// <summary>
        /// Returns empty as soon as CheckOpenTimeWithDayHour accepts the time; the branches below
        /// only choose the wording of a rejection.
        /// </summary>
        public static string CheckTimeServer(DateTime PickUpDateTime, eOrderType orderType)
        {

            try
            {
                string Message = string.Empty;
                if (!Utility_Common.CheckOpenTimeWithDayHour(PickUpDateTime, orderType))
                {

                    // When TimeAwaitAccept is positive and the pick-up date is after the server's
                    // current date, the generic PreOrder message is used without looking at that
                    // day's hours.
                    if (AppSettings.TimeAwaitAccept > 0 && Utility_Common.DateTimeServer.Date < PickUpDateTime.Date)
                    {
                        Message = "We're closed now. Please schedule a time and date for a PreOrder";
                    }
                    else
                    {
                        List<StoreTimeOpenAndDetail> getOpenTime = Utility_Common.GetList_OpenTime_ByDayOfWeek(PickUpDateTime.DayOfWeek);
                        // A null list for the weekday gets the generic closed message.
                        if (getOpenTime == null)
                        {
                            Message = "We're closed now. Please schedule a time and date for a PreOrder";
                        }
                        else if (!Utility_Common.CheckOpenCloseWithHour(getOpenTime, PickUpDateTime, orderType == eOrderType.PickUp))
                        {
                            // Reached when CheckOpenCloseWithHour rejects the time; the flag
                            // passed to it is true only for pick-up orders.
                            Message = "We're closed now. Please schedule a time and date for a PreOrder";
                        }
                        else if (getOpenTime.Count == 1)
                        {
                            // With a single range, the wording depends on whether that range is
                            // flagged closed and on where the current server time falls.
                            StoreTimeOpenAndDetail openTime1 = getOpenTime[0];
                            if (openTime1.IsClose.GetValueOrDefault())
                            {
                                Message = "We're closed now. Please schedule a time and date for a PreOrder";
                            }
                            else
                            {
                                // Both ends are built on the server's current date, not the
                                // pick-up date; for example, FromHour 9 and FromMinute 30 give
                                // today at 09:30. A null hour or minute counts as 0.
                                DateTime FromHour1 = Utility_Common.DateTimeServer.Date.AddHours(openTime1.FromHour.GetValueOrDefault()).AddMinutes(openTime1.FromMinute.GetValueOrDefault());
                                DateTime ToHour1 = Utility_Common.DateTimeServer.Date.AddHours(openTime1.ToHour.GetValueOrDefault()).AddMinutes(openTime1.ToMinute.GetValueOrDefault());
                                // If the server clock is outside today's range, the store counts
                                // as closed now. Otherwise the store is open but the requested
                                // time is not, so the hours are listed.
                                if (FromHour1 > Utility_Common.DateTimeServer || ToHour1 < Utility_Common.DateTimeServer)
                                {
                                    Message = "We're closed now. Please schedule a time and date for a PreOrder";
                                }
                                else
                                {
                                    Message = "So sorry! \nThe shop is only open from " + FromHour1.ToString(constFormat.GetFormatTimePicker()) + " to " + ToHour1.ToString(constFormat.GetFormatTimePicker()) + ". \nYour pick up time " + PickUpDateTime.ToString(constFormat.GetFormatTimePicker()) + ".";
                                }
                            }

                        }
                        else if (getOpenTime.Any(o => o.IsClose.GetValueOrDefault()))
                        {
                            // With several ranges, any one flagged closed turns the whole day into
                            // the generic closed message.
                            Message = "We're closed now. Please schedule a time and date for a PreOrder";
                        }
                        else
                        {
                            DateTime timeItemFrom;
                            DateTime timeItemTo;
                            string openTime = string.Empty;

                            // Ranges are sorted by SortStoreOpenTime, with null treated as 0, so
                            // that they are listed in display order; two ranges give two lines.
                            getOpenTime.OrderBy(o => o.SortStoreOpenTime.GetValueOrDefault()).ForEach(p =>
                            {
                                timeItemFrom = Utility_Common.DateTimeServer.Date.AddHours(p.FromHour.GetValueOrDefault()).AddMinutes(p.FromMinute.GetValueOrDefault());
                                timeItemTo = Utility_Common.DateTimeServer.Date.AddHours(p.ToHour.GetValueOrDefault()).AddMinutes(p.ToMinute.GetValueOrDefault());

                                // The newline goes only between entries, so the list has no
                                // leading blank line.
                                if (!string.IsNullOrEmpty(openTime))
                                    openTime += "\n";

                                openTime += timeItemFrom.ToString(constFormat.GetFormatTimePicker()) + " - " + timeItemTo.ToString(constFormat.GetFormatTimePicker());
                            });

                            Message = "So sorry! \nThe shop is only open:\n" + openTime + "\nYour pick up time " + PickUpDateTime.ToString(constFormat.GetFormatTimePicker()) + ".";
                        }
                    }

                }
                return Message;

            }
            catch (Exception )
            {
                // Failures give the same empty string that means "time accepted".
                return string.Empty;
            }
        }
        /// <summary>
        /// Checks a delivery time. The store must first be open right now: the current server time
        /// is checked with the Delivery order type, and any message from that check is returned
        /// unchanged.
        /// </summary>
        public static string CheckTimeServerDelivery(DateTime DeliveryDateTime)
        {
            try
            {
                string Message = string.Empty;

                Message = CheckTimeServer(Utility_Common.DateTimeServer, eOrderType.Delivery);
                if (!string.IsNullOrEmpty(Message))
                    return Message;

                // Only when the delivery hours reject DeliveryDateTime is a message built;
                // otherwise Message stays empty from the check above.
                if (!Utility_Common.CheckDeliveryTimeWithDayHour(DeliveryDateTime))
                {
                   
                    List<StoreTimeDeliveryAndDetail> getOpenTime = Utility_Common.GetList_DeliveryTime_ByDayOfWeek(DeliveryDateTime.DayOfWeek);

                    if (getOpenTime == null)
                    {
                        Message = "We're closed now. Please schedule a time and date for a PreOrder";
                    }
                    else if (!Utility_Common.CheckOpenCloseWithHourDelivery(getOpenTime, DeliveryDateTime))
                    {
                        Message = "We're closed now. Please schedule a time and date for a PreOrder";
                    }
                    else if (getOpenTime.Count == 1)
                    {
                        StoreTimeDeliveryAndDetail openTime1 = getOpenTime[0];
                        if (openTime1.IsClose.GetValueOrDefault())
                        {
                            Message = "We're closed now. Please schedule a time and date for a PreOrder";
                        }
                        else
                        {
                            // Unlike the pick-up path, nothing is compared with the current time
                            // here, so a single open range always lists the delivery hours.
                            DateTime FromHour1 = Utility_Common.DateTimeServer.Date.AddHours(openTime1.FromHour.GetValueOrDefault()).AddMinutes(openTime1.FromMinute.GetValueOrDefault());
                            DateTime ToHour1 = Utility_Common.DateTimeServer.Date.AddHours(openTime1.ToHour.GetValueOrDefault()).AddMinutes(openTime1.ToMinute.GetValueOrDefault());

                            Message = "So sorry! \nThe shop is only delivery from " + FromHour1.ToString(constFormat.GetFormatTimePicker()) + " to " + ToHour1.ToString(constFormat.GetFormatTimePicker()) + ". \nYour delivery time " + DeliveryDateTime.ToString(constFormat.GetFormatTimePicker()) + ".";
                        }

                    }
                    else if (getOpenTime.Any(o => o.IsClose.GetValueOrDefault()))
                    {
                        Message = "We're closed now. Please schedule a time and date for a PreOrder";
                    }
                    else
                    {
                        DateTime timeItemFrom;
                        DateTime timeItemTo;
                        string openTime = string.Empty;

                        // Sorted by SortStoreDeliveryTime, with null treated as 0, and joined one
                        // range per line, as in the pick-up message.
                        getOpenTime.OrderBy(o => o.SortStoreDeliveryTime.GetValueOrDefault()).ForEach(p =>
                        {
                            timeItemFrom = Utility_Common.DateTimeServer.Date.AddHours(p.FromHour.GetValueOrDefault()).AddMinutes(p.FromMinute.GetValueOrDefault());
                            timeItemTo = Utility_Common.DateTimeServer.Date.AddHours(p.ToHour.GetValueOrDefault()).AddMinutes(p.ToMinute.GetValueOrDefault());

                            if (!string.IsNullOrEmpty(openTime))
                                openTime += "\n";

                            openTime += timeItemFrom.ToString(constFormat.GetFormatTimePicker()) + " - " + timeItemTo.ToString(constFormat.GetFormatTimePicker());
                        });

                        Message = "So sorry! \nThe shop is only delivery:\n" + openTime + "\nYour delivery time " + DeliveryDateTime.ToString(constFormat.GetFormatTimePicker()) + ".";
                    }
                }

                return Message;

            }
            catch (Exception )
            {
                // As in CheckTimeServer, an exception is indistinguishable from an accepted time.
                return string.Empty;
            }
        }
    }
}
