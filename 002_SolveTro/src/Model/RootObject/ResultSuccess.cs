/*
 * Holds a success flag that stays null when no value was set.
 */
namespace SolveTro.Model.RootObject
{
    public class ResultSuccess
    {
        public bool? IsSuccess { get; set; }
    }
}
