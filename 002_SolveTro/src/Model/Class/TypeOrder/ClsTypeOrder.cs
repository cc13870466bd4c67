/*
 * Pairs an integer key with a name and an image string for one order type choice.
 */
namespace SolveTro.Model.Class.TypeOrder
{
    public class ClsTypeOrder
    {
        public int Key { get; set; }
        public string Name { get; set; }
        public string Image { get; set; }
    }
}
