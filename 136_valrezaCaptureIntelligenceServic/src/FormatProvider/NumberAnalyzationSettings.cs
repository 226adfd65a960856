/*
 * Holds number-format settings. It turns them into a NumberFormatInfo and a standard numeric
 * format string, and supports cloning and value equality. BuildFormatInfo starts from a culture
 * chosen by Lcid or the invariant flag and then overrides separators and digits. BuildFormatString
 * picks fixed-point or grouped output from the same settings. Clone, Equals and GetHashCode cover
 * all nine properties.
 */
using System;
using System.Globalization;

namespace valreza.CaptureIntelligence.Services.FormatProvider
{
  [Serializable]
  public class NumberAnalyzationSettings : ICloneable, IEquatable<NumberAnalyzationSettings>
  {
    public int Lcid { get; set; }

    public bool CultureIsInvariant { get; set; }

    public int DecimalDigitCount { get; set; }

    public string ThousandSeperator { get; set; }

    public string DecimalSeperator { get; set; }

    public string NegativeSign { get; set; }

    public bool StartsWithNegativeSign { get; set; }

    public bool EndsWithNegativeSign { get; set; }

    public bool NoDigitsBeforeDecimalSeperator { get; set; }

    public NumberFormatInfo BuildFormatInfo()
    {
      // An Lcid of 0 or below falls back to the current culture. CultureIsInvariant then overrides
      // either choice.
      var culture = Lcid > 0 ? new CultureInfo(Lcid) : CultureInfo.CurrentCulture;

      if (CultureIsInvariant) culture = CultureInfo.InvariantCulture;

      // Copied so the changes below never touch the culture's own, possibly read-only, instance.
      var result = (NumberFormatInfo)NumberFormatInfo.GetInstance(culture).Clone();

      result.NumberDecimalDigits = DecimalDigitCount;

      // A null or empty decimal separator keeps the culture's separator. For NegativeSign and
      // ThousandSeperator only null keeps the culture value, so "" for the thousand separator
      // removes grouping.
      if (!string.IsNullOrEmpty(DecimalSeperator))
        result.NumberDecimalSeparator = DecimalSeperator;

      if (NegativeSign != null)
        result.NegativeSign = NegativeSign;

      if (ThousandSeperator != null)
        result.NumberGroupSeparator = ThousandSeperator;

      return result;
    }

    public string BuildFormatString()
    {
      // Example: ThousandSeperator "." with DecimalDigitCount 2 gives "n2". No separator with 0
      // digits gives "f0". A negative count also yields a trailing "0".
      string result = !string.IsNullOrEmpty(ThousandSeperator) ? "n" : "f";

      if (DecimalDigitCount > 0)
        result += DecimalDigitCount.ToString(CultureInfo.InvariantCulture);
      else result += "0";

      // When CultureIsInvariant is set, this replaces whatever was built above.
      if (CultureIsInvariant)
        result = "D";

     return result;
    }

    public object Clone()
    {
      return new NumberAnalyzationSettings
        {
          CultureIsInvariant = CultureIsInvariant,
          DecimalDigitCount = DecimalDigitCount,
          DecimalSeperator = DecimalSeperator,
          EndsWithNegativeSign = EndsWithNegativeSign,
          Lcid = Lcid,
          NegativeSign = NegativeSign,
          NoDigitsBeforeDecimalSeperator = NoDigitsBeforeDecimalSeperator,
          StartsWithNegativeSign = StartsWithNegativeSign,
          ThousandSeperator = ThousandSeperator
        };
    }

    public bool Equals(NumberAnalyzationSettings other)
    {
      if (other == null) return false;
      if (ReferenceEquals(this, other)) return true;

      // Compares every property, using ordinal string equality where null equals null.
      return Lcid == other.Lcid
        && CultureIsInvariant.Equals(other.CultureIsInvariant)
        && DecimalDigitCount == other.DecimalDigitCount
        && string.Equals(ThousandSeperator, other.ThousandSeperator)
        && string.Equals(DecimalSeperator, other.DecimalSeperator)
        && string.Equals(NegativeSign, other.NegativeSign)
        && StartsWithNegativeSign.Equals(other.StartsWithNegativeSign)
        && EndsWithNegativeSign.Equals(other.EndsWithNegativeSign)
        && NoDigitsBeforeDecimalSeperator.Equals(other.NoDigitsBeforeDecimalSeperator);
    }

    public override bool Equals(object obj)
    {
      if (obj == null) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      
      return Equals((NumberAnalyzationSettings)obj);
    }

    public override int GetHashCode()
    {
      // Folds all nine properties with the multiplier 397, treating null strings as 0, in step
      // with Equals.
      var result = Lcid;
      result = (result * 397) ^ CultureIsInvariant.GetHashCode();
      result = (result * 397) ^ DecimalDigitCount;
      result = (result * 397) ^ (ThousandSeperator != null ? ThousandSeperator.GetHashCode() : 0);
      result = (result * 397) ^ (DecimalSeperator != null ? DecimalSeperator.GetHashCode() : 0);
      result = (result * 397) ^ (NegativeSign != null ? NegativeSign.GetHashCode() : 0);
      result = (result * 397) ^ StartsWithNegativeSign.GetHashCode();
      result = (result * 397) ^ EndsWithNegativeSign.GetHashCode();
      result = (result * 397) ^ NoDigitsBeforeDecimalSeperator.GetHashCode();

      return result;
    }
  }
}
