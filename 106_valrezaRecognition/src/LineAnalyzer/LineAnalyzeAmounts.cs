using System;
using System.Globalization;
using System.Collections.Generic;
using valreza.Recognition.InvoiceAmounts;
using System.Diagnostics;
using System.Drawing;
using System.Text.RegularExpressions;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.Recognition.Analyzer;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Validations;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Attributes;
using valreza.Recognition.ConfigurationForms;

namespace valreza.Recognition.LineAnalyzer
{
    /// <summary>
    /// Ermittelt die richtigen Rechnungsbeträge
    /// </summary>
    [Serializable]
    public class LineAnalyzeAmounts : LineAnalyzerBase
    {
        /// <summary>
        /// Tax rates read from the configured file; filled once per Initialize and reused across
        /// Analyze calls until the shared list's InitDate changes.
        /// </summary>
        private List<TaxRateContainer> validTaxRates = new List<TaxRateContainer>();
        /// <summary>
        /// Set only after culture and tax rates were loaded, so a failed load is retried on the
        /// next Analyze.
        /// </summary>
        private bool initialized = false;
        private CultureInfo ci = null;
        /// <summary>
        /// Raw matched number texts; index i here belongs to convertedAmounts[i], so both lists
        /// must always be filled together.
        /// </summary>
        private List<string> amounts = null;
        private List<decimal> convertedAmounts = null;
        private List<OcrLine> currentlines = null;

        private string taxRateFile;
        /// <summary>
        /// Not serialized, so a deserialized instance compares against DateTime.MinValue and
        /// reloads the tax rates on first use.
        /// </summary>
        [NonSerialized]
        private DateTime _taxRateInitDate;

        [ShowConfiguration(typeof(StringConfiguration), "", "", "Select the taxrate file:", 0)]
        [SerializeToScript(null, false)]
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

        /// <summary>
        /// Fast initialiseren
        /// </summary>
        private void Initialize()
        {
            try
            {
                // Culture comes from LCID and decides how separators in amounts are parsed, e.g.
                // "1.234,56" under a German culture.
                ci = StaticFunctions.GetCulture(LCID);
                string path = Scriptpath + @"\" + taxRateFile;
                // Loads the rates into validTaxRates; the path is Scriptpath joined with the
                // configured file name.
                FreeFormTaxRateContainerList.Instance.Fill(validTaxRates, path);
                _taxRateInitDate = FreeFormTaxRateContainerList.Instance.InitDate;
                initialized = true;
            }
            catch (Exception ex)
            {
                // Rethrowing this way resets the stack trace to this method.
                throw ex;
            }
        }

        /// <summary>
        /// Returns description
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "Try to get the invoice amounts";
        }

        /// <summary>
        /// Erstellt die Rechnungsbeträge als RecognitionResults
        /// </summary>
        /// <param name="amounts"></param>
        private void CreateResults(InvoiceAmount amounts)
        {
            RecognitionResult result = null;
            OcrItem item = null;

            //Create Result: Bruttobetrag
            item = FindOcrItem(amounts.TotalAmount);
            result = CreateRecognitionResult(amounts.TotalAmount.ToString(), "Gross", RecognitionType.MainData, item);
            if (result != null)
                _results.AddResult(result, false);

            if (amounts.NetAmounts != null)
            {
                // Numbering starts at 1, giving fields NetCash1, VAT1, TaxRate1, then NetCash2 and
                // so on for each combination.
                int i = 1;
                foreach (NetAmountCombination comb in amounts.NetAmounts)
                {
                    //Create Result: NetCash1 - n amount
                    result = CreateRecognitionResult(comb.NetAmount.ToString(), Rectangle.Empty, "NetCash" + i.ToString(), RecognitionType.MainData);
                    if (result != null)
                        _results.AddResult(result, false);

                    //Create Result: Vat1 - n amount
                    result = CreateRecognitionResult(comb.VatAmount.ToString(), Rectangle.Empty, "VAT" + i.ToString(), RecognitionType.MainData);
                    if (result != null)
                        _results.AddResult(result, false);

                    //Create Result: TaxRate1 - n 
                    result = CreateRecognitionResult(comb.TaxRate.ToString(), Rectangle.Empty, "TaxRate" + i.ToString(), RecognitionType.MainData);
                    if (result != null)
                        _results.AddResult(result, false);

                    i++;
                }
            }
        }

        /// <summary>
        /// Sucht das OcrItem, das zum übergebenen Betrag gehört
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private OcrItem FindOcrItem(decimal value)
        {
            // If the value is not among the converted amounts, index stays 0 and the first read
            // number is searched instead; an empty list would throw here.
            int index = 0;
            for (int i = 0; i < convertedAmounts.Count; i++)
            {
                if (value == convertedAmounts[i])
                {
                    index = i;
                    break;
                }
            }

            // Exact text match on the current page first; Page is 1-based, hence Page - 1.
            var exactItems = ocrResults.OcrPages[Page - 1].ShortGroups.Where(v => v.Text == amounts[index]);
            if (exactItems.Any())
                return exactItems.ElementAt(0);

            // Falls back to a group that merely contains the number text, e.g. "EUR 119,00" for
            // "119,00".
            var containingItems = ocrResults.OcrPages[Page - 1].ShortGroups.Where(v => v.Text.IndexOf(amounts[index]) > -1);
            if (containingItems.Any())
                return containingItems.ElementAt(0);

            return null;
        }


