/*
 * Holds a list of TransactionDetail rows under the singular property name TransactionDetail.
 */
using SolveTro.Model.Class.Payment;
using System.Collections.Generic;

namespace SolveTro.Model.RootObject.Payment
{
    public class RootResultPaymentCreditCard
    {
        public List<TransactionDetail> TransactionDetail { get; set; }
    }
}
