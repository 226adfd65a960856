/*
 * Converts recognition documents into workflow document containers for a profile, and turns single
 * recognition results into document fields. It also writes container values back to a recognition
 * document.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Workflow.Core;

namespace valreza.Learning.Core.IServices.Converter
{
    public interface IRecognitionDocumentToDocumentContainer   
    {
        DocumentContainer Translate(RecognitionDocument recognitionDocumentAsSource, Profile profile);
        /// <summary>
        /// Unlike the first overload, this one also receives an existing container next to the
        /// recognition document.
        /// </summary>
        DocumentContainer Translate(DocumentContainer documentContainer, RecognitionDocument recognitionDocument, Profile profile);
        DocumentField ConvertTo(RecognitionResult recognitionResult, IFieldService fieldService, bool disableAlternatives);

        void WriteBackToRecognitionDocument(DocumentContainer documentContainer,
                                            RecognitionDocument recognitionDocument);
    }
}
