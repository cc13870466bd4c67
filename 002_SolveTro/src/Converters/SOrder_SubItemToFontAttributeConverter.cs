/*
 * Bolds order lines whose IsItemGroup flag is set, for both ItemViewModel and SaleReceiptDetails;
 * IsMainItem is shared with the text colour converter so font and colour agree.
 */
using System;
using System.Globalization;
using SolveTro.Model.Class;
using SolveTro.Model.CustomObject;
using Xamarin.Forms;

namespace SolveTro.Converters
{
    public class SOrder_SubItemToFontAttributeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return IsMainItem(value) ? FontAttributes.Bold : FontAttributes.None;
        }

        /// <summary>
        /// Main lines (the dish) are bold and black; the modifier lines under them are not.
        /// </summary>
        internal static bool IsMainItem(object value)
        {
            if (value is ItemViewModel item)
                return item.IsItemGroup;
            // Any other type, and null, counts as a sub-item and gets no bold, so a new row type
            // needs a case here to be bolded.
            return value is SaleReceiptDetails detail && detail.IsItemGroup;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
