/*
 * Writes one IIBTransaction as a text report to a file in the given directory, named after its
 * barcode with the .dia3 extension, using the base class's shared Write routine.
 */
using System;
using System.IO;
using valreza.Jalretor.WebServiceClients.JalretorIIBTransactionService;

namespace valreza.Jalretor.WebServiceClients.Tools
{
    public class IIBTransactionToFileWriter : IIBTransactionToWriterBase
    {
        public void WriteToFile(string directoryName, IIBTransaction iibTransaction)
        {
            if (iibTransaction == null)
                throw new ArgumentNullException("iibTransaction");

            // StreamWriter(path) replaces any existing file, so two transactions with the same
            // barcode leave only the last report.
            string fileName = Path.Combine(directoryName, iibTransaction.Barcode + ".dia3");
            using (StreamWriter sw = new StreamWriter(fileName))
            {
                this.Write(iibTransaction, sw);
            }
        }
    }
}
