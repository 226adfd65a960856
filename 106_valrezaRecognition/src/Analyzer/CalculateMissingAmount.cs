/*
 * When any of the Gross, NetCash, VAT or TaxRate results is missing, adds a computed VAT result
 * and may rewrite the net or gross amount. Analyze loads a tax-rate table on first use, and again
 * whenever the shared FreeFormTaxRateContainerList reports a new InitDate. It then reads the four
 * results and, if both gross and net can be converted, tries the recognized tax rate first and
 * then each nonzero table rate for the analyzer's LCID. CheckMissingVatAmount tests one rate
 * against the amounts held in the netAmount and brutAmount fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Drawing;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using Core = valreza.Recognition.Recognition;
using valreza.CaptureThis.Common.Extensions;
using System.Linq;
using valreza.Learning.Core.Services;
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using Ninject;


namespace valreza.Recognition.Analyzer
{
    [Serializable]
    public class CalculateMissingAmount : AnalyzerBase
    {

        
        
        #region members

        private LeftFromField leftFromField = new LeftFromField();
        private Recognition.Regions.AboveField aboveField = new Recognition.Regions.AboveField();
        private Recognition.Regions.BelowField belowField = new Recognition.Regions.BelowField();
        private List<OcrItem> amounts = null;
        private List<decimal> convertedAmounts = null;
        private decimal[] taxRates = null;
        /// <summary>
        /// Tax-rate table filled by Initialize from TaxRateFile; FillTaxRates filters it into
        /// taxRates on each Analyze call that gets past the early return.
        /// </summary>
        private List<TaxRateContainer> validTaxRates = new List<TaxRateContainer>();
        /// <summary>
        /// Set only after Initialize finishes without an exception, so a failed load is attempted
        /// again on the next Analyze call.
        /// </summary>
        private bool initialized = false;
        private RecognitionResult brutResult = null;
        private RecognitionResult netResult = null;
        private RecognitionResult vatResult = null;
        private RecognitionResult taxRateResult = null;
        private CultureInfo ci = null; 
        
        #endregion

        #region properties

        string taxRateFile = null;

        [SerializeToScript()]
        [ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.StringConfiguration), "", "", "Select the taxrate file:", 0)]
        public string TaxRateFile
        {
            get { return taxRateFile; }
            set { taxRateFile = value; }
        }

        #endregion

        public override string ToString()
        {
            return "Calculate missing invoice amounts";
        }

        /// <summary>
        /// InitDate of the shared list at the last load. It is not serialized, so a deserialized
        /// instance holds the default DateTime and reloads unless the list's InitDate is also the
        /// default.
        /// </summary>
        [NonSerialized]
        DateTime _taxRateInitDate;


        /// <summary>
        /// Initialize the analyzer
        /// </summary>
        void Initialize()
        {
            try
            {
                leftFromField.WidthMultiplicator = 50;

                this.ci = StaticFunctions.GetCulture((int)LCID);

             
                string tra = Scriptpath + "\\" + taxRateFile;
                // The shared list fills validTaxRates from the file at Scriptpath plus
                // TaxRateFile; its InitDate is stored so Analyze can detect a later reload.
                FreeFormTaxRateContainerList.Instance.Fill(validTaxRates, tra);
                _taxRateInitDate = FreeFormTaxRateContainerList.Instance.InitDate;

                initialized = true;
            }
            catch (Exception ex) { throw ex; }
        }

        void FillTaxRates()
        {
            taxRates = null;

            // LCID 0 applies no filter and uses every table entry; otherwise only entries whose
            // Lcid equals the analyzer's LCID are used.
            if (LCID == 0)
                taxRates = validTaxRates.Select(v => v.TaxValue).ToArray<decimal>();
            else
                taxRates = validTaxRates.Where(v => v.Lcid == LCID).Select(v => v.TaxValue).ToArray<decimal>(); 
        }

        /// <summary>
        /// Working amounts shared between Analyze and CheckMissingVatAmount. Analyze resets them on
        /// each call, and CheckMissingVatAmount may overwrite netAmount.
        /// </summary>
        decimal? netAmount = null;
        decimal? brutAmount = null;
        decimal? vatAmount = null;
        decimal? taxRate = null;

        public override bool Analyze()
        {
            if (!initialized || _taxRateInitDate != FreeFormTaxRateContainerList.Instance.InitDate) Initialize();         

            brutResult = GetRecognitionResult("Gross");
            netResult = GetRecognitionResult("NetCash");
            vatResult = GetRecognitionResult("VAT");
            taxRateResult = GetRecognitionResult("TaxRate");

            //all amounts are present -> nothing to do here
            if (brutResult != null && netResult != null && vatResult != null && taxRateResult != null) return false;

            taxRate = null;
            brutAmount = null;
            netAmount = null;
            vatAmount = null;

            if (taxRateResult != null)
            {
                // A recognized tax rate is tried first; if ConvertAmount yields null, this attempt
                // is skipped.
                taxRate = taxRateResult.ConvertAmount(ci);
            }

            FillTaxRates();

            // Only documents with both gross and net present are handled; otherwise the method
            // returns false.
            if (brutResult != null && netResult != null)
            {
                brutAmount = brutResult.ConvertAmount(ci);
                netAmount = netResult.ConvertAmount(ci);

                if (brutAmount != null && netAmount != null)                 
                {
                    // A zero rate is skipped here and in the loop below, so a net equal to the
                    // gross is never accepted as a match.
                    if (taxRate != null && taxRate != 0)
                    {
                        if (CheckMissingVatAmount((decimal)taxRate))
                        {
                            ReAssignValues();
                            return true;
                        }
                    }

                    //tax rate not found or missing -> try it for all available tax rates
                    foreach (decimal tRate in this.taxRates)
                    {
                        // Rates are tried in table order, and the first rate accepted ends the
                        // search. A netAmount replaced by an earlier attempt stays in place for
                        // later rates.
                        if (tRate != 0)
                        {
                            if (CheckMissingVatAmount(tRate))
                            {
                                ReAssignValues();
                                return true;
                            }
                        }
                    }                 
                }
            }

            return false;
        }

        private void ReAssignValues()
        {
            if (vatAmount != null)
            {
            }

            if (netAmount != null)
            {
            }

            if (brutAmount != null)
            {
            } 
        }

        /// <summary>
        /// Requires non-null brutAmount and netAmount; taxRate is a percentage. Each true return
        /// follows adding a computed VAT result to _results.
        /// </summary>
        private bool CheckMissingVatAmount(decimal taxRate)
        {
            //Is net amount missing (e.g. Net = 197.20   VAT = 11.65   Gross = 208.85)
            //209.00 = 197.20 * 1.16
            decimal computedNet = Math.Round(brutAmount.Value / ((taxRate / 100) + 1), 2);
            // Example at 19%: gross 119.00 gives computedNet = 119.00 / 1.19 = 100.00. If the
            // recognized net is fuzzily close, netAmount becomes exactly 100.00.
            if (StaticFunctions.CompareAmountsFuzzy(computedNet, netAmount.Value))
                netAmount = computedNet;

            //Is VAT missing (e.g. Net = 128.81  VAT = ??  Gross = 150.81)
            decimal computedVat = brutAmount.Value - computedNet;
            if (StaticFunctions.CompareAmountsFuzzy(computedVat, netAmount.Value))
            {
                //create new recognition
                vatResult = CreateRecognitionResult(computedVat.ToString(), "VAT", RecognitionType.Computed, netResult.LinkedOcrItem);

                _results.AddResult(vatResult, false);

                // The net result now carries the computed value, so its OCR link and region are
                // cleared.
                netResult.Text = computedNet.ToString();
                netResult.LinkedOcrItem = null;
                netResult.Region = Rectangle.Empty;

                return true;
            }
            else
            {
                //VAT is sometimes missing because of some inserted spaces

                //compute VAT -> compare net + VAT with the gross amount
                computedVat = Math.Round(netAmount.Value * (taxRate / 100), 2);

                // Example at 19%: net 100.00 gives computedVat 19.00. If 119.00 is fuzzily close
                // to the recognized gross, the VAT is added with no OCR link and the gross text
                // becomes 119.00.
                if (StaticFunctions.CompareAmountsFuzzy((computedVat + netAmount).Value, brutAmount.Value))
                {
                    vatResult = CreateRecognitionResult(computedVat.ToString(), "VAT", RecognitionType.Computed, null);

                    _results.AddResult(vatResult, false);

                    brutResult.Text = (computedVat + netAmount).ToString();

                    return true;
                }

                // Neither check matched this rate, so the caller moves on to the next one.
                return false;
            }
        } 
    }
}
