/*
 * Serializable, cloneable holder of a fingerprint id and the region-keyword combinations found for
 * it.
 */
using System;
using System.Collections.Generic;

namespace valreza.CaptureThis.Common.Recognition
{
    [Serializable]
    public class DoctypeFingerprintResult : ICloneable
    {
        public int FingerprintFingerprintId { get; set; }

        private List<RegionKeywordCombination> _combionation = new List<RegionKeywordCombination>();

        public List<RegionKeywordCombination> Combinations { get { return _combionation; } set { _combionation = value; } }

        /// <summary>
        /// Deep copy: the id is copied and each combination is cloned into a fresh list, so the
        /// clone shares no list or combination with this object.
        /// </summary>
        public object Clone()
        {
            var result = new DoctypeFingerprintResult();
            result.FingerprintFingerprintId = FingerprintFingerprintId;
            result._combionation = new List<RegionKeywordCombination>();
            foreach (var combo in _combionation)
            {
                result._combionation.Add((RegionKeywordCombination)combo.Clone());
            }
            return result;
        }
    }
}
