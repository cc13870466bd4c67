/*
 * Groups lists of stores, tables and store opening-time details into one object. Any of the lists
 * may be null.
 */
using SolveTro.Models;
using System.Collections.Generic;

namespace SolveTro.Model.RootObject
{
    public class RootModel
    {
        public List<StoreModel> Stores { get; set; }
        public List<Table> Tables { get; set; }
        public List<StoreTimeOpenAndDetail> StoreTimeOpenAndDetails { get; set; }
    }
}
