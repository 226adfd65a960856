/*
 * Pairs one region-keyword combination with the number of files it matched and a count per doctype
 * Id, as filled in by FpPercentAnalyzer and rated by PercentAnalysisResult.
 */
using System;
using System.Collections.Generic;

namespace valreza.LearningTool.UI.FingerprintControls
{
    [Serializable]
    public class RegionKeywordCombinationResult
    {
        private CaptureThis.Common.Recognition.RegionKeywordCombination combination;
        private int count;

        /// <summary>
        /// Created empty so callers can add counts without assigning a dictionary first.
        /// </summary>
        private Dictionary<int, int> doctypeCounts = new Dictionary<int, int>();

        /// <summary>
        /// Shows the combination's keyword, or a fixed placeholder when the combination or its
        /// keyword is null.
        /// </summary>
        public override string ToString()
        {
            if (this.combination != null && this.combination.Keyword != null)
                return this.combination.Keyword;
            else
                return "leer";
        }

        public CaptureThis.Common.Recognition.RegionKeywordCombination Combination
        {
            get { return combination; }
            set { combination = value; }
        }


        public int Count
        {
            get { return count; }
            set { count = value; }
        }


        public Dictionary<int, int> DoctypeCounts
        {
            get { return doctypeCounts; }
            set { doctypeCounts = value; }
        }
    }
}
