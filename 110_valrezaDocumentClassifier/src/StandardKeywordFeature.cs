/*
 * Extracts label-like OCR items from one page and turns them into counted Bayes features.
 * ExtractFeatures reads items from a single band covering 10% to 90% of the page height. When no
 * RegularExpression is set, it keeps items that look like labels: they contain a colon or a known
 * keyword, the next word starts with a colon, or, when enabled, they stand alone. Otherwise it
 * keeps items whose whole text matches the expression. Accepted items are counted by key in dict
 * through AddNewFeature, and PositionAnalyzing can add leftover items from lines holding several
 * keywords. The result is cached in CurrentFeatures until Clear, so settings must be set before
 * the first extraction.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.PageOcr;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace valreza.DocumentClassifier
{
    [Serializable]
    public sealed class StandardKeywordFeature : ClassificationBase, IBayesFeatureExtractor, IClassificationBase
    {
        bool useBoldUnderlinedSingle = false;
        bool positionAnalyzing = false;
        /// <summary>
        /// Cached result of the last successful extraction. While it is non-null, ExtractFeatures
        /// returns it and ignores the page passed in.
        /// </summary>
        List<IBayesFeature> currentFeatures = null;
        string regex = null;
        bool extractRegion = false;
        bool useSingleWord = false;
        bool normalize = false;

        HorizontalLayer horizontalLayer = new HorizontalLayer();
        /// <summary>
        /// Maps an OCR line number to the keyword items accepted on that line. It is rebuilt by
        /// each extraction and read by position analysis.
        /// </summary>
        Dictionary<int, List<OcrItem>> lineKeywords = null;
        bool numerateSuffix = true;
        /// <summary>
        /// Feature key to its counted BayesFeature. It is rebuilt by each extraction and shaped
        /// into the returned list at the end.
        /// </summary>
        Dictionary<string, BayesFeature> dict = new Dictionary<string, BayesFeature>();
        /// <summary>
        /// Rectangles of the items accepted by the last extraction. It stays null until some item
        /// passes the filter, and Clear resets it.
        /// </summary>
        List<Rectangle> regions = null;
        private static volatile StandardKeywordFeature instance = null;
        static object m_lock = new Object();

        private StandardKeywordFeature()
        {
        }

        /// <summary>
        /// Each call returns a new object with default settings, so settings and cached features
        /// belong to that object alone.
        /// </summary>
        public static StandardKeywordFeature getInstance()
        {
            return new StandardKeywordFeature();
        }

        public bool ExtractRegion
        {
            get
            {
                return extractRegion;
            }
            set
            {
                extractRegion = value;
            }
        }

        public bool UseBoldUnderLineSingle {
            get
            {
                return useBoldUnderlinedSingle;
            }

            set
            {
                useBoldUnderlinedSingle = value;
            }
        }

        public bool PositionAnalyzing
        {
            get
            {
                return positionAnalyzing;
            }

            set
            {
                positionAnalyzing = value;
            }
        }

        /// <summary>
        /// Builds one band from 10% to 90% of the page height. For example, height 3300 gives top
        /// 330 and height 2970 - 330 = 2640.
        /// </summary>
        private List<Rectangle> CreateRegionsInvoice(SinglePageResultReader document)
        {
            var list = new List<Rectangle>();

            horizontalLayer.Dimension = new ImageDimension();
            horizontalLayer.Dimension.ImageHeight = document.ImageHeight;
            horizontalLayer.Dimension.ImageWidth = document.ImageWidth;
            horizontalLayer.PercentageBottom = 90;
            horizontalLayer.PercentageTop = 10;

            var rect = horizontalLayer.CreateRegion();
            list.Add(rect);




            return list;
        }
        
        /// <summary>
        /// Yields the same 10% to 90% band as CreateRegionsInvoice.
        /// </summary>
        private List<Rectangle> CreateRegionsDefault(SinglePageResultReader document)
        {
            var list = new List<Rectangle>();
            horizontalLayer.Dimension = new ImageDimension();
            horizontalLayer.Dimension.ImageHeight = document.ImageHeight;
            horizontalLayer.Dimension.ImageWidth = document.ImageWidth;
            horizontalLayer.PercentageBottom = 90;
            horizontalLayer.PercentageTop = 10;

            var rect = horizontalLayer.CreateRegion();
            list.Add(rect);
            return list;
        }

        /// <summary>
        /// All region selection for extraction goes through here and returns the band of
        /// CreateRegionsInvoice.
        /// </summary>
        private List<Rectangle> CreateReagions(SinglePageResultReader document)
        {
            return CreateRegionsInvoice(document);
        }

        public List<IBayesFeature> CurrentFeatures
        {
            get
            {
                return currentFeatures;
            }
            set
            {
                currentFeatures = value;
            }
        }

        public List<IBayesFeature> ExtractFeatures(SinglePageResultReader document, bool learn)
        {
            // Returns the cached result without looking at the page, so a new page needs Clear
            // first.
            if (currentFeatures != null)
                return currentFeatures;
            lineKeywords = new Dictionary<int, List<OcrItem>>();
            dict = new Dictionary<string, BayesFeature>();
            var reagions = CreateReagions(document);

            var items = (IEnumerable<OcrItem>)null;

            // UseSingleWord decides whether the band is read as single words or as short word
            // groups.
            if (useSingleWord)
            {
                items = document.GetItemsAtRectangles(reagions, WordType.Word);
            }
            else
            {
                items = document.GetItemsAtRectangles(reagions, WordType.ShortGroup);
            }


            var list = new List<IBayesFeature>();
            // An empty band returns an empty list without caching it, so the next call tries
            // again.
            if (items == null || items.Count() == 0)
                return list;

            var team = (IEnumerable<OcrItem>)null;

            if (string.IsNullOrEmpty(regex))
            {
                // Without an expression, items are kept by label heuristics; the stand-alone test
                // only applies when UseBoldUnderLineSingle is on.
                team = items.Where(v => v.Text.ContainsColon() ||
                                        v.Text.ContainsKeyword() ||
                                        v.NextWordStartsWithColon(document) ||
                                        (useBoldUnderlinedSingle && v.StandsAlone(document)));
                // Widest items come first, so when the same text appears in overlapping items, the
                // widest one is accepted and the narrower ones are filtered out later.
                team = team.OrderByDescending(v => v.Region.Width);
            }
            else
            {
                // Anchoring makes the expression match the whole text. For example, "a|b" becomes
                // "^(a|b)$", so the alternation stays inside the group.
                var anchoredRegex = "^(" + regex + ")$";
                team = items.Where(v => v.Text.ContainsRegex(anchoredRegex));
                team = team.OrderByDescending(v => v.Region.Width);
            }

            if (team != null && team.Any())
            {
                var words = new List<string>();
                var regions1 = new List<Rectangle>();
                foreach (var keyWordItem in team)
                {
                    // Leading colons are dropped, and texts left with fewer than two characters
                    // are skipped.
                    var text = keyWordItem.Text.TrimStart(':');

                    if (string.IsNullOrEmpty(text))
                        continue;
                    if (text.Length <= 1)
                        continue;


                    if (string.IsNullOrEmpty(regex))
                    {
                        // Keeps only what precedes the first colon. For example, "Invoice No: 42"
                        // becomes "Invoice No".
                        if (text.IndexOf(':') > -1)
                        {
                            text = keyWordItem.Text.Substring(0, text.IndexOf(':'));
                        }

                        text = text.TrimNonChars();

                        // Maps ß to ss, so both spellings end in the same feature key.
                        if (text.Contains("ß"))
                            text = text.Replace("ß", "ss");

                        // A text already seen is accepted again only if its region overlaps none
                        // of the regions accepted so far, so separate occurrences count while
                        // overlapping duplicates do not.
                        if (text.Length > 1 && !string.IsNullOrEmpty(text) &&

                            (!words.Contains(text) ||
                             regions1.Where(c => c.IntersectsWith(keyWordItem.Region)).Count() == 0))
                        {


                            // Records the keyword under its line so position analysis can find
                            // lines with several keywords.
                            if (!lineKeywords.ContainsKey(keyWordItem.Line))
                            {
                                lineKeywords.Add(keyWordItem.Line, new List<OcrItem>());
                            }

                            lineKeywords[keyWordItem.Line].Add(keyWordItem);

                            AddNewFeature(text, keyWordItem, document, words, regions1);
                        }

                    }
                    else
                    {
                        // Expression matches skip the cleanup and duplicate check: each match is
                        // counted as found.
                        AddNewFeature(text, keyWordItem, document, words, regions1);
                    }
                }

                // Replaces regions only when some item passed the filter; otherwise the previous
                // value is kept.
                regions = regions1;
            }

            // On a line holding more than one keyword, a few remaining items are taken as features
            // too.
            if (positionAnalyzing)
            {
                foreach (var item in lineKeywords)
                {
                    if (item.Value.Count > 1)
                    {
                        var line = document.GetLine(item.Key);

                        if (line != null)
                        {
                            // Items of the line whose region intersects none of that line's
                            // keywords.
                            var itemsExceptKeywords = line.InnerItems.Where(c => !c.Region.IntersectsWithItem(item.Value));

                            // Proceeds only with fewer than four leftover items, none of whose
                            // text is shortened by RemoveNumberChars.
                            if (itemsExceptKeywords.Count() < 4 &&
                                itemsExceptKeywords.Where(c => !(c.Text.RemoveNumberChars().Length == c.Text.Length)).Count() == 0)
                            {

                                foreach (var itemExceptKeyWord in itemsExceptKeywords)
                                {
                                    for (var i = 0; i < line.InnerItems.Count; i++)
                                    {

                                        if (line.InnerItems[i] == itemExceptKeyWord)
                                        {
                                            // A leftover item counts if it is last on the line or
                                            // the gap to the next item exceeds three times its
                                            // height. For example, height 20 needs a gap over 60.
                                            if (i == line.InnerItems.Count - 1 ||
                                               (line.InnerItems[i + 1].Region.Left - itemExceptKeyWord.Region.Right) > itemExceptKeyWord.Region.Height * 3)
                                            {
                                                // Null lists mean these items are neither recorded
                                                // for the duplicate check nor guarded by it.
                                                AddNewFeature(itemExceptKeyWord.Text, itemExceptKeyWord, document, null, null);
                                                regions.Add(itemExceptKeyWord.Region);

                                            }
                                        }


                                    }

                                }

                            }


                        }


                    }
                }
            }

            // Without an expression, each key's count is turned into the key's name, in one of two
            // ways.
            if (string.IsNullOrEmpty(regex))
            {
                if (numerateSuffix)
                {
                    foreach (var item in dict)
                    {
                        for (var i = 0; i < item.Value.Count; i++)
                        {
                            // One clone per occurrence, each numbered from zero. For example,
                            // "StandardKeywordFeature:Date" counted 2 yields
                            // "StandardKeywordFeature:Date0" and "StandardKeywordFeature:Date1".
                            var bf = (IBayesFeature)item.Value.Clone();
                            bf.Text = item.Value.Text + i;
                            list.Add(bf);
                        }


                    }
                }
                else
                {
                    foreach (var item in dict)
                    {                        
                        // The count is appended and then reset to 1. For example, count 2 gives
                        // "StandardKeywordFeature:Date2".
                        item.Value.Text = item.Value.Text + item.Value.Count;
                        item.Value.Count = 1;
                        list.Add(item.Value);                        
                    }
                }
            }
            else
            {
                foreach (var item in dict)
                {
                    // With an expression, repeated matches collapse into one feature of count 1.
                    item.Value.Count = 1;
                    list.Add(item.Value);
                }
                
            }


            // Caches the list, so later calls return it until Clear.
            currentFeatures = list;
            return list;
        }

        public bool NumerateSuffix
        {
            get
            {
                return numerateSuffix;
            }
            set
            {
                numerateSuffix = value;
            }
        }

        public string RegularExpression
        {
            get
            {
                return regex;
            }
            set
            {
                regex = value;
            }
        }

        /// <summary>
        /// Applies Normalize only when there is no expression. It records the word and region in
        /// the lists given, when they are non-null, then builds the key and either adds a feature
        /// of count 1 or increments the existing one.
        /// </summary>
        private void AddNewFeature(string keywordText, OcrItem keyWordItem, SinglePageResultReader document, List<string> addedWords, List<Rectangle> addedRegion)
        {
            if (normalize && string.IsNullOrEmpty(regex))
            {
                keywordText = keywordText.ToLookEx();
            }

            if (addedWords != null)
            {
                addedWords.Add(keywordText);
            }

            if (addedRegion != null)
            {
                addedRegion.Add(keyWordItem.Region);
            }


            var key = (string)null;

            if (string.IsNullOrEmpty(regex))
            {
                key = "StandardKeywordFeature:" + keywordText;

                if (extractRegion)
                {
                    // With ExtractRegion, the page-cell letter is appended. For example, a label
                    // in the top left gives "StandardKeywordFeature:DateA".
                    key += GetKeywordItemSuffix(document, keyWordItem.Region);
                }
            }
            else
            {
                // Expression keys are the raw text with no prefix.
                key = keywordText;
            }

            if (!dict.ContainsKey(key))
            {
                dict.Add(key, new BayesFeature(1, key, keyWordItem.Region));
            }
            else
            {
                dict[key].Count++;
            }
        }

        /// <summary>
        /// Splits the page into four rows of a quarter height and two columns of half width and
        /// returns the cell letter of the region's top-left corner. For example, a 2000 x 4000 page
        /// gives cells of 1000 x 1000, so (1200, 2500) lands in row 2, right column, and gets "G".
        /// </summary>
        public static string GetKeywordItemSuffix(SinglePageResultReader reader, Rectangle keywordRegion)
        {
            var imageHeight = reader.ImageHeight;
            var imageWidth = reader.ImageWidth;

            var mheight = reader.ImageHeight / 4.0;
            var mwidth = reader.ImageWidth / 2.0;

            var maxHeight = (int)mheight;
            var maxWidth = (int)mwidth;

            var pointX = keywordRegion.X;
            var pointY = keywordRegion.Y;

            var row = 0;

            // Each pass moves one row down. Because of <=, a Y of exactly one quarter height still
            // stays in row 0.
            for (var i = 0; i < 4; i++)
            {
                if (pointY <= maxHeight)
                    break;
                else
                {
                    row += 1;
                    pointY = pointY - maxHeight;
                }
            }

            switch (row)
            {
                case 0:
                    return pointX <= maxWidth ? "A" : "E";
                case 1:
                    return pointX <= maxWidth ? "B" : "F";
                case 2:
                    return pointX <= maxWidth ? "C" : "G";
                case 3:
                    return pointX <= maxWidth ? "D" : "G";
                default:
                    // Row reaches 4 only when Y exceeds four truncated quarters, such as a region
                    // below the image, and then an exception is thrown.
                    throw new Exception("Feature-Extraction Failure: Höhe der Dokumentes wurde nicht richtig angegeben");
            }

        }

        private void ConnectFeatures()
        {

        }

        /// <summary>
        /// Drops the cache and regions so the next ExtractFeatures rereads the page; the settings
        /// are kept.
        /// </summary>
        public void Clear()
        {
            currentFeatures = null;
            regions = null;
        }

        public void ShowRegion(IImageviewer viewer, SinglePageResultReader singlePage, Color color)
        {
            if (viewer != null && singlePage != null && regions != null)
            {
            }
        }

        public bool UseSingleWord
        {
            get
            {
                return useSingleWord;
            }
            set
            {
                useSingleWord = value;
            }
        }

        public bool Normalize
        {
            get
            {
                return normalize;
            }
            set
            {
                normalize = value;
            }
        }
    }
}
