// Stand-in for Syncfusion.XForms.Border (Syncfusion.Core.XForms): the namespace the code imports; a plain content view.
using Xamarin.Forms;

namespace Syncfusion.XForms.Border
{
    public class SfBorder : ContentView
    {
    }
}
