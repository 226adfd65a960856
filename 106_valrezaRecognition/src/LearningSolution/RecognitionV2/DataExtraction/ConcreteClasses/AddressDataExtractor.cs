/*
 * Matches each OCR word or line of a region against the configured data sources and records the
 * matching texts in the address columns of the result row.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Recognition.LearningSolution.RecognitionV2.DataExtraction.BaseClasses;
using valreza.Recognition.LearningSolution.RecognitionV2.DataExtraction.Classes;

namespace valreza.Recognition.LearningSolution.RecognitionV2.DataExtraction.ConcreteClasses
{
    public class AddressDataExtractor : DataExtractorBase
    {

        /// <summary>
        /// Only mappings whose target column is one of these four keys are processed in
        /// RunExtraction; the rest are skipped.
        /// </summary>
        protected override void SetResultFields()
        {
            ResultFields.Add(ExtractionResultColumnKeyNameMapper.Street);
            ResultFields.Add(ExtractionResultColumnKeyNameMapper.ZipCode);
            ResultFields.Add(ExtractionResultColumnKeyNameMapper.City);
            ResultFields.Add(ExtractionResultColumnKeyNameMapper.Country);
        }

        public override void RunExtraction(ExtractionResultRow extractionResultRow, RecognitionResult region)
        {
            // Each inner OCR item's text is tested on its own against every mapping, so a region
            // with three items is looked up up to three times per mapping.
            foreach (OcrItem ocrItem in region.LinkedOcrItem.InnerItems)
            {
                var set = ocrItem.Text;

                foreach (var mapping in DataSource2ExtractionResultColumnMappings)
                {
                    // A mapping to Name, for example, is ignored by this extractor.
                    if (!ResultFields.Contains(mapping.ExtractionResultRowColumnKey))
                    {
                        continue;
                    }

                    // Mappings whose DataSourceKey has no matching source are skipped silently.
                    var dataSource =
                        DataSources.FirstOrDefault(
                            x => x.Key.Equals(mapping.DataSourceKey));

                    if (dataSource == null)
                    {
                        continue;
                    }

                    var extrColIndex = new List<int>();
                    // ContainsColumn fills extrColIndex, which is then passed to GetValues.
                    var valueFound = dataSource.DatabaseSearchCache.ContainsColumn(mapping.DataSourceColumnKey, extrColIndex);
                    if (valueFound)
                    {
                        // A non-empty result means the text was found in that source column.
                        var list = dataSource.DatabaseSearchCache.GetValues(set, extrColIndex, mapping.DataSourceColumnKey, null);

                        if (list.Any())
                        {
                            var col = extractionResultRow.Columns.FirstOrDefault(x => x.Key.Equals(mapping.ExtractionResultRowColumnKey));

                            if (col != null)
                            {
                                // The raw OCR text is stored, not the value the cache returned,
                                // and each text is added only once per column.
                                if (!col.Values.Contains(set))
                                {
                                    col.Values.Add(set);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
