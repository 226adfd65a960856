/*
 * Contract for a letter paper fingerprint that loads pages from a multi-page OCR reader. It finds
 * the vector fingerprint matching a given page against another letter paper fingerprint, and keeps
 * per-fingerprint results in Data.
 */
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Fingerprints;
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices.Fingerprints
{
    public interface ILetterPaperFingerprint
    {
        IDmsVectorFingerprint GetMatchingFingerprint(int page, ILetterPaperFingerprint fp);

        IDmsVectorFingerprint GetMatchingFingerprint(int page, ILetterPaperFingerprint fp, DmsMatchingResultV2 param);

        /// <summary>
        /// Result: Fingerprint, Result, features of page (dpi, resolution, documentId, page, rotation, ...)
        /// </summary>
        Dictionary<IDmsVectorFingerprint, MultiPurposeStorage> Data { get; set; }
        void LoadPages(MultiPageResultReader reader);
    }
}
