/*
 * Holds an employee's ID, first name and full name as strings.
 */
namespace SolveTro.Models
{
    public class EmployeeModel
    {
        public string EmployeeID { get; set; }
        public string EmployeeFirstName { get; set; }
        public string FullName { get; set; }
    }
}
