using valreza.AF.Core.Services;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices.Addresses
{
    /// <summary>
    /// Provides full text search for sender recognition.
    /// </summary>
    public interface ISenderOnFullTextRecognizer : IService
    {
        /// <summary>
        /// Save sender-address-data to container. Uses levenshtein algorithm and also
        /// tries to find place by zip if it exists.
        /// </summary>
        /// <param name="recognitionContainer">The container for recognition process.</param>
        void Recognize(RecognitionContainer recognitionContainer);
    }
}
