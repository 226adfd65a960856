/*
 * Provides the odometer-reading format. It parses text into MileageInternalFormat, reports
 * matches, renders values back to text, and clones, compares or translates its own settings. Parse
 * builds NumberStyles and a NumberFormatInfo from ThousandPointStyle, handles an optional "KM"
 * unit when AllowUnit is set, keeps values in 1..MaxValue and rejects too many decimal digits.
 * ToString(object) builds a '#' pattern sized to the value's digit count, with grouping when a
 * style is set. MaxValue, _thousandPointStyle and AllowUnit drive all of this and are copied by
 * Clone and Translate.
 */
using valreza.CaptureIntelligence.Services.OcrNormalizations.NormalizationProvider;
using valreza.CaptureThis.Common.CaptureIntelligence;
using System;
using System.Globalization;
using System.Text;

using IFormatProvider = valreza.Learning.Domain.ValueObjects.CI.IFormatProvider;

namespace valreza.CaptureIntelligence.Services.FormatProvider
{
  [CiFormat("KM-Stand", new[] { CaptureThis.Common.Recognition.LearningFieldType2.AllowRecommendation }, "valreza.LearningTool.UI.CI.MileageControl", "KM-Stand Format"), Serializable]
  public class MileageFormatProvider : FormatProviderBase
  {
    public int MaxValue { get; set; }

    private string _thousandPointStyle;

    public bool AllowUnit { get; set; }

    public string ThousandPointStyle
    {
      get { return _thousandPointStyle; }
      set { _thousandPointStyle = value; }
    }

    public MileageFormatProvider()
    {
      // The default upper bound is 500000. A SimpleMileageNormalizationProvider is registered as
      // the default OCR normalization and marked to run.
      MaxValue = 500000;
      DefaultOcrNormalizations = new System.Collections.Generic.List<Learning.Domain.ValueObjects.CI.OcrNormalizationBase>();
      RunDefaultOcrNormalizations = true;
      DefaultOcrNormalizations.Add(new SimpleMileageNormalizationProvider());
    }

    public override string Name
    {
      // Built from AllowUnit and the style. For example, "." without a unit gives "100.000", and
      // with a unit "100.000 km". Any style other than empty, "," or "." yields "".
      get
      {
        if (!AllowUnit)
        {
          if (string.IsNullOrEmpty(_thousandPointStyle)) return "100000";
          if (_thousandPointStyle.Equals(",")) return "100,000";
          if (_thousandPointStyle.Equals(".")) return "100.000";
        }
        else
        {
          if (string.IsNullOrEmpty(_thousandPointStyle)) return "100000 km";
          if (_thousandPointStyle.Equals(",")) return "100,000 km";
          if (_thousandPointStyle.Equals(".")) return "100.000 km";
        }
        return "";
      }
      set { base.Name = value; }
    }

    // Example with style "." and AllowUnit set: "123.456 km" is uppercased and stripped to
    // "123.456 ". It parses with "." as the group separator to 123456, which is ≤ 500000, and has
    // no ',' decimal part. The result is MileageInternalFormat(123456, "km"). Failing any step
    // returns null.
    public override object Parse(object input)
    {
      var inputString = input as string;

      var numberStyle = BuildNumberStyle();
      var formatInfo = BuildFormatInfo();

      if (!string.IsNullOrEmpty(inputString))
      {
        string unit = null;
        // "KM" is recognised in any case; when AllowUnit is false a "KM" is left in place and
        // int parsing then fails.
        bool hasUnit = inputString.ToUpperInvariant().Contains("KM");

        if (AllowUnit)
        {
          // With AllowUnit set, text lacking a unit is rejected outright.
          if (!hasUnit) return null;

          // The uppercased text is what gets parsed, so "km", "Km" and "KM" are all stripped.
          inputString = inputString.ToUpperInvariant().Replace("KM", "");
          unit = "km";
        }

        int parsedValue;
        // AllowDecimalPoint lets int parsing accept a fraction only when its digits are all zeros.
        // For example, "1234,00" with no style gives 1234, while "1234,5" fails.
        if (int.TryParse(inputString, numberStyle, formatInfo, out parsedValue))
        {

          // Zero is excluded. No sign style is allowed, so negative text does not parse either.
          if (parsedValue > 0 && parsedValue <= MaxValue)
          {
            if (!HasTooManyDecimalCharacters(inputString))
            {
              return new MileageInternalFormat(parsedValue, unit);
            }
          }
        }
      }
      return null;
    }

