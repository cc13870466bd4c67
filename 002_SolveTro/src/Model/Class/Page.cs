/*
 * Holds a Begin and End integer pair for a page range; nothing checks their order.
 */
namespace SolveTro.Model.Class
{
    public class Page
    {
        public int Begin { get; set; }
        public int End { get; set; }
    }
}
