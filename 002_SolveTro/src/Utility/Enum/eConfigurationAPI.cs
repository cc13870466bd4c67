/*
 * Holds one configuration key, EmailSupport, whose value equals its field name.
 */
namespace SolveTro.Utility.Enum
{
    public class eConfigurationAPI
    {
        public static readonly string EmailSupport = "EmailSupport";
    }
}
