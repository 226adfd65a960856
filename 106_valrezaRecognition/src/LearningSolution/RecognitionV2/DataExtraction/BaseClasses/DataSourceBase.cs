/*
 * Base for data sources: each has a fixed key, which mappings use to find it, and a search cache
 * that the extractor queries for matching values.
 */
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Recognition.LearningSolution.RecognitionV2.DataExtraction.Interfaces;

namespace valreza.Recognition.LearningSolution.RecognitionV2.DataExtraction.BaseClasses
{
    public abstract class DataSourceBase : IDataSource
    {
        public DataSourceBase(string key)
        {
            Key = key;
        }


        public string Key { get; }

        /// <summary>
        /// Settable so a factory can attach the cache after construction.
        /// </summary>
        public IDatabaseSearchCache DatabaseSearchCache { get; set; }
    }
}
