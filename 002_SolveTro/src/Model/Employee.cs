/*
 * Describes an employee as a flat set of properties, stored as a table through sqlite-net with
 * EmployeeID as the primary key. It holds identity and contact fields, pay, break and overtime
 * settings, and store and security-group links, and has no behaviour of its own. Most settings are
 * nullable, so a missing value stays distinct from false or zero.
 */
using System;
using SQLite;

namespace SolveTro.Model
{
    public class Employee
    {
        /// <summary>
        /// EmployeeID has no [AutoIncrement], so the value the caller sets is the one stored, and
        /// two records with the same ID conflict on insert.
        /// </summary>
        [PrimaryKey]
        public int EmployeeID { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeCard { get; set; }
        public string LoginName { get; set; }
        public string LoginPassword { get; set; }
        public double? CommissionRate { get; set; }
        public string EmployeeFirstName { get; set; }
        public string EmployeeMiddleName { get; set; }
        public string EmployeeLastName { get; set; }
        public string EmployeePhone1 { get; set; }
        public string EmployeePhone2 { get; set; }
        public string EmployeeEmail { get; set; }
        public string EmployeeAddress { get; set; }
        public string EmployeeCity { get; set; }
        public string EmployeeState { get; set; }
        public string EmployeeCountry { get; set; }
        public string EmployeeZipCode { get; set; }
        public string Description { get; set; }
        public string FullName { get; set; }
        public string Address { get; set; }
        public  bool? IsSalePerson { get; set; }
        public DateTime BirthDate { get; set; }
        public DateTime StartWorkDate { get; set; }
        public bool? Enable { get; set; }
        public string StoreID { get; set; }
        public string StoreName { get; set; }
        public int ScheduleIndex { get; set; }
        public double? HourlyWage { get; set; }
        public string EmployeeImage { get; set; }
        public bool? IsHourlyWage { get; set; }
        public bool? IsDailyOverTime { get; set; }
        public int? DailyOverTimeWorkedPeriod { get; set; }
        public bool? IsCommission { get; set; }
        public bool? IsPaidRestBreak { get; set; }
        public int? RestBreakWorkedPeriod { get; set; }
        public int? RestBreakLength { get; set; }
        public bool? IsSimpleMealBreak { get; set; }
        public int? MealBreakWorkedPeriod { get; set; }
        public int? MealBreakLength { get; set; }
        public double? HourlyWageOT { get; set; }
        /// <summary>
        /// IsAutoClockOut, IsRestBreak and IsMealBreak are strings, unlike the bool? flags above,
        /// so any text may be stored and nothing here converts it.
        /// </summary>
        public string IsAutoClockOut { get; set; }
        public string MaximumAutoClockOut { get; set; }
        public string IsRestBreak { get; set; }
        public string IsMealBreak { get; set; }
        public int? SecurityGroupID { get; set; } = null;
        public string SecurityGroupName { get; set; }
    }
}
