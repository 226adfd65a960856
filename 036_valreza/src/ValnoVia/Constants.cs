/*
 * Holds the shared field names that the recognition and completion classes look up. It also holds
 * the main doctype names, the names of the invoice number, creditor and amount fields, and a test
 * switch with a sample image path. All members are public static and not readonly, so any code can
 * reassign them at runtime.
 */
namespace valreza.ValnoVia
{
    public static class Constants
    {
        public static string Versicherer_Fieldname = "Versicherer";
        public static string Schadennummer_Fieldname = "Schadennummer";
        public static string DocId_Fieldname = "DokumentId";
        public static string BelegId_Fieldname = "BelegId";
        public static string Sub_Doctype_Fieldname = "Unterdokumenttyp";


        public static bool Test = false;
        
        
        public static string SampleImagePath = "E:\\Projekte\\ValnoVia\\ValnoVia Testbelege\\ValnoVia Testbelege\\gesamt_5-13-001893.pdf";

        /// <summary>
        /// Three names are listed; the array itself is mutable, so entries can be replaced at
        /// runtime.
        /// </summary>
        public static string[] MainDoctypes = {
            "Rechnung",
            "Angebot", 
            "Gutschrift"
            };

        public static string InvoiceNumberFieldName = "InvoiceNumber";
        public static string KreditorFieldName = "Kreditor";
        public static string BetragFieldName = "Gross";


    }
}
