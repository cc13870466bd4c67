/*
 * Yields true when the value's text equals the parameter's text, e.g. value 2 with parameter "2"
 * gives true; two nulls also count as equal.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SolveTro.Converters
{
    public class SettingButtonTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString() == parameter?.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
