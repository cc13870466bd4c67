/*
 * Wraps one integer Version value, which is zero until set.
 */
namespace SolveTro.Model.Class.Global
{
    public class ClsVersion
    {
        public int Version { get; set; }
    }
}
