// Stand-in for the namespace Syncfusion.SfListView.XForms, which the code imports and uses nothing from.
namespace Syncfusion.SfListView.XForms
{
    public class ListViewNamespace
    {
    }
}
