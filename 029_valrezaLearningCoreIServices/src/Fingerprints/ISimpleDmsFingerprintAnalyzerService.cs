/*
 * Contract for recognizing DmsFingerprint entries in a multi-page OCR document. It takes a vector
 * fingerprint configuration and a RecognitionContainer, and also offers an empty-result factory
 * and an Initialize entry point.
 */
using valreza.AF.Common.PageOcr;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.Learning.Domain.Entities.Fingerprints;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices.Fingerprints
{
    public interface ISimpleDmsFingerprintAnalyzerService : IService
    {
        IFingerprintDocumentResults Recognize(
            MultiPageResultReader mulitPageResultReader, List<DmsFingerprint> fingerprints, VectorFingerprintConfiguration configuration, RecognitionContainer container);

        IFingerprintDocumentResults GetEmptyDocumentResults();

        void Initialize();
    }
}