    private bool HasTooManyDecimalCharacters(string input)
    {
      // Without a style this check never rejects anything.
      if (string.IsNullOrWhiteSpace(input)) return false;

      if (string.IsNullOrWhiteSpace(_thousandPointStyle)) return false;

      // The decimal character is the opposite of the group separator: ',' for ".", otherwise '.'.
      // Example with ",": in "12,345.000" the last '.' is at index 6, leaving 3 digits, so the
      // text is rejected.
      var decimalCharacter = _thousandPointStyle.Equals(".") ? ',' : '.';

      var decimalCharacterPosition = input.LastIndexOf(decimalCharacter);

      if (decimalCharacterPosition >= 0)
      {
        var digitsAfterComma = input.Length - decimalCharacterPosition - 1;

        if (digitsAfterComma > 2) return true;
      }

      return false;
    }

    public override valreza.Learning.Domain.ValueObjects.CI.FormatResult IsMatch(object input)
    {
      var inputString = input as string;

      if (!string.IsNullOrEmpty(inputString))
      {
        var parsedObject = Parse(input);

        if (parsedObject != null)
        {

          // Parse returns either null or a MileageInternalFormat, so this cast holds.
          var mileageInternalFormat = (MileageInternalFormat)parsedObject;

          return new valreza.Learning.Domain.ValueObjects.CI.FormatResult(true, mileageInternalFormat, null);
        }
      }

      return new valreza.Learning.Domain.ValueObjects.CI.FormatResult(false, null, null);
    }

    public override object Clone()
    {
      // Name is assigned through its setter, which writes base.Name.
      var clone = new MileageFormatProvider
        {
          CompletionMask = CompletionMask,
          CultureInfo = CultureInfo,
          Description = Description,
          IsDefault = IsDefault,
          Lcid = Lcid,
          MaxValue = MaxValue,
          Name = Name,
          Sample = Sample,
          _thousandPointStyle = _thousandPointStyle,
          AllowUnit = AllowUnit
        };

      return clone;
    }

    // Example with style "." and value 123456: the pattern is "###,###" and the output is
    // "123.456". " km" is appended when the value carries a unit.
    public override string ToString(object internalObject)
    {
      var formatInfo = BuildFormatInfo();

      var mileageFormat = internalObject as MileageInternalFormat;
      if (mileageFormat != null)
      {
        var mileageValue = mileageFormat.MileageValue;
        var formatString = BuildFormatString(mileageValue);
        var formattedValue = mileageValue.ToString(formatString, formatInfo);

        if (!string.IsNullOrEmpty(mileageFormat.MileageUnit))
          formattedValue += " km";

        return formattedValue;
      }
      return null;
    }

    public override string CreateSampleString(object input)
    {
      if (input == null) return "";

      int parsedValue;
      // Uses the base CultureInfo instead of ThousandPointStyle. The "N" format applies that
      // culture's group separator and default decimal digits.
      if (int.TryParse(input.ToString(), NumberStyles.Number, CultureInfo, out parsedValue))
      {
        if (parsedValue > 0 && parsedValue <= MaxValue)
          return parsedValue.ToString("N", CultureInfo);
      }
      return "";
    }

