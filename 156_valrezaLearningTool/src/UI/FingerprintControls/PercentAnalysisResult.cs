/*
 * Holds an analysis outcome and turns its raw per-entry counts into ratios.
 * CalculateVariantResults rates each entry against the files other than the checked one.
 * CalculateDoctypeResults rates entries seen under just one doctype against that doctype's file
 * count. Both store a dictionary rebuilt from the entries sorted by descending ratio.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Doctypes;

namespace valreza.LearningTool.UI.FingerprintControls
{
    [Serializable]
    public class PercentAnalysisResult
    {
        private List<RegionKeywordCombinationResult> results;
        private int fileCount;
        private Dictionary<int, int> doctypeCounts;

        private Dictionary<RegionKeywordCombination, decimal> variantResults;
        private Dictionary<RegionKeywordCombination, decimal> doctypeResults ;


        public List<RegionKeywordCombinationResult> Results
        {
            get { return results; }
            set { results = value; }
        }

        public void CalculateVariantResults()
        {
            var output = new Dictionary<RegionKeywordCombination, decimal>();

            foreach (var result in this.results)
            {
                // A single file leaves no other files to compare with, so the ratio is set to 1
                // rather than dividing by zero.
                if (this.fileCount == 1)
                {
                    output.Add(result.Combination, 1);
                    continue;
                }
                
                // FileCount includes the checked file, so Count 3 with FileCount 7 gives 3/6 =
                // 0.5; two entries with the same Combination make Add throw.
                output.Add(result.Combination, (decimal)result.Count / ((decimal)this.fileCount - 1));
            }

            output = output.OrderByDescending(c => c.Value).ToDictionary(c => c.Key, x => x.Value);

            this.variantResults = output;
        }

        public void CalculateDoctypeResults(Doctype chosenDoctype)
        {
            var output = new Dictionary<RegionKeywordCombination, decimal>();

            // Keeps entries whose count for the chosen doctype is above zero and whose counts for
            // every other doctype are zero; each entry's DoctypeCounts must hold the chosen Id or
            // the indexer throws.
            var distinctResults = results.SelectMany(v => v.DoctypeCounts, (v, x) => new { v, x }).Where(c => c.v.DoctypeCounts[chosenDoctype.Id] > 0 && c.v.DoctypeCounts.Where(d => d.Key != chosenDoctype.Id && d.Value > 0).Count() == 0 ).Select(c => c.v);

            // SelectMany yields an entry once per doctype it lists, so Distinct, comparing by
            // reference here, collapses the repeats.
            distinctResults = distinctResults.Distinct();

            foreach (var result in distinctResults)
            {
                
                

                // DoctypeCounts must hold a nonzero count for the chosen doctype, since decimal
                // division by zero throws.
                output.Add(result.Combination, (decimal)result.Count / (decimal)this.doctypeCounts[chosenDoctype.Id]);
            }
            output = output.OrderByDescending(c => c.Value).ToDictionary(c => c.Key, x => x.Value);

            this.doctypeResults = output;
        }

        public int FileCount
        {
            get { return fileCount; }
            set { fileCount = value; }
        }

        public Dictionary<int, int> DoctypeCounts
        {
            get { return doctypeCounts; }
            set { doctypeCounts = value; }
        }


        public Dictionary<RegionKeywordCombination, decimal> VariantResults
        {
            get { return variantResults; }
            set { variantResults = value; }
        }


        public Dictionary<RegionKeywordCombination, decimal> DoctypeResults
        {
            get { return doctypeResults; }
            set { doctypeResults = value; }
        }
    }
}
