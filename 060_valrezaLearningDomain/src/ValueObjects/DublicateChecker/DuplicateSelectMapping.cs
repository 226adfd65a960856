/*
 * Holds default table-or-view and column names in public mutable fields; Default builds a new
 * instance on each read, so edits to one instance never leak into another.
 */
namespace valreza.Learning.Domain.ValueObjects.DublicateChecker
{
    public class DuplicateSelectMapping
    {
        public string TableOrViewName = "DuplicateRecords";
        public string ClientNoColumn = "ClientNumber";
        public string BarcodeColumn = "Barcode";
        public string SenderColumn = "Kreditor";
        public string DocumentNoColumn = "Rechnungsnummer";
        public string DocumentDateColumn = "Belegdatum";
        public string GrossAmountColumn = "Umsatz";

        public static DuplicateSelectMapping Default
        {
            get { return new DuplicateSelectMapping(); }
        }
    }
}
