/*
 * Configuration of a CSV datasource. It holds the file naming and location, the encoding code
 * page, the separator and quote characters with their auto-detection switches, the mapping-file
 * extension, and the import rows.
 */
using System.Collections.Generic;

namespace valreza.ImportExport.ExternalDataImport.Model
{
    public class CsvDatasourceImportModel : IDatasourceImportModel
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string FileNamePrefix { get; set; } = "";
        public string FileNameSuffix { get; set; } = "";
        public string FileExtension { get; set; } = "csv";
        public string ImportPath { get; set; }
        public int FileEncodingCodePage { get; set; }
        public char ColumnSeparator { get; set; }
        public char QuoteChar { get; set; }

        public bool AutoDetectColumnSeparator { get; set; } = true;
        public bool AutoDetectQuoteChar { get; set; } = true;
        public string MappingFileExtension { get; set; } = ".mapping";
        public IList<BaseDatasourceRowImportModel> DatasourceRows { get; set; } = new List<BaseDatasourceRowImportModel>();

        /// <summary>
        /// Sets the row's back-reference before adding it. A row placed into DatasourceRows
        /// directly, or into a list assigned later, gets no back-reference.
        /// </summary>
        public void Add(BasicDatasourceRowImportModel row)
        {
            row.DataSource = this;
            DatasourceRows.Add(row);
        }
    }
}
