using System.Collections.Generic;
using valreza.Recognition.LearningSolution.RecognitionV2.DataExtraction.ConcreteClasses;

namespace valreza.Recognition.LearningSolution.RecognitionV2.DataExtraction.Interfaces
{
    /// <summary>
    /// Collection of result rows that ExtractionManager queries to find rows already built for a
    /// given text hash and region type.
    /// </summary>
    public interface IExtractionResult
    {
        bool ContainsRegionWithType(int regionHash, int regionType);

        bool ContainsRegionHash(int hash);

        ExtractionResultRow GetExtractionResultRow(int regionHash, int regionType);

        List<ExtractionResultRow> Rows { get; set; }
    }
}
