/*
 * Checks whether OCR text is a number with a LANR or BSNR-style label and, if so, keeps only the
 * number part. The IsLaNr setting picks which of the two patterns Validate uses. A match rewrites
 * Item.Text before it is turned into a result with confidence 100, and a miss returns null.
 */
using System;
using System.Text.RegularExpressions;
using valreza.Recognition.Conditions;
using valreza.Recognition.FieldValidator;
using valreza.AF.Common.Attributes;
using valreza.AF.Common;
using valreza.AF.Common.Recognition;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Extensions;
using valreza.AF.Common.PageOcr;

namespace valreza.Recognition.Recognition.FieldValidator
{
    [Serializable]
    public class ValidationBSNR : FieldValidationBase
    {
        private string lanrRegex = @"^LANR[:\s]*(.{0,3}\d{6,9})$";
        /// <summary>
        /// The label letters also accept some digits: the first position takes B, 8 or 6, and the
        /// second takes S, 5, 9 or 6.
        /// </summary>
        private string bsnrRegex = @"^[B86][S596]NR[:\s]*(.{0,3}\d{6,9})$";
        private Match m = null;
        private bool isLaNr;

        public override string ToString()
        {
            return "BSNR and LANR";
        }

        [SerializeToScript()]
        [ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.BooleanConfiguration), "", "", "True, für die LANR, false für die BSNR", 0)]
        public bool IsLaNr
        {
            get { return this.isLaNr; }
            set { this.isLaNr = value; }
        }

        /// <summary>
        /// Validates BSNR or LANR
        /// </summary>
        /// <param name="Fieldname">specifies where the value has to be put</param>
        public override RecognitionResult Validate(OcrItem Item, string Fieldname, bool RemoveStartingChar)
        {
            // Uppercasing first lets lowercase labels match. For "lanr: 123456789" group 1 is
            // "123456789", which is up to three leading characters plus six to nine digits.
            string fieldvalue = Item.Text.ToUpper();
            if (isLaNr)
            {
                m = Regex.Match(fieldvalue, this.lanrRegex);
                if (m.Success)
                {
                    Item.Text = m.Groups[1].Value;
                    return Item.ToRecognitionResult(Fieldname, 100, RecognitionType.Pattern);
                }
            }
            else
            {
                m = Regex.Match(fieldvalue, this.bsnrRegex);
                if (m.Success)
                {
                    Item.Text = m.Groups[1].Value;
                    return Item.ToRecognitionResult(Fieldname, 100, RecognitionType.Pattern);
                }
            }
            return null;
        }
    }
}
