/*
 * Finds the OCR item that labels a given field-value OCR item on one page. FindBestKeyword runs
 * the ordered strategies from AssignSearchMethods. Most of them take the ShortGroup words to the
 * left of or above the value, keep those that match the keyword regex directly or through
 * FuzzyMatch's OCR-confusion substitutions, and let GetBestOcrItem pick the one with the top
 * GetOcrItemQuality score (a KeywordClassificator value plus layout bonuses). The first result
 * whose text occurs exactly once in the page text and beats its threshold is returned; otherwise
 * the best stored result wins. FindPossibleKeywords gathers every candidate above fixed thresholds
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Keyword.KeywordSearch;
using valreza.Learning.Keyword.KeywordSearch.KeywordOcrItemQualityStorage;

namespace valreza.Recognition.Learning
{
    /// <summary>
    /// The class has no instance fields, only the static logger. Every call builds its own Regex,
    /// candidate lists and KeywordClassificator. The trace it writes goes to the static
    /// LearningTrace, which every caller shares.
    /// </summary>
    [Serializable]
    public class KeywordFinder
    {
        /// <summary>
        /// Static logger shared by all instances. FindBestKeyword writes its null-input rejections
        /// and any exception thrown by a strategy as errors, and writes the chosen keyword as info.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(KeywordFinder));

        #region FindBestKeyword

        /// <summary>
        /// finds best fitting keyword for field value
        /// </summary>
        /// <param name="fieldValueOcrItem">field value item</param>
        /// <param name="reader">page reader</param>
        /// <returns></returns>
        public OcrItem FindBestKeyword(OcrItem fieldValueOcrItem, SinglePageResultReader reader, Field field)
        {
            // Default keyword pattern with two fully anchored alternatives. The first is one word
            // of at least two ASCII letters, an optional whitespace character, then up to two of
            // '.', ':' or '#'. The second is two such words joined by optional whitespace or by up
            // to two of '-', '/' or '.', followed by up to two of '.', ':' or '#'. So "Datum:"
            // matches the first and "Kunden-Nr.:" matches the second. Digits and umlauts never
            // match directly, so "Müller" only passes through FuzzyMatch's ü-to-u substitution.
            return FindBestKeyword(fieldValueOcrItem, reader, "^[a-zA-Z]{2,}\\s?[\\.:#]{0,2}$|^[a-zA-Z]{2,}(?:\\s?|[-/\\.]{0,2})[a-zA-Z]{2,}[\\.:#]{0,2}$", field);
        }

        /// <summary>
        /// finds best fitting keyword for field value
        /// </summary>
        /// <param name="fieldValueOcrItem">field value item</param>
        /// <param name="reader">page reader</param>
        /// <param name="regex">regex describing what keyword should look like</param>
        /// <returns></returns>
        public OcrItem FindBestKeyword(OcrItem fieldValueOcrItem, SinglePageResultReader reader, string regex, Field field)
        {
            // Passes an empty field name, which is not null. GetBestOcrItem and GetOcrItemQuality
            // therefore still score candidates, with a KeywordClassificator built for "". The
            // strategies that test string.IsNullOrEmpty take their "no field name" branches.
            return FindBestKeyword(fieldValueOcrItem, "", reader, regex, field);
        }

        public OcrItem FindBestKeyword(OcrItem fieldValueOcrItem, string fieldName, SinglePageResultReader reader, Field field)
        {
            return FindBestKeyword(fieldValueOcrItem, fieldName, reader, "^[a-zA-Z]{2,}\\s?[\\.:#]{0,2}$|^[a-zA-Z]{2,}(?:\\s?|[-/\\.]{0,2})[a-zA-Z]{2,}[\\.:#]{0,2}$", field);
        }

        public OcrItem FindBestKeyword(OcrItem fieldValueOcrItem, string fieldName, SinglePageResultReader reader, string regex, Field field)
        {
            // Supplies the default threshold of 0.30. In FindBestKeyword this threshold applies
            // only to the strategies after the first two; those two are compared against a fixed
            // 0.16 instead.
            return FindBestKeyword(fieldValueOcrItem, fieldName, reader, regex, 0.30d, field);
        }

        public OcrItem FindBestKeyword(OcrItem fieldValueOcrItem, string fieldName, SinglePageResultReader reader, double qualityThreshold, Field field)
        {
            // This pattern differs from the default one. Its first alternative is anchored only at
            // the start and its second only at the end, so a text only has to begin with a letter
            // word, or end with a two-word label. For example, "Total 45,00" matches through its
            // leading "Total ".
            return FindBestKeyword(fieldValueOcrItem, fieldName, reader, "^([a-zA-Z]{2,}\\s?[\\.:#]{0,2})|([a-zA-Z]{2,}(\\s?|[-/\\.]{0,2})[a-zA-Z]{2,}[\\.:#]?)$", qualityThreshold, field);
        }

        #region Keywordsearcher

        /// <summary>
        /// First strategy: takes the ShortGroup words GetLeftWords returns with the arguments 1 and
        /// 3, filters and ranks them, and lets GetBestOcrItem choose one. It does not test for
        /// words in between. Instead, NearestKeyword has to confirm that no better-scoring label
        /// lies closer to the value; otherwise the method returns null. FindBestKeyword accepts its
        /// result at a quality above 0.16.
        /// </summary>
        private OcrItemQualityStorage GetLeftSmallAreaNearest(OcrItem fieldItem, SinglePageResultReader reader, Regex keywordRegex, string fieldName, string ignoreValues, Field field)
        {
            var leftWords = fieldItem.GetLeftWords(reader, valreza.AF.Common.PageOcr.WordType.ShortGroup, 1, 3, reader.ImageWidth, reader.ImageHeight);
            if (leftWords != null)
            {
                // Trace pattern used throughout: a detail is written only when
                // LearningTrace.LastBase is set. Each AddDetail result is stored in the static
                // SubDetail1, and later levels (SubDetail2 to SubDetail6) hang their entries below
                // whatever was stored last. The order of these calls therefore decides the nesting
                // of the trace tree.
                if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Folgende Items in Region gefunden:", leftWords.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);

                if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Suche nach passenden Items mit Regex " + keywordRegex, LearningTrace.DetailLearningField, LearningTrace.Page);

                // A word qualifies when FuzzyMatch accepts it with at most 3 substituted
                // characters, or when it is longer than 6 characters and CountNumberAndSpecialChar
                // gives less than 3. Sorting widest first matters: GetBestOcrItem only replaces
                // its choice on a strictly higher score, so among equal scores the widest word
                // wins. The query is deferred, so each Any or ToArray runs FuzzyMatch again.
                IOrderedEnumerable<OcrItem> fittingItems = leftWords.Where(x => FuzzyMatch(keywordRegex, x.Text, 3) || (x.Text.Length > 6 && x.Text.CountNumberAndSpecialChar() < 3)).OrderByDescending(v => v.Region.Width);

                if (fittingItems.Any())
                {
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Passende Items gefunden:", fittingItems.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);

                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Suche nach bestem Item", LearningTrace.DetailLearningField, LearningTrace.Page);

                    // GetBestOcrItem returns null when the field name is null or when no candidate
                    // scores above 0. The following storage.OcrItem access then throws, and
                    // FindBestKeyword's catch logs the exception and moves on to the next
                    // strategy.
                    OcrItemQualityStorage storage = GetBestOcrItem(fittingItems.ToArray(), fieldItem, fieldName, reader, ignoreValues);

                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Bestes Item gewählt:", storage.OcrItem, LearningTrace.DetailLearningField);

                    // The quality found here becomes the bar. NearestKeyword returns false as soon
                    // as a closer word with no words in between scores higher than this bar under
                    // the empty-field-name scoring.
                    if (NearestKeyword(fieldItem, storage.OcrItem, reader, keywordRegex, storage.Quality))
                    {
                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Keyword gefunden:", storage.OcrItem, LearningTrace.DetailLearningField);
                        return storage;
                    }
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Item nicht das nächstliegende Keyword/Item erreicht Qualitätsschranke nicht", LearningTrace.DetailLearningField, LearningTrace.Page);
                }
                else
                {
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Keine passenden Items gefunden", LearningTrace.DetailLearningField, LearningTrace.Page);
                }
            }
            else
            {
                if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Keine Items in Region gefunden", LearningTrace.DetailLearningField, LearningTrace.Page);
            }

            // Null means this strategy found nothing. FindBestKeyword then tries the next entry of
            // AssignSearchMethods.
            return null;
        }

        /// <summary>
        /// Second strategy, the counterpart of GetLeftSmallAreaNearest for words above the value.
        /// GetAboveWords receives 3 and 2 and the image height before the width. The result is
        /// again only accepted when NearestKeyword agrees, and FindBestKeyword compares it against
        /// 0.16.
        /// </summary>
        private OcrItemQualityStorage GetAboveSmallAreaNearest(OcrItem fieldItem, SinglePageResultReader reader, Regex keywordRegex, string fieldName, string ignoreValues, Field field)
        {
            var aboveWords = fieldItem.GetAboveWords(reader, WordType.ShortGroup, 3, 2, reader.ImageHeight, reader.ImageWidth);

            if (aboveWords != null)
            {
                if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Folgende Items in Region gefunden:", aboveWords.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);
                if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Suche nach passenden Items mit Regex " + keywordRegex, LearningTrace.DetailLearningField, LearningTrace.Page);

                IOrderedEnumerable<OcrItem> fittingItems = aboveWords.Where(x => FuzzyMatch(keywordRegex, x.Text, 3) || (x.Text.Length > 6 && x.Text.CountNumberAndSpecialChar() < 3)).OrderByDescending(v => v.Region.Width);

                if (fittingItems.Any())
                {
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Passende Items gefunden:", fittingItems.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);

                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Suche nach bestem Item", LearningTrace.DetailLearningField, LearningTrace.Page);

                    OcrItemQualityStorage storage = GetBestOcrItem(fittingItems.ToArray(), fieldItem, fieldName, reader, ignoreValues);

                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Bestes Item gewählt:", storage.OcrItem, LearningTrace.DetailLearningField);

                    if (NearestKeyword(fieldItem, storage.OcrItem, reader, keywordRegex, storage.Quality))
                    {
                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Keyword gefunden:", storage.OcrItem, LearningTrace.DetailLearningField);
                        return storage;
                    }
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Item nicht das nächstliegende Keyword/Item erreicht Qualitätsschranke nicht", LearningTrace.DetailLearningField, LearningTrace.Page);
                }
                else
                {
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Keine passenden Items gefunden", LearningTrace.DetailLearningField, LearningTrace.Page);
                }
            }
            else
            {
                if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Keine Items in Region gefunden", LearningTrace.DetailLearningField, LearningTrace.Page);
            }

            return null;
        }

        /// <summary>
        /// Third strategy, using the same left region as the first. Instead of NearestKeyword, it
        /// keeps only the regex or fuzzy matches that FindWordsBetweenHorizontal2 reports as having
        /// nothing between them and the value. The count argument is 0, and the '.', ':', '/', '-'
        /// and '#' pattern goes along as ignoreValues. The pick is returned without any further
        /// quality check; FindBestKeyword applies the threshold.
        /// </summary>
        private OcrItemQualityStorage GetLeftSmallArea(OcrItem fieldItem, SinglePageResultReader reader, Regex keywordRegex, string fieldName, string ignoreValues, Field field)
        {
            var leftWords = fieldItem.GetLeftWords(reader, valreza.AF.Common.PageOcr.WordType.ShortGroup, 1, 3, reader.ImageWidth, reader.ImageHeight);
            if (leftWords != null)
            {
                if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Folgende Items in Region gefunden:", leftWords.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);

                if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Suche nach passenden Items mit Regex " + keywordRegex, LearningTrace.DetailLearningField, LearningTrace.Page);
                IOrderedEnumerable<OcrItem> fittingItems = leftWords.Where(x => FuzzyMatch(keywordRegex, x.Text, 3) || (x.Text.Length > 6 && x.Text.CountNumberAndSpecialChar() < 3)).OrderByDescending(v => v.Region.Width);

                if (fittingItems.Any())
                {
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Passende Items gefunden:", fittingItems.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);

                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Suche Items, keine Worte zwischen Feldwert und Item horizontal", LearningTrace.DetailLearningField, LearningTrace.Page);
                    // FindWordsBetweenHorizontal2 returns true when there are words in between,
                    // hence the negation. The result is sorted widest first again so that
                    // GetBestOcrItem's strict-improvement rule keeps favouring wider items.
                    var orderedOcrItems = fittingItems.Where(v => !v.FindWordsBetweenHorizontal2(fieldItem, 0, reader, ignoreValues)).OrderByDescending(v => v.Region.Width);

                    if (orderedOcrItems.Any())
                    {
                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Passende Items gefunden:", orderedOcrItems.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);

                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Suche bestes Item", LearningTrace.DetailLearningField, LearningTrace.Page);
                        OcrItemQualityStorage storage = GetBestOcrItem(orderedOcrItems.ToArray(), fieldItem, fieldName, reader, ignoreValues);

                        return storage;
                    }
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Keine passenden Items gefunden", LearningTrace.DetailLearningField, LearningTrace.Page);
                }
                else
                {
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Keine passenden Items gefunden", LearningTrace.DetailLearningField, LearningTrace.Page);
                }
            }
            else
            {
                if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Keine Items in Region gefunden", LearningTrace.DetailLearningField, LearningTrace.Page); 
            }
            return null;
        }

        /// <summary>
        /// Fourth strategy: a wider left region (GetLeftWords with 2 and 15). How many words may
        /// lie in between depends on whether a field name was given. This list is materialised with
        /// ToList, so the fuzzy filter runs only once here.
        /// </summary>
        private OcrItemQualityStorage GetLeftLargerArea(OcrItem fieldItem, SinglePageResultReader reader, Regex keywordRegex, string fieldName, string ignoreValues, Field field)
        {
            var leftWords = fieldItem.GetLeftWords(reader, valreza.AF.Common.PageOcr.WordType.ShortGroup, 2, 15, reader.ImageWidth, reader.ImageHeight);
            if (leftWords != null)
            {
                if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Folgende Items in Region gefunden:", leftWords.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);
                
                if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Suche nach passenden Items mit Regex " + keywordRegex, LearningTrace.DetailLearningField, LearningTrace.Page);
                var fittingItems = leftWords.Where(x => FuzzyMatch(keywordRegex, x.Text, 3) || (x.Text.Length > 6 && x.Text.CountNumberAndSpecialChar() < 3)).OrderByDescending(v => v.Region.Width).ToList();

                if (fittingItems.Count > 0)
                {
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Passende Items gefunden:", fittingItems.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);

                    // With a field name, the count argument is 1 and scoring uses that name.
                    // Without one, the count is 0 and the four-argument GetBestOcrItem scores with
                    // "". This makes it the one strategy that still scores candidates when
                    // fieldName is null rather than empty.
                    if (!string.IsNullOrEmpty(fieldName))
                    {
                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Feldname gegeben. Suche Items, 1 Wort zwischen Feldwert und Item horizontal", LearningTrace.DetailLearningField, LearningTrace.Page);
                        var orderedOcrItems = fittingItems.Where(v => !v.FindWordsBetweenHorizontal2(fieldItem, 1, reader, ignoreValues)).OrderByDescending(v => v.Region.Width).ToArray();
                        if (orderedOcrItems.Length != 0)
                        {
                            if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Passende Items gefunden:", orderedOcrItems, LearningTrace.DetailLearningField, LearningTrace.Page);

                            if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Suche bestes Item", LearningTrace.DetailLearningField, LearningTrace.Page);
                            OcrItemQualityStorage storage = GetBestOcrItem(orderedOcrItems, fieldItem, fieldName, reader, ignoreValues);

                            return storage;
                        }

                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Keine passenden Items gefunden", LearningTrace.DetailLearningField, LearningTrace.Page);
                    }
                    else
                    {
                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Feldname nicht gegeben. Suche Items, 0 Worte zwischen Feldwert und Item horizontal", LearningTrace.DetailLearningField, LearningTrace.Page);
                        var orderedOcrItems = fittingItems.Where(v => !v.FindWordsBetweenHorizontal2(fieldItem, 0, reader, ignoreValues)).OrderByDescending(v => v.Region.Width).ToArray();
                        if (orderedOcrItems.Length != 0)
                        {
                            if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Passende Items gefunden:", orderedOcrItems.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);

                            if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Suche bestes Item", LearningTrace.DetailLearningField, LearningTrace.Page);
                            OcrItemQualityStorage storage = GetBestOcrItem(orderedOcrItems, fieldItem, reader, ignoreValues);

                            return storage;
                        }

                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Keine passenden Items gefunden", LearningTrace.DetailLearningField, LearningTrace.Page);
                    }
                }
                else
                {
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Keine passenden Items gefunden", LearningTrace.DetailLearningField, LearningTrace.Page);
                }
            }
            else
            {
                if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Keine Items in Region gefunden", LearningTrace.DetailLearningField, LearningTrace.Page);
            }

            return null;
        }

        /// <summary>
        /// Fifth strategy, using the same left region as the third but stricter on text and looser
        /// on spacing. Candidates must match the keyword regex itself or the long-text rule (no
        /// fuzzy substitution), and FindWordsBetweenHorizontal2 is called with count 1.
        /// </summary>
        private OcrItemQualityStorage GetLeftSmallAreaOneWordBetween(OcrItem fieldItem, SinglePageResultReader reader, Regex keywordRegex, string fieldName, string ignoreValues, Field field)
        {
            var leftWords = fieldItem.GetLeftWords(reader, valreza.AF.Common.PageOcr.WordType.ShortGroup, 1, 3, reader.ImageWidth, reader.ImageHeight);
            if (leftWords != null)
            {
                if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Folgende Items in Region gefunden:", leftWords.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);
                
                if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Suche nach passenden Items mit Regex " + keywordRegex, LearningTrace.DetailLearningField, LearningTrace.Page);
                var fittingItems = leftWords.Where(v => keywordRegex.IsMatch(v.Text) || (v.Text.Length > 6 && v.Text.CountNumberAndSpecialChar() < 3)).OrderByDescending(v => v.Region.Width);

                if (fittingItems.Any())
                {
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Passende Items gefunden:", fittingItems.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);

                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Suche Items, 1 Wort zwischen Feldwert und Item horizontal", LearningTrace.DetailLearningField, LearningTrace.Page);
                    var orderedOcrItems = fittingItems.Where(v => !v.FindWordsBetweenHorizontal2(fieldItem, 1, reader, ignoreValues)).OrderByDescending(v => v.Region.Width);
                    if (orderedOcrItems.Any())
                    {
                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Passende Items gefunden:", orderedOcrItems.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);

                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Suche bestes Item", LearningTrace.DetailLearningField, LearningTrace.Page);
                        OcrItemQualityStorage storage = GetBestOcrItem(orderedOcrItems.ToArray(), fieldItem, fieldName, reader, ignoreValues);
                        
                        return storage;
                    }
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Keine passenden Items gefunden", LearningTrace.DetailLearningField, LearningTrace.Page);
                }
                else
                {
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Keine passenden Items gefunden", LearningTrace.DetailLearningField, LearningTrace.Page);
                }
            }
            else
            {
                if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Keine Items in Region gefunden", LearningTrace.DetailLearningField, LearningTrace.Page);
            }

            return null;
        }

        /// <summary>
        /// Sixth strategy: words above the value (GetAboveWords with 2 and 3). The first pass wants
        /// an item with nothing vertically between it and the value, whose left edge IsSimilar to
        /// the value's within the value's width. If that finds nothing, a second pass drops the
        /// left-edge condition and changes the words-between test depending on the field name.
        /// </summary>
        private OcrItemQualityStorage GetAboveSmallArea(OcrItem fieldItem, SinglePageResultReader reader, Regex keywordRegex, string fieldName, string ignoreValues, Field field)
        {
            var aboveWords = fieldItem.GetAboveWords(reader, WordType.ShortGroup, 2, 3, reader.ImageHeight, reader.ImageWidth);
            if (aboveWords != null)
            {
                if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Folgende Items in Region gefunden:", aboveWords.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);

                if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Suche nach passenden Items mit Regex " + keywordRegex, LearningTrace.DetailLearningField, LearningTrace.Page);
                IOrderedEnumerable<OcrItem> fittingItems = aboveWords.Where(x => FuzzyMatch(keywordRegex, x.Text, 3) || (x.Text.Length > 6 && x.Text.CountNumberAndSpecialChar() < 3)).OrderByDescending(v => v.Region.Width);

                if (fittingItems.Any())
                {
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Passende Items gefunden:", fittingItems.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);

                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Suche Items, 0 Worte zwischen Feldwert und Item vertikal, Items über Feldwert", LearningTrace.DetailLearningField, LearningTrace.Page);
                    var orderedOcrItems = fittingItems.Where(v => !v.FindWordsBetweenVertical(fieldItem, 0, reader) && MathExtensions.IsSimilar(v.Region.Left, fieldItem.Region.Left, fieldItem.Region.Width)).OrderByDescending(v => v.Region.Width);
                    if (orderedOcrItems.Any())
                    {
                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Passende Items gefunden:", orderedOcrItems.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);

                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Suche bestes Item", LearningTrace.DetailLearningField, LearningTrace.Page);
                        OcrItemQualityStorage storage = GetBestOcrItem(orderedOcrItems.ToArray(), fieldItem, fieldName, reader, ignoreValues);
                      
                        return storage;
                    }
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Keine passenden Items gefunnden", LearningTrace.DetailLearningField, LearningTrace.Page);
                    // Fallback pass. With a field name, the vertical test gets count 1. Without
                    // one, FindWordsBetweenVerticalHorizontal with count 0 is used, which also
                    // admits items above and to the left of the value.
                    if (!string.IsNullOrEmpty(fieldName))
                    {
                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Feldname gegeben. Suche Items, 1 Wort zwischen Feldwert und Item vertikal. Items über und links über Feldwert", LearningTrace.DetailLearningField, LearningTrace.Page);
                        orderedOcrItems = fittingItems.Where(v => !v.FindWordsBetweenVertical(fieldItem, 1, reader)).OrderByDescending(v => v.Region.Width);
                    }
                    else
                    {
                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Feldname nicht gegeben. Suche Items, 0 Worte zwischen Feldwert und Item vertikal & horizontal. Items über und links über Feldwert", LearningTrace.DetailLearningField, LearningTrace.Page);

                        orderedOcrItems = fittingItems.Where(v => !v.FindWordsBetweenVerticalHorizontal(fieldItem, 0, reader)).OrderByDescending(v => v.Region.Width);
                    }
                    if (orderedOcrItems.Any())
                    {
                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Passende Items gefunden:", orderedOcrItems.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);

                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Suche bestes Item", LearningTrace.DetailLearningField, LearningTrace.Page);
                        OcrItemQualityStorage storage = GetBestOcrItem(orderedOcrItems.ToArray(), fieldItem, fieldName, reader, ignoreValues);
                       
                        return storage;
                    }

                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Keine passenden Items gefunden", LearningTrace.DetailLearningField, LearningTrace.Page);
                }
                else
                {
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Keine passenden Items gefunden", LearningTrace.DetailLearningField, LearningTrace.Page);
                }
            }
            else
            {
                if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Keine Items in Region gefunden", LearningTrace.DetailLearningField, LearningTrace.Page);
            }

            return null;

        }

        /// <summary>
        /// Seventh strategy: a larger region above the value (5 and 5). It has the same two-pass
        /// structure as GetAboveSmallArea. The left-edge IsSimilar test here uses the value's
        /// height as its third argument, and the fallback uses FindWordsBetweenVerticalHorizontal
        /// in both branches, with count 1 when a field name is given.
        /// </summary>
        private OcrItemQualityStorage GetAboveLargerArea(OcrItem fieldItem, SinglePageResultReader reader, Regex keywordRegex, string fieldName, string ignoreValues, Field field)
        {
            var aboveWords = fieldItem.GetAboveWords(reader, WordType.ShortGroup, 5, 5, reader.ImageHeight, reader.ImageWidth);
            if (aboveWords != null)
            {
                if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Passende Items gefunden:", aboveWords.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);

                if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Suche nach passenden Items mit Regex " + keywordRegex, LearningTrace.DetailLearningField, LearningTrace.Page);
                IOrderedEnumerable<OcrItem> fittingItems = aboveWords.Where(x => FuzzyMatch(keywordRegex, x.Text, 3) || (x.Text.Length > 6 && x.Text.CountNumberAndSpecialChar() < 3)).OrderByDescending(v => v.Region.Width);

                if (fittingItems.Any())
                {
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Passende Items gefunden:", fittingItems.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);

                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Suche Items, 0 Worte zwischen Feldwert und Item vertikal, Items über Feldwert", LearningTrace.DetailLearningField, LearningTrace.Page);
                    var orderedOcrItems = fittingItems.Where(v => !v.FindWordsBetweenVertical(fieldItem, 0, reader) && MathExtensions.IsSimilar(v.Region.Left, fieldItem.Region.Left, fieldItem.Region.Height)).OrderByDescending(v => v.Region.Width);
                    if (orderedOcrItems.Any())
                    {
                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Passende Items gefunden:", orderedOcrItems.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);

                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Suche bestes Item", LearningTrace.DetailLearningField, LearningTrace.Page);
                        OcrItemQualityStorage storage = GetBestOcrItem(orderedOcrItems.ToArray(), fieldItem, fieldName, reader, ignoreValues);
                       
                        return storage;
                    }

                    if (!string.IsNullOrEmpty(fieldName))
                    {
                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Feldname gegeben. Suche Items, 1 Wort zwischen Feldwert und Item vertikal & horizontal. Items über und links über Feldwert", LearningTrace.DetailLearningField, LearningTrace.Page);

                        orderedOcrItems = fittingItems.Where(v => !v.FindWordsBetweenVerticalHorizontal(fieldItem, 1, reader)).OrderByDescending(v => v.Region.Width); 
                    }
                    else
                    {
                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Feldname nicht gegeben. Suche Items, 0 Worte zwischen Feldwert und Item vertikal & horizontal. Items über und links über Feldwert", LearningTrace.DetailLearningField, LearningTrace.Page);

                        orderedOcrItems = fittingItems.Where(v => !v.FindWordsBetweenVerticalHorizontal(fieldItem, 0, reader)).OrderByDescending(v => v.Region.Width);
                    }
                    if (orderedOcrItems.Any())
                    {
                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Passende Items gefunden:", orderedOcrItems.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);

                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Suche bestes Item", LearningTrace.DetailLearningField, LearningTrace.Page);
                        OcrItemQualityStorage storage = GetBestOcrItem(orderedOcrItems.ToArray(), fieldItem, fieldName, reader, ignoreValues);

                        return storage;
                    }
                }
            }
            // Reached without a trace entry when no words lie above, none match, or both passes
            // come up empty.
            return null;
        }

        /// <summary>
        /// Eighth strategy: GetLeftWords with 1 and 25, image height before width. It first tries
        /// count 0 between item and value, then count 1. Unlike the small-area variants, it calls
        /// FindWordsBetweenHorizontal2 without the ignoreValues pattern.
        /// </summary>
        private OcrItemQualityStorage GetLeftLargeArea(OcrItem fieldItem, SinglePageResultReader reader, Regex keywordRegex, string fieldName, string ignoreValues, Field field)
        {
            var leftWords = fieldItem.GetLeftWords(reader, valreza.AF.Common.PageOcr.WordType.ShortGroup, 1, 25, reader.ImageHeight, reader.ImageWidth);
            if (leftWords != null)
            {
                if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Passende Items gefunden:", leftWords.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);

                if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Suche nach passenden Items mit Regex " + keywordRegex, LearningTrace.DetailLearningField, LearningTrace.Page);
                var fittingItems = leftWords.Where(v => FuzzyMatch(keywordRegex, v.Text, 3) || (v.Text.Length > 6 && v.Text.CountNumberAndSpecialChar() < 3)).OrderByDescending(v => v.Region.Width);

                if (fittingItems.Any())
                {
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Passende Items gefunden:", fittingItems.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);

                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Suche Items, 0 Worte zwischen Feldwert und Item horizontal", LearningTrace.DetailLearningField, LearningTrace.Page);
                    var orderedOcrItems = fittingItems.Where(v => !v.FindWordsBetweenHorizontal2(fieldItem, 0, reader)).OrderByDescending(v => v.Region.Width);
                    if (orderedOcrItems.Any())
                    {
                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Passende Items gefunden:", orderedOcrItems.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);

                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Suche bestes Item", LearningTrace.DetailLearningField, LearningTrace.Page);
                        OcrItemQualityStorage storage = GetBestOcrItem(orderedOcrItems.ToArray(), fieldItem, fieldName, reader, ignoreValues);
                       
                        return storage;
                    }
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Suche Items, 1 Wort zwischen Feldwert und Item horizontal", LearningTrace.DetailLearningField, LearningTrace.Page);
                    orderedOcrItems = fittingItems.Where(v => !v.FindWordsBetweenHorizontal2(fieldItem, 1, reader)).OrderByDescending(v => v.Region.Width);
                    if (orderedOcrItems.Any())
                    {
                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Passende Items gefunden:", orderedOcrItems.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);

                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Suche bestes Item", LearningTrace.DetailLearningField, LearningTrace.Page);
                        OcrItemQualityStorage storage = GetBestOcrItem(orderedOcrItems.ToArray(), fieldItem, fieldName, reader, ignoreValues);
                        
                        return storage;
                    }
                }
            }

            return null;
        }

        private OcrItemQualityStorage GetUpperHalfSpecial(OcrItem fieldItem, SinglePageResultReader reader, Regex keywordRegex, string fieldName, string ignoreValues, string type)
        {
            if (!string.IsNullOrEmpty(type) && !type.Equals("Amount", StringComparison.Ordinal))
            {
                var rect = new Rectangle(0, 0, reader.ImageWidth, reader.ImageHeight / 2);
                var fittingItems = reader.GetItemsAtRectangle(rect, valreza.AF.Common.PageOcr.WordType.ShortGroup);
                if (fittingItems != null)
                {
                    var fitItems = fittingItems.Where(v => v.Text.RemoveNumberChars().Length == v.Text.Length).OrderByDescending(v => v.Region.Width);

                    if (fitItems.Any())
                    {
                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Passende Items gefunden:", fitItems.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);

                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Suche Items, 0 Worte zwischen Feldwert und Item horizontal", LearningTrace.DetailLearningField, LearningTrace.Page);
                        var orderedOcrItems = fitItems.Where(v => MathExtensions.IsSimilar(v.Region.Left, fieldItem.Region.Left, fieldItem.Region.Height)).OrderByDescending(v => v.Region.Width);
                        if (orderedOcrItems.Any())
                        {
                            if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Passende Items gefunden:", orderedOcrItems.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);

                            if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Suche bestes Item", LearningTrace.DetailLearningField, LearningTrace.Page);
                            var orderedOcrItemsAmount = orderedOcrItems.Where(v => v.Region.Top <= fieldItem.Region.Bottom).OrderByDescending(v => v.Region.Width);
                            if (orderedOcrItemsAmount.Any())
                            {
                                OcrItemQualityStorage storage = GetBestOcrItem(orderedOcrItemsAmount.ToArray(), fieldItem, fieldName, reader, ignoreValues);

                                return storage;
                            }
                        }
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// Ninth strategy: GetLeftWords with 4 and 9. Like GetLeftLargeArea, it tries count 0 and
        /// then count 1 words between, both without ignoreValues.
        /// </summary>
        private OcrItemQualityStorage GetLeftLargeBlock(OcrItem fieldItem, SinglePageResultReader reader, Regex keywordRegex, string fieldName, string ignoreValues, Field field)
        {
            var leftWords = fieldItem.GetLeftWords(reader, valreza.AF.Common.PageOcr.WordType.ShortGroup, 4, 9, reader.ImageHeight, reader.ImageWidth);
            if (leftWords != null)
            {
                if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Passende Items gefunden:", leftWords.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);


                if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Suche nach passenden Items mit Regex " + keywordRegex, LearningTrace.DetailLearningField, LearningTrace.Page);
                var fittingItems = leftWords.Where(v => FuzzyMatch(keywordRegex, v.Text, 3) || (v.Text.Length > 6 && v.Text.CountNumberAndSpecialChar() < 3)).OrderByDescending(v => v.Region.Width);

                if (fittingItems.Any())
                {
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Passende Items gefunden:", fittingItems.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);


                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Suche Items, 0 Worte zwischen Feldwert und Item horizontal", LearningTrace.DetailLearningField, LearningTrace.Page);
                    var orderedOcrItems = fittingItems.Where(v => !v.FindWordsBetweenHorizontal2(fieldItem, 0, reader)).OrderByDescending(v => v.Region.Width);
                    if (orderedOcrItems.Any())
                    {
                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Passende Items gefunden:", orderedOcrItems.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);


                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Suche bestes Item", LearningTrace.DetailLearningField, LearningTrace.Page);
                        OcrItemQualityStorage storage = GetBestOcrItem(orderedOcrItems.ToArray(), fieldItem, fieldName, reader, ignoreValues);
                       
                        return storage;
                    }

                    orderedOcrItems = fittingItems.Where(v => !v.FindWordsBetweenHorizontal2(fieldItem, 1, reader)).OrderByDescending(v => v.Region.Width);
                    if (orderedOcrItems.Any())
                    {
                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Passende Items gefunden:", orderedOcrItems.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);


                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Suche bestes Item", LearningTrace.DetailLearningField, LearningTrace.Page);
                        OcrItemQualityStorage storage = GetBestOcrItem(orderedOcrItems.ToArray(), fieldItem, fieldName, reader, ignoreValues);
                        
                        return storage;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Last strategy, used for fields that are not amount types. In the upper half of the page
        /// it looks for a ShortGroup item containing "CREDIT NOTE", or failing that "INVOICE",
        /// compared in upper case, and takes the widest. Neither the regex nor the position
        /// relative to the value plays a part.
        /// </summary>
        private OcrItemQualityStorage GetUpperHalfFixedValues(OcrItem fieldItem, SinglePageResultReader reader, Regex keywordRegex, string fieldName, string ignoreValues, Field field)
        {
            if (!field.IsAmountType())
            {
                var rect = new Rectangle(0, 0, reader.ImageWidth, reader.ImageHeight / 2);
                var fittingItems = reader.GetItemsAtRectangle(rect, valreza.AF.Common.PageOcr.WordType.ShortGroup);
                if (fittingItems != null)
                {
                    var fitItems = fittingItems.Where(v => v.Text.ToUpper().Contains("CREDIT NOTE")).OrderByDescending(v => v.Region.Width);

                    if (fitItems.Any())
                    {
                        // A fixed quality of 1 passes both the 0.16 bar and the default 0.30
                        // threshold. Whether the item is returned still depends on its exact text
                        // occurring once in the page text.
                        return new OcrItemQualityStorage(fitItems.First(), 1);
                    }
                    else
                    {
                        fitItems = fittingItems.Where(v => v.Text.ToUpper().Contains("INVOICE")).OrderByDescending(v => v.Region.Width);

                        if (fitItems.Any())
                        {
                            return new OcrItemQualityStorage(fitItems.First(), 1);
                        }
                    }
                }
            }

            return null;
        }
        #endregion

        /// <summary>
        /// The order of this list is the search order, and FindBestKeyword stops at the first
        /// accepted result. Positions 0 and 1 must stay the two "Nearest" strategies, because the
        /// loop gives indexes below 2 the fixed 0.16 bar. Each entry is invoked with the value
        /// item, reader, compiled regex, field name, ignore pattern and field.
        /// </summary>
        private List<KeywordSearcher> AssignSearchMethods()
        {
            List<KeywordSearcher> searchingMethods = new List<KeywordSearcher>();

            searchingMethods.Add(GetLeftSmallAreaNearest);
            searchingMethods.Add(GetAboveSmallAreaNearest);

            searchingMethods.Add(GetLeftSmallArea);
            searchingMethods.Add(GetLeftLargerArea);
            searchingMethods.Add(GetLeftSmallAreaOneWordBetween);
            searchingMethods.Add(GetAboveSmallArea);
            searchingMethods.Add(GetAboveLargerArea);
            searchingMethods.Add(GetLeftLargeArea);
            searchingMethods.Add(GetLeftLargeBlock);
            searchingMethods.Add(GetUpperHalfFixedValues);

            return searchingMethods;
        }
        #endregion

        /// <summary>
        /// Core search. Strategies run in AssignSearchMethods order. A result counts only if it is
        /// not forbidden and its text occurs exactly once in reader.FullText. It is returned at
        /// once if it beats its bar; otherwise it is stored. If nothing beats its bar, the stored
        /// result with the highest quality wins. For example, 0.14 from strategy 0 and 0.28 from
        /// strategy 2 (threshold 0.30) are both stored, and the 0.28 item is returned.
        /// </summary>
        public OcrItem FindBestKeyword(OcrItem fieldValueOcrItem, string fieldName, SinglePageResultReader reader, string regex, double qualityThreshold, Field field)
        {
            // A null reader or value item is logged and yields null before any strategy runs or
            // any trace is written.
            if (reader == null)
            {
                _log.Error("FindBestKeyword failed! OcrPage ist null");
                return null;
            }

            if (fieldValueOcrItem == null)
            {
                _log.Error("FindBestKeyword failed! value OcrItem is null");
                return null;
            }

            OcrItem keywordOcrItem = null;
            List<OcrItemQualityStorage> qualities = new List<OcrItemQualityStorage>();

            List<KeywordSearcher> searchingMethods = AssignSearchMethods();

            // Compiled once and shared by all strategies. An invalid pattern throws here, outside
            // the per-strategy try block, so the exception reaches the caller.
            var keywordRegex = new Regex(regex);

            // Character class of '.', ':', '/', '-' and '#'. It goes to every strategy, which
            // hands it to its words-between checks and scoring calls.
            const string ignoreValues = "[\\.:/\\-#]";

            for (int i = 0; i < searchingMethods.Count; i++)
            {
                var searcher = searchingMethods[i];
                try
                {

                    // Each strategy returns null for no result. Exceptions thrown inside it are
                    // caught below, so one failing strategy does not stop the later ones.
                    var quality = searcher(fieldValueOcrItem, reader, keywordRegex, fieldName, ignoreValues, field);

                    if (quality != null && !IsKeywordForbidden(quality.OcrItem))
                    {
                        // Counts case-sensitive, non-overlapping occurrences of the exact item
                        // text in the page text. Anything other than exactly 1 drops the result
                        // completely; it is not even stored. A label like "Date" on a page that
                        // also reads "Due Date" yields 2 and is ignored, as is a text that does
                        // not appear verbatim in FullText.
                        int wordcounter = GetWordCounter(reader.FullText, quality.OcrItem.Text);

                        if (wordcounter == 1)
                        {
                            // The two Nearest strategies already passed NearestKeyword, so they
                            // get the lower fixed bar of 0.16 instead of qualityThreshold. A
                            // result at or below the bar is kept for the final comparison.
                            if (i < 2)
                            {
                                if (quality.Quality > .16)
                                {
                                    keywordOcrItem = quality.OcrItem;
                                    return keywordOcrItem;
                                }
                                else
                                {
                                    qualities.Add(quality);
                                }
                            }
                            else
                            {
                                // Strict comparison: with the default 0.30, a result of exactly
                                // 0.30 is stored rather than returned.
                                if (quality.Quality > qualityThreshold)
                                {
                                    keywordOcrItem = quality.OcrItem;
                                    return keywordOcrItem;
                                }
                                else
                                {
                                    qualities.Add(quality);
                                }
                            }

                        }
                    }
                }
                catch (Exception ex)
                {
                    // Only logged; the loop continues with the next strategy, and results stored
                    // so far stay in play.
                    _log.Error(ex);
                }
            }

            // Nothing was stored because every strategy returned null, threw, was forbidden or
            // failed the occurrence count.
            if (qualities.Count <= 0)
            {
                if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Kein passendes Keyword gefunden", LearningTrace.DetailLearningField, LearningTrace.Page);
                return null;
            }

            // The highest quality wins. On a tie, the item whose left edge is horizontally closest
            // to the value's left edge wins. For example, with the value at left 400 and two
            // stored items at 0.25 with left edges 100 and 380, the second (distance 20) is
            // chosen.
            var orderedQualities = qualities.OrderByDescending(v => v.Quality).ThenBy(v => Math.Abs(v.OcrItem.Region.Left - fieldValueOcrItem.Region.Left)).Select(v => v.OcrItem);

            OcrItem finalItem = orderedQualities.ElementAt(0);

            if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Keyword gefunden:", finalItem, LearningTrace.DetailLearningField);

            if (finalItem != null)
            {
                _log.Info(string.Format("Keyword {0} for {1}", finalItem, fieldValueOcrItem));
                valreza.CaptureThis.Common.Tools.DebugCTTools.WriteLine4Debug(
                    $"KeywordFinder.FindBestKeyword {finalItem} for {fieldValueOcrItem}", true);
            }

            return finalItem;
        }

        /// <summary>
        /// Regex.Escape turns the item text into a literal pattern, so characters such as '.' or
        /// '#' inside a keyword count only as themselves. The match is case-sensitive and also
        /// counts the text inside longer words.
        /// </summary>
        private static int GetWordCounter(string readerFullText, string ocrItemText)
        {
            var matchCollection = Regex.Matches(readerFullText, Regex.Escape(ocrItemText));
            int wordcounter = matchCollection.Count;
            return wordcounter;
        }

        /// <summary>
        /// Rejects null items, empty or whitespace-only text, and the exact texts "EUR" and "USD".
        /// The comparison is case-sensitive and whole-text, so "EUR:" is not rejected.
        /// </summary>
        private bool IsKeywordForbidden(OcrItem tmpStorageOcrItem)
        {
            if (tmpStorageOcrItem == null)
                return true;

            var text = tmpStorageOcrItem.Text;

            if (string.IsNullOrWhiteSpace(text))
                return true;

            if (text == "EUR" || text == "USD")
                return true;


            return false;
        }

        /// <summary>
        /// finds all possible keywords for a field value
        /// </summary>
        /// <param name="fieldItem">ocritem of the field value</param>
        /// <param name="reader">page reader</param>
        /// <returns></returns>
        public List<OcrItem> FindPossibleKeywords(OcrItem fieldItem, SinglePageResultReader reader)
        {
            // Same pattern as the qualityThreshold overload of FindBestKeyword: the first
            // alternative is anchored only at the start and the second only at the end.
            return FindPossibleKeywords(fieldItem, reader,
                "^([a-zA-Z]{2,}\\s?[\\.:#]{0,2})|([a-zA-Z]{2,}(\\s?|[-/\\.]{0,2})[a-zA-Z]{2,}[\\.:#]?)$");
        }

        /// <summary>
        /// finds all possible keywords for a field value
        /// </summary>
        /// <param name="fieldItem">ocritem of the field value</param>
        /// <param name="reader">page reader</param>
        /// <param name="regex">regex describing the appearance of keywords</param>
        /// <returns></returns>
        public List<OcrItem> FindPossibleKeywords(OcrItem fieldItem, SinglePageResultReader reader, string regex)
        {
            // Collects candidates from four passes and then de-duplicates them. The passes are:
            // left words (2 and 25) with count 0 between, kept above 0.12; left words (1 and 25)
            // with count 1, kept above 0.15; words above (5 and 8) with count 0 vertically and a
            // left edge similar within the value's height, kept above 0.15; and the same above
            // words with vertical count 1, kept above 0.15. All scoring uses the empty field name.
            List<OcrItem> keywordOcrItem = new List<OcrItem>();
            Regex keywordRegex = new Regex(regex);
            string ignoreValues = "[\\.:/\\-#]";
            // With a null value item or reader, every pass is skipped and an empty list is
            // returned.
            if (fieldItem != null && reader != null)
            {
                var leftWords = fieldItem.GetLeftWords(reader, valreza.AF.Common.PageOcr.WordType.ShortGroup, 2, 25, reader.ImageWidth, reader.ImageHeight);

                if (leftWords != null)
                {
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Folgende Items in Region gefunden:", leftWords.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);

                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Suche Items mit Regex " + keywordRegex, LearningTrace.DetailLearningField, LearningTrace.Page);
                    var fittingItems = leftWords.Where(v => (FuzzyMatch(keywordRegex, v.Text, 3)) || (v.Text.Length > 6 && v.Text.CountNumberAndSpecialChar() < 3)).OrderByDescending(v => v.Region.Width);

                    if (fittingItems.Any())
                    {
                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Passende Items gefunden:", fittingItems.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);

                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Finde Items, kein Wort zwischen Feldwert und Item horizontal", LearningTrace.DetailLearningField, LearningTrace.Page);

                        var orderedOcrItems = fittingItems.Where(v => !v.FindWordsBetweenHorizontal2(fieldItem, 0, reader, ignoreValues)).OrderByDescending(v => v.Region.Width);
                        if (orderedOcrItems.Any())
                        {
                            if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Passende Items gefunden:", orderedOcrItems.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);
                            foreach (OcrItem item in orderedOcrItems)
                            {
                                if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Bestimmte Qualität für:", item, LearningTrace.DetailLearningField);
                                var itemQuality = GetOcrItemQuality(item, reader, ignoreValues, fieldItem);
                                // Scores come from the four-argument GetOcrItemQuality, so the
                                // classifier runs with field name "". An item found by several
                                // passes is added each time; duplicates are removed only at the
                                // end.
                                if (itemQuality > 0.12)
                                {
                                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Item liegt über Qualitätsschwelle. Mögliches Keyword", LearningTrace.DetailLearningField, LearningTrace.Page);
                                    keywordOcrItem.Add(item);
                                }
                                else
                                {
                                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Item liegt unter Qualitätsschwelle. Kein mögliches Keyword", LearningTrace.DetailLearningField, LearningTrace.Page);
                                }
                            }
                        }
                        else
                        {
                            if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Keine passenden Items gefunden", LearningTrace.DetailLearningField, LearningTrace.Page);
                        }
                    }
                    else
                    {
                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Keine passenden Items gefunden", LearningTrace.DetailLearningField, LearningTrace.Page);
                    }
                }
                else
                {
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Keine Items in Region gefunden", LearningTrace.DetailLearningField, LearningTrace.Page);
                }

                leftWords = fieldItem.GetLeftWords(reader, valreza.AF.Common.PageOcr.WordType.ShortGroup, 1, 25, reader.ImageWidth, reader.ImageHeight);

                if (leftWords != null)
                {
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Folgende Items in Region gefunden:", leftWords.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);

                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Suche Items mit Regex " + keywordRegex, LearningTrace.DetailLearningField, LearningTrace.Page);
                    var fittingItems = leftWords.Where(v => (FuzzyMatch(keywordRegex, v.Text, 3)) || (v.Text.Length > 6 && v.Text.CountNumberAndSpecialChar() < 3)).OrderByDescending(v => v.Region.Width);

                    if (fittingItems.Any())
                    {
                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Passende Items gefunden:", fittingItems.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);

                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Finde Items, ein Wort zwischen Feldwert und Item horizontal", LearningTrace.DetailLearningField, LearningTrace.Page);
                        var orderedOcrItems = fittingItems.Where(v => !v.FindWordsBetweenHorizontal2(fieldItem, 1, reader, ignoreValues)).OrderByDescending(v => v.Region.Width);
                        if (orderedOcrItems.Any())
                        {
                            if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Passende Items gefunden:", orderedOcrItems.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);

                            foreach (OcrItem item in orderedOcrItems)
                            {
                                if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Bestimmte Qualität für:", item, LearningTrace.DetailLearningField);
                                var itemQuality = GetOcrItemQuality(item, reader, ignoreValues, fieldItem);
                                if (itemQuality > 0.15)
                                {
                                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Item liegt über Qualitätsschwelle. Mögliches Keyword", LearningTrace.DetailLearningField, LearningTrace.Page);
                                    keywordOcrItem.Add(item);
                                }
                                else
                                {
                                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Item liegt unter Qualitätsschwelle. Kein mögliches Keyword", LearningTrace.DetailLearningField, LearningTrace.Page);
                                }
                            }
                        }
                        else
                        {
                            if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Keine passenden Items gefunden", LearningTrace.DetailLearningField, LearningTrace.Page);
                        }
                    }
                    else
                    {
                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Keine passenden Items gefunden", LearningTrace.DetailLearningField, LearningTrace.Page);
                    }
                }
                else
                {
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Keine Items in der Region gefunden", LearningTrace.DetailLearningField, LearningTrace.Page);
                }

                var orderedAboveWords = fieldItem.GetAboveWords(reader, WordType.ShortGroup, 5, 8, reader.ImageHeight, reader.ImageWidth);

                if (orderedAboveWords != null)
                {
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Folgende Items in Region gefunden:", orderedAboveWords.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);

                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Suche Items mit Regex " + keywordRegex, LearningTrace.DetailLearningField, LearningTrace.Page);
                    IOrderedEnumerable<OcrItem> fittingItems = orderedAboveWords.Where(x => (FuzzyMatch(keywordRegex, x.Text, 3)) || (x.Text.Length > 6 && x.Text.CountNumberAndSpecialChar() < 3)).OrderByDescending(v => v.Region.Width);

                    if (fittingItems.Any())
                    {
                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Passende Items gefunden:", fittingItems.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);

                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Finde Items, kein Wort zwischen Feldwert und Item vertikal", LearningTrace.DetailLearningField, LearningTrace.Page);
                        var orderedOcrItems = fittingItems.Where(v => !(v.FindWordsBetweenVertical(fieldItem, 0, reader)) && MathExtensions.IsSimilar(v.Region.Left, fieldItem.Region.Left, fieldItem.Region.Height)).OrderByDescending(v => v.Region.Width);
                        if (orderedOcrItems.Any())
                        {
                            if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Passende Items gefunden:", orderedOcrItems.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);

                            foreach (OcrItem item in orderedOcrItems)
                            {
                                if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Bestimmte Qualität für:", item, LearningTrace.DetailLearningField);
                                var itemQuality = GetOcrItemQuality(item, reader, ignoreValues, fieldItem);
                                if (itemQuality > 0.15)
                                {
                                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Item liegt über Qualitätsschwelle. Mögliches Keyword", LearningTrace.DetailLearningField, LearningTrace.Page);
                                    keywordOcrItem.Add(item);
                                }
                                else
                                {
                                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Item liegt unter Qualitätsschwelle. Kein mögliches Keyword", LearningTrace.DetailLearningField, LearningTrace.Page);
                                }
                            }
                        }
                        else
                        {
                            if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Keine passenden Items gefunnden", LearningTrace.DetailLearningField, LearningTrace.Page);
                        }
                    }

                    // The fourth pass reuses the above-word list but rebuilds the fuzzy filter,
                    // then accepts items with vertical count 1 and no left-edge condition.
                    fittingItems = orderedAboveWords.Where(x => (FuzzyMatch(keywordRegex, x.Text, 3)) || (x.Text.Length > 6 && x.Text.CountNumberAndSpecialChar() < 3)).OrderByDescending(v => v.Region.Width);
                    if (fittingItems.Any())
                    {
                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Finde Items, ein Wort zwischen Feldwert und Item vertikal/horizontal", LearningTrace.DetailLearningField, LearningTrace.Page);

                        var orderedOcrItems = fittingItems.Where(v => !v.FindWordsBetweenVertical(fieldItem, 1, reader)).OrderByDescending(v => v.Region.Width);
                        if (orderedOcrItems.Any())
                        {
                            if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Passende Items gefunden:", orderedOcrItems.ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);

                            foreach (OcrItem item in orderedOcrItems)
                            {
                                if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Bestimmte Qualität für:", item, LearningTrace.DetailLearningField);
                                var itemQuality = GetOcrItemQuality(item, reader, ignoreValues, fieldItem);
                                if (itemQuality > 0.15)
                                {
                                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Item liegt über Qualitätsschwelle. Mögliches Keyword", LearningTrace.DetailLearningField, LearningTrace.Page);
                                    keywordOcrItem.Add(item);
                                }
                                else
                                {
                                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Item liegt unter Qualitätsschwelle. Kein mögliches Keyword", LearningTrace.DetailLearningField, LearningTrace.Page);
                                }
                            }
                        }
                        else
                        {
                            if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Keine passenden Items gefunden", LearningTrace.DetailLearningField, LearningTrace.Page);
                        }
                    }
                    else
                    {
                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Keine passenden Items gefunden", LearningTrace.DetailLearningField, LearningTrace.Page);
                    }
                }
                else
                {
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Keine Items in Region gefunden", LearningTrace.DetailLearningField, LearningTrace.Page);
                }
            }

            if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Folgende mögliche Keywords gefunden:", keywordOcrItem.Distinct().ToArray(), LearningTrace.DetailLearningField, LearningTrace.Page);

            List<int> forbiddenIndices = new List<int>();
            for (int i = 0; i < keywordOcrItem.Count; i++)
            {
                for (int j = i + 1; j < keywordOcrItem.Count; j++)
                {
                    StringBuilder newstringBuilder = new StringBuilder();
                    string without = keywordOcrItem[i].Text;
                    foreach (char c in without)
                    {
                        if (char.IsLetterOrDigit(c)) newstringBuilder.Append(c);
                    }

                    var before = newstringBuilder.ToString();

                    newstringBuilder = new StringBuilder();
                    string with = keywordOcrItem[j].Text;
                    foreach (char c in with)
                    {
                        if (char.IsLetterOrDigit(c)) newstringBuilder.Append(c);
                    }

                    var after = newstringBuilder.ToString();

                    if (before.Equals(after, StringComparison.Ordinal))
                    {
                        forbiddenIndices.Add(keywordOcrItem[i].Text.Length > keywordOcrItem[j].Text.Length ? i : j);
                    }
                }
            }

            // Returned longest text first, with duplicates removed through OcrItem's own equality
            // and forbidden texts dropped.
            var toOrderList = keywordOcrItem.OrderByDescending(v => v.Text.Length);

            List<OcrItem> finalList = toOrderList.Distinct().Where(x => !IsKeywordForbidden(x)).ToList();

            return finalList;
        }

        /// <summary>
        /// Confirms that keywordItem is the nearest label. Depending on where keywordItem lies
        /// relative to the value (left-above, left, or above), the search radius is the gap between
        /// them. Words within that radius that pass the keyword filter and have nothing between
        /// themselves and the value are rescored with the empty field name; if any scores strictly
        /// above keywordQuality, the candidate is rejected. Positions to the right, below, or
        /// unknown always return false.
        /// </summary>
        private bool NearestKeyword(OcrItem fieldItem, OcrItem keywordItem, SinglePageResultReader reader, Regex keywordRegex, double keywordQuality)
        {
            if (LearningTrace.LastBase != null) LearningTrace.SubDetail1 = LearningTrace.LastBase.AddDetail("Prüfen, ob " + keywordItem.Text + " nächstliegendes Keyword ist:", LearningTrace.DetailLearningField, LearningTrace.Page);

            if (fieldItem == null) throw new ArgumentNullException(nameof(fieldItem));
            if (keywordItem == null) throw new ArgumentNullException(nameof(keywordItem));
            if (keywordRegex == null) throw new ArgumentNullException(nameof(keywordRegex));

            var position = GetPosition(keywordItem, fieldItem);
            int wordSearchingDistance = 0;
            OcrItem[] fittingItems;

            switch (position)
            {
                case RegionFlags.Left | RegionFlags.Above:
                    {
                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail2 = LearningTrace.LastBase.AddDetail("Item liegt links über Feldwert", LearningTrace.SubDetail1, LearningTrace.Page);
                        // Horizontal gap between the label's right edge and the value's left edge.
                        // For example, a value at left 400 and a label ending at 330 give a radius
                        // of 70 for FindWordsAround.
                        wordSearchingDistance = fieldItem.Region.Left - keywordItem.Region.Right;
                        fittingItems = fieldItem.FindWordsAround(reader, WordType.ShortGroup, wordSearchingDistance);
                        if (fittingItems != null)
                        {
                            if (LearningTrace.LastBase != null) LearningTrace.SubDetail2 = LearningTrace.LastBase.AddDetail("Weiter Items um Feldwert gefunden:", fittingItems.ToArray(), LearningTrace.SubDetail1, LearningTrace.Page);

                            var items = fittingItems.Where(v => FuzzyMatch(keywordRegex, v.Text, 3) || (v.Text.Length > 6 && v.Text.CountNumberAndSpecialChar() < 3));
                            if (items.Any())
                            {
                                if (LearningTrace.LastBase != null) LearningTrace.SubDetail2 = LearningTrace.LastBase.AddDetail("Passende Items um Feldwert gefunden:", items.ToArray(), LearningTrace.SubDetail1, LearningTrace.Page);

                                var itemsWithoutWords = items.Where(v => !v.FindWordsBetweenVerticalHorizontal(fieldItem, 0, reader));
                                if (itemsWithoutWords.Any())
                                {
                                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail2 = LearningTrace.LastBase.AddDetail("Items ohne Wort dazwischen gefunden:", itemsWithoutWords.ToArray(), LearningTrace.SubDetail1, LearningTrace.Page);

                                    // Rescoring uses the empty field name and an empty ignore
                                    // pattern, while keywordQuality came from scoring with the
                                    // real field name, so the two values can come from different
                                    // classifier settings. The candidate itself may be among these
                                    // items.
                                    var qualificatedItems = itemsWithoutWords.Where(v => GetOcrItemQuality(v, reader, "", fieldItem) > keywordQuality);
                                    if (qualificatedItems.Any())
                                    {
                                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail2 = LearningTrace.LastBase.AddDetail("Items mit höherer Qualität gefunden:", qualificatedItems.ToArray(), LearningTrace.SubDetail1, LearningTrace.Page);
                                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail2 = LearningTrace.LastBase.AddDetail("Item ist nicht nächstes Keyword", LearningTrace.SubDetail1, LearningTrace.Page);
                                        return false;
                                    }
                                }
                            }
                        }

                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail2 = LearningTrace.LastBase.AddDetail("Item ist nächstes Keyword", LearningTrace.SubDetail1, LearningTrace.Page);
                        return true;
                    }
                // Labels to the right of the value, or anywhere below it, never pass, so the two
                // Nearest strategies can only accept labels to the left of or above the value.
                case RegionFlags.Right | RegionFlags.Above:
                    {
                        return false;
                    }
                case RegionFlags.Left:
                    {
                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail2 = LearningTrace.LastBase.AddDetail("Item liegt links von Feldwert", LearningTrace.SubDetail1, LearningTrace.Page);
                        wordSearchingDistance = fieldItem.Region.Left - keywordItem.Region.Right;
                        fittingItems = fieldItem.FindWordsAround(reader, WordType.ShortGroup, wordSearchingDistance);
                        if (fittingItems != null)
                        {
                            if (LearningTrace.LastBase != null) LearningTrace.SubDetail2 = LearningTrace.LastBase.AddDetail("Weiter Items um Feldwert gefunden:", fittingItems.ToArray(), LearningTrace.SubDetail1, LearningTrace.Page);

                            var items = fittingItems.Where(v => FuzzyMatch(keywordRegex, v.Text, 3) || (v.Text.Length > 6 && v.Text.CountNumberAndSpecialChar() < 3));
                            if (items.Any())
                            {
                                if (LearningTrace.LastBase != null) LearningTrace.SubDetail2 = LearningTrace.LastBase.AddDetail("Passende Items um Feldwert gefunden:", items.ToArray(), LearningTrace.SubDetail1, LearningTrace.Page);

                                // For a label directly to the left, competitors must have no words
                                // between them and the value either horizontally or vertically.
                                var itemsWithoutWords = items.Where(v => !v.FindWordsBetweenHorizontal2(fieldItem, 0, reader) && !v.FindWordsBetweenVertical(fieldItem, 0, reader));
                                if (itemsWithoutWords.Any())
                                {
                                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail2 = LearningTrace.LastBase.AddDetail("Items ohne Wort dazwischen gefunden:", itemsWithoutWords.ToArray(), LearningTrace.SubDetail1, LearningTrace.Page);

                                    var qualificatedItems = itemsWithoutWords.Where(v => GetOcrItemQuality(v, reader, "", fieldItem) > keywordQuality);
                                    if (qualificatedItems.Any())
                                    {
                                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail2 = LearningTrace.LastBase.AddDetail("Items mit höherer Qualität gefunden:", qualificatedItems.ToArray(), LearningTrace.SubDetail1, LearningTrace.Page);
                                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail2 = LearningTrace.LastBase.AddDetail("Item ist nicht nächstes Keyword", LearningTrace.SubDetail1, LearningTrace.Page);
                                        return false;
                                    }
                                }
                            }
                        }

                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail2 = LearningTrace.LastBase.AddDetail("Item ist nächstes Keyword", LearningTrace.SubDetail1, LearningTrace.Page);
                        return true;
                    }
                case RegionFlags.Right:
                    {
                        return false;
                    }
                case RegionFlags.Below:
                    {
                        // until now no examples
                        return false;
                    }
                case RegionFlags.Left | RegionFlags.Below:
                    {
                        // until now no examples
                        return false;
                    }
                case RegionFlags.Right | RegionFlags.Below:
                    {
                        // until now no examples
                        return false;
                    }
                case RegionFlags.Above:
                    {
                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail2 = LearningTrace.LastBase.AddDetail("Item liegt über Feldwert", LearningTrace.SubDetail1, LearningTrace.Page);
                        // For a label directly above, the radius is the vertical gap between the
                        // label's bottom and the value's top.
                        wordSearchingDistance = fieldItem.Region.Top - keywordItem.Region.Bottom;
                        fittingItems = fieldItem.FindWordsAround(reader, WordType.ShortGroup, wordSearchingDistance);
                        if (fittingItems != null)
                        {
                            if (LearningTrace.LastBase != null) LearningTrace.SubDetail2 = LearningTrace.LastBase.AddDetail("Weiter Items um Feldwert gefunden:", fittingItems.ToArray(), LearningTrace.SubDetail1, LearningTrace.Page);

                            var items = fittingItems.Where(v => FuzzyMatch(keywordRegex, v.Text, 3) || (v.Text.Length > 6 && v.Text.CountNumberAndSpecialChar() < 3));
                            if (items.Any())
                            {
                                if (LearningTrace.LastBase != null) LearningTrace.SubDetail2 = LearningTrace.LastBase.AddDetail("Passende Items um Feldwert gefunden:", items.ToArray(), LearningTrace.SubDetail1, LearningTrace.Page);

                                var itemsWithoutWords = items.Where(v => !v.FindWordsBetweenVertical(fieldItem, 0, reader) && !v.FindWordsBetweenHorizontal2(fieldItem, 0, reader));
                                if (itemsWithoutWords.Any())
                                {
                                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail2 = LearningTrace.LastBase.AddDetail("Items ohne Wort dazwischen gefunden:", itemsWithoutWords.ToArray(), LearningTrace.SubDetail1, LearningTrace.Page);

                                    var qualificatedItems = itemsWithoutWords.Where(v => GetOcrItemQuality(v, reader, "", fieldItem) > keywordQuality);
                                    if (qualificatedItems.Any())
                                    {
                                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail2 = LearningTrace.LastBase.AddDetail("Items mit höherer Qualität gefunden:", qualificatedItems.ToArray(), LearningTrace.SubDetail1, LearningTrace.Page);
                                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail2 = LearningTrace.LastBase.AddDetail("Item ist nicht nächstes Keyword", LearningTrace.SubDetail1, LearningTrace.Page);
                                        return false;
                                    }
                                }
                            }
                        }

                        if (LearningTrace.LastBase != null) LearningTrace.SubDetail2 = LearningTrace.LastBase.AddDetail("Item ist nächstes Keyword", LearningTrace.SubDetail1, LearningTrace.Page);
                        return true;
                    }
                case RegionFlags.Unknown:
                    {
                        // until now no examples
                        return false;
                    }
            }
            // until now no examples
            return false;
        }

        /// <summary>
        /// finds best fitting item within all items being the fieldname
        /// </summary>
        /// <param name="items">all items</param>
        /// <param name="fieldItem">the field value item</param>
        /// <param name="reader">page reader</param>
        /// <param name="ignoreValues">regex describing what could be ignored</param>
        /// <returns></returns>
        private OcrItemQualityStorage GetBestOcrItem(IEnumerable<OcrItem> items, OcrItem fieldItem, SinglePageResultReader reader, string ignoreValues)
        {
            // Passes "" as the field name. Because it is not null, candidates are still scored,
            // with the classifier built for an empty name.
            return GetBestOcrItem(items, fieldItem, "", reader, ignoreValues);
        }

        /// <summary>
        /// finds best fitting item within all items being the fieldname
        /// </summary>
        /// <param name="items">all items</param>
        /// <param name="fieldItem">the field value item</param>
        /// <param name="fieldName">the name of the property</param>
        /// <param name="reader">page reader</param>
        /// <param name="ignoreValues">regex describing what could be ignored</param>
        /// <returns></returns>
        private OcrItemQualityStorage GetBestOcrItem(IEnumerable<OcrItem> items, OcrItem fieldItem,
            string fieldName, SinglePageResultReader reader, string ignoreValues)
        {
            // A null field name skips scoring entirely and returns null. Callers in the strategies
            // then fail on storage.OcrItem, and FindBestKeyword catches that.
            if (fieldName != null)
            {
                OcrItem keyWordOcrItem = null;
                double quality = 0;
                foreach (OcrItem item in items)
                {
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail2 = LearningTrace.LastBase.AddDetail("Bestimme Qualitätswert von " + item.Text + ":", LearningTrace.SubDetail1, LearningTrace.Page);
                    double tmpQuality = GetOcrItemQuality(item, fieldName, reader, ignoreValues, fieldItem);
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail2 = LearningTrace.LastBase.AddDetail("Qualitätswert bestimmt: " + tmpQuality, LearningTrace.SubDetail1, LearningTrace.Page);

                    // The running best starts at 0 and only a strictly higher score replaces it.
                    // Items scoring 0 or less, including the -1 for null inputs, are never chosen,
                    // and among equal scores the first item (the widest, given the callers' sort)
                    // stays.
                    if (tmpQuality > quality)
                    {
                        // When the current pick's text contains the new item's text, the higher
                        // score is taken over but the pick stays. For example, best "Invoice No:"
                        // at 0.20 and then "No:" at 0.25 gives ("Invoice No:", 0.25). Later items
                        // must then beat 0.25.
                        if (keyWordOcrItem != null && keyWordOcrItem.Text.Contains(item.Text))
                        {
                            quality = tmpQuality;
                            continue;
                        }

                        quality = tmpQuality;
                        keyWordOcrItem = item;
                    }
                }
                // Null when the list was empty or no item scored above 0.
                if (keyWordOcrItem != null) return new OcrItemQualityStorage(keyWordOcrItem, quality);
            }
            return null;
        }

        /// <summary>
        /// calculates a quality for a ocritem using rule based algorithm
        /// </summary>
        /// <param name="item">the item to get a quality for</param>
        /// <param name="reader">page reader</param>
        /// <param name="ignoreValues">regex describing what could be ignored</param>
        /// <param name="fieldItem">the field value item</param>
        /// <returns></returns>
        private double GetOcrItemQuality(OcrItem item, SinglePageResultReader reader, string ignoreValues, OcrItem fieldItem)
        {
            // Used for scoring that has no field name: FindPossibleKeywords and the competitor
            // check in NearestKeyword.
            return GetOcrItemQuality(item, "", reader, ignoreValues, fieldItem);
        }

        /// <summary>
        /// calculates a quality for a ocritem using rule based algorithm
        /// </summary>
        /// <param name="item">the item to get a quality for</param>
        /// <param name="fieldName">the name of the property</param>
        /// <param name="reader">page reader</param>
        /// <param name="ignoreValues">regex describing what could be ignored</param>
        /// <param name="fieldItem">the field value item</param>
        /// <returns></returns>
        private double GetOcrItemQuality(OcrItem item, string fieldName, SinglePageResultReader reader, string ignoreValues, OcrItem fieldItem)
        {
            // Returns -1 when any input is null, which GetBestOcrItem never selects. Otherwise the
            // score is the KeywordClassificator value for the text with the value removed, plus
            // fixed bonuses for the original text's ending and style and for its position relative
            // to the value.
            if (fieldName != null && reader != null && fieldItem != null && item != null)
            {
                OcrItem tmpOcrItem = null;
                // Strips the value text out of items whose OCR text includes it. This keeps the
                // classifier and GetPosition from seeing the value as part of the label.
                tmpOcrItem = RemoveFieldValue(item, fieldItem);
                RegionFlags regionFlags = GetPosition(tmpOcrItem, fieldItem);
                KeywordClassificator keyWordClassificator = new KeywordClassificator(fieldName);
                double quality = 0;
                quality = keyWordClassificator.Classify(tmpOcrItem.Text);
                if (LearningTrace.LastBase != null) LearningTrace.SubDetail3 = LearningTrace.LastBase.AddDetail("Bestimmte Qualitätswert der Keyword Regeln:", LearningTrace.SubDetail2, LearningTrace.Page);
                if (LearningTrace.LastBase != null) LearningTrace.SubDetail4 = LearningTrace.LastBase.AddDetail(quality.ToString(), LearningTrace.SubDetail3, LearningTrace.Page);


                if (LearningTrace.LastBase != null) LearningTrace.SubDetail4 = LearningTrace.LastBase.AddDetail("Bestimme Modifikatoren:", LearningTrace.SubDetail3, LearningTrace.Page);

                // Both endings are checked on the original text. Only one can be true at a time,
                // so punctuation adds at most 0.12, e.g. "Datum:" gains 0.12 and "Nr." gains 0.06.
                if (item.Text.EndsWith(":"))
                {
                    quality += 0.12;
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail5 = LearningTrace.LastBase.AddDetail("Item endet auf ':'", LearningTrace.SubDetail4, LearningTrace.Page);
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail6 = LearningTrace.LastBase.AddDetail("0.12", LearningTrace.SubDetail5, LearningTrace.Page);
                }
                if (item.Text.EndsWith("."))
                {
                    quality += 0.06;
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail5 = LearningTrace.LastBase.AddDetail("Item endet auf '.'", LearningTrace.SubDetail4, LearningTrace.Page);
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail6 = LearningTrace.LastBase.AddDetail("0.06", LearningTrace.SubDetail5, LearningTrace.Page);
                }
                if (item.Bold)
                {
                    quality += 0.05;
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail5 = LearningTrace.LastBase.AddDetail("Item ist fett gedruckt", LearningTrace.SubDetail4, LearningTrace.Page);
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail6 = LearningTrace.LastBase.AddDetail("0.05", LearningTrace.SubDetail5, LearningTrace.Page);
                }
                // Any Underlined value other than "none" adds the bonus, including an empty
                // string.
                if (item.Underlined != "none")
                {
                    quality += 0.02;
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail5 = LearningTrace.LastBase.AddDetail("Item ist unterstrichen", LearningTrace.SubDetail4, LearningTrace.Page);
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail6 = LearningTrace.LastBase.AddDetail("0.02", LearningTrace.SubDetail5, LearningTrace.Page);
                }
                //is item left of field value?
                if ((regionFlags & RegionFlags.Left) == RegionFlags.Left)
                    quality += AddLeftRegionModifiers(tmpOcrItem, fieldItem, reader);

                //is item above field value?
                if ((regionFlags & RegionFlags.Above) == RegionFlags.Above)
                    quality += AddAboveRegionModifiers(tmpOcrItem, fieldItem, reader);

                //is item above left of field value?
                if (regionFlags == (RegionFlags.Left | RegionFlags.Above))
                    quality += AddAboveLeftRegionModifiers(tmpOcrItem, fieldItem, reader);

                // Worked example: classifier 0.10 for "Datum:", +0.12 for the colon, and a left
                // position with nothing in between (+0.05), no words around (+0.02), matching top
                // or bottom alignment (+0.02) and the fixed +0.02, gives 0.33. That beats the
                // default 0.30. Because a left-above item gets all three modifier sets, its
                // bonuses can reach 0.30.
                return quality;
            }

            // Sentinel for missing input. It stays below GetBestOcrItem's starting value of 0, so
            // such items are never chosen.
            return -1.0d;
        }

        /// <summary>
        /// calculates the position of a keyworditem relatively to a fieldname
        /// </summary>
        /// <param name="keywordItem">keyword</param>
        /// <param name="fieldItem">field value</param>
        /// <returns></returns>
        private RegionFlags GetPosition(OcrItem keywordItem, OcrItem fieldItem)
        {
            // The position tests run in a fixed order and the first one that returns true decides.
            // Above comes before the diagonal cases, and Right and Left come last, so if tests
            // overlap, changing this order changes the flags and with them which bonuses and
            // NearestKeyword branch apply.
            if (keywordItem == null) throw new ArgumentNullException(nameof(keywordItem));
            if (fieldItem == null) throw new ArgumentNullException(nameof(fieldItem));

            if (fieldItem.IsAbove(keywordItem)) return RegionFlags.Above;
            if (fieldItem.IsAboveLeft(keywordItem)) return RegionFlags.Left | RegionFlags.Above;
            if (fieldItem.IsAboveRight(keywordItem)) return RegionFlags.Right | RegionFlags.Above;
            if (fieldItem.IsBelow(keywordItem)) return RegionFlags.Below;
            if (fieldItem.IsBelowLeft(keywordItem)) return RegionFlags.Left | RegionFlags.Below;
            if (fieldItem.IsBelowRight(keywordItem)) return RegionFlags.Right | RegionFlags.Below;
            if (fieldItem.IsRight(keywordItem)) return RegionFlags.Right;
            if (fieldItem.IsLeft(keywordItem)) return RegionFlags.Left;

            return RegionFlags.Unknown;
        }

        /// <summary>
        /// calculates a keyword quality using modifiers depending on position
        /// </summary>
        /// <param name="item">the item to get a quality for</param>
        /// <param name="fieldItem">the field value item</param>
        /// <param name="reader">page reader</param>
        /// <returns></returns>
        private double AddLeftRegionModifiers(OcrItem item, OcrItem fieldItem, SinglePageResultReader reader)
        {
            // The "0.02" trace entry records the unconditional bonus added at the end of this
            // method. In total the left modifiers range from 0.02 to 0.11 when both items are
            // present.
            if (LearningTrace.LastBase != null) LearningTrace.SubDetail5 = LearningTrace.LastBase.AddDetail("Item liegt links von Feldwert", item.Region, LearningTrace.SubDetail4, LearningTrace.Page);
            if (LearningTrace.LastBase != null) LearningTrace.SubDetail6 = LearningTrace.LastBase.AddDetail("0.02", LearningTrace.SubDetail5, LearningTrace.Page);

            double addition = 0;
            if (item != null && fieldItem != null)
            {
                // This check runs from the value item toward the label, the reverse of the
                // strategy filters, and passes no ignore pattern.
                if (!fieldItem.FindWordsBetweenHorizontal2(item, 0, reader))
                {
                    addition += 0.05;
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail5 = LearningTrace.LastBase.AddDetail("Kein Wort dazwischen auf horizontaler Linie", LearningTrace.SubDetail4, LearningTrace.Page);
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail6 = LearningTrace.LastBase.AddDetail("0.05", LearningTrace.SubDetail5, LearningTrace.Page);
                }
                // The radius is the absolute gap between the label's right edge and the value's
                // left edge, so an overlap still gives a non-negative distance.
                if (!fieldItem.WordsAround(0, reader, WordType.ShortGroup, Math.Abs(item.Region.Right - fieldItem.Region.Left)))
                {
                    addition += 0.02;
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail5 = LearningTrace.LastBase.AddDetail("Kein anderes Wort um Feldwert herum", LearningTrace.SubDetail4, LearningTrace.Page);
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail6 = LearningTrace.LastBase.AddDetail("0.02", LearningTrace.SubDetail5, LearningTrace.Page);
                }
                var alignment = fieldItem.getAlignment(item);
                // Either shared top or shared bottom alignment earns the bonus; having both earns
                // it only once.
                if ((Alignment.Bottom & alignment) == Alignment.Bottom || (Alignment.Top & alignment) == Alignment.Top)
                {
                    addition += 0.02;
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail5 = LearningTrace.LastBase.AddDetail("Alignment stimmt überein", LearningTrace.SubDetail4, LearningTrace.Page);
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail6 = LearningTrace.LastBase.AddDetail("0.02", LearningTrace.SubDetail5, LearningTrace.Page);
                }
                addition += 0.02;
            }
            return addition;
        }

        /// <summary>
        /// calculates a keyword quality using modifiers depending on position
        /// </summary>
        /// <param name="item">the item to get a quality for</param>
        /// <param name="fieldItem">the field value item</param>
        /// <param name="reader">page reader</param>
        /// <returns></returns>
        private double AddAboveRegionModifiers(OcrItem item, OcrItem fieldItem, SinglePageResultReader reader)
        {
            // Above-modifiers range from 0 to 0.10: 0.06 for nothing vertically between, 0.02 for
            // no words around, and 0.02 for left, right or center alignment.
            if (LearningTrace.LastBase != null) LearningTrace.SubDetail5 = LearningTrace.LastBase.AddDetail("Item liegt über Feldwert", LearningTrace.SubDetail4, LearningTrace.Page);

            double addition = 0;
            if (item != null && fieldItem != null)
            {
                if (!fieldItem.FindWordsBetweenVertical(item, 0, reader))
                {
                    addition += 0.06;
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail5 = LearningTrace.LastBase.AddDetail("Kein Wort dazwischen vertikal", LearningTrace.SubDetail4, LearningTrace.Page);
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail6 = LearningTrace.LastBase.AddDetail("0.06", LearningTrace.SubDetail5, LearningTrace.Page);
                }
                // Unlike the left case, this gap is not made absolute, so a label overlapping the
                // value horizontally gives a negative radius.
                if (!fieldItem.WordsAround(0, reader, WordType.ShortGroup, fieldItem.Region.Left - item.Region.Right))
                {
                    addition += 0.02;
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail5 = LearningTrace.LastBase.AddDetail("Kein anderes Wort um Feldwert herum", LearningTrace.SubDetail4, LearningTrace.Page);
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail6 = LearningTrace.LastBase.AddDetail("0.02", LearningTrace.SubDetail5, LearningTrace.Page);
                }
                var alignment = fieldItem.getAlignment(item);
                if ((Alignment.Left & alignment) == Alignment.Left || (Alignment.Right & alignment) == Alignment.Right
                    || (Alignment.Center & alignment) == Alignment.Center)
                {
                    addition += 0.02;
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail5 = LearningTrace.LastBase.AddDetail("Alignment stimmt überein", LearningTrace.SubDetail4, LearningTrace.Page);
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail6 = LearningTrace.LastBase.AddDetail("0.02", LearningTrace.SubDetail5, LearningTrace.Page);
                }
            }

            return addition;
        }

        /// <summary>
        /// calculates a keyword quality using modifiers depending on position
        /// </summary>
        /// <param name="item">the item to get a quality for</param>
        /// <param name="fieldItem">the field value item</param>
        /// <param name="reader">page reader</param>
        /// <returns></returns>
        private double AddAboveLeftRegionModifiers(OcrItem item, OcrItem fieldItem, SinglePageResultReader reader)
        {
            if (LearningTrace.LastBase != null) LearningTrace.SubDetail5 = LearningTrace.LastBase.AddDetail("Item liegt links über Feldwert", LearningTrace.SubDetail4, LearningTrace.Page);

            double addition = 0;
            if (item != null && fieldItem != null)
            {
                // Applied only when GetPosition reports left and above together. It adds up to
                // 0.09 on top of the left and above sets: 0.07 for nothing between in either
                // direction and 0.02 when FindWordsAround with 0 reports no words.
                if (!fieldItem.FindWordsBetweenVerticalHorizontal(item, 0, reader))
                {
                    addition += 0.07;
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail5 = LearningTrace.LastBase.AddDetail("Kein Wort dazwischen", LearningTrace.SubDetail4, LearningTrace.Page);
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail6 = LearningTrace.LastBase.AddDetail("0.07", LearningTrace.SubDetail5, LearningTrace.Page);
                }
                if (!fieldItem.FindWordsAround(0, reader, WordType.ShortGroup))
                {
                    addition += 0.02;
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail5 = LearningTrace.LastBase.AddDetail("Kein anderes Wort um Feldwert herum", LearningTrace.SubDetail4, LearningTrace.Page);
                    if (LearningTrace.LastBase != null) LearningTrace.SubDetail6 = LearningTrace.LastBase.AddDetail("0.02", LearningTrace.SubDetail5, LearningTrace.Page);
                }
            }

            return addition;
        }

        private bool FuzzyMatch(string regexString, string toMatch, int maxMod)
        {
            Regex regex = new Regex(regexString);
            return FuzzyMatch(regex, toMatch, maxMod);
        }

        /// <summary>
        /// Accepts text that matches the regex directly or after a chain of common OCR confusions,
        /// as long as the replaced characters stay within maxMod. Text shorter than 3 characters
        /// never matches, so "Nr" is rejected even though the default pattern allows two letters.
        /// Exceeding the budget at any step ends the whole method with false, not just that step.
        /// </summary>
        private bool FuzzyMatch(Regex regex, string toMatch, int maxMod)
        {
            if (toMatch.Length < 3) return false;
            if (regex.IsMatch(toMatch)) return true;

            int distance = 0;

            string toMatchWith_3from_e = toMatch;
            string toMatchWith_4from_r = toMatch;
            string toMatchWith_2from_z = toMatch;
            string toMatchWith_0from_o = toMatch;
            string breitmatch = toMatch;
            // Which substitution groups run is decided by searching the pattern's source text for
            // the substrings "a-z", "A-Z", "0-9", "!", "/" and "°".
            string orginalRegex = regex.ToString();

            // The letter-to-digit group runs only when the pattern has no "a-z" or "A-Z" range, or
            // when it contains a negated one. With the default keyword patterns this group is
            // skipped and breitmatch stays the original text.
            if (!(orginalRegex.Contains("a-z") || orginalRegex.Contains("A-Z")) || (orginalRegex.Contains("^a-z") || orginalRegex.Contains("^A-Z")))
            {
                toMatchWith_3from_e = Regex.Replace(toMatch, "[eE]", "3");
                // Distance is measured against the original text after all replacements so far, so
                // the budget is cumulative. For example, "Referenz" becomes "R3f3r3nz" with
                // distance 3, and the following r-to-4 step would push it to 5 and return false.
                if (toMatchWith_3from_e != toMatch) distance = HammingDistance(toMatchWith_3from_e, toMatch);
                if (distance > maxMod) return false;
                if (regex.IsMatch(toMatchWith_3from_e)) return true;

                distance = 0;
                toMatchWith_4from_r = Regex.Replace(toMatchWith_3from_e, "[rR]", "4");
                if (toMatchWith_4from_r != toMatchWith_3from_e) distance = HammingDistance(toMatchWith_4from_r, toMatch);
                if (distance > maxMod) return false;
                if (regex.IsMatch(toMatchWith_4from_r)) return true;

                distance = 0;
                toMatchWith_2from_z = Regex.Replace(toMatchWith_4from_r, "[zZ]", "2");
                if (toMatchWith_2from_z != toMatchWith_4from_r) distance = HammingDistance(toMatch, toMatchWith_2from_z);
                if (distance > maxMod) return false;
                if (regex.IsMatch(toMatchWith_2from_z)) return true;

                distance = 0;
                toMatchWith_0from_o = Regex.Replace(toMatchWith_2from_z, "[oO]", "0");
                if (toMatchWith_0from_o != toMatchWith_2from_z) distance = HammingDistance(toMatch, toMatchWith_0from_o);
                if (distance > maxMod) return false;
                if (regex.IsMatch(toMatchWith_0from_o)) return true;

                distance = 0;
                breitmatch = toMatchWith_0from_o;
            }

            // The digit-to-letter group runs when the pattern has no "0-9", which holds for the
            // default patterns. Plain numbers such as "123" or "12.50" are rejected outright, so
            // amounts never pass as keywords through this route.
            if (!orginalRegex.Contains("0-9") || orginalRegex.Contains("^0-9"))
            {
                if (Regex.IsMatch(toMatch, @"^[0-9]+[\s\.]?[0-9]*$")) return false;

                string tomatchWith_justone_froml = Regex.Replace(breitmatch, "1", "!");
                if (tomatchWith_justone_froml != breitmatch) distance = HammingDistance(tomatchWith_justone_froml, toMatch);
                if (distance > maxMod) return false;
                if (regex.IsMatch(tomatchWith_justone_froml)) return true;

                distance = 0;
                // From here the chain continues with the lowercase variants. Each lowercase
                // variant replaces the same positions as the uppercase one checked just before, so
                // its distance equals the one already tested.
                string tomatchWith_justone_froml_first = Regex.Replace(breitmatch, "1", "l");
                if (regex.IsMatch(tomatchWith_justone_froml_first)) return true;

                string tomatchWith_z_from_2 = Regex.Replace(tomatchWith_justone_froml_first, "2", "Z");
                if (tomatchWith_z_from_2 != tomatchWith_justone_froml_first) distance = HammingDistance(toMatch, tomatchWith_z_from_2);
                if (distance > maxMod) return false;
                if (regex.IsMatch(tomatchWith_z_from_2)) return true;

                distance = 0;
                tomatchWith_z_from_2 = Regex.Replace(tomatchWith_justone_froml_first, "2", "z");
                if (regex.IsMatch(tomatchWith_z_from_2)) return true;

                string tomatchWith_E_from_3 = Regex.Replace(tomatchWith_z_from_2, "3", "E");
                if (tomatchWith_E_from_3 != tomatchWith_z_from_2) distance = HammingDistance(tomatchWith_E_from_3, toMatch);
                if (distance > maxMod) return false;
                if (regex.IsMatch(tomatchWith_E_from_3)) return true;

                distance = 0;
                tomatchWith_E_from_3 = Regex.Replace(tomatchWith_z_from_2, "3", "e");
                if (regex.IsMatch(tomatchWith_E_from_3)) return true;

                string tomatchWith_R_from_4 = Regex.Replace(tomatchWith_E_from_3, "4", "R");
                if (tomatchWith_R_from_4 != tomatchWith_E_from_3) distance = HammingDistance(toMatch, tomatchWith_R_from_4);
                if (distance > maxMod) return false;
                if (regex.IsMatch(tomatchWith_R_from_4)) return true;

                distance = 0;
                tomatchWith_R_from_4 = Regex.Replace(tomatchWith_E_from_3, "4", "r");
                if (regex.IsMatch(tomatchWith_R_from_4)) return true;

                // Trace for "Inv0ice:" with the default pattern: there is no 1, 2, 3 or 4, so
                // those steps leave it unchanged. 0 to o gives "Invoice:", distance 1 within the
                // budget of 3, which matches the first alternative, so the method returns true.
                string tomatchWith_o_from_0 = Regex.Replace(tomatchWith_R_from_4, "0", "o");
                if (tomatchWith_o_from_0 != tomatchWith_R_from_4) distance = HammingDistance(tomatchWith_o_from_0, toMatch);
                if (distance > maxMod) return false;
                if (regex.IsMatch(tomatchWith_o_from_0)) return true;

                distance = 0;
                tomatchWith_o_from_0 = Regex.Replace(tomatchWith_R_from_4, "0", "O");
                if (regex.IsMatch(tomatchWith_o_from_0)) return true;

                // Later substitutions start from this text, with digits already turned into l, z,
                // e, r and O.
                breitmatch = tomatchWith_o_from_0;
            }

            // These groups run only when the pattern does not contain the character being
            // replaced. The default pattern contains '/', so the slash group is skipped for it.
            if (!orginalRegex.Contains("!"))
            {
                string tomatchWith_one_from_l = Regex.Replace(breitmatch, "!", "1");
                if (tomatchWith_one_from_l != breitmatch) distance = HammingDistance(tomatchWith_one_from_l, toMatch);
                if (distance > maxMod) return false;
                if (regex.IsMatch(tomatchWith_one_from_l)) return true;

                distance = 0;
                tomatchWith_one_from_l = Regex.Replace(breitmatch, "!", "l");
                if (regex.IsMatch(tomatchWith_one_from_l)) return true;
            }
            if (!orginalRegex.Contains("/"))
            {
                string tomatchWith_l_from_slash = Regex.Replace(breitmatch, "/", "l");
                if (tomatchWith_l_from_slash != breitmatch) distance = HammingDistance(tomatchWith_l_from_slash, toMatch);
                if (distance > maxMod) return false;
                if (regex.IsMatch(tomatchWith_l_from_slash)) return true;

                distance = 0;
                tomatchWith_l_from_slash = Regex.Replace(breitmatch, "!", "1");
                if (regex.IsMatch(tomatchWith_l_from_slash)) return true;
            }
            if (!orginalRegex.Contains("°"))
            {
                string tomatchWith_O_from_degree = Regex.Replace(breitmatch, "°", "O");
                if (tomatchWith_O_from_degree != breitmatch) distance = HammingDistance(tomatchWith_O_from_degree, toMatch);
                if (distance > maxMod) return false;
                if (regex.IsMatch(tomatchWith_O_from_degree)) return true;

                distance = 0;
            }
            // From here on, every rule runs regardless of the pattern. Each single-character swap
            // is applied to breitmatch alone, not chained, and is checked against the original
            // text.
            string tomatchWith_H_from_R = Regex.Replace(breitmatch, "R", "H");
            if (tomatchWith_H_from_R != breitmatch) distance = HammingDistance(tomatchWith_H_from_R, toMatch);
            if (distance > maxMod) return false;
            if (regex.IsMatch(tomatchWith_H_from_R)) return true;

            distance = 0;
            // Pair-to-letter replacements shorten the text, so the distance here is the length
            // difference from breitmatch: one per replaced "ri". Changes made earlier do not count
            // toward it.
            string tomatchWith_n_from_ri = Regex.Replace(breitmatch, "ri", "n");
            if (tomatchWith_n_from_ri != breitmatch)
            {
                if (tomatchWith_n_from_ri.Length != breitmatch.Length) distance = Math.Abs(tomatchWith_n_from_ri.Length - breitmatch.Length);
            }
            if (distance > maxMod) return false;
            if (regex.IsMatch(tomatchWith_n_from_ri)) return true;

            distance = 0;
            string tomatchWith_L_from_t = Regex.Replace(breitmatch, "t", "L");
            if (tomatchWith_L_from_t != breitmatch) distance = HammingDistance(tomatchWith_L_from_t, toMatch);
            if (distance > maxMod) return false;
            if (regex.IsMatch(tomatchWith_L_from_t)) return true;

            distance = 0;
            string tomatchWith_m_from_rn = Regex.Replace(breitmatch, "rn", "m");
            if (tomatchWith_m_from_rn != breitmatch)
            {
                if (tomatchWith_m_from_rn.Length != breitmatch.Length) distance = Math.Abs(tomatchWith_m_from_rn.Length - breitmatch.Length);
            }
            if (distance > maxMod) return false;
            if (regex.IsMatch(tomatchWith_m_from_rn)) return true;

            distance = 0;
            string tomatchWith_o_from_c = Regex.Replace(breitmatch, "c", "o");
            if (tomatchWith_o_from_c != breitmatch) distance = HammingDistance(tomatchWith_o_from_c, toMatch);
            if (distance > maxMod) return false;
            if (regex.IsMatch(tomatchWith_o_from_c)) return true;

            distance = 0;
            string tomatchWith_o_from_c_2 = Regex.Replace(breitmatch, "g", "o");
            if (tomatchWith_o_from_c_2 != breitmatch) distance = HammingDistance(tomatchWith_o_from_c_2, toMatch);
            if (distance > maxMod) return false;
            if (regex.IsMatch(tomatchWith_o_from_c_2)) return true;

            distance = 0;
            string tomatchWith_o_from_iI = Regex.Replace(breitmatch, "LI", "U");
            if (tomatchWith_o_from_iI != breitmatch)
            {
                if (tomatchWith_o_from_iI.Length != breitmatch.Length) distance = Math.Abs(tomatchWith_o_from_iI.Length - breitmatch.Length);
            }
            if (distance > maxMod) return false;
            if (regex.IsMatch(tomatchWith_o_from_iI)) return true;

            distance = 0;
            string tomatchWith_ODschmal = Regex.Replace(breitmatch, "O", "D");
            if (tomatchWith_ODschmal != breitmatch) distance = HammingDistance(tomatchWith_ODschmal, toMatch);
            if (distance > maxMod) return false;
            if (regex.IsMatch(tomatchWith_ODschmal)) return true;

            distance = 0;
            string tomatchWith_RHschmal = Regex.Replace(breitmatch, "R", "H");
            if (tomatchWith_RHschmal != breitmatch) distance = HammingDistance(tomatchWith_RHschmal, toMatch);
            if (distance > maxMod) return false;
            if (regex.IsMatch(tomatchWith_RHschmal)) return true;

            distance = 0;
            string tomatchWith_li = Regex.Replace(breitmatch, "i", "l");
            if (tomatchWith_li != breitmatch) distance = HammingDistance(tomatchWith_li, toMatch);
            if (distance > maxMod) return false;
            if (regex.IsMatch(tomatchWith_li)) return true;

            distance = 0;
            string tomatchWith_u_from_ii = Regex.Replace(breitmatch, "ii", "u");
            if (tomatchWith_u_from_ii != breitmatch)
            {
                if (tomatchWith_u_from_ii.Length != breitmatch.Length) distance = Math.Abs(tomatchWith_u_from_ii.Length - breitmatch.Length);
            }
            if (distance > maxMod) return false;
            if (regex.IsMatch(tomatchWith_u_from_ii)) return true;

            distance = 0;
            string tomatchWith_u_from_ü = Regex.Replace(breitmatch, "ü", "u");
            if (tomatchWith_u_from_ü != breitmatch) distance = HammingDistance(tomatchWith_u_from_ü, toMatch);
            if (distance > maxMod) return false;
            if (regex.IsMatch(tomatchWith_u_from_ü)) return true;

            distance = 0;
            string tomatchWith_a_from_ä = Regex.Replace(breitmatch, "ä", "a");
            if (tomatchWith_a_from_ä != breitmatch) distance = HammingDistance(tomatchWith_a_from_ä, toMatch);
            if (distance > maxMod) return false;
            if (regex.IsMatch(tomatchWith_a_from_ä)) return true;

            distance = 0;
            string tomatchWith_o_from_ö = Regex.Replace(breitmatch, "ö", "o");
            if (tomatchWith_o_from_ö != breitmatch) distance = HammingDistance(tomatchWith_o_from_ö, toMatch);
            if (distance > maxMod) return false;
            if (regex.IsMatch(tomatchWith_o_from_ö)) return true;

            distance = 0;
            // "vv" to "w" shortens the text and "w" to "vv" lengthens it. Both measure the number
            // of replacements as a length difference, e.g. two "w" give a distance of 2.
            string tomatchWith_w_from_vv = Regex.Replace(breitmatch, "vv", "w");
            if (tomatchWith_w_from_vv != breitmatch)
            {
                if (tomatchWith_w_from_vv.Length != breitmatch.Length) distance = Math.Abs(tomatchWith_w_from_vv.Length - breitmatch.Length);
            }
            if (distance > maxMod) return false;
            if (regex.IsMatch(tomatchWith_w_from_vv)) return true;

            distance = 0;
            string tomatchWith_vv_from_w = Regex.Replace(breitmatch, "w", "vv");
            if (tomatchWith_vv_from_w != breitmatch)
            {
                if (tomatchWith_vv_from_w.Length != breitmatch.Length) distance = Math.Abs(tomatchWith_vv_from_w.Length - breitmatch.Length);
            }
            if (distance > maxMod) return false;
            if (regex.IsMatch(tomatchWith_vv_from_w)) return true;

            distance = 0;
            string tomatchWith_li_zweiter = Regex.Replace(breitmatch, "l", "i");
            if (tomatchWith_li_zweiter != breitmatch) distance = HammingDistance(tomatchWith_li_zweiter, toMatch);
            if (distance > maxMod) return false;
            if (regex.IsMatch(tomatchWith_li_zweiter)) return true;

            distance = 0;

            // No substitution produced a match within the budget.
            return false;
        }

        /// <summary>
        /// Counts positions where the two strings differ, over the length of the first argument.
        /// The second must therefore be at least as long, which holds for the single-character
        /// replacements it is used with.
        /// </summary>
        private int HammingDistance(string regex, string toMatch)
        {
            int distancez = 0;
            for (int i = 0; i < regex.Length; i++)
            {
                if (regex[i] != toMatch[i]) distancez++;
            }
            return distancez;
        }
        private OcrItem RemoveUnnecessaryBlanks(OcrItem item)
        {
            if (item == null) return null;

            if (Regex.IsMatch(item.Text, @" ?\. ?")) item.Text = Regex.Replace(item.Text, " ", "");

            return item;
        }

        /// <summary>
        /// removes the field value of a simple text representation of the keyword
        /// </summary>
        /// <param name="item">the item to remove from</param>
        /// <param name="fieldItem">the field value item</param>
        /// <returns></returns>
        private OcrItem RemoveFieldValue(OcrItem item, OcrItem fieldItem)
        {
            // Returns null without both items. It returns the item itself, not a copy, when the
            // value text does not occur in it.
            if (item == null || fieldItem == null) return null;
            if (!item.Text.Contains(fieldItem.Text)) return item;

            OcrItem tmpItem = item.Clone(false);
            // The cut happens only when the value text starts after position 0. Text before it,
            // minus one character (normally the separating space), is kept. For example, "Total
            // 45,00" with value "45,00" gives start 6 and text "Total". The region keeps its
            // origin and loses the value's width, e.g. 120 − 50 = 70. A value at position 0 yields
            // an unchanged clone.
            int startPos = item.Text.IndexOf(fieldItem.Text);
            if (startPos > 0)
            {
                tmpItem.Text = item.Text.Substring(0, startPos - 1);
                Rectangle region = new Rectangle(item.Region.X, item.Region.Y, item.Region.Width - fieldItem.Region.Width, item.Region.Height);
                tmpItem.Region = region;
            }
            return tmpItem;
        }

        private OcrItem RemoveSpecialAndTrailingChars(OcrItem item) { return item; }

        private string RemoveSpecialAndTrailingChars(string toRemove) {return Regex.Replace(toRemove, "[\\.:'`´+*\\\\ /]", ""); }
    }
}
