/*
 * Contract for recognizing fingerprints on OCR results. It covers a single page checked against a
 * fingerprint list, or a whole multi-page document with a vector fingerprint configuration, plus
 * an empty-result factory and an Initialize entry point.
 */
using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.Learning.Domain.Entities.Fingerprints;
using valreza.AF.Common.PageOcr;

namespace valreza.Learning.Core.IServices.Fingerprints
{
    public interface IFingerprintAnalyzerService : IService
    {
        IFingerprintPageResult Recognize(SinglePageResultReader reader, List<IFingerprint> fingerprints);

        IFingerprintDocumentResults Recognize
            (MultiPageResultReader mulitPageResultReader, List<IFingerprint> fingerprints, VectorFingerprintConfiguration configuration);

        IFingerprintDocumentResults GetEmptyDocumentResults();

        void Initialize();
    }
}
