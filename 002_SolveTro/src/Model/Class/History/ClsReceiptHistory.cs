/*
 * Adds a receipt's detail lines to a sale receipt, plus derived values for showing it in a history
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolveTro.Model.Class.History
{
    public class ClsReceiptHistory : SaleReceipts
    {
        public List<SaleReceiptDetails> ListSaleReceiptDetails { get; set; } = new List<SaleReceiptDetails>();

        public DateTime DateCreatedFormat
        {
            get
            {
                // An unparsable or null DateCreated yields DateTime.MinValue, not an exception.
                DateTime.TryParse(DateCreated, out DateTime date);
                return date;
            }
        }

        public decimal TotalFinal => TotalAmount + SVCFeeAmount;

        public List<SaleReceiptDetails> ListSaleReceiptDetailsItemsParent => ListSaleReceiptDetails?.Where(o => o.IsItemGroup).ToList();

        /// <summary>
        /// 30 per parent line plus 10, e.g. 3 parent lines give 100 and none give 10.
        /// </summary>
        public double HeightListViewItem => (ListSaleReceiptDetailsItemsParent?.Count ?? 0) * 30 + 10;
    }
}
