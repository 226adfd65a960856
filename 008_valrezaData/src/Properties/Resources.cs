/*
 * Reads SQL scripts embedded in the assembly under the prefix valreza.Data.Scripts. and returns
 * each as a byte array, loading it anew on every property get.
 */
using System.IO;

namespace valreza.Data.Properties
{
    /// <summary>
    /// The SQL scripts that create the embedded logging, master-data and script databases.
    /// </summary>
    internal static class Resources
    {
        internal static byte[] valreza_invoice_logging
        {
            get { return GetScript("valreza_invoice_logging.sql"); }
        }

        internal static byte[] valreza_Invoice_masterdata
        {
            get { return GetScript("valreza_Invoice_masterdata.sql"); }
        }

        internal static byte[] valreza_invoice_scriptDB
        {
            get { return GetScript("valreza_invoice_scriptDB.sql"); }
        }

        /// <summary>
        /// A name that is not embedded yields a null stream, so the call fails at CopyTo.
        /// </summary>
        private static byte[] GetScript(string name)
        {
            using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("valreza.Data.Scripts." + name))
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                // Returns the bytes exactly as stored, with no text decoding.
                return memory.ToArray();
            }
        }
    }
}
