/*
 * Declares a three-state text check for a file: true, false or null.
 */
namespace valreza.OcrRecognition
{
    public interface ITextbasedPDFChecker
    {
        bool? CheckIfPdfHasText(string imageFileName);
    }
}
