/*
 * Yields true when the value equals the last element of the list passed as parameter, compared
 * with object.Equals; an empty list or a null or non-IList parameter gives false.
 */
using System;
using System.Globalization;
using System.Collections;
using Xamarin.Forms;

namespace SolveTro.Converters
{
    public class LastItemConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return parameter is IList list && list.Count > 0 && Equals(list[list.Count - 1], value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
