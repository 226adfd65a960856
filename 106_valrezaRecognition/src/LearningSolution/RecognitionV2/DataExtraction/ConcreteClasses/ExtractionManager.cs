using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.LearningSolution.RecognitionV2.DataExtraction.Interfaces;

namespace valreza.Recognition.LearningSolution.RecognitionV2.DataExtraction.ConcreteClasses
{
    /// <summary>
    /// Runs every registered extractor over each region and gathers one result row per distinct
    /// pair of text hash and FieldId.
    /// </summary>
    public class ExtractionManager
    {
        private readonly List<RecognitionResult> _regions;

        public List<IDataExtractor> DataExtractors { get; } = new List<IDataExtractor>();

        public ExtractionManager(List<RecognitionResult> regions)
        {
            _regions = regions;

        }

        public IExtractionResult RunExtraction()
        {
            IExtractionResult result = new ExtractionResult();


            // An empty region list yields an empty result.
            if (_regions.Any())
            {

                foreach (var region in _regions)
                {
                    ExtractionResultRow row = null;
                    // Regions are identified by the hash of their text, so two regions with the
                    // same text, or with texts whose hashes collide, count as the same region.
                    var hash = region.Text.GetHashCode();
                    var regType = region.FieldId;
                    row = new ExtractionResultRow();
                    row.Hash = hash;
                    row.RegionType = regType;

                    // For example, text "Main St 5" with FieldId 3 and later with FieldId 7: the
                    // second row starts as a copy of the first row's values, takes type 7, and
                    // then runs through the extractors again. A repeat of a pair that is already
                    // present is skipped.
                    if (result.ContainsRegionHash(hash))
                    {
                        if (result.ContainsRegionWithType(hash, regType))
                        {
                            continue;
                        }

                        var tempRow = result.Rows.First(x => x.Hash == hash);
                        row.ImportRow(tempRow);
                        // ImportRow copied the earlier row's type, so the current region's type is
                        // set back here.
                        row.RegionType = regType;
                    }

                    ExtractData(row, region);

                    result.Rows.Add(row);
                }
            }
            else
            {
               
            }

            return result;
        }

        /// <summary>
        /// Run all DataExtractors to gather all possible extractionresults for one value.
        /// </summary>
        /// <param name="extractionResultRow"></param>
        /// <param name="region"></param>
        private void ExtractData(ExtractionResultRow extractionResultRow, RecognitionResult region)
        {
            foreach (var extractor in DataExtractors)
            {
                extractor.RunExtraction(extractionResultRow, region);
            }
        }
    }
}
