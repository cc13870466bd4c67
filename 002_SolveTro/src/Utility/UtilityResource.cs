/*
 * Reads the tip color strings from the running Xamarin.Forms application's resources, falling back
 * to "#000000" whenever a read fails.
 */
using SolveTro.Utility.Logs;
using System;
using Xamarin.Forms;

namespace SolveTro.Utility
{
    public class UtilityResource
    {
        /// <summary>
        /// The key is looked up again on every access. A missing key, a null Application.Current,
        /// or a stored value that is not a string throws inside the try and returns "#000000". A
        /// key that holds null returns null.
        /// </summary>
        public static string TipBackgroundColorDefault
        {
            get
            {
                try
                {
                    return (string)Application.Current.Resources["TipBackgroundColorDefault"];
                }
                catch (Exception)
                {
                    return "#000000";
                }
            }
        }
        /// <summary>
        /// Uses the same lookup and fallback as above; the four properties differ only in their
        /// key.
        /// </summary>
        public static string TipBackgroundColorSelected
        {
            get
            {
                try
                {
                    return (string)Application.Current.Resources["TipBackgroundColorSelected"];
                }
                catch (Exception)
                {
                    return "#000000";
                }
            }
        }
        public static string TipFontColorDefault
        {
            get
            {
                try
                {
                    return (string)Application.Current.Resources["TipFontColorDefault"];
                }
                catch (Exception)
                {
                    return "#000000";
                }
            }
        }
        public static string TipFontColorSelected
        {
            get
            {
                try
                {
                    return (string)Application.Current.Resources["TipFontColorSelected"];
                }
                catch (Exception)
                {
                    return "#000000";
                }
            }
        }
    }
}
