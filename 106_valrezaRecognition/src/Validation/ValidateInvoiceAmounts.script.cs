/*
 * Checks whether the recognized invoice amounts add up: net, VAT and gross, optional second net
 * and VAT, tax rates, discount and additional cost. Matching recognition results are marked valid.
 * Validate loads per-culture tax rates from a file through a shared list and converts each
 * recognized field to an absolute decimal. It then tries a sequence of checks: an OCR text
 * cross-check, additional-cost sums, label-based zero-VAT cases, rate-consistent totals, a solver
 * over three amounts with fuzzy repair, a missing-amount estimate for two amounts, and a two-rate
 * split. Some checks return with Succeed set, while others only mark fields valid and continue.
 * ValidateSpecialCase runs in the finally block on every path once results exist.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Fuzzy;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Analyzer;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.InvoiceAmounts;
using valreza.Recognition.Recognition.LineItems;
using valreza.Recognition.Validations;
using System.Drawing;
using System.Text.RegularExpressions;

namespace valreza.Recognition.Validation
{
    /// <summary>
    /// Validation action:
    /// Validate invoice amount
    /// </summary>
    [Serializable]
    public class ValidateInvoiceAmounts : ValidationBase
    {
        #region Fields

        /// <summary>
        /// File name of the tax rate list, resolved against Scriptpath in Initialize.
        /// </summary>
        private string taxRateFile;
        /// <summary>
        /// Used only to compare a recognized amount with a computed one during the three-amount
        /// repair in Validate.
        /// </summary>
        private FuzzySearch fuzzy = new FuzzySearch();
        /// <summary>
        /// Not serialized, so a deserialized instance holds the default DateTime here. It reloads
        /// in Validate unless the shared list's InitDate equals that default as well.
        /// </summary>
        [NonSerialized]
        private DateTime _taxRateInitDate;

        #endregion

        /// <summary>
        /// Filled by the shared FreeFormTaxRateContainerList in Initialize and filtered by LCID in
        /// GetTaxRates.
        /// </summary>
        private List<TaxRateContainer> validTaxRates = new List<TaxRateContainer>();
        /// <summary>
        /// Culture derived from LCID, used by every ConvertAmount call on recognition results. The
        /// OCR cross-check in Validate uses GetCulture() and the German culture 1031 instead.
        /// </summary>
        private CultureInfo ci = null;
        /// <summary>
        /// True only when Initialize loaded at least one rate. With an empty rate file, Initialize
        /// therefore runs again on every Validate call.
        /// </summary>
        private bool initialized = false;

        private static readonly ILog _log = LogManager.GetLogger(typeof(ValidateInvoiceAmounts));

        #region Methods

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override string ToString()
        {
            return "Validate the invoice amounts";
        }
        
        /// <summary>
        /// Changing this does not trigger a reload by itself. Initialize reruns only when not
        /// initialized or when the shared list's InitDate differs from the stored one.
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(StringConfiguration), "", "", "Select the taxrate file:")]
        public String TaxRateFile
        {
            get { return taxRateFile; }
            set { taxRateFile = value; }
        }

        private void Initialize()
        {
            try
            {
                // The culture must be set before any amount is converted, because every
                // ConvertAmount(ci) in Validate depends on it.
                ci = StaticFunctions.GetCulture(LCID);

                // The rate file path is the script directory joined with a backslash and the
                // configured file name.
                string fi = Scriptpath + "\\" + taxRateFile;
                FreeFormTaxRateContainerList.Instance.Fill(validTaxRates, fi);
                
                // Storing the shared list's InitDate lets Validate detect a later reload of that
                // list and refill validTaxRates.
                _taxRateInitDate = FreeFormTaxRateContainerList.Instance.InitDate;
                initialized = validTaxRates.Any();
            }
            catch (Exception e)
            {
                _log.Error(e);
                // The error is logged and rethrown, so Validate's catch block receives it and its
                // finally block still runs.
                throw;
            }
        }
        /// <summary>
        /// Runs after every Validate outcome and can mark Gross and NetCash invalid even after a
        /// success. This happens only when gross text starts with "8", currency is not exactly
        /// "EUR", VAT text is not exactly "0", and net text equals gross text.
        /// </summary>
        private void ValidateSpecialCase()
        {
            var gross = _results.GetResult("Gross",Page);
            if(gross!=null && gross.Text.StartsWith("8"))
            {
                var cur = _results.GetResult("Currency",Page);
                var net = _results.GetResult("NetCash",Page);
                var vat = _results.GetResult("VAT",Page);
                if(cur!=null)
                {
                    if(cur.Text=="EUR")
                    {
                        // Either an EUR currency or a VAT text of "0" leaves both fields
                        // untouched.
                        return;
                    }
                }
                if (vat != null)
                {
                    if (vat.Text == "0")
                    {
                        return;
                    }
                }
                if (net!=null && net.Text == gross.Text)
                {
                    gross.Valid = false;
                    net.Valid = false;
                }
            }
           
        }

        /// <summary>
        /// With a nonzero LCID, the rates come only from loaded entries for that LCID, which may
        /// yield an empty array; Validate then stops before the rate-based checks. With LCID 0, the
        /// fixed rates 19, 7 and 0 are used whether or not a file was loaded.
        /// </summary>
        private decimal[] GetTaxRates()
        {
           if (LCID != 0)
                return validTaxRates.Where(v => v.Lcid == LCID).Select(v => v.TaxValue).ToArray();
           return new decimal[] {19, 7, 0};
        }

        /// <summary>
        /// Returns a result whose Succeed is set only by the paths that explicitly succeed; every
        /// other path returns it with its default. If HandleException does not rethrow, the method
        /// returns null.
        /// </summary>
        public override ValidationResult Validate()
        {
          // Divisor that turns a percentage rate into a factor, e.g. net 100 times rate 19 divided
          // by 100 gives 19.
          const int gpw100 = 100;
            try
            {
                // Reloads the rates when they were never loaded or when the shared list was
                // refilled since the last load.
                if (!initialized || _taxRateInitDate != FreeFormTaxRateContainerList.Instance.InitDate)
                {
                    Initialize();
                }

                var result = new ValidationResult();
                // Without results there is nothing to check. The finally block also skips
                // ValidateSpecialCase in this case.
                if (_results == null) 
                  return result;    
                // Collects the converted amounts in the order VAT, VAT2, NetCash, NetCash2, Gross,
                // Discount, skipping those missing or unconvertible. Its count selects the solver
                // branch below, so the index of each amount depends on which fields exist.
                var al = new List<decimal>();
                    // VAT and NetCash fall back to the previous page's result, but VAT2, NetCash2
                    // and Gross do not.
                    RecognitionResult vat = GetRecognitionResult("VAT");
                    if (vat == null)
                        vat = _results.GetResult("VAT", Page-1);
                    decimal? vatAmount = null;
                    if (vat != null)
                    {
                        vatAmount = vat.ConvertAmount(ci);
                        if (vatAmount != null)
                        {
                            // Amounts are made absolute so that negative notations compare like
                            // positive ones. Discount below is added to al without this step.
                            vatAmount = vatAmount.Abs();
                            al.Add(vatAmount.Value);
                        }
                    }
                    RecognitionResult vat2 = GetRecognitionResult("VAT2");
                    decimal? vatAmount2 = null;
                    if (vat2 != null)
                    {
                        vatAmount2 = vat2.ConvertAmount(ci);
                        if (vatAmount2 != null)
                        {
                            vatAmount2 = vatAmount2.Abs();
                            al.Add(vatAmount2.Value);
                        }
                    }
                    RecognitionResult net = GetRecognitionResult("NetCash");
                    if (net == null)
                        net = _results.GetResult("NetCash", Page-1);
                    decimal? netAmount = null;
                    if (net != null)
                    {
                        netAmount = net.ConvertAmount(ci);
                        if (netAmount != null)
                        {
                            netAmount = netAmount.Abs();
                            al.Add(netAmount.Value);
                        }
                    }
                    RecognitionResult net2 = GetRecognitionResult("NetCash2");
                    decimal? netAmount2 = null;
                    if (net2 != null)
                    {
                        netAmount2 = net2.ConvertAmount(ci);
                        if (netAmount2 != null)
                        {
                            netAmount2 = netAmount2.Abs();
                            al.Add(netAmount2.Value);
                        }
                    }
                    RecognitionResult brut = GetRecognitionResult("Gross");
                    decimal? brutAmount = null;
                    if (brut != null)
                    {
                        brutAmount = brut.ConvertAmount(ci);
                        if (brutAmount != null)
                        {
                            brutAmount = brutAmount.Abs();
                            al.Add(brutAmount.Value);
                        }
                    }
                    // Tax rates are converted but never added to al, because they are percentages
                    // rather than amounts.
                    RecognitionResult taxrate = GetRecognitionResult("TaxRate");
                    decimal? taxrateAmount = null;
                    if (taxrate != null)
                    {
                        taxrateAmount = taxrate.ConvertAmount(ci);
                    }

                    RecognitionResult taxrate2 = GetRecognitionResult("TaxRate2");
                    decimal? taxrateAmount2 = null;
                    if (taxrate2 != null)
                    {
                        taxrateAmount2 = taxrate2.ConvertAmount(ci);
                    }

                  RecognitionResult discount = GetRecognitionResult("Discount");
                  decimal? discountAmount = null;
                    if (discount != null)
                    {
                        discountAmount = discount.ConvertAmount(ci);
                        if (discountAmount.HasValue)
                            al.Add(discountAmount.Value);
                    }
                  // OCR cross-check: gross and net must also agree with their linked OCR text,
                  // otherwise Validate returns without success. The normalization below mutates
                  // the linked OCR items' text in place.
                  if (netAmount.HasValue && brutAmount.HasValue && brut != null && net != null && brut.LinkedOcrItem != null && net.LinkedOcrItem != null)
                  {
                      // A text ending in three digits, a separator and two digits has its
                      // semicolons replaced by commas. For example, "1.234;56" becomes "1.234,56";
                      // texts with "." or "," stay unchanged.
                      if (Regex.IsMatch(brut.LinkedOcrItem.Text, @"\d{3}(\.|\,|\;)\d{2}$"))
                      {
                          brut.LinkedOcrItem.Text = brut.LinkedOcrItem.Text.Replace(";",",");
                      }
                      // A text ending in "123 45" has every space replaced by a comma, so "123 45"
                      // becomes "123,45".
                      if (Regex.IsMatch(brut.LinkedOcrItem.Text, @"\d{3} \d{2}$"))
                      {
                          brut.LinkedOcrItem.Text = brut.LinkedOcrItem.Text.Replace(" ", ",");
                      }
                      if (Regex.IsMatch(net.LinkedOcrItem.Text, @"\d{3}(\.|\,|\;)\d{2}$"))
                      {
                          net.LinkedOcrItem.Text = net.LinkedOcrItem.Text.Replace(";", ",");
                      }
                      if (Regex.IsMatch(net.LinkedOcrItem.Text, @"\d{3} \d{2}$"))
                      {
                          net.LinkedOcrItem.Text = net.LinkedOcrItem.Text.Replace(" ", ",");
                      }

                      var brutStr = brut.LinkedOcrItem.Text.RemoveNonNumberChars();
                      // A leading "1" is dropped when the rest, read with the German culture, is
                      // within 0.02 of the recognized gross. For example, "1119,00" with a
                      // recognized gross of 119.00 is read as "119,00".
                      if (brutStr.StartsWith("1"))
                      {
                          var brutWith1AsConvert = brutStr.Substring(1).ConvertAmount(new CultureInfo(1031));
                          if (brutWith1AsConvert.IsSimilar(brutAmount, 0.02M))
                          {
                              brutStr = brutStr.Substring(1);
                          }
                      }
                      var netStr = net.LinkedOcrItem.Text.RemoveNonNumberChars();
                      if(string.IsNullOrEmpty(brutStr) || string.IsNullOrEmpty(netStr))
                          return result;
                      // Both strings are read with GetCulture() and compared after rounding to the
                      // absolute recognized amounts. Any mismatch ends validation without success.
                      var brutConvert = brutStr.ConvertAmount(GetCulture());
                      var netConvert = netStr.ConvertAmount(GetCulture());
                      if (brutConvert.Round() != Math.Abs(brutAmount.Value).Round() || netConvert.Round() != Math.Abs(netAmount.Value).Round())
                          return result;
                  }
                  
                // Additional cost is converted but not made absolute and is not added to al.
                var addCost1 = GetRecognitionResult("AddCost1");
                decimal? addCost = null;
                if (addCost1 != null)
                {
                    addCost = addCost1.ConvertAmount(ci);
                    // test if valid with addcost
                    if (brutAmount!=null && vatAmount != null && netAmount != null && ((vatAmount.Value+netAmount.Value)+addCost) == brutAmount)
                    {
                        brut.Valid = true;
                        net.Valid = true;
                        vat.Valid = true;
                        addCost1.Valid = true;
                        result.Succeed = true;
                        return result;
                    }
                    else if (brutAmount != null && vatAmount != null && netAmount != null && ((vatAmount.Value + netAmount.Value) == brutAmount) && (netAmount.Value * 1.19M).IsSimilar(brutAmount.Value, 0.01M))
                    {
                        brut.Valid = true;
                        net.Valid = true;
                        vat.Valid = true;
                        result.Succeed = true;
                        return result;
                    }
                }
                // Called before the rate checks with the gross, net, VAT and discount results plus
                // the page and identifier.
                CurrencyFinder.GetCurrency(brut, net, vat, discount, _results, Page, Identifier);

                decimal[] taxrates = GetTaxRates();
                
                // Single-rate zero-VAT case: with all three labels on the page, gross equal to net
                // and VAT equal to 0, the amounts are marked valid and a TaxRate of 0 is ensured.
                // Validation then continues.
                if (brutAmount != null && netAmount != null && vatAmount != null && vatAmount2 == null && netAmount2 == null)
                {
                    if (_results.ContainsField("GrossLabel", Page) && _results.ContainsField("NetLabel", Page) && _results.ContainsField("VATLabel", Page))
                    {
                        if (brutAmount == netAmount && vatAmount == 0)
                        {
                            brut.Valid = true;
                            net.Valid = true;
                            vat.Valid = true;
                            if (vatAmount == 0)
                            {
                                CreateTaxRate(0M, 1);
                            }
                        }
                    }
                }

                // No VAT was recognized, but gross equals net plus additional cost with gross and
                // net labels present. An internal VAT result "0.0" is added when none exists, and
                // a zero TaxRate is ensured. Succeed is not set here.
                if (brutAmount != null && netAmount != null && vatAmount == null && vatAmount2 == null && netAmount2 == null && addCost != null)
                {
                    if (_results.ContainsField("GrossLabel", Page) && _results.ContainsField("NetLabel", Page))
                    {
                      if (brutAmount == netAmount + addCost)
                      {
                        brut.Valid = true;
                        net.Valid = true;
                        // Setting the local VAT to zero lets the rate checks below treat it as a
                        // known zero instead of a missing value.
                        vatAmount = 0;
                        if (vat == null)
                        {
                            vat = new RecognitionResult(RecognitionSource.INTERNAL_VALIDATION);
                            vat.ItemName = "VAT";
                            vat.Valid = true;
                            vat.Page = Page;
                            vat.Text = "0.0";
                            vat.RecognitionType = RecognitionType.Table;
                            _results.AddResult(vat, false);
                        }

                        if (vatAmount == 0)
                        {
                            CreateTaxRate(0M, 1);
                        }
                        
                      }
                    }
                }

                // With no usable rates, the solver and rate checks below cannot run, so validation
                // stops with the state reached so far.
                if (taxrates == null || taxrates.Length == 0) return result;


                if (brut != null && net != null && vat != null && vatAmount != 0)
                {
                    // Requires gross within 0.01 of net plus VAT and the recognized rate to
                    // reproduce VAT within 0.02. For example, net 100 at rate 19 gives 100 × 19 /
                    // 100 = 19.
                    if ((brutAmount).IsSimilar((netAmount + vatAmount), 0.01M) && taxrateAmount != null && (((netAmount * taxrateAmount) / gpw100).IsSimilar(vatAmount.Value, 0.02M)))
                    {
                        // A consistent match is accepted when the three amounts stand free of
                        // surrounding words, or when SimpleDmsChecker.IsDms matches the OCR file.
                        // Both paths force the valid state.
                        if (CheckNotWordsAround(brut, net, vat))
                        {
                            SetValidStates(brut, vat, net, null, null, taxrate, null, true);
                            result.Succeed = true;
                            return result;
                        }
                        else if (SimpleDmsChecker.IsDms("Bradeto", OcrFile, OcrResults, -1))
                        {
                            SetValidStates(brut, vat, net, null, null, taxrate, null, true);
                            result.Succeed = true;
                            return result;
                        }
                    }
                }
                // Label-backed check for the single-rate case without additional cost. If net plus
                // VAT is within 0.01 of gross, the three amounts become valid without setting
                // Succeed.
                if (brutAmount != null && netAmount != null && vatAmount != null && addCost1 == null && netAmount2 == null)
                {
                    if ((netAmount + vatAmount).IsSimilar(brutAmount, 0.01M))
                    {
                        if (_results.ContainsField("GrossLabel", Page) && _results.ContainsField("NetLabel", Page) && _results.ContainsField("VATLabel", Page))
                        {
                            // A nonzero recognized rate that does not reproduce VAT within 0.02 is
                            // removed from the results while the amounts stay valid. A consistent
                            // or zero rate leaves everything unchanged here.
                            if ((taxrateAmount != null && taxrate != null && taxrateAmount != 0) && (netAmount * (taxrateAmount / 100)).IsSimilar(vatAmount, 0.02M) == false)
                            {
                                vat.Valid = true;
                                net.Valid = true;
                                brut.Valid = true;
                                _results.RemoveResult(taxrate.ItemName, Page);
                            }
                            else
                            {
                                if (taxrateAmount == null)
                                {
                                    vat.Valid = true;
                                    net.Valid = true;
                                    brut.Valid = true;
                                }
                            }
                        }
                    }
                }
                // Exactly three amounts go to the solver with the available rates. Results are
                // written back only when gross, VAT and net were all recognized; otherwise other
                // combinations, such as net, net2 and gross, fall through.
                if (al.Count == 3)
                {
                    InvoiceAmount solution = null;
                    
                    if ((solution = InvoiceAmountValidation.CalculateAmounts(al.ToArray(), taxrates)) != null)
                    {
                        if (brutAmount != null && vatAmount != null && netAmount != null)
                        {
                            ReassignValues(solution, brut, brutAmount.Value, vat, vatAmount.Value, net, netAmount.Value);
                            if (taxrate == null) taxrate = GetRecognitionResult("TaxRate");
                            SetValidStates(brut, vat, net, null, null, taxrate, null);
                            result.Succeed = true;
                            return result;
                        }
                    }
                    // Each of the three amounts is in turn computed from the other two. The
                    // recognized value is replaced when FuzzySearch reports a word distance below
                    // 2 from the computed value. For example, a misread 113 may be corrected to a
                    // computed 119. Any zero amount disables these replacements.
                    AmountType missingType;
                    decimal? missing = InvoiceAmountValidation.GetMissingValue(al[0], al[1], taxrates, out missingType);
                            
                    if (missing.HasValue && al.All(c => c!=0))
                    {
                        // got missing value
                        if (fuzzy.GetWordDistance(al[2].ToString(), missing.ToString()) < 2)
                            al[2] = missing.Value;
                    }
                    missing = InvoiceAmountValidation.GetMissingValue(al[0], al[2], taxrates, out missingType);
                    if (missing.HasValue && al.All(c => c != 0))
                    {
                        // got missing value
                        if (fuzzy.GetWordDistance(al[1].ToString(), missing.ToString()) < 2)
                            al[1] = missing.Value;
                    }
                    missing = InvoiceAmountValidation.GetMissingValue(al[1], al[2], taxrates, out missingType);
                    if (missing.HasValue && al.All(c => c != 0))
                    {
                        if (fuzzy.GetWordDistance(al[0].ToString(), missing.ToString()) < 2)
                            al[0] = missing.Value;
                    }

                    // The solver runs again on the possibly repaired amounts with the same
                    // write-back and success conditions as the first attempt.
                    if ((solution = InvoiceAmountValidation.CalculateAmounts(al.ToArray(), taxrates)) != null)
                    {
                        if (brutAmount != null && vatAmount != null && netAmount != null)
                        {
                          ReassignValues(solution, brut, brutAmount.Value, vat, vatAmount.Value, net, netAmount.Value);
                          if (taxrate == null) taxrate = GetRecognitionResult("TaxRate");
                          SetValidStates(brut, vat, net, null, null, taxrate, null);
                          result.Succeed = true;
                          return result;
                        }
                    }
                }
                else if (al.Count == 2)
                {
                    // With two amounts, the estimated missing amount is stored in the shared
                    // Variables under "MissingValues", replacing any earlier entry. Validation
                    // then returns without success.
                    var missingInvoice = InvoiceAmountValidation.GetMissingAmount(al.ToArray(), taxrates);

                    if(missingInvoice!=null)
                    {
                        if(Results.Variables.ContainsKey("MissingValues"))
                        {
                            Results.Variables["MissingValues"] = missingInvoice;
                        }
                        else
                        {
                            Results.Variables.Add("MissingValues",missingInvoice);
                        }
                        return result;
                    }
                }
                
                // Two-rate case: needs net, net2, gross, at least one VAT and at least one tax
                // rate. It reaches this point only when the solver branches above did not return.
                if (netAmount2 != null && brutAmount != null && netAmount != null && (vatAmount != null || vatAmount2 != null) && (taxrateAmount != null || taxrateAmount2 != null))
                {
                    // If one VAT is missing and the present nets and VATs sum to within 0.01 of
                    // gross, the missing VAT becomes 0 with a new "0" result. For example, net
                    // 100, net2 50, VAT 19 and gross 169 give VAT2 = 0.
                    if (vatAmount == null || vatAmount2 == null)
                    {
                        decimal need = 0;
                        if (netAmount2 != null)
                            need += netAmount2.Value;
                        if (netAmount != null)
                            need += netAmount.Value;
                        if (vatAmount2 != null)
                            need += vatAmount2.Value;
                        if (vatAmount != null)
                            need += vatAmount.Value;
                        if (need.IsSimilar(brutAmount.Value, 0.01M))
                        {
                            if (vatAmount == null)
                            {
                                vatAmount = 0M;
                                vat = _results.CreateRecognitionResult("0", "VAT", RecognitionType.Table, null, Page, Identifier);
                            }
                            if (vatAmount2 == null)
                            {
                                vatAmount2 = 0M;
                                vat2 = _results.CreateRecognitionResult("0", "VAT2", RecognitionType.Table, null, Page, Identifier);
                            }
                        }
                    }

                    if (taxrateAmount == null && vatAmount!=null)
                    {
                        taxrateAmount = InvoiceAmountValidation.CalculateTaxRate(netAmount.Value, vatAmount.Value, taxrates);
                    }
                    if (taxrateAmount2 == null && vatAmount2!=null)
                    {
                        taxrateAmount2 = InvoiceAmountValidation.CalculateTaxRate(netAmount2.Value, vatAmount2.Value, taxrates);
                    }

                    // Both net/VAT pairs must fit their rates within 0.01 and their total must
                    // match gross within 0.01. Missing TaxRate results are then created and all
                    // fields marked valid, while Succeed keeps its default value.
                    if (taxrateAmount != null && taxrateAmount2 != null && vatAmount != null && vatAmount2 != null)
                    {
                        if ((netAmount2 + netAmount + vatAmount2 + vatAmount).Value.IsSimilar(brutAmount.Value, 0.01M))
                        {
                            if (InvoiceAmountValidation.VatNetValid(netAmount.Value, vatAmount.Value, taxrateAmount.Value, 0.01M) &&
                                InvoiceAmountValidation.VatNetValid(netAmount2.Value, vatAmount2.Value, taxrateAmount2.Value, 0.01M))
                            {
                                if (taxrate == null)
                                {
                                    CreateTaxRate(taxrateAmount.Value, 1);
                                    taxrate = GetRecognitionResult("TaxRate");
                                }
                                if (taxrate2 == null)
                                {
                                    CreateTaxRate(taxrateAmount2.Value, 2);
                                    taxrate2 = GetRecognitionResult("TaxRate2");
                                }

                                SetValidStates(brut, vat, net, vat2, net2, taxrate, taxrate2);
                            }
                        }
                    }
                }
                return result;
            }
            catch (Exception e)
            {
                HandleException(e);
            }
            finally
            {
                // Runs after success, early returns and handled exceptions alike, whenever results
                // exist.
                if (_results != null)
                    ValidateSpecialCase();
            }
            return null;
        }

        /// <summary>
        /// True when gross, net and VAT have no OCR words directly above or below them on the page.
        /// This is checked only if the three share one line or their bottoms lie within half the
        /// gross height of each other. For example, a gross height of 20 allows a difference of 10.
        /// </summary>
        private bool CheckNotWordsAround(RecognitionResult brutResult, RecognitionResult netResult, RecognitionResult vatResult)
        {
            if (!(brutResult.Line!=netResult.Line || vatResult.Line!=brutResult.Line) ||(brutResult.Region.Bottom.IsSimilar(netResult.Region.Bottom, brutResult.Region.Height/2) && 
                brutResult.Region.Bottom.IsSimilar(vatResult.Region.Bottom, brutResult.Region.Height/2)))
            {
                var pagetext = ocrResults.GetPage(Page);
                if (brutResult.NoWordAbove(pagetext) &&
                    brutResult.NoWordBelow(pagetext) &&
                    netResult.NoWordAbove(pagetext) &&
                    netResult.NoWordBelow(pagetext) &&
                    vatResult.NoWordAbove(pagetext) &&
                    vatResult.NoWordBelow(pagetext))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Index 1 targets "TaxRate" and any higher index appends the number, e.g. "TaxRate2". An
        /// existing result on the page is only marked valid and keeps its text; otherwise a new
        /// valid result is added with the rate's ToString text.
        /// </summary>
        private void CreateTaxRate(decimal taxRate, int index)
        {
            string postFix = "";
            if (index > 1)
                postFix = index.ToString();
            var result = _results.GetResult("TaxRate" + postFix, Page);
            if (result == null)
            {
                var item = CreateRecognitionResult(taxRate.ToString(), "TaxRate" + postFix, RecognitionType.Table, null);
                item.Valid = true;
                _results.AddResult(item, false);
            }
            else
            {
                result.Valid = true;
            }
        }

        /// <summary>
        /// Marks amounts valid without forcing, so the label and layout checks in the overload
        /// below apply.
        /// </summary>
        private void SetValidStates(RecognitionResult resBrut, RecognitionResult resVat, RecognitionResult resNet, RecognitionResult resVat2, RecognitionResult resNet2, RecognitionResult taxRate1, RecognitionResult taxRate2)
        {
            SetValidStates(resBrut, resVat, resNet, resVat2, resNet2, taxRate1, taxRate2, false);
        }
        /// <summary>
        /// Never marks anything invalid; it either sets all non-null given results valid or leaves
        /// them unchanged.
        /// </summary>
        private void SetValidStates(RecognitionResult resBrut, RecognitionResult resVat, RecognitionResult resNet, RecognitionResult resVat2, RecognitionResult resNet2, RecognitionResult taxRate1, RecognitionResult taxRate2,bool forceValid)
        {
            bool setAsValid = false;
            var labelCount = 0;
            var hasGross = _results.ContainsField("GrossLabel", Page);
            var hasNet = _results.ContainsField("NetLabel", Page);
            var hasVat = _results.ContainsField("VATLabel", Page);
            if (hasGross) labelCount++;
            if (hasNet) labelCount++;
            if (hasVat) labelCount++;
            bool hasNet2 = _results.ContainsField("NetLabel2", Page);
            bool hasVat2 = _results.ContainsField("VATLabel2", Page);

            // A gross label on the page is enough. Otherwise any net or VAT label qualifies,
            // provided the gross result has a non-empty region.
            if (hasGross) setAsValid = true;
            if ((hasNet || hasVat || hasVat2 || hasNet2) && resBrut.Region != Rectangle.Empty)
                setAsValid = true;
           
            var page = ocrResults.GetPage(Page);
            // For a non-German LCID with exactly one of the gross, net and VAT labels, a gross and
            // VAT aligned within the VAT height must also be free of words above and below.
            // Otherwise the valid state is withdrawn. forceValid skips this check.
            if (LCID != 1031 && labelCount == 1 && !forceValid)
            {
                if (resBrut.Region.Bottom.IsSimilar(resVat.Region.Bottom, resVat.Region.Height))
                {
                    if (resBrut.NoWordBelow(page, true) && resVat.NoWordBelow(page, true) && resVat.NoWordAbove(page, true) && resBrut.NoWordAbove(page, true))
                    {
                        // OK
                    }
                    else
                        setAsValid = false;
                }
            }
            if (setAsValid || forceValid)
            {
                if (resBrut != null) resBrut.Valid = true;
                if (resNet != null) resNet.Valid = true;
                if (resVat != null) resVat.Valid = true;
                if (resVat2 != null) resVat2.Valid = true;
                if (resNet2 != null) resNet2.Valid = true;
                if (taxRate1 != null) taxRate1.Valid = true;
                if (taxRate2 != null) taxRate2.Valid = true;
            }
        }

        /// <summary>
        /// Always ensures a TaxRate from the first net amount's rate. The texts are rewritten with
        /// the solver's values only when recognized VAT is nonzero or gross and net differ by more
        /// than 0.05. For example, gross 100, net 100 and VAT 0 keep their recognized texts.
        /// </summary>
        private void ReassignValues(
            InvoiceAmount amounts, RecognitionResult resBrut, decimal brutValue, RecognitionResult resVat, decimal vatValue, RecognitionResult resNet, decimal netValue)
        {
            CreateTaxRate(amounts.NetAmounts[0].TaxRate, 1);
            if (vatValue != 0  || !brutValue.IsSimilar(netValue, 0.05M))
            {
                resBrut.Text = amounts.TotalAmount.ToString();
                resVat.Text = amounts.NetAmounts[0].VatAmount.ToString();
                resNet.Text = amounts.NetAmounts[0].NetAmount.ToString();
            }
        }

        #endregion
    }
}
