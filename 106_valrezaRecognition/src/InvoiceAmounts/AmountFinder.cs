/*
 * Reads number words inside a page region and parses them with the culture chosen by the LCID
 * given to the constructor. It then pairs each parsed amount with another parsed amount that
 * equals it times a tax rate over 100. FindAllNetAmounts first fills two parallel lists, the OCR
 * items and their parsed decimals. It keeps each decimal once, and then runs the tax-rate search
 * over those lists. GetItem and GetItems map a decimal back to its OCR item through the shared
 * index, so they rely on FindAllNetAmounts having filled both lists. Each call to
 * FindAllNetAmounts replaces both lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.Recognition.FieldValidator;
using valreza.Recognition.PostScriptActions.AOTemp;
using valreza.Recognition.InvoiceAmounts;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;

namespace valreza.Recognition.InvoiceAmounts
{
    [Serializable] // we want to keep the instances internally
    public class AmountFinder
    {
        /// <summary>
        /// Culture LCID
        /// </summary>
        int lcid = 0;
        /// <summary>
        /// Set by Initialize so the culture lookup runs only once per instance, even if Initialize
        /// is called again.
        /// </summary>
        bool initialized = false;
        /// <summary>
        /// Culture used to parse OCR text and to supply the decimal mark inserted when repairing
        /// amounts; it stays null until Initialize has run.
        /// </summary>
        System.Globalization.CultureInfo ci=null;
        /// <summary>
        /// The list of amounts found in all available amount regions
        /// </summary>
        List<AF.Common.PageOcr.OcrItem> amounts = null;
        /// <summary>
        /// The list of converted culture dependent amounts to an invariant decimal
        /// </summary>
        List<decimal> convertedAmounts = null;
        /// <summary>
        /// helper
        /// </summary>
        internal ValidationAmount amountValidation = new ValidationAmount();
        /// <summary>
        /// CTor for the amount finder
        /// </summary>
        public AmountFinder(int lcid)
        {
            this.lcid = lcid;
            // The culture is loaded here because every parse in FindAllNetAmounts passes ci.
            this.Initialize();
        }

        /// <summary>
        /// Do necassary
        /// </summary>
        void Initialize()
        {
            if(!initialized)
            {
                ci = StaticFunctions.GetCulture(this.lcid);

                initialized = true;
            }
        }

        /// <summary>
        /// Try to find an Ocr Item based on the amount region
        /// This method will find all ocr items which matches a decimal
        /// based on the amounts convention of this instance
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        List<AF.Common.PageOcr.OcrItem> GetItems(decimal d)
        {
            List<AF.Common.PageOcr.OcrItem> items = new List<AF.Common.PageOcr.OcrItem>();
            // Index i in convertedAmounts pairs with index i in amounts, because FindAllNetAmounts
            // always adds to both lists together; as a value is added only when not yet present,
            // at most one item can match.
            for(int i = 0; i < this.convertedAmounts.Count; i++)
            {
                decimal dmsAmount = convertedAmounts[i];
                if(dmsAmount == d)
                {
                    items.Add(amounts[i]);
                }
            }
            return items;
        }

        /// <summary>
        /// TRy to find a single ONly :)
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        AF.Common.PageOcr.OcrItem GetItem(decimal d)
        {
            // Returns the item of the first equal value, or null if the decimal was not read in
            // the region.
            for(int i = 0; i < this.convertedAmounts.Count; i++)
            {
                decimal dmsAmount = convertedAmounts[i];
                if(dmsAmount == d)
                {
                    return amounts[i];
                }
            }
            return null;
        }

        public List<NetAmountCombination> FindAllNetAmounts(System.Drawing.Rectangle region, AF.Common.PageOcr.SinglePageResultReader singlePage, decimal[] taxRates)
        {
            // Parsed values at or above this bound are dropped; the test is strict, so exactly
            // 1000000 is rejected as well.
            int glb = 1000000; // an amount > glb is very unlikely

            // Only words that the OCR result classes as numbers inside the rectangle are
            // considered; a null result leaves both lists empty and the method returns an empty
            // list.
            AF.Common.PageOcr.OcrItem[] items = singlePage.GetItemsAtRectangle(region, AF.Common.PageOcr.WordType.Number);

            this.amounts = new List<AF.Common.PageOcr.OcrItem>();
            this.convertedAmounts = new List<decimal>();

            List<NetAmountCombination> foundCombinations = new List<NetAmountCombination>();
            if(items!=null)
            {
                foreach(var item in items)
                {
                    string s = item.Text;
                        
                    decimal? res = s.ConvertAmount(ci); // try to convert the text to a decimal
               
                    if(res != null && res < glb)
                    {
                        // A value read a second time is skipped, so only its first item is kept
                        // and the two lists stay aligned by index.
                        if(!this.convertedAmounts.Contains(res.Value))
                        {
                            this.amounts.Add(item);
                            this.convertedAmounts.Add((decimal)res);
                        }
    }
                    // Two separators in a row, like "12,.50", are merged into the culture's decimal
                    // mark before a second parse.
                    if(Regex.IsMatch(item.Text, @"[,\.]{2}"))
                    {
                        s = Regex.Replace(item.Text, @"[,\.]{2}", ci.NumberFormat.NumberDecimalSeparator);
                        res = s.ConvertAmount(ci); // try to convert the text to a decimal
                        if(res != null && res < glb)
                        {
                            if(!this.convertedAmounts.Contains(res.Value))
                            {
                                this.amounts.Add(item);
                                this.convertedAmounts.Add((decimal)res);
                            }
                        }
                    }
                    // A trailing space and two digits is read as a lost decimal mark: "93 03"
                    // becomes "93" and "03" joined by the culture's decimal mark.
                    if(Regex.IsMatch(item.Text, @"( )[0-9]{2}$"))//93 03
                    {
                        // With "93 03" (length 5) this keeps the first two characters, adds the
                        // decimal mark and appends the last two, giving "93.03" in a culture whose
                        // decimal mark is a point.
                        s = s.Substring(0, s.Length - 3) + ci.NumberFormat.NumberDecimalSeparator + s.Substring(s.Length - 2);
                        res = s.ConvertAmount(ci); // try to convert the text to a decimal
                        if(res != null && res < glb)
                        {
                            if(!this.convertedAmounts.Contains(res.Value))
                            {
                                this.amounts.Add(item);
                                this.convertedAmounts.Add((decimal)res);
                            }
                        }
                    }
                }
            }
            // Every parsed amount is tried as the base against every rate, so n values and k rates
            // give n times k lookups.
            foreach(decimal amount in convertedAmounts)
            {
                foreach(decimal taxRate in taxRates)
                {
                    // Example: amount 200.00 with rate 19 gives 38.00; if 38.00 was also parsed in
                    // the region, the pair is then checked for layout.
                    decimal netAmount = amount * (taxRate / 100);
                    // Math.Round without a mode rounds midpoints to even, so 0.125 becomes 0.12;
                    // the else branches retry with the Round extension and then with its Down
                    // mode, and only the first rounded form found in the list is used.
                    if(convertedAmounts.Contains(Math.Round(netAmount,2)))
                    {
                        AF.Common.PageOcr.OcrItem grossItem = this.GetItem(amount);
                        if(grossItem != null)
                        {
                            List<AF.Common.PageOcr.OcrItem> nets = this.GetItems(Math.Round(netAmount, 2));
                            foreach(AF.Common.PageOcr.OcrItem item in nets)
                            {
                                // A candidate is accepted only if its box does not overlap the
                                // base item's box and its bottom edge is similar to the base's
                                // bottom within the tolerance 50 given to IsSimilar; the first
                                // accepted candidate ends the search for this rate.
                                if(!item.Region.IntersectsWith(grossItem.Region) && item.Region.Bottom.IsSimilar(grossItem.Region.Bottom, 50))
                                {
                                    NetAmountCombination combi = new NetAmountCombination(amount, Math.Round(netAmount, 2), taxRate);
                                    // The base amount's item is stored as NetItem and the item of
                                    // the computed amount as VatItem.
                                    combi.NetItem = grossItem;
                                    combi.VatItem = item;
                                    foundCombinations.Add(combi);
                                    break;
                                }
                            }
                        }
                    }
                    else if(convertedAmounts.Contains(netAmount.Round(2)))
                    {
                        AF.Common.PageOcr.OcrItem grossItem = this.GetItem(amount);
                        if(grossItem != null)
                        {
                            List<AF.Common.PageOcr.OcrItem> nets = this.GetItems(netAmount.Round(2));
                            foreach(AF.Common.PageOcr.OcrItem item in nets)
                            {
                                if(!item.Region.IntersectsWith(grossItem.Region) && item.Region.Bottom.IsSimilar(grossItem.Region.Bottom, 50))
                                {
                                    NetAmountCombination combi = new NetAmountCombination(amount, netAmount.Round(2), taxRate);
                                    foundCombinations.Add(combi);
                                    combi.NetItem = grossItem;
                                    combi.VatItem = item;
                                    break;
                                }
                            }
                        }
                    }
                    else if(convertedAmounts.Contains(netAmount.Round(2, RoundingMode.Down)))
                    {
                        AF.Common.PageOcr.OcrItem grossItem = this.GetItem(amount);
                        if(grossItem != null)
                        {
                            List<AF.Common.PageOcr.OcrItem> nets = this.GetItems(netAmount.Round(2, RoundingMode.Down));
                            foreach(AF.Common.PageOcr.OcrItem item in nets)
                            {
                                if(!item.Region.IntersectsWith(grossItem.Region) && item.Region.Bottom.IsSimilar(grossItem.Region.Bottom, 50))
                                {
                                    NetAmountCombination combi = new NetAmountCombination(amount, netAmount.Round(2, RoundingMode.Down), taxRate);
                                    foundCombinations.Add(combi);
                                    combi.NetItem = grossItem;
                                    combi.VatItem = item;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // One base amount can yield several combinations, at most one per rate.
            return foundCombinations;
        }
    }
}
