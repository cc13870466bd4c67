/*
 * Pairs the receipt-history rows with their sale receipt detail lines for the history view.
 */
using SolveTro.Model.Class;
using SolveTro.Model.Class.History;
using System.Collections.Generic;

namespace SolveTro.Model.RootObject
{
    public class RootViewHistory
    {
        public List<ClsReceiptHistory> SaleReceipts { get; set; }
        public List<SaleReceiptDetails> SaleReceiptDetails { get; set; }
    }
}
