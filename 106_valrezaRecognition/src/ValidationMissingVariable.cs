/*
 * Validates an amount field against a regex taken from a MissingInvoiceValues object. That object
 * is stored under the "MissingValues" key in the shared Results.Variables. The AmountType property
 * selects which regex is used: BrutAmount uses BrutRegex, NetAmount uses NetRegex, and VatAmount
 * uses VatRegex. AddCost, Discount and every other value return null. For each handled type, the
 * raw OCR text is tried first and then the pre-corrected text, and both matches are scored 100 as
 * a Deduction. If the key is missing, every item returns null.
 */
using System;
using System.Text.RegularExpressions;

using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.PageOcr;

using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;

using valreza.Recognition.Validation;

namespace valreza.Recognition
{
    [Serializable]
    public class ValidationMissingVariable : FieldValidationBase
    {
        private AmountType amountType;

        [ShowConfiguration(typeof(ConfigurationForms.EnumConfiguration), "", "", "Please select the fieldtype")]
        [SerializeToScript]
        public AmountType AmountType
        {
            get
            {
                return amountType;
            }
            set
            {
                amountType = value;
            }
        }

        public override string ToString()
        {
            return "Special invoice no. fields";
        }

        public override RecognitionResult Validate(OcrItem Item, string Fieldname, bool RemoveStartingChar)
        {
            if (Results.Variables.ContainsKey("MissingValues"))
            {
                // The "as" cast yields null if the stored value is of another type. The regex
                // properties are then read from that object.
                MissingInvoiceValues missingInvoiceValues = Results.Variables["MissingValues"] as MissingInvoiceValues;
                string text = Item.Text;
                switch (amountType)
                {
                    default:
                        return null;
                    case AmountType.BrutAmount:
                        // A raw match builds the result from the item alone. The pre-correction
                        // match below passes the corrected text into the result instead.
                        if (Regex.IsMatch(text, missingInvoiceValues.BrutRegex))
                        {
                            return Item.ToRecognitionResult(Fieldname, 100, RecognitionType.Deduction);
                        }

                        // Pre-correction runs only when a provider was configured. Its output is
                        // also the text placed in the result.
                        if (preCorrection != null)
                        {
                            text = preCorrection.Correct(text);
                            if (Regex.IsMatch(text, missingInvoiceValues.BrutRegex))
                            {
                                return Item.ToRecognitionResult(Fieldname, 100, text, RecognitionType.Deduction);
                            }
                        }

                        return null;
                    case AmountType.NetAmount:
                        if (Regex.IsMatch(text, missingInvoiceValues.NetRegex))
                        {
                            return Item.ToRecognitionResult(Fieldname, 100, RecognitionType.Deduction);
                        }

                        if (preCorrection != null)
                        {
                            text = preCorrection.Correct(text);
                            if (Regex.IsMatch(text, missingInvoiceValues.NetRegex))
                            {
                                return Item.ToRecognitionResult(Fieldname, 100, text, RecognitionType.Deduction);
                            }
                        }

                        return null;
                    case AmountType.VatAmount:
                        if (Regex.IsMatch(text, missingInvoiceValues.VatRegex))
                        {
                            return Item.ToRecognitionResult(Fieldname, 100, RecognitionType.Deduction);
                        }

                        if (preCorrection != null)
                        {
                            text = preCorrection.Correct(text);
                            if (Regex.IsMatch(text, missingInvoiceValues.VatRegex))
                            {
                                return Item.ToRecognitionResult(Fieldname, 100, text, RecognitionType.Deduction);
                            }
                        }

                        return null;
                    // AddCost and Discount have no regex in MissingInvoiceValues here, so they
                    // never match.
                    case AmountType.AddCost:
                    case AmountType.Discount:
                        return null;
                }
            }

            return null;
        }
    }
}
