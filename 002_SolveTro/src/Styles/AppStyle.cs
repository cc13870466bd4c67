/*
 * Defines a shared uniform Thickness of 2 on every side, named Nano.
 */
using Xamarin.Forms;

namespace SolveTro.Styles
{
    public static class AppStyle
    {
        public static readonly Thickness Nano = new Thickness(2);
    }
}
