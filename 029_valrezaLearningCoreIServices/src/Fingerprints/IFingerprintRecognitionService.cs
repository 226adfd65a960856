using valreza.AF.Common.PageOcr;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Core.IServices.Fingerprints
{
    /// <summary>
    /// Character-based fingerprint checks. Each overload reports the matched-character percentage
    /// through an out decimal, whether or not the check succeeds.
    /// </summary>
    public interface IFingerprintRecognitionService : IService
    {
        /// <summary>
        /// Check if the fingerprint matches the OcrItems.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="percentMatching">The percentage of matched characters.</param>
        /// <param name="fingerprint">Fingerprint to check.</param>
        /// <returns>True, if the fingerprint matches the OcrItem array.</returns>
        bool Check(MultiPageResultReader reader, out decimal percentMatching, Fingerprint fingerprint);

        /// <summary>
        /// Check if the fingerprint matches the OcrItems.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="percentMatching">The percentage of matched characters.</param>
        /// <param name="fingerprint">Fingerprint to check.</param>
        /// <param name="fpResult">Contains number of fingerprints, which will be found in this document</param>
        /// <returns>True, if the fingerprint matches the OcrItem array.</returns>
        bool Check(SinglePageResultReader reader, out decimal percentMatching, Fingerprint fingerprint, out SupplierFingerprintResult fpResult);

        /// <summary>
        /// Check if the fingerprint matches the OcrItems.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="percentMatching">The percentage of matched characters.</param>
        /// <param name="fingerprint">Fingerprint to check.</param>
        /// <returns>True, if the fingerprint matches the OcrItem array.</returns>
        bool Check(SinglePageResultReader reader, out decimal percentMatching, Fingerprint fingerprint);
    }
}
