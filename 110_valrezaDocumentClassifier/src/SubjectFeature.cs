/*
 * Extracts subject-like text groups from a page and turns them into counted Bayes features keyed
 * "SubjectFeature:" plus the cleaned text. ExtractFeatures reads long word groups from one band
 * that starts a sixth of the way down the page. It keeps the groups that ContainsSubjectKeyword or
 * IsMiddlePageFeature accept, cleans their text and counts keys in dict. Each key is then renamed
 * with its count appended and its count reset to one. The result is cached in CurrentFeatures
 * until Clear, so settings must be set before the first extraction.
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
    public class SubjectFeature : ClassificationBase, IBayesFeatureExtractor, IClassificationBase
    {
        private static volatile SubjectFeature instance = null;
        private static object m_lock = new Object();
        
        /// <summary>
        /// Cached result; while non-null, ExtractFeatures returns it for any page.
        /// </summary>
        List<IBayesFeature> currentFeatures = null;
        bool useSingleWord = false;
        bool normalize = false;
        bool useRegion = false;

        HorizontalLayer horizontalLayer = new HorizontalLayer();
        /// <summary>
        /// Feature key to its counted BayesFeature, rebuilt on each extraction.
        /// </summary>
        Dictionary<string, BayesFeature> dict = new Dictionary<string, BayesFeature>();
        List<Rectangle> regions = null;

        private SubjectFeature()
        {
        }

        /// <summary>
        /// Each call creates a new object, so settings and cache are per object.
        /// </summary>
        public static SubjectFeature getInstance()
        {
            return new SubjectFeature();
        }

        /// <summary>
        /// The band starts at a sixth of the height and has a fixed height of 4400 whatever the
        /// page size. For example, height 3300 gives top 550 and bottom 4950.
        /// </summary>
        private List<Rectangle> CreateRegionsInvoice(SinglePageResultReader document)
        {
            var list = new List<Rectangle>();
            var h = document.ImageHeight;
            var w = document.ImageWidth;
            var mh = h / 6;
            var height = 4400;
            var region = new Rectangle(0,
                                          mh, w,
                                          height);

            list.Add(region);
            return list;
        }

        /// <summary>
        /// Builds the same 10% to 90% band used by the keyword extractor.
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
        /// Extraction reads its band through here, which returns the band of CreateRegionsInvoice.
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
            // Returns the cached list without looking at the new page.
            if (currentFeatures != null)
                return currentFeatures;
            
            dict = new Dictionary<string, BayesFeature>();
            var reagions = CreateReagions(document);

            var items = (IEnumerable<OcrItem>)null;

            if (useSingleWord)
            {
                items = document.GetItemsAtRectangles(reagions, WordType.LongGroup);
            }
            else
            {
                items = document.GetItemsAtRectangles(reagions, WordType.LongGroup);
            }


            var list = new List<IBayesFeature>();
            // An empty band returns an empty list uncached, so a later call retries.
            if (items == null || items.Count() == 0)
                return list;

            var team = items.Where(v => v.Text.ContainsSubjectKeyword() || v.IsMiddlePageFeature(document));
            // Widest groups first, so the widest of overlapping duplicates is the one kept.
            team = team.OrderByDescending(v => v.Region.Width);




            if (team != null && team.Any())
            {
                var words = new List<string>();
                var regions1 = new List<Rectangle>();
                foreach (var keyWordItem in team)
                {
                    // Leading colons are dropped, and texts shorter than two characters are
                    // skipped.
                    var text = keyWordItem.Text.TrimStart(':');

                    if (string.IsNullOrEmpty(text))
                        continue;
                    if (text.Length <= 1)
                        continue;




                        // Keeps only the part before the first colon. For example, "Subject:
                        // Offer" becomes "Subject".
                        if (text.IndexOf(':') > -1)
                        {
                            text = keyWordItem.Text.Substring(0, text.IndexOf(':'));
                        }

                        text = text.TrimNonChars();
                    // Maps ß to ss so both spellings share a key.
                    if (text.Contains("ß"))
                        text = text.Replace("ß", "ss");

                    // Repeated text is counted again only if its region overlaps no region
                    // accepted so far.
                    if (text.Length > 1 && !string.IsNullOrEmpty(text) &&

                            (!words.Contains(text) ||
                             regions1.Where(c => c.IntersectsWith(keyWordItem.Region)).Count() == 0))
                        {

                            // Normalization here does not depend on any expression setting.
                            if (normalize)
                            {
                                text = text.ToLookEx();
                            }

                            words.Add(text);
                            regions1.Add(keyWordItem.Region);


                            var key = "SubjectFeature:" + text;


                            if (!dict.ContainsKey(key))
                            {
                                dict.Add(key, new BayesFeature(1, key, keyWordItem.Region));
                            }
                            else
                            {
                                dict[key].Count++;
                            }
                        }


                }

                regions = regions1;
            }


            // Appends each count to the name and resets the count to 1. For example,
            // "SubjectFeature:Subject" seen twice becomes "SubjectFeature:Subject2".
            foreach (var item in dict)
            {
                item.Value.Text = item.Value.Text + item.Value.Count;
                item.Value.Count = 1;
                list.Add(item.Value);    
            }


            // Caches the list until Clear or until CurrentFeatures is set to null.
            currentFeatures = list;
            return list;
        }

        private void ConnectFeatures()
        {
        }

        /// <summary>
        /// Resets the cache and regions so the next extraction reads the page again.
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

        public bool ExtractRegion
        {
            get
            {
                return useRegion;
            }
            set
            {
                useRegion = value;
            }
        }

      
    }
}
