/*
 * Gathers one page result per int key and answers document-wide questions by combining them.
 * MatchingFingerprintsForAllPages flattens every page's fingerprint results into one ranked list.
 * BestMatchingFingerprintResultForAllPages picks the page whose own best result scores highest,
 * and BestMatchingFingerprintIdForAllPages reads that page's id.
 */
using System.Collections.Generic;
using System.Linq;

namespace valreza.CaptureThis.Common.Fingerprints
{
    [System.Serializable()]
    public class FingerprintDocumentResults : IFingerprintDocumentResults
    {
        /// <summary>
        /// Readonly, so callers fill this same dictionary in place through PageResults.
        /// </summary>
        private readonly Dictionary<int, IFingerprintPageResult> _pageResults = new Dictionary<int, IFingerprintPageResult>();

        public Dictionary<int, IFingerprintPageResult> PageResults
        {
            get
            {
                return _pageResults;
            }
        }

        /// <summary>
        /// Vereint alle Ergebnisse alle Seiten und gibt die bestpassende Id zurück
        /// </summary>
        /// <value>The best matching fingerprint identifier for all pages.</value>
        public int BestMatchingFingerprintIdForAllPages
        {
            get
            {
                // Returns -1 when no page has a best result with an id above zero.
                var bestResult = BestMatchingFingerprintResultForAllPages;
                return bestResult != null ? bestResult.BestMatchingFingerprintId : -1;
            }
        }

        public IList<IFingerprintResult> MatchingFingerprintsForAllPages
        {
            get
            {
                var allResults = new List<IFingerprintResult>();
                if (_pageResults != null && _pageResults.Count > 0)
                {
                    foreach (var pageResult in _pageResults)
                    {
                        foreach (var singleResult in pageResult.Value.FingerprintResults)
                        {
                            // List.Contains compares with Equals, so the same object listed on two
                            // pages appears once.
                            if(!allResults.Contains(singleResult))
                            {
                                allResults.Add(singleResult);
                            }
                        }
                    }
                }

                // Sorted by Percent, highest first, and the sort is stable, so ties keep their
                // collection order. With no pages the result is an empty list, not null.
                IList<IFingerprintResult> ret = allResults.OrderByDescending(x => x.Percent).ToList();
                return ret;
            }
        }

        public IFingerprintPageResult BestMatchingFingerprintResultForAllPages
        {
            get
            {
                if (_pageResults != null && _pageResults.Count > 0)
                {
                    // Pages whose best id is 0 or less are dropped before ordering. For example,
                    // with page A's best at 0.7 and page B's at 0.9, page B is returned.
                    IEnumerable<IFingerprintPageResult> orderedResults = _pageResults.Where(v => v.Value.BestMatchingFingerprintId > 0).OrderByDescending(v => v.Value.BestMatchingFingerprintResult.Percent).Select(v => v.Value);
                    var bestResult = orderedResults.FirstOrDefault();
                    return bestResult;
                }

                return null;
            }
        }
    }
}
