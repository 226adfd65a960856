using System.Collections.Generic;

namespace valreza.CaptureThis.Common.Fingerprints
{
    /// <summary>
    /// Fingerprint results for a whole document, keyed by page number.
    /// </summary>
    public interface IFingerprintDocumentResults
    {
        Dictionary<int, IFingerprintPageResult> PageResults { get; }
        /// <summary>
        /// Id of the fingerprint that fits best across every page, as opposed to the best on a
        /// single page.
        /// </summary>
        int BestMatchingFingerprintIdForAllPages { get; }
        IFingerprintPageResult BestMatchingFingerprintResultForAllPages { get; }

        /// <summary>
        /// Gets the list of fingerprints matching for all pages.
        /// </summary>
        /// <value>
        /// The list of fingerprints matching for all pages.
        /// </value>
        IList<IFingerprintResult> MatchingFingerprintsForAllPages { get; }
    }
}
