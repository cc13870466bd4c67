/*
 * Wraps a single list of SaleReceipts records, which is null until set.
 */
using SolveTro.Model.Class;
using System.Collections.Generic;

namespace SolveTro.DatasetModels
{
    public class SaleReceiptDatasetModel
    {
        public List<SaleReceipts> SaleReceipts { get; set; }
    }
}
