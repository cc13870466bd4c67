/*
 * Holds a shared Xamarin.Forms colour: ButtonNameTable is plain orange.
 */
using Xamarin.Forms;

namespace SolveTro.Utility
{
    public static class K_Color
    {
        public static readonly Color ButtonNameTable = Color.Orange;
    }
}
