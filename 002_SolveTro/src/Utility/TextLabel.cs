/*
 * Defines a Label subtype that adds no members or behaviour.
 */
using Xamarin.Forms;

namespace SolveTro.Utility
{
    public class TextLabel : Label
    {
    }
}
