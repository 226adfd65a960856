/*
 * Formats an IIBTransaction as a plain-text report with German labels. It writes header fields
 * (posting period, barcode, document number, date), then one fixed-width row per account
 * assignment. Derived writers supply the TextWriter and own its lifetime.
 */
using System.IO;
using valreza.Jalretor.WebServiceClients.JalretorIIBTransactionService;

namespace valreza.Jalretor.WebServiceClients.Tools
{
    public abstract class IIBTransactionToWriterBase
    {
        protected void Write(IIBTransaction iibTransaction, TextWriter textWriter)
        {
            if (iibTransaction == null)
                throw new System.ArgumentNullException("iibTransaction");

            textWriter.WriteLine("Kopfdaten: ");
            textWriter.WriteLine("Buchungsperiode: {0}", iibTransaction.PostingPeriod);
            textWriter.WriteLine("Barcode:         {0}", iibTransaction.Barcode);
            textWriter.WriteLine("Belegnummer:     {0}", iibTransaction.TransNumber);
            textWriter.WriteLine("Belegdatum:      {0}", iibTransaction.TransDate);
            textWriter.WriteLine();
            textWriter.WriteLine("Buchungssätze: ");
            textWriter.WriteLine("Konto |SteuerCode|Soll     |Haben    |Buchungstext");
            foreach (AccountAssignment accountAssignment in iibTransaction.AccountAssignmentTab)
            {
                // Widths 6, 10, 9 and 9 right-align each value under its header column. Longer
                // values are not cut and push later columns right. The text column has no width
                // and ends the row.
                textWriter.WriteLine("{0,6}|{1,10}|{2,9}|{3,9}|{4}", accountAssignment.AccountNo, accountAssignment.TaxCode, accountAssignment.Debit, accountAssignment.Credit, accountAssignment.Text);
            }
        }
    }
}
