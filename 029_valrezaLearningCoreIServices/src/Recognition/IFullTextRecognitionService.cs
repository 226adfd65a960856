/*
 * Declares full-text recognition on a RecognitionContainer, with separate entry points for PDF and
 * XML files.
 */
using valreza.AF.Core.Services;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices.Recognition
{
    public interface IFullTextRecognitionService : IService
    {
        void RecognizeForPdfFile(RecognitionContainer recognitionContainer);

        void RecognizeForXmlFile(RecognitionContainer recognitionContainer);
    }
}
