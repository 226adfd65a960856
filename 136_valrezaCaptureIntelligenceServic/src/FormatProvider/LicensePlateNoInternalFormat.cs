/*
 * Validates and holds a license plate number made of a distinction sign plus one or two
 * identification parts. Each constructor stores every field first, rejects an empty distinction
 * sign, then picks one validation path: CheckFormatSwiss when isSwe is set, else
 * CheckFormatAustrian when isAt is set, else CheckFormatDefault. CheckFormatDefault hands off to
 * per-part helpers that read the stored fields, not the arguments. Any broken rule throws
 * ArgumentNullException or FormatException, so an instance that exists has passed its path.
 * Equality and hashing use only the three text parts, while ToString also looks at the flags.
 */
using System;
using System.Text.RegularExpressions;

namespace valreza.CaptureIntelligence.Services.FormatProvider
{
  [Serializable]
  public class LicensePlateNoInternalFormat : IEquatable<LicensePlateNoInternalFormat>
  {
    /// <summary>
    /// Anchored, so only a distinction sign equal to one of these alternatives counts.
    /// </summary>
    private const string AgencyDistinctionRegex = "^(B|BBL|BWL|BYL|HB|HEL|HH|LSA|LSN|MVL|NL|NRW|RPL|SAL|SH|THL)$";

    private readonly string _distinctionSign;
    private readonly string _identificationSignPart1;
    private readonly string _identificationSignPart2;
    /// <summary>
    /// isSwe is tested before isAt, so when both are set only the isSwe rules run.
    /// </summary>
    private readonly bool _isSwe;
    private readonly bool _isAt;

    /// <summary>
    /// Settable after construction. It affects only ToString, never validation or equality.
    /// </summary>
    public bool IsRoller { get; set; }

    public bool IsAt
    {
      get { return _isAt; }
    }

    public bool IsSwe
    {
      get { return _isSwe; }
    }

    public string DistinctionSign
    {
      get { return _distinctionSign; }
    }

    public string IdentificationSignPart1
    {
      get { return _identificationSignPart1; }
    }

    public string IdentificationSignPart2
    {
      get { return _identificationSignPart2; }
    }

    /// <summary>
    /// Two-part form. Part 2 is stored as "" rather than null, so CheckGeneralFormat and ToString
    /// can read its Length and test it safely.
    /// </summary>
    public LicensePlateNoInternalFormat(string distinctionSign, string identificationSignPart1, bool isSwe, bool isAt, bool isRoller)
    {
      _isSwe = isSwe;
      _isAt = isAt;
      _identificationSignPart1 = identificationSignPart1;
      _distinctionSign = distinctionSign;
      _identificationSignPart2 = "";
      IsRoller = isRoller;

      // Runs after the fields are assigned and throws for both null and "".
      if (string.IsNullOrEmpty(distinctionSign))
      {
        throw new ArgumentNullException("distinctionSign");
      }

      if (isSwe)
      {
        CheckFormatSwiss(distinctionSign, identificationSignPart1);
      }
      else if (isAt)
      {
        CheckFormatAustrian(distinctionSign, identificationSignPart1);
      }
      else
      {
        // The per-part helpers read these fields, so the fields must hold the values before
        // CheckFormatDefault runs.
        _identificationSignPart1 = identificationSignPart1;
        _distinctionSign = distinctionSign;
        // checkPart2 is false and part 2 is "", so CheckFormatDefault only requires part 1 (unless
        // the sign is an agency sign) and skips every per-part format check.
        CheckFormatDefault(distinctionSign, identificationSignPart1, "", false);
      }
    }

