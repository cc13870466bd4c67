/*
 * Defines an Entry subclass that adds nothing to Xamarin.Forms.Entry.
 */
namespace SolveTro.ControlUI
{
    public class SoftkeyboardDisabledEntry: Xamarin.Forms.Entry
    {
    }
}
