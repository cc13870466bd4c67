/*
 * Offers a two-column picker. The first column lists dates from today through 365 days ahead, and
 * the second lists clock times in five-minute steps. The constructor fills the Day and Time
 * collections, nests both inside Date and binds Date as the picker's items source. When the chosen
 * day changes, the selection handler rebuilds Time in place, hiding past slots only for today. It
 * then re-nests the columns through RefreshDateCollection and moves the selection back to matching
 * indexes. The order type and lead minutes are read from AppSettings each time a slot list is
 * built, so each list reflects the settings at that moment.
 */
using SolveTro.Utility;
using SolveTro.Utility.Common;
using Const = SolveTro.Utility.Const;
using SolveTro.Utility.Enum;
using SolveTro.Utility.Logs;
using Syncfusion.SfPicker.XForms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace SolveTro.ControlUI
{
    public class DateTimePickerShortCustom : SfPicker
    {
        internal Dictionary<string, string> Months { get; set; }

        /// <summary>
        /// Holds Day then Time after a full build; the selection handler acts only while it has
        /// exactly two entries.
        /// </summary>
        public ObservableCollection<object> Date { get; set; }
        internal ObservableCollection<object> Day { get; set; }
        internal ObservableCollection<object> Time { get; set; }
        public ObservableCollection<string> Headers { get; set; }

        public DateTimePickerShortCustom()
        {
            Months = new Dictionary<string, string>();
            Date = new ObservableCollection<object>();
            Day = new ObservableCollection<object>();
            Time = new ObservableCollection<object>();
            Headers = new ObservableCollection<string>();
            Headers.Add("Date");
            Headers.Add("Time");

            HeaderText = "Date Time Picker";
            PopulateDateCollection();

            ItemsSource = Date;
            ColumnHeaderText = Headers;

            ShowFooter = true;
            ShowHeader = true;
            ShowColumnHeader = true;
            SelectionChanged += DateTimePickerShortCustom_SelectionChanged;
        }

        private void DateTimePickerShortCustom_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // For any order type other than pickup or delivery the handler returns at once, so
                // Time keeps the list it was built with.
                bool checkType = (AppSettings.eOrderTypeCurrent == eOrderType.PickUp
                    || AppSettings.eOrderTypeCurrent == eOrderType.Delivery);
                if (!checkType)
                {
                    return;
                }

                // The rebuild runs later on the UI thread, and Time and SelectedIndex are changed
                // only there; the event arguments are captured by the closure.
                Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        if (Date.Count == 2)
                        {
                            bool isDateEqual = false;
                            DateTime NewDate = DateTime.Today;
                            // A rebuild needs both the old and the new selection to be two-element
                            // collections. On failure DateTime.TryParse leaves DateTime.MinValue,
                            // so if both day strings fail to parse they compare equal and nothing
                            // is rebuilt.
                            if (e?.OldValue != null && e?.NewValue != null && (e.OldValue as ObservableCollection<object>)?.Count == 2 && (e.NewValue as ObservableCollection<object>)?.Count == 2)
                            {
                                _ = DateTime.TryParse(((ObservableCollection<object>)e.NewValue)[0].ToString(), out NewDate);
                                _ = DateTime.TryParse(((ObservableCollection<object>)e.OldValue)[0].ToString(), out DateTime OldDate);

                                if (NewDate != OldDate)
                                {
                                    // The flag is set when the parsed days differ, so a change
                                    // made only in the time column leaves the Time list untouched.
                                    isDateEqual = true;
                                }
                            }

                            if (isDateEqual)
                            {
                                // Time is cleared and refilled in place, so the same collection
                                // object stays nested in Date.
                                Time.Clear();
                                DateTime time_temp;
                                if (NewDate == DateTime.Today)
                                {
                                    // The cutoff is now plus the pickup or delivery lead minutes,
                                    // with the seconds removed. For example, with 30 lead minutes
                                    // at 14:07:42 the cutoff is 14:37:00, and the first slot
                                    // listed is 14:40.
                                    DateTime nowtime = DateTime.Now.AddMinutes(AppSettings.eOrderTypeCurrent == eOrderType.PickUp ? AppSettings.TimeForPickUpFromCurrentTime : AppSettings.TimeForDeliveryFromCurrentTime);
                                    var NowTimeSample = nowtime.AddSeconds(DateTime.Now.Second * -1);
                                    for (int i = 0; i < 24; i++)
                                    {
                                        for (int j = 0; j < 60; j = j + 5)
                                        {
                                            time_temp = (DateTime.Today.AddHours(i).AddMinutes(j));
                                            // The early return has already made checkType true
                                            // here, so only the cutoff comparison decides which
                                            // slots stay.
                                            if (!checkType || time_temp >= NowTimeSample)
                                            {
                                                Time.Add(time_temp.ToString("h:mm ttt"));
                                            }

                                        }
                                    }
                                }
                                else
                                {
                                    // Any day other than today gets all 24 × 12 = 288 slots, from
                                    // midnight to five minutes before the next midnight.
                                    for (int i = 0; i < 24; i++)
                                    {
                                        for (int j = 0; j < 60; j = j + 5)
                                        {
                                            time_temp = (DateTime.Today.AddHours(i).AddMinutes(j));
                                            Time.Add(time_temp.ToString("h:mm ttt"));
                                        }
                                    }
                                }

                                RefreshDateCollection();
                                ObservableCollection<object> newDate = new ObservableCollection<object>();
                                // Indexes are looked up by value in the rebuilt lists. A time no
                                // longer offered, such as one before today's cutoff, is not found
                                // and falls back to index 0, the first slot.
                                int indexDay = Day.IndexOf(((ObservableCollection<object>)e.NewValue)[0]);
                                int indexTime = Time.IndexOf(((ObservableCollection<object>)e.NewValue)[1]);
                                if (indexDay < 0)
                                {
                                    indexDay = 0;
                                }
                                if (indexTime < 0)
                                {
                                    indexTime = 0;
                                }
                                newDate.Add(indexDay);
                                newDate.Add(indexTime);
                                // SelectedIndex takes a collection of column indexes, day first
                                // and time second.
                                SelectedIndex = newDate;
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        // Errors are logged and swallowed, so a failed rebuild can leave Time
                        // partly filled.
                        BraroLioQOderLogger.Error("DateTimePickerShortCustom_SelectionChanged On DateTimePickerShortCustom", ex);
                    }
                });
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("DateTimePickerShortCustom_SelectionChanged On DateTimePickerShortCustom", ex);
            }
        }

        private void PopulateDateCollection()
        {
            try
            {              
                bool checkType = (AppSettings.eOrderTypeCurrent == eOrderType.PickUp
                    || AppSettings.eOrderTypeCurrent == eOrderType.Delivery);

                // Adds 366 entries, today plus the 365 following days, each as a string in the
                // date-picker format; the handler parses them back with DateTime.TryParse.
                for (int i = 0; i <= 365; i++)
                {
                    Day.Add(DateTime.Today.AddDays(i).ToString(Const.constFormat.GetFormatDatePicker()));
                }

                
                DateTime nowtime = DateTime.Now.AddMinutes(AppSettings.eOrderTypeCurrent == eOrderType.PickUp ? AppSettings.TimeForPickUpFromCurrentTime : AppSettings.TimeForDeliveryFromCurrentTime);
                var NowTimeSample = nowtime.AddSeconds(DateTime.Now.Second * -1);
                for (int i = 0; i < 24; i++)
                {
                    for (int j = 0; j < 60; j = j + 5)
                    {
                        var NewTime = (DateTime.Today.AddHours(i).AddMinutes(j));
                       
                        // When the order type is neither pickup nor delivery every slot is kept.
                        // Otherwise slots before the cutoff are dropped, so late in the day Time
                        // can end up empty.
                        if (!checkType || NewTime >= NowTimeSample)
                        {
                            Time.Add(NewTime.ToString("h:mm ttt"));
                        }
                    }
                }
                // Day goes in first and Time second, matching the Date and Time headers and the
                // index order the handler uses.
                Date.Add(Day);
                Date.Add(Time);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("PopulateDateCollection On DateTimePickerShortCustom", ex);
            }
        }

        public void RefreshDateCollection()
        {
            try
            {
                // Date is cleared and refilled with the current Day and Time objects, so it again
                // holds exactly those two columns in that order.
                Date.Clear();
                Date.Add(Day);
                Date.Add(Time);
                // Removing a handler that is not attached does nothing, so removing before adding
                // leaves it attached exactly once, however often this method is called.
                SelectionChanged -= DateTimePickerShortCustom_SelectionChanged;
                SelectionChanged += DateTimePickerShortCustom_SelectionChanged;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("RefreshDateCollection On DateTimePickerShortCustom", ex);
            }
         
        }
    }
}