        /// <summary>
        /// Startet die Analyse
        /// </summary>
        /// <param name="lines"></param>
        /// <returns></returns>
        public override bool Analyze(List<OcrLine> lines)
        {
            // Nothing to read from: no results are produced and the base analysis is not run.
            if (lines == null || lines.Count == 0)
                return false;

            currentlines = lines;

            //### Begin Bugfix 4349; Mehrere OCR-Zeilen (LargeTemplates) auf einmal zum Analysieren geben ###
            amounts = new List<string>();
            convertedAmounts = new List<decimal>();
            //### End Bugfix 4349; Mehrere OCR-Zeilen (LargeTemplates) auf einmal zum Analysieren geben ###

            if (!initialized || _taxRateInitDate != FreeFormTaxRateContainerList.Instance.InitDate)
            {
                Initialize();
            }

            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();

            //### Begin Bugfix 4349; Mehrere OCR-Zeilen (LargeTemplates) auf einmal zum Analysieren geben ##################################
            //Erstellt eine Liste aller Zahlen aus der OCR-Line
            
            foreach(OcrLine line in lines)
            { 
                // Number pattern: optional minus, leading non-zero digit, optional thousands dot,
                // and a decimal part after comma, dot or space, e.g. "1.190,00" or "119 00".
                MatchCollection matches = Regex.Matches(
                    line.Text,
                        @"-?[1-9]([0-9])?(\.)?[0-9]{2,6}((,|\.| )( )?[0-9]{1,3})?|" +
                        @"-?[1-9](\.)?[0-9]{0,6}((,|\.| )( )?[0-9]{2,3})");

                foreach (Match m in matches)
                {
                    // Only matches the culture can convert are kept; amounts and convertedAmounts
                    // stay aligned by index.
                    decimal? value = m.Value.ConvertAmount(ci);
                    if (value != null)
                    {
                        amounts.Add(m.Value);
                        convertedAmounts.Add(value.Value);
                    }
                }
            }
            //### End Bugfix 4349; Mehrere OCR-Zeilen (LargeTemplates) auf einmal zum Analysieren geben ##################################

            #region Ermittlung der echten Beträge
            //Liste die alle gültigen Kombinationen von NetAmounts und VatsAmounts enhalten muss
            List<NetAmountCombination> vatCombinations = new List<NetAmountCombination>();

            //Gross holen:
            RecognitionResult grossResult = null;
            if (_results != null)
            {
                grossResult = _results.GetResult("Gross", Page);
            }
            string gross = "";
            double grossDouble = 0.0;
            if (grossResult != null)
            {
                gross = grossResult.Text;
                // A Gross text that cannot be converted counts as 0.
                grossDouble = (double)(gross.ConvertAmount(ci) ?? 0M);
            }

            //#### Begin Bugfix 4133; Freie Auswahl von Steuersätzen #####################################
            // Es wird nun die Liste der gültigen Steuersätze genutzt.
            decimal[] validPercents = validTaxRates.Select(v => v.TaxValue).ToArray();

            // Wenn nichts gefunden
            if (validPercents == null || validPercents.Length == 0)
                return false;
            //#### End Bugfix 4133; Freie Auswahl von Steuersätzen #######################################


            //Take all numbers in Line as possible components for the gross value
            var combinations = from a in convertedAmounts
                               from b in convertedAmounts
                               where a != b
                               select new[] { a, b };

            foreach (decimal[] combi in combinations)
            {
                // Returns null when the pair does not fit any allowed rate, otherwise a
                // net/VAT/rate triple.
                NetAmountCombination netAmount = InvoiceAmountValidation.CalculateNetVat(combi, validPercents, decimal.Zero);

                if (netAmount != null)
                {
                    //Check if the NetValues are already in the List.
                    if (vatCombinations.Where(c => c.NetAmount == netAmount.NetAmount
                                                   && c.VatAmount == netAmount.VatAmount
                                                   && c.TaxRate == netAmount.TaxRate).Count() == 0)
                    {
                        vatCombinations.Add(netAmount);
                    }
                }
            }

            if (vatCombinations.Count > 0)
            {
                List<int> indicies = new List<int>();
                decimal grossTotal;
                grossTotal = 0;
                int index = 0;
                //Search for combinations that do not match the Gross value
                foreach (NetAmountCombination netVat in vatCombinations)
                {
                    // Gross of this combination, e.g. net 100.00 plus VAT 19.00 gives 119.00.
                    decimal currentTotal = Math.Round(netVat.NetAmount + netVat.VatAmount, 2);
                    // A read number within 0.02 of the sum counts as the gross being present on
                    // the lines.
                    var isInGrossList = convertedAmounts.Where(a => a.IsSimilar(currentTotal, 0.02M));
                    if (!isInGrossList.Any())
                    {
                        indicies.Add(index);
                    }
                    grossTotal += currentTotal;
                    index++;
                }

                //Nun sicher gehen, ob die Brutto SUMME enthalten ist
                if (vatCombinations.Count == 1 && indicies.Count == 0)
                {
                    InvoiceAmount amounts = new InvoiceAmount(grossTotal, vatCombinations[0]);

                    CreateResults(amounts);
                }
            }
            #endregion

            // The base implementation always returns false, so this method returns false even
            // after writing results.
            bool result = base.Analyze(lines);

            return result;
        }
    }
}
