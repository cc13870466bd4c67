/*
 * Wraps a single string Result, kept as text rather than as a bool.
 */
namespace SolveTro.Model.RootObject
{
    public class ResultTableExists
    {
        public string Result { get; set; }
    }
}
