/*
 * Serializable holder for the outcome of one fingerprint check: the matching percentage, the match
 * flag, the page, the fingerprint id and the combinations that were found.
 */
using System.Collections.Generic;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Fingerprints.Services
{
    [System.Serializable()]
    public class FingerprintResult : IFingerprintResult
    {
        private decimal percent = 0;
        private bool _isMatch;
        private int _fingerprintId;
        public decimal Percent { get => percent; set => percent = value; }

        public bool IsMatch { get => _isMatch; set => _isMatch = value; }
        public int Page { get; set; }
        /// <summary>
        /// The list starts empty, so callers can add combinations without creating it first.
        /// </summary>
        private List<RegionKeywordCombination> _combination = new List<RegionKeywordCombination>();
        public List<RegionKeywordCombination>
            Combination { get => _combination; set => _combination = value; }

        public int FingerprintId { get => _fingerprintId; set => _fingerprintId = value; }
    }
}
