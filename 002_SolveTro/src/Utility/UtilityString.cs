/*
 * Capitalizes the first character of a string, logging the error and returning empty on failure.
 */
using SolveTro.Utility.Logs;
using System;

namespace SolveTro.Utility
{
    public class UtilityString
    {
        /// <summary>
        /// Uses the current culture's char.ToUpper, so "hello" becomes "Hello". A null input throws
        /// inside the try, is logged, and yields an empty string.
        /// </summary>
        public static string UpperFirstChar(string _value)
        {
            try
            {
                if (_value.Length == 0)
                    return string.Empty;
                if (_value.Length == 1)
                    return char.ToUpper(_value[0]).ToString();
                return char.ToUpper(_value[0]) + _value.Substring(1);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("UpperFirstChar On UtilityString", ex);
                return string.Empty;
            }
        }
    }
}
