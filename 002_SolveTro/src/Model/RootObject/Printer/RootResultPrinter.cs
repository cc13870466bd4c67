/*
 * Holds the list of ObResult rows returned for printer requests.
 */
using SolveTro.Services.BraroLioSMS;
using System.Collections.Generic;

namespace SolveTro.Model.RootObject.Printer
{
    public class RootResultPrinter
    {
        public List<ObResult> ResultPrinter { get; set; }
    }
}
