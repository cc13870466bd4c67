using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using Xamarin.Forms.Internals;

namespace SolveTro.ControlUI
{
    /// <summary>
    /// Holds the initial picker selection as a list of strings in the order year, month, day, hour,
    /// minute.
    /// </summary>
    public class DateTimeViewModel: INotifyPropertyChanged
    {
        ObservableCollection<object> _startdate;

        public ObservableCollection<object> StartDate
        {
            get { return _startdate; }
            set { _startdate = value; RaisePropertyChanged("StartDate"); }
        }

        private void RaisePropertyChanged(string name)
        {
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
        /// name cut to three letters.
        /// </summary>
        public DateTimeViewModel()
        {
            ObservableCollection<object> startdate = new ObservableCollection<object>();
            startdate.Add(DateTime.Now.Date.Year.ToString());
            startdate.Add(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(DateTime.Now.Date.Month).Substring(0, 3));
            if (DateTime.Now.Date.Day < 10)
                startdate.Add("0"+DateTime.Now.Date.Day);
            else
                startdate.Add(DateTime.Now.Date.Day.ToString());
            if (DateTime.Now.Hour < 10)
                startdate.Add("0" + DateTime.Now.Hour);
            else
                startdate.Add(DateTime.Now.Hour.ToString());
            if (DateTime.Now.Minute < 10)
                startdate.Add("0" + DateTime.Now.Minute);
            else
                startdate.Add(DateTime.Now.Minute.ToString());
            StartDate = startdate;
        }
    }
}
