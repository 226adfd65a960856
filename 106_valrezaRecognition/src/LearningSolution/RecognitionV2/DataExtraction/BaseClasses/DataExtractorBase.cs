/*
 * Base for extractors that fill an ExtractionResultRow from one recognised region, using the data
 * sources and column mappings it holds. Subclasses choose which result columns they may write by
 * filling ResultFields.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.LearningSolution.RecognitionV2.DataExtraction.ConcreteClasses;
using valreza.Recognition.LearningSolution.RecognitionV2.DataExtraction.Interfaces;

namespace valreza.Recognition.LearningSolution.RecognitionV2.DataExtraction.BaseClasses
{
    public abstract class DataExtractorBase : IDataExtractor
    {

        public List<IDataSource> DataSources { get; } = new List<IDataSource>();

        public List<DataSource2ExtractionResultColumnMapping> DataSource2ExtractionResultColumnMappings { get; } =
            new List<DataSource2ExtractionResultColumnMapping>();

        protected List<string> ResultFields { get; } = new List<string>();

        protected DataExtractorBase()
        {
            // The ResultFields initializer has already run here, so the subclass override can add
            // keys even before its own constructor body runs.
            SetResultFields();
        }


        protected abstract void SetResultFields();

        public abstract void RunExtraction(ExtractionResultRow extractionResultRow, RecognitionResult region);
    }
}
