using valreza.AF.Common.CSVImportExport;

namespace valreza.VALDERO.InvoiceControl;

/// <summary>
/// Pairs an VALDERO mapping with a CSV import/export field.
/// </summary>
class CustomValrezaValderoMapping
{
    public ValrezaValderoMapping ValrezaValderoMapping { get; set; }
    public CSVImportExportField CSVImportExportField { get; set; }
}
