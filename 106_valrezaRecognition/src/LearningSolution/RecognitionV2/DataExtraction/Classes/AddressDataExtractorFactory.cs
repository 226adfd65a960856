/*
 * Builds an AddressDataExtractor with the given data sources and column mappings already attached,
 * ready to be added to ExtractionManager.DataExtractors.
 */
using System.Collections.Generic;
using valreza.Recognition.LearningSolution.RecognitionV2.DataExtraction.ConcreteClasses;
using valreza.Recognition.LearningSolution.RecognitionV2.DataExtraction.Interfaces;

namespace valreza.Recognition.LearningSolution.RecognitionV2.DataExtraction.Classes
{
    public static class AddressDataExtractorFactory
    {
        public static IDataExtractor Create(List<IDataSource> dataSources, List<DataSource2ExtractionResultColumnMapping> columnMappings)
        {
            var extractor = new AddressDataExtractor();
            // Both lists are copied into the extractor's own lists, so later changes to the
            // caller's lists do not affect it.
            extractor.DataSource2ExtractionResultColumnMappings.AddRange(columnMappings);
            extractor.DataSources.AddRange(dataSources);
            return extractor;
        }
    }
}
