/*
 * Assigns field-type categories to OCR items by running each field type's active regexes over
 * every region's normalized text and marking or creating the OCR items that the matches cover.
 * Categorize first loads each field type's regex list through the regex list service and stores it
 * back on the field type's first special format. The later matching steps read that same object,
 * so the loading must come first. Each region then goes through an exact pass for every field
 * type, plus a split pass for configured field types in which the parts of a regex may lie on
 * nearby lines. New items from both passes are deduplicated by their inner items, normalized and
 * appended to the region's inner items.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Tools;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.FormatProvider;
using valreza.CompletionV2.Common;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.ValueObjects.Recognition;
using FieldTypeEntity = valreza.Learning.Domain.Entities.CI.FieldType;
using RegexEntity = valreza.Learning.Domain.Entities.CI.RegexListElement;

namespace valreza.Learning.Core.Services.OrganizationLevel
{
    /// <summary>
    /// Kategorisiert OCR-Ergebnisblöcke nach Suchmuster-Formaten. Ergebnisblöcke,
    /// die in mehr als einem Format vorkommen, werden dupliziert (d.h. im Ergebnis
    /// kann ein OCR-Ergebnisblöck mehrfach vorkommen, wenn die Kategorien
    /// der einzelnen Vorkommen unterschiedlich sind!)
    /// </summary>
    public class OcrItemCategorizer : IOcrItemCategorizer
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(OcrItemCategorizer));

        /// <summary>
        /// Reloads a regex list by its Id while Categorize prepares its formats.
        /// </summary>
        private readonly IRegexListService _regexListService;
        /// <summary>
        /// Normalizes each newly created item once, in MergeAndNormalizeDoubleCreatedItems.
        /// </summary>
        private readonly IRecognitionNormalizationService _recognitionNormalizationService;

        /// <summary>
        /// Both services are required; a null argument throws ArgumentNullException at
        /// construction.
        /// </summary>
        public OcrItemCategorizer(IRegexListService regexListService, IRecognitionNormalizationService recognitionNormalizationService)
        {
            _regexListService = regexListService ?? throw new ArgumentNullException(nameof(regexListService));
            _recognitionNormalizationService = recognitionNormalizationService ?? throw new ArgumentNullException(nameof(recognitionNormalizationService));
        }

        /// <summary>
        /// Passes no measuring data, so the overload below records its counts and timings into a
        /// fresh object that is then discarded.
        /// </summary>
        public void Categorize(List<RecognitionNormalizationItem> regions, IFieldTypeRecognitionConfiguration fieldTypeRecognitionConfiguration)
        {
            Categorize(regions, fieldTypeRecognitionConfiguration, null);
        }

        /// <summary>
        /// Changes the regions in place: single items matched exactly get the category added, and
        /// newly built items go into each region's InnerItems. Nothing is returned.
        /// </summary>
        public void Categorize(List<RecognitionNormalizationItem> normalizedRegions, IFieldTypeRecognitionConfiguration fieldTypeRecognitionConfiguration, DebugMeasuringData debugMeasuringData)
        {
            try
            {
                if (debugMeasuringData == null)
                {
                    debugMeasuringData = new DebugMeasuringData();
                }

                // Keyed by field type InternalName. Add throws on a second field type with the
                // same InternalName and a usable regex list, which ends the whole call through the
                // rethrowing catch below.
                var regexListByCategory = new Dictionary<string, SpecialFormat>();

                int specialFormatCount = 0;
                var fieldTypes = fieldTypeRecognitionConfiguration.FieldTypes;
                // All Formats from Categories and put the it into a Dictionary
                foreach (var fieldType in fieldTypes)
                {
                    // Only the first assigned special format of a field type is ever used; both
                    // matching methods make the same choice.
                    SpecialFormat specialFormats = fieldType.AssignedSpecialFormats?.Count > 0 ? fieldType.AssignedSpecialFormats[0] : null;
                    if (specialFormats?.RegexList?.Regexes == null)
                    {
                        // The warning is logged only while no earlier field type has contributed a
                        // format, so it stops once one has been found.
                        if (regexListByCategory.Count == 0)
                        {
                            Log.Warn("Keine Regex-Formate in dem Feldtypen " + fieldType.DisplayName + " gefunden");
                        }
                    }
                    else
                    {
                        // Replaces the RegexList on the shared SpecialFormat object.
                        // CategoriseOcrItemsBySplitMatch and CategoriseOcrItemsByExactMatch read
                        // fieldType.AssignedSpecialFormats[0].RegexList and so use this loaded
                        // list.
                        specialFormats.RegexList = _regexListService.GetRegexList(specialFormats.RegexList.Id);
                        regexListByCategory.Add(fieldType.InternalName, specialFormats);
                        // Only active regexes are counted, matching the IsActive filter applied in
                        // both matching methods.
                        specialFormatCount += specialFormats.RegexList.Regexes.BaseList.Count(x => x.IsActive);
                    }
                }

                // Having no formats at all is logged but does not stop the call; the region loop
                // still runs and simply finds nothing.
                if (regexListByCategory.Count == 0)
                {
                    string message = "Keine Formate in den Feldtypen " + String.Join(",", fieldTypes.Select(x => x.DisplayName)) + " gefunden";
                    Log.Error(message);
                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(message);
                }
                debugMeasuringData.SpecialFormatCount = specialFormatCount;

                // Count Regexes
                debugMeasuringData.CountFormat(regexListByCategory);

                var regionsCategoriseWatch = Stopwatch.StartNew();
                // Process All Regions
                foreach (var normalizedRegion in normalizedRegions)
                {
                    // Split results are kept apart from exact results so that split-built items
                    // come first in the list passed to the merge step.
                    var splitMatchesNewItems = new List<RecognitionNormalizationItem>();
                    var exactMatchesNewItems = new List<RecognitionNormalizationItem>();
                    foreach (var fieldType in fieldTypes)
                    {
                        // The split pass runs only for field types named in
                        // SplitFieldTypeInternalNames. The exact pass runs for every field type,
                        // so a split field type is searched both ways.
                        if (fieldTypeRecognitionConfiguration.SplitFieldTypeInternalNames.Contains(fieldType.InternalName))
                        {
                            CategoriseOcrItemsBySplitMatch(normalizedRegion, fieldType, splitMatchesNewItems, debugMeasuringData);
                        }
                        CategoriseOcrItemsByExactMatch(normalizedRegion, fieldType, exactMatchesNewItems, debugMeasuringData);
                    }

                    var newItems = new List<RecognitionNormalizationItem>();
                    newItems.AddRange(splitMatchesNewItems);
                    newItems.AddRange(exactMatchesNewItems);

                    // A combined item produced by both passes, or by several field types, has the
                    // same inner items and collapses into one item holding the union of their
                    // categories.
                    newItems = MergeAndNormalizeDoubleCreatedItems(newItems, fieldTypeRecognitionConfiguration);
                    normalizedRegion.InnerItems.AddRange(newItems);

                    // Counts every inner item of the region with at least one category. This
                    // includes items that were categorized in place by the exact pass, not only
                    // the new ones.
                    foreach (var innerItem in normalizedRegion.InnerItems)
                    {
                        if (innerItem.OcrItem.Categories.Any())
                        {
                            debugMeasuringData.CountOfCategoriesedOcrItems++;
                        }
                    }
                }
                regionsCategoriseWatch.Stop();
                debugMeasuringData.TicksToCategoriesOcrItems = regionsCategoriseWatch.ElapsedTicks;

                // Integer division logs whole seconds, truncated; for example 1999 ms is logged as
                // 1s.
                Log.Info($"Categorised in {regionsCategoriseWatch.ElapsedMilliseconds / 1000}s");
            }
            catch (Exception exception)
            {
                // Logs the exception and rethrows it with its original stack, so callers still see
                // the failure.
                Log.Error(exception.Message, exception);
                throw;
            }
        }

        /// <summary>
        /// Each active regex that contains the literal separator [ ] is split into parts. Every
        /// part must match somewhere in the region text, and the items matched by the parts are
        /// then combined into groups spanning at most three lines. Each group becomes a new
        /// concatenated item tagged with the category.
        /// </summary>
        private void CategoriseOcrItemsBySplitMatch(RecognitionNormalizationItem normalizedRegion, SpecialFormatFieldType fieldType, List<RecognitionNormalizationItem> newItems, DebugMeasuringData debugMeasuringData)
        {
            SpecialFormat specialFormats = fieldType.AssignedSpecialFormats?.Count > 0 ? fieldType.AssignedSpecialFormats[0] : null;
            if (specialFormats == null)
            {
                Log.Error("CategoriseOcrItems: specialFormats == null");
                return;
            }
            if (specialFormats.RegexList == null)
            {
                Log.Error("CategoriseOcrItems: specialFormats.FormatList == null");
                return;
            }
            if (specialFormats.RegexList.Regexes == null)
            {
                Log.Error("CategoriseOcrItems: specialFormats.FormatList.Regexes == null");
                return;
            }

            Log.Info("CategoriseOcrItemsBySplitMatch | Category: " + fieldType.InternalName);

            // The region's text is normalized per field type, so the same region can give
            // different text, and different matches, for different field types.
            string normalizedText = normalizedRegion.NormalizedTextByFieldTypeId[fieldType.Id];
            foreach (var regex in specialFormats.RegexList.Regexes.BaseList.Where(x => x.IsActive))
            {
                // Regexes without the separator are handled only by the exact pass.
                if (!regex.Regex.Contains("[ ]"))
                    continue;
                var matchCollections = new List<MatchCollection>();
                // For example \d{5}[ ]\w+ splits into the two parts \d{5} and \w+, and each part
                // is matched on its own.
                var regexSplit = regex.Regex.Split(new string[] { "[ ]" }, StringSplitOptions.RemoveEmptyEntries);
                debugMeasuringData.MaxFormatCountPart = regexSplit.Length;
                foreach (var re in regexSplit)
                {
                    MatchCollection matches = null;
                    try
                    {
                        // The wrapper requires start of text or whitespace before the match, and
                        // end of text, whitespace or a comma after it. For example \d+ matches 12
                        // in "a 12, b" but nothing in "x12".
                        string regexPattern = $@"(?<!\S){re}((?!\S)|(?=[,]))";
                        matches = Regex.Matches(normalizedText, regexPattern);
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex.Message, ex);
                        // When the machine name is in a fixed list, the failure is appended to a
                        // local text file and a word-boundary form of the part is tried. On any
                        // other machine matches stays null, and the part counts as unmatched.
                        if ("|WKS20250422|wkstest01|wkstest02|wkstest03|desktop-h15olqe|".ToLower().Contains(Environment.MachineName.ToLower()))
                        {
                            string rt1 = "e1: " + fieldType.InternalName + " " + ex.Message + "\r\n";
                            File.AppendAllText(@"C:\VALREZA\Export\BraveRia\_regex.txt", rt1);
                            try
                            {
                                matches = Regex.Matches(normalizedText, $@"\b{re}\b");
                            }
                            catch (Exception ex2)
                            {
                                rt1 = "e2: " + fieldType.InternalName + " " + ex2.Message + "\r\n";
                                File.AppendAllText(@"C:\VALREZA\Export\BraveRia\_regex.txt", rt1);
                            }
                            rt1 = regex.Regex + "  >>>>>>>  " + re + "\r\n";
                            File.AppendAllText(@"C:\VALREZA\Export\BraveRia\_regex.txt", rt1);
                        }
                    }

                    // Stops at the first part without matches, so matchCollections is then shorter
                    // than regexSplit and no items are built for this regex.
                    if (matches == null || matches.Count == 0)
                        break;
                    matchCollections.Add(matches);
                }

                // Werden alle Teilnäherungen gefunden, dann wird in der Reihenfolge der Teile
                // geprüft, ob alle Teile direkt untereinander liegen
                if (matchCollections.Count == regexSplit.Length)
                {
                    Log.Info(string.Format("matchCollections count: {0}", matchCollections.Count));
                    for (int collectionIndex = 0; collectionIndex < matchCollections.Count; collectionIndex++)
                    {
                        Log.Info(string.Format("matchCollections level {0}: {1}", collectionIndex, matchCollections[collectionIndex].Count));
                    }
                    // Returns one list per combination of items in part order. The list is empty
                    // when any part's matches cover no inner item or all combinations span three
                    // lines or more.
                    var matchingOcrItemCollections = CombineMatchingOcrItems(fieldType, matchCollections, normalizedRegion.InnerItems);
                    foreach (var matchingOcrItemCollection in matchingOcrItemCollections)
                    {
                        // Each combination becomes a new item with the parts as its inner items.
                        // The parts themselves do not receive the category.
                        OcrItem ocrItem = ConcatOcrItems(matchingOcrItemCollection);
                        ocrItem.Categories.Add(fieldType.InternalName);
                        RecognitionNormalizationItem recognitionNormalizationItem = CreateRecognitionNormalizationItem(ocrItem, normalizedRegion.RecognitionSource, normalizedRegion.LearningFieldId);
                        newItems.Add(recognitionNormalizationItem);
                    }
                }
            }
        }

        /// <summary>
        /// Each whole active regex is matched against the region text. A match covering one inner
        /// item adds the category to that existing item. A match covering several items yields a
        /// new concatenated item carrying the category.
        /// </summary>
        private void CategoriseOcrItemsByExactMatch(RecognitionNormalizationItem normalizedRegion, SpecialFormatFieldType fieldType, List<RecognitionNormalizationItem> newItems, DebugMeasuringData debugMeasuringData)
        {
            SpecialFormat specialFormats = fieldType.AssignedSpecialFormats?.Count > 0 ? fieldType.AssignedSpecialFormats[0] : null;
            if (specialFormats == null)
            {
                Log.Debug("CategoriseOcrItems: specialFormats == null");
                return;
            }
            if (specialFormats.RegexList == null)
            {
                Log.Debug("CategoriseOcrItems: specialFormats.FormatList == null");
                return;
            }
            if (specialFormats.RegexList.Regexes == null)
            {
                Log.Debug("CategoriseOcrItems: specialFormats.FormatList.Regexes == null");
                return;
            }

            Log.Debug("CategoriseOcrItemsByExactMatch | Category: " + fieldType.InternalName);

            // Uses the same per-field-type text as the split pass.
            string normalizedText = normalizedRegion.NormalizedTextByFieldTypeId[fieldType.Id];
            foreach (var regex in specialFormats.RegexList.Regexes.BaseList.Where(x => x.IsActive))
            {
                MatchCollection matches = null;
                try
                {
                    // Same whitespace-or-comma boundary wrapper as in the split pass, applied to
                    // the unsplit regex.
                    string regexPattern = $@"(?<!\S){regex.Regex}((?!\S)|(?=[,]))";
                    matches = Regex.Matches(normalizedText, regexPattern);
                }
                catch (Exception ex)
                {
                    // On machines in the fixed list the failure is written to a local file and a
                    // word-boundary form is tried; elsewhere this regex yields no matches.
                    if ("|WKS20250422|wkstest01|wkstest02|wkstest03|desktop-h15olqe|".ToLower().Contains(Environment.MachineName.ToLower()))
                    {
                        string rt1 = "e1: " + fieldType.InternalName + " " + ex.Message + "\r\n";
                        File.AppendAllText(@"C:\VALREZA\Export\BraveRia\_regex.txt", rt1);
                        try
                        {
                            matches = Regex.Matches(normalizedText, $@"\b{regex.Regex}\b");
                        }
                        catch (Exception ex2)
                        {
                            rt1 = "e2: " + fieldType.InternalName + " " + ex2.Message + "\r\n";
                            File.AppendAllText(@"C:\VALREZA\Export\BraveRia\_regex.txt", rt1);
                        }
                        rt1 = $"{regex}  >>>>>>>  {regex.Regex}\r\n";
                        File.AppendAllText(@"C:\VALREZA\Export\BraveRia\_regex.txt", rt1);
                    }
                }

                if (matches != null && matches.Count > 0)
                {
                    // Records per-category match counts for the measuring data only; it has no
                    // effect on categorization.
                    debugMeasuringData.CountExactMatchFormats(fieldType.InternalName, debugMeasuringData, matches);

                    foreach (Match match in matches)
                    {
                        var matchedOcrItems = CollectMatchingOcrItems(fieldType, match, normalizedRegion.InnerItems);
                        if (matchedOcrItems.Count > 0)
                        {
                            // The check against existing categories keeps a category from being
                            // added twice to the same item when several regexes or matches hit it.
                            if (matchedOcrItems.Count == 1)
                            {
                                var innerOcrItem = matchedOcrItems[0];
                                if (!innerOcrItem.Categories.Contains(fieldType.InternalName))
                                {
                                    innerOcrItem.Categories.Add(fieldType.InternalName);
                                }
                            }
                            else if (matchedOcrItems.Count > 1)
                            {
                                // The multi-item case does not change the covered items
                                // themselves; only the new concatenated item is tagged.
                                OcrItem concatedOcrItem = ConcatOcrItems(matchedOcrItems);
                                concatedOcrItem.Categories.Add(fieldType.InternalName);
                                var recognitionNormalizationItem = CreateRecognitionNormalizationItem(concatedOcrItem, normalizedRegion.RecognitionSource, normalizedRegion.LearningFieldId);
                                newItems.Add(recognitionNormalizationItem);
                            }
                        }
                    }
                }
            }
        }

        private List<List<OcrItem>> CombineMatchingOcrItems(SpecialFormatFieldType fieldType, List<MatchCollection> matchCollections, List<RecognitionNormalizationItem> innerItems)
        {
            var ocrItemLocationComparer = new OcrItemLocationComparer();
            var matchineOcrItemCollections = new List<List<OcrItem>>();
            // Create 1 list for building item lists
            matchineOcrItemCollections.Add(new List<OcrItem>());
            for (int collectionIndex = matchCollections.Count - 1; collectionIndex >= 0; collectionIndex--)
            {
                var allMatchingOcrItemList = new List<OcrItem>();
                foreach (Match match in matchCollections[collectionIndex])
                {
                    // All items covered by any match of this part are pooled, and each one is a
                    // separate candidate for the next position.
                    var matchingOcrItemList = CollectMatchingOcrItems(fieldType, match, innerItems);

                    allMatchingOcrItemList.AddRange(matchingOcrItemList);
                }
                var newmatchineOcrItemCollections = new List<List<OcrItem>>();
                foreach (var ocrItem in allMatchingOcrItemList)
                {
                    foreach (var matchineOcrItemList in matchineOcrItemCollections)
                    {
                        // Prevents one OCR item from filling two positions of the same
                        // combination.
                        if (matchineOcrItemList.Contains(ocrItem))
                            continue;
                        var orderedList = new List<OcrItem>();
                        orderedList.Add(ocrItem);
                        orderedList.AddRange(matchineOcrItemList);
                        {
                            var minLine = orderedList.Min(x => x.Line);
                            var maxLine = orderedList.Max(x => x.Line);
                            if (maxLine - minLine < 3)
                            {
                                newmatchineOcrItemCollections.Add(orderedList);
                            }
                        }
                    }
                }
                // The number of lists can grow by the number of candidates at each part. If a part
                // has no candidates the list becomes empty and stays empty.
                matchineOcrItemCollections = newmatchineOcrItemCollections;
            }
            return matchineOcrItemCollections;
        }

        /// <summary>
        /// Finds the run of inner items covered by a match by rebuilding character positions, with
        /// each item's normalized text followed by one separator. For example, items "12" and "34"
        /// with match "12 34" at index 0: "12" is contained, so it is added and maxMatchIndex
        /// becomes 3. "34" is then added, maxMatchIndex becomes 6, which is over the length 5, so
        /// both items are returned.
        /// </summary>
        private List<OcrItem> CollectMatchingOcrItems(SpecialFormatFieldType fieldType, Match match, List<RecognitionNormalizationItem> innerItems)
        {
            List<OcrItem> matchingOcrItems = new List<OcrItem>();
            int indexInRegion = 0;
            int maxMatchIndex = 0;
            foreach (var innerItem in innerItems)
            {
                string innerNormalizedTrimmedText = innerItem.NormalizedTextByFieldTypeId[fieldType.Id];
                // Single-space items are skipped before anything is collected, and they do not
                // advance indexInRegion.
                if (innerNormalizedTrimmedText.Equals(" ") && matchingOcrItems.Count == 0)
                    continue;

                // Items are passed over only while the running position is before the match start.
                // An item that begins before the start but overlaps it is skipped too; for
                // example, with "AB" and a match at index 1, scanning resumes at "CD".
                if (indexInRegion < match.Index)
                {
                    indexInRegion += innerNormalizedTrimmedText.Length + 1;
                    continue;
                }

                // Containment in either direction accepts items that are parts of the match as
                // well as an item whose text holds the whole match.
                if (match.Value.Contains(innerNormalizedTrimmedText) || innerNormalizedTrimmedText.Contains(match.Value))
                {
                    matchingOcrItems.Add(innerItem.OcrItem);
                    if (!innerNormalizedTrimmedText.Equals(" "))
                    {
                        maxMatchIndex += innerNormalizedTrimmedText.Length + 1;
                    }
                }
                else
                {
                    // An item that does not fit after the run has started discards the whole run,
                    // so an empty list is returned. An item that does not fit before the run
                    // starts is simply passed over.
                    if (matchingOcrItems.Count > 0)
                    {
                        matchingOcrItems.Clear();
                        break;
                    }
                }
                // Once the collected text is longer than the match, the run is complete.
                if (maxMatchIndex > match.Value.Length)
                    break;
            }
            return matchingOcrItems;
        }

        private RecognitionNormalizationItem CreateRecognitionNormalizationItem(OcrItem ocrItem, RecognitionResult recognitionResult)
        {
            var recognitionNormalizationItem = new RecognitionNormalizationItem(ocrItem, recognitionResult);
            recognitionNormalizationItem.InnerItems.AddRange(ocrItem.InnerItems.Select(x => new RecognitionNormalizationItem(x, recognitionResult)));
            return recognitionNormalizationItem;
        }

        /// <summary>
        /// Wraps the combined item and each of its inner OCR items as child normalization items,
        /// all with the region's source and learning field, so the new item carries its parts.
        /// </summary>
        private RecognitionNormalizationItem CreateRecognitionNormalizationItem(OcrItem ocrItem, RecognitionSource source, int learningFieldId)
        {
            var recognitionNormalizationItem = new RecognitionNormalizationItem(ocrItem, source, learningFieldId);
            recognitionNormalizationItem.InnerItems.AddRange(ocrItem.InnerItems.Select(x => new RecognitionNormalizationItem(x, source, learningFieldId)));
            return recognitionNormalizationItem;
        }

        /// <summary>
        /// The combined region is the bounding box of all items, and page, line and baseline take
        /// the smallest value found. The seeds are MaxValue and MinValue so that the first item
        /// sets every value.
        /// </summary>
        private OcrItem ConcatOcrItems(IEnumerable<OcrItem> itemsToCombine)
        {
            OcrItem concatedOcrItem = new OcrItem();

            int left = Int32.MaxValue;
            int top = Int32.MaxValue;
            int right = Int32.MinValue;
            int bottom = Int32.MinValue;

            int page = Int32.MaxValue;
            int line = Int32.MaxValue;
            int baseLine = Int32.MaxValue;

            foreach (var ocrItem in itemsToCombine)
            {
                concatedOcrItem.InnerItems.Add(ocrItem);

                left = Math.Min(left, ocrItem.Region.Left);
                top = Math.Min(top, ocrItem.Region.Top);
                right = Math.Max(right, ocrItem.Region.Right);
                bottom = Math.Max(bottom, ocrItem.Region.Bottom);

                page = Math.Min(page, ocrItem.Page);
                line = Math.Min(line, ocrItem.Line);
                baseLine = Math.Min(baseLine, ocrItem.BaseLine);
            }

            string concatedOcrItemText = GetTextFromInnerItems(concatedOcrItem);
            // The joined text has the normalization service's special characters trimmed from both
            // ends.
            concatedOcrItem.Text = concatedOcrItemText.Trim(RecognitionNormalizationService.SpecialChars);
            // For example, rectangles (10,20,30,10) and (50,18,20,12) give left 10, top 18, right
            // 70 and bottom 30, so the result is (10,18,60,12).
            concatedOcrItem.Region = new Rectangle(left, top, right - left, bottom - top);
            concatedOcrItem.Page = page;
            concatedOcrItem.BaseLine = baseLine;
            concatedOcrItem.Line = line;
            return concatedOcrItem;
        }

        private string GetTextFromInnerItems(OcrItem ocrItem)
        {
            var dontTrailSpaceAfterChars = new[] { '-', '/', '+' };
            var dontSpaceBeforeChars = new[] { '-', '/', '+', ',', '.' };
            var sb = new StringBuilder();
            foreach (var innerItem in ocrItem.InnerItems.Skip(1))
            {
                if (sb.Length > 0)
                {
                    // A space is inserted between texts unless the text so far ends with '-', '/'
                    // or '+', or the next text starts with one of those or with ',' or '.'. For
                    // example, "A", "-" and "B" give "A-B".
                    if ((!dontTrailSpaceAfterChars.Any(c => sb[sb.Length - 1] == c)) &&
                        (!dontSpaceBeforeChars.Any(c => innerItem.Text.StartsWith(c.ToString()))))
                    {
                        sb.Append(" ");
                    }
                }
                sb.Append(innerItem.Text);
            }
            return sb.ToString();
        }

        private Dictionary<int, OcrItem> GetTextIndexFromOcrItemList(List<RecognitionNormalizationItem> items, bool useLinebreaks = true)
        {
            int index = 0;
            int line = -1;
            var textOcrIndexDictionary = new Dictionary<int, OcrItem>();
            foreach (var item in items)
            {
                if (useLinebreaks)
                {
                    if (line == -1)
                    {
                        line = item.OcrItem.Line;
                    }
                    if (line != item.OcrItem.Line)
                    {
                        line = item.OcrItem.Line;
                        index++;
                    }
                }
                textOcrIndexDictionary.Add(index, item.OcrItem);
                index += item.OcrItem.Text.Length + 1;
            }
            return textOcrIndexDictionary;
        }

        /// <summary>
        /// Only the first item for each key is normalized and kept. Later items with the same key
        /// only add categories that the kept item lacks. The list returned has the same elements as
        /// the dictionary's values.
        /// </summary>
        private List<RecognitionNormalizationItem> MergeAndNormalizeDoubleCreatedItems(List<RecognitionNormalizationItem> items, IFieldTypeRecognitionConfiguration fieldTypeRecognitionConfiguration)
        {
            Log.InfoFormat($"Item Anzahl: {items.Count}");

            var consolidatedItemsDictionary = new Dictionary<int, RecognitionNormalizationItem>();
            foreach (var item in items)
            {
                // The key depends only on the inner items, so two items with the same parts in a
                // different order get the same key.
                int hashValue = GetHashValueOfInnerItemsTextAndRegion(item.OcrItem);
                if (consolidatedItemsDictionary.Keys.Contains(hashValue))
                {
                    foreach (string category in item.OcrItem.Categories)
                    {
                        if (consolidatedItemsDictionary[hashValue].OcrItem.Categories.Contains(category)) continue;
                        consolidatedItemsDictionary[hashValue].OcrItem.Categories.Add(category);
                    }
                }
                else
                {
                    // Normalization runs once for each distinct item, so duplicates are not
                    // normalized again.
                    _recognitionNormalizationService.Normalize(item, fieldTypeRecognitionConfiguration);
                    consolidatedItemsDictionary.Add(hashValue, item);
                }
            }
            Log.Info($"NoDubs Anzahl: {consolidatedItemsDictionary.Count}");
            return consolidatedItemsDictionary.Values.ToList();
        }

        /// <summary>
        /// Adds the text hash and the rectangle hash; int addition wraps in the default unchecked
        /// context. String hashes can differ between process runs, so these keys only make sense
        /// within one call.
        /// </summary>
        private int GetHashValueOfItemTextAndRegion(OcrItem item)
        {
            int hashText = item.Text.GetHashCode();
            int hashRegion = item.Region.GetHashCode();
            return (hashText + hashRegion).GetHashCode();
        }

        private int GetHashValueOfInnerItemsTextAndRegion(OcrItem item)
        {
            // Sums into a long so that adding many int hashes cannot overflow. The final
            // GetHashCode folds the sum back to an int, and an item without inner items gets key
            // 0.
            long hashText = 0;
            foreach (var innerItem in item.InnerItems)
            {
                hashText += GetHashValueOfItemTextAndRegion(innerItem);
            }
            return hashText.GetHashCode();
        }
    }
}
