/*
 * Ignores the bound value and parameter and returns AppSettings.QOrderServiceAddress as read each
 * time the binding converts; binding back throws NotImplementedException.
 */
using System;
using System.Globalization;
using SolveTro.Utility;
using Xamarin.Forms;

namespace SolveTro.Converters
{
    public class CurrentQOrderServiceAddressConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return AppSettings.QOrderServiceAddress;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
