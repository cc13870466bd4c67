/*
 * Holds a list of TransactionDetail rows under the property name TransactionDetails.
 */
using SolveTro.Model.Class.Payment;
using System.Collections.Generic;

namespace SolveTro.Model.RootObject.Payment
{
    public class RootResultMerchant
    {
        public List<TransactionDetail> TransactionDetails { get; set; }
    }
}
