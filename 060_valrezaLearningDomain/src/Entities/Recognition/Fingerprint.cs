using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Domain.Entities.Recognition
{
    /// <summary>
    /// Fingerprint of a trained document page: the OCR items it was made from.
    /// </summary>
    [Serializable]
    public class Fingerprint : EntityBase, IFingerprint
    {
        public int ReleaseId { get; set; }

        public string Name { get; set; }

        public int FileId { get; set; }

        public int ProfileId { get; set; }

        public bool Active { get; set; }

        public bool IsDummy { get; set; }

        public bool Deleted { get; set; }

        public OcrItem[] OcrItems { get; set; } = new OcrItem[0];

        /// <summary>
        /// Name of the DMS class for which this fingerprint is the main fingerprint.
        /// </summary>
        public string DmsName { get; set; }

        /// <summary>
        /// The keywords with their regions that make up the fingerprint.
        /// </summary>
        public List<RegionKeywordCombination> Combinations { get; set; } = new List<RegionKeywordCombination>();

        /// <summary>
        /// Share of the combinations (0 to 1) that must be found on a document.
        /// </summary>
        public decimal PercentMatching { get; set; }

        /// <summary>
        /// Number of combinations that suffice for a match whatever their share (0: not used).
        /// </summary>
        public int MustMatchCount { get; set; }

        /// <summary>
        /// The most combinations that can match: all of them.
        /// </summary>
        public int MaxMatchCount => Combinations?.Count ?? 0;

        /// <summary>
        /// With fuzzy matching, combinations not found exactly are searched by similar words once
        /// MatchingFuzzyPercent of them has been found.
        /// </summary>
        public bool FuzzyMatching { get; set; }

        public decimal MatchingFuzzyPercent { get; set; }

        /// <summary>
        /// Keywords may differ by FuzzyKeywordMatchingCount characters, as long as these are at
        /// most FuzzyKeywordMatchingThreshold percent of the keyword.
        /// </summary>
        public bool FuzzyKeywordMatchingEnabled { get; set; }

        public int FuzzyKeywordMatchingCount { get; set; }

        public decimal FuzzyKeywordMatchingThreshold { get; set; }

        /// <summary>
        /// Factors by which a keyword region is enlarged, and the image size it was learnt on.
        /// </summary>
        public double Height { get; set; }

        public double Width { get; set; }

        public int ImageHeight { get; set; }

        public int ImageWidth { get; set; }

        // The result of the last check against a document.
        public List<RegionKeywordCombination> MatchedCombinations { get; set; } = new List<RegionKeywordCombination>();

        public List<RegionKeywordCombination> NotmatchedCombinations { get; set; } = new List<RegionKeywordCombination>();

        public List<RegionKeywordCombination> IntersectionRegions { get; set; } = new List<RegionKeywordCombination>();

        public List<int> MatchedPages { get; set; } = new List<int>();

        /// <summary>
        /// Computes the region in which each keyword is searched: its learnt region enlarged by the
        /// Height and Width factors, within the image size.
        /// </summary>
        public void Initialize()
        {
            foreach (var combination in Combinations)
            {
                combination.ComputedRegion = combination.Region.Enlarge(Height, Width, ImageHeight, ImageWidth);
            }
        }

        public bool ContentsEqual(IFingerprint other)
        {
            return other is Fingerprint fingerprint && Name == fingerprint.Name && OcrItems.SequenceEqual(fingerprint.OcrItems);
        }

        public IEnumerable<OcrItem> GetOcrItems()
        {
            return IsDummy ? Enumerable.Empty<OcrItem>() : OcrItems;
        }

        public object Clone()
        {
            var clone = (Fingerprint)MemberwiseClone();
            clone.OcrItems = (OcrItem[])OcrItems.Clone();
            clone.Combinations = Combinations.Select(c => (RegionKeywordCombination)c.Clone()).ToList();
            return clone;
        }
    }
}
