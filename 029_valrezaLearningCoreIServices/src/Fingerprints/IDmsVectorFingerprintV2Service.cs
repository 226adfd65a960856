/*
 * Contract for building a version-2 vector fingerprint from keyword OCR items and files, matching
 * one against a multi-page OCR reader, and getting default parameter sets by parameter type.
 */
using System.Collections.Generic;
using valreza.AF.Common.PageOcr;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.Learning.Domain.Entities.Fingerprints;

namespace valreza.Learning.Core.IServices.Fingerprints
{
    public interface IDmsVectorFingerprintV2Service : IService
    {
        DmsVectorFingerprintV2 CreateDmsVectorFingerprint(List<OcrItem[]> keywordOcrItems, DmsParametersV2 param, List<string> files, int fpVersion);
        /// <summary>
        /// Takes the profile's parameters plus a flag choosing whether the fingerprint's own
        /// parameters are used when it has them.
        /// </summary>
        DmsMatchingResultV2 IsMatch(MultiPageResultReader reader, IDmsParameters dmsParameterFromProfile, bool useParamFromFingerprintIfAvailable, bool doComplete, DmsVectorFingerprintV2 fingerprint);
        DmsParametersV2 GetDefaultParametersV2(DmsParametersV2.ParameterType type);
    }
}