    public override bool CompareTo(IFormatProvider other)
    {
      if (other == null) return false;
      if (other.GetType() != GetType()) return false;

      var otherMileage = other as MileageFormatProvider;

      if (other.Description != Description) return false;
      if (other.IsDefault != IsDefault) return false;
      if (other.Lcid != Lcid) return false;
      // Name is derived, so this comparison also reflects AllowUnit and the style.
      if (other.Name != Name) return false;
      if (other.Sample != Sample) return false;
      if (otherMileage != null && otherMileage.MaxValue != MaxValue) return false;
      if (otherMileage != null && otherMileage._thousandPointStyle != _thousandPointStyle) return false;
      if (other.CompletionMask != CompletionMask) return false;

      return true;
    }

    private NumberStyles BuildNumberStyle()
    {
      // AllowThousands is added only when a style is set. Without it, any group separator makes
      // parsing fail.
      var result = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowDecimalPoint;

      var useThousandPointStyle = !string.IsNullOrEmpty(_thousandPointStyle);

      if (useThousandPointStyle)
      {
        result = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands;
      }
      return result;
    }

    private NumberFormatInfo BuildFormatInfo()
    {
      // A new NumberFormatInfo starts from culture-independent defaults. Only the separators and
      // digits set below change.
      var clone = new NumberFormatInfo();

      if (!string.IsNullOrEmpty(_thousandPointStyle))
      {
        clone.CurrencyGroupSeparator = _thousandPointStyle;
        clone.NumberGroupSeparator = _thousandPointStyle;

        if (_thousandPointStyle.Equals(","))
        {
          clone.CurrencyDecimalSeparator = ".";
          clone.NumberDecimalSeparator = ".";
          clone.CurrencyDecimalDigits = 2;
          clone.NumberDecimalDigits = 2;
        }
        if (_thousandPointStyle.Equals("."))
        {
          clone.CurrencyDecimalSeparator = ",";
          clone.NumberDecimalSeparator = ",";
          clone.CurrencyDecimalDigits = 2;
          clone.NumberDecimalDigits = 2;
        }
      }
      else
      {
        // With no style, ',' is the decimal separator, so "1234,00" parses while "1.234" does not.
        clone.CurrencyDecimalSeparator = ",";
        clone.NumberDecimalSeparator = ",";
        clone.CurrencyDecimalDigits = 2;
        clone.NumberDecimalDigits = 2;
      }
      return clone;
    }

    // Example with 7 digits: a ',' is appended after the '#' for i=7 and i=4, giving "#,###,###".
    // In a custom format ',' is the group placeholder and is rendered with NumberGroupSeparator.
    // Without a style the result is "#######".
    private string BuildFormatString(int parsedValue)
    {
      var result = new StringBuilder("");
      var useThousandPointStyle = !string.IsNullOrEmpty(_thousandPointStyle);

      var digitCount = GetDigitCount(parsedValue);

      for (int i = digitCount; i >= 1 ; i--)
      {
        result.Append('#');
        if (i % 3 == 1 & useThousandPointStyle && i > 1) result.Append(',');
      }

      return result.ToString();
    }

    private int GetDigitCount(int value)
    {
      // Counts digits by powers of ten, e.g. 0 gives 1, 999 gives 3 and 1000 gives 4.
      var digits = 1;
      var testValue = 10;

      while (value >= testValue)
      {
        digits++;
        testValue *= 10;
      }
      return digits;
    }

    public override CaptureThis.FormatProvider.IFormatProviderBase Translate()
    {
      // Copies the same settings that Clone copies into a MileageFormatProviderBase.
      var mileageFormatProviderBase = new MileageFormatProviderBase
      {
        Description = Description,
        CompletionMask = CompletionMask,
        CultureInfo = CultureInfo,
        Lcid = Lcid,
        MaxValue = MaxValue,
        Name = Name,
        Sample = Sample,
        ThousandPointStyle = _thousandPointStyle,
        AllowUnit = AllowUnit
      };
      return mileageFormatProviderBase;
    }
  }
}
