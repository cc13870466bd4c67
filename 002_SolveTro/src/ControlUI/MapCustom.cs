/*
 * A Xamarin.Forms Map subclass that adds nothing and is usable as a distinct type.
 */
using Xamarin.Forms.Maps;

namespace SolveTro.ControlUI
{
    public class MapCustom : Map
    {
    }
}
