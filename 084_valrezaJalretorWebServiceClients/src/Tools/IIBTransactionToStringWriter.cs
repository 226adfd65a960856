/*
 * Renders an IIBTransaction into an in-memory string through the base class's shared Write
 * routine, for callers that need the report text instead of a file.
 */
using System;
using System.IO;
using System.Text;
using valreza.Jalretor.WebServiceClients.JalretorIIBTransactionService;

namespace valreza.Jalretor.WebServiceClients.Tools
{
    public class IIBTransactionToStringWriter : IIBTransactionToWriterBase
    {
        public string WriteToString(IIBTransaction iibTransaction)
        {
            if (iibTransaction == null)
                throw new ArgumentNullException("iibTransaction");

            StringBuilder sb = new StringBuilder();
            using (StringWriter sw = new StringWriter(sb))
            {
                this.Write(iibTransaction, sw);
                sw.Flush();
                sw.Close();
            }

            // The builder is read after the writer is closed; closing a StringWriter leaves its
            // StringBuilder intact, so the whole report is returned.
            return sb.ToString();
        }
    }
}
