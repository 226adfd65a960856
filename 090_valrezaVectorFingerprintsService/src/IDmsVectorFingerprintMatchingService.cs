using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.Learning.Domain.Entities.Fingerprints;
using System.Linq;

namespace valreza.VectorFingerprints.Services
{
    /// <summary>
    /// Contract for matching a multipage scan against one V2 fingerprint.
    /// </summary>
    public interface IDmsVectorFingerprintMatchingService
    {
        /// <summary>
        /// searching for a matching vector fingerprint in a multipage scan with its final result.
        /// </summary>
        /// <param name="reader">contains the ocr items representing a multipage scan</param>
        /// <param name="dmsParameterFromProfile">parameter for vector fingerprint matching creation from profile</param>
        /// <param name="useParamFromFingerprintIfAvailable">if all parameters should be taken from vector fingerprint creation or only complete from profile if missing in fingerprint creation</param>
        /// <param name="doComplete">if only params from fingerprint creation or all params including from profile should be taken</param>
        /// <returns>the result indicationg wheter a vector fingerprint was found or not and the detailed result.</returns>
        DmsMatchingResultV2 IsMatch(
            MultiPageResultReader reader,
            IDmsParameters dmsParameterFromProfile,
            bool useParamFromFingerprintIfAvailable,
            bool doComplete,
            DmsVectorFingerprintV2 fingerprint);
    }
}
