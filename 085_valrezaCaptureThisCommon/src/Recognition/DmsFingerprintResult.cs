/*
 * Serializable, cloneable record of one fingerprint comparison. It holds ids, a match flag, a
 * percentage, a page and the region-keyword combinations behind the result.
 */
using valreza.CaptureThis.Common.Fingerprints;
using System;
using System.Collections.Generic;

namespace valreza.CaptureThis.Common.Recognition
{
    [Serializable]
    public class DmsFingerprintResult : ICloneable, IFingerprintResult
    {
        public int FingerprintId { get; set; }
        public int DmsFingerprintId { get; set; }
        public bool IsMatch { get; set; }
        public decimal Percent { get; set; }

        public int Page { get; set; }

        private List<RegionKeywordCombination> _combionation = new List<RegionKeywordCombination>();

        /// <summary>
        /// The setter replaces the list reference. A null list set here makes Clone throw when it
        /// enumerates the list.
        /// </summary>
        public List<RegionKeywordCombination> Combination
        {
            get { return _combionation; }
            set { _combionation = value; }
        }

        /// <summary>
        /// Copies FingerprintId, Percent and IsMatch and builds a new list of cloned combinations,
        /// so edits to the clone's combinations do not reach this instance.
        /// </summary>
        public object Clone()
        {
            var result = new DmsFingerprintResult();
            result.FingerprintId = FingerprintId;
            result.Percent = Percent;
            result.IsMatch = IsMatch;
            result._combionation = new List<RegionKeywordCombination>();
            foreach (var combo in _combionation)
            {
                result._combionation.Add((RegionKeywordCombination)combo.Clone());
            }
            return result;
        }
    }
}
