using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Training;

namespace valreza.Learning.Core.IServices.Training
{
    /// <summary>
    /// Extracts a part of the OCR text following rules learned in training.
    /// </summary>
    public interface ITextExtractor
    {
        /// <summary>
        /// Derives the extraction rules from the field element data or from the pair of original
        /// and modified text.
        /// </summary>
        void SetTextExtractProperties(ITextExtractProperties properties, FieldElementData fieldElementData);
        void SetTextExtractProperties(ITextExtractProperties properties, string originalText, string modifiedText);
        /// <summary>
        /// Returns true if text extract should be executed by checking org and modified text
        /// </summary>
        /// <param name="properties"></param>
        /// <returns></returns>
        bool MustExtract(ITextExtractProperties properties);

        /// <summary>
        /// Applies the rules to the OCR text; check MustExtract before calling.
        /// </summary>
        string ExtractText(string textFromOcr, ITextExtractProperties properties);
    }
}
