/*
 * Accepts any OCR item that has text: Validate returns null for a null item or empty text, and
 * otherwise a Data result at confidence 100 carrying the item's text unchanged. ToString supplies
 * the display name.
 */
using System;
using System.Xml.Serialization;

using valreza.CaptureThis.Common.Extensions;

using valreza.Recognition.FieldValidator;

using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.PageOcr;

using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition.FieldValidator
{
    /// <summary>
    ///  Validator accepting any non-empty text. Neutral.
    /// </summary>
    [Serializable]
    public class ValidationAnyCharacter : FieldValidationBase
    {
        public override string ToString()
        {
            return "Any Character";
        }
        
        public override RecognitionResult Validate(OcrItem Item, string Fieldname, bool RemoveStartingChar)
        {
            // Null is the rejection value; whitespace-only text still passes, because only null or
            // empty text is checked.
            if (Item == null || string.IsNullOrEmpty(Item.Text))
                return null;
            return Item.ToRecognitionResult(Fieldname, 100, Item.Text, RecognitionType.Data);
        } 
    }
}
