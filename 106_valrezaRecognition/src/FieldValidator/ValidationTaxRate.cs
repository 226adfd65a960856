/*
 * Accepts an OCR item as a tax rate when its cleaned text is at most five characters and matches
 * one of the tax-rate regular expressions loaded from a file. Cleaning removes spaces and applies
 * the optional pre-correction. The rate list is filled through the shared
 * FreeFormTaxRateContainerList instance, and Validate reloads it whenever that instance's InitDate
 * differs from the date recorded at the last load. A match yields a recognition result with
 * confidence 100; anything else yields null.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Analyzer;
using valreza.Recognition.Attributes;
using valreza.Recognition.ConfigurationForms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace valreza.Recognition.FieldValidator
{
    /// <summary>
    /// Checks that the ocr-item contains a valid taxrate
    /// </summary>
    [Serializable]
    public class ValidationTaxRate : FieldValidationBase
    {
        List<TaxRateContainer> validTaxRates = new List<TaxRateContainer>();
        bool initialized = false;
        private string taxRateFile;
        /// <summary>
        /// Not serialized, so a deserialized validator compares the default DateTime against the
        /// instance's InitDate in Validate.
        /// </summary>
        [NonSerialized]
        private DateTime _taxRateInitDate;

        /// <summary>
        /// Name of the tax-rate file
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(StringConfiguration), "", "", "Select the taxrate file:", 0)]
        public string TaxRateFile
        {
            get
            {
                return taxRateFile;
            }
            set
            {
                taxRateFile = value;
            }
        }

        public override string ToString()
        {
            return "Tax rate";
        }

        private void Initialize()
        {
            try
            {
                // TaxRateFile is taken relative to Scriptpath. Exceptions from loading propagate
                // to Validate's caller and leave initialized false.
                string file = Scriptpath + "\\" + taxRateFile;
                FreeFormTaxRateContainerList.Instance.Fill(validTaxRates, file);
                _taxRateInitDate = FreeFormTaxRateContainerList.Instance.InitDate;
                initialized = true;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Validate a field value by specific rules
        /// </summary>
        public override RecognitionResult Validate(OcrItem Item, string Fieldname, bool RemoveStartingChar)
        {
            if (!initialized || _taxRateInitDate != FreeFormTaxRateContainerList.Instance.InitDate)
            {
                Initialize();
            }
            string text = Item.Text.Replace(" ", "");

            if (preCorrection != null)
            {
                text = preCorrection.Correct(text);
            }

            // Example: "1 9 . 0 0 %" becomes "19.00%", which has six characters and is rejected
            // before any pattern is tried.
            if (text.Length > 5)
                return null;

            // An LCID of 0 tries every loaded rate. Any other LCID tries only the rates stored for
            // that LCID, and if there are none the item is rejected rather than checked against
            // the full list.
            if (LCID == 0)
            {
                foreach (var rate in validTaxRates)
                {
                    if (Regex.IsMatch(text, rate.TaxRateRegex))
                    {
                        return Item.ToRecognitionResult(Fieldname, 100, RecognitionType.Checksum);
                    }
                }
            }
            else
            {
                var filteredRates = validTaxRates.Where(v => v.Lcid == LCID);
                if (filteredRates.Any())
                {
                    foreach (var rate in filteredRates)
                    {
                        if (Regex.IsMatch(text, rate.TaxRateRegex))
                        {
                            return Item.ToRecognitionResult(Fieldname, 100, RecognitionType.Checksum);
                        }
                    }
                }
            }

            return null;
        }
    }
}
