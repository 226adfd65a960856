/*
 * Runs free-form doctype recognition on a RecognitionContainer, and adds a final doctype result to
 * a RecognitionDocument.
 */
using valreza.AF.Common.PageOcr;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices
{
    public interface IRecognizeFreeFormForDoctype : IService
    {
        void RecognizeFreeFormDoctype(RecognitionContainer container);

        /// <summary>
        /// ocrItem and recognitionResult default to null, so the document and doctype alone are
        /// enough; the parameter named container is a RecognitionDocument.
        /// </summary>
        void AddFinalDoctypeResult(RecognitionDocument container, Doctype recDoctype, OcrItem ocrItem = null, RecognitionResult recognitionResult = null);
    }
}
