/*
 * Validation step that finds the configured currency field and rewrites its text to a canonical
 * currency value. If the field is missing, it asks CurrencyFinder to look for a currency near the
 * gross label's OCR item and then near the net label's, re-reading the field after each try. A
 * found value that matches the Euro, USD, Yen or Pound pattern is replaced by the canonical text
 * and marked valid from the dictionary.
 */
using System;
using System.Text.RegularExpressions;
using valreza.AF.Common;
using valreza.AF.Common.Serialization;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.Services;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.InvoiceAmounts;
using System.Collections.Generic;
using valreza.AF.Common.Attributes;
using valreza.Recognition.Attributes;

namespace valreza.Recognition.Validation
{
    [Serializable]
    public class CurrencyValidation : ValidationBase
    {
        /// <summary>
        /// Display text for this validation step.
        /// </summary>
        public override string ToString()
        {
            return "Improve and validate the currency";
        }

        private string fieldName;


        /// <summary>
        /// Exposes the field name in the configuration UI as a field-name setting, and writes it to
        /// the script.
        /// </summary>
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "The fieldname:", 0)]
        [SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldName
        {
            get { return fieldName; }
            set { fieldName = value; }
        }

        public override ValidationResult Validate()
        {
            // Returns null rather than a result when no field name is configured.
            if (String.IsNullOrEmpty(this.fieldName)) return null;

            var result = new ValidationResult();

            var fieldResult = base.GetRecognitionResult(this.fieldName);
            // The field is read again after each GetCurrency call, because that call receives
            // this._results and is the only way a missing field can appear. The net label is tried
            // only if the gross label produced nothing.
            if (fieldResult == null)
            {
                //use gross or net to get the currency
                RecognitionResult temp = null;

                temp = base.GetRecognitionResult("GrossLabel");
                if (temp != null && temp.LinkedOcrItem != null)
                {
                    CurrencyFinder.GetCurrency(this._results, this.Page, this.Identifier, temp.LinkedOcrItem);
                }

                fieldResult = base.GetRecognitionResult(this.fieldName);
                if (fieldResult == null)
                {
                    temp = base.GetRecognitionResult("NetLabel");
                    if (temp != null && temp.LinkedOcrItem != null)
                    {
                        CurrencyFinder.GetCurrency(this._results, this.Page, this.Identifier, temp.LinkedOcrItem);
                    }
                    fieldResult = base.GetRecognitionResult(this.fieldName);
                }
            }

            // Patterns are tried in the order Euro, USD, Yen, Pound, and the first match wins and
            // returns. A plain "E" in any case also counts as Euro.
            if (fieldResult != null)
            {
                if (Regex.IsMatch(fieldResult.Text, CurrencyFinder.Regex_Currency_Euro,RegexOptions.IgnoreCase) || fieldResult.Text.ToUpper()=="E")
                {
                    fieldResult.Text = CurrencyFinder.Currency_EURO;
                    fieldResult.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.Dictionary);
                    result.Succeed = true;
                    return result;
                }

                if (Regex.IsMatch(fieldResult.Text, CurrencyFinder.Regex_Currency_Usd, RegexOptions.IgnoreCase))
                {
                    fieldResult.Text = CurrencyFinder.Currency_USD;
                    fieldResult.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.Dictionary);
                    result.Succeed = true;
                    return result;
                }

                if (Regex.IsMatch(fieldResult.Text, CurrencyFinder.Regex_Currency_Yen, RegexOptions.IgnoreCase))
                {
                    fieldResult.Text = CurrencyFinder.Currency_Yen;
                    fieldResult.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.Dictionary);
                    result.Succeed = true;
                    return result;
                }

                if (Regex.IsMatch(fieldResult.Text, CurrencyFinder.Regex_Currency_Pound, RegexOptions.IgnoreCase))
                {
                    fieldResult.Text = CurrencyFinder.Currency_Pound;
                    fieldResult.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.Dictionary);
                    result.Succeed = true;
                    return result;
                }
            }
            // Reached when no field was found or no pattern matched; Succeed is left as a new
            // ValidationResult has it, and the field text is left unchanged.
            return result;
        }
    }
}
