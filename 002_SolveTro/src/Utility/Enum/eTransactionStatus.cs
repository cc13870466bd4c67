/*
 * Transaction status codes as short strings, each value equal to its field name. Only FIN is
 * const, so only FIN can be used as a switch case label.
 */
namespace SolveTro.Utility.Enum
{
    public class eTransactionStatus
    {
        public static readonly string OPER = "OPER";
        public const string FIN = "FIN";
        public static readonly string CLO = "CLO";
        public static readonly string SLIPT = "SLIPT";
        public static readonly string CANR = "CANR";
        public static readonly string MER = "MER";
        public static readonly string REMER = "REMER";
        public static readonly string PEN = "PEN";
    }
}
