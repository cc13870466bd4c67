/*
 * Keeps the same bold-for-main-line rule as its base, under a separate name.
 */
namespace SolveTro.Converters
{
    public class ViewOrder_SubItemToFontAttributeConverter : SOrder_SubItemToFontAttributeConverter
    {
    }
}
