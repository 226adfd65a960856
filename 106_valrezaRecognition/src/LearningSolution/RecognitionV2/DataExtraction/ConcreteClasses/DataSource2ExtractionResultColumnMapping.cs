/*
 * Links one column of a data source, which is found by its key, to one column key of the
 * extraction result row. AddressDataExtractor reads all three keys.
 */
using valreza.Recognition.LearningSolution.RecognitionV2.DataExtraction.Classes;

namespace valreza.Recognition.LearningSolution.RecognitionV2.DataExtraction.ConcreteClasses
{
    public class DataSource2ExtractionResultColumnMapping
    {
        public DataSource2ExtractionResultColumnMapping(string dataSourceKey, string dataSourceColumnKey, string extractionResultRowColumnKey)
        {
            DataSourceKey = dataSourceKey;

            DataSourceColumnKey = dataSourceColumnKey;

            ExtractionResultRowColumnKey = extractionResultRowColumnKey;
        }

        /// <summary>
        /// Matched against IDataSource.Key.
        /// </summary>
        public string DataSourceKey { get; }

        public string DataSourceColumnKey { get; }

        public string ExtractionResultRowColumnKey { get; }
    }
}
