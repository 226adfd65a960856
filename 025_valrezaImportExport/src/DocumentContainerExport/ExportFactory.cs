using System;
using valreza.Workflow.Core;

namespace valreza.ImportExport.DocumentContainerExport
{
    /// <summary>
    /// The built-in index-file export of the export station (050) for the profile's data format.
    /// </summary>
    public class ExportFactory
    {
        /// <summary>
        /// Whether a CSV index starts with a row of the field names.
        /// </summary>
        public bool FirstLineContainsNames { get; set; }

        public IDocumentExport CreateExport(ExportDataFormat exportDataFormat)
        {
            switch (exportDataFormat)
            {
                case ExportDataFormat.Flat:
                    return new FlatExport();
                case ExportDataFormat.Ini:
                    return new IniExport();
                case ExportDataFormat.Csv:
                    return new CsvExport { FieldsInFirstRow = FirstLineContainsNames };
                case ExportDataFormat.Xml:
                case ExportDataFormat.Xmladvanced:
                    return new XmlExportToSingleFile();
                default:
                    throw new NotSupportedException("Exportformat " + exportDataFormat + " wird nicht unterstützt");
            }
        }
    }
}
