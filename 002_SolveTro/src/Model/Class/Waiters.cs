/*
 * Wraps a single employee ID string for one waiter.
 */
namespace SolveTro.Model.Class
{
    public class Waiters
    {
        public string EmployeeID { get; set; }
    }
}
