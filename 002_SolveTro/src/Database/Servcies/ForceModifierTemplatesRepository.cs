/*
 * ForceModifierTemplates table access over the shared Repository base. Every method forwards
 * there, so a lookup yields the first matching row or the default, and a delete removes all rows
 * with the key.
 */
using SolveTro.Database.Servcies.Interface;
using SolveTro.Model;
using System.Collections.Generic;

namespace SolveTro.Database.Servcies
{
    public class ForceModifierTemplatesRepository : Repository<ForceModifierTemplates>, IForceModifierTemplatesRepository
    {
        /// <summary>
        /// Rows are matched on ForceModifierTemplateID, the string key that the Get and Delete
        /// methods take.
        /// </summary>
        public ForceModifierTemplatesRepository() : base(nameof(ForceModifierTemplates.ForceModifierTemplateID))
        {
        }

        public List<ForceModifierTemplates> GetAllForceModifierTemplatessData()
        {
            return GetAll();
        }

        public ForceModifierTemplates GetForceModifierTemplatesData(string ForceModifierTemplatesID)
        {
            return Get(ForceModifierTemplatesID);
        }

        public void DeleteAllForceModifierTemplatess()
        {
            DeleteAll();
        }

        public void DeleteForceModifierTemplates(string ForceModifierTemplatesID)
        {
            Delete(ForceModifierTemplatesID);
        }

        public void InsertForceModifierTemplates(ForceModifierTemplates ForceModifierTemplates)
        {
            Insert(ForceModifierTemplates);
        }

        /// <summary>
        /// With no mapped primary key, this deletes and reinserts by that key.
        /// </summary>
        public void UpdateForceModifierTemplates(ForceModifierTemplates ForceModifierTemplates)
        {
            Update(ForceModifierTemplates);
        }
    }
}
