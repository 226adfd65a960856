/*
 * Normalizes recognized amount fields. For each configured field it strips spaces, optionally lets
 * CurrencyFinder work on the linked OCR item, and optionally inserts a decimal comma. It then
 * parses the text with the culture taken from LCID. A parsable amount is rewritten in invariant
 * "n" format, and an unparsable one is removed from _results. Improve() handles the current
 * results through GetRecognitionResult, while Improve(List) first calls Improve(), then processes
 * the matching entry of every supplied result array, and finally defers to the base class.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Attributes;
using valreza.Recognition.Improvements;
using valreza.Recognition.InvoiceAmounts;
namespace valreza.Recognition.ImproveAndNormalize
{
    [System.Serializable()]
    public class AmountImprovement : ImprovementBase
    {
        /// <summary>
        /// Guards Initialize so the culture lookup for LCID runs once per instance; ci stays null
        /// until then.
        /// </summary>
        private bool initialized = false;
        private CultureInfo ci = null;
        /// <summary>
        /// Defaults to true, so currency extraction runs unless it is configured off.
        /// </summary>
        private bool extractCurrency = true;
        private bool has2decimals;
        private string[] fields;
        private void Initialize()
        {
            if (initialized == false)
            {
                ci = StaticFunctions.GetCulture(LCID);
                initialized = true;
            }
        }

        public override string ToString()
        {
            return "Improve amounts";
        }
        /// <summary>
        /// The invoice has no Amounts with 2 decimal places
        /// </summary>
        [SerializeToScript]
        [valreza.AF.Common.ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.BooleanConfiguration), "", "", "Has 2 decimals?", 2)]
        public bool Has2Decimals
        {
            // When true, ImproveResult treats digit text that lacks a trailing separator with one
            // or two digits as whole cents and inserts a comma before its last two characters.
            get { return has2decimals; }
            set { has2decimals = value; }
        }


        [SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        public string[] Fields
        {
            get { return fields; }
            set { fields = value; }
        }

        [SerializeToScript]
        [valreza.AF.Common.ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.BooleanConfiguration), "", "", "Extract the currency?", 1)]
        public bool ExtractCurrency
        {
            get { return extractCurrency; }
            set { extractCurrency = value; }
        }

        public override ImprovementResult Improve(List<RecognitionResult[]> result)
        {
            Improve();

            // ci is usable here only because Improve() has just run Initialize. With fields null
            // or empty that call skips Initialize, but this loop then does not run either.
            if (result != null && fields != null)
            {
                foreach (var recResults in result)
                {
                    foreach (var field in fields)
                    {
                        // A result array without an entry for the field gives null, which
                        // ImproveResult ignores.
                        var recResult = recResults.FirstOrDefault(c => c.ItemName == field);
                        ImproveResult(recResult);
                    }
                }
            }
            // The outcome of Improve() above is discarded; the caller receives the base class
            // result.
            var improveResult = base.Improve(result);
            return improveResult;
        }

        private void ImproveResult(RecognitionResult recResult)
        {
            if (recResult != null)
            {
                decimal? val;
                // Spaces are stripped first so that the decimal check and the parse see "1234,50"
                // rather than "1 234,50".
                recResult.Text = recResult.Text.Replace(" ", "");
                if (extractCurrency)
                {
                    if (recResult.LinkedOcrItem != null)
                    {
                        // Currency detection runs before the decimal insertion and the parse, so
                        // anything it changes on recResult is seen by both.
                        var result = CurrencyFinder.GetCurrency(_results, Page, Identifier, new OcrItem[] { recResult.LinkedOcrItem });
                        CurrencyFinder.CorrectAmountResult(recResult, result);
                    }
                }
                if (has2decimals)
                {
                    // Any run of 3 to 5 digits triggers the insertion, unless the text already
                    // ends with a decimal separator and one or two digits. For example "12345"
                    // becomes "123,45"; the comma is inserted whatever the culture.
                    if (Regex.IsMatch(recResult.Text, "\\d{3,5}") && !Regex.IsMatch(recResult.Text, "[.,]\\d{1,2}$"))
                    {
                        recResult.Text = recResult.Text.Substring(0, recResult.Text.Length - 2) + "," + recResult.Text.Substring(recResult.Text.Length - 2);
                    }
                }

                val = recResult.ConvertAmount(ci);
                if (val != null)
                {
                    // Invariant "n" format adds group commas and two decimals, so 1234.5 becomes
                    // "1,234.50".
                    recResult.Text = ((decimal)val).ToString("n", CultureInfo.InvariantCulture);
                }
                else
                {
                    // An amount that cannot be parsed is dropped from the results rather than kept
                    // as raw text.
                    _results.RemoveResult(recResult);
                }
            }
        }

        public override ImprovementResult Improve()
        {
            var result = new ImprovementResult();
            // Without configured fields the result is returned with Succeed left at its default.
            if (fields == null || fields.Length == 0)
                return result;

            Initialize();

            foreach (var field in fields)
            {
                var rResult = GetRecognitionResult(field);
                ImproveResult(rResult);
            }
            result.Succeed = true;
            return result;
        }
    }
}
