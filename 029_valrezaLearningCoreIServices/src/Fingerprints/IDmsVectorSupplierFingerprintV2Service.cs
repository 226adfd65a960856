/*
 * Supplier counterpart of the vector fingerprint contract. It builds a
 * DmsVectorSupplierFingerprintV2 from keyword OCR items and files, then tests it against a
 * multi-page OCR reader. Six IsMatch overloads vary by optional IDmsParameters, a detailed
 * DmsMatchingResultV2 and an elapsed-time out value.
 */
using System.Collections.Generic;
using valreza.AF.Common.PageOcr;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.Learning.Domain.Entities.Fingerprints;

namespace valreza.Learning.Core.IServices.Fingerprints
{
    public interface IDmsVectorSupplierFingerprintV2Service : IService
    {
        /// <summary>
        /// Takes the DmsParameters type rather than DmsParametersV2, and reports creation time
        /// through the out value.
        /// </summary>
        DmsVectorSupplierFingerprintV2 CreateDmsVectorFingerprintV2(List<OcrItem[]> keywordOcrItems, DmsParameters param, List<string> files, out long CreationTime);

        bool IsMatch(MultiPageResultReader reader, DmsVectorSupplierFingerprintV2 fp, out long time);

        bool IsMatch(MultiPageResultReader reader, out DmsMatchingResultV2 result, bool doComplete, DmsVectorSupplierFingerprintV2 fp, out long time);

        bool IsMatch(MultiPageResultReader reader, IDmsParameters param, DmsVectorSupplierFingerprintV2 fp, out long time);

        bool IsMatch(MultiPageResultReader reader, IDmsParameters param, DmsVectorSupplierFingerprintV2 fp);

        bool IsMatch(MultiPageResultReader reader, DmsVectorSupplierFingerprintV2 fp);

        bool IsMatch(MultiPageResultReader reader, IDmsParameters param, out DmsMatchingResultV2 result, bool doComplete, DmsVectorSupplierFingerprintV2 fp, out long time);

        /// <summary>
        /// Default parameters are returned as DmsParametersV2 even though creation takes
        /// DmsParameters.
        /// </summary>
        DmsParametersV2 GetDefaultParametersV2(DmsParametersV2.ParameterType type);
    }
}
