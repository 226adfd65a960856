/*
 * Runs DMS fingerprint recognition on a recognition document, using OCR results, an analyzer, a
 * vector configuration and two fingerprint lists. It can also reset the DMS fingerprints stored on
 * a document.
 */
using System.Collections.Generic;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.Learning.Domain.Entities.Fingerprints;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices.Fingerprints
{
    public interface IDmsFingerprintRecognitionService 
    {
        /// <summary>
        /// The caller passes forceRecognition as a flag along with the document and the recognition
        /// container. The outcome comes back as IFingerprintDocumentResults.
        /// </summary>
        IFingerprintDocumentResults RunDmsFingerprintRecognition(MultiPageResultReader ocrResults,
                                                                 ISimpleDmsFingerprintAnalyzerService analyzer,
                                                                 VectorFingerprintConfiguration config,
                                                                 List<Fingerprint> fingerprints,
                                                                 List<DmsFingerprint> dmsFingerprints,
                                                                 RecognitionDocument document,
                                                                 bool forceRecognition,
                                                                 RecognitionContainer container);

        /// <summary>
        /// Takes only the document, so it needs none of the recognition inputs above.
        /// </summary>
        void ResetDmsFingerprints(RecognitionDocument document);
    }
}
