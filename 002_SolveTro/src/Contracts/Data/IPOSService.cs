/*
 * Contract to look up a customer by phone number, update a customer and create one; each call
 * takes and returns a DataSet.
 */
using System.Data;
namespace SolveTro.Contracts.Data
{
    public interface IPOSService
    {
        DataSet GetCustomerByNumberPhone(DataSet dsParams);
        DataSet UpdateCustomer(DataSet dsParams);
        DataSet SaveNewCustomer(DataSet dsParams);
    }
}
