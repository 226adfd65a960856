/*
 * Takes an array of OCR words and sets their lines in one call.
 */
namespace valreza.AF.Common.PageOcr
{
    public interface IOcrLineSetter
    {
        void SetLines(OcrItem[] allOcrWords);
    }
}
