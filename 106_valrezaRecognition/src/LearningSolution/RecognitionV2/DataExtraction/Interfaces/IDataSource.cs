using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.Recognition.LearningSolution.RecognitionV2.DataExtraction.Interfaces
{
    /// <summary>
    /// A keyed source of reference values. Extractors find it through a mapping's DataSourceKey and
    /// query its DatabaseSearchCache.
    /// </summary>
    public interface IDataSource
    {
        string Key { get; }

        IDatabaseSearchCache DatabaseSearchCache { get; set; }
    }
}
