/*
 * Holds one error entry: an error code and a retry flag.
 */
namespace SolveTro.Model.RootObject
{
    public class ErrorTable
    {
        public string ErrorCode { get; set; }
        public bool Retry { get; set; }
    }
}
