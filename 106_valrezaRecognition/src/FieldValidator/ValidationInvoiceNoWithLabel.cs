using System;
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
    /// Validate with invoice number starting with label
    /// Is used to validate starting with: INVOICE, RECHNUNG, GUTSCHRIFT, FACTURE, 
    /// FAKTURA, RECHNUNGSNO, RECHNUNGSNUMMER, RECHNUNGSNR
    /// All 3 types of search regex can be used.
    /// Does not accept Numbers with spaces.
    /// </summary>
    [Serializable]
    public class ValidationInvoiceNoWithLabel : FieldValidationBase
    {
        private string labelRegex = "^(INVOICE|RECHNUNG|GUTSCHRIFT|FACTURE|FAKTURA|RECHNUNGSNO|RECHNUNGSNUMMER|RECHNUNGSNR)";
        private string searchRegex = "";

        public ValidationInvoiceNoWithLabel() : base()
        {
            string regex1 = @"([A-Za-z]{1,5}[\-\.\*\/']?)?[\d]{1,10}(([\d]{0,8}|[A-Za-z]{1,2})[\-\.\*\/']?){1,3}?$"; //most important case, that covers most cases and is the most reliable
            string regex2 = @"[A-Za-z]{4,5}[\d]{4,12}$"; // fallback for matching an invoice number, that looks like WESTCA00330432 instead of WESTCA-003304/32
            string regex3 = @"(\d{1,6}( )[\-\.\*\/' ]( )){1,3}"; // for detection of something like 7472373 / 08 / 2
            searchRegex = regex1 + "|" + regex2 + "|" + regex3;
        }

        public override RecognitionResult Validate(OcrItem Item, string Fieldname, bool RemoveStartingChar)
        {
            string Text = Item.Text;
            if (preCorrection != null) Text = preCorrection.Correct(Text);
            // Texts shorter than 8 or longer than 45 characters are rejected before any regex
            // runs.
            if (Text.Length < 8 || Text.Length > 45)
            {
                return null;
            }
            else if (!Regex.IsMatch(Text, labelRegex, RegexOptions.IgnoreCase))
            {
                return null;
            }
            else if (Regex.IsMatch(Text, labelRegex+@"( ).*", RegexOptions.IgnoreCase))
            {
                return null;
            }
            else if (Regex.IsMatch(Text, @"( )("+searchRegex+@")", RegexOptions.IgnoreCase))
            {
                return null;
            }
            else
            {
                // Spaces are removed only after the checks above, so they still see the spaces as
                // recognized.
                Text = Text.Replace(" ", "");
                if (Regex.IsMatch(Text, searchRegex, RegexOptions.IgnoreCase))
                {
                    // RightToLeft finds the last label match, so for "RECHNUNGSNR" the whole label
                    // is cut off, not only "RECHNUNG", and the value starts after it.
                    Match m = Regex.Match(Text, labelRegex, RegexOptions.IgnoreCase | RegexOptions.RightToLeft );

                    Text = Text.Substring(m.Index+m.Length);
                    // A colon between label and number is dropped, e.g. "INVOICE:12345" gives
                    // "12345".
                    Text = Text.TrimStart(new char[] { ':' });

                    return Item.ToRecognitionResult(Fieldname, 100, Text, RecognitionType.Correction);
                }
                else
                    return base.Validate(Item, Fieldname, RemoveStartingChar);
            }
        } 
        public override string ToString()
        {
            return "Invoice number with label";
        }
    }
}
