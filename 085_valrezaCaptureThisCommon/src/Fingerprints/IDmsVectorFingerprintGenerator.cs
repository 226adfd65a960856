/*
 * Builds a single vector fingerprint from a list of OCR item arrays, one array per input, shaped
 * by the given parameters.
 */
using System.Collections.Generic;
using valreza.AF.Common.PageOcr;

namespace valreza.CaptureThis.Common.Fingerprints
{
    /// <summary>
    /// Interface for the IDmsVectorFingerprintGenerator
    /// </summary>
    public interface IDmsVectorFingerprintGenerator
    {
        IDmsVectorFingerprint GenerateDmsVectorFingerprint(List<OcrItem[]> listOfOcrItemsOfDocuments,
                                                           IDmsParameters param);
    }
}
