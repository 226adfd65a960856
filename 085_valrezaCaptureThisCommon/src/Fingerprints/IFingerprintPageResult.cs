/*
 * Per-page fingerprint results; only Page is settable, while the list, best-match id and best
 * result are read-only.
 */
using System.Collections.Generic;

namespace valreza.CaptureThis.Common.Fingerprints
{
    public interface IFingerprintPageResult
    {
        List<IFingerprintResult> FingerprintResults { get; }
        int BestMatchingFingerprintId { get; }
        int Page { get; set; }
        IFingerprintResult BestMatchingFingerprintResult { get; }
    }
}
