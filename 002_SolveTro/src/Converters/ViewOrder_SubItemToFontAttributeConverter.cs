using System;
using System.Globalization;
using Xamarin.Forms;

namespace SolveTro.Converters
{
    public class ViewOrder_SubItemToFontAttributeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return SOrder_SubItemToFontAttributeConverter.IsMainItem(value) ? FontAttributes.Bold : FontAttributes.None;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
