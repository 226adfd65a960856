/*
 * Contract that finds the vector fingerprint matching one page of a letter paper fingerprint,
 * reading from a multi-page OCR reader and returning match details through an out value.
 */
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.Learning.Domain.Entities.Fingerprints;

namespace valreza.Learning.Core.IServices.Fingerprints
{
    public interface ILetterPaperFingerprintService
    {
        IDmsVectorFingerprint GetMatchingFingerprint(int page, LetterPaperFingerprint fp, out LetterPaperFingerprintMatchingResult matchingResult, MultiPageResultReader reader);
    }
}
