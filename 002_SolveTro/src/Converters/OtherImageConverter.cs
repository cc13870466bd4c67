/*
 * Uses the bound value's text as the image source and falls back to AppSettings.UrlImageMain when
 * the value is null or its text is empty; one-way only.
 */
using System;
using System.Globalization;
using SolveTro.Utility;
using Xamarin.Forms;

namespace SolveTro.Converters
{
    public class OtherImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.IsNullOrEmpty(value?.ToString()) ? AppSettings.UrlImageMain : value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
