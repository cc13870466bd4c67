/*
 * Contract that returns employee and store data as one string.
 */
namespace SolveTro.Contracts.Data
{
    public interface IEmployeeService
    {
        string GetEmployeeAndStore();
    }
}
