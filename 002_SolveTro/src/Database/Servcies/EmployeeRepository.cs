/*
 * Employee table access over the shared Repository base, keyed by the int EmployeeID column. Each
 * method forwards there, so a lookup returns the first matching row or the default, and a delete
 * removes all rows with that id.
 */
using SolveTro.Database.Servcies.Interface;
using SolveTro.Model;
using System.Collections.Generic;

namespace SolveTro.Database.Servcies
{
    public class EmployeeRepository : Repository<Employee>, IEmployeeRepository
    {
        public EmployeeRepository() : base(nameof(Employee.EmployeeID))
        {
        }

        public List<Employee> GetAllEmployeesData()
        {
            return GetAll();
        }

        public Employee GetEmployeeData(int EmployeeID)
        {
            return Get(EmployeeID);
        }

        public void DeleteAllEmployees()
        {
            DeleteAll();
        }

        public void DeleteEmployee(int EmployeeID)
        {
            Delete(EmployeeID);
        }

        public void InsertEmployee(Employee Employee)
        {
            Insert(Employee);
        }

        /// <summary>
        /// Updates by primary key when one is mapped; otherwise replaces the rows by EmployeeID.
        /// </summary>
        public void UpdateEmployee(Employee Employee)
        {
            Update(Employee);
        }
    }
}
