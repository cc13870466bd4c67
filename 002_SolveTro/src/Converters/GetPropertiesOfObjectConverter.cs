/*
 * Reads the public property named by the parameter from the bound object by reflection, e.g.
 * parameter Name returns value.Name; a null value, null parameter or unknown property gives null.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SolveTro.Converters
{
    public class GetPropertiesOfObjectConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.GetType().GetProperty(parameter?.ToString() ?? string.Empty)?.GetValue(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
