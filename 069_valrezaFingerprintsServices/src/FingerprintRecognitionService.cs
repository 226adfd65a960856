/*
 * Decides whether the OCR output of a document fits a fingerprint, which is a set of keyword and
 * region pairs, and reports the share of pairs that were found. The multi-page Check scans every
 * page that has text and records hits in the fingerprint's own lists. The single-page Check also
 * builds a SupplierFingerprintResult that holds one combination for each OCR item found. Both
 * overloads divide the number of matched pairs by the total number of pairs and compare the result
 * with the fingerprint's thresholds, then may run a second, Levenshtein-based pass. Each call
 * resets some of the fingerprint's result lists, so the fingerprint mutates with every check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Levensthein;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.Normalization.Steps;
using Ninject;

namespace valreza.Fingerprints.Services
{
    public class FingerprintRecognitionService : ServiceBase, IFingerprintRecognitionService
    {
        #region IFingerprintRecognitionService Members

        /// <summary>
        /// The result is a fraction, not a percentage. For example, 3 of 4 pairs found gives 0.75,
        /// which is compared directly with PercentMatching. A pair counts at most once across all
        /// pages, and the page of each hit goes into MatchedPages.
        /// </summary>
        public bool Check(MultiPageResultReader reader, out decimal percentMatching, Fingerprint fingerprint)
        {
            if (fingerprint.IsDummy)
            {
                //wenn dummy = true, muss immer erfolgreich gematcht werden
                percentMatching = 100;
                return true;
            }


            // Fresh lists keep the results of an earlier call on the same fingerprint out of this
            // one; the dummy exit above leaves them untouched.
            fingerprint.IntersectionRegions = new List<RegionKeywordCombination>();
            fingerprint.NotmatchedCombinations = new List<RegionKeywordCombination>();
            fingerprint.MatchedCombinations = new List<RegionKeywordCombination>();
            fingerprint.MatchedPages = new List<int>();
            percentMatching = 0;

            // With no pairs the ratio below would divide by zero, so the check fails here with 0.
            if (fingerprint.Combinations.Count == 0)
            {
                return false;
            }
            var foundNumberOfMatches = 0;
            foreach (SinglePageResultReader sReader in reader.OcrPages)
            {
                // Pages without OCR words are skipped entirely, so their groups are never
                // searched.
                if (sReader.Words == null || sReader.Words.Length == 0)
                {
                    continue;
                }
                foreach (var regionKeywordCombination in fingerprint.Combinations)
                {
                    // A pair already found on an earlier page is skipped, so it is counted only
                    // once.
                    if (fingerprint.MatchedCombinations.Contains(regionKeywordCombination))
                    {
                        continue;
                    }
                    // A hit needs the whole group text to equal the keyword, compared upper-cased
                    // on both sides when IgnoreCase is set, and the group's region must overlap
                    // ComputedRegion. The first such group wins.
                    OcrItem isCont = regionKeywordCombination.IgnoreCase
                                         ? sReader.ShortGroups.FirstOrDefault(
                                             c =>
                                             c.Text.ToUpper() == regionKeywordCombination.Keyword.ToUpper() &&
                                             regionKeywordCombination.ComputedRegion.IntersectsWith(c.Region))
                                         : sReader.ShortGroups.FirstOrDefault(
                                             c =>
                                             c.Text == regionKeywordCombination.Keyword &&
                                             regionKeywordCombination.ComputedRegion.IntersectsWith(c.Region));

                    if (isCont != null)
                    {
                        if (!fingerprint.MatchedPages.Contains(sReader.Page))
                            fingerprint.MatchedPages.Add(sReader.Page);
                        fingerprint.MatchedCombinations.Add(regionKeywordCombination);

                        foundNumberOfMatches++;
                    }
                    else if (regionKeywordCombination.RelatedItem != null)
                    {
                        // When the keyword is not found, the text of RelatedItem is tried under
                        // the same equality and region rules.
                        isCont = regionKeywordCombination.IgnoreCase
                                     ? sReader.ShortGroups.FirstOrDefault(
                                         c =>
                                         c.Text.ToUpper() ==
                                         regionKeywordCombination.RelatedItem.Text.ToUpper() &&
                                         regionKeywordCombination.ComputedRegion.IntersectsWith(c.Region))
                                     : sReader.ShortGroups.FirstOrDefault(
                                         c =>
                                         c.Text == regionKeywordCombination.RelatedItem.Text &&
                                         regionKeywordCombination.ComputedRegion.IntersectsWith(c.Region));
                        if (isCont != null)
                        {
                            if (!fingerprint.MatchedPages.Contains(sReader.Page))
                                fingerprint.MatchedPages.Add(sReader.Page);
                            fingerprint.MatchedCombinations.Add(regionKeywordCombination);

                            foundNumberOfMatches++;
                        }
                    }
                }
            }           
            // For example, 2 hits out of 5 pairs gives 0.4.
            percentMatching = (decimal)foundNumberOfMatches / fingerprint.Combinations.Count;
            if (percentMatching >= fingerprint.PercentMatching)
            {
                return true;
            }

            // This list is filled only when the exact pass falls short, so NotmatchedCombinations
            // stays empty after a successful match.
            fingerprint.NotmatchedCombinations =
                fingerprint.Combinations.Where(c => (fingerprint.MatchedCombinations.Contains(c) == false)).ToList();

            if (fingerprint.FuzzyMatching)
            {
                // The fuzzy pass runs only when the exact ratio already reaches
                // MatchingFuzzyPercent. Otherwise the unchanged ratio is recomputed and compared
                // again below.
                if (((decimal) foundNumberOfMatches/fingerprint.Combinations.Count) >= fingerprint.MatchingFuzzyPercent)
                {
                    // Only pages that already had an exact hit are searched.
                    // NotmatchedCombinations is not updated here, so the Contains check stops a
                    // pair found on one page from being counted again on a later page.
                    foreach (var pageNr in fingerprint.MatchedPages)
                    {
                        SinglePageResultReader page = reader.GetPage(pageNr);
                        foreach (
                            RegionKeywordCombination keywordCombination in fingerprint.NotmatchedCombinations)
                        {
                            if (fingerprint.MatchedCombinations.Contains(keywordCombination))
                            {
                                continue;
                            }
                            OcrItem[] items = page.GetItemsAtRectangle(keywordCombination.ComputedRegion, WordType.ShortGroup);
                            if (items != null)
                            {
                                // Any short group in the region that passes
                                // AreWordsEqualByLevenshtein with the argument 80 counts as a hit.
                                if (items.Any(c => c.Text.AreWordsEqualByLevenshtein(keywordCombination.Keyword, 80)))
                                {
                                    fingerprint.MatchedCombinations.Add(keywordCombination);
                                    foundNumberOfMatches++;
                                }
                            }
                        }
                    }                    
                }
                percentMatching = (decimal) foundNumberOfMatches/fingerprint.Combinations.Count;
                return percentMatching >= fingerprint.PercentMatching;
            }
            return false;
        }

        /// <summary>
        /// Delegates to the four-argument overload and discards its SupplierFingerprintResult.
        /// </summary>
        public bool Check(SinglePageResultReader reader, out decimal percentMatching, Fingerprint fingerprint)
        {
            SupplierFingerprintResult f = null;
            return Check(reader, out percentMatching, fingerprint, out f);
        }

        /// <summary>
        /// Returns empty for null text or when RemoveSpecialChars leaves nothing. Otherwise it
        /// applies each pair of OnlyDigitsStandardCharReplacements in order, so a later pair sees
        /// the output of earlier ones. Both keywords and OCR text pass through here before the
        /// substring comparison.
        /// </summary>
        private string NormalizeForTextCompareReplaceChars(string text)
        {
            if (text != null)
            {
                string normalizedStr = text.RemoveSpecialChars();
                if (!string.IsNullOrEmpty(normalizedStr))
                {
                    foreach (var repPair in NormalizationStepKeys.OnlyDigitsStandardCharReplacements)
                    {
                        normalizedStr = normalizedStr.Replace(repPair.Item1, repPair.Item2);
                    }
                    return normalizedStr;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// For example, "Nr.: 12,3" loses its space, period, comma and colon to become "Nr123"
        /// before RemoveSpecialCharsAndWhitespaces runs.
        /// </summary>
        public string NormalizeForTextCompare(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return string.Empty;
            var txt = text.Replace("\r"," ").Replace("\n", " ").Replace("\t", " ").Replace(" ", "").Replace(".", "")
                          .Replace(",", "")
                          .Replace(";", "")
                          .Replace(":", "")
                          .RemoveSpecialCharsAndWhitespaces();
            return txt;
        }

        /// <summary>
        /// Tries each pair through ordered stages and stops at the first hit: the keyword in short
        /// groups, then in long groups, then the related item's text in short and long groups, then
        /// whole OCR lines, then an optional distance-based search. Unlike the multi-page overload
        /// it does not touch MatchedCombinations or MatchedPages; hits are recorded in fpResult
        /// instead.
        /// </summary>
        public bool Check(SinglePageResultReader reader, out decimal percentMatching, Fingerprint fingerprint, out SupplierFingerprintResult  fpResult)
        {
            // fpResult stays null on the early exits below: dummy, no pairs, or missing groups.
            fpResult = null;
            if (fingerprint.IsDummy)
            {
                //wenn dummy = true, muss immer erfolgreich gematcht werden
                percentMatching = 1;
                return true;
            }
            fingerprint.IntersectionRegions = new List<RegionKeywordCombination>();
            fingerprint.NotmatchedCombinations = new List<RegionKeywordCombination>();
            percentMatching = 0;
            var foundNumberOfMatches = 0;
            if (fingerprint.Combinations.Count == 0)
            {
                return false;
            }
            var shortGroups = reader.ShortGroups;
            var longGroups = reader.LongGroups;
            if (shortGroups == null || longGroups == null)
            {
                return false;
            }
            // Sorting by text length, here and again after filtering, makes the shortest
            // overlapping group that contains the keyword the one chosen.
            shortGroups = shortGroups.OrderBy(x => x.Text.Length).ToArray();
            longGroups = longGroups.OrderBy(x => x.Text.Length).ToArray();
            fpResult = new SupplierFingerprintResult {FingerprintFingerprintId = fingerprint.Id};
            foreach (var regionKeywordCombination in fingerprint.Combinations)
            {
                OcrItem isCont = null;

                var keyword = NormalizeForTextCompareReplaceChars(regionKeywordCombination.Keyword);

                // A keyword that normalizes to nothing is skipped. It is neither counted nor
                // listed as unmatched, yet it still counts in the denominator.
                if (string.IsNullOrWhiteSpace(keyword))
                    continue;

                var keyWordRegion = regionKeywordCombination.ComputedRegion;


                // Matching is by substring after normalization, so a longer group with extra text
                // around the keyword still counts.
                isCont = shortGroups.Where(c => NormalizeForTextCompareReplaceChars(c.Text).Contains(keyword) && keyWordRegion.IntersectsWith(c.Region))
                    .OrderBy(x => x.Text.Length).FirstOrDefault();
                if (isCont != null)
                {
                    foundNumberOfMatches++;
                    fpResult.Combination.Add(CreateCombination(isCont));
                    continue;
                }
                isCont = longGroups.Where(c => NormalizeForTextCompareReplaceChars(c.Text).Contains(keyword) && keyWordRegion.IntersectsWith(c.Region))
                       .OrderBy(x => x.Text.Length).FirstOrDefault();
                if (isCont != null)
                {
                    foundNumberOfMatches++;
                    fpResult.Combination.Add(CreateCombination(isCont));
                    continue;
                }

                var relatedKeyword =
                    NormalizeForTextCompareReplaceChars(regionKeywordCombination.RelatedItem?.Text ?? string.Empty);
                // The related text is tried only when it differs from the keyword after
                // normalization, since equal text would only repeat the searches above.
                if (!string.IsNullOrWhiteSpace(relatedKeyword) && relatedKeyword != keyword)
                {

                    isCont = shortGroups.Where(c => NormalizeForTextCompareReplaceChars(c.Text).Contains(relatedKeyword) && keyWordRegion.IntersectsWith(c.Region))
                        .OrderBy(x => x.Text.Length).FirstOrDefault();
                    if (isCont != null)
                    {
                        foundNumberOfMatches++;
                        fpResult.Combination.Add(CreateCombination(isCont));
                        continue;
                    }


                    isCont = longGroups.Where(c => NormalizeForTextCompareReplaceChars(c.Text).Contains(relatedKeyword) && keyWordRegion.IntersectsWith(c.Region))
                        .OrderBy(x => x.Text.Length).FirstOrDefault();
                    if (isCont != null)
                    {
                        foundNumberOfMatches++;
                        fpResult.Combination.Add(CreateCombination(isCont));
                        continue;
                    }
                }

                if (isCont == null && reader.OcrLines.Count > 0)
                {
                    bool added = false;
                    // Lines are filtered by Region, not by ComputedRegion as in the stages above.
                    var keywordLines = reader.OcrLines.Where(l => regionKeywordCombination.Region.IntersectsWith(l.Region));

                    foreach (var line in keywordLines)
                    {
                        var lineText = NormalizeForTextCompareReplaceChars(line.Text);
                        if (lineText.Contains(keyword))
                        {
                            // A matching line becomes one OcrItem joined from its inner items. A
                            // line with no inner items is not counted, and the next line is tried.
                            OcrItem item = new OcrItem();
                            foreach (var i in line.InnerItems)
                            {
                                item.Join(i);
                            }
                            isCont = item;
                            if (isCont.InnerItems.Count > 0)
                            {
                                added = true;
                                foundNumberOfMatches++;
                                fpResult.Combination.Add(CreateCombination(isCont));
                                break;
                            }
                        }
                    }
                    if (added)
                    {
                        continue;
                    }
                }

                if (fingerprint.FuzzyKeywordMatchingEnabled && isCont == null && reader.OcrLines.Count > 0)
                {
                    if (string.IsNullOrWhiteSpace(regionKeywordCombination.Keyword))
                    {
                        continue;
                    }
                    // Fuzzy matching applies only to keywords that are long enough for the allowed
                    // edit count. For example, with a count of 2 and an 8-character keyword the
                    // value is 25.00, so FuzzyKeywordMatchingThreshold must be at least 25.
                    var actualThresholdPercent =
                        Math.Round(((decimal)fingerprint.FuzzyKeywordMatchingCount / (decimal)regionKeywordCombination.Keyword.Length) * 100, 2);
                    var applyFuzzyForKeyword = fingerprint.FuzzyKeywordMatchingThreshold >= actualThresholdPercent;
                    if (!applyFuzzyForKeyword)
                    {
                        continue;
                    }
                    bool added = false;
                    // Candidates must have a raw text length within the count of the keyword
                    // length, for example 6 to 10 for a length of 8 and a count of 2. Short groups
                    // are listed before long groups.
                    var lowerBound = regionKeywordCombination.Keyword.Length - fingerprint.FuzzyKeywordMatchingCount;
                    var upperBound = regionKeywordCombination.Keyword.Length + fingerprint.FuzzyKeywordMatchingCount;
                    IEnumerable<OcrItem> shortInterval = reader.ShortGroups.Where(l => regionKeywordCombination.ComputedRegion.IntersectsWith(l.Region) && (l.Text.Length >= lowerBound && l.Text.Length <= upperBound));
                    IEnumerable<OcrItem> longInterval = reader.LongGroups.Where(l => regionKeywordCombination.ComputedRegion.IntersectsWith(l.Region) && (l.Text.Length >= lowerBound && l.Text.Length <= upperBound));
                    var allItem = new List<OcrItem>();
                    allItem.AddRange(shortInterval);
                    allItem.AddRange(longInterval);

                    foreach (var item in allItem)
                    {
                        if (string.IsNullOrWhiteSpace(item.Text))
                        {
                            continue;
                        }
                        var normItem = NormalizeForTextCompare(item.Text);
                        // The distance is taken between the raw keyword and the candidate after
                        // NormalizeForTextCompare. The first candidate within the allowed count is
                        // taken.
                        var levDist = new VectorLevenshtein().GetDistance(regionKeywordCombination.Keyword, normItem);
                        if (levDist <= fingerprint.FuzzyKeywordMatchingCount)
                        {
                            isCont = item;
                            added = true;
                            foundNumberOfMatches++;
                            fpResult.Combination.Add(CreateCombination(isCont));
                            break;
                        }
                    }

                    if (added)
                    {
                        continue;
                    }
                }


                // Reached only when no stage matched. Pairs skipped by the length checks of the
                // fuzzy stage leave earlier and are not listed here.
                fingerprint.NotmatchedCombinations.Add(regionKeywordCombination);
            }

            percentMatching = (decimal)foundNumberOfMatches / fingerprint.Combinations.Count;
            // A positive MustMatchCount gives success by absolute count, whatever the ratio. For
            // example, with MustMatchCount 2, two hits out of ten suffice. Zero disables this
            // rule.
            if (foundNumberOfMatches >= fingerprint.MustMatchCount && fingerprint.MustMatchCount > 0)
            {
                return true;
            }

            if (percentMatching >= fingerprint.PercentMatching)
            {
                return true;
            }

            if (fingerprint.FuzzyMatching)
            {
                if (((decimal)foundNumberOfMatches / fingerprint.Combinations.Count) >= fingerprint.MatchingFuzzyPercent)
                {

                    // This pass only raises the count. It neither adds to fpResult nor removes
                    // pairs from NotmatchedCombinations.
                    foreach (RegionKeywordCombination item in fingerprint.NotmatchedCombinations)
                    {
                        OcrItem[] items = reader.GetItemsAtRectangle(item.ComputedRegion, WordType.ShortGroup);
                        if (items != null)
                        {
                            if (items.Any(c => c.Text.AreWordsEqualByLevenshtein(item.Keyword, 80)))
                            {
                                foundNumberOfMatches++;
                            }
                        }
                    }

                }
                percentMatching = (decimal)foundNumberOfMatches / fingerprint.Combinations.Count;
                if (foundNumberOfMatches >= fingerprint.MustMatchCount && fingerprint.MustMatchCount > 0)
                {
                    return true;
                }

                return percentMatching >= fingerprint.PercentMatching;
            }
            return false;
        }

        /// <summary>
        /// Describes a found OCR item as a combination: its text becomes Keyword, alongside its
        /// region and page, and the item itself becomes RelatedItem. ComputedRegion is not set
        /// here.
        /// </summary>
        private RegionKeywordCombination CreateCombination(OcrItem foundItem)
        {
            RegionKeywordCombination regionKeywordCombination = new RegionKeywordCombination();
            regionKeywordCombination.RelatedItem = foundItem;
            regionKeywordCombination.Region = foundItem.Region;
            regionKeywordCombination.Page = foundItem.Page;
            regionKeywordCombination.Keyword = foundItem.Text;
            return regionKeywordCombination;
        }

        #endregion
    }
}
