/*
 * Holds only the session ID string.
 */
namespace SolveTro.Models
{
    public class SessionModel
    {
        public string SessionID { get; set; }
    }
}
