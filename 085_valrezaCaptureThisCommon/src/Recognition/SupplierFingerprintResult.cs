/*
 * Serializable, cloneable fingerprint result that ties a fingerprint id to a supplier fingerprint
 * id. It also holds the region-keyword combinations and an optional conflict result.
 */
using System;
using System.Collections.Generic;

namespace valreza.CaptureThis.Common.Recognition
{
    [Serializable]
    public class SupplierFingerprintResult : ICloneable
    {
        public int FingerprintFingerprintId { get; set; }

        public int SupplierFingerprintId { get; set; }

        public ConflictResult ConflictResult { get; set; }

        private List<RegionKeywordCombination> _combionation = new List<RegionKeywordCombination>();

        public List<RegionKeywordCombination> Combination { get { return _combionation; } set { _combionation = value; } }

        /// <summary>
        /// Deep copy: combinations are cloned into a new list, and the conflict result is cloned
        /// only when present, so a null stays null in the copy.
        /// </summary>
        public object Clone()
        {
            var result = new SupplierFingerprintResult();
            result.FingerprintFingerprintId = FingerprintFingerprintId;
            result.Combination = new List<RegionKeywordCombination>();
            result.SupplierFingerprintId = SupplierFingerprintId;
            foreach (var combo in _combionation)
            {
                result.Combination.Add((RegionKeywordCombination)combo.Clone());
            }
            if (ConflictResult != null)
            {
                result.ConflictResult = (ConflictResult)ConflictResult.Clone();
            }
            return result;
        }
    }
}
