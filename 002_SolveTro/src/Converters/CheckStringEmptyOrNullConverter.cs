/*
 * Yields true when the value's ToString text has at least one character, e.g. 0 gives "0" and so
 * true; null or empty text gives false.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SolveTro.Converters
{
    public class CheckStringEmptyOrNullConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !string.IsNullOrEmpty(value?.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
