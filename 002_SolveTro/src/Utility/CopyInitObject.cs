using SolveTro.Utility.Logs;
using System;

namespace SolveTro.Utility
{
    public static class CopyInitObject
    {
        /// <summary>
        /// Copies every readable property of source into the writable property of the same name
        /// and a compatible type on target.
        /// </summary>
        public static void CopyObject<T>(object source, ref T target)
        {
            try
            {
                if (source == null || target == null)
                    return;
                foreach (var property in source.GetType().GetProperties())
                {
                    var targetProperty = target.GetType().GetProperty(property.Name);
                    if (property.CanRead && targetProperty != null && targetProperty.CanWrite && targetProperty.PropertyType.IsAssignableFrom(property.PropertyType))
                    {
                        targetProperty.SetValue(target, property.GetValue(source));
                    }
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("CopyObject On CopyInitObject", ex);
            }
        }
    }
}