    /// <summary>
    /// Three-part form. In the Swiss and Austrian paths identificationSignPart2 is stored but never
    /// checked.
    /// </summary>
    public LicensePlateNoInternalFormat(string distinctionSign, string identificationSignPart1, string identificationSignPart2, bool isSwe, bool isAt, bool isRoller)
    {
      _isSwe = isSwe;
      _isAt = isAt;
      _identificationSignPart1 = identificationSignPart1;
      _distinctionSign = distinctionSign;
      _identificationSignPart2 = identificationSignPart2;
      IsRoller = isRoller;

      if (string.IsNullOrEmpty(distinctionSign))
      {
        throw new ArgumentNullException("distinctionSign");
      }

      if (isSwe)
      {
        CheckFormatSwiss(distinctionSign, identificationSignPart1);
      }
      else if (isAt)
      {
        CheckFormatAustrian(distinctionSign, identificationSignPart1);
      }
      else
      {
        _identificationSignPart1 = identificationSignPart1;
        _distinctionSign = distinctionSign;
        _identificationSignPart2 = identificationSignPart2;
        // checkPart2 keeps its default of true, so an empty part 2 throws ArgumentNullException
        // here.
        CheckFormatDefault(distinctionSign, identificationSignPart1, identificationSignPart2);
      }
    }

    /// <summary>
    /// Example: "W" with "1234A" gives a total of 6 (allowed 5..8). The sign is one capital letter,
    /// and the part has 5 characters (allowed 4..6). It starts with a non-zero digit, ends with a
    /// letter, holds one letter and no Q/Ä/Ö/Ü, so it passes.
    /// </summary>
    private void CheckFormatAustrian(string distinctionSign, string identificationSign)
    {
      if (string.IsNullOrEmpty(identificationSign))
      {
        throw new ArgumentNullException("identificationSign");
      }

      // The combined length of sign and identification part must be 5..8.
      if (distinctionSign.Length + identificationSign.Length < 5 || distinctionSign.Length + identificationSign.Length > 8)
      {
        throw new FormatException("The license plate number has too many or too few characters");
      }
      if (distinctionSign.Length > 2)
      {
        throw new FormatException("The distinction sign has too many characters");
      }
      if (!Regex.IsMatch(distinctionSign, "^[A-Z]+$"))
      {
        throw new FormatException("The distinction sign may contain only letters");
      }

      if (identificationSign.Length > 6 || identificationSign.Length < 4)
      {
        throw new FormatException("The identification sign has too many or too few characters");
      }
      if (Char.IsNumber(identificationSign[0]) == false)
      {
        throw new FormatException("The identification sign must start with a digit");
      }
      if (identificationSign[0] == '0')
      {
        throw new FormatException("The identification sign may not start with a 0");
      }
      if (Char.IsLetter(identificationSign[identificationSign.Length - 1]) == false)
      {
        throw new FormatException("The identification sign must end with a letter");
      }
      // Letters are counted anywhere in the part. For example, "12AB" has 2, which is within 1..3.
      int letterCount = 0;

      for (int ci = 0; ci < identificationSign.Length; ci++)
      {
        if (Char.IsLetter(identificationSign[ci]))
        {
          letterCount++;
        }
      }
      if (letterCount < 1 || letterCount > 3)
      {
        throw new FormatException("The identification sign must contain between 1 and 3 letters");
      }

      // Each character is scanned, and any Q, Ä, Ö or Ü rejects the plate.
      for (int i = 0; i < identificationSign.Length; i++)
      {
        if (identificationSign[i] == 'Q'
          || identificationSign[i] == 'Ä'
          || identificationSign[i] == 'Ö'
          || identificationSign[i] == 'Ü')
        {
          throw new FormatException("The identification sign may not contain Q, ', Ö or Ü");
        }
      }
    }

