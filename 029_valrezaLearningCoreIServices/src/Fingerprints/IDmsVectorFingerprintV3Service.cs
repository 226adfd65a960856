/*
 * Contract for creating version-3 vector fingerprints and matching them against a multi-page OCR
 * reader. Version-3 fingerprints are carried in the DmsVectorFingerprintV2 type. The six IsMatch
 * overloads differ in whether parameters are passed explicitly, whether a detailed
 * DmsMatchingResultV2 is returned, and whether elapsed time comes back through an out value.
 */
using System.Collections.Generic;
using valreza.AF.Common.PageOcr;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.Learning.Domain.Entities.Fingerprints;

namespace valreza.Learning.Core.IServices.Fingerprints
{
    public interface IDmsVectorFingerprintV3Service : IService
    {
        /// <summary>
        /// Returns the new fingerprint and reports the time spent creating it through the
        /// CreationTime out value.
        /// </summary>
        DmsVectorFingerprintV2 CreateDmsVectorFingerprintV3(List<OcrItem[]> keywordOcrItems, DmsParametersV2 param,
            List<string> files, out long CreationTime);

        bool IsMatch(MultiPageResultReader reader, DmsVectorFingerprintV2 fp, out long time);

        bool IsMatch(MultiPageResultReader reader, out DmsMatchingResultV2 result, bool doComplete, DmsVectorFingerprintV2 fp, out long time);

        bool IsMatch(MultiPageResultReader reader, DmsParametersV2 param, DmsVectorFingerprintV2 fp, out long time);

        bool IsMatch(MultiPageResultReader reader, DmsParametersV2 param, DmsVectorFingerprintV2 fp);

        bool IsMatch(MultiPageResultReader reader, DmsVectorFingerprintV2 fp);

        /// <summary>
        /// Fullest overload: explicit parameters, a detailed result, the doComplete flag and
        /// elapsed time.
        /// </summary>
        bool IsMatch(MultiPageResultReader reader, DmsParametersV2 param, out DmsMatchingResultV2 result, bool doComplete, DmsVectorFingerprintV2 fp, out long time);
    }
}
