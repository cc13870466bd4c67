/*
 * Describes one forced-modifier entry for an item, with its quantity limits and flags all kept as
 * strings; only MaxQty applies a rule when set.
 */
namespace SolveTro.Model
{
    public class ForcedModifier
    {
        public string LevelID { get; set; }
        public string LevelDescription { get; set; }
        public string SubItemID { get; set; }
        public string AllowSkip { get; set; }
        public string FMMultiSelected { get; set; }
        public string IsDefault { get; set; }
        public string ItemID { get; set; }
        public string MinQty { get; set; }
        /// <summary>
        /// MaxQty starts at "1" and its setter turns "0" into "1", so it never holds "0": assigning
        /// "0" reads back "1", while "5", "00", an empty string or null are stored unchanged.
        /// </summary>
        private string _MaxQty = "1";

        public string MaxQty {
            get
            {
                return _MaxQty;
            }
            set
            {
                _MaxQty = (value == "0" ? "1" : value); 
            }
        }
        public string LevelMinQty { get; set; }
        public string LevelMaxQty { get; set; }
        public string JumpWhenMax { get; set; }
        public bool? ShowRequiredNotice { get; set; } = true;
        public bool? ShowMaxModifierNotice { get; set; }
    }
}
