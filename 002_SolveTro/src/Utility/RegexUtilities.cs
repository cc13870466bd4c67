using System.Text.RegularExpressions;

namespace SolveTro.Utility
{
    public static class RegexUtilities
    {
        /// <summary>
        /// Ten digits, optionally led by +1 and grouped 3-3-4 with spaces, dots, dashes or a
        /// bracketed area code, e.g. "(555) 123-4567".
        /// </summary>
        public static bool IsValidPhoneNumber(string phoneNumber)
        {
            return Regex.IsMatch(phoneNumber ?? string.Empty, @"^(\+?1[\s.-]?)?(\(\d{3}\)|\d{3})[\s.-]?\d{3}[\s.-]?\d{4}$");
        }

        public static bool IsValidEmail(string email)
        {
            return Regex.IsMatch(email ?? string.Empty, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        /// <summary>
        /// More than 6 characters with an upper and a lower case letter and a digit, as the
        /// password fields' helper text asks.
        /// </summary>
        public static bool IsValidPassword(string password)
        {
            return Regex.IsMatch(password ?? string.Empty, @"^(?=.*[a-z])(?=.*[A-Z])(?=.*\d).{7,}$");
        }
    }
}
