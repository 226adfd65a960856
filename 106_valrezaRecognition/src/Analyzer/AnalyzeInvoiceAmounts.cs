using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Fuzzy;
using valreza.CaptureIntelligence.Services;
using valreza.CaptureThis.Common.Recognition;
using valreza.ValbeNor.Recognition.RuleProvider;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.InvoiceAmounts;
using valreza.Recognition.Recognition.LineItems;
using valreza.Recognition.Recognition.Regions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace valreza.Recognition.Analyzer
{
    [Serializable()]
    public class AnalyzeInvoiceAmounts : AnalyzerBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(AnalyzeInvoiceAmounts));

        private bool createdVatLabel = false, createdBrutLabel = false, createdNetLabel = false, createdTaxRateLabel = false;
        private string brutKeywordAnalyzerName = "Label_Gesamtbetrag";
        private string netKeywordFilename = "Label_Netto";
        private string vatKeywordFilename = "Label_Mwst";
        private List<TaxRateContainer> validTaxRates = new List<TaxRateContainer>();
        private string taxRateFile;

        /// <summary>
        /// Not serialized, so a deserialized instance starts with false and runs Initialize again.
        /// </summary>
        [NonSerialized]
        private bool initialized = false;

        private CultureInfo ci = null;
        private RuleBorderEqual borderEqual = new RuleBorderEqual();

        private List<string> amounts = null;
        private List<decimal> convertedAmounts = null;
        private KeywordAnalyzer brutAnalyzer = null;
        private KeywordAnalyzer netAnalyzer = null;
        private KeywordAnalyzer vatAnalyzer = null;
        private KeywordAnalyzer analyzer = null;

        private AboveField aboveField = new AboveField();
        private LeftFromField leftFromField = new LeftFromField();
        private AboveAndLeft aboveAndLeft = new AboveAndLeft();

        [NonSerialized]
        private DateTime _taxRateInitDate;


        [SerializeToScript(typeof(string), false)]
        [ShowConfiguration(null, "Keyword Search", "Keyword Files", "Specify the brut keyword file:", 0, Control = "Keyword")]
        public string BrutKeywordFilename
        {
            get { return brutKeywordAnalyzerName; }
            set { brutKeywordAnalyzerName = value; }
        }

        [SerializeToScript(typeof(string), false)]
        [ShowConfiguration(null, "Keyword Search", "Keyword Files", "Specify the net keyword file:", 0, Control = "Keyword")]
        public string NetKeywordFilename
        {
            get { return netKeywordFilename; }
            set { netKeywordFilename = value; }
        }

        [SerializeToScript(typeof(string), false)]
        [ShowConfiguration(null, "Keyword Search", "Keyword Files", "Specify the vat keyword file:", 0, Control = "Keyword")]
        public string VatKeywordFilename
        {
            get { return vatKeywordFilename; }
            set { vatKeywordFilename = value; }
        }

        [SerializeToScript(null, false)]
        [ShowConfiguration(typeof(StringConfiguration), "", "", "Select the taxrate file:", 0)]
        public string TaxRateFile
        {
            get { return taxRateFile; }
            set { taxRateFile = value; }
        }

        private void Initialize()
        {
            ci = StaticFunctions.GetCulture(LCID);
            // Used to decide whether items sit on one line: their right, left and bottom borders
            // must match.
            borderEqual.Border = valreza.ValbeNor.Recognition.RuleProvider.BorderStyle.Right | valreza.ValbeNor.Recognition.RuleProvider.BorderStyle.Left | valreza.ValbeNor.Recognition.RuleProvider.BorderStyle.Bottom;
            borderEqual.RuleType = valreza.ValbeNor.Recognition.RuleProvider.RuleTypes.DirectHit;

            brutAnalyzer = KeywordAnalyzer[brutKeywordAnalyzerName];
            netAnalyzer = KeywordAnalyzer[netKeywordFilename];
            vatAnalyzer = KeywordAnalyzer[vatKeywordFilename];

            // Relative to Scriptpath. Fill loads the shared tax-rate list into validTaxRates.
            var path = Path.Combine(Scriptpath, taxRateFile);
            FreeFormTaxRateContainerList.Instance.Fill(validTaxRates, path);
            // Stored so Analyze can see when the shared list has been reloaded and refill it.
            _taxRateInitDate = FreeFormTaxRateContainerList.Instance.InitDate;

            initialized = true;
        }

        public override string ToString()
        {
            return "Try to get the invoice amounts";
        }

        /// <summary>
        /// Checks if the given ocr item is valid for the given amount
        /// </summary>
        /// <param name="item">Ocritem</param>
        /// <param name="value">Amount</param>
        /// <returns>True if items is (still) valid for amount</returns>
        private bool CheckItem(OcrItem item, decimal value)
        {
            // A null item is always rejected.
            if (item != null)
            {
                var itemValue = item.ConvertAmount(ci);
                var itemText = StaticFunctions.RemoveNonNumeric(item.Text);
                // Text with a space may be several numbers merged by OCR. After stripping
                // non-digits and trailing zeros, text with more than one digit beyond the value's
                // string length is rejected. Example: value 12.50 ("12.50", 5 chars) and text
                // "1250 300" give "12503", length 5, so it is kept. A longer run fails.
                if (item.Text.IndexOf(" ") > 0)
                {
                    itemText = itemText.TrimEnd(new char [] { '0' });
                    if ((itemText.Length - 1) > value.ToString().Length) return false;
                }

                // Text that does not parse still passes. Signs are ignored, so -12.50 matches
                // 12.50.
                if (!itemValue.HasValue || Math.Abs(itemValue.Value) == Math.Abs(value))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Try to find all three amounts on the page with figuring the searching
        /// Some speciality here: 
        /// If the total is null, the other two amounts are given and on the same line, it just uses the left one of the other two
        /// This happens often on dms invoices - there tend to be the total amount missing.
        /// </summary>
        /// <param name="amounts">Combination of amounts to search for</param>
        /// <param name="baseDetail">Base detail item to add all details to (if testmode is activated)</param>
        private bool CreateAmountResults(AmountCombination amounts, RecognitionObjectProcessingDetail baseDetail)
        {
            RecognitionObjectProcessingDetail detail = null;
            if (Testmode) detail = AddDetail("Searching total amount item", baseDetail);

            // try to find items with corresponding labels
            OcrItem totalItem = FindOcrItemWithLabel(amounts.BrutAmount, null, AmountType.Brut, detail);
            // Each amount is first searched together with its own label. Items found this way
            // count as labelled in the branches below.
            if (totalItem != null)
            {
                if (Testmode) AddDetail("Found item with label", totalItem, baseDetail);
                if (!CheckItem(totalItem, amounts.BrutAmount)) // check item if it's still valid
                {
                    if (Testmode) AddDetail("Item not valid. Removing item", totalItem, baseDetail);
                    totalItem = null;
                }
            }
            if (Testmode) detail = AddDetail("Searching net amount item", baseDetail);

            OcrItem netItem = FindOcrItemWithLabel(amounts.NetAmount, null, AmountType.Net, detail);
            if (netItem != null)
            {
                if (Testmode) AddDetail("Found item with label", netItem, baseDetail);
                if (!CheckItem(netItem, amounts.NetAmount)) // check item if it's still valid
                {
                    if (Testmode) AddDetail("Item not valid. Removing item", netItem, baseDetail);
                    netItem = null;
                }
            }
            if (Testmode) detail = AddDetail("Searching vat amount item", baseDetail);

            OcrItem vatItem = FindOcrItemWithLabel(amounts.VatAmount, null, AmountType.Vat, detail);
            if (vatItem != null)
            {
                if (Testmode) AddDetail("Found item with label", vatItem, baseDetail);
                if (!CheckItem(vatItem, amounts.VatAmount)) // check item if it's still valid
                {
                    if (Testmode) AddDetail("Item not valid. Removing item", vatItem, baseDetail);
                    vatItem = null;
                }
            }
            if (Testmode) detail = AddDetail("Searching tax rate item", baseDetail);
            // The tax-rate item is looked up near the labelled total and may be null.
            // CreateResults accepts a null item.
            OcrItem taxRateItem = FindTaxRate(amounts.TaxRate, totalItem, detail);

            // perfect - found all
            if (vatItem != null && netItem != null && totalItem != null)
            {
                if (Testmode) AddDetail("Found all results with labels", baseDetail);
                CreateResults(totalItem, amounts.BrutAmount, netItem, amounts.NetAmount, vatItem, amounts.VatAmount, taxRateItem, amounts.TaxRate);
                return true;
            }
            // if total amount is there
            else if (totalItem != null)
            {
                if (Testmode) AddDetail("Total amount (with label) not empty. Trying to find other values", baseDetail);
                bool triedNet = false, triedVat = false;
                // at least find one of the other amounts
                if (netItem == null)
                {
                    triedNet = true;
                    if (Testmode) AddDetail("Trying to find net amount", baseDetail);
                    netItem = FindOcrItem(amounts.NetAmount, totalItem, AmountType.Net, baseDetail);
                    if (netItem != null)
                    {
                        if (Testmode) AddDetail("Found item", netItem, baseDetail);
                        if (!CheckItem(netItem, amounts.NetAmount)) // check item if it's still valid
                        {
                            if (Testmode) AddDetail("Item not valid. Removing item", netItem, baseDetail);
                            netItem = null;
                        }
                    }
                }
                if (vatItem == null)
                {
                    if (Testmode) AddDetail("Trying to find vat amount", baseDetail);
                    triedVat = true;
                    vatItem = FindOcrItem(amounts.VatAmount, totalItem, AmountType.Vat, baseDetail);
                    if (vatItem != null)
                    {
                        if (Testmode) AddDetail("Found item", vatItem, baseDetail);
                        if (!CheckItem(vatItem, amounts.VatAmount)) // check item if it's still valid
                        {
                            if (Testmode) AddDetail("Item not valid. Removing item", vatItem, baseDetail);
                            vatItem = null;
                        }
                    }
                }
                if (netItem == null && vatItem != null)
                {
                    OcrItem[] itemsBetween = CheckItemsBetween(totalItem, vatItem, amounts.NetAmount, baseDetail);
                    if (itemsBetween != null)
                    {
                        if (Testmode) AddDetail("Found results #step1", baseDetail);
                        CreateResults(totalItem, amounts.BrutAmount, netItem, amounts.NetAmount, vatItem, amounts.VatAmount, taxRateItem, amounts.TaxRate);
                        return true;
                    }
                }

                if (vatItem != null || netItem != null)
                {
                    // make a border equal check to avoid that all three labels are found
                    if ((vatItem != null && netItem != null) ||
                        (netItem != null && borderEqual.Validate(totalItem, netItem) && !triedNet) ||
                        (vatItem != null && borderEqual.Validate(totalItem, vatItem) && !triedVat))
                    {
                        if (Testmode) AddDetail("Found results #step1", baseDetail);
                        CreateResults(totalItem, amounts.BrutAmount, netItem, amounts.NetAmount, vatItem, amounts.VatAmount, taxRateItem, amounts.TaxRate);
                        return true;
                    }
                    else
                    {
                        if (Testmode) AddDetail("Labels not on line", baseDetail);
                    }
                }
                else
                {
                    if (Testmode) AddDetail("Did not found vat or net item.", baseDetail);
                }

                // Items found here by value alone are dropped again, so the net and VAT branches
                // below start only from items that had their own label.
                if (triedVat) vatItem = null;
                if (triedNet) netItem = null;
            }
            // if net amount is there, search for total & / vat amount
            // vat can be zero
            if (netItem != null)
            {
                if (Testmode) AddDetail("Net amount (with label) not empty. Trying to find other values", baseDetail);
                bool triedVat = false;
                bool triedTotal = false;
                if (totalItem == null)
                {
                    if (Testmode) AddDetail("Trying to find total amount", baseDetail);
                    triedTotal = true;
                    totalItem = FindOcrItem(amounts.BrutAmount, totalItem, AmountType.Brut, baseDetail);
                    if (totalItem != null)
                    {
                        if (Testmode) AddDetail("Found item", totalItem, baseDetail);
                        if (!CheckItem(totalItem, amounts.BrutAmount)) // check item if it's still valid
                        {
                            if (Testmode) AddDetail("Item not valid. Removing item", totalItem, baseDetail);
                            totalItem = null;
                        }
                    }
                }
                if (vatItem == null)
                {
                    if (Testmode) AddDetail("Trying to find vat amount", baseDetail);
                    triedVat = true;
                    vatItem = FindOcrItem(amounts.VatAmount, totalItem, AmountType.Vat, baseDetail);
                    if (vatItem != null)
                    {
                        if (Testmode) AddDetail("Found item", vatItem, baseDetail);
                        if (!CheckItem(vatItem, amounts.VatAmount)) // check item if it's still valid
                        {
                            if (Testmode) AddDetail("Item not valid. Removing item", vatItem, baseDetail);
                            vatItem = null;
                        }
                    }
                }
                if (totalItem != null)
                {
                    // Total was found by value alone. It is accepted only when it lines up with
                    // the labelled net and VAT was labelled rather than searched.
                    if (triedTotal && borderEqual.Validate(totalItem, netItem) && !triedVat)
                    {
                        if (Testmode) AddDetail("Found results #step2 (total & net on line)", baseDetail);
                        CreateResults(totalItem, amounts.BrutAmount, netItem, amounts.NetAmount, vatItem, amounts.VatAmount, taxRateItem, amounts.TaxRate);
                        return true;
                    }
                    else if (!triedTotal || (totalItem != null && vatItem != null))
                    {
                        // Any one pair lining up is enough here. Validate may receive a null item
                        // when VAT was not found.
                        if (borderEqual.Validate(totalItem, vatItem) || borderEqual.Validate(totalItem, netItem) || borderEqual.Validate(netItem, vatItem))
                        {
                            if (Testmode) AddDetail("Found results #step2 (one item combination on line)", baseDetail);
                            CreateResults(totalItem, amounts.BrutAmount, netItem, amounts.NetAmount, vatItem, amounts.VatAmount, taxRateItem, amounts.TaxRate);
                            return true;
                        }
                    }
                    else
                    {
                        if (Testmode) AddDetail("Amounts (net / brut) not on line", baseDetail);
                    }
                }
                else
                {
                    if (Testmode) AddDetail("Total item not found.", baseDetail);
                }
                // Undo position-only finds before the VAT branch, in the same way as after the
                // total branch.
                if (triedTotal) totalItem = null;
                if (triedVat) vatItem = null;
            }
            // if vat amount is there, search for total & net amount
            if (vatItem != null)
            {
                if (Testmode) AddDetail("Vat amount (with label) not empty. Trying to find other values", baseDetail);

                bool triedTotal = false;
                bool triedNet = false;
                // first try to find the total amount
                if (totalItem == null)
                {
                    triedTotal = true;
                    if (Testmode) AddDetail("Trying to find total amount", baseDetail);
                    // Here the labelled VAT item is the reference position for finding total and
                    // net.
                    totalItem = FindOcrItem(amounts.BrutAmount, vatItem, AmountType.Brut, baseDetail);
                    if (totalItem != null)
                    {
                        if (Testmode) AddDetail("Found item", totalItem, baseDetail);
                        if (!CheckItem(totalItem, amounts.BrutAmount)) // check item if it's still valid
                        {
                            if (Testmode) AddDetail("Item not valid. Removing item", totalItem, baseDetail);
                            totalItem = null;
                        }
                    }
                }
                // try to find the net amount
                if (netItem == null)
                {
                    if (Testmode) AddDetail("Trying to find net amount", baseDetail);
                    triedNet = true;
                    netItem = FindOcrItem(amounts.NetAmount, vatItem, AmountType.Net, baseDetail);
                    if (netItem != null)
                    {
                        if (Testmode) AddDetail("Found item", netItem, baseDetail);
                        if (!CheckItem(netItem, amounts.NetAmount)) // check item if it's still valid
                        {
                            if (Testmode) AddDetail("Item not valid. Removing item", netItem, baseDetail);
                            netItem = null;
                        }
                    }
                }
                // When net is missing, values lying between total and VAT that add up to the net
                // also confirm the combination. netItem stays null in the result.
                if (netItem == null && totalItem != null && vatItem != null)
                {
                    OcrItem[] itemsBetween = CheckItemsBetween(totalItem, vatItem, amounts.NetAmount, baseDetail);
                    if (itemsBetween != null)
                    {
                        if (Testmode) AddDetail("Found results #step3", baseDetail);
                        CreateResults(totalItem, amounts.BrutAmount, netItem, amounts.NetAmount, vatItem, amounts.VatAmount, taxRateItem, amounts.TaxRate);
                        return true;
                    }
                }
                if (totalItem != null)
                {
                    // make a border equal check to avoid that the kvp of the keyword field gets taken
                    // Additional make check that if the net item is found the values are on the same line
                    // like: Total amount | Net amount
                    //       20.00        | 17,00
                    //       VAT total ..........6,00
                    // VAT keyword and 6,00 are on one line
                    if (triedTotal && borderEqual.Validate(totalItem, vatItem) && !triedNet)
                    {
                        if (Testmode) AddDetail("Found results #step3 (total and vat on line)", baseDetail);
                        CreateResults(totalItem, amounts.BrutAmount, netItem, amounts.NetAmount, vatItem, amounts.VatAmount, taxRateItem, amounts.TaxRate);
                        return true;
                    }
                    else if (((!triedTotal || (totalItem != null && netItem != null)) && borderEqual.Validate(totalItem, vatItem)) ||
                        borderEqual.Validate(totalItem, netItem) || borderEqual.Validate(netItem, vatItem))
                    {
                        if (Testmode) AddDetail("Found results #step3 (one item combination on line)", baseDetail);
                        CreateResults(totalItem, amounts.BrutAmount, netItem, amounts.NetAmount, vatItem, amounts.VatAmount, taxRateItem, amounts.TaxRate);
                        return true;
                    } 
                    else if (!triedNet && netItem != null && totalItem != null)
                    {
                        if (Testmode) AddDetail("Found results #step3 (found net/vat label and total amount )", baseDetail);
                        CreateResults(totalItem, amounts.BrutAmount, netItem, amounts.NetAmount, vatItem, amounts.VatAmount, taxRateItem, amounts.TaxRate);
                        return true;
                    }
                    else
                    {
                        if (Testmode) AddDetail("Amounts (vat / brut) not on line", baseDetail);
                    }
                }
                else
                {
                    if (Testmode) AddDetail("Total item not found.", baseDetail);
                }
                // Reset position-only finds so the broad search below does not reuse them.
                if (triedNet) netItem = null;
                if (triedTotal) totalItem = null;
            }

            // ok, so sometimes the keyword is not directly above the amounts
            // especially on some invoices
            // so we'll try to find the ocr items for the amount and check if they are near each other
            var brutItems = FindOcrItems(amounts.BrutAmount, vatItem, AmountType.Brut, baseDetail);
            var netItems = FindOcrItems(amounts.NetAmount, vatItem, AmountType.Net, baseDetail);
            var vatItems = FindOcrItems(amounts.VatAmount, vatItem, AmountType.Vat, baseDetail);

            RecognitionObjectProcessingDetail arrayMainDetail = null;
            RecognitionObjectProcessingDetail arrayDetail = null;

            if (Testmode) arrayMainDetail = AddDetail("Trying to find array combinations", baseDetail);

            if (LCID != 0 && LCID != 1031)
            {
                if (brutItems != null && netItems != null && vatItems != null && brutItems.Any() && vatItems.Any() &&
                    netItems.Any() && brutItems.ElementAt(0).Region.Right.IsSimilar(vatItems.ElementAt(0).Region.Right, brutItems.ElementAt(0).Region.Height))
                {
                    var page = ocrResults.GetPage(Page);
                    if (page != null)
                    {
                        foreach (var netItem_ in netItems)
                        {
                            if (netItem_.NoWordBelow(page, true))
                            {
                                if (vatItems.ElementAt(0).NoWordAbove(page, true))
                                {
                                    CreateResults(brutItems.ElementAt(0), amounts.BrutAmount, netItem_, amounts.NetAmount, vatItems.ElementAt(0), amounts.VatAmount, taxRateItem, amounts.TaxRate, true);
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            if (brutItems != null && netItems != null && vatItems != null && brutItems.Any() && netItems.Any() && vatItems.Any())
            {
                var possibleResults = BuildPossibleResults(brutItems, netItems, vatItems);
                foreach (var combination in possibleResults)
                {
                    if (Testmode) arrayDetail = AddDetail("Checking combination", combination, arrayMainDetail);
                    if (borderEqual.Validate(combination))
                    {
                        if (Testmode) AddDetail("All items on line", arrayDetail);
                        foreach (var item in combination)
                        {
                            if (brutItems.Contains(item)) totalItem = item;
                            if (netItems.Contains(item)) netItem = item;
                            if (vatItems.Contains(item)) vatItem = item;
                        }
                        if (!CheckItem(totalItem, amounts.BrutAmount)) // check item if it's still valid
                        {
                            if (Testmode) AddDetail("Item not valid. Removing item", totalItem, arrayDetail);
                            totalItem = null;
                        }
                        if (!CheckItem(netItem, amounts.NetAmount)) // check item if it's still valid
                        {
                            if (Testmode) AddDetail("Item not valid. Removing item", netItem, arrayDetail);
                            netItem = null;
                        }
                        if (!CheckItem(vatItem, amounts.VatAmount)) // check item if it's still valid
                        {
                            if (Testmode) AddDetail("Item not valid. Removing item", vatItem, arrayDetail);
                            vatItem = null;
                        }
                        if (vatItem != null && netItem != null && totalItem != null)
                        {
                            if (Testmode) AddDetail("Found valid combination", combination, arrayMainDetail);
                            CreateResults(totalItem, amounts.BrutAmount, netItem, amounts.NetAmount, vatItem, amounts.VatAmount, taxRateItem, amounts.TaxRate);
                            return true;
                        }
                    }
                    else
                    {
                        if (Testmode) AddDetail("Items not on line", arrayDetail);
                    }
                }
            }
            if (Testmode) AddDetail("Finished functions. Found no valid combination", detail);

            return false;
        }

        /// <summary>
        /// Create all results after all analyzing is done
        /// </summary>
        /// <param name="totalItem">Item to be used for total amount</param>
        /// <param name="total">Value to be used for total amount</param>
        /// <param name="netItem">Item to be used for net amount</param>
        /// <param name="net">Value to be used for net amount</param>
        /// <param name="vatItem">Item to be used for vat amount</param>
        /// <param name="vat">Value to be used for vat amount</param>
        /// <param name="taxRateItem">Item to be used for tax rate</param>
        /// <param name="taxRate">Value to be used for tax rate</param>
        private void CreateResults(OcrItem totalItem, decimal total, OcrItem netItem, decimal net, OcrItem vatItem,
                decimal vat, OcrItem taxRateItem, decimal taxRate)
        {
            CreateResults(totalItem, total, netItem, net, vatItem, vat, taxRateItem, taxRate, false);
        }

        /// <summary>
        /// Create all results after all analyzing is done
        /// </summary>
        /// <param name="totalItem">Item to be used for total amount</param>
        /// <param name="total">Value to be used for total amount</param>
        /// <param name="netItem">Item to be used for net amount</param>
        /// <param name="net">Value to be used for net amount</param>
        /// <param name="vatItem">Item to be used for vat amount</param>
        /// <param name="vat">Value to be used for vat amount</param>
        /// <param name="taxRateItem">Item to be used for tax rate</param>
        /// <param name="taxRate">Value to be used for tax rate</param>
        /// <param name="valid">Valid or not</param>
        private void CreateResults(OcrItem totalItem, decimal total, OcrItem netItem, decimal net, OcrItem vatItem,
                decimal vat, OcrItem taxRateItem, decimal taxRate, bool valid)
        {
            RecognitionResult res = null;
            res = CreateRecognitionResult(total.ToString(), "Gross", RecognitionType.Currency, totalItem);
            // Results stay marked invalid unless the column layout path passed true.
            res.Valid = valid;
            // The false flag is passed unchanged to every AddResult call in this method.
            _results.AddResult(res, false);

            res = CreateRecognitionResult(net.ToString(), "NetCash", RecognitionType.Currency, netItem);
            res.Valid = valid;
            _results.AddResult(res, false);

            res = CreateRecognitionResult(vat.ToString(), "VAT", RecognitionType.Currency, vatItem);
            res.Valid = valid;
            _results.AddResult(res, false);

            // for the tax rate - we might need to scan the inner items of the found item to find the one that contains the value
            if (taxRateItem != null && taxRateItem.InnerItems != null)
            {
                OcrItem toUse = null;
                foreach (OcrItem item in taxRateItem.InnerItems)
                {
                    if (item.Text.Contains(taxRate.ToString()))
                    {
                        toUse = item;
                        break;
                    }
                }
                // if we found an inner item - use that, otherwise just use the original item and catch the toString() value
                if (toUse != null)
                {
                    taxRateItem = toUse;
                }
            }
            res = CreateRecognitionResult(taxRate.ToString(), "TaxRate", RecognitionType.Currency, taxRateItem);
            res.Valid = valid;
            _results.AddResult(res, false);

            // The currency is looked up from the chosen amount items. Any of them may be null
            // here.
            CurrencyFinder.GetCurrency(totalItem, netItem, vatItem, null, _results, Page, Identifier);
        }

        /// <summary>
        /// Remove results and add all keywords to the list, but just for information purpose
        /// </summary>
        private void RemoveKeywords()
        {
            // Only labels this run created are removed, as tracked by the created*Label flags
            // reset at the start of Analyze.
            var fieldName = "";
            // remove results and add all keywords to the list, but just for information purpose
            if (createdBrutLabel)
            {
                fieldName = "GrossLabel";
                _results.RemoveResult(fieldName, Page);
            }

            if (createdNetLabel)
            {
                fieldName = "NetLabel";
                _results.RemoveResult(fieldName, Page);
            }
            if (createdVatLabel)
            {
                fieldName = "VATLabel";
                _results.RemoveResult(fieldName, Page);
            }
        }

        /// <summary>
        /// Create resulting field for the keyword
        /// </summary>
        /// <param name="item">Found keyword item</param>
        /// <param name="type">Type of the keyword (brutto, net or vat)</param>
        private void CreateKeyWordField(OcrItem item, AmountType type)
        {
            if (item != null)
            {
                var fieldName = "";
                // A type other than these three gives an empty field name and sets no flag.
                if (type == AmountType.Brut) fieldName = "GrossLabel";
                else if (type == AmountType.Net) fieldName = "NetLabel";
                else if (type == AmountType.Vat) fieldName = "VATLabel";
                RecognitionResult results = CreateRecognitionResult(item.Text, fieldName, RecognitionType.Currency, item);
                _results.AddResult(results, false);

                if (type == AmountType.Brut) createdBrutLabel = true;
                else if (type == AmountType.Net) createdNetLabel = true;
                else if (type == AmountType.Vat) createdVatLabel = true;
            }
        }

        /// <summary>
        /// This function is used to find amount items between two given amount items
        /// this is used for invoices - where the number of the labels above and below the searched items
        /// is not in the same line:
        /// 
        /// Total amount (gross) | VAT 20% (keyword)
        ///                      |
        /// Net amount (keyword) | 6.00 (value vat)
        /// 
        /// Here net stands between the total item and the vat item
        /// </summary>
        /// <param name="item1">Item 1 to check for between</param>
        /// <param name="item2">Item 2 to check for between</param>
        /// <param name="value">Amount to search for</param>
        /// <param name="detail">Base detail object</param>
        /// <returns>List of found items or null if nothing is between these items</returns>
        private OcrItem[] CheckItemsBetween(OcrItem item1, OcrItem item2, decimal value, RecognitionObjectProcessingDetail detail)
        {
            // Returns null on null, identical or same-region items. A non-null return means the
            // found values add up exactly to the searched amount.
            if (item1 == null || item2 == null)
            {
                if (Testmode) AddDetail("Items are null. Leaving function", detail);
                return null;
            }
            if (item1 == item2)
            {
                if (Testmode) AddDetail("Items are equal. Leaving function", detail);
                return null;
            }
            if (item1.Region == item2.Region)
            {
                if (Testmode) AddDetail("Items have the same region. Leaving function", detail);
                return null;
            }

            // not in the same column / line - so exit
            if (!item1.Region.Right.IsSimilar(item2.Region.Right, 50) && !item1.Region.Left.IsSimilar(item2.Region.Left, 50))
            {
                if (Testmode) AddDetail("Items not on line (left). Leaving function", detail);
                return null;
            }

            OcrItem left = null;
            OcrItem right = null;
            // "left" holds the upper item and "right" the lower one. The naming refers to order,
            // not to horizontal position.
            if (item1.Region.Top > item2.Region.Top)
            {
                left = item2;
                right = item1;
            }
            else
            {
                left = item1;
                right = item2;
            }

            // create an input array to find the maximum from left and right items
            var list = new int[] { left.Region.Left, left.Region.Right, right.Region.Left, right.Region.Right };
            // sort the area to find the max and min value
            Array.Sort(list);
            // The region spans the column from the leftmost to the rightmost edge plus 40, and
            // vertically from 10 above the upper item's bottom to 15 below the lower item's top.
            // Example: upper bottom 100 and lower top 160 give y 90 and height 75.
            var rect = new Rectangle(list[0], left.Region.Bottom - 10, list[3] - list[0] + 40, right.Region.Top - left.Region.Bottom + 15);
            if (Testmode) AddDetail("Checking items between region", rect, detail);

            var resultsBetween = ocrResults.OcrPages[Page - 1].GetItemsAtRectangle(rect, AF.Common.PageOcr.WordType.Word);
            // Five or more items in the gap is treated as too busy to be a simple stacked sum.
            if (resultsBetween != null && resultsBetween.Count() < 5)
            {
                var intValue = new List<decimal>();
                var foundItems = new List<OcrItem>();
                if (Testmode) AddDetail("Found items", resultsBetween, detail);
                foreach (var resultBetween in resultsBetween)
                {
                    var text = resultBetween.Text;
                    // A trailing space plus two digits is rewritten as decimals, so "40 00"
                    // becomes "40,00".
                    if (Regex.IsMatch(resultBetween.Text, " \\d{2}$")) text = Regex.Replace(resultBetween.Text, " \\d{2}$", ",") + text.Substring(text.Length - 2, 2);
                    var valueBetween = text.ConvertAmount(ci);
                    // Zero values and repeated values are skipped, so the same figure is never
                    // counted twice.
                    if (valueBetween != null && valueBetween != 0 && !intValue.Contains(valueBetween.Value))
                    {
                        intValue.Add(valueBetween.Value);
                        foundItems.Add(resultBetween);
                    }
                }
                // create a value of all items that have been between the keyword items
                // and check if that is equal to the amount we are searching for
                decimal sum = 0;
                var result = new List<OcrItem>();
                int i = 0;
                foreach (var value_ in intValue)
                {
                    // Only values below the target are summed. Example: a net of 100.00 is
                    // confirmed by 60.00 and 40.00 found in the gap.
                    if (value_ < value)
                    {
                        sum += value_;
                        result.Add(foundItems[i]);
                    }
                    i++;
                }
                if (sum == value)
                {
                    return result.ToArray();
                }
            }
            return null;
        }

        /// <summary>
        /// Create a region for searching around the given item
        /// this is used to search for a label to the left of the given rectangle
        /// in opposite of the other rectangle class which is used for searching for labels in the same line
        /// </summary>
        /// <param name="item">OcrItem to search around</param>
        /// <returns>Rectangle with region</returns>
        public Rectangle CreateSARectangle(OcrItem item)
        {
            if (item != null)
            {
                // Wider box for LCID 7177. For a height of 20, the region reaches 1000 px to the
                // left of the item, 40 px above it, and is 100 px tall (4.5 heights + 10).
                var rect = new Rectangle(item.Region.Left - item.Region.Height * 50,
                    item.Region.Top - item.Region.Height * 2, item.Region.Height * 50,
                    item.Region.Height * 4 + item.Region.Height / 2 + 10);
                return rect;
            }
            return new Rectangle(1, 1, 1, 1);
        }

        /// <summary>
        /// Create a region for searching around the given item
        /// this is used to search for a label in the same line above the given rectangle
        /// </summary>
        /// <param name="item">OcrItem to search around</param>
        /// <returns>Rectangle with region</returns>
        public Rectangle CreateRectangle(OcrItem item)
        {
            if (item != null)
            {
                // Same box as CreateSARectangle but one height shorter. For a height of 20 it is
                // 80 px tall instead of 100.
                var rect = new Rectangle(item.Region.Left - item.Region.Height * 50,
                    item.Region.Top - item.Region.Height * 2, item.Region.Height * 50,
                    item.Region.Height * 3 + item.Region.Height / 2 + 10);
                return rect;
            }
            return new Rectangle(1, 1, 1, 1);
        }

        /// <summary>
        /// Uses the analyzer of the type to look for the label
        /// </summary>
        /// <param name="item">Item to search around</param>
        /// <param name="type">Label type</param>
        /// <param name="detail">Base detail to append everything to</param>
        /// <returns>True if label is found</returns>
        private bool FindLabel(OcrItem item, AmountType type, RecognitionObjectProcessingDetail detail)
        {
            // analyzer is a field, not a local, so it keeps the last type's analyzer after the
            // call.
            analyzer = null;
            if (type == AmountType.Brut) analyzer = brutAnalyzer;
            else if (type == AmountType.Net) analyzer = netAnalyzer;
            else if (type == AmountType.Vat) analyzer = vatAnalyzer;
            // The regions are checked from narrowest to widest: the same line (exact match, then
            // fuzzy), then above-and-left (fuzzy only), then directly left (exact, fewer than 5
            // items). The first hit wins and records a label result.
            if (analyzer != null)
            {
                Rectangle rect = Rectangle.Empty;
                if (LCID == 7177) // South Africa
                {
                    rect = CreateSARectangle(item);
                }
                else
                    rect = CreateRectangle(item);

                if (Testmode) AddDetail("Checking left region", rect, detail);

                var items = ocrResults.OcrPages[Page - 1].GetItemsAtRectangle(rect, AF.Common.PageOcr.WordType.Word);
                List<OcrItem> labels = null;
                if (items != null)
                {
                    if (Testmode) AddDetail("Found items in region", items, detail);

                    labels = analyzer.QuerySafe(items);
                    if (labels != null)
                    {
                        if (labels.Count > 0)
                        {
                            if (Testmode) AddDetail("Found keyword item. Keyword='" + StaticFunctions.FindMatchingKeyword(RecognitionType.Number, analyzer, labels[0]) + "'", rect, detail);

                            // Only the first matching label is stored. CreateKeyWordField also
                            // sets the flag that RemoveKeywords later uses to clear it.
                            CreateKeyWordField(labels[0], type);
                            return true;
                        }
                    }
                    labels = analyzer.QuerySoundexLevensthein(items);
                    if (labels != null)
                    {
                        if (labels.Count > 0)
                        {
                            if (Testmode) AddDetail("Found keyword item. Keyword='" + StaticFunctions.FindMatchingKeyword(RecognitionType.Number, analyzer, labels[0]) + "'", rect, detail);

                            CreateKeyWordField(labels[0], type);
                            return true;
                        }
                    }
                }
                if (Testmode) AddDetail("Found no matching keyword", detail);

                rect = aboveAndLeft.CreateRectangle(item);
                if (Testmode) AddDetail("Checking above and left region", rect, detail);

                items = ocrResults.OcrPages[Page - 1].GetItemsAtRectangle(rect, AF.Common.PageOcr.WordType.Word);
                labels = null;
                if (items != null)
                {
                    if (Testmode) AddDetail("Found items in region", items, detail);

                    labels = analyzer.QuerySoundexLevensthein(items);
                    if (labels != null)
                    {
                        if (labels.Count > 0)
                        {
                            if (Testmode) AddDetail("Found keyword item. Keyword='" + StaticFunctions.FindMatchingKeyword(RecognitionType.Number, analyzer, labels[0]) + "'", rect, detail);

                            CreateKeyWordField(labels[0], type);
                            return true;
                        }
                    }
                }
                if (Testmode) AddDetail("Found no matching keyword", detail);

                rect = LeftFromField.CreateRectangle(item, 100, 1);
                if (Testmode) AddDetail("Checking above and left region", rect, detail);

                items = ocrResults.OcrPages[Page - 1].GetItemsAtRectangle(rect, AF.Common.PageOcr.WordType.Word);
                labels = null;
                if (items != null && items.Count() < 5)
                {
                    if (Testmode) AddDetail("Found items in region", items, detail);

                    labels = analyzer.QuerySafe(items);
                    if (labels != null)
                    {
                        if (labels.Count > 0)
                        {
                            if (Testmode) AddDetail("Found keyword item. Keyword='" + StaticFunctions.FindMatchingKeyword(RecognitionType.Text, analyzer, labels[0]) + "'", rect, detail);

                            CreateKeyWordField(labels[0], type);
                            return true;
                        }
                    }
                }
                if (Testmode) AddDetail("Found no matching keyword", detail);
            }
            return false;
        }

        /// <summary>
        /// Gets the nearest item to the given position with valid keyword
        /// </summary>
        /// <param name="res">List of ocr items to search in</param>
        /// <param name="nearItem">Item to search near</param>
        /// <param name="type">Amount type</param>
        /// <param name="value">Value to search for</param>
        /// <param name="detail">Base detail to append all results to</param>
        /// <returns>Corresponding item or null</returns>
        private OcrItem GetItemWithLabel(IEnumerable<OcrItem> res, OcrItem nearItem, AmountType type,
            decimal value, RecognitionObjectProcessingDetail detail)
        {
            if (res == null || res.Count() == 0) return null;
            
            // For gross, the lowest item on the page is checked first, then the narrowest. For net
            // and VAT, the narrowest is checked first. The first item with a label wins, so the
            // order decides between repeated values.
            if (type == AmountType.Brut)
            {
                res = res.OrderByDescending(v => v.Region.Bottom).ThenBy(v => v.Region.Width);
            }
            else
            {
                res = res.OrderBy(v => v.Region.Width); // also take the vat with the smallest width
            }

            RecognitionObjectProcessingDetail subDetail = null;
            if (Testmode) subDetail = AddDetail("Checking items for keywords", detail);

            foreach (var i in res)
            {
                RecognitionObjectProcessingDetail sub = null;
                if (Testmode) sub = AddDetail("Checking item", i, subDetail);


                if (FindLabel(i, type, sub)) return i;
            }
            return null;
        }

        /// <summary>
        /// Get the nearest item to the given position
        /// </summary>
        /// <param name="res">List of ocr items to search in</param>
        /// <param name="nearItem">Item to search near</param>
        /// <param name="type">Amount type</param>
        /// <param name="value">Value to search for</param>
        /// <param name="detail">Parent detail to add the resulting ones to</param>
        /// <returns>Closest ocr item or null</returns>
        private OcrItem FindNearestItem(IEnumerable<OcrItem> res, OcrItem nearItem, AmountType type, decimal value, RecognitionObjectProcessingDetail detail)
        {
            // probably there are multiple items found with same value, so search for the one to take...
            if (res == null || !res.Any()) return null;

            // if only one item was found - take that one...
            if (res.Count() == 1) return res.ElementAt(0);

            res = res.OrderBy(v => v.Region.Width);

            // take the first item that holds a valid amount
            foreach (var i in res)
            {
                // Any parseable item ends the search, so the distance fallback below is reached
                // only when no candidate parses.
                if (i.ConvertAmount(ci) != null)
                {
                    return i;
                }
            }

            // if the near item was not given - or nothing was parsed, yet - take the first one
            if (nearItem == null)
            {
                return res.ElementAt(0);
            }

            // at least find the item that is closest to the given item now...
            // to calculate the distance, just search for the difference in the y values, as we can't assure that the items are next (x) to each other, but
            // normally they are above or below the other
            var closestItem = res.OrderBy(v => Math.Max(v.Region.Bottom, nearItem.Region.Bottom) - Math.Min(v.Region.Bottom, nearItem.Region.Bottom));
            return closestItem.ElementAt(0);
        }

        /// <summary>
        ///  Tries to find the tax rate item either to the left or top of a keyword item
        ///  tax rate item can be both: all three numbers on one line or the text tax rate (mehrwertsteuersatz) on one line
        ///  and the number 6,00 for example above...
        /// </summary>
        /// <param name="value">Tax rate value in percent</param>
        /// <param name="nearItem">Item to search near</param>
        /// <param name="detail">Base detail to append results to</param>
        /// <returns>Ocr item or null</returns>
        private OcrItem FindTaxRate(decimal value, OcrItem nearItem, RecognitionObjectProcessingDetail detail)
        {
            // we need to hybridize the search text as sometimes comma and point are misssed up
            // or there are two digits after the comma or " %" is not directly after the value
            var matchString = value.ToString();
            if (matchString.IndexOf(',') > 0)
            {
                matchString = "(" + matchString.Substring(0, matchString.IndexOf(",")) + "|" + matchString.Replace(",", "(,|\\.)") + "((0){1,2})?)";
            }
            // The first pattern needs a percent sign and may match anywhere inside a group. The
            // lowest match on the page is returned without a label check.
            string taxRegex1 = matchString + "([\\.,]0(0)?)?( )?%";
            if (Testmode) AddDetail("Trying to find tax rate with regex: " + taxRegex1, detail);
            var page = ocrResults.OcrPages[Page - 1];
            if (page == null || page.ShortGroups == null) return null;
            var itemsTaxRate = page.ShortGroups.Where(v => Regex.IsMatch(v.Text, taxRegex1)).OrderByDescending(v => v.Region.Bottom).ToArray();
            if (itemsTaxRate.Any()) 
            {
                if (Testmode) AddDetail("Found items", itemsTaxRate, detail);
                return itemsTaxRate.ElementAt(0);
            }
            // the value only and the keyword MwST not in the same line might be found
            string taxRegex2 = "^" + matchString + "([\\.,]0(0)?)?( )?%?$";
            var itemsTaxRate2 = page.ShortGroups.Where(v => Regex.IsMatch(v.Text, taxRegex2)).OrderByDescending(v => v.Region.Bottom).ToArray();
            if (itemsTaxRate2.Any())
            {
                if (Testmode) AddDetail("Found items", itemsTaxRate2, detail);
                // check in the v.at region to find the corresponding keyword (mehrwertsteuersatz)
                var taxAnalyzer = KeywordAnalyzer[vatKeywordFilename];
                if (taxAnalyzer != null)
                {
                    foreach (var aItem in itemsTaxRate2)
                    {
                        RecognitionObjectProcessingDetail subDetail = null;
                        if (Testmode) subDetail = AddDetail("Checking item", aItem, detail);
                        // create the region
                        var rect = aboveField.CreateRectangle(aItem);
                        if (Testmode) AddDetail("Creating region", rect, subDetail);

                        var items = page.GetItemsAtRectangle(rect, AF.Common.PageOcr.WordType.Word);
                        if (items != null)
                        {
                            if (Testmode) AddDetail("Found items", items, subDetail);
                            // query for the keywords of the property
                            var labels = taxAnalyzer.QuerySoundexLevensthein(items);
                            if (labels != null && labels.Any())
                            {
                                if (Testmode) AddDetail("Found item", aItem, detail);

                                return aItem;
                            }
                        }
                        else
                        {
                            if (Testmode) AddDetail("Found no items", subDetail);
                        }
                        // This sets a shared field, so every later use of leftFromField also gets
                        // width multiplicator 40.
                        leftFromField.WidthMultiplicator = 40;
                        rect = leftFromField.CreateRectangle(aItem);
                        if (Testmode) AddDetail("Creating region", rect, subDetail);

                        items = page.GetItemsAtRectangle(rect, AF.Common.PageOcr.WordType.Word);
                        if (items != null)
                        {
                            if (Testmode) AddDetail("Found items", items, subDetail);
                            // query for the keywords of the property
                            var labels = taxAnalyzer.QuerySoundexLevensthein(items);
                            if (labels != null && labels.Any())
                            {
                                if (Testmode) AddDetail("Found item", aItem, detail);

                                return aItem;
                            }
                        }
                        else
                        {
                            if (Testmode) AddDetail("Found no items", subDetail);
                        }
                    }
                }
            }
            else
            {
                if (Testmode) AddDetail("Found no items", detail);
            }
            return null;
        }

        /// <summary>
        /// Find a label with corresponding result for the given item (searches for 
        /// items with the value, then checks if the label is found)
        /// </summary>
        /// <param name="value">Value to search for</param>
        /// <param name="nearItem">Near item to search left and right label</param>
        /// <param name="type">Amount type</param>
        /// <param name="detail">Base detail to append all results to</param>
        /// <returns>Found Ocr Item or null if no item is found</returns>
        private OcrItem FindOcrItemWithLabel(decimal value, OcrItem nearItem, AmountType type, RecognitionObjectProcessingDetail detail)
        {
            // find index of value in converted amount list
            int index = -1;
            // The value must be an exact entry in convertedAmounts; otherwise no page text is
            // known for it. The same index then gives the raw text in amounts.
            for (int i = 0; i < convertedAmounts.Count; i++)
            {
                if (value == convertedAmounts[i])
                {
                    index = i;
                    break;
                }
            }
            // -1 indicates that value is not existent
            if (index == -1) return null;
            var page = ocrResults.OcrPages[Page - 1];

            // search for the amount in the items - in the ocr results
            var resultsSafe = page.ShortGroups.Where(v => v.Text == amounts[index]).ToArray();
            if (resultsSafe.Any())
            {
                if (Testmode) AddDetail("Found items (safe)", resultsSafe, detail);
                return GetItemWithLabel(resultsSafe, nearItem, type, value, detail);
            }

            // item not found
            // then try to find an item that contains our value
            var results = page.ShortGroups.Where(v => v.Text.IndexOf(amounts[index]) > -1).ToArray();
            if (results.Any()) // es dürfte höchstens ein solcher erkannt werden.
            {
                if (Testmode) AddDetail("Found items (unsafe)", results, detail);
                return GetItemWithLabel(results, nearItem, type, value, detail);
            }
            if (Testmode) AddDetail("Found no items", detail);
            return null;
        }

        /// <summary>
        /// Find the ocr items for the given item value
        /// </summary>
        /// <param name="value">Value to search for</param>
        /// <param name="nearItem">Item to search near</param>
        /// <param name="type">Amout type</param>
        /// <param name="detail">Base detail item to append all resulting values</param>
        /// <returns>Array of Ocr Items or null</returns>
        private OcrItem[] FindOcrItems(decimal value, OcrItem nearItem, AmountType type, RecognitionObjectProcessingDetail detail)
        {
            // find index of value in converted amount list
            int index = -1;
            for (int i = 0; i < convertedAmounts.Count; i++)
            {
                if (value == convertedAmounts[i])
                {
                    index = i;
                    break;
                }
            }
            // -1 indicates that value is not existent
            if (index == -1) return null;
            var page = ocrResults.OcrPages[Page - 1];

            // search for the amount in the items - in the ocr results
            var resultsSafe = page.ShortGroups.Where(v => v.Text == amounts[index]).OrderByDescending(v => v.Region.Bottom).ToArray();
            if (resultsSafe.Any())
            {
                if (Testmode) AddDetail("Found items (safe)", resultsSafe, detail);
                return resultsSafe;
            }

            // item not found
            // then try to find an item that contains our value
            var results = page.ShortGroups.Where(v => v.Text.IndexOf(amounts[index]) > -1).ToArray();
            if (results.Any()) // es dürfte höchstens ein solcher erkannt werden.
            {
                if (Testmode) AddDetail("Found items (unsafe)", results, detail);
                return results;
            }
            if (Testmode) AddDetail("Found no items", detail);
            return null;
        }

        /// <summary>
        /// Find the OcrItem with correcponding amount
        /// </summary>
        /// <param name="value">Value to search for</param>
        /// <param name="nearItem">Near item to search near for</param>
        /// <param name="type">Amount type</param>
        /// <param name="detail">Detail item to append all resulting values regarding this item</param>
        /// <returns>OcrItem or null</returns>
        private OcrItem FindOcrItem(decimal value, OcrItem nearItem, AmountType type, RecognitionObjectProcessingDetail detail)
        {
            // find index of value in converted amount list
            int index = -1;
            for (int i = 0; i < convertedAmounts.Count; i++)
            {
                if (value == convertedAmounts[i])
                {
                    index = i;
                    break;
                }
            }
            // -1 indicates that value is not existent
            if (index == -1) {
                if (Testmode) AddDetail("Did not found value " + value + " in list of converted amounts", detail);
                return null;
            }
            var page = ocrResults.OcrPages[Page - 1];

            // search for the amount in the items - in the ocr results
            var resultsSafe = page.ShortGroups.Where(v => v.Text == amounts[index]).OrderByDescending(v => v.Region.Bottom);
            if (resultsSafe.Any())
            {
                if (Testmode) AddDetail("Found items (safe)", resultsSafe.ToArray(), detail);
                return FindNearestItem(resultsSafe, nearItem, type, value, detail);
            }

            // item not found
            // then try to find an item that contains our value
            var results = page.ShortGroups.Where(v => v.Text.IndexOf(amounts[index]) > -1);
            if (results.Any()) // es dürfte höchstens ein solcher erkannt werden.
            {
                if (Testmode) AddDetail("Found items (unsafe)", results.ToArray(), detail);
                return FindNearestItem(results, nearItem, type, value, detail);
            }
            if (Testmode) AddDetail("Found no items", detail);
            return null;
        }

        [SerializeToScript(null, false)]
        public string MatchRegex
        {
            get { return matchRegex; }
            set { matchRegex = value; }
        }

        [SerializeToScript(null, false)]
        public string[] MatchRegexes
        {
            get { return matchRegexes; }
            set { matchRegexes = value; }
        }

        /// <summary>
        /// Default amount pattern, used when matchRegexes is not set.
        /// </summary>
        private string matchRegex = @"-?[1-9]([0-9])?(\.)?[0-9]{2,6}((,|\.)[0-9]{1,3})?|-?[1-9](\.)?[0-9]{0,6}((,|\.)[0-9]{1,3})";
        // Multiple regex - more accurate but a bit slower
        private string[] matchRegexes = null;

        public override bool Analyze()
        {
            amounts = new List<string>();
            convertedAmounts = new List<decimal>();

            createdVatLabel = createdBrutLabel = createdNetLabel = createdTaxRateLabel = false;

            // Re-initialise on first use, after deserialization (the flag is not serialized), and
            // whenever the shared tax-rate list has been reloaded since the last fill.
            if (!initialized || _taxRateInitDate != FreeFormTaxRateContainerList.Instance.InitDate)
            {
                Initialize();
            }

            Stopwatch sw = new Stopwatch();
            sw.Start();

            // Page is 1-based. Every later OcrPages[Page - 1] access depends on this bound check.
            if (ocrResults == null || ocrResults.OcrPages.Count < Page) return false;
            if (SimpleDmsChecker.IsDms("ATU_Auftragsbestätigung", OcrFile, OcrResults, Page)) return false;

            foreach (var regex in matchRegexes ?? new[] { matchRegex })
            {
                RecognitionObjectProcessingDetail detail = null;
                if (Testmode) detail = AddDetail("Searching words for the regex '" + regex + "'", null);

                var matches = Regex.Matches(ocrResults.OcrPages[Page - 1].FullText, regex);
                foreach (Match match in matches)
                {
                    var text = match.Value;

                    var number = text.ConvertAmount(ci);

                    if (Testmode) AddDetail("checking match '" + match.Value + "'", detail);

                    // Values within ±0.03 are skipped, so stray digits such as 0.01 never become
                    // amount candidates.
                    if (number != null && (number.Value > 0.03M || number.Value < -0.03M)) // ignore very low amounts
                    {
                        // amounts and convertedAmounts are parallel lists: index i in one matches
                        // index i in the other. The lookups later rely on this to map a value back
                        // to its raw page text, so both lists must always be added to together.
                        if (!convertedAmounts.Contains(number.Value))
                        {
                            amounts.Add(match.Value);
                            convertedAmounts.Add(number.Value);
                        }
                    }

                    // Two separators in a row, as in "12,.50", are folded into one comma. The raw
                    // match text is stored, not the repaired text, so it can still be found
                    // verbatim among the page items.
                    if (Regex.IsMatch(match.Value, "[,\\.]{2}"))
                    {
                        text = Regex.Replace(match.Value, "[,\\.]{2}", ",");
                        number = text.ConvertAmount(ci);
                        if (number != null && (number.Value > 0.03M || number.Value < -0.03M) &&
                            !convertedAmounts.Contains(number.Value))
                        {
                            amounts.Add(match.Value);
                            convertedAmounts.Add(number.Value);
                        }
                    }
                    // A space before the last two digits is read as a decimal separator, so "1 250
                    // 00" ends as "1 250,00". It starts from text, which the step above may
                    // already have repaired.
                    if (Regex.IsMatch(match.Value, "( )[0-9]{2}$"))
                    {
                        text = text.Substring(0, text.Length - 3) + "," + text.Substring(text.Length - 2);
                        number = text.ConvertAmount(ci);
                        if (number != null && (number.Value > 0.03M || number.Value < -0.03M) &&
                            !convertedAmounts.Contains(number.Value))
                        {
                            amounts.Add(match.Value);
                            convertedAmounts.Add(number.Value);
                        }
                    }
                }
            }

            // preset values
            var netAmounts = new List<NetAmountCombination>();
            var calculatedVat = new List<AmountCombination>();
            RecognitionResult gross = null;

            if (_results != null)
            {
                gross = _results.GetResult("Gross", Page);
            }

            string grossStr = "";
            if (gross != null && grossStr.ConvertAmount(ci) != null)
            {
                grossStr = gross.Text;
                var grossSt = grossStr.ConvertAmount(ci);
                var grossValue = grossSt.Value;
            }

            decimal[] taxRates = null;

            // valid tax rates are in the TaxRates.xml list
            // we need to list up the complexity of it to match other lcid or tax rates correctly
            if (LCID == 0)
            {
                // LCID 0 means no culture is set, so rates from all cultures are tried.
                taxRates = validTaxRates.Select(v => v.TaxValue).ToArray();
            }
            else
            {
                taxRates = validTaxRates.Where(v => v.Lcid == LCID).Select(v => v.TaxValue).ToArray();
            }

            // Without a tax rate for this LCID no combination can be built, so the analyzer gives
            // up before scanning.
            if (taxRates == null || taxRates.Length == 0) return false;

            if (Testmode)
            {
                RecognitionObjectProcessingDetail subDetail = null;
                var str = "";
                subDetail = AddDetail("Valid tax rates: " + str, null);

                foreach (var rate in taxRates)
                {
                   if (str != "") str += ";"; 
                   str += rate.ToString();
                   AddDetail(rate.ToString(), subDetail);
                }
            }

            RecognitionObjectProcessingDetail subDetail_ = null;
            var subSubDetail_ = subDetail_;
            if (Testmode) subDetail_ = AddDetail("Searching for possible combinations", null);
            decimal tempNet = 0;
            decimal somevalue = 0;
            bool hastCheck = false;

            // When this keyword analyzer is configured, amounts below 10 are not tried as the base
            // of a combination. They can still be matched as the partner value.
            if (this.KeywordAnalyzer != null && this.KeywordAnalyzer.ContainsKey("Hesteller"))
            {
                hastCheck = true;
            }
            foreach (var value in convertedAmounts)
            {
                if (hastCheck && value < 10)
                    continue;

                if (Testmode)
                {
                    subSubDetail_ = AddDetail("Checking amount " + value, subDetail_);
                }
                foreach (var rate in taxRates)
                {
                    // A rate of 0 is skipped, because net, gross and VAT would collapse into the
                    // same value.
                    if (rate != 0)
                    {
                        // Berechnung des Nettobetrages
                        tempNet = value / ((rate / 100) + 1);

                        // nettobetrag gefunden
                        if (convertedAmounts.Contains(Math.Round(tempNet, 2)))
                        {
                            var _tempCombination = new AmountCombination();
                            _tempCombination.BrutAmount = value;
                            _tempCombination.NetAmount = Math.Round(tempNet, 2);
                            // VAT is the remainder, so gross = net + VAT holds before the cent
                            // correction below.
                            _tempCombination.VatAmount = value - _tempCombination.NetAmount;

                            // correct the VAT amount if a netamount value + vat amount value is the original value
                            // Example:
                            // NET | 16.99
                            // VAT |  3.39
                            // Gross | 20,36
                            // because 16.99 * 1.19 is 20.38
                            if (convertedAmounts.Contains(_tempCombination.VatAmount + 0.01M))
                            {
                                _tempCombination.VatAmount += 0.01M;
                            }

                            _tempCombination.TaxRate = rate;
                            calculatedVat.Add(_tempCombination);
                            if (Testmode) AddDetail("Found valid brut/net/vat combination brut amount=" +
                                _tempCombination.BrutAmount + " Net amount=" + _tempCombination.NetAmount + " Tax amount=" + _tempCombination.VatAmount + " Tax rate" + rate, subSubDetail_);
                        }
                        // middle range rounding - rounding up
                        else if (convertedAmounts.Contains(MathExtensions.Round(tempNet, 2, RoundingMode.Up)))
                        {
                            var _tempCombination = new AmountCombination();
                            _tempCombination.BrutAmount = value;
                            _tempCombination.NetAmount = MathExtensions.Round(tempNet, 2, RoundingMode.Up);
                            _tempCombination.VatAmount = value - _tempCombination.NetAmount;

                            // correct the VAT amount if a netamount value + vat amount value is the original value
                            // Example:
                            // NET | 16.99
                            // VAT |  3.39
                            // Gross | 20,36
                            // because 16.99 * 1.19 is 20.38
                            if (convertedAmounts.Contains(_tempCombination.VatAmount - 0.01M))
                            {
                                _tempCombination.VatAmount -= 0.01M;
                            }

                            _tempCombination.TaxRate = rate;
                            calculatedVat.Add(_tempCombination);
                            if (Testmode) AddDetail("Found valid brut/net/vat combination brut amount=" +
                                _tempCombination.BrutAmount + " Net amount=" + _tempCombination.NetAmount + " Tax amount="
                                + _tempCombination.VatAmount + " Tax rate" + rate, subSubDetail_);
                        }
                        // middle range rounding - rounding down
                        else if (convertedAmounts.Contains(MathExtensions.Round(tempNet, 2, RoundingMode.Down)))
                        {
                            var _tempCombination = new AmountCombination();
                            _tempCombination.BrutAmount = value;
                            _tempCombination.NetAmount = MathExtensions.Round(tempNet, 2, RoundingMode.Down);
                            _tempCombination.VatAmount = value - _tempCombination.NetAmount;

                            // correct the VAT amount if a netamount value + vat amount value is the original value
                            // Example:
                            // NET | 16.99
                            // VAT |  3.39
                            // Gross | 20,36
                            // because 16.99 * 1.19 is 20.38
                            if (convertedAmounts.Contains(_tempCombination.VatAmount + 0.01M))
                            {
                                _tempCombination.VatAmount += 0.01M;
                            }

                            _tempCombination.TaxRate = rate;
                            calculatedVat.Add(_tempCombination);
                            if (Testmode) AddDetail("Found valid brut/net/vat combination brut amount=" +
                                _tempCombination.BrutAmount + " Net amount=" + _tempCombination.NetAmount + " Tax amount="
                                + _tempCombination.VatAmount + " Tax rate" + rate, subSubDetail_);
                        }
                        // similar check for south africa and switzerland (bad ocr rate...)
                        else if (LCID == 7177 || LCID == 2055)
                        {
                            // FirstOrDefault returns 0 when nothing lies within 0.04 of the
                            // computed net, so 0 means "no match" here. A net amount of exactly 0
                            // could never be picked by this branch.
                            var innerVal = convertedAmounts.FirstOrDefault(c => c.IsSimilar(tempNet, 0.04M));
                            if (innerVal != 0)
                            {
                                var _tempCombination = new AmountCombination();
                                _tempCombination.BrutAmount = value;
                                _tempCombination.NetAmount = innerVal;

                                _tempCombination.VatAmount = _tempCombination.BrutAmount - _tempCombination.NetAmount;

                                // Either direction of a one-cent correction is accepted, because
                                // the net here was matched loosely rather than by a rounding rule.
                                if (convertedAmounts.Contains(_tempCombination.VatAmount + 0.01M))
                                {
                                    _tempCombination.VatAmount += 0.01M;
                                }
                                else if (convertedAmounts.Contains(_tempCombination.VatAmount - 0.01M))
                                {
                                    _tempCombination.VatAmount -= 0.01M;
                                }

                                _tempCombination.TaxRate = rate;
                                calculatedVat.Add(_tempCombination);
                                if (Testmode) AddDetail("Found valid brut/net/vat combination brut amount=" +
                                        _tempCombination.BrutAmount + " Net amount=" + _tempCombination.NetAmount + " Tax amount="
                                        + _tempCombination.VatAmount + " Tax rate" + rate, subSubDetail_);
                            }
                        }

                        // the calculated netamount + vat might fit a total amount...
                        // for italy
                        somevalue = (value - tempNet);
                        // the net amount value might not fit a net amount...
                        // rather than a vat amount...
                        if (convertedAmounts.Contains(Math.Round(somevalue, 2)))
                        {
                            var _tempCombination = new AmountCombination();
                            _tempCombination.BrutAmount = value;
                            _tempCombination.VatAmount = Math.Round(somevalue, 2);
                            _tempCombination.NetAmount = value - _tempCombination.VatAmount;
                            // The net must have no word below it and the first VAT item no word
                            // above it. This fits a column where net and VAT sit at the outer
                            // ends.
                            _tempCombination.TaxRate = rate;
                            calculatedVat.Add(_tempCombination);
                            if (Testmode) AddDetail("Found valid brut/net/vat combination brut amount=" + _tempCombination.BrutAmount + " Net amount=" + _tempCombination.NetAmount + " Tax amount=" + _tempCombination.VatAmount + " Tax rate" + rate, subSubDetail_);
                        }
                        // rounding errors
                        else if (convertedAmounts.Contains(MathExtensions.Round(somevalue, 2, RoundingMode.Up)))
                        {
                            var _tempCombination = new AmountCombination();
                            _tempCombination.BrutAmount = value;
                            _tempCombination.VatAmount = MathExtensions.Round(somevalue, 2, RoundingMode.Up);
                            _tempCombination.NetAmount = value - _tempCombination.VatAmount;
                            _tempCombination.TaxRate = rate;
                            calculatedVat.Add(_tempCombination);
                            if (Testmode) AddDetail("Found valid brut/net/vat combination brut amount=" + _tempCombination.BrutAmount + " Net amount=" + _tempCombination.NetAmount + " Tax amount=" + _tempCombination.VatAmount + " Tax rate" + rate, subSubDetail_);
                        }
                        // rounding errors
                        else if (convertedAmounts.Contains(MathExtensions.Round(somevalue, 2, RoundingMode.Down)))
                        {
                            var _tempCombination = new AmountCombination();
                            _tempCombination.BrutAmount = value;
                            _tempCombination.VatAmount = MathExtensions.Round(somevalue, 2, RoundingMode.Down);
                            _tempCombination.NetAmount = value - _tempCombination.VatAmount;
                            _tempCombination.TaxRate = rate;
                            calculatedVat.Add(_tempCombination);
                            if (Testmode) AddDetail("Found valid brut/net/vat combination brut amount=" + _tempCombination.BrutAmount + " Net amount=" + _tempCombination.NetAmount + " Tax amount=" + _tempCombination.VatAmount + " Tax rate" + rate, subSubDetail_);
                        }

                        // Treat the amount as net and derive its gross. Example: 100.00 at 19
                        // gives 119.00. The combination is kept only if that gross was also read
                        // from the page.
                        var val2 = value + (value * (rate / 100));
                        if (convertedAmounts.Contains(Math.Round(val2, 2)))
                        {
                            var _tempCombination = new AmountCombination();
                            _tempCombination.BrutAmount = Math.Round(val2, 2);
                            _tempCombination.NetAmount = value;
                            _tempCombination.VatAmount = _tempCombination.BrutAmount - value;
                            _tempCombination.TaxRate = rate;
                            calculatedVat.Add(_tempCombination);
                            if (Testmode) AddDetail("Found valid brut/net/vat combination brut amount=" + _tempCombination.BrutAmount + " Net amount=" + _tempCombination.NetAmount + " Tax amount=" + _tempCombination.VatAmount + " Tax rate" + rate, subSubDetail_);
                        }
                        else if (convertedAmounts.Contains(MathExtensions.Round(val2, 2, RoundingMode.Up)))
                        {
                            var _tempCombination = new AmountCombination();
                            _tempCombination.BrutAmount = MathExtensions.Round(val2, 2, RoundingMode.Up);
                            _tempCombination.NetAmount = value;
                            _tempCombination.VatAmount = _tempCombination.BrutAmount - value;
                            _tempCombination.TaxRate = rate;
                            calculatedVat.Add(_tempCombination);
                            if (Testmode) AddDetail("Found valid brut/net/vat combination brut amount=" + _tempCombination.BrutAmount + " Net amount=" + _tempCombination.NetAmount + " Tax amount=" + _tempCombination.VatAmount + " Tax rate" + rate, subSubDetail_);
                        }
                        else if (convertedAmounts.Contains(MathExtensions.Round(val2, 2, RoundingMode.Down)))
                        {
                            var _tempCombination = new AmountCombination();
                            _tempCombination.BrutAmount = MathExtensions.Round(val2, 2, RoundingMode.Down);
                            _tempCombination.NetAmount = value;
                            _tempCombination.VatAmount = _tempCombination.BrutAmount - value;
                            _tempCombination.TaxRate = rate;
                            calculatedVat.Add(_tempCombination);
                            if (Testmode) AddDetail("Found valid brut/net/vat combination brut amount=" + _tempCombination.BrutAmount + " Net amount=" + _tempCombination.NetAmount + " Tax amount=" + _tempCombination.VatAmount + " Tax rate" + rate, subSubDetail_);
                        }
                    }
                }
            }



            // Larger gross values are tried first, and the first combination that
            // CreateAmountResults accepts ends the search. Reordering changes which candidate wins
            // when several fit.
            var orderedCombination = calculatedVat.Distinct().OrderByDescending(v => Math.Abs(v.BrutAmount));
            if (Testmode) subSubDetail_ = AddDetail("Checking all possible combinations", null);
            // iterate over all possible combinations
            foreach (var combination in orderedCombination)
            {
                RecognitionObjectProcessingDetail subDetail__ = null;
                if (Testmode) subDetail__ = AddDetail("Checking combination brut amount=" + combination.BrutAmount
                       + " Net amount=" + combination.NetAmount + " Tax amount=" + combination.VatAmount
                       + " Tax rate" + combination.TaxRate, subSubDetail_);

                // examine for existing labels and see how we like the combination
                // create fields with values found
                if (CreateAmountResults(combination, subDetail__))
                {
                    if (Testmode) AddDetail("Found valid combination brut amount=" + combination.BrutAmount
                        + " Net amount=" + combination.NetAmount + " Tax amount=" + combination.VatAmount
                        + " Tax rate" + combination.TaxRate, subSubDetail_);
                    return true;
                }
                // Label fields created while testing a rejected combination are removed again, so
                // that only labels of the accepted combination remain in the results.
                RemoveKeywords();
            }
            return false;
        }

    }
}
