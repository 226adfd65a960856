/*
 * Describes a keyword found at a region of a page, usually taken from an OCR item, together with a
 * separately computed region used for matching. A normalized form of the keyword supports loose
 * comparisons with other combinations. Check matches an OCR item by exact text and by overlap with
 * ComputedRegion. Clone copies fields directly so that the property setters do not run.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using System;
using System.Drawing;

namespace valreza.CaptureThis.Common.Recognition
{
    [Serializable()]
    public class RegionKeywordCombination : ICloneable
    {
        #region Fields and Properties
        private int fileId;
        public int FileId
        {
            get { return fileId; }
            set { fileId = value; }
        }

        private bool ignoreCase;
        public bool IgnoreCase
        {
            get { return ignoreCase; }
            set { ignoreCase = value; }
        }

        /// <summary>
        /// Page index starting on zero
        /// </summary>
        private int page;
        public int Page
        {
            get { return page; }
            set { page = value; }
        }

        private string keyword;
        public string Keyword
        {
            get { return keyword; }
            set
            {
                // The normalized form is recomputed only when the value actually changes.
                if (keyword != value)
                {
                    keyword = value;
                    UpdateKeywordWithOutSpecialChars();
                }
            }
        }

        private void UpdateKeywordWithOutSpecialChars()
        {
            if (Keyword != null)
                _keywordWithOutSpecialChars = Keyword.ToLower().RemoveSpecialChars().Replace(" ", "");
            else
                _keywordWithOutSpecialChars = null;
        }

        /// <summary>
        /// Keyword in lowercase the and special characters and empty spaces removed.
        /// </summary>
        [NonSerialized]
        private string _keywordWithOutSpecialChars;
        public string KeywordWithOutSpecialChars
        {
            get
            {
                if (_keywordWithOutSpecialChars == null)
                    UpdateKeywordWithOutSpecialChars();
                return _keywordWithOutSpecialChars;
            }
        }

        public bool AreKeywordsEqual(RegionKeywordCombination otherRule)
        {
            if (KeywordWithOutSpecialChars == null || otherRule == null)
                return false;
            return otherRule.KeywordWithOutSpecialChars == KeywordWithOutSpecialChars;
        }

        /// <summary>
        /// Tests whether the other keyword starts or ends with this one, after normalization of
        /// both. The test is not symmetric: "total" matches "grandtotal", but not the reverse. A
        /// blank other keyword never matches.
        /// </summary>
        public bool IsStartOrEndOfKeywordEqual(RegionKeywordCombination otherRule)
        {
            if (KeywordWithOutSpecialChars == null || otherRule == null)
                return false;

            var other = otherRule.KeywordWithOutSpecialChars;
            if (string.IsNullOrWhiteSpace(other))
                return false;

            return other.StartsWith(KeywordWithOutSpecialChars) || other.EndsWith(KeywordWithOutSpecialChars);
        }

        private Rectangle region;

        /// <summary>
        /// Coordinates the user has been selected
        /// </summary>
        public Rectangle Region
        {
            get { return region; }
            set
            {
                region = value;
            }
        }

        private int line;
        public int Line
        {
            get
            {
                // A stored line of 0 or less counts as unset and falls back to the related item's
                // line, then to -1.
                if (line > 0)
                    return line;
                if (relatedItem != null)
                {
                    return relatedItem.Line;
                }
                else
                    return -1;
            }
            set { line = value; }
        }

        private Rectangle computedRegion;

        /// <summary>
        /// Coordinates a sub rectangle of the region, but can be also some different coordinates.
        /// It depends on which kind or region check the user should use.
        /// </summary>
        public Rectangle ComputedRegion
        {
            get { return computedRegion; }
            set
            {
                computedRegion = value;
            }
        }

        private OcrItem relatedItem;
        /// <summary>
        /// The relevant ContentItem inside the page from this rule was generated.
        /// </summary>
        public OcrItem RelatedItem
        {
            get { return relatedItem; }
            // Assigning an item overwrites Region, Keyword, Page and Line with the item's values.
            // Assigning null keeps the previous values.
            set
            {
                relatedItem = value;
                if (relatedItem != null)
                {
                    Region = relatedItem.Region;
                    Keyword = relatedItem.Text;
                    Page = relatedItem.Page;
                    Line = relatedItem.Line;
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns true if the text of the item is equal to the related item and the region from item and computed region are intersecting
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Check(OcrItem item)
        {
            // Needs RelatedItem to be set. The text comparison is exact and case-sensitive
            // regardless of IgnoreCase, and the overlap test uses ComputedRegion, not Region.
            if (relatedItem.Text == item.Text)
            {
                if (item.Region.IntersectsWith(computedRegion))
                {
                    return true;
                }
            }
            return false;
        }

        public object Clone()
        {
            RegionKeywordCombination result = new RegionKeywordCombination();
            result.computedRegion = this.computedRegion;
            // Writing the field instead of the property leaves the clone's normalized cache null
            // until the getter rebuilds it.
            result.keyword = this.keyword;
            result.fileId = this.fileId;
            result.page = this.page;
            result.region = this.region;
            result.ignoreCase = this.ignoreCase;
            result.line = this.line;
            if (this.relatedItem != null)
            {
                // The related item is cloned without its sub-items and assigned directly, so the
                // clone's Region, Keyword, Page and Line are not overwritten from it.
                result.relatedItem = this.relatedItem.Clone(cloneSubItems:false);
            }
            return result;
        }

        public override string ToString()
        {
            return string.Format("Keyword: {0}, Page: {1}, Region: {2}", this.keyword, page, region);
        }
    }
}
