/*
 * Decides whether one OCR text item looks like an article or document number and, if it does,
 * turns it into a recognition result with a confidence. Validate trims separator marks, may demand
 * a number prefix, then runs a fixed series of pattern tests and returns at the first hit. Strong
 * matches score 100, short pattern matches 90, and matches found only after the configured
 * pre-correction rewrote the text score 80. Text that the shared ValidationDate accepts is turned
 * away, and the patterns built once in the constructor are reused by every call. CheckNumberPrefix
 * and the RemoveStartingChar argument choose between a strict branch and a looser one.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.Attributes;
using valreza.Recognition.FieldValidator;
using valreza.Translation;
using System;
using System.Text.RegularExpressions;
using valreza.Validation;

namespace valreza.ValbeNor.Recognition.FieldValidator
{
  using System;

  [Serializable()]
  public class ValidationArticleNo : FieldValidationBase, ICloneable
  {
    ValidationDate dateValidation = new ValidationDate(); // no numbers are dates
    /// <summary>
    /// Set through CheckNumberPrefix; when true, Validate requires a prefix and also takes the
    /// looser second branch.
    /// </summary>
    private bool checkNumberPrefix = false;

    /// <summary>
    /// The six alternatives built in the constructor, each anchored at both ends; used by the
    /// strict branch.
    /// </summary>
    string regex;
    /// <summary>
    /// The same pattern without its first character; used by the looser branch.
    /// </summary>
    string regex2;

    public ValidationArticleNo()
    {
      string regex1  = @"^([A-Za-z]{1,5}[\-\.\*\/']?)?[\d]{1,10}(([\d]{0,8}|[A-Za-z]{1,2})[\-\.\*\/']?){1,3}?$";
      string regex2  = @"^[A-Za-z]{4,5}[\d]{4,12}$";
      string regex3  = @"^(\d{1,6}( )[\-\.\*\/' ]( )){1,3}\d{1,6}$";
      string regex4  = @"^[0-9A-Z]{1,3}\-[0-9A-Z]{1,3}(\-[0-9A-Z]{1,3}){1,4}?$";
      string regex5  = @"^([A-Z] )?[A-Z0-9]{3} [A-Z0-9]{3}(( [A-Z0-9]{1,3}){1,3})?$";
      string regex6  = @"^(O|0)EL \d{2,3}$|^ZUB \d{2,3}$";
      // The six patterns are joined by alternation. Each pattern carries its own start and end
      // anchors, so every branch must match the whole text.
      regex = regex1 + "|" + regex2 + "|" + regex3 + "|" + regex4 + "|" + regex5 + "|" + regex6;
      // The local regex2 above hides this field, so the this. qualifier is what stores the value
      // here. Substring(1) drops the caret of the first alternative, so in the looser branch that
      // alternative may match anywhere inside the text, while the other five stay anchored.
      this.regex2 = regex.Substring(1);
    }

    #region PublicMethods
    public override RecognitionResult Validate(AF.Common.PageOcr.OcrItem Item, string Fieldname, bool RemoveStartingChar)
    {
      // Separator marks are stripped from both ends, so "-4711." becomes "4711"; anything shorter
      // than three characters after that is rejected.
      string text = Item.Text.TrimEnd(',', '.', '*', '•', '-').TrimStart(',', '.', '*', '•', '-');
      if (text.Length < 3)
        return null;

      if (checkNumberPrefix)
      {
        // Uppercasing lets "nr." and "No" pass as well as "N°"; only the start of the text is
        // tested.
        if (!Regex.IsMatch(text.ToUpper(), "^(N°|NR(\\.)?|NO(\\.)?)"))
          return null;
      }

      if (!RemoveStartingChar && !checkNumberPrefix)
      {
        // numbers with only one leading or more tailing . - etc.
        if (Regex.IsMatch(text.Replace(" ", ""), @"^\d{2,14}[A-Z]?$") && text.Length > 2)
        {
          if (!Regex.IsMatch(text, @"^\d{5,15} \d")) // block ZipCode + City
          {
            return Item.ToRecognitionResult(Fieldname, 100, text, RecognitionType.Text);
          }
        }

        // Two capitals, one space and three to ten digits, e.g. "AB 12345".
        if (Regex.IsMatch(text, @"^[A-Z]{2}( )\d{3,10}$"))
        {
          // The pattern has no anchors, but after the test above only the two letters can contain
          // these pairs, so "NR 12345" is rejected here while "AB 12345" scores 100.
          if (!Regex.IsMatch(text, "NO|NR|BO|PO|NU|DE|OE|FR|GB|NL"))
          {
            if (!Regex.IsMatch(text, @"^\d{5,15} \d")) // block ZipCode + City
            {
              return Item.ToRecognitionResult(Fieldname, 100, text, RecognitionType.Text);
            }
          }
        }

        if (Regex.IsMatch(text, regex))
        {
          if (!dateValidation.IsValid(text))
          {
            // Longer hits score 100; three- or four-character hits score 90 unless they have the
            // digit/digit form of "12/3".
            if (text.Length > 4)
              return Item.ToRecognitionResult(Fieldname, 100, text, RecognitionType.Text);

            if (!Regex.IsMatch(text, @"^\d{1,2}\/\d{1,2}$"))
            {
              return Item.ToRecognitionResult(Fieldname, 90, text, RecognitionType.Text);
            }
          }
        }

        // The corrected text replaces the original and gets one more try against the combined
        // pattern; a hit scores 80 and is tagged as pre-corrected.
        if (this.PreCorrection != null)
        {
          text = this.preCorrection.Correct(text);
          if (Regex.IsMatch(text, regex))
          {
            if (!dateValidation.IsValid(text))
            {
              if (!Regex.IsMatch(text, @"^\d{1,2}\/\d{1,2}$"))
              {
                return Item.ToRecognitionResult(Fieldname, 80, text, RecognitionType.FieldValidatorPreCorrection);
              }
            }
          }
        }
      }
      else
      {
        // numbers with only one leading or more tailing . - etc.
        if (Regex.IsMatch(text.Replace(" ", ""), @"\d{2,12}$"))
        {
          if (!dateValidation.IsValid(text))
          {
            return Item.ToRecognitionResult(Fieldname, 100, text, RecognitionType.Text);
          }
        }

        // Mirrors the strict branch, with the pattern whose first alternative is not tied to the
        // start.
        if (Regex.IsMatch(text, regex2))
        {
          if (!dateValidation.IsValid(text))
          {
            if (text.Length > 4)
              return Item.ToRecognitionResult(Fieldname, 100, text, RecognitionType.Text);

            if (!Regex.IsMatch(text, @"^\d{1,2}\/\d{1,2}$"))
            {
              return Item.ToRecognitionResult(Fieldname, 90, text, RecognitionType.Text);
            }
          }
        }

        if (this.PreCorrection != null)
        {
          text = this.preCorrection.Correct(text);
          if (Regex.IsMatch(text, regex2))
          {
            if (!dateValidation.IsValid(text))
            {
              if (!Regex.IsMatch(text, @"^\d{1,2}\/\d{1,2}$"))
              {
                return Item.ToRecognitionResult(Fieldname, 80, text, RecognitionType.FieldValidatorPreCorrection);
              }
            }
          }
        }
      }

      // Reached when no test matched or every match read as a date.
      return null;
    }

    #endregion

    public override string ToString()
    {
      return "Invoice Number";
    }

    #region Properties

    /// <summary>
    /// Exposed to the configuration form and to script serialization; the field comment gives its
    /// effect on Validate.
    /// </summary>
    [SerializeToScript()]
    [ShowConfiguration(typeof(BooleanConfiguration), "", "", "True, if you want to check start strings like No,N°,Nr", 0)]
    public bool CheckNumberPrefix
    {
      get { return this.checkNumberPrefix; }
      set { this.checkNumberPrefix = value; }
    }
    #endregion

  }
}