    /// <summary>
    /// The sign must be 1–2 capital ASCII letters, and the part only digits, at most 6. The total
    /// must be 3..8. For example, "ZH"+"123456" is 8 and passes, and "ZH"+"1234567" fails.
    /// </summary>
    private void CheckFormatSwiss(string distinctionSign, string identificationSign)
    {
      if (string.IsNullOrEmpty(identificationSign))
      {
        throw new ArgumentNullException("identificationSign");
      }

      if (distinctionSign.Length + identificationSign.Length < 3 || distinctionSign.Length + identificationSign.Length > 8)
      {
        throw new FormatException("The license plate number has too many or too few characters");
      }
      if (distinctionSign.Length > 2)
      {
        throw new FormatException("The distinction sign has too many characters");
      }
      if (!Regex.IsMatch(distinctionSign, "^[A-Z]+$"))
      {
        throw new FormatException("The distinction sign may contain only letters");
      }
      if (identificationSign.Length > 6)
      {
        throw new FormatException("The first identification sign part has too many characters");
      }

      if (!Regex.IsMatch(identificationSign, "^[0-9]+$"))
      {
        throw new FormatException("The identification sign may contain only numbers");
      }
    }

    /// <summary>
    /// Part 1 may be empty only for an agency distinction sign. The detailed per-part checks run
    /// only when part 2 is non-empty.
    /// </summary>
    private void CheckFormatDefault(string distinctionSign, string identificationSignPart1, string identificationSignPart2, bool checkPart2 = true)
    {
      // The non-short-circuit & evaluates both sides, but the result is the same as && here.
      if (string.IsNullOrEmpty(identificationSignPart2) & checkPart2)
      {
        throw new ArgumentNullException("identificationSignPart2");
      }

      if (string.IsNullOrEmpty(identificationSignPart1) && !IsAgencyDistinctionSign())
      {
        throw new ArgumentNullException("identificationSignPart1");
      }

      if (!string.IsNullOrEmpty(identificationSignPart2))
      {
        // The total length is checked first, then each part in order. The first failure throws.
        CheckGeneralFormat();
        CheckDistinctionSignFormat();
        CheckIdentificationSignPart1Format();
        CheckIdentificationSignPart2Format();
      }
    }

    private void CheckGeneralFormat()
    {
      // Part 1 is coalesced because agency plates may pass it as null. Example: "B"+"AB"+"1234"
      // has 7 characters, within 10.
      if (_distinctionSign.Length + (_identificationSignPart1 ?? string.Empty).Length + _identificationSignPart2.Length > 10)
      {
        throw new FormatException("The license plate number has too many characters");
      }
    }

    private void CheckDistinctionSignFormat()
    {
      // Up to 3 capital letters. Unlike the Swiss and Austrian checks, umlauts are allowed here.
      if (_distinctionSign.Length > 3)
      {
        throw new FormatException("The distinction sign has too many characters");
      }
      if (!Regex.IsMatch(_distinctionSign, "^[A-ZÄÖÜ]+$"))
      {
        throw new FormatException("The distinction sign may contain only letters");
      }
    }

    private void CheckIdentificationSignPart1Format()
    {
      // Agency plates leave the first part empty or give one digit; letters make it an ordinary plate.
      if (IsAgencyDistinctionSign() && (string.IsNullOrEmpty(_identificationSignPart1) || char.IsDigit(_identificationSignPart1[0])))
      {
        // Agency branch: part 1 is either empty or a single digit, e.g. "BWL" with "" or "1".
        if (!string.IsNullOrEmpty(_identificationSignPart1) && _identificationSignPart1.Length > 1)
        {
          throw new FormatException("The first identification sign part has too many characters");
        }
        if (!string.IsNullOrEmpty(_identificationSignPart1) && !Regex.IsMatch(_identificationSignPart1, "^[0-9]+$"))
        {
          throw new FormatException("The first identification sign part of an agency plate may contain only letters");
        }
      }
      else
      {
        // Ordinary branch, also taken by agency signs whose part 1 starts with a letter: 1–2
        // capital letters, e.g. "AB". An empty part 1 never reaches here, because
        // CheckFormatDefault has already rejected it.
        if (_identificationSignPart1.Length > 2)
        {
          throw new FormatException("The first identification sign part has too many characters");
        }
        if (!Regex.IsMatch(_identificationSignPart1, "^[A-Z]+$"))
        {
          throw new FormatException("The first identification sign part may contain only letters");
        }
      }
    }

