/*
 * Recovers a page's gross, net and VAT amounts when no valid gross result exists yet, by searching
 * the page's OCR words for amounts that add up. Analyze runs a fixed sequence of strategies and
 * stops at the first one that succeeds. The first looks for three summing amounts on one line in
 * the lower page. The second looks for a net/VAT/gross stack over three consecutive lines. The
 * third starts from the highest amount and looks for two partners that add up to it, and the
 * fourth repairs or completes the results already present through sums and configured tax rates.
 * Accepted amounts go into the shared result store with a MissingAmountRecognition validity,
 * sometimes with a derived TaxRate result, and tax rates come from a shared list that is reloaded
 * when its init date changes.
 */
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.AF.Common.Extensions;
using System;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Logging;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using valreza.Recognition.FieldValidator;
using valreza.Recognition.LineItems.LineItemRules;
using System.Linq;
using System.Globalization;

namespace valreza.Recognition.Analyzer
{
  /// <summary>
  /// Analyzes the current page for missing brut amounts on a specific tax rate.
  /// </summary>
  public class AnalyzeMissingAmounts2 : AnalyzerBase
  {
    /// <summary>
    /// Logger for exceptions caught by the helper searches, which log a warning and then return
    /// null or leave their outputs unset.
    /// </summary>
    private static readonly ILog _log = LogManager.GetLogger(typeof(AnalyzeMissingAmounts2));

    /// <summary>
    /// Tax rates for the current LCID, rebuilt by FillTaxRates on every Analyze call; an empty
    /// array makes Analyze skip all search strategies.
    /// </summary>
    private decimal[] taxRates = null;

    // for validation only
    private readonly List<TaxRateContainer> validTaxRates = new System.Collections.Generic.List<TaxRateContainer>();

    /// <summary>
    /// Holds the shared tax rate list's init date from the last initialization; when the list
    /// reports a different date, Analyze reinitializes so a reloaded list is picked up. The
    /// attribute keeps the field out of serialization.
    /// </summary>
    [NonSerialized]
    private DateTime _taxRateInitDate;
    /// <summary>
    /// Set only as the last step of Initialize, so an exception while loading leaves it false and
    /// the next Analyze call tries again.
    /// </summary>
    private bool initialized = false;
    private System.Globalization.CultureInfo ci = null;
    /// <summary>
    /// Amount words of the current page with their parsed values, filled by GetamountItems during
    /// Analyze; the search helpers and AnalyzeLine's fallback read it, and it is reset at the start
    /// of each Analyze call so nothing carries over from an earlier page.
    /// </summary>
    private IEnumerable<ItemAmountCombination> amountItems = null;

    /// <summary>
    /// Loads the valid tax rates from taxrates.txt in the keywordfiles folder under the script path
    /// into validTaxRates through the shared container list, and records that list's init date for
    /// change detection.
    /// </summary>
    private void Initialize()
    {
      // The culture is stored in ci here, while the analysis paths below call GetCulture instead.
      ci = StaticFunctions.GetCulture(LCID);
      amountItems = null;
      string fileString = Scriptpath + @"\keywordfiles\taxrates.txt";
      FreeFormTaxRateContainerList.Instance.Fill(validTaxRates, fileString);
      _taxRateInitDate = FreeFormTaxRateContainerList.Instance.InitDate;
      initialized = true;
    }

    /// <summary>
    /// Builds taxRates from validTaxRates: with LCID 0 every loaded rate is used, otherwise only
    /// rates whose Lcid equals the analyzer's LCID, so a locale without entries yields an empty
    /// array. In test mode each rate is also added as a child detail under one parent detail node.
    /// </summary>
    private void FillTaxRates()
    {
      taxRates = null;
      if (LCID == 0)
      {
        taxRates = validTaxRates.Select(v => v.TaxValue).ToArray();
      }
      else
      {
        taxRates = validTaxRates.Where(v => v.Lcid == LCID).Select(v => v.TaxValue).ToArray();
      }

      if (Testmode)
      {
        RecognitionObjectProcessingDetail taxRateNode = null;
        string taxRateText = "";
        taxRateNode = AddDetail("Valid tax rates: " + taxRateText, null);
        foreach (decimal taxrate in taxRates)
        {
          if (taxRateText != "")
            taxRateText += ";";
          taxRateText += taxrate.ToString();

          AddDetail(taxrate.ToString(), taxRateNode);
        }
      }
    }

