/*
 * Contract with one matching call that tests a version-2 vector fingerprint against a multi-page
 * OCR reader, returning detailed results and elapsed time through out values.
 */
using valreza.AF.Common.PageOcr;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.Learning.Domain.Entities.Fingerprints;

namespace valreza.Learning.Core.IServices.Fingerprints
{
    public interface IVectorFingerprintRecognitionService : IService
    {
        bool IsMatch(MultiPageResultReader reader, IDmsParameters param, out DmsMatchingResultV2 result, bool doComplete, DmsVectorFingerprintV2 fp, out long time);
    }
}
