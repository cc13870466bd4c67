/*
 * Exposes one shared instance of this ResourceDictionary, which declares no entries of its own.
 */
using Xamarin.Forms;

namespace SolveTro.Styles
{
    public class RadioButtonStyles : ResourceDictionary
    {
        public static RadioButtonStyles SharedInstance { get; } = new RadioButtonStyles();
    }
}
