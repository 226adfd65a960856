/*
 * Validates purchase order numbers against one regular expression that Initialize chooses only
 * once. The SAP pattern is used when Configuration is null or its POMask is "{SAP}"; otherwise
 * POMask itself is the pattern. Validate initializes, then tests the raw text and afterwards the
 * pre-corrected text.
 */
using System;
using System.Configuration;
using System.Xml.Serialization;

using valreza.CaptureThis.Common.Extensions;

using valreza.Recognition.FieldValidator;

using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.PageOcr;
using System.Text.RegularExpressions;

using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition.FieldValidator
{
    /// <summary>
    /// SAP PO
    /// Default: 10 numbers starting with 45, 46, 47 or 49
    /// </summary>
    [Serializable]
    public class ValidationPONumber : FieldValidationBase
    {
        private string regex;

        public override string ToString()
        {
            return "PO Number";
        }

        public string RegularExpression 
        { 
            get {return regex;}
            set { regex = value;}
        }

        /// <summary>
        /// Because Validate calls Initialize, a pattern assigned through RegularExpression before
        /// the first validation is overwritten, while later assignments stay.
        /// </summary>
        private bool initialized = false;
        public override void Initialize()
        {
            if (!initialized)
            {
                if (this.Configuration != null)
                {
                    if (this.Configuration.POMask == "{SAP}")
                    {
                        // E.g. 4500012345 matches, but 4400012345 or the 11-digit 45000123456 does
                        // not.
                        regex = @"^(45|46|47|49)\d{8}$";
                    }
                    else
                    {
                        regex = this.Configuration.POMask;
                    }
                }
                else
                {
                    regex = @"^(45|46|47|49)\d{8}$";
                }
                initialized = true;
            }
        }

        public override RecognitionResult Validate(OcrItem Item, string Fieldname, bool RemoveStartingChar)
        {
            Initialize();
            if (Regex.IsMatch(Item.Text,regex))
            {
                return Item.ToRecognitionResult(Fieldname, 100, RecognitionType.Data);
            }
            else
            {
                if (preCorrection != null)
                {
                    string temp = preCorrection.Correct(Item.Text);
                    if (Regex.IsMatch(temp, regex))
                    {
                        // The corrected text is returned as the value and marked as a Correction.
                        return Item.ToRecognitionResult(Fieldname, 100, temp, RecognitionType.Correction);
                    }
                }
                return null;
            }
        }
    }
}
