/*
 * Adds nothing to TransactionDetailEntity; it is a distinct type with the same fields.
 */
namespace SolveTro.Model.Class.Payment.Printer
{
    public class TransactionDetailPrinter : TransactionDetailEntity
    {
    }
}
