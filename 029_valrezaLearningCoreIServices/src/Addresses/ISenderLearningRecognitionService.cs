using System.Collections.Generic;
using valreza.CaptureThis.Common.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices.Addresses
{
    /// <summary>
    /// Provides methods for sender recognition based address mappings.
    /// </summary>
    public interface ISenderLearningRecognitionService : IAddressRecognitionService
    {
        /// <summary>
        /// Tries to find the sender address. Using the externalNumber to compare against known
        /// address mappings or with recognized ZIP or telephone numbers, subject, and other keywords
        /// and compare them for similarities against known address mappings using the levenshtein distance.
        /// </summary>
        /// <param name="recognitionContainer">The document container, to allow access to the internals of the current document container.</param>
        /// <param name="senderRecognitionSettings">Parameter for fine-tuning the senderRecognition.</param>
        /// <param name="recognitionAddressTypes"></param>
        /// <returns>Returns address resulting in which types of native master data (received, recognized) could be found. Also a list of addressResults.</returns>
        AddressResultContainer Recognize(RecognitionContainer recognitionContainer, SenderRecognitionSettings senderRecognitionSettings, List<OrganizationvalreZaAddressType> recognitionAddressTypes = null);
    }
}
