/*
 * Holds one page's fingerprint results and picks the best of them: among results with
 * FingerprintId above zero and IsMatch true, the highest Percent wins.
 */
using System.Collections.Generic;
using System.Linq;

namespace valreza.CaptureThis.Common.Fingerprints
{
    [System.Serializable()]
    public class FingerprintPageResult : IFingerprintPageResult
    {
        private List<IFingerprintResult> _fingerprintResults;

        /// <summary>
        /// Gets the matching results.
        /// </summary>
        public List<IFingerprintResult> FingerprintResults
        {
            get
            {
                // The list is created on first read, so adding through this getter always works.
                return _fingerprintResults ?? (_fingerprintResults = new List<IFingerprintResult>());
            }
        }

        public int BestMatchingFingerprintId
        {
            get
            {
                var ret = BestMatchingFingerprintResult;
                return ret != null ? ret.FingerprintId : -1;
            }
        }

        public IFingerprintResult BestMatchingFingerprintResult
        {
            get
            {
                // Reads the field directly, so asking for the best result does not allocate the
                // list. On equal Percent the earliest result in the list wins, because the sort is
                // stable.
                if (_fingerprintResults != null && _fingerprintResults.Count > 0)
                {
                    var matchingResults = _fingerprintResults.Where(r => r.FingerprintId > 0 && r.IsMatch);

                    if (matchingResults.Any()) return matchingResults.OrderByDescending(c => c.Percent).First();
                }
                return null;
            }
        }

        public int Page { get; set; }
    }
}
