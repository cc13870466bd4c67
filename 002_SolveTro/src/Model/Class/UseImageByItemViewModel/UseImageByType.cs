/*
 * Declares an empty class; ItemViewModel holds one as InfoExpand.
 */
namespace SolveTro.Model.Class.UseImageByItemViewModel
{
    public class UseImageByType
    {
    }
}
