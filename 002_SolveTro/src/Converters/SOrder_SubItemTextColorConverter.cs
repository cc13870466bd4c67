/*
 * Colours an order line black when SOrder_SubItemToFontAttributeConverter.IsMainItem accepts it
 * and gray otherwise, including for null or other types, matching the bold font there.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SolveTro.Converters
{
    public class SOrder_SubItemTextColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return SOrder_SubItemToFontAttributeConverter.IsMainItem(value) ? Color.Black : Color.Gray;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
