/*
 * Lists seven element kinds. None has an explicit value, so SWITCHBUTTON is 0 and LISTVIEW is 6.
 */
using SolveTro.Database.Servcies;
using SolveTro.Utility;
using SolveTro.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SolveTro.Models
{
    public enum ElementType
    {
        SWITCHBUTTON,
        DROPDOWN,
        LABEL,
        INPUT,
        INPUTEDITOR,
        POPUP,
        LISTVIEW
    }
}
