using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition;
using valreza.Recognition.FieldValidator;
using System;
using System.Text.RegularExpressions;

namespace valreza.ValbeNor.Recognition.FieldValidator
{
  /// <summary>
  /// Accepts the job and order numbers of the ERP: 4 to 12 digits, optionally after a letter prefix of up to 4
  /// letters and a separator (e.g. "AU-102345"), never a date.
  /// </summary>
  [Serializable()]
  public class ValidationERPNo : FieldValidationBase, ICloneable
  {
    ValidationDate dateValidation = new ValidationDate();

    public override RecognitionResult Validate(AF.Common.PageOcr.OcrItem Item, string Fieldname, bool RemoveStartingChar)
    {
      string text = Item.Text.Trim().TrimEnd(',', '.', ':', '-').TrimStart(',', '.', ':', '-', '#');
      if (IsErpNo(text))
        return Item.ToRecognitionResult(Fieldname, 100, text, RecognitionType.Text);

      if (this.PreCorrection != null)
      {
        text = this.preCorrection.Correct(text);
        if (IsErpNo(text))
          return Item.ToRecognitionResult(Fieldname, 80, text, RecognitionType.FieldValidatorPreCorrection);
      }
      return null;
    }

    private bool IsErpNo(string text)
    {
      return Regex.IsMatch(text, @"^([A-Za-z]{1,4}[\-\/ ]?)?\d{4,12}$") && !dateValidation.IsValid(text);
    }

    public override string ToString()
    {
      return "ERP Number";
    }
  }
}
