using System.Collections.Generic;

namespace valreza.Learning.Domain.Entities.ExternalDataImport.Entities
{
    public class CsvDatasource : IDatasource
    {

        /* User Configurable Params */
        public int Id { get; set; }
        public string Title { get; set; } // Title of import mapping

        public string ImportPath { get; set; } // Import Path, where the .csv is saved

        // Required to find file.
        // Wildcard '*' in prefix and Suffix works as expected
        // Wildcard '*' means there can be anything in ther place of this symbol: no character or letter in one symbol '*' or many symbols
        public string FileNamePrefix { get; set; }
        public string FileNameSuffix { get; set; }
        public string FileExtension { get; set; } // Required for both CSV & Excel
        /// <summary>
        /// Code page number used to pick the text encoding when reading the file.
        /// </summary>
        public int FileEncodingCodePage { get; set; }

        /// <summary>
        /// When true, the separator is detected from the file and ColumnSeparator is presumably
        /// only a fallback.
        /// </summary>
        public bool AutoDetectColumnSeparator { get; set; }
        public char ColumnSeparator { get; set; } //1 character e.g. ;

        /// <summary>
        /// When true, the quote character is detected from the file instead of taken from
        /// QuoteChar.
        /// </summary>
        public bool AutoDetectQuoteChar { get; set; }
        public char QuoteChar { get; set; }  // 1 character e.g. "

        public string MappingFileExtension { get; set; }

        /// <summary>
        /// Starts empty so rows can be added without a null check; the setter can still assign
        /// null.
        /// </summary>
        public IList<CsvDatasourceRow> CsvDatasourceRows { get; set; } = new List<CsvDatasourceRow>();

    }

}
