/*
 * Holds the three lists of a login result side by side: error rows, employees and sessions, each
 * null until assigned.
 */
using SolveTro.Model.RootObject;
using SolveTro.Models;
using System.Collections.Generic;

namespace SolveTro.DatasetModels
{
    public class LoginDatasetModel
    {
        public List<ErrorTable> ERROR_TABLE { get; set; }
        public List<EmployeeModel> Employees { get; set; }
        public List<SessionModel> Session { get; set; }
    }
}
