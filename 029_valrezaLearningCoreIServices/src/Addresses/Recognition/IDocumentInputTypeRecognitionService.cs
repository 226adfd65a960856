using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Doctypes;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices.Addresses.Recognition
{
    /// <summary>
    /// Provides the recognition for the <see cref="DocumentInputType"/>.
    /// </summary>
    public interface IDocumentInputTypeRecognitionService : IService
    {
        /// <summary>
        /// Recognizes the <see cref="DocumentInputType"/> by the custom setting, though it sets the received <see cref="RecognitionContainer"/> without 
        /// returning it.
        /// </summary>
        /// <param name="container">The <see cref="RecognitionContainer"/> to be recognized and set.</param>
        void SetDocumentInputTypeByCustomSetting(RecognitionContainer container);

        /// <summary>
        /// Recognizes the <see cref="DocumentInputType"/> for the given <see cref="RecognitionContainer"/>.
        /// </summary>
        /// <param name="container">The <see cref="RecognitionContainer"/> to recognize the <see cref="DocumentInputType"/> for.</param>
        DocumentInputType RecognizeDocumentInputType(RecognitionContainer container);
    }
}
