/*
 * Groups the lists for table errors, receipt IDs, shipping IDs and table-existence results. Each
 * list may be null.
 */
using System.Collections.Generic;

namespace SolveTro.Model.RootObject
{
    public class RootResultReceipt
    {
        public List<ErrorTable> ERROR_TABLE { get; set; }
        public List<ResultReceiptID> ID { get; set; }
        public List<ResultReceiptID> ShippingID { get; set; }
        public List<ResultTableExists> TableExists { get; set; }
    }
}
