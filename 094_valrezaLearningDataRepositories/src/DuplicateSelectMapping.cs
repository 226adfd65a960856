/*
 * Holds fixed column-name strings as compile-time constants, giving each name one shared spelling.
 */
namespace valreza.Learning.Data.Repositories
{
    internal class DuplicateSelectMapping
    {
        public const string ClientNumberColumn = "ClientNumber";
        public const string BarcodeColumn = "Barcode";
        /// <summary>
        /// From here on, the stored strings are German column names and differ from the English
        /// constant names.
        /// </summary>
        public const string SupplierColumn = "Kreditor";
        public const string InvoiceColumn = "Rechnungsnummer";
        public const string DocumentDateColumn = "Belegdatum";
        public const string AmountColumn = "Umsatz";
    }
}
