/*
 * Converts any object to a double, decimal or string without throwing. A null value or a failed
 * conversion yields 0 or an empty string.
 */
using SolveTro.Utility.Logs;
using System;

namespace SolveTro.Utility
{
    public static class UtilityParseObject
    {
        /// <summary>
        /// This is an extension method that parses value.ToString() under the current culture's
        /// separators. An input such as "abc" returns 0, which looks the same as a real zero.
        /// </summary>
        public static double ParseDouble(this object value)
        {
            try
            {
                if (value == null)
                    return 0;
                return Double.Parse(value.ToString());
            }
            catch
            {
                return 0;
            }
        }
        /// <summary>
        /// Unlike its siblings, this is not declared as an extension method, so it must be called
        /// on the class.
        /// </summary>
        public static decimal ParseDecimal(object value)
        {
            try
            {
                if (value == null)
                    return 0;
                return Decimal.Parse(value.ToString());
            }
            catch
            {
                return 0;
            }
        }
        public static string ParseString(this object value)
        {
            try
            {
                if (value == null)
                    return string.Empty;
                return value.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
