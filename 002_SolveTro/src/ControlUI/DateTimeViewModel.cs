/*
 * Builds an initial picker selection of five strings from the device clock: year, month
 * abbreviation, day, hour and minute. It exposes them as StartDate for binding, and each
 * assignment to StartDate raises PropertyChanged under that name.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using Xamarin.Forms.Internals;

namespace SolveTro.ControlUI
{
    public class DateTimeViewModel: INotifyPropertyChanged
    {
        ObservableCollection<object> _startdate;

        public ObservableCollection<object> StartDate
        {
            get { return _startdate; }
            // The notification fires on every set, even when the same collection is assigned
            // again.
            set { _startdate = value; RaisePropertyChanged("StartDate"); }
        }

        private void RaisePropertyChanged(string name)
        {
            // With no subscriber nothing is raised; the constructor's assignment runs before
            // anything can subscribe.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new
                PropertyChangedEventArgs(name));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Seeds the selection from the device clock. Day, hour and minute are zero-padded to two
        /// digits, so 9:05 on the 3rd gives "03", "09" and "05". The month is its current-culture
        /// name cut to at most three letters.
        /// </summary>
        public DateTimeViewModel()
        {
            ObservableCollection<object> startdate = new ObservableCollection<object>();
            DateTime now = DateTime.Now;
            string month = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(now.Date.Month);
            // The year is added without padding, unlike day, hour and minute.
            startdate.Add(now.Date.Year.ToString());
            startdate.Add(month.Substring(0, Math.Min(3, month.Length)));
            if (now.Date.Day < 10)
                startdate.Add("0"+now.Date.Day);
            else
                startdate.Add(now.Date.Day.ToString());
            if (now.Hour < 10)
                startdate.Add("0" + now.Hour);
            else
                startdate.Add(now.Hour.ToString());
            if (now.Minute < 10)
                startdate.Add("0" + now.Minute);
            else
                startdate.Add(now.Minute.ToString());
            StartDate = startdate;
        }
    }
}
