/*
 * Returns the text of a Key property found by reflection, such as a grouping's key for a list
 * header; null when the value, the property or its value is missing.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SolveTro.Converters
{
    public class GroupHeaderConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.GetType().GetProperty("Key")?.GetValue(value)?.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
