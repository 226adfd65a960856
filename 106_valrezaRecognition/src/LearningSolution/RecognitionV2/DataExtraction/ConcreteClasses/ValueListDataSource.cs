/*
 * Data source backed by a value list search cache, as ValueListDataSourceFactory builds it.
 */
using valreza.Recognition.LearningSolution.RecognitionV2.DataExtraction.BaseClasses;

namespace valreza.Recognition.LearningSolution.RecognitionV2.DataExtraction.ConcreteClasses
{
    public class ValueListDataSource : DataSourceBase
    {
        public ValueListDataSource(string key) : base(key)
        {
        }
    }
}
