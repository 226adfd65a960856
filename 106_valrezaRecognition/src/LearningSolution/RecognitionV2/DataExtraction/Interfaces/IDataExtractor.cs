using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.LearningSolution.RecognitionV2.DataExtraction.ConcreteClasses;

namespace valreza.Recognition.LearningSolution.RecognitionV2.DataExtraction.Interfaces
{
    /// <summary>
    /// Contract used by ExtractionManager: each extractor is called once per result row and adds
    /// values to that row based on the region.
    /// </summary>
    public interface IDataExtractor
    {
        List<IDataSource> DataSources { get; }

        List<DataSource2ExtractionResultColumnMapping> DataSource2ExtractionResultColumnMappings { get; }

        void RunExtraction(ExtractionResultRow extractionResultRow, RecognitionResult region);
    }
}
