/*
 * Offers a two-column date and time picker whose days and time slots come from lists held in
 * QOrderDBStatic. Delivery has its own lists, and every other order type shares one set. "Now" is
 * the server time from Utility_Common, not the device clock. PopulateDateCollection copies the day
 * list, drops days before the server date and takes the first remaining day's slots from
 * GetTimeByDate, dropping that day too if it has no slots left. When the chosen day changes, the
 * selection handler calls RefreshDateCollection to recompute Time for that day and restores the
 * selection by index. RefreshPopulateDateCollection repeats the full build with the handler
 * detached.
 */
using SolveTro.ObjectStatic;
using SolveTro.Utility;
using SolveTro.Utility.Common;
using Const = SolveTro.Utility.Const;
using SolveTro.Utility.Enum;
using SolveTro.Utility.Logs;
using Syncfusion.SfPicker.XForms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace SolveTro.ControlUI
{
    public class DateTimePickerShortCustomWithCondition : SfPicker
    {
        internal Dictionary<string, string> Months { get; set; }

        public ObservableCollection<object> Date { get; set; }
        internal ObservableCollection<object> Day { get; set; }
        /// <summary>
        /// Time is replaced by a new collection on each rebuild rather than cleared, so Date has to
        /// be refilled afterwards to hold the new object.
        /// </summary>
        internal ObservableCollection<object> Time { get; set; }
        public ObservableCollection<string> Headers { get; set; }

        public DateTimePickerShortCustomWithCondition()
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
            SelectionChanged += DateTimePickerShortCustomWithCondition_SelectionChanged;
        }

        private void DateTimePickerShortCustomWithCondition_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Only pickup and delivery orders react to a day change; any other type returns
                // here.
                bool checkType = (AppSettings.eOrderTypeCurrent == eOrderType.PickUp
                    || AppSettings.eOrderTypeCurrent == eOrderType.Delivery);
                if (!checkType)
                {
                    return;
                }

                Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        if (Date.Count == 2)
                        {
                            bool isDateEqual = false;
                            DateTime NewDate = DateTime.Today;
                            // Parsing follows the same rule as the handler without conditions. A
                            // failed parse yields DateTime.MinValue, which RefreshDateCollection
                            // then raises to the server date.
                            if (e?.OldValue != null && e?.NewValue != null && (e.OldValue as ObservableCollection<object>)?.Count == 2 && (e.NewValue as ObservableCollection<object>)?.Count == 2)
                            {
                                _ = DateTime.TryParse(((ObservableCollection<object>)e.NewValue)[0].ToString(), out NewDate);
                                _ = DateTime.TryParse(((ObservableCollection<object>)e.OldValue)[0].ToString(), out DateTime OldDate);

                                if (NewDate != OldDate)
                                {
                                    isDateEqual = true;
                                }
                            }

                            if (isDateEqual)
                            {
                                // RefreshDateCollection may remove the chosen day from Day when it
                                // has no slots left; the index lookups below then miss and fall
                                // back to 0.
                                RefreshDateCollection(NewDate);
                                ObservableCollection<object> newDate = new ObservableCollection<object>();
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
                                SelectedIndex = newDate;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        BraroLioQOderLogger.Error("DateTimePickerShortCustomWithCondition_SelectionChanged On DateTimePickerShortCustomWithCondition", ex);
                    }
                });
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("DateTimePickerShortCustomWithCondition_SelectionChanged On DateTimePickerShortCustomWithCondition", ex);
            }
        }

        private void PopulateDateCollection()
        {
            try
            {
                
                if(AppSettings.eOrderTypeCurrent == eOrderType.Delivery)
                {
                    // The static list is copied into a new collection, so trimming past days below
                    // leaves DayForPickerDelivery and DayForPicker unchanged.
                    Day = new ObservableCollection<object>(QOrderDBStatic.DayForPickerDelivery);
                }
                else
                {
                    Day = new ObservableCollection<object>(QOrderDBStatic.DayForPicker);
                }
                // Day is nested before it is trimmed; it is the same object, so the removals below
                // still show in Date.
                Date.Add(Day);
                // Every method in this class calls this before reading
                // Utility_Common.DateTimeServer.
                Utility_Common.InitDateTimeFromServer();

                if (Day != null && Day.Count > 0)
                {
                    DateTime dayFirst = DateTime.Now;
                    // An entry that fails to parse leaves DateTime.MinValue, which is before the
                    // server date, so unparseable leading entries are removed too. For example,
                    // with server date the 10th and Day starting 8th, 9th, 10th, the first two are
                    // removed.
                    DateTime.TryParse(Day[0].ToString(), out dayFirst);
                    while (Day.Count > 0 && dayFirst.Date < Utility_Common.DateTimeServer.Date)
                    {
                        Day.RemoveAt(0);
                        DateTime.TryParse(Day.FirstOrDefault()?.ToString(), out dayFirst);
                    }
                }

                // DateTime.Parse throws on an unparseable entry; the exception is caught below and
                // Time is then never added to Date.
                Time = Day.Count > 0 ? GetTimeByDate(DateTime.Parse(Day[0].ToString())) : new ObservableCollection<object>();
                // Only one day is dropped. If today's last slot has passed, today is removed and
                // the next day's slots are used; if that day also has none, Time stays empty.
                if (Time.Count == 0 && Day.Count > 0)
                {
                    Day.RemoveAt(0);

                    Time = Day.Count > 0 ? GetTimeByDate(DateTime.Parse(Day[0].ToString())) : Time;
                }
                Date.Add(Time);
               
                
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("PopulateDateCollection On DateTimePickerShortCustomWithCondition", ex);
            }
        }

        public void RefreshDateCollection(DateTime date)
        {
            try
            {
                Utility_Common.InitDateTimeFromServer();

                if (Day != null && Day.Count > 0)
                {
                    DateTime dayFirst = Utility_Common.DateTimeServer.Date;
                    DateTime.TryParse(Day[0].ToString(), out dayFirst);
                    while (Day.Count > 0 && dayFirst.Date < Utility_Common.DateTimeServer.Date)
                    {
                        Day.RemoveAt(0);
                        DateTime.TryParse(Day.FirstOrDefault()?.ToString(), out dayFirst);
                    }
                }

                // Any day before the server date, including DateTime.MinValue from a failed parse,
                // is raised to the server's current day.
                if (date.Date < Utility_Common.DateTimeServer.Date)
                {
                    date = Utility_Common.DateTimeServer.Date;
                }

                Time = GetTimeByDate(date);
                if (Time.Count == 0)
                {
                    // The day is removed by its string in the date-picker format, which matches
                    // only entries stored in that form. The slots of the first remaining day are
                    // used instead.
                    Day.Remove(date.ToString(Const.constFormat.GetFormatDatePicker()));
                    Time = Day.Count > 0 ? GetTimeByDate(DateTime.Parse(Day[0].ToString())) : Time;
                }
                // While the columns are swapped, any SelectionChanged raised by Clear or Add
                // reaches no handler of this class. The handler is reattached once afterwards.
                SelectionChanged -= DateTimePickerShortCustomWithCondition_SelectionChanged;
                Date.Clear();
                Date.Add(Day);
                Date.Add(Time);
                SelectionChanged += DateTimePickerShortCustomWithCondition_SelectionChanged;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("RefreshDateCollection On DateTimePickerShortCustomWithCondition", ex);
            }
            
           
        }

        public void RefreshPopulateDateCollection()
        {
            try
            {
                SelectionChanged -= DateTimePickerShortCustomWithCondition_SelectionChanged;
                Date.Clear();
                // PopulateDateCollection catches its own exceptions, so the handler is always
                // reattached after it.
                PopulateDateCollection();
                SelectionChanged += DateTimePickerShortCustomWithCondition_SelectionChanged;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("RefreshPopulateDateCollection On DateTimePickerShortCustomWithCondition", ex);
            }

        }

        private ObservableCollection<object> GetTimeByDate(DateTime dateTime)
        {
            try
            {
                Utility_Common.InitDateTimeFromServer();
                ObservableCollection<object> getTimes = new ObservableCollection<object>();
                // Sunday is 0 through Saturday 6, the index into the per-weekday slot lists.
                int DayOfWeek = (int)dateTime.DayOfWeek;

                ObservableCollection<object> TimesWithoutCondition;
                if(AppSettings.eOrderTypeCurrent == eOrderType.Delivery)
                {
                    // For delivery on the server's current day, a non-empty result from
                    // Utility_CheckTime.CheckTimeServer returns no slots, which makes callers drop
                    // that day.
                    if (dateTime.Date == Utility_Common.DateTimeServer.Date && !string.IsNullOrEmpty(Utility_CheckTime.CheckTimeServer(Utility_Common.DateTimeServer, eOrderType.Delivery)))
                    {
                        return getTimes;
                    }
                    TimesWithoutCondition = QOrderDBStatic.DayAndTimesForPickerDelivery[DayOfWeek];
                }
                else
                {
                    TimesWithoutCondition = QOrderDBStatic.DayAndTimesForPicker[DayOfWeek];
                }

                if (dateTime.Date == Utility_Common.DateTimeServer.Date)
                {
                    DateTime nowtime = Utility_Common.DateTimeServer.AddMinutes(AppSettings.eOrderTypeCurrent == eOrderType.PickUp ? AppSettings.TimeForPickUpFromCurrentTime : AppSettings.TimeForDeliveryFromCurrentTime);
                    // The cutoff is formatted with the time-picker format and parsed back, keeping
                    // only the precision that format carries, and is then compared by time of day.
                    // For example, with 20 lead minutes at 10:52 the cutoff is 11:12, so a slot at
                    // 11:10 is dropped and one at 11:15 kept.
                    var NowTimeSample = DateTime.ParseExact(nowtime.ToString(Const.constFormat.GetFormatTimePicker()), Const.constFormat.GetFormatTimePicker(), CultureInfo.InvariantCulture).TimeOfDay;
                    foreach (var item in TimesWithoutCondition)
                    {
                        if (TimeSpan.Compare(DateTime.ParseExact(item.ToString(), Const.constFormat.GetFormatTimePicker(), CultureInfo.InvariantCulture).TimeOfDay, NowTimeSample) >= 0)
                        {
                            getTimes.Add(item);
                        }
                    }
                }
                else
                {
                    // For any other day the static QOrderDBStatic list itself is returned, so Time
                    // then refers to that same instance.
                    getTimes = TimesWithoutCondition;
                }

                return getTimes;
            }
            catch(Exception)
            {
                // Any failure, such as a missing weekday entry or a slot not matching the time
                // format, yields an empty list, which callers treat like a day with no slots left.
                return new ObservableCollection<object>();
            }
        }
    }
}
