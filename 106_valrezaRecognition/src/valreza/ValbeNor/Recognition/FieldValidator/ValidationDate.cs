using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition;
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace valreza.ValbeNor.Recognition.FieldValidator
{
  /// <summary>
  /// Field validator for dates: accepts text (after the pre-correction) that reads as a German or ISO date,
  /// numeric or with the month name, and returns it as dd.MM.yyyy.
  /// </summary>
  [Serializable()]
  public class ValidationDate : FieldValidationBase, ICloneable
  {
    private static readonly string[] formats =
    {
      "d.M.yyyy", "d.M.yy", "d/M/yyyy", "d/M/yy", "d-M-yyyy", "yyyy-M-d", "d. MMMM yyyy", "d.MMMM yyyy", "d MMMM yyyy", "d. MMM yyyy", "d MMM yyyy"
    };

    private static readonly CultureInfo german = new CultureInfo("de-DE");

    /// <summary>
    /// True when the text (without surrounding spaces and a trailing comma or full stop) is a date.
    /// </summary>
    public bool IsValid(string text)
    {
      DateTime date;
      return TryParse(text, out date);
    }

    public override RecognitionResult Validate(AF.Common.PageOcr.OcrItem Item, string Fieldname, bool RemoveStartingChar)
    {
      string text = Item.Text;
      if (preCorrection != null)
        text = preCorrection.Correct(text);

      DateTime date;
      if (!TryParse(text, out date))
        return null;
      return Item.ToRecognitionResult(Fieldname, date.ToString("dd.MM.yyyy", german), RecognitionType.Text);
    }

    private static bool TryParse(string text, out DateTime date)
    {
      date = DateTime.MinValue;
      if (string.IsNullOrEmpty(text))
        return false;
      text = Regex.Replace(text.Trim().TrimEnd(',', '.'), @"\s+", " ");
      return DateTime.TryParseExact(text, formats, german, DateTimeStyles.None, out date)
        || DateTime.TryParseExact(text, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
    }

    public override string ToString()
    {
      return "Date";
    }
  }
}
