/*
 * Tests whether one OCR text item is a VAT identification number and returns it with confidence
 * 100, or null. RemoveStartingChar chooses patterns that are not anchored at the start, so a
 * country code may follow other leading text. CheckCountryPrefix chooses between patterns with and
 * without a country code. Safe uses per-country formats and reports MetaInformation. Unsafe uses a
 * loose pattern for DE/OE/GB/FR plus digits, limited to 9 to 13 characters, and reports
 * MetaDataVatId.
 */
using valreza.AF.Common.Attributes;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.FieldValidator;
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using CaptureThisRecognitionResult = valreza.CaptureThis.Common.Recognition.RecognitionResult;

namespace valreza.Recognition.Recognition.FieldValidator
{
    [Serializable()]
    public class ValidationVatId : FieldValidationBase
    {
        [Category("Validation")]
        [Description("Soll der Länderprefix (Bsp: DE) berücksichtigt werden?")]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [SerializeToScriptAttribute()]
        public bool CheckCountryPrefix
        {
            get { return checkCountryPrefix; }
            set { checkCountryPrefix = value; }
        }
        private bool checkCountryPrefix = true;

        [SerializeToScriptAttribute()]
        public bool Safe
        {
            get { return safe; }
            set { safe = value; }
        }
        private bool safe = true;

        /// <summary>
        /// Safe patterns without a start anchor. For example, "VAT:DE123456789" matches because DE
        /// plus nine digits ends the text.
        /// </summary>
        private string regexSafeWithoutStarting = @"((DK|FI|HU|LU|MT|SI)(-)?\d{8})|((BE|EE|DE|EL|LT|PT)(-)?\d{9}$)|((PL|SK)(-)?\d{10})|((IT|LV)(-)?\d{11})|((LT|SE)(-)?\d{12})|(AT(-)?U\d{8})|(CY(-)?\d{8}[A-Z])|^(CZ(-)?\d{8,10})|(FR(-)?[\dA-HJ-NP-Z]{2}\d{9}$)|(IE(-)?\d[A-Z\d]\d{5}[A-Z])|(NL(-)?\d{9}B\d{2})|^(ES(-)?[A-Z\d]\d{7}[A-Z\d])";
        private string regexUnsafeWithoutStarting = @"(DE|OE|GB|FR)(\d{1,12}([A-Z]{1})?)*$";

        private string regexSafe = @"^((DK|FI|HU|LU|MT|SI)(-)?\d{8})|^((BE|EE|DE|EL|LT|PT)(-)?\d{9}$)|^((PL|SK)(-)?\d{10})|^((IT|LV)(-)?\d{11})|^((LT|SE)(-)?\d{12})|^(AT(-)?U\d{8})|^(CY(-)?\d{8}[A-Z])|^(CZ(-)?\d{8,10})|^(FR(-)?[\dA-HJ-NP-Z]{2}\d{9}$)|^(IE(-)?\d[A-Z\d]\d{5}[A-Z])|^(NL(-)?\d{9}B\d{2})|^(ES(-)?[A-Z\d]\d{7}[A-Z\d])";
        /// <summary>
        /// Unsafe form needs DE, OE, GB or FR at the start, for example "DE123456789".
        /// </summary>
        private string regexUnsafe = @"^(DE|OE|GB|FR)(\d{1,12}([A-Z]{1})?)*$";
        private string regexSafeWithout = @"^\d{8,12}$|^\d{8}[A-Z]$|^[\dA-HJ-NP-Z]{2}\d{9}$|^\d[A-Z\d]\d{5}[A-Z]$|^\d{9}B\d{2}$|^[A-Z\d]\d{7}[A-Z\d]$";
        /// <summary>
        /// Here the country code is optional, so a plain digit run such as "123456789" also
        /// matches.
        /// </summary>
        private string regexUnsafeWithout = @"^(DE|OE|GB|FR)?(\d{1,12}([A-Z]{1})?)*$";

        public override CaptureThisRecognitionResult Validate(OcrItem Item, string Fieldname, bool RemoveStartingChar)
        {
            #region local variables
            string item = Item.Text;
            #endregion
            if (RemoveStartingChar == false)
            {
                // Longer texts are rejected before correction in this branch only. The
                // RemoveStartingChar branch has no such limit.
                if (item.Length > 18)
                    return null;

                if (preCorrection != null)
                    item = preCorrection.Correct(item);

                if (checkCountryPrefix)
                {
                    if (safe)
                    {
                        if (Regex.IsMatch(item, regexSafe, RegexOptions.IgnoreCase))
                            return Item.ToRecognitionResult(Fieldname, 100, item, RecognitionType.MetaInformation);
                    }
                    else if (item.Length > 8 && item.Length < 14)
                    {
                        // Only texts of 9 to 13 characters reach the loose pattern, so "DE1234" is
                        // rejected by length alone.
                        if (Regex.IsMatch(item, regexUnsafe, RegexOptions.IgnoreCase))
                            return Item.ToRecognitionResult(Fieldname, 100, item, RecognitionType.MetaDataVatId);
                    }
                }
                else
                {
                    if (safe)
                    {
                        // This match is case-sensitive, unlike the prefixed patterns.
                        if (Regex.IsMatch(item, regexSafeWithout))
                            return Item.ToRecognitionResult(Fieldname, 100, item, RecognitionType.MetaInformation);
                    }
                    else if (item.Length > 8 && item.Length < 14)
                    {
                        if (Regex.IsMatch(item, regexUnsafeWithout))
                            return Item.ToRecognitionResult(Fieldname, 100, item, RecognitionType.MetaDataVatId);
                    }
                }
            }
            else
            {
                if (preCorrection != null)
                    item = preCorrection.Correct(item);

                if (safe)
                {
                    // In safe mode a text of any length is accepted here if a country pattern
                    // appears in it.
                    if (Regex.IsMatch(item, regexSafeWithoutStarting, RegexOptions.IgnoreCase))
                        return Item.ToRecognitionResult(Fieldname, 100, item, RecognitionType.MetaInformation);
                }
                else if (item.Length > 8 && item.Length < 14)
                {
                    if (Regex.IsMatch(item, regexUnsafeWithoutStarting, RegexOptions.IgnoreCase))
                        return Item.ToRecognitionResult(Fieldname, 100, item, RecognitionType.MetaDataVatId);
                }
            }

            return null;

        }

        public override string ToString()
        {
            return "Vat Id";
        }
    }
}
