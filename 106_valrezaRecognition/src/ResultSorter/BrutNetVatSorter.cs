/*
 * Reduces a set of candidate recognition results to one best row of gross, net and VAT labels.
 * SortResults first drops each candidate array for which CheckOnLineLeft holds and whose net label
 * lies below its gross label. It then pools every remaining GrossLabel, NetLabel and VATLabel item
 * into three lists. Each list is ordered by region width, widest first, and a label whose text
 * matches a keyword pattern wins. Otherwise a fallback picks a wide label, and the net and VAT
 * fallbacks avoid labels that share an OCR region with labels already chosen. Gross is chosen
 * before net, and net before VAT, because the later fallbacks depend on the earlier picks.
 */
namespace valreza.Recognition.ResultSorter
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using valreza.CaptureThis.Common.Recognition;
    using System.Text.RegularExpressions;

    /// <summary>
    /// The Brut Net Vat sorter
    /// </summary>
    [Serializable]
    public class BrutNetVatSorter : SorterBase
    {
        /// <returns>
        /// Returns a string that represents the current object
        /// </returns>
        public override string ToString()
        {
            return "Sort Brutto / Net / VAT";
        }
        
        /// <summary>
        /// Gets the most rough one for brut, vat and net
        /// </summary>
        /// <param name="resultsArray">Array of RecognitionResult arrays</param>
        /// <returns>An RecognitionResult array</returns>
        public override valreza.CaptureThis.Common.Recognition.RecognitionResult[][] SortResults(valreza.CaptureThis.Common.Recognition.RecognitionResult[][] resultsArray)
        {
            // A null or empty input yields null rather than an empty array, after the no-results
            // detail is recorded.
            if (resultsArray == null || resultsArray.Length == 0)
            {
                AddDetail(StaticVariables.NoResultsToSort);
                return null; // No results to sort!
            }

            if (Testmode)
            {
                AddDetail("Start sorting with results", resultsArray);
            }

            // Empty lists for optimum search
            var VatLabels = new List<RecognitionResult>();
            var BrutoLabels = new List<RecognitionResult>();
            var NettoLabels = new List<RecognitionResult>();

            RecognitionResult brutResult = null;
            RecognitionResult netResult = null;
            RecognitionResult vatResult = null;

            // Add all labels to specific label lists
            for (int i = 0; i < resultsArray.Length; i++)
            {
                RecognitionResult[] recRes = resultsArray[i];
                if (recRes != null)
                {
                    var addRes = true;
                    // Only for candidates passing CheckOnLineLeft: when the net label sits lower
                    // on the page than the gross label (larger Top), the whole candidate is
                    // skipped. Its slot in the caller's array is also set to null, which shows in
                    // the array returned at the end if no label gets chosen.
                    if (recRes.CheckOnLineLeft())
                    {
                        brutResult = recRes.Where(c => c.ItemName == "GrossLabel").FirstOrDefault();
                        if (brutResult != null)
                        {
                            netResult = recRes.Where(c => c.ItemName == "NetLabel").FirstOrDefault();
                            if (netResult != null)
                            {
                                if (netResult.Region.Top > brutResult.Region.Top)
                                {
                                    addRes = false;
                                    resultsArray[i] = null;
                                }
                            }
                        }
                    }
                    if (addRes)
                    {
                        // Labels from all surviving candidates are pooled, so the final picks may
                        // come from different candidate arrays; items with other names are
                        // ignored.
                        foreach (RecognitionResult recResult in recRes)
                        {
                            if (recResult != null && recResult.ItemName == "VATLabel")
                            {
                                VatLabels.Add(recResult);
                            }
                            if (recResult != null && recResult.ItemName == "GrossLabel")
                            {
                                BrutoLabels.Add(recResult);
                            }
                            if (recResult != null && recResult.ItemName == "NetLabel")
                            {
                                NettoLabels.Add(recResult);
                            }
                        }
                    }
                }
            }

            // Clear the scratch values left by the loop so the selection below starts from
            // nothing; otherwise a label from the last inspected candidate could remain as a pick.
            vatResult = null;
            brutResult = null;
            netResult = null;

            if ((BrutoLabels != null) && (BrutoLabels.Count > 0))
            {
                // At first we sort by length, brutto (in different languages), domestic. 
                var sortedByBruttoWidth = from v in BrutoLabels
                                          orderby v.Region.Width descending
                                          select v;

                foreach (var recRes in sortedByBruttoWidth)
                {
                    // The pattern is unanchored and case-insensitive, so text such as 'Brutto',
                    // 'TTC' or 'T.T.C.' anywhere in the label matches, and the widest matching
                    // label wins.
                    if (Regex.IsMatch(recRes.Text, @"T( )?(\.)?T(\.)?( )?C(\.)?|BRUTTO", RegexOptions.IgnoreCase))
                    {
                        brutResult = recRes;

                        // Break, because brutto (height) is the last priority in the brutto sorting
                        break;
                    }
                }

                // No keyword match, so fall back to the widest gross label.
                if (brutResult == null)
                    brutResult = sortedByBruttoWidth.ElementAt(0);
            }

            if (NettoLabels != null && NettoLabels.Count > 0)
            {
                // At first we sort by length, brutto (in different languages), domestic.
                var sortedByNettoWidth = from v in NettoLabels
                                         orderby v.Region.Width descending
                                         select v;

                foreach (var recRes in sortedByNettoWidth)
                {
                    // A keyword match ends the search at once. The first alternative needs a space
                    // before the H, so ' HT' matches but a text starting with 'HT' does not.
                    if (Regex.IsMatch(recRes.Text, @"( )H( )?(\.)?T(\.)?|NETTO", RegexOptions.IgnoreCase))
                    {
                        netResult = recRes;
                        // Break, because brutto (height) is the last priority in the brutto sorting
                        break;
                    }

                    // Provisional pick: the widest non-matching label whose OCR item shares no
                    // region with the gross label's. It is kept only until a later, narrower label
                    // matches the pattern. If every label shares a region with gross, no net is
                    // chosen.
                    if (netResult == null && (brutResult == null || !recRes.LinkedOcrItem.AnyRegionEqual(brutResult.LinkedOcrItem)))
                    {
                        netResult = recRes;
                    }
                }
            }

            if (VatLabels != null && VatLabels.Count > 0)
            {
                // At first we sort by length, brutto (in different languages), domestic.
                var sortedByVATWidth = from v in VatLabels
                                       orderby v.Region.Width descending
                                       select v;

                foreach (var recRes in sortedByVATWidth)
                {
                    // Matches 'TVA' with optional spaces or dots anywhere, or 'MwSt' or 'USt.' at
                    // the end of the text, ignoring case.
                    if (Regex.IsMatch(recRes.Text, @"T( )?(\.)?V(\.)?A( )?(\.)?|MWST$|UST(\.)?$", RegexOptions.IgnoreCase))
                    {
                        vatResult = recRes;
                        break;
                    }

                    // The fallback mirrors the net case but excludes labels sharing an OCR region
                    // with whichever of gross and net were chosen; with neither chosen, the widest
                    // VAT label is taken.
                    if (vatResult == null)
                    {
                        if (brutResult == null && netResult == null)
                        {
                            vatResult = recRes;
                        }
                         else if (netResult != null && brutResult != null)
                        {
                            if (!recRes.LinkedOcrItem.AnyRegionEqual(netResult.LinkedOcrItem) && !recRes.LinkedOcrItem.AnyRegionEqual(brutResult.LinkedOcrItem))
                            {
                                vatResult = recRes;
                            }
                        }
                        else if (netResult != null)
                        {
                            if (!recRes.LinkedOcrItem.AnyRegionEqual(netResult.LinkedOcrItem))
                            {
                                vatResult = recRes;
                            }
                        }
                        else if (brutResult != null)
                        {
                            if (!recRes.LinkedOcrItem.AnyRegionEqual(brutResult.LinkedOcrItem))
                            {
                                vatResult = recRes;
                            }
                        }
                    }
                }
            }

            // Result shapes are tried in this order: a single row [gross, net, vat];
            // [gross-or-net, vat]; [gross, net]; [gross-or-net]; [vat]. Example: gross and VAT
            // found but no net gives [[gross, vat]].
            if ((brutResult != null) && (netResult != null) && (vatResult != null))
            {
                return new[] { new[] { brutResult, netResult, vatResult } };
            }

             // Reached only when at most one of gross and net exists, so position 0 holds
             // whichever was found.
             if ((vatResult != null) && ((brutResult != null) || (netResult != null)))
            {
                var bruttoNettoVatResult = new List<RecognitionResult>
                                               {
                                                       // Could be, but not nessesarry bruttoResult == null
                                                       brutResult ?? netResult, vatResult
                                               };
                return new[] { bruttoNettoVatResult.ToArray() };
            }

            if ((brutResult != null) && (netResult != null))
            {
                return new[] { new[] { brutResult, netResult } };
            }

            if (((brutResult != null) || (netResult != null)) && (vatResult == null))
            {
                // Could be, but not nessesarry bruttoResult == null
                return new[] { new[] { brutResult ?? netResult } };
            }

            if (vatResult != null)
            {
                return new[] { new[] { vatResult } };
            }

            // Nothing was chosen, which happens only when no surviving candidate held any of the
            // three labels; the input comes back, possibly with slots nulled above.
            return resultsArray;
        }
    }
}
