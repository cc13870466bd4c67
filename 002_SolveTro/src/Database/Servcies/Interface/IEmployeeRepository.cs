using System;
using System.Collections.Generic;
using SolveTro.Model;
namespace SolveTro.Database.Servcies.Interface
{
    /// <summary>
    /// Disposable repository contract for Employee records keyed by an int id: list all, fetch one,
    /// insert, update, delete one or delete all.
    /// </summary>
    public interface IEmployeeRepository: IDisposable
    {
        List<Employee> GetAllEmployeesData();

        Employee GetEmployeeData(int EmployeeID);

        void DeleteAllEmployees();

        void DeleteEmployee(int EmployeeID);

        void InsertEmployee(Employee Employee);

        void UpdateEmployee(Employee Employee);
    }
}
