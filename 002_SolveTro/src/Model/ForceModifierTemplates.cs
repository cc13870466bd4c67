/*
 * Holds a named modifier template keyed by a string ID, with its value as one string, a sort order
 * and a last-modified time.
 */
using System;
using SQLite;

namespace SolveTro.Model
{
	public class ForceModifierTemplates
	{
        [PrimaryKey]
		public string ForceModifierTemplateID { get; set; }
        public string ForceModifierTemplateName { get; set; }
        public string ForceModifierTemplateValue { get; set; }
        public int ForceModifierTemplateOrder { get; set; }
        public DateTime LastModifyTime { get; set; }
    }
}
