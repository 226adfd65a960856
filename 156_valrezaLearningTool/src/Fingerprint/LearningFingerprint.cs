/*
 * Decides whether an OCR page matches a learned fingerprint, a list of keywords each tied to a
 * page region. Initialize runs first and adjusts every stored region with the Height and Width
 * factors, using the page size read from the fingerprint's XML result or the default 10000 by
 * 16000. Check then counts the keywords found as exact text inside their regions. If the exact
 * share is below PercentMatching and fuzzy matching is on, it looks for similar text in the
 * regions still unmatched. The fields holding the unmatched combinations keep the last Check
 * call's state.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System;

using valreza.AF.Common.PageOcr;
using valreza.Recognition;
using valreza.AF.Common.Extensions;
using System.Diagnostics;

namespace valreza.LearningTool.Fingerprint
{
    [Serializable]
    public class LearningFingerprint
    {
        #region Variablen

        /// <summary>
        /// Width 10000 and height 16000 act as the fallback page size; Initialize resets both to
        /// these values, so anything set through the properties beforehand is overwritten.
        /// </summary>
        private int imageWidth = 10000;
        public int ImageWidth
        {
            get { return this.imageWidth; }
            set { this.imageWidth = value; }
        }

        private int imageHeight = 16000;
        public int ImageHeight
        {
            get { return this.imageHeight; }
            set { this.imageHeight = value; }
        }

        private string fileName;

        /// <summary>
        /// Gibt den namen der Learningfingerprint-Datei zurück.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.IsNullOrEmpty(this.fileName) ? "Kein Dateiname vorhanden" : Path.GetFileNameWithoutExtension(this.fileName);
        }

        public string FileName
        {
            get { return this.fileName; }
            set { this.fileName = value; }
        }

        List<RegionKeywordCombination> combinations;
        public List<RegionKeywordCombination> Combinations
        {
            get { return this.combinations; }
            set { this.combinations = value; }
        }


        private string newFileName;
        
        public string NewFileName
        {
            get { return this.newFileName; }
            set { this.newFileName = value; }
        }



        /// <summary>
        /// Combinations must be set before this runs, since both paths loop over it; each call
        /// feeds the already adjusted Region back into Enlarge, so calling it again applies it once
        /// more.
        /// </summary>
        public void Initialize()
        {
            this.imageWidth = 10000;
            this.imageHeight = 16000;
            try
            {
                var reader = new MultiPageResultReader();

                // The XML is loaded once to pick the OCR plugin, which is set on the reader before
                // the same file's pages are added.
                var el = System.Xml.Linq.XElement.Load(this.FileName.GetNewFileName("xml"));
                reader.OcrPlugin = Recognition.Extensions.GetPlugin(el);

                reader.AddPages(this.FileName.GetNewFileName("xml"));

                foreach (var combi in this.combinations)
                {
                    // Passes the Height and Width factors (defaults 2.0 and 0.6) with the real
                    // height and width of the page the keyword sits on.
                    combi.Region = combi.Region.Enlarge(this.height, this.width, reader.GetPage(combi.Page).ImageHeight, reader.GetPage(combi.Page).ImageWidth);
                }
            }
            catch
            {
                // Reached when the XML cannot be loaded or a page cannot be read; the regions are
                // then adjusted against the default page size set at the top of the method.
                if (this.imageHeight != 0 && this.imageWidth != 0)
                {
                    foreach (var combi in this.combinations)
                    {
                        combi.Region = combi.Region.Enlarge(this.height, this.width, this.imageHeight, this.imageWidth);
                    }
                }
            }
        }

        /// <summary>
        /// Width and Height are the factors handed to Enlarge in Initialize, not pixel sizes.
        /// </summary>
        double width = 0.6;
        public double Width
        {
            get { return this.width; }
            set { this.width = value; }
        }

        double height = 2.0;
        public double Height
        {
            get { return this.height; }
            set { this.height = value; }
        }

        private decimal percentMatching = 0.6M;
        /// <summary>
        /// Percent for matching
        /// </summary>
        public decimal PercentMatching
        {
            get { return this.percentMatching; }
            set { this.percentMatching = value; }
        }

        private decimal matchingFuzzyPercent = 0.4M;
        /// <summary>
        /// If exactPercentMatching is not satisfied, this percentage will be used for fuzzyMatching
        /// </summary>
        public decimal MatchingFuzzyPercent
        {
            get { return this.matchingFuzzyPercent; }
            set { this.matchingFuzzyPercent = value; }
        }


        private bool fuzzyMatching = false;
        /// <summary>
        /// Indicatest hat hard or fuzzy matching is required.
        /// </summary>
        public bool FuzzyMatching
        {
            get { return this.fuzzyMatching; }
            set { fuzzyMatching = value; }
        }

        /// <summary>
        /// Set anew by each Check call; the second list collects the combinations that had no exact
        /// hit for the fuzzy pass.
        /// </summary>
        private List<RegionKeywordCombination> intersectionRegions = null;
        private List<RegionKeywordCombination> notmatchedCombinations = null;

        #endregion // Variablen


        /// <summary>
        /// Gibt true zurück, wenn dieser Fingerprint dem übergebnen Reader entspricht.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="percent">Prozentsatz, der übereinstimmt</param>
        /// <returns></returns>
        public bool Check(SinglePageResultReader reader, out decimal percent)
        {
            // Resetting here keeps misses from an earlier reader out of this call's fuzzy pass.
            this.intersectionRegions = new List<RegionKeywordCombination>();
            this.notmatchedCombinations = new List<RegionKeywordCombination>();
            percent = 0;

            var countMatching = 0;

            foreach (var combi in this.combinations)
            {
                // An exact hit needs a short group whose text equals the keyword and whose region
                // intersects the combination's region; only the first such group is used.
                var element = reader.ShortGroups.FirstOrDefault(c => c.Text == combi.Keyword && combi.Region.IntersectsWith(c.Region));
                if (element != null)
                {
                    countMatching++;
                }
                else
                {
                    this.notmatchedCombinations.Add(combi);
                    Debug.WriteLine("Nicht getroffen: " + combi.Keyword);
                }
            }

            // Combinations must hold at least one entry, since an empty list makes the decimal
            // division throw. Example: 10 combinations with 6 exact hits give 0.6, which meets the
            // default 0.6 and returns true.
            if (countMatching / (decimal)this.combinations.Count >= this.percentMatching)
            {
                percent = countMatching / (decimal)this.combinations.Count;
                return true;
            }
            else
            {
                //If exact fails, ake sure that atleast matchingFuzzy have been found
                //and try to find similar texts in the given rectangle

                if (this.fuzzyMatching)
                {
                    // The fuzzy pass runs only if the exact share reaches MatchingFuzzyPercent;
                    // with 5 of 10 hits, 0.5 is at least the default 0.4, so the 5 misses are
                    // searched again.
                    if (((decimal)countMatching / (decimal)this.combinations.Count) >= this.matchingFuzzyPercent)
                    {
                        foreach (var combi in this.notmatchedCombinations)
                        {
                            var elements = reader.GetItemsAtRectangle(combi.Region, valreza.AF.Common.PageOcr.WordType.ShortGroup);
                            if (elements != null)
                            {
                                // A miss counts as found when any short group inside its region is
                                // similar to the keyword at the threshold 80, counting at most
                                // once per combination.
                                if (elements.Where(c => c.Text.IsSimilar(combi.Keyword, 80)).Any())
                                {
                                    countMatching++;
                                }
                            }
                        }
                    }
                }

                // Includes fuzzy hits, so in the 5 of 10 example one similar text raises percent
                // to 0.6 and Check returns true; without fuzzy matching the value stays the exact
                // share.
                percent = countMatching / (decimal)this.combinations.Count;

                if (percent >= this.percentMatching)
                    return true;
                else
                {
                    Debug.WriteLine(((decimal)countMatching / (decimal)this.combinations.Count).ToString());
                    return false;
                }
            }
        }
    }

    [Serializable]
    public class RegionKeywordCombination
    {
        private int page;
        public int Page
        {
            get { return this.page; }
            set { this.page = value; }
        }

        private string keyword;
        public string Keyword
        {
            get { return this.keyword; }
            set { this.keyword = value; }
        }

        private System.Drawing.Rectangle region;
        public System.Drawing.Rectangle Region
        {
            get { return region; }
            set { this.region = value; }
        }


        private OcrItem relatedItem;
        /// <summary>
        /// Ein OcrItem auf welches sich diese Kombi bezieht
        /// </summary>
        public OcrItem RelatedItem
        {
            get { return this.relatedItem; }
            set { this.relatedItem = value; }
        }

        /// <summary>
        /// Gibt eine für den Benutzer lesbare Repräsentation dieser Kombi zurück.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("Keyword: {0}, Page: {1}, Region: {2}", this.keyword, this.page, this.region);
        }
    }
}
