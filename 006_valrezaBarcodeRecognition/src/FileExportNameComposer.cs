/*
 * Supplies the fixed set of name parts offered for export file names: original name, barcode and
 * counter, each with a bracketed token and a sample value.
 */
using System.Collections.Generic;

namespace valreza.BarcodeRecognition
{
    public class FileExportNameComposer
    {
        public List<ExportNameElement> GetElements()
        {
            // A new list is built on each call, so Active changes made on one result do not show
            // up in the next. Every element starts inactive.
            List<ExportNameElement> exportNamList = new List<ExportNameElement>()
                                                        {
                                                            new ExportNameElement("Original Name", "[OriginalName]", "Rechnung"),
                                                            new ExportNameElement("Barcode", "[Barcode]", "ABC-123-abc"),
                                                            new ExportNameElement("Zähler", "[Zähler]", "5")
                                                        };
            return exportNamList;
        }
    }
}
