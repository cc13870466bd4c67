/*
 * Disposable repository contract for ForceModifierTemplates records keyed by a string id. It
 * offers list-all, fetch by id, insert, update, delete by id and delete-all; callers should
 * dispose instances after use.
 */
using System;
using System.Collections.Generic;
using SolveTro.Model;

namespace SolveTro.Database.Servcies.Interface
{
    public interface IForceModifierTemplatesRepository: IDisposable
    {
        List<ForceModifierTemplates> GetAllForceModifierTemplatessData();

        ForceModifierTemplates GetForceModifierTemplatesData(string ForceModifierTemplatesID);

        void DeleteAllForceModifierTemplatess();

        void DeleteForceModifierTemplates(string ForceModifierTemplatesID);

        void InsertForceModifierTemplates(ForceModifierTemplates ForceModifierTemplates);

        void UpdateForceModifierTemplates(ForceModifierTemplates ForceModifierTemplates);
    }
}