    private bool IsAgencyDistinctionSign()
    {
      // The match is exact and case-sensitive, so "b" or "BX" is not an agency sign.
      return Regex.IsMatch(_distinctionSign, AgencyDistinctionRegex);
    }

    private void CheckIdentificationSignPart2Format()
    {
      // Agency signs allow 6 characters and others 5. The optional E/H suffix counts, so "1234E"
      // fits a non-agency plate.
      if (_identificationSignPart2.Length > (IsAgencyDistinctionSign() ? 6 : 5))
      {
        throw new FormatException("The second identification sign part has too many characters");
      }

      // Digits, optionally followed by one trailing E or H. The + guarantees at least one digit,
      // so the [0] access below is in range.
      if (!Regex.IsMatch(_identificationSignPart2, "^[0-9]+(E|H)?$"))
      {
        throw new FormatException("The second identification sign part may contain only digits");
      }

      if (_identificationSignPart2[0] == '0')
      {
        throw new FormatException("The second identification sign part may not start with 0");
      }
    }

    /// <summary>
    /// Compares only the three text parts, so isSwe, isAt and IsRoller do not affect equality. The
    /// static object.Equals handles null parts.
    /// </summary>
    public bool Equals(LicensePlateNoInternalFormat other)
    {
      if (other == null) return false;
      if (ReferenceEquals(this, other)) return true;

      return Equals(other._distinctionSign, _distinctionSign) && Equals(other._identificationSignPart1, _identificationSignPart1) && Equals(other._identificationSignPart2, _identificationSignPart2);
    }

    public override bool Equals(object obj)
    {
      if (obj == null) return false;
      if (ReferenceEquals(this, obj)) return true;
      // An exact type match is required, so a subclass instance never equals a base instance.
      if (obj.GetType() != typeof(LicensePlateNoInternalFormat)) return false;

      return Equals((LicensePlateNoInternalFormat)obj);
    }

    public override int GetHashCode()
    {
      // Combines the three part hashes with the multiplier 397, treating null as 0, to stay
      // consistent with Equals.
      int result = (_distinctionSign != null ? _distinctionSign.GetHashCode() : 0);
      result = (result * 397) ^ (_identificationSignPart1 != null ? _identificationSignPart1.GetHashCode() : 0);
      result = (result * 397) ^ (_identificationSignPart2 != null ? _identificationSignPart2.GetHashCode() : 0);

      return result;
    }

    /// <summary>
    /// The cases are checked in order. Example: "B","AB","1234" gives "B-AB 1234". A two-part isAt
    /// plate "W","1234A" builds "W-1234A " and trims it to "W-1234A". A two-part default plate with
    /// no flag set falls through to "unbekannt".
    /// </summary>
    public override string ToString()
    {
      if (!string.IsNullOrEmpty(_identificationSignPart1)
          && !string.IsNullOrEmpty(_identificationSignPart2)
          && !string.IsNullOrEmpty(_distinctionSign))
      {
        return _distinctionSign + "-" + _identificationSignPart1 + " " + _identificationSignPart2;
      }

      if (!string.IsNullOrEmpty(_identificationSignPart1) && !string.IsNullOrEmpty(_distinctionSign) && IsRoller)
      {
        return (_distinctionSign + " " + _identificationSignPart1).Trim();
      }

      // Roller with an empty part 1: only the sign is returned.
      if (!string.IsNullOrEmpty(_distinctionSign) && IsRoller)
      {
        return _distinctionSign.Trim();
      }

      if (!string.IsNullOrEmpty(_distinctionSign) && IsAt)
      {
        return (_distinctionSign + "-" + _identificationSignPart1 + " " + _identificationSignPart2).Trim();
      }

      if (IsSwe)
      {
        return (_distinctionSign + "-" + _identificationSignPart1).Trim();
      }
      
      return "unbekannt";
    }
  }
}
