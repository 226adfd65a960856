/*
 * Implements the fingerprint generator interface without building anything:
 * GenerateDmsVectorFingerprint throws NotSupportedException for every input.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Fingerprints;

namespace valreza.VectorFingerprints.Services
{
    public class DmsVectorFingerprintGenerator : IDmsVectorFingerprintGenerator
    {
        public IDmsVectorFingerprint GenerateDmsVectorFingerprint(List<OcrItem[]> listOfOcrItemsOfDocuments, IDmsParameters param)
        {
            throw new NotSupportedException();
        }
    }
}