    /// <summary>
    /// Returns early through base.Analyze when a valid gross result already exists, when no tax
    /// rates apply to the LCID, or when the page has no OCR data. Every later strategy returns
    /// through base.Analyze as soon as it stores a consistent triple, so the order of the
    /// strategies decides which layout wins when several would match.
    /// </summary>
    public override bool Analyze()
    {
      amountItems = null;
      RecognitionResult _nreOnline = null;
      RecognitionResult _vreOnline = null;
      RecognitionResult _breOnline = null;
      try
      {
        _nreOnline = _results.GetResult("NetCash", Page);
        _vreOnline = _results.GetResult("VAT", Page);
        _breOnline = _results.GetResult("Gross", Page);
        
        // A valid gross amount means nothing is missing, so the whole search is skipped.
        if (_breOnline != null && _breOnline.Valid)
        {
          return base.Analyze();
        }

        // Reinitializes when the shared tax rate list has been refreshed since the last
        // initialization.
        if (!initialized || _taxRateInitDate != FreeFormTaxRateContainerList.Instance.InitDate)
        {
          Initialize();
        }

        if (!initialized)
        {
          throw new OperationCanceledException("Initialize first");
        }

        // Flags recording whether each amount passes AnalyzeAmountsAbove, reused by the strategies
        // below.
        bool belowGross = false;
        bool belowNett = false;
        bool belowVat = false;
        bool labelVat = false;
        bool labelGross = false;
        bool labelNet = false;

        // Whether VAT, gross and net label fields exist on this page; the zero-VAT case and the
        // tax-rate derivations further down run only when the labels they need are present.
        labelVat = _results.ContainsField("VATLabel", Page);
        labelGross = _results.ContainsField("GrossLabel", Page);
        labelNet = _results.ContainsField("NetLabel", Page);

        // Rebuilt on each call from the list that may just have been reloaded.
        FillTaxRates();
        if (this.taxRates == null || this.taxRates.Count() == 0)
        {
          return base.Analyze();
        }

        // Without OCR data for the page none of the searches can run.
        SinglePageResultReader singlePageResult = ocrResults.GetPage(Page);
        if (singlePageResult == null)
        {
          return base.Analyze();
        }

        if (_breOnline != null && _breOnline.Valid)
        {
          return false;
        }


        // count is the length of the current run of consecutive amount items on a line; it
        // restarts for every line and whenever a non-amount item breaks the run.
        int count = 0;

        // Every amount below is parsed with the culture returned by GetCulture, so separators
        // follow the analyzer's locale.
        CultureInfo culture = GetCulture();
        // Strategy one runs only while the gross result is missing or its validity state is below
        // Unsafe.
        if (_breOnline == null || _breOnline.Validity.State < ValidityState.Unsafe)
        {
          foreach (OcrLine line in singlePageResult.OcrLines)
          {
            // Only lines whose top lies below three fifths of the image height are searched; the
            // integer division rounds first, so for a height of 1003 the limit is 200 * 3 = 600.
            if (line.Region.Top > (singlePageResult.ImageHeight / 5) * 3)
            {
              // lastpos is incremented at the end of every iteration, so it always equals the
              // index of the current item.
              int lastpos = 0;
              count = 0;
              foreach (OcrItem item in line.InnerItems)
              {
                // Trailing commas and periods are trimmed before the amount test, so a word like
                // "19.00," still counts.
                if (ValidationAmount.IsAmount(item.Text.TrimEnd(',', '.')))
                {
                  count++;
                }
                else
                {
                  count = 0;
                }

                // With three amounts in a row, the current item and the two before it are tested
                // as a sum: for 100.00 19.00 119.00 the first two add up to the third within 0.01.
                // In longer runs the count stays at 3 or more, so every later window of three is
                // tested as well.
                if (count >= 3)
                {
                  decimal? val1 = line.InnerItems[lastpos - 2].Text.CorrectAmount().ConvertAmount(culture);
                  decimal? val2 = line.InnerItems[lastpos - 1].Text.CorrectAmount().ConvertAmount(culture);
                  decimal? val3 = line.InnerItems[lastpos].Text.CorrectAmount().ConvertAmount(culture);
                  if (val1.HasValue && val2.HasValue && val3.HasValue)
                  {
                    if ((val1 + val2).IsSimilar(val3, 0.01m))
                    {
                      belowGross = line.InnerItems[lastpos].AnalyzeAmountsAbove(singlePageResult, culture);
                      belowNett = line.InnerItems[lastpos - 2].AnalyzeAmountsAbove(singlePageResult, culture);
                      belowVat = line.InnerItems[lastpos - 1].AnalyzeAmountsAbove(singlePageResult, culture);
                      // Because | binds tighter than &&, this reads gross && (net | vat): the
                      // gross plus at least one of the other two must pass AnalyzeAmountsAbove.
                      if (belowGross && belowNett | belowVat)
                      {
                        OcrItem itemG = line.InnerItems[lastpos];
                        OcrItem itemN = null;
                        OcrItem itemV = null;
                        // The smaller summand is taken as VAT whatever its position: for 100.00
                        // and 19.00 the 19.00 becomes VAT, and when both are equal the left one is
                        // net.
                        if (val1 < val2)
                        {
                          itemN = line.InnerItems[lastpos - 1];
                          itemV = line.InnerItems[lastpos - 2];
                        }
                        else
                        {
                          itemN = line.InnerItems[lastpos - 2];
                          itemV = line.InnerItems[lastpos - 1];
                        }

                        // The match is accepted only if none of the three items has a word below
                        // it according to NoWordBelow.
                        if (itemN.NoWordBelow(singlePageResult, true) && itemV.NoWordBelow(singlePageResult, true) && itemG.NoWordBelow(singlePageResult, true))
                        {
                          // Results take the corrected text of each item; this single-line layout
                          // is the only strategy that marks its results Safe.
                          _breOnline = itemG.ToRecognitionResult("Gross", 100, itemG.Text.CorrectAmount(), RecognitionType.Unspecified);
                          _nreOnline = itemN.ToRecognitionResult("NetCash", 100, itemN.Text.CorrectAmount(), RecognitionType.Unspecified);
                          _vreOnline = itemV.ToRecognitionResult("VAT", 100, itemV.Text.CorrectAmount(), RecognitionType.Unspecified);
                          _results.AddResult(_breOnline, false);
                          _results.AddResult(_nreOnline, false);
                          _results.AddResult(_vreOnline, false);
                          _breOnline.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
                          _nreOnline.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
                          _vreOnline.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);

                          // Any earlier TaxRate result for the page is dropped before a new one is
                          // derived from the accepted net and VAT.
                          _results.RemoveResult("TaxRate", Page);
                          decimal? valNett = _nreOnline.Text.ConvertAmount(culture);
                          decimal? valTax = _vreOnline.Text.ConvertAmount(culture);

                          // The first configured rate for which net * rate / 100 lies within 0.01
                          // of the VAT is stored, so net 100.00 and VAT 19.00 match a rate of 19.
                          // A VAT of zero stores rate 0 directly, and when no rate matches no
                          // TaxRate result remains.
                          if (valTax != 0)
                          {
                            foreach (decimal taxRate in taxRates)
                            {
                              if (taxRate != 0)
                              {
                                if ((valNett * (taxRate / 100)).IsSimilar(valTax, 0.01m))
                                {
                                  RecognitionResult taxResult = new RecognitionResult(RecognitionSource.Unspecified);
                                  taxResult.ItemName = "TaxRate";
                                  taxResult.Text = taxRate.ToString();
                                  _results.AddResult(taxResult, false);
                                  break;
                                }
                              }
                            }
                          }
                          else
                          {
                            RecognitionResult taxResult = new RecognitionResult(RecognitionSource.Unspecified);
                            taxResult.ItemName = "TaxRate";
                            taxResult.Text = 0.ToString();
                            _results.AddResult(taxResult, false);
                          }

                          return base.Analyze();
                        }
                      }
                    }
                  }
                }
                lastpos++;
              }
            }
          }
        }
        // The remaining strategies work on the page's amount combinations, so these must be
        // extracted here before FindItemWithHighestAmount, AnalyzeLine, FindItem and FindResult
        // read amountItems.
        GetamountItems(singlePageResult);

        // Strategy two looks for a vertical stack. A lower-page line whose only item longer than
        // one character is an amount (the VAT) must be followed directly by a line of the same
        // shape (the gross) and preceded by a line holding the net.
        if (_breOnline == null || _breOnline.Validity.State < ValidityState.Unsafe)
        {
          foreach (OcrLine line in singlePageResult.OcrLines)
          {
            if (line.Region.Top > (singlePageResult.ImageHeight / 5) * 3)
            {
              // One-character items such as stray symbols are ignored when testing that the line
              // holds a single amount.
              IEnumerable<OcrItem> sideItems = line.InnerItems.Where(c => c.Text.Length > 1);
              if (sideItems.Count() == 1 && sideItems.ElementAt(0).Text.CorrectAmount().IsAmount())
              {
                // Neighbours are looked up by line index; a line with no neighbour on either side
                // is skipped.
                OcrLine prevLine = singlePageResult.GetLine(line.LineIndex - 1);
                OcrLine nextLine = singlePageResult.GetLine(line.LineIndex + 1);
                if (nextLine != null && prevLine != null)
                {
                  IEnumerable<OcrItem> sideItemsBelow = nextLine.InnerItems.Where(c => c.Text.Length > 1);
                  if (sideItemsBelow.Count() == 1 && sideItemsBelow.ElementAt(0).Text.CorrectAmount().IsAmount())
                  {
                    // The value is taken from the filtered item of the next line, so a leading
                    // one-character item is skipped.
                    decimal? valA = sideItemsBelow.ElementAt(0).Text.CorrectAmount().ConvertAmount(culture);
                    decimal? valB = sideItems.ElementAt(0).Text.CorrectAmount().ConvertAmount(culture);
                    if (valA.HasValue && valB.HasValue)
                    {
                      // The net is expected to equal gross minus VAT: gross 119.00 and VAT 19.00
                      // give 100.00, which is then searched among the amounts of the previous line
                      // with a tolerance of 0.01.
                      decimal valC = (valA - valB).Value;
                      foreach (var item in prevLine.InnerItems)
                      {
                        if (item.Text.CorrectAmount().IsAmount())
                        {
                          decimal? val = item.Text.CorrectAmount().ConvertAmount(culture);
                          if (val != null && val.IsSimilar(valC, 0.01m))
                          {
                            // Roles follow the layout: the amount on the following line is gross,
                            // the one on the current line is VAT, and the matching one on the
                            // previous line is net.
                            OcrItem onlinegross = sideItemsBelow.ElementAt(0);
                            OcrItem onlinenet = item;
                            OcrItem onlinevat = sideItems.ElementAt(0);
                            belowGross = onlinegross.AnalyzeAmountsAbove(singlePageResult, culture);
                            belowNett = onlinenet.AnalyzeAmountsAbove(singlePageResult, culture);
                            belowVat = onlinevat.AnalyzeAmountsAbove(singlePageResult, culture);
                            // Same acceptance rule as strategy one: gross and at least one of net
                            // or VAT must pass AnalyzeAmountsAbove, then all three must pass
                            // NoWordBelow.
                            if (belowGross && belowNett | belowVat)
                            {
                              if (onlinenet.NoWordBelow(singlePageResult, true) && onlinevat.NoWordBelow(singlePageResult, true) && onlinegross.NoWordBelow(singlePageResult, true))
                              {
                                _breOnline = onlinegross.ToRecognitionResult("Gross", 100, onlinegross.Text.CorrectAmount(), RecognitionType.Unspecified);
                                _nreOnline = onlinenet.ToRecognitionResult("NetCash", 100, onlinenet.Text.CorrectAmount(), RecognitionType.Unspecified);
                                _vreOnline = onlinevat.ToRecognitionResult("VAT", 100, onlinevat.Text.CorrectAmount(), RecognitionType.Unspecified);
                                _results.AddResult(_breOnline, false);
                                _results.AddResult(_nreOnline, false);
                                _results.AddResult(_vreOnline, false);
                                // Results from this layout are marked Unsafe rather than Safe.
                                _breOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
                                _nreOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
                                _vreOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);

                                // Net and VAT are reparsed from the stored results' texts, reusing
                                // valC and valB, and the tax rate is then derived exactly as in
                                // strategy one.
                                valA = _nreOnline.Text.ConvertAmount(culture);
                                valC = valA.Value;
                                valA = _vreOnline.Text.ConvertAmount(culture);
                                valB = valA.Value;
                                _results.RemoveResult("TaxRate", Page);
                                if (valB != 0)
                                {
                                  foreach (decimal taxRate in taxRates)
                                  {
                                    if (taxRate != 0)
                                    {
                                      if ((valC * (taxRate / 100)).IsSimilar(valB.Value, 0.01m))
                                      {
                                        RecognitionResult taxResult = new RecognitionResult(RecognitionSource.Unspecified);
                                        taxResult.ItemName = "TaxRate";
                                        taxResult.Text = taxRate.ToString();
                                        _results.AddResult(taxResult, false);
                                        break;
                                      }
                                    }
                                  }
                                }
                                else
                                {
                                  RecognitionResult taxResult = new RecognitionResult(RecognitionSource.Unspecified);
                                  taxResult.ItemName = "TaxRate";
                                  taxResult.Text = 0.ToString();
                                  _results.AddResult(taxResult, false);
                                }

                                return base.Analyze();
                              }
                            }
                          }
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        }

        // Strategy three treats the largest amount that ends in a separator and two decimals and
        // has no word above it as the gross.
        OcrItem topItem = FindItemWithHighestAmount(singlePageResult);
        if (topItem != null)
        {
          // prevLine holds the line at index + 1 and nextLine the one at index - 1; after the
          // gross item's own line they are tried in that order.
          OcrLine prevLine = singlePageResult.GetLine(topItem.Line + 1);
          OcrLine nextLine = singlePageResult.GetLine(topItem.Line - 1);
          OcrLine refLine = singlePageResult.GetLine(topItem.Line);

          OcrItem onlinenet = null;
          OcrItem onlinevat = null;

          // AnalyzeLine sets both outputs together on a match, so the triple is accepted only when
          // both are non-null.
          AnalyzeLine(topItem, singlePageResult, refLine, ref onlinenet, ref onlinevat);
          if (onlinevat != null && onlinenet != null)
          {
            // Results found from the highest amount are stored with Unsafe validity.
            _breOnline = topItem.ToRecognitionResult("Gross", 100, topItem.Text.CorrectAmount(), RecognitionType.Unspecified);
            _nreOnline = onlinenet.ToRecognitionResult("NetCash", 100, onlinenet.Text.CorrectAmount(), RecognitionType.Unspecified);
            _vreOnline = onlinevat.ToRecognitionResult("VAT", 100, onlinevat.Text.CorrectAmount(), RecognitionType.Unspecified);
            _results.AddResult(_breOnline, false);
            _results.AddResult(_nreOnline, false);
            _results.AddResult(_vreOnline, false);
            _breOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
            _nreOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
            _vreOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
            return base.Analyze();
          }

          // Outputs are cleared before the next line is tried, so a partial value from one line
          // cannot mix with another.
          onlinevat = null;
          onlinenet = null;

          AnalyzeLine(topItem, singlePageResult, prevLine, ref onlinenet, ref onlinevat);
          if (onlinevat != null && onlinenet != null)
          {
            _breOnline = topItem.ToRecognitionResult("Gross", 100, topItem.Text.CorrectAmount(), RecognitionType.Unspecified);
            _nreOnline = onlinenet.ToRecognitionResult("NetCash", 100, onlinenet.Text.CorrectAmount(), RecognitionType.Unspecified);
            _vreOnline = onlinevat.ToRecognitionResult("VAT", 100, onlinevat.Text.CorrectAmount(), RecognitionType.Unspecified);
            _results.AddResult(_breOnline, false);
            _results.AddResult(_nreOnline, false);
            _results.AddResult(_vreOnline, false);
            _breOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
            _nreOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
            _vreOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
            return base.Analyze();
          }

          onlinevat = null;
          onlinenet = null;

          AnalyzeLine(topItem, singlePageResult, nextLine, ref onlinenet, ref onlinevat);
          if (onlinevat != null && onlinenet != null)
          {
            _breOnline = topItem.ToRecognitionResult("Gross", 100, topItem.Text.CorrectAmount(), RecognitionType.Unspecified);
            _nreOnline = onlinenet.ToRecognitionResult("NetCash", 100, onlinenet.Text.CorrectAmount(), RecognitionType.Unspecified);
            _vreOnline = onlinevat.ToRecognitionResult("VAT", 100, onlinevat.Text.CorrectAmount(), RecognitionType.Unspecified);
            _results.AddResult(_breOnline, false);
            _results.AddResult(_nreOnline, false);
            _results.AddResult(_vreOnline, false);
            _breOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
            _nreOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
            _vreOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
            return base.Analyze();
          }

        }

        // Strategy four checks and completes whatever gross, net and VAT results already exist by
        // arithmetic. GetAmount returns null for a missing result, so bres, nres and vres may be
        // null here.
        if ((_nreOnline != null || _vreOnline != null) || _breOnline != null)
        {
          decimal? bres = null;
          decimal? nres = null;
          decimal? vres = null;
          bres = GetAmount(_breOnline);
          nres = GetAmount(_nreOnline);
          vres = GetAmount(_vreOnline);


          decimal orgBre = 0;
          decimal orgNet = 0;
          decimal orgVat = 0;
          bool gross = false;
          bool net = false;
          bool vat = false;
          // Each flag records whether the result passes AnalyzeAmountsAbove; the out values
          // orgBre, orgNet and orgVat are used below when a result's text is rewritten or
          // compared.
          gross = _breOnline.AnalyzeAmountsAbove(singlePageResult, culture, out orgBre);
          net = _nreOnline.AnalyzeAmountsAbove(singlePageResult, culture, out orgNet);
          vat = _vreOnline.AnalyzeAmountsAbove(singlePageResult, culture, out orgVat);

          // With all three confirmed, the triple is accepted when gross minus VAT equals net
          // within 0.01 and ResultPostValidation passes.
          if (gross && vat && net)
          {
            if ((bres - vres).IsSimilar(nres, 0.01m))
            {
              if (ResultPostValidation(_breOnline, _nreOnline, _vreOnline, singlePageResult))
              {
                _breOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
                _nreOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
                _vreOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
                return base.Analyze();
              }
            }
          }

          // Net unconfirmed: the expected net is gross minus VAT, so 119.00 and 19.00 give 100.00.
          // Only a missing net result is searched anew with FindResult; an existing one is kept
          // and must match through orgNet.
          if (gross && vat && !net)
          {
            decimal newnVal = (bres - vres).Value;
            if (_nreOnline == null)
            {
              _nreOnline = FindResult(newnVal, singlePageResult, "NetCash");
              if (_nreOnline != null)
              {
                orgNet = _nreOnline.Text.ConvertAmount(culture).Value;
              }
            }

            if (_nreOnline != null && newnVal.IsSimilar(orgNet, 0.01m))
            {
              // The net text is replaced by the numeric value reported for it, and the result is
              // added to the store only after validation succeeds.
              _nreOnline.Text = orgNet.ToString();
              if (ResultPostValidation(_breOnline, _nreOnline, _vreOnline, singlePageResult))
              {
                _breOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
                _nreOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
                _vreOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
                _results.AddResult(_nreOnline, false);
                return base.Analyze();
              }
            }
          }

          // Gross unconfirmed: the expected gross is net plus VAT. Unlike the net and VAT cases,
          // an existing gross that differs from this sum by more than 0.01 is also replaced by a
          // FindResult search.
          if (!gross && vat && net)
          {
            decimal newValGross = (nres + vres).Value;
            if ((_breOnline == null) || bres.HasValue && !newValGross.IsSimilar(bres.Value, 0.01m))
            {
              _breOnline = FindResult(newValGross, singlePageResult, "Gross");
              if (_breOnline != null)
              {
                orgBre = _breOnline.Text.ConvertAmount(culture).Value;
              }
            }

            if (_breOnline != null && ((orgBre - vres).IsSimilar(nres, 0.01m)))
            {
              _breOnline.Text = orgBre.ToString();
              if (ResultPostValidation(_breOnline, _nreOnline, _vreOnline, singlePageResult))
              {
                _breOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
                _nreOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
                _vreOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
                _results.AddResult(_breOnline, false);
                return base.Analyze();
              }
            }
          }

          // VAT unconfirmed: the expected VAT is gross minus net, a missing VAT result is searched
          // with FindResult, and the candidate must satisfy gross minus VAT equals net within
          // 0.01.
          if (gross && !vat && net)
          {
            decimal newVal = (bres - nres).Value;
            if (_vreOnline == null)
            {
              _vreOnline = FindResult(newVal, singlePageResult, "VAT");
              if (_vreOnline != null)
              {
                orgVat = _vreOnline.Text.ConvertAmount(culture).Value;
              }
            }

            if (_vreOnline != null && ((bres - orgVat).IsSimilar(nres, 0.01m)))
            {
              _vreOnline.Text = orgVat.ToString();
              if (ResultPostValidation(_breOnline, _nreOnline, _vreOnline, singlePageResult))
              {
                _breOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
                _nreOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
                _vreOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
                _results.AddResult(_vreOnline, false);
                return base.Analyze();
              }
            }
          }

          // Zero-VAT case: equal, non-zero net and gross in separate regions, with gross and net
          // labels present and both amounts confirmed, produce a VAT result of 0.00 on this page.
          // This path does not return, so the checks below still run.
          if (_breOnline != null && _nreOnline != null)
          {
            if (nres.HasValue && nres != 0 && nres == bres)
            {
              if (!_breOnline.Region.IntersectsWith(_nreOnline.Region) && labelGross && labelNet)
              {
                if (gross && net)
                {
                  // The new VAT result is built directly with text 0.00 and this page, since no
                  // OCR item exists for it.
                  _vreOnline = new RecognitionResult(RecognitionSource.Unspecified);
                  _vreOnline.Text = "0.00";
                  _vreOnline.ItemName = "VAT";
                  _vreOnline.Page = Page;

                  _breOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
                  _nreOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
                  _vreOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
                  _results.AddResult(_vreOnline, false);
                }
              }
            }
          }

          //bbb / analyze zone

          if (labelGross && labelNet && labelVat && _nreOnline != null && _vreOnline != null && _breOnline != null)
          {
            // With a locale set and all three labels and results present, each non-zero configured
            // rate is tried in turn. The two missing amounts are derived from VAT, then from
            // gross, then from net, and looked up with FindItem, which allows 0.02 and skips items
            // overlapping the result being replaced.
            if (LCID != 0)
            {
              foreach (decimal taxRate in taxRates)
              {
                if (taxRate != 0)
                {
                  // von v auf b und n
                  if (_vreOnline != null && vres != null && vres != 0)
                  {
                    decimal newVal = vres.CalcNetFromVat(taxRate).Value;
                    decimal newGross = vres.CalcGrossFromVat(taxRate).Value;

                    // Both derived amounts must be found on the page for this pass of the rate to
                    // succeed.
                    OcrItem itemG = FindItem(newGross, singlePageResult, _breOnline, bres);
                    OcrItem itemN = FindItem(newVal, singlePageResult, _nreOnline, nres);

                    if (itemG != null && itemN != null)
                    {
                      _breOnline = itemG.ToRecognitionResult("Gross", 100, RecognitionType.Unspecified);
                      _nreOnline = itemN.ToRecognitionResult("NetCash", 100, RecognitionType.Unspecified);
                      _results.AddResult(_breOnline, false);
                      _results.AddResult(_nreOnline, false);
                      _vreOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
                      _nreOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
                      _breOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
                      return base.Analyze();
                    }

                    // When only the gross is found and it passes a right-edge comparison with the
                    // VAT, the net is searched among amounts aligned with the VAT's right edge.
                    // Its text is then set to gross minus VAT rounded to two places, so the stored
                    // net is computed rather than read.
                    if (itemN == null && itemG != null && itemG.Region.Right.IsSimilar(_vreOnline.Region.Right, itemG.Region.Right))
                    {
                      itemN = FindItemRightSided(newVal, singlePageResult, _vreOnline, nres);
                      if (itemG != null && itemN != null)
                      {
                        bres = itemG.Text.ConvertAmount(culture);
                        if (bres != null)
                        {
                          _breOnline = itemG.ToRecognitionResult("Gross", 100, RecognitionType.Unspecified);
                          _nreOnline = itemN.ToRecognitionResult("NetCash", 100, RecognitionType.Unspecified);
                          _nreOnline.Text = (bres - vres).Round(2).ToString();
                          _results.AddResult(_breOnline, false);
                          _results.AddResult(_nreOnline, false);
                          _vreOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
                          _nreOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
                          _breOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
                          return base.Analyze();
                        }
                      }
                    }
                  }

                  // von b auf v
                  if (_breOnline != null && bres != null && bres != 0)
                  {
                    // From gross: the expected net and VAT are derived with this rate, both must
                    // be found, and the existing gross result is kept.
                    decimal newVal = bres.CalcNetFromGross(taxRate).Value;
                    decimal newVat = bres.CalcVatFromGross(taxRate).Value;

                    OcrItem itemV = FindItem(newVat, singlePageResult, _vreOnline, vres);
                    OcrItem itemN = FindItem(newVal, singlePageResult, _nreOnline, nres);

                    if (itemV != null && itemN != null)
                    {
                      _vreOnline = itemV.ToRecognitionResult("VAT", 100, RecognitionType.Unspecified);
                      _nreOnline = itemN.ToRecognitionResult("NetCash", 100, RecognitionType.Unspecified);
                      _results.AddResult(_vreOnline, false);
                      _results.AddResult(_nreOnline, false);
                      _vreOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
                      _nreOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
                      _breOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
                      return base.Analyze();
                    }
                  }

                  // von n auf b und auf v
                  if (_nreOnline != null && nres != null && nres != 0)
                  {
                    // From net: the item matching the derived gross becomes the Gross result and
                    // the one matching the derived VAT becomes the VAT result, while the existing
                    // net result is kept.
                    decimal newVat = nres.CalcVatFromNet(taxRate).Value;
                    decimal newGross = nres.CalcGrossFromNet(taxRate).Value;

                    OcrItem itemV = FindItem(newVat, singlePageResult, _vreOnline, vres);
                    OcrItem itemN = FindItem(newGross, singlePageResult, _breOnline, nres);

                    if (itemV != null && itemN != null)
                    {
                      _vreOnline = itemV.ToRecognitionResult("VAT", 100, RecognitionType.Unspecified);
                      _breOnline = itemN.ToRecognitionResult("Gross", 100, RecognitionType.Unspecified);
                      _results.AddResult(_vreOnline, false);
                      _results.AddResult(_breOnline, false);
                      _vreOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
                      _nreOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
                      _breOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
                      return base.Analyze();
                    }
                  }
                }
              }
            }
          }

          //ccc outside value calculation test
          if (bres != null && nres != null && vres != null && bres != 0 && nres != 0)
          {
            // This check confirms known amounts against a TaxRate result that already exists for
            // the page; it needs all three amounts, with gross and net non-zero. The VAT computed
            // from the gross at that rate must lie within 0.02, gross must equal net plus VAT
            // within 0.01, and the three right edges must line up within the gross height.
            RecognitionResult taxrateResult = _results.GetResult("TaxRate", Page);
            if (taxrateResult != null)
            {
              decimal? val = taxrateResult.Text.ConvertAmount(culture);
              if (val != null && bres.CalcVatFromGross(val.Value).IsSimilar(vres, 0.02m))
              {
                if ((bres).IsSimilar(nres + vres, 0.01m))
                {
                  int h = _breOnline.Region.Height;
                  if (_breOnline.Region.Right.IsSimilar(_nreOnline.Region.Right, h) && _breOnline.Region.Right.IsSimilar(_vreOnline.Region.Right, h))
                  {
                    // The gross must have no word below it. At least one of the three amounts must
                    // also be found again on the page outside its own region before all three are
                    // marked Unsafe and accepted.
                    if (_breOnline.NoWordBelow(singlePageResult, true))
                    {

                      OcrItem gr = FindItem(vres, singlePageResult, _vreOnline, vres);
                      OcrItem grr = FindItem(bres, singlePageResult, _breOnline, bres);
                      OcrItem ne = FindItem(nres, singlePageResult, _nreOnline, nres);

                      if (gr != null || ne != null || grr != null)
                      {
                        _vreOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
                        _nreOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
                        _breOnline.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.MissingAmountRecognition, MatchingValidity.None);
                        return base.Analyze();
                      }
                    }
                  }
                }
              }
            }
          }
        }

        // No strategy accepted a result, so the base analysis runs on whatever the store holds.
        return base.Analyze();
      }
      finally
      {
      }
    }

    /// <summary>
    /// Looks on one line for a net and VAT pair belonging to the given gross item and returns them
    /// through the ref parameters, which stay as passed in when nothing matches or an exception is
    /// logged. The gross must have no word below it. For every other amount on the line whose
    /// absolute value does not exceed the gross, the remainder is sought first on the same line and
    /// then among the page's amount combinations.
    /// </summary>
    private void AnalyzeLine(OcrItem brutItem, SinglePageResultReader reader, OcrLine line, ref OcrItem netItem, ref OcrItem vatItem)
    {
      try
      {
        CultureInfo culture = GetCulture();
        decimal? brut = brutItem.Text.ConvertAmount(culture);
        if (line != null  && brut != null)
        {
          if (brutItem.NoWordBelow(reader, true) == false)
            return;
          bool belowGross = brutItem.AnalyzeAmountsAbove(reader, culture);
          foreach (OcrItem item in line.InnerItems) // and compare with the brutoitem
          {
            if (item.Region.IntersectsWith(brutItem.Region) == false)
            {
              if (item.Text.IsAmount())
              {
                decimal? value = item.Text.ConvertAmount(culture);
                if (value != null)
                {
                  // The remainder uses absolute values: a gross of 119.00 and an item of 100.00
                  // leave 19.00.
                  if (Math.Abs(value.Value) <= Math.Abs(brut.Value))
                  {
                    decimal otherValue = Math.Abs(brut.Value) - Math.Abs(value.Value);
                    // The partner on the same line must equal the remainder exactly, with no
                    // tolerance; a value that does not parse counts as 0 in this comparison.
                    IEnumerable<OcrItem> items = line.InnerItems.Where(c =>
                    {
                      decimal? val = c.Text.ConvertAmount(culture);
                      decimal val0 = val != null ? Math.Abs(val.Value) : 0.0M;
                      return c.Text.IsAmount() && val0 == otherValue;
                    });
                    if (items.Any())
                    {
                      OcrItem otherItem = items.First();
                      decimal? otherVal = otherItem.Text.ConvertAmount(culture);
                      if (otherVal != null)
                      {
                        // The pair is accepted when the partner passes AnalyzeAmountsAbove or the
                        // gross did, and the smaller value becomes VAT, so for 100.00 and 19.00
                        // the 19.00 is VAT.
                        if (otherItem.AnalyzeAmountsAbove(reader, culture) || belowGross)
                        {
                          if (otherVal < value)
                          {
                            netItem = item;
                            vatItem = otherItem;
                            return;
                          }
                          else
                          {
                            netItem = otherItem;
                            vatItem = item;
                            return;
                          }
                        }
                      }
                    }
                    else
                    {
                      // Fallback when the line has no exact partner: the gross must pass
                      // AnalyzeAmountsAbove and have no word above it. Amounts anywhere on the
                      // page equal to the remainder are then taken, one of them must have its
                      // right edge aligned with the current item within the item's height, and the
                      // pair is formed with the first amount of that value.
                      if (value != null && belowGross)
                      {
                        if (brutItem.NoWordAbove(reader, true))
                        {
                          // amountItems must already be filled by GetamountItems, which Analyze
                          // calls before any call of this method.
                          IEnumerable<ItemAmountCombination> someItem = amountItems.Where(c => c.Value == otherValue);
                          if (someItem.Any())
                          {
                            decimal? someValue = someItem.ElementAt(0).Value;
                            if (someValue != null && someItem.Where(c => c.Item.Region.Right.IsSimilar(item.Region.Right, item.Region.Height)).Any())
                            {
                              if (someValue < value)
                              {
                                netItem = item;
                                vatItem = someItem.ElementAt(0).Item;
                                return;
                              }
                              else
                              {
                                netItem = someItem.ElementAt(0).Item;
                                vatItem = item;
                                return;
                              }
                            }
                          }
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }

      catch (Exception ex)
      {
        // Any exception ends the search on this line and is only logged as a warning.
        _log.Warn(ex);
      }
    }

    /// <summary>
    /// Picks the amount most likely to be a gross total. Candidates need text ending in a comma or
    /// period and two digits, optionally followed by a minus as in "119.00-", and no word above
    /// them. The largest absolute value wins, and among equal values the one whose bottom edge is
    /// lowest. Returns null when amountItems is unset, nothing qualifies, or an exception is
    /// logged.
    /// </summary>
    private OcrItem FindItemWithHighestAmount(SinglePageResultReader reader)
    {
      try
      {
        if (amountItems != null)
        {
          var items = amountItems.Where(c => Regex.IsMatch(c.Item.Text, @"(\.|\,)\d{2}\-?$"));
          if (items != null && items.Any())
          {
            var top = items.Where(v => v.Item.NoWordAbove(reader, true)).
                OrderByDescending(v => Math.Abs(v.Value)).
                ThenByDescending(v => v.Item.Region.Bottom);
            if (top.Any())
            {
              return top.ElementAt(0).Item;
            }
          }
        }
        return null;
      }
      catch (Exception ex)
      {
        _log.Warn(ex);
      }
      return null;
    }

    /// <summary>
    /// Searches the amounts whose right edge lies within the result's height of the result's right
    /// edge. It returns the first whose value, rounded to two places, matches the expected value as
    /// strings through IsSimilar with the given threshold. Each candidate is also tried one cent
    /// higher, so 99.99 can match an expected 100.00. Returns null for a missing result, unset
    /// amounts, or a logged exception.
    /// </summary>
    private OcrItem FindItemRightSided(decimal? value, SinglePageResultReader reader, RecognitionResult onlineItem, decimal? originalValue)
    {
      try
      {
        if (onlineItem == null)
          return null;
        if (amountItems != null)
        {
          var item = amountItems.Where(c => c.Item.Region.Right.IsSimilar(onlineItem.Region.Right, onlineItem.Region.Height));
          if (item != null)
          {
            foreach (var someitem in item)
            {
              decimal someitemvaule = someitem.Value;

              if (System.Math.Round(someitemvaule, 2).ToString().IsSimilar(value.Round(2).ToString(), 69, true))
              {
                return someitem.Item;
              }
              if (System.Math.Round(someitemvaule + 0.01M, 2).ToString().IsSimilar(value.Round(2).ToString(), 69, true))
              {
                return someitem.Item;
              }
            }
          }
        }
        return null;
      }
      catch (Exception ex)
      {
        _log.Warn(ex);
      }
      return null;
    }

    /// <summary>
    /// Replaces amountItems with the amount combinations extracted from the page words in the
    /// analyzer's culture, or leaves it null when the page has no words.
    /// </summary>
    private void GetamountItems(SinglePageResultReader reader)
    {
      amountItems = null;

      if (reader != null && reader.Words != null)
      {
        amountItems = reader.Words.ExtractAmountCombinations(GetCulture(), true);
      }
    }

    /// <summary>
    /// Returns the first amount whose absolute value lies within 0.02 of the expected absolute
    /// value and whose region does not overlap otherItem. A sign difference therefore still
    /// matches, and the result being checked is not found again. Returns null when otherItem is
    /// null, amountItems is unset, nothing matches, or an exception is logged.
    /// </summary>
    private OcrItem FindItem(decimal? value, SinglePageResultReader reader, RecognitionResult otherItem, decimal? originalValue)
    {
      try
      {
        if (otherItem == null)
          return null;
        if (amountItems != null)
        {
          var item = amountItems.FirstOrDefault(c => Math.Abs(c.Value).IsSimilar(Math.Abs(value.Value), 0.02M) && !c.Item.Region.IntersectsWith(otherItem.Region));
          if(item != null)
            return item.Item;
        }
        return null;
      }
      catch (Exception ex)
      {
        _log.Warn(ex);
      }
      return null;
    }

    /// <summary>
    /// Turns the first amount within 0.01 of the expected value into a new result for fieldName.
    /// Amounts with no word below them are preferred, falling back to any amount with that value.
    /// Unlike FindItem it compares signed values, and it returns null when amountItems is unset or
    /// nothing matches.
    /// </summary>
    private RecognitionResult FindResult(decimal? value, SinglePageResultReader reader, string fieldName)
    {
      if (amountItems != null)
      {
        var item = amountItems.FirstOrDefault(c => c.Value.IsSimilar(value.Value, 0.01M) && c.Item.NoWordBelow(reader, true));
        if (item != null)
        {
          RecognitionResult res = item.Item.ToRecognitionResult(fieldName, 100, RecognitionType.Unspecified);
          return res;
        }
        item = amountItems.FirstOrDefault(c => c.Value.IsSimilar(value.Value, 0.01M));
        if (item != null)
        {
          RecognitionResult res = item.Item.ToRecognitionResult(fieldName, 100, RecognitionType.Unspecified);
          return res;
        }
      }
      return null;
    }

    /// <summary>
    /// Reads a result's text as a decimal after CorrectAmount in the analyzer's culture; a missing
    /// result gives null.
    /// </summary>
    private decimal? GetAmount(RecognitionResult result)
    {
      if (result == null)
        return null;
      return result.Text.CorrectAmount().ConvertAmount(GetCulture());
    }

    /// <summary>
    /// Rejects the triple when any result is missing or when at least two of the three have a word
    /// below them; a single result with a word below is tolerated.
    /// </summary>
    private bool ResultPostValidation(RecognitionResult brutResult, RecognitionResult netResult, RecognitionResult vatResult, SinglePageResultReader reader)
    {
      //Soll abfangen, dass wenn wir z. B. den Brutto-Betrag gefunden haben, also drüber, rechts oder darunter.
      //Dass der dann nicht auch z. B. unter dem Netto-Betrag steht und umgekehrt

      if (netResult == null)
        return false;
      if (brutResult == null)
        return false;
      if (vatResult == null)
        return false;

      // prob counts results that fail NoWordBelow: if gross and net both have words below, it
      // reaches 2 and the triple is rejected.
      int prob = 0;
      if (!brutResult.NoWordBelow(reader, true))
        prob++;
      if (!netResult.NoWordBelow(reader, true))
        prob++;
      if (!vatResult.NoWordBelow(reader, true))
        prob++;

      if (prob >= 2)
        return false;

      return true;
    }
  }
}
