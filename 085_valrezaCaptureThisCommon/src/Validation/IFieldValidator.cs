/*
 * Validate takes an OCR item, an optional field name and a flag for the starting character, and
 * returns a RecognitionResult; PreCorrection is typed only as object.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.AF.Common.PageOcr;

namespace valreza.CaptureThis.Common.Validation
{
    public interface IFieldValidator
    {
        RecognitionResult Validate(OcrItem Item, string Fieldname = null, bool RemoveStartingChar = false);
        object PreCorrection { get; set; }
        void Initialize();
    }
}
