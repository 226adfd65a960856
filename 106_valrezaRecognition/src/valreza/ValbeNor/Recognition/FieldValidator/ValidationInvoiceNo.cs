using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.FieldValidator;
using System;
using System.Text.RegularExpressions;

namespace valreza.ValbeNor.Recognition.FieldValidator
{
  /// <summary>
  /// Accepts document numbers (invoice, order, delivery note numbers): digits, optionally with a short letter
  /// prefix or suffix and the separators - . / , never a date or a zip code followed by a city.
  /// </summary>
  [Serializable()]
  public class ValidationInvoiceNo : FieldValidationBase, ICloneable
  {
    ValidationDate dateValidation = new ValidationDate();
    private bool checkNumberPrefix = false;

    private const string regex = @"^([A-Za-z]{1,5}[\-\.\/ ]?)?\d[\dA-Za-z]*([\-\.\/][\dA-Za-z]+){0,4}$";

    public override RecognitionResult Validate(AF.Common.PageOcr.OcrItem Item, string Fieldname, bool RemoveStartingChar)
    {
      string text = Item.Text.TrimEnd(',', '.', '*', '•', '-', ':').TrimStart(',', '.', '*', '•', '-', ':');

      if (checkNumberPrefix)
      {
        // Only text starting with N°, NR or NO counts; the prefix is cut off before the check.
        Match prefix = Regex.Match(text.ToUpper(), @"^(N°|NR\.?|NO\.?)\s*");
        if (!prefix.Success)
          return null;
        text = text.Substring(prefix.Length);
      }

      if (text.Length < 3)
        return null;

      if (IsInvoiceNo(text))
        return Item.ToRecognitionResult(Fieldname, text.Length > 4 ? 100 : 90, text, RecognitionType.Text);

      if (this.PreCorrection != null)
      {
        text = this.preCorrection.Correct(text);
        if (IsInvoiceNo(text))
          return Item.ToRecognitionResult(Fieldname, 80, text, RecognitionType.FieldValidatorPreCorrection);
      }

      return null;
    }

    private bool IsInvoiceNo(string text)
    {
      if (!Regex.IsMatch(text, regex))
        return false;
      // zip code and city, e.g. "12345 Berlin"
      if (Regex.IsMatch(text, @"^\d{5} [A-Za-z]"))
        return false;
      return !dateValidation.IsValid(text);
    }

    public override string ToString()
    {
      return "Invoice Number";
    }

    [SerializeToScript()]
    [ShowConfiguration(typeof(BooleanConfiguration), "", "", "True, if you want to check start strings like No,N°,Nr", 0)]
    public bool CheckNumberPrefix
    {
      get { return this.checkNumberPrefix; }
      set { this.checkNumberPrefix = value; }
    }
  }
}
