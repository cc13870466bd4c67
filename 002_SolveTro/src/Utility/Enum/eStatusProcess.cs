/*
 * String constants for the process states None, Pending, Accepted, Rejected and Missed, each value
 * equal to its field name.
 */
namespace SolveTro.Utility.Enum
{
    public class eStatusProcess
    {
        public static readonly string None = "None";
        public static readonly string Pending = "Pending";
        public static readonly string Accepted = "Accepted";
        public static readonly string Rejected = "Rejected";
        public static readonly string Missed = "Missed";


    }
}
