/*
 * Turns bold, underlined OCR words or word groups inside a horizontal band of the page into
 * keyword features for a Bayes classifier. ExtractFeatures builds the band, fetches the items in
 * it and filters and cleans their text. It then counts features by name in a dictionary and emits
 * one feature per name, with the count appended to its text. The result is cached in
 * currentFeatures and returned unchanged until Clear resets it, so Clear must run before each new
 * page. UseSingleWord, Normalize and ExtractRegion steer which items are read and how names are
 * formed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Extensions;


namespace valreza.DocumentClassifier.Doctypes.Custom
{
    [Serializable]
    public class UnderlinedKeywordFeature : ClassificationBase, IBayesFeatureExtractor
    {
        private static volatile UnderlinedKeywordFeature instance = null;
        private static object m_lock = new object();
        private List<IBayesFeature> currentFeatures;
        private bool useSingleWord;
        private bool normalize;
        private bool extractRegion = false;
        private HorizontalLayer horizontalLayer = new HorizontalLayer();
        private Dictionary<String, BayesFeature> dict = new Dictionary<string, BayesFeature>();

        private UnderlinedKeywordFeature()
        {
        }

        public static UnderlinedKeywordFeature getInstance()
        {
            return new UnderlinedKeywordFeature();
        }

        public bool ExtractRegion
        {
            get
            {
                return this.extractRegion;
            }
            set
            {
                this.extractRegion = value;
            }
        }

        /// <summary>
        /// Sets the shared horizontal layer to this page's size with a band from 10 to 90 percent,
        /// and returns that single region. The layer is overwritten on every call.
        /// </summary>
        private List<Rectangle> CreateRegionsInvoice(SinglePageResultReader document)
        {
            List<Rectangle> result = new List<Rectangle>();
            this.horizontalLayer.Dimension = new ImageDimension();
            horizontalLayer.Dimension.ImageHeight = document.ImageHeight;
            horizontalLayer.Dimension.ImageWidth = document.ImageWidth;
            horizontalLayer.PercentageBottom = 90;
            horizontalLayer.PercentageTop = 10;
            Rectangle region = horizontalLayer.CreateRegion();
            result.Add(region);
            return result;
        }

        private List<Rectangle> CreateRegionsDefault(SinglePageResultReader document)
        {
            List<Rectangle> result = new List<Rectangle>();
            this.horizontalLayer.Dimension = new ImageDimension();
            horizontalLayer.Dimension.ImageHeight = document.ImageHeight;
            horizontalLayer.Dimension.ImageWidth = document.ImageWidth;
            horizontalLayer.PercentageBottom = 90;
            horizontalLayer.PercentageTop = 10;
            Rectangle region = horizontalLayer.CreateRegion();
            result.Add(region);
            return result;
        }
        /// <summary>
        /// Only the invoice variant is called.
        /// </summary>
        private List<Rectangle> CreateReagions(SinglePageResultReader document)
        {
            return CreateRegionsInvoice(document);
        }

        
        public List<IBayesFeature> CurrentFeatures
        {
            get
            {
                return this.currentFeatures;
            }
            set
            {
                this.currentFeatures = value;
            }
        }

        public List<IBayesFeature> ExtractFeatures(SinglePageResultReader document, bool learn)
        {
            // This is the cached result of an earlier call; without Clear, the same list is
            // returned for any later document.
            if (this.currentFeatures != null)
            {
                return this.currentFeatures;
            }
            // A fresh dictionary for each extraction keeps counts from earlier pages from carrying
            // over.
            dict = new Dictionary<string, BayesFeature>();
            List<Rectangle> regions = CreateReagions(document);

            IEnumerable<OcrItem> items = null;

            if (this.useSingleWord)
                items = document.GetItemsAtRectangles(regions, WordType.Word);
            else
                items = document.GetItemsAtRectangles(regions, WordType.LongGroup);

            List<IBayesFeature> result = new List<IBayesFeature>();
            if (items == null || items.Count() == 0)
            {
                return result;
            }

            // Keeps bold items whose Underlined value is set and not "none", whose text passes
            // IsBadKeyword, and whose region is taller than 170. They are ordered widest first, so
            // among overlapping items with the same text the widest is kept.
            IEnumerable<OcrItem> keyWordItems = items.Where(v => v.Bold && !string.IsNullOrEmpty(v.Underlined) && v.Underlined != "none" && !v.Text.IsBadKeyword() && v.Region.Height > 170)
                .OrderByDescending(v => v.Region.Width);

            if (keyWordItems != null && keyWordItems.Any())
            {
                List<string> keywords = new List<string>();
                List<Rectangle> keywordRegions = new List<Rectangle>();
                foreach (OcrItem keyWordItem in keyWordItems)
                {
                    // Leading colons are dropped, and below, everything from the first colon on.
                    // For example, "Betreff: X" becomes "Betreff" before TrimNonChars and the ß
                    // replacement.
                    string keyWordText = keyWordItem.Text.TrimStart(':');
                    if (!string.IsNullOrEmpty(keyWordText) && keyWordText.Length > 1)
                    {
                        if (keyWordText.IndexOf(':') > -1)
                        {
                            keyWordText = keyWordItem.Text.Substring(0, keyWordText.IndexOf(':'));
                        }

                        keyWordText = keyWordText.TrimNonChars();

                        if (keyWordText.Contains("ß"))
                            keyWordText = keyWordText.Replace("ß", "ss");

                        // A text already seen is accepted again only if its region intersects none
                        // of the regions accepted so far. So the same keyword in separate places
                        // counts twice, while overlapping duplicates count once.
                        if (keyWordText.Length > 1 && !string.IsNullOrEmpty(keyWordText) && (!keywords.Contains(keyWordText) || keywordRegions.Where(c => c.IntersectsWith(keyWordItem.Region)).Count()==0))
                        {
                            if (this.normalize)
                            {
                                keyWordText = keyWordText.ToLookEx();
                            }
                            keywords.Add(keyWordText);
                            keywordRegions.Add(keyWordItem.Region);

                            string name = "UnderlinedKeywordFeature:" + keyWordText;
                            // With ExtractRegion, the name gets a suffix computed by
                            // StandardKeywordFeature from the page and the item's region.
                            if (extractRegion)
                                name = name + StandardKeywordFeature.GetKeywordItemSuffix(document, keyWordItem.Region);
                            // A repeated name raises Count on the stored feature instead of adding
                            // a second one.
                            if (!dict.ContainsKey(name))
                            {
                                
                                dict.Add(name, new BayesFeature(1, name, keyWordItem.Region));
                                
                            }
                            else
                            {
                                BayesFeature f = dict[name];
                                f.Count++;
                            }
                        }
                    }
                }
            }
            // Folds each count into the text and resets Count to 1. A name found twice ends with
            // its text suffixed by 2, and a name found once with 1.
            foreach (var b in dict)
            {
                BayesFeature bf=b.Value;
                bf.Text=b.Value.Text+b.Value.Count;
                b.Value.Count = 1;
                result.Add(b.Value);

            }
            this.currentFeatures = result;
            return result;
        }

        private void ConnectFeatures()
        {
            
        }
        public void Clear()
        {
            this.currentFeatures = null;
        }

        public void ShowRegion(IImageviewer viewer, SinglePageResultReader singlePage, Color color)
        {
        }

        public bool UseSingleWord
        {
            get { return this.useSingleWord; }
            set { this.useSingleWord = value; }

        }

        public bool Normalize
        {
            get { return this.normalize; }
            set { this.normalize = value; }
        }
    }
}
