/*
 * Data source type that only sets its key; it has no behaviour of its own.
 */
using valreza.Recognition.LearningSolution.RecognitionV2.DataExtraction.BaseClasses;

namespace valreza.Recognition.LearningSolution.RecognitionV2.DataExtraction.ConcreteClasses
{
    public class CsvFileDataSource : DataSourceBase
    {
        public CsvFileDataSource(string key) : base(key)
        {
        }
    }
}
