/*
 * Bundles DMS vector fingerprints: a dictionary keyed by int page, plus separate ones for all
 * pages, FingerprintForPage2ff and the first page, with DmsParametersV2 parameters.
 */
using valreza.Recognition.ImproveAndNormalize;
using System.Collections.Generic;

namespace valreza.CaptureThis.Common.Fingerprints
{
    public interface ILetterPaperFingerprint : IFingerprint
    {
        #region Properties

        Dictionary<int, IDmsVectorFingerprint> FingerprintsForPages { get; set; }

        IDmsVectorFingerprint FingerprintForAllPages { get; set; }

        IDmsVectorFingerprint FingerprintForPage2ff { get; set; }

        IDmsVectorFingerprint FingerprintForFirstPage { get; set; }

        DmsParametersV2 Param { get; set; }
        #endregion
    }
}
