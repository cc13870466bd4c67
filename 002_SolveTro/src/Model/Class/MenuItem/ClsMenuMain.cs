/*
 * Pairs an eMenuMain enum value with a display name for one main menu entry.
 */
using SolveTro.Utility.Enum;

namespace SolveTro.Model.Class.MenuItem
{
    public class ClsMenuMain
    {
        public eMenuMain ID { get; set; }
        public string Name { get; set; }
    }
}
