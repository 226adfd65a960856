/*
 * Stores the learned layout of one line-item column that is tied to one or more header fields, and
 * finds the OCR item for that column in a given row of a page. InitializeRegions must run first
 * for each item structure linking. It turns every attached rectangle, together with its linked
 * header configuration and the header found on the page, into one entry of computedRectangles, and
 * the Find methods then read those entries by index. Each Find method writes shared scratch fields
 * (region, tolerance, tolerance2, tempRec, currentArea, tempItems1, res, page). The candidate
 * queries and GetItemFromCandidates then read those fields, so the helpers only give meaningful
 * results after such a call. Searches narrow in stages: candidates on the row's line come first,
 * then items off the line, and they are ranked by overlap with the expected rectangle, border
 * distance or GetLineItemBelow. Clone copies the configuration values and copies list contents
 * into new lists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Serialization;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.ValbeNor.Recognition.RuleProvider;
using valreza.Recognition.Configuration;
using valreza.Recognition.Learning;
using valreza.Recognition.Recognition.LineItems;
using Point = System.Drawing.Point;
using FieldType = valreza.AF.Common.Recognition.FieldType;


namespace valreza.Recognition.LineItems
{
    /// <summary>
    /// Configuration structure for linking items on lines in one itemstructure
    /// </summary>
    [Serializable]
    public class LineItemStructureConfiguration : LineItemConfiguration, ICloneable
    {
        #region attributes

        /// <summary>
        /// Only stored and returned by this class.
        /// </summary>
        private LineItemConfiguration linkedConfig;
        /// <summary>
        /// One rectangle per multi-header index, kept in step with linkedHeaderConfigs by
        /// AddHeaderConfiguration; Rectangle.Empty marks an index for which no region was learned.
        /// </summary>
        private List<Rectangle> attachedRectangles = new List<Rectangle>();
        /// <summary>
        /// Serialized through Region, but every search method overwrites it with the computed
        /// rectangle it is working on, so after a search Region holds that rectangle and not the
        /// earlier value.
        /// </summary>
        private Rectangle region;
        /// <summary>
        /// Rebuilt by InitializeRegions with exactly one entry per attached rectangle, in the same
        /// order, so the index passed to the Find methods means the same header in both lists;
        /// Empty entries make those methods return null.
        /// </summary>
        private List<Rectangle> computedRectangles;
        /// <summary>
        /// Parallel to attachedRectangles and may hold null placeholders, which InitializeRegions
        /// turns into Empty computed rectangles.
        /// </summary>
        private List<LineItemHeaderConfiguration> linkedHeaderConfigs;
        /// <summary>
        /// Reset at the start of InitializeRegions and set when at least one index yields a
        /// computed rectangle.
        /// </summary>
        private bool couldComputeRegion;
        /// <summary>
        /// Raised by AddHeaderConfiguration when a non-empty region is added; nothing in this class
        /// lowers it again.
        /// </summary>
        private bool learned;
        /// <summary>
        /// Zero means unset; the Line property reports it as 1.
        /// </summary>
        private int line;

        /// <summary>
        /// These statistics are only stored, exposed and copied by Clone in this class; no search
        /// method here reads them.
        /// </summary>
        private int averageLength;
        private int averageWidth;
        private List<int> widths = new List<int>();
        private List<int> lengths = new List<int>();
        private int minWidth;
        private int maxWidth;
        private int minLength;
        private int maxLength;

        #endregion

        #region interface

        /// <summary>
        /// Linked field
        /// </summary>
        public LineItemConfiguration LinkedConfig
        {
            get { return linkedConfig; }
            set { linkedConfig = value; }
        }

        /// <summary>
        /// Region relative to linked header field
        /// </summary>
        public Rectangle Region
        {
            get { return region; }
            set { region = value; }
        }

        /// <summary>
        /// List of rectangles - each corresponds to one line item structure 
        /// </summary>
        public List<Rectangle> AttachedRectangles
        {
            get { return attachedRectangles; }
            set { attachedRectangles = value; }
        }

        /// <summary>
        /// List of rectangles relative to the header fields - useful if a multi-header configuration is enabled 
        /// </summary>
        public List<Rectangle> ComputedRectangles
        {
            get { return computedRectangles; }
            set { computedRectangles = value; }
        }

        /// <summary>
        /// Linked header configurations
        /// One linkedheaderconfiguration corresponds to an index in a multi-header configuration
        /// </summary>
        public List<LineItemHeaderConfiguration> LinkedHeaderConfigs
        {
            get { return linkedHeaderConfigs; }
            set { linkedHeaderConfigs = value; }
        }

        /// <summary>
        /// Tells if head could be recognized in the last processing step: 
        /// </summary>
        public bool CouldComputeRegion
        {
            get { return couldComputeRegion; }
            set { couldComputeRegion = value; }
        }

        /// <summary>
        /// Lets outside areas know, if the configuration learned new value in the last processing step 
        /// </summary>
        public bool Learned
        {
            get { return learned; }
            set { learned = value; }
        }

        /// <summary>
        /// Use for recomputing the line item regions - should be called at the beginning of every item structure linking 
        /// </summary>
        /// <param name="finder"></param>
        /// <param name="page"></param>
        public void InitializeRegions(LineItemHeaderFinder finder, int page)
        {
            // Position in attachedRectangles, used to pick the linked header configuration at the
            // same position.
            int i = 0;
            // Cleared first so a true value from an earlier page or structure does not survive
            // when this call computes nothing.
            couldComputeRegion = false;
            // A fresh list on every call keeps the count and order aligned with
            // attachedRectangles, which the index-based searches rely on.
            computedRectangles = new List<Rectangle>();
            // Header field found by the finder for this configuration's Fieldname on the page;
            // null means the header was not located there.
            RecognitionResult res = finder.GetHeaderField(Fieldname, page);
            // Without a located header or without header configurations, the else branch fills
            // every slot with Empty, so each later indexed search returns null at once.
            if (res != null && linkedHeaderConfigs != null)
            {
                foreach (var rec in attachedRectangles)
                {
                    // An index past the end of linkedHeaderConfigs, a null placeholder or an Empty
                    // attached rectangle yields an Empty slot instead of a region.
                    if (linkedHeaderConfigs.Count > i && linkedHeaderConfigs[i] != null && rec != Rectangle.Empty)
                    {
                        couldComputeRegion = true;
                        // FitTogether combines the linked header's stored region, the attached
                        // rectangle and the header region found on this page into the rectangle
                        // that will be searched for this index.
                        Rectangle temp = linkedHeaderConfigs[i].Region.FitTogether(rec, res.Region);
                        computedRectangles.Add(temp);
                    }
                    else
                    {
                        computedRectangles.Add(Rectangle.Empty);
                    }
                    // Advances for every rectangle, including Empty ones, so positions stay paired
                    // with linkedHeaderConfigs.
                    i++;
                }
            }
            else
            {
                // Adds one Empty per attached rectangle so the list length still matches and
                // indexed lookups stay in range.
                foreach (Rectangle rec in attachedRectangles)
                {
                    computedRectangles.Add(Rectangle.Empty);
                }
            }
        }

        /// <summary>
        /// Adds a header configuration for multi-header configurations
        /// </summary>
        /// <param name="headerConfig"></param>
        /// <param name="newRegion"></param>
        public void AddHeaderConfiguration(LineItemHeaderConfiguration headerConfig, Rectangle newRegion)
        {
            // Either list can be null, for example after a setter assigned null or after Clone of
            // an instance whose list was null, so they are created here before adding.
            if (attachedRectangles == null)
            {
                attachedRectangles = new List<Rectangle>();
            }
            if (linkedHeaderConfigs == null)
            {
                linkedHeaderConfigs = new List<LineItemHeaderConfiguration>();
            }
            // Only a real region counts as learning; adding an Empty region leaves the flag as it
            // was.
            if (newRegion != Rectangle.Empty)
            {
                learned = true;
            }
            // Both branches append to both lists, so they keep the same length and position i
            // refers to the same header in each; a null configuration is stored as a placeholder
            // instead of being dropped.
            if (headerConfig == null)
            {
                linkedHeaderConfigs.Add(null);
                attachedRectangles.Add(newRegion);
            }

            else
            {
                linkedHeaderConfigs.Add(headerConfig);
                attachedRectangles.Add(newRegion);
            }
        }

        /// <summary>
        /// Line of the current configuration
        /// </summary>
        public int Line
        {
            get
            {
                if (line == 0)
                {
                    return 1;
                }
                return line;
            }
            set { line = value; }
        }

        /// <summary>
        /// Computed avr. length of words in the item structure
        /// </summary>
        public int AverageLength
        {
            get { return averageLength; }
            set { averageLength = value; }
        }

        /// <summary>
        /// Computed avr. width of words in the item structure
        /// </summary>
        public int AverageWidth
        {
            get { return averageWidth; }
            set { averageWidth = value; }
        }

        /// <summary>
        /// Minimum width of an item
        /// </summary>
        public int MinWidth
        {
            get { return minWidth; }
            set { minWidth = value; }
        }

        /// <summary>
        /// Maximum width of an item
        /// </summary>
        public int MaxWidth
        {
            get { return maxWidth; }
            set { maxWidth = value; }
        }

        /// <summary>
        /// Minimum text height of an item
        /// </summary>
        public int MinLength
        {
            get { return minLength; }
            set { minLength = value; }
        }

        /// <summary>
        /// Maximum text height of an item
        /// </summary>
        public int MaxLength
        {
            get { return maxLength; }
            set { maxLength = value; }
        }

        /// <summary>
        /// Internal, unlike its sibling Lengths, so only code in the same assembly can replace the
        /// widths list.
        /// </summary>
        internal List<int> Widths
        {
            get { return widths; }
            set { widths = value; }
        }

        /// <summary>
        /// computed text heigts of item group configurations
        /// </summary>
        public List<int> Lengths
        {
            // Clone copies this list element by element, so a clone never shares it with its
            // source.
            get { return lengths; }
            set { lengths = value; }
        }

        #endregion

        #region helper

        /// <summary>
        /// Current candidate set; a Find method fills it from one of the queries below and
        /// GetItemFromCandidates filters and chooses from it.
        /// </summary>
        private IEnumerable<OcrItem> tempItems1 = null;

        /// <summary>
        /// Holds the aligned-left subset that GetItemFromCandidates builds for PartyName fields.
        /// </summary>
        private IEnumerable<OcrItem> tempItems2 = null;

        /// <summary>
        /// Page-space search rectangle: region moved down by columnTop and sideways by any border
        /// movement passed to the search; the queries, rankings and distance values all measure
        /// against it.
        /// </summary>
        private Rectangle tempRec = Rectangle.Empty;

        /// <summary>
        /// Set per search from region.Height: the height itself in BestMatch and
        /// FindItemByComputedIndex, and (height / 2) * 3 in ExactMatch, e.g. height 41 gives 20 * 3
        /// = 60.
        /// </summary>
        private int tolerance = 0;

        /// <summary>
        /// Always tolerance / 2 + 15 when a search sets it; for tolerance 40 that is 35, for 60 it
        /// is 45.
        /// </summary>
        private int tolerance2 = 0;

        /// <summary>
        /// Result of the last GetItemFromCandidates call inside FindItemByComputedIndex.
        /// </summary>
        private OcrItem tempItem = null;

        /// <summary>
        /// 70 percent of tempRec's area, computed with integer division before the multiply, so an
        /// area of 4,000 gives 2,800 and an area of 150 gives 70.
        /// </summary>
        private int currentArea = 0;

        /// <summary>
        /// Only copied by Clone; nothing else in this class reads or writes it.
        /// </summary>
        private int area2 = 0;

        /// <summary>
        /// Computes ocritems by taking all words in the current region (intersection)
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="line"></param>
        /// <param name="newRegion"></param>
        /// <returns></returns>
        private IEnumerable<OcrItem> GetItemsForRegion(SinglePageResultReader reader, int line, Rectangle newRegion)
        {
            // BankName fields search single words and combine them into growing phrases; every
            // other field type searches short groups as they are.
            if (Fieldtype == FieldType.BankName)
            {
                // A word qualifies when it is on the line (or CheckLineAndRegionRelation accepts
                // it), is not yet recognized, intersects the search rectangle and has a height
                // similar to region's height within tolerance2.
                var items = reader.Words.Where(
                    v => (v.Line == line || v.CheckLineAndRegionRelation(newRegion, line)) &&
                         !v.Recognized &&
                         v.Region.IntersectsWith(newRegion) &&
                         v.Region.Height.IsSimilar(region.Height, tolerance2));

                if (items.Any())
                {
                    List<OcrItem> res = new List<OcrItem>();
                    OcrItem temp = null;
                    // Builds cumulative phrases in reader.Words order: for words A, B, C it
                    // returns A, then "A B", then "A B C", each later entry spanning the earlier
                    // regions and listing the words in InnerItems.
                    foreach (var item in items)
                    {
                        var temp2 = new OcrItem();
                        temp2.Page = reader.Page;

                        if (temp != null)
                        {
                            temp2.Text = temp.Text + " " + item.Text;
                            temp2.Region = temp.Region.ConnectRectangle(item.Region);
                            temp2.InnerItems = new List<OcrItem>();
                            temp2.InnerItems.AddRange(temp.InnerItems);
                            temp2.InnerItems.Add(item);
                        }
                        else
                        {
                            // The first qualifying word is used as the start of the chain itself
                            // rather than a new item, so the Page set on temp2 just above is not
                            // applied to it.
                            temp2 = item;
                        }
                        temp = temp2;
                        res.Add(temp2);
                    }
                    return res;
                }

                // Returns null rather than an empty sequence when no BankName word qualifies;
                // callers test tempItems1 for null before using it.
                return null;
            }
            // Same filter as for BankName, but over short groups and ordered widest first; this
            // query is lazy, so it is evaluated each time the caller enumerates it.
            return reader.ShortGroups.Where(
                    v => (v.Line == line || v.CheckLineAndRegionRelation(newRegion, line)) &&
                         !v.Recognized &&
                         v.Region.IntersectsWith(newRegion) &&
                         v.Region.Height.IsSimilar(region.Height, tolerance2)).
                    OrderByDescending(v => v.Region.Width);
        }

        private IEnumerable<OcrItem> GetItemsSmallRegionNotOnLineHeightSimilar(SinglePageResultReader reader)
        {
            // This local tolerance shadows the field and is a fifth of region's height, e.g. 40
            // gives 8; the bottom-edge test still uses the field tolerance2.
            int tolerance = (region.Height / 5);
            // No line filter, so items from neighbouring lines are allowed as long as they
            // intersect tempRec with a similar height and bottom edge; widest first.
            return reader.ShortGroups.Where(v => v.Region.IntersectsWith(tempRec) && v.Region.Height.IsSimilar(region.Height, tolerance) &&
                v.Region.Bottom.IsSimilar(tempRec.Bottom, tolerance2)).OrderByDescending(v => v.Region.Width);
        }

        private IEnumerable<OcrItem> GetItemsSmallRegionOnLineHeightSimilar(SinglePageResultReader reader, int line, Rectangle newRegion)
        {
            // Keeps short groups on the given line that intersect the rectangle with a height
            // similar to region's within tolerance2, widest first; unlike GetItemsForRegion it
            // does not skip items already recognized.
            return reader.ShortGroups.Where(v => (v.Line == line) && (v.Region.IntersectsWith(newRegion) && v.Region.Height.IsSimilar(region.Height, tolerance2))).
                    OrderByDescending(v => v.Region.Width);
        }

        private IEnumerable<OcrItem> GetItemsSmallRegionOnLine(SinglePageResultReader reader, int line, int otherBottom)
        {
            // Selects short groups intersecting tempRec whose top edge is within tolerance2 of
            // tempRec's top, widest first; the line and otherBottom arguments do not enter the
            // filter.
            var temp = reader.ShortGroups.Where(v => v.Region.IntersectsWith(tempRec));
            return temp.Where(v => v.Region.Top.IsSimilar(tempRec.Top, tolerance2)).OrderByDescending(v => v.Region.Width);
        }

        private IEnumerable<OcrItem> GetItemsSmallRegionNotOnLine(SinglePageResultReader reader)
        {
            // Tolerance here is a third of tempRec's height, e.g. 30 gives 10, and is applied to
            // the bottom edge only.
            int tolerance = tempRec.Height / 3;
            // Ranks the closest bottom edge first, then the closest height, then the widest item,
            // so the best-aligned group comes first.
            return reader.ShortGroups.Where(v => v.Region.IntersectsWith(tempRec) && v.Region.Bottom.IsSimilar(tempRec.Bottom, tolerance)).
                    OrderBy(v => v.Region.Bottom.GetDistance(tempRec.Bottom)).
                    ThenBy(v => v.Region.Height.GetDistance(tempRec.Height)).
                    ThenByDescending(v => v.Region.Width);
        }

        /// <summary>
        /// Tests whether a rectangle's overlap with tempRec falls below currentArea (70 percent of
        /// tempRec's area); the same GetArea measure is used on both sides.
        /// </summary>
        public bool CheckRegionValid(Rectangle region)
        {
            // Rectangle is a struct, so Intersect changes only this local copy and the caller's
            // rectangle is left as it was.
            region.Intersect(tempRec);
            if (currentArea > region.GetArea())
            {
                return true;
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Computes best matching item from candiates
        /// </summary>
        /// <param name="foundItems"></param>
        /// <param name="FromRowFinder"></param>
        /// <returns></returns>
        public OcrItem GetItemFromCandidates(List<OcrItem> foundItems, bool FromRowFinder, ScriptConfiguration config)
        {
            // Reads the tempItems1 set by the calling Find method; with no candidates it goes
            // straight to returning null.
            if ((tempItems1 != null && tempItems1.Any()))
            {
                // PartyName candidates from the column search are filtered by header borders and
                // left alignment; every other case, and row-finder calls, use the alignment-driven
                // GetLineItemBelow attempts further down.
                if (Fieldtype == FieldType.PartyName && FromRowFinder == false)
                {
                    if (HeaderBorders != null && HeaderBorders.Count > 0)
                    {
                        // Keeps single-word items, and multi-word items whose inner words all end
                        // at or left of every header border; with a border at 500, inner right
                        // edges 300 and 480 keep the item, while an edge at 520 drops it.
                        tempItems1 = tempItems1.Where(v => v.InnerItems == null || v.InnerItems.Count == 1 || (v.InnerItems.Where(c => HeaderBorders.Where(y => y < c.Region.Right).Any()).Count() == 0));
                    }
                    if (LeftHeaderBorders != null && LeftHeaderBorders.Count > 0)
                    {
                        // Mirror of the right-border filter: a multi-word item is dropped when any
                        // inner word starts left of any left header border.
                        tempItems1 = tempItems1.Where(v => v.InnerItems == null || v.InnerItems.Count == 1 || (v.InnerItems.Where(c => LeftHeaderBorders.Where(y => y > c.Region.Left).Any()).Count() == 0));
                    }
                    // Prefers an unrecognized item whose left edge is within tolerance of
                    // region.Left (the computed rectangle before any border movement), taking the
                    // widest.
                    tempItems2 = tempItems1.Where(c => !c.Recognized && c.Region.Left.IsSimilar(region.Left, tolerance)).OrderByDescending(c => c.Region.Width);
                    if (tempItems2.Any())
                    {
                        return tempItems2.ElementAt(0);
                    }
                    else
                    {
                        // Without an aligned item, falls back to GetLineItemBelow with no border
                        // style; when that also finds nothing, control reaches the final return
                        // null.
                        OcrItem t = tempItems1.GetLineItemBelow(Region, this, LineItemBorderStyle.NoBorder, foundItems, config);
                        if (t != null)
                        {
                            // In test mode every outcome is written to the trace, into Detail4
                            // when it is set and otherwise into Detail3; the same pattern repeats
                            // for each attempt below.
                            if (LineItemTrace.LastBase != null)
                            {
                                if (LineItemTrace.LastBase.Testmode)
                                {
                                    if (LineItemTrace.Detail4 != null)
                                    {
                                        LineItemTrace.LastBase.AddDetail("Item gefunden" + t.Text, t.Region, LineItemTrace.Detail4, page);
                                    }
                                    else
                                    {
                                        LineItemTrace.LastBase.AddDetail("Item gefunden" + t.Text, t.Region, LineItemTrace.Detail3, page);
                                    }
                                }
                            }
                            return t;
                        }
                    }
                }
                else
                {
                    // Collects one candidate for each border style requested in HeaderAlignment
                    // and then picks one with GetBestItem.
                    List<OcrItem> res = new List<OcrItem>();
                    OcrItem temp = null;
                    // Each alignment flag that is set triggers its own GetLineItemBelow call; a
                    // hit is added to both res and foundItems, so the same found list feeds the
                    // following attempts.
                    if ((HeaderAlignment & BorderStyle.Left) == BorderStyle.Left)
                    {
                        temp = tempItems1.GetLineItemBelow(Region, this, LineItemBorderStyle.Left, foundItems, config);
                        if (temp != null)
                        {
                            if (foundItems != null)
                            {
                                foundItems.Add(temp);
                            }
                            if (LineItemTrace.LastBase != null)
                            {
                                if (LineItemTrace.LastBase.Testmode)
                                {
                                    if (LineItemTrace.Detail4 != null)
                                    {
                                        LineItemTrace.LastBase.AddDetail("Item gefunden" + temp.Text, temp.Region, LineItemTrace.Detail4, page);
                                    }
                                    else
                                    {
                                        LineItemTrace.LastBase.AddDetail("Item gefunden" + temp.Text, temp.Region, LineItemTrace.Detail3, page);
                                    }
                                }
                            }
                            res.Add(temp);
                        }
                        else
                        {
                            if (LineItemTrace.LastBase != null)
                            {
                                if (LineItemTrace.LastBase.Testmode)
                                {
                                    if (LineItemTrace.Detail4 != null)
                                    {
                                        LineItemTrace.LastBase.AddDetail("Keine Item gefunden", LineItemTrace.Detail4, page);
                                    }
                                    else
                                    {
                                        LineItemTrace.LastBase.AddDetail("Keine Item gefunden", LineItemTrace.Detail3, page);
                                    }
                                }
                            }
                        }
                    }
                    if ((HeaderAlignment & BorderStyle.Right) == BorderStyle.Right)
                    {
                        temp = tempItems1.GetLineItemBelow(Region, this, LineItemBorderStyle.Right, foundItems, config);
                        if (temp != null)
                        {
                            if (foundItems != null)
                            {
                                foundItems.Add(temp);
                            }
                            if (LineItemTrace.LastBase != null)
                            {
                                if (LineItemTrace.LastBase.Testmode)
                                {
                                    if (LineItemTrace.Detail4 != null)
                                    {
                                        LineItemTrace.LastBase.AddDetail("Item gefunden" + temp.Text, temp.Region, LineItemTrace.Detail4, page);
                                    }
                                    else
                                    {
                                        LineItemTrace.LastBase.AddDetail("Item gefunden" + temp.Text, temp.Region, LineItemTrace.Detail3, page);
                                    }
                                }
                            }
                            res.Add(temp);
                        }
                        else
                        {
                            if (LineItemTrace.LastBase != null)
                            {
                                if (LineItemTrace.LastBase.Testmode)
                                {
                                    if (LineItemTrace.Detail4 != null)
                                    {
                                        LineItemTrace.LastBase.AddDetail("Keine Item gefunden", LineItemTrace.Detail4, page);
                                    }
                                    else
                                    {
                                        LineItemTrace.LastBase.AddDetail("Keine Item gefunden", LineItemTrace.Detail3, page);
                                    }
                                }
                            }
                        }
                    }
                    if ((HeaderAlignment & BorderStyle.Center) == BorderStyle.Center)
                    {
                        temp = tempItems1.GetLineItemBelow(Region, this, LineItemBorderStyle.Center, foundItems, config);
                        if (temp != null)
                        {
                            if (foundItems != null)
                            {
                                foundItems.Add(temp);
                            }
                            if (LineItemTrace.LastBase != null)
                            {
                                if (LineItemTrace.LastBase.Testmode)
                                {
                                    if (LineItemTrace.Detail4 != null)
                                    {
                                        LineItemTrace.LastBase.AddDetail("Item gefunden" + temp.Text, temp.Region, LineItemTrace.Detail4, page);
                                    }
                                    else
                                    {
                                        LineItemTrace.LastBase.AddDetail("Item gefunden" + temp.Text, temp.Region, LineItemTrace.Detail3, page);
                                    }
                                }
                            }
                            res.Add(temp);
                        }
                        else
                        {
                            if (LineItemTrace.LastBase != null)
                            {
                                if (LineItemTrace.LastBase.Testmode)
                                {
                                    if (LineItemTrace.Detail4 != null)
                                    {
                                        LineItemTrace.LastBase.AddDetail("Keine Item gefunden", LineItemTrace.Detail4, page);
                                    }
                                    else
                                    {
                                        LineItemTrace.LastBase.AddDetail("Keine Item gefunden", LineItemTrace.Detail3, page);
                                    }
                                }
                            }
                        }
                    }
                    // The no-border attempt also runs when both Left and Right are set or no flag
                    // is set; with Left|Right up to three candidates are gathered. Its hit is
                    // added to res but not to foundItems.
                    if (((HeaderAlignment & BorderStyle.Right) == BorderStyle.Right && (HeaderAlignment & BorderStyle.Left) == BorderStyle.Left)
                        || HeaderAlignment == 0)
                    {
                        temp = tempItems1.GetLineItemBelow(Region, this, LineItemBorderStyle.NoBorder, foundItems, config);
                        if (temp != null)
                        {
                            if (LineItemTrace.LastBase != null)
                            {
                                if (LineItemTrace.LastBase.Testmode)
                                {
                                    if (LineItemTrace.Detail4 != null)
                                    {
                                        LineItemTrace.LastBase.AddDetail("Item gefunden" + temp.Text, temp.Region, LineItemTrace.Detail4, page);
                                    }
                                    else
                                    {
                                        LineItemTrace.LastBase.AddDetail("Item gefunden" + temp.Text, temp.Region, LineItemTrace.Detail3, page);
                                    }
                                }
                            }
                            res.Add(temp);
                        }
                        else
                        {
                            if (LineItemTrace.LastBase != null)
                            {
                                if (LineItemTrace.LastBase.Testmode)
                                {
                                    if (LineItemTrace.Detail4 != null)
                                    {
                                        LineItemTrace.LastBase.AddDetail("Keine Item gefunden", LineItemTrace.Detail4, page);
                                    }
                                    else
                                    {
                                        LineItemTrace.LastBase.AddDetail("Keine Item gefunden", LineItemTrace.Detail3, page);
                                    }
                                }
                            }
                        }
                    }
                    // If no attempt produced an item, the method falls through to return null.
                    if (res.Count > 0)
                    {
                        return GetBestItem(res, foundItems);
                    }
                }
            }
            return null;
        }

        private IEnumerable<OcrItem> res = null;

        private int page = 0;

        /// <summary>
        /// Ranks candidates narrowest first, then by bottom edge closest to tempRec's bottom, then
        /// by the largest height difference, and returns the top one.
        /// </summary>
        private OcrItem GetBestItem(List<OcrItem> items, List<OcrItem> foundItems)
        {
            // res is a lazy ordered query stored in the field, so Count and each ElementAt re-run
            // the sort over the list.
            res = items.OrderBy(v => v.Region.Width).
            ThenBy(v => v.Region.Bottom.GetDistance(tempRec.Bottom)).
                ThenByDescending(v => v.Region.Height.GetDistance(tempRec.Height));
            // Removes only the second-ranked item from foundItems; e.g. with candidates of width
            // 80 and 120 the narrower is returned and the wider is taken out of the found list,
            // while any third candidate stays.
            if (res.Count() > 1 && foundItems != null)
            {
                foundItems.Remove(res.ElementAt(1));
            }
            return res.ElementAt(0);
        }

        private bool CheckItemAlignment(OcrItem item)
        {
            return true;
        }

        /// <summary>
        /// Searches a horizontally widened band for the item at the given multi-header index and
        /// returns it with its distance data. It also reports how far its border sits from the
        /// expected one (right border for BankCode, left otherwise) and its height ratio, which
        /// callers can pass on to ExactMatch or FindItemByComputedIndex.
        /// </summary>
        public LearningMatchResult FindItemByComputedIndexBestMatch(valreza.AF.Common.PageOcr.SinglePageResultReader reader, int columnTop,
            List<valreza.AF.Common.PageOcr.OcrItem> foundItems, valreza.AF.Common.PageOcr.OcrLine line, bool fromRowFinder, int otherBottom,
            valreza.Recognition.Configuration.ScriptConfiguration config, int index, int enlargeWidth,
            valreza.CaptureThis.Common.Recognition.RecognitionResult headerResult, out int movementRightBorder,
            out int movementLeftBorder, out double heightFactor)
        {
            // The outputs are zeroed first, so a null result always comes with zero movement and a
            // heightFactor of 0.
            movementLeftBorder = 0;
            movementRightBorder = 0;
            heightFactor = 0;
            // The index must lie within computedRectangles, and the list must have been built by
            // InitializeRegions or FindItem; otherwise this access throws.
            Rectangle temp0 = computedRectangles[index];

            if (temp0 != Rectangle.Empty)
            {
                // Stores the computed rectangle in the region field, so it stays in place after
                // the call and the helpers read it through region.
                region = temp0;
                // Tolerance equals the region height; tolerance2 becomes height / 2 + 15, e.g. 40
                // gives 40 and 35.
                tolerance = (Region.Height);
                tolerance2 = ((tolerance / 2) + 15);
                // Shifts the region down by columnTop into page coordinates; no horizontal
                // movement is applied in this method.
                tempRec = new Rectangle(region.X, columnTop + region.Y, region.Width, region.Height);
                currentArea = tempRec.GetArea() / 100 * 70;

                // Without a line the search is skipped entirely and the method returns null.
                if (line != null)
                {
                    // Widens the band 700 to the left and 4000 in width while keeping the vertical
                    // extent: x 1000, width 200 becomes x 300, width 4200, right edge 4500.
                    Rectangle tempRecEx = new Rectangle(tempRec.X - 700, tempRec.Y, tempRec.Width + 4000, tempRec.Height);
                    page = reader.Page;
                    if (LineItemTrace.LastBase != null)
                    {
                        if (LineItemTrace.LastBase.Testmode)
                        {
                            if (LineItemTrace.Detail4 != null)
                            {
                                LineItemTrace.LastBase.AddDetail("Prüfe folgende Region " + tempRecEx.ToString(), tempRecEx, LineItemTrace.Detail4, reader.Page);
                            }
                            else if (LineItemTrace.Detail3 != null)
                            {
                                LineItemTrace.LastBase.AddDetail("Prüfe folgende Region " + tempRecEx.ToString(), tempRecEx, LineItemTrace.Detail3, reader.Page);
                            }
                        }
                    }
                    // Candidates are taken from the widened band, but ranking and movement below
                    // are measured against the unwidened tempRec.
                    tempItems1 = GetItemsForRegion(reader, line.LineIndex, tempRecEx);
                    if (LineItemTrace.LastBase != null)
                    {
                        if (LineItemTrace.LastBase.Testmode)
                        {
                            if (LineItemTrace.Detail4 != null && tempItems1 != null)
                            {
                                LineItemTrace.LastBase.AddDetail("Folgende Items (on line) in der Region gefunden", tempItems1.ToArray(), LineItemTrace.Detail4, reader.Page);
                            }
                            else
                                if (LineItemTrace.Detail3 != null && tempItems1 != null)
                                {
                                    LineItemTrace.LastBase.AddDetail("Folgende Items (on line) in der Region gefunden", tempItems1.ToArray(), LineItemTrace.Detail3, reader.Page);
                                }
                                else
                                    if (LineItemTrace.Detail4 != null)
                                    {
                                        LineItemTrace.LastBase.AddDetail("Keine Items in der Region gefunden", LineItemTrace.Detail4, reader.Page);
                                    }
                                    else
                                    {
                                        LineItemTrace.LastBase.AddDetail("Keine Items in der Region gefunden", LineItemTrace.Detail3, reader.Page);
                                    }
                        }
                    }
                    if (tempItems1 != null)
                    {
                        // Only items that pass this configuration's format check are considered;
                        // if none pass, the method returns null.
                        var items = tempItems1.Where(v => v.CheckAgainstLineItemConfigurationFormat(this, foundItems, config));
                        if (items.Any())
                        {
                            if (Fieldtype == FieldType.BankCode)
                            {
                                // BankCode ranks by the largest share of overlap with tempRec,
                                // then by the closest right edge, then by the largest width
                                // difference.
                                res = items.OrderByDescending(v => v.Region.GetIntersectionPercentage(tempRec)).
                               ThenBy(v => (v.Region.Right - tempRec.Right).Abs()).
                               ThenByDescending(v => (v.Region.Width - tempRec.Width).Abs());
                                // Positive means the item ends right of the expected border: an
                                // expected right edge of 1200 and an item ending at 1230 give +30.
                                movementRightBorder = res.ElementAt(0).Region.Right - tempRec.Right;


                                // Ratio of the item's height to the expected height, e.g. 30 / 40
                                // = 0.75; the double casts avoid integer division.
                                heightFactor = (double)res.ElementAt(0).Region.Height / (double)tempRec.Height;
                                var temp = new LearningMatchResult();
                                temp.Item = res.ElementAt(0);
                                if (headerResult != null)
                                {
                                    // The smaller of the right-edge and left-edge gaps to the
                                    // found header; it keeps its default when no header result is
                                    // given.
                                    temp.HeaderIntersectionDistance = (int)Math.Min((temp.Item.Region.Right - headerResult.Region.Right).Abs(), (temp.Item.Region.Left - headerResult.Region.Left).Abs());
                                }
                                // Same smaller-gap measure, taken against tempRec instead of the
                                // header.
                                temp.IntersectionDistance = (int)Math.Min((temp.Item.Region.Right - tempRec.Right).Abs(), (temp.Item.Region.Left - tempRec.Left).Abs());
                                return temp;
                            }

                            // Every type other than BankCode is anchored on the left edge: ranking
                            // uses the left-edge distance, and the movement is reported through
                            // movementLeftBorder.
                            res = items.OrderByDescending(v => v.Region.GetIntersectionPercentage(tempRec)).
                           ThenBy(v => (v.Region.Left - tempRec.Left).Abs()).
                           ThenByDescending(v => (v.Region.Width - tempRec.Width).Abs());
                            // Item left minus expected left, e.g. an item starting at 980 against
                            // an expected 1000 gives -20.
                            movementLeftBorder = res.ElementAt(0).Region.Left - tempRec.Left;


                            heightFactor = (double)res.ElementAt(0).Region.Height / (double)tempRec.Height;
                            var temp1 = new LearningMatchResult();
                            temp1.Item = res.ElementAt(0);
                            if (headerResult != null)
                            {
                                temp1.HeaderIntersectionDistance = (int)Math.Min((temp1.Item.Region.Right - headerResult.Region.Right).Abs(), (temp1.Item.Region.Left - headerResult.Region.Left).Abs());
                            }
                            temp1.IntersectionDistance = (int)Math.Min((temp1.Item.Region.Right - tempRec.Right).Abs(), (temp1.Item.Region.Left - tempRec.Left).Abs());
                            return temp1;
                        }
                    }
                }
            }
            // Reached when the entry is Empty, the line is null, no candidates exist or none
            // passes the format check.
            return null;
        }

        /// <summary>
        /// Searches for an item in a previously defined region
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="columnTop"></param>
        /// <param name="foundItems"></param>
        /// <param name="line"></param>
        /// <param name="fromRowFinder"></param>
        /// <param name="otherBottom"></param>
        /// <returns></returns>
        public LearningMatchResult FindItemByComputedIndexExactMatch(valreza.AF.Common.PageOcr.SinglePageResultReader reader,
            int columnTop,
            List<valreza.AF.Common.PageOcr.OcrItem> foundItems,
            valreza.AF.Common.PageOcr.OcrLine line,
            bool fromRowFinder,
            int otherBottom,
            valreza.Recognition.Configuration.ScriptConfiguration config,
            int index,
            int movementRightBorder,
            int movementLeftBorder,
            double heightFactor,
            Rectangle rightItem,
            RecognitionResult headerResult,
            out bool foundNoItem
            )
        {
            // Stays false unless the band holds no candidates at all; candidates that fail the
            // later checks still return null with foundNoItem false.
            foundNoItem = false;
            // Same index and list preconditions as in the best-match search.
            Rectangle temp0 = computedRectangles[index];

            if (temp0 != Rectangle.Empty)
            {
                region = temp0;
                // A wider tolerance than the other searches: (height / 2) * 3, so height 40 gives
                // 60 and tolerance2 45.
                tolerance = ((Region.Height / 2) * 3);
                tolerance2 = ((tolerance / 2) + 15);
                // A left movement takes precedence; the right movement is applied only when the
                // left one is 0, which matches the best-match search setting at most one of them.
                if (movementLeftBorder != 0)
                {
                    tempRec = new Rectangle(region.X + movementLeftBorder, columnTop + region.Y, region.Width, region.Height);
                }
                else
                {
                    tempRec = new Rectangle(region.X + movementRightBorder, columnTop + region.Y, region.Width, region.Height);
                }
                currentArea = tempRec.GetArea() / 100 * 70;
                // Without a line nothing is searched, and foundNoItem stays false.
                if (line != null)
                {
                    page = reader.Page;
                    if (LineItemTrace.LastBase != null)
                    {
                        if (LineItemTrace.LastBase.Testmode)
                        {
                            if (LineItemTrace.Detail4 != null)
                            {
                                LineItemTrace.LastBase.AddDetail("Prüfe folgende Region " + tempRec.ToString(), tempRec, LineItemTrace.Detail4, reader.Page);
                            }
                            else if (LineItemTrace.Detail3 != null)
                            {
                                LineItemTrace.LastBase.AddDetail("Prüfe folgende Region " + tempRec.ToString(), tempRec, LineItemTrace.Detail3, reader.Page);
                            }
                        }
                    }

                    // Unlike the best-match search, this queries only the moved, unwidened
                    // tempRec.
                    tempItems1 = GetItemsForRegion(reader, line.LineIndex, tempRec);
                    if (LineItemTrace.LastBase != null)
                    {
                        if (LineItemTrace.LastBase.Testmode)
                        {
                            if (LineItemTrace.Detail4 != null && tempItems1 != null)
                            {
                                LineItemTrace.LastBase.AddDetail("Folgende Items (on line) in der Region gefunden", tempItems1.ToArray(), LineItemTrace.Detail4, reader.Page);
                            }
                            else
                                if (LineItemTrace.Detail3 != null && tempItems1 != null)
                                {
                                    LineItemTrace.LastBase.AddDetail("Folgende Items (on line) in der Region gefunden", tempItems1.ToArray(), LineItemTrace.Detail3, reader.Page);
                                }
                                else
                                    if (LineItemTrace.Detail4 != null)
                                    {
                                        LineItemTrace.LastBase.AddDetail("Keine Items in der Region gefunden", LineItemTrace.Detail4, reader.Page);
                                    }
                                    else
                                    {
                                        LineItemTrace.LastBase.AddDetail("Keine Items in der Region gefunden", LineItemTrace.Detail3, reader.Page);
                                    }
                        }
                    }

                    // An empty or null candidate set is the only case that sets foundNoItem.
                    if (tempItems1 != null && tempItems1.Any())
                    {
                        var items = tempItems1.Where(v => v.CheckAgainstLineItemConfigurationFormat(this, foundItems, config));
                        if (items.Any())
                        {
                            if (Fieldtype == FieldType.BankCode)
                            {
                                // BankCode accepts an item whose right edge is within twice the
                                // tolerance or whose left edge is within the tolerance, e.g. 120
                                // and 60 for tolerance 60, and ranks by overlap, then right-edge
                                // distance.
                                res = items.Where(v => (v.Region.Right.IsSimilar(tempRec.Right, tolerance * 2) ||
                                    v.Region.Left.IsSimilar(tempRec.Left, tolerance))).
                                    OrderByDescending(v => v.Region.GetIntersectionPercentage(tempRec)).
                                    ThenBy(v => (v.Region.Right - tempRec.Right).Abs()).
                                    ThenByDescending(v => (v.Region.Width - tempRec.Width).Abs());
                                if (res.Any())
                                {
                                    if (LineItemTrace.LastBase != null)
                                    {
                                        if (LineItemTrace.LastBase.Testmode)
                                        {
                                            if (LineItemTrace.Detail4 != null)
                                            {
                                                LineItemTrace.LastBase.AddDetail("Item gefunden" + res.ElementAt(0).Text, res.ElementAt(0).Region, LineItemTrace.Detail4, page);
                                            }
                                            else
                                            {
                                                LineItemTrace.LastBase.AddDetail("Item gefunden" + res.ElementAt(0).Text, res.ElementAt(0).Region, LineItemTrace.Detail3, page);
                                            }
                                        }
                                    }
                                    var temp = new LearningMatchResult();
                                    temp.Item = res.ElementAt(0);
                                    if (headerResult != null)
                                    {
                                        temp.HeaderIntersectionDistance = (int)Math.Min((temp.Item.Region.Right - headerResult.Region.Right).Abs(), (temp.Item.Region.Left - headerResult.Region.Left).Abs());
                                    }
                                    temp.IntersectionDistance = (int)Math.Min((temp.Item.Region.Right - tempRec.Right).Abs(), (temp.Item.Region.Left - tempRec.Left).Abs());
                                    return temp;
                                }
                                // When no candidate lines up by its borders, an item that overlaps
                                // the found header vertically is tried before giving up.
                                var temp2 = CheckItemWithHeader(headerResult, items);
                                if (temp2 != null)
                                {
                                    return temp2;
                                }

                            }
                            else if (Fieldtype == FieldType.PartyName)
                            {
                                // PartyName allows four times the tolerance on either edge and
                                // ranks by left-edge distance before overlap, so a name that
                                // starts at the expected place wins even with less overlap.
                                res = items.Where(v => v.Region.Left.IsSimilar(tempRec.Left, tolerance * 4) || v.Region.Right.IsSimilar(tempRec.Right, tolerance * 4)).
                                    OrderBy(v => (v.Region.Left - tempRec.Left).Abs()).
                                    ThenByDescending(v => v.Region.GetIntersectionPercentage(tempRec)).
                                    ThenByDescending(v => (v.Region.Width - tempRec.Width).Abs());
                                if (res.Any())
                                {
                                    if (LineItemTrace.LastBase != null)
                                    {
                                        if (LineItemTrace.LastBase.Testmode)
                                        {
                                            if (LineItemTrace.Detail4 != null)
                                            {
                                                LineItemTrace.LastBase.AddDetail("Item gefunden" + res.ElementAt(0).Text, res.ElementAt(0).Region, LineItemTrace.Detail4, page);
                                            }
                                            else
                                            {
                                                LineItemTrace.LastBase.AddDetail("Item gefunden" + res.ElementAt(0).Text, res.ElementAt(0).Region, LineItemTrace.Detail3, page);
                                            }
                                        }
                                    }
                                    var temp = new LearningMatchResult();
                                    temp.Item = res.ElementAt(0);
                                    if (headerResult != null)
                                    {
                                        temp.HeaderIntersectionDistance = (int)Math.Min((temp.Item.Region.Right - headerResult.Region.Right).Abs(), (temp.Item.Region.Left - headerResult.Region.Left).Abs());
                                    }
                                    // For PartyName and the general case, IntersectionDistance is
                                    // only the left-edge gap, not the smaller of both edge gaps.
                                    temp.IntersectionDistance = (int)Math.Abs(temp.Item.Region.Left - tempRec.Left);
                                    return temp;
                                }
                                var temp2 = CheckItemWithHeader(headerResult, items);
                                if (temp2 != null)
                                {
                                    return temp2;
                                }
                            }
                            else
                            {
                                // Remaining types must start within twice the tolerance of
                                // tempRec's left edge.
                                res = items.Where(v => v.Region.Left.IsSimilar(tempRec.Left, tolerance * 2)).
                                    OrderByDescending(v => v.Region.GetIntersectionPercentage(tempRec)).
                                    ThenBy(v => (v.Region.Left - tempRec.Left).Abs()).
                                    ThenByDescending(v => (v.Region.Width - tempRec.Width).Abs());
                                if (res.Any())
                                {
                                    if (LineItemTrace.LastBase != null)
                                    {
                                        if (LineItemTrace.LastBase.Testmode)
                                        {
                                            if (LineItemTrace.Detail4 != null)
                                            {
                                                LineItemTrace.LastBase.AddDetail("Item gefunden" + res.ElementAt(0).Text, res.ElementAt(0).Region, LineItemTrace.Detail4, page);
                                            }
                                            else
                                            {
                                                LineItemTrace.LastBase.AddDetail("Item gefunden" + res.ElementAt(0).Text, res.ElementAt(0).Region, LineItemTrace.Detail3, page);
                                            }
                                        }
                                    }
                                    var temp = new LearningMatchResult();
                                    temp.Item = res.ElementAt(0);
                                    if (headerResult != null)
                                    {
                                        temp.HeaderIntersectionDistance = (int)Math.Min((temp.Item.Region.Right - headerResult.Region.Right).Abs(), (temp.Item.Region.Left - headerResult.Region.Left).Abs());
                                    }
                                    temp.IntersectionDistance = (int)Math.Abs(temp.Item.Region.Left - tempRec.Left);
                                    // Only BankName marks a format-passing, left-aligned match as
                                    // good.
                                    if (Fieldtype == FieldType.BankName)
                                    {
                                        temp.IsGood = true;
                                    }
                                    return temp;
                                }
                                var temp2 = CheckItemWithHeader(headerResult, items);
                                if (temp2 != null)
                                {
                                    return temp2;
                                }
                            }

                        }

                        // BankName gets one more try over all candidates, without the format
                        // check: left edge within the item's own height of tempRec's left, or of
                        // the header's left when a header is known.
                        if (Fieldtype == FieldType.BankName)
                        {
                            items = tempItems1.Where(v => v.Region.Left.IsSimilar(tempRec.Left, v.Region.Height) || (headerResult != null && headerResult.Region.Left.IsSimilar(v.Region.Left, v.Region.Height)));
                            if (items.Any())
                            {
                                res = items.OrderByDescending(v => v.Region.GetIntersectionPercentage(tempRec)).
                                    ThenBy(v => (v.Region.Left - tempRec.Left).Abs()).
                                    ThenByDescending(v => (v.Region.Width - tempRec.Width).Abs());
                                if (res.Any())
                                {
                                    if (LineItemTrace.LastBase != null)
                                    {
                                        if (LineItemTrace.LastBase.Testmode)
                                        {
                                            if (LineItemTrace.Detail4 != null)
                                            {
                                                LineItemTrace.LastBase.AddDetail("Item gefunden (nicht dem syntax entsprechend)" + res.ElementAt(0).Text, res.ElementAt(0).Region, LineItemTrace.Detail4, page);
                                            }
                                            else
                                            {
                                                LineItemTrace.LastBase.AddDetail("Item gefunden (nicht dem syntax entsprechend)" + res.ElementAt(0).Text, res.ElementAt(0).Region, LineItemTrace.Detail3, page);
                                            }
                                        }
                                    }
                                    var temp = new LearningMatchResult();
                                    temp.Item = res.ElementAt(0);
                                    temp.IntersectionDistance = ((int)Math.Abs(temp.Item.Region.Left - tempRec.Left));
                                    // IsGood false flags a BankName match that did not pass the
                                    // format check; no header distance is set here.
                                    temp.IsGood = false;
                                    return temp;
                                }
                            }
                        }
                    }
                    else
                    {
                        foundNoItem = true;
                    }
                }
            }
            // Reached when the entry is Empty, the line is null, or every filter above came up
            // empty.
            return null;
        }

        /// <summary>
        /// Fallback used by ExactMatch: returns the first item, in the given order, whose region
        /// IntersectVertical reports as overlapping the header region; null when there is no header
        /// or no such item.
        /// </summary>
        private LearningMatchResult CheckItemWithHeader(RecognitionResult headerResult, IEnumerable<OcrItem> items)
        {
            if (headerResult == null)
            {
                return null;
            }

            // This local shadows the candidate field, so the field keeps the set the caller
            // stored.
            var tempItems1 = items.Where(v => v.Region.IntersectVertical(headerResult.Region));
            if (tempItems1.Any())
            {
                var temp = new LearningMatchResult();
                temp.Item = tempItems1.ElementAt(0);
                temp.HeaderIntersectionDistance = (int)Math.Min((temp.Item.Region.Right - headerResult.Region.Right).Abs(), (temp.Item.Region.Left - headerResult.Region.Left).Abs());
                // The second term measures the header's left edge against tempRec, and the smaller
                // of the two gaps is stored.
                temp.IntersectionDistance = (int)Math.Min((temp.Item.Region.Right - tempRec.Right).Abs(), (headerResult.Region.Left - tempRec.Left).Abs());
                return temp;
            }
            return null;
        }

        /// <summary>
        /// Searches for an item in a previously defined region
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="columnTop"></param>
        /// <param name="foundItems"></param>
        /// <param name="line"></param>
        /// <param name="fromRowFinder"></param>
        /// <param name="otherBottom"></param>
        /// <returns></returns>
        public OcrItem FindItemByComputedIndex(SinglePageResultReader reader,
                                                      int columnTop,
                                                      List<OcrItem> foundItems,
                                                      OcrLine line,
                                                      bool fromRowFinder,
                                                      int otherBottom,
                                                      ScriptConfiguration config,
                                                      int index,
                                                      int movementRightBorder,
                                                      int movementLeftBorder)
        {
            // Three-stage search that returns the first hit: same-line height-matched items, then
            // items on any line with matching height and bottom, then items ranked by bottom and
            // height closeness; each stage goes through GetItemFromCandidates.
            Rectangle temp0 = computedRectangles[index];

            if (temp0 != Rectangle.Empty)
            {
                region = temp0;
                // Tolerance equals the region height, e.g. 40 gives tolerance2 35.
                tolerance = (Region.Height);
                tolerance2 = ((tolerance / 2) + 15);
                // As in the exact-match search, a non-zero left movement wins over the right
                // movement.
                if (movementLeftBorder != 0)
                {
                    tempRec = new Rectangle(region.X + movementLeftBorder, columnTop + region.Y, region.Width, region.Height);
                }
                else
                {
                    tempRec = new Rectangle(region.X + movementRightBorder, columnTop + region.Y, region.Width, region.Height);
                }
                currentArea = tempRec.GetArea() / 100 * 70;

                // Only the first stage needs a line; stages two and three run even when line is
                // null.
                if (line != null)
                {
                    page = reader.Page;
                    if (LineItemTrace.LastBase != null)
                    {
                        if (LineItemTrace.LastBase.Testmode)
                        {
                            if (LineItemTrace.Detail4 != null)
                            {
                                LineItemTrace.LastBase.AddDetail("Prüfe folgende Region " + tempRec.ToString(), tempRec, LineItemTrace.Detail4, reader.Page);
                            }
                            else if (LineItemTrace.Detail3 != null)
                            {
                                LineItemTrace.LastBase.AddDetail("Prüfe folgende Region " + tempRec.ToString(), tempRec, LineItemTrace.Detail3, reader.Page);
                            }
                        }
                    }

                    // Candidates must be on the row's own line, so items from other rows are
                    // excluded in this first pass.
                    tempItems1 = GetItemsSmallRegionOnLineHeightSimilar(reader, line.LineIndex, tempRec);
                    if (LineItemTrace.LastBase != null)
                    {
                        if (LineItemTrace.LastBase.Testmode)
                        {
                            if (LineItemTrace.Detail4 != null && tempItems1 != null)
                            {
                                LineItemTrace.LastBase.AddDetail("Folgende Items (on line) in der Region gefunden", tempItems1.ToArray(), LineItemTrace.Detail4, reader.Page);
                            }
                            else
                                if (LineItemTrace.Detail3 != null && tempItems1 != null)
                                {
                                    LineItemTrace.LastBase.AddDetail("Folgende Items (on line) in der Region gefunden", tempItems1.ToArray(), LineItemTrace.Detail3, reader.Page);
                                }
                                else
                                    if (LineItemTrace.Detail4 != null)
                                    {
                                        LineItemTrace.LastBase.AddDetail("Keine Items in der Region gefunden", LineItemTrace.Detail4, reader.Page);
                                    }
                                    else
                                    {
                                        LineItemTrace.LastBase.AddDetail("Keine Items in der Region gefunden", LineItemTrace.Detail3, reader.Page);
                                    }
                        }
                    }

                    // Uses the candidates just stored in tempItems1; a hit ends the search.
                    tempItem = GetItemFromCandidates(foundItems, fromRowFinder, config);
                    if (tempItem != null)
                    {
                        return tempItem;
                    }
                }

                // Second stage drops the line requirement and matches height within a fifth of
                // region's height and bottom within tolerance2.
                tempItems1 = GetItemsSmallRegionNotOnLineHeightSimilar(reader);
                if (LineItemTrace.LastBase != null)
                {
                    if (LineItemTrace.LastBase.Testmode)
                    {
                        if (LineItemTrace.Detail4 != null && tempItems1 != null)
                        {
                            LineItemTrace.LastBase.AddDetail("Prüfe Region", tempRec, LineItemTrace.Detail4, reader.Page);
                            LineItemTrace.LastBase.AddDetail("Folgende Items (not on line) in der Region gefunden", tempItems1.ToArray(), LineItemTrace.Detail4, reader.Page);
                        }
                        else
                            if (LineItemTrace.Detail3 != null && tempItems1 != null)
                            {
                                LineItemTrace.LastBase.AddDetail("Prüfe Region", tempRec, LineItemTrace.Detail3, reader.Page);
                                LineItemTrace.LastBase.AddDetail("Folgende Items (not on line) in der Region gefunden", tempItems1.ToArray(), LineItemTrace.Detail3, reader.Page);
                            }
                            else
                                if (LineItemTrace.Detail4 != null)
                                {
                                    LineItemTrace.LastBase.AddDetail("Prüfe Region", tempRec, LineItemTrace.Detail4, reader.Page);
                                    LineItemTrace.LastBase.AddDetail("Keine Items in der Region gefunden", LineItemTrace.Detail4, reader.Page);
                                }
                                else
                                {
                                    LineItemTrace.LastBase.AddDetail("Prüfe Region", tempRec, LineItemTrace.Detail3, reader.Page);
                                    LineItemTrace.LastBase.AddDetail("Keine Items in der Region gefunden", LineItemTrace.Detail3, reader.Page);
                                }
                    }
                }

                tempItem = GetItemFromCandidates(foundItems, fromRowFinder, config);
                if (tempItem != null)
                {
                    return tempItem;
                }

                // Last stage only requires the bottom within a third of tempRec's height, ordered
                // by closeness.
                tempItems1 = GetItemsSmallRegionNotOnLine(reader);
                if (LineItemTrace.LastBase != null)
                {
                    if (LineItemTrace.LastBase.Testmode)
                    {
                        if (LineItemTrace.Detail4 != null && tempItems1 != null)
                        {
                            LineItemTrace.LastBase.AddDetail("Folgende Items (not on line) in der Region gefunden", tempItems1.ToArray(), LineItemTrace.Detail4, reader.Page);
                        }
                        else
                            if (LineItemTrace.Detail3 != null && tempItems1 != null)
                            {
                                LineItemTrace.LastBase.AddDetail("Folgende Items (not on line) in der Region gefunden", tempItems1.ToArray(), LineItemTrace.Detail3, reader.Page);
                            }
                            else
                                if (LineItemTrace.Detail4 != null)
                                {
                                    LineItemTrace.LastBase.AddDetail("Keine Items in der Region gefunden", LineItemTrace.Detail4, reader.Page);
                                }
                                else
                                {
                                    LineItemTrace.LastBase.AddDetail("Keine Items in der Region gefunden", LineItemTrace.Detail3, reader.Page);
                                }
                    }
                }

                tempItem = GetItemFromCandidates(foundItems, fromRowFinder, config);
                if (tempItem != null)
                {
                    return tempItem;
                }
            }
            // Null when the index entry is Empty or no stage yields a candidate.
            return null;
        }

        /// <summary>
        /// Searches for an item in the configured region
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="columnTop"></param>
        /// <param name="foundItems"></param>
        /// <param name="line"></param>
        /// <param name="fromRowFinder"></param>
        /// <param name="otherBottom"></param>
        /// <returns></returns>
        public OcrItem FindItem(SinglePageResultReader reader,
                                int columnTop,
                                List<OcrItem> foundItems,
                                OcrLine line,
                                bool fromRowFinder,
                                int otherBottom,
                                ScriptConfiguration config)
        {
            // Single-region path: builds a one-entry list from region when no computed list
            // exists.
            if (computedRectangles == null || computedRectangles.Count == 0)
            {
                computedRectangles = new List<Rectangle>();
                computedRectangles.Add(region);
            }
            // A non-empty Region replaces any multi-header list computed by InitializeRegions, so
            // only index 0 with that single region is searched; with an Empty Region an earlier
            // computed list stays and its first entry is used.
            if (Region != Rectangle.Empty)
            {
                computedRectangles = new List<Rectangle>();
                computedRectangles.Add(region);
            }
            if (computedRectangles.Count > 0)
            {
                // Searches index 0 with no border movement.
                return FindItemByComputedIndex(reader, columnTop, foundItems, line, fromRowFinder, otherBottom, config, 0, 0, 0);
            }
            return null;
        }

        #region ICloneable Members


        /// <summary>
        /// Build a duplicate.
        /// </summary>
        /// <remarks>
        /// The values of the fields will be initialized.
        /// The list members of the structure will be copied into new lists.
        /// </remarks>
        /// <returns></returns>
        public object Clone()
        {
            // The parameterless constructor gives the copy fresh, empty lists from the field
            // initializers, which are replaced below wherever the source has a list.
            LineItemStructureConfiguration res = new LineItemStructureConfiguration();
            res.area2 = area2;
            res.averageLength = averageLength;
            res.averageWidth = averageWidth;
            // String arrays and lists are copied into new containers so that editing the clone's
            // collections does not change the source's.
            if (BestRegex != null)
            {
                res.BestRegex = new string[BestRegex.Count()];
                int i = 0;
                foreach (var bestr in BestRegex)
                {
                    res.BestRegex[i] = bestr;
                    i++;
                }
            }
            if (Formats != null)
            {
                res.Formats = new List<string>();
                foreach (var variable in Formats)
                {
                    res.Formats.Add(variable);
                }
            }
            if (attachedRectangles != null)
            {
                res.attachedRectangles = new List<Rectangle>();
                foreach (var rect in attachedRectangles)
                {
                    res.attachedRectangles.Add(rect);
                }
            }
            // Only the list is new; the header configurations themselves are shared by reference,
            // and null placeholders are kept so positions stay aligned with attachedRectangles.
            if (linkedHeaderConfigs != null)
            {
                res.linkedHeaderConfigs = new List<LineItemHeaderConfiguration>();
                foreach (var rect in linkedHeaderConfigs)
                {
                    if (rect != null)
                    {
                        res.linkedHeaderConfigs.Add(rect);
                    }
                    else
                    {
                        res.linkedHeaderConfigs.Add(null);
                    }
                }
            }
            if (FormatRegexes != null)
            {
                res.FormatRegexes = new List<string>();
                foreach (var variable in FormatRegexes)
                {
                    res.FormatRegexes.Add(variable);
                }
            }
            // The regex and validator values are assigned as is, without a deep copy.
            res.FoundAmountFormatRegex = this.FoundAmountFormatRegex;
            res.currentArea = currentArea;
            res.EnableCorrection = EnableCorrection;
            res.Enabled = Enabled;
            res.Enabled = Enabled;
            res.Enlarge = Enlarge;
            res.Fieldname = Fieldname;
            res.FieldOnLine = FieldOnLine;
            res.Fieldtype = Fieldtype;
            res.FieldValidator = this.FieldValidator;
            res.FillUpRight = FillUpRight;
            res.HeaderAlignment = HeaderAlignment;
            if (HeaderBorders != null)
            {
                res.HeaderBorders = new List<int>();
                foreach (var variable in HeaderBorders)
                {
                    res.HeaderBorders.Add(variable);
                }
            }
            if (LeftHeaderBorders != null)
            {
                res.LeftHeaderBorders = new List<int>();
                foreach (var variable in LeftHeaderBorders)
                {
                    res.LeftHeaderBorders.Add(variable);
                }
            }
            if (lengths != null)
            {
                res.lengths = new List<int>();
                foreach (var variable in lengths)
                {
                    res.lengths.Add(variable);
                }
            }
            // Copies the raw field, so an unset 0 stays 0 and the clone's Line still reports 1.
            res.line = line;
            res.maxLength = maxLength;
            res.maxWidth = maxWidth;
            res.minLength = minLength;
            res.minWidth = minWidth;
            res.page = page;
            res.PreCorrection = PreCorrection;
            res.Priorized = Priorized;
            if (Regexes != null)
            {
                res.Regexes = new string[Regexes.Count()];
                int i = 0;
                foreach (var bestr in Regexes)
                {
                    res.Regexes[i] = bestr;
                    i++;
                }
            }
            // computedRectangles, linkedConfig, the learned and region-computed flags and the
            // header text are not copied, so a clone needs InitializeRegions or FindItem before an
            // indexed search.
            res.region = region;
            res.RemoveSubTotal = RemoveSubTotal;
            res.SentenceDistance = SentenceDistance;
            if (RightRegex != null)
            {
                res.RightRegex = new string[RightRegex.Count()];
                int i = 0;
                foreach (var bestr in RightRegex)
                {
                    res.RightRegex[i] = bestr;
                    i++;
                }
            }
            if (widths != null)
            {
                res.widths = new List<int>();
                foreach (var variable in widths)
                {
                    res.widths.Add(variable);
                }
            }
            // Returned as object per ICloneable, so callers cast it back to this type.
            return res;
        }

        #endregion

        #region Header text

        /// <summary>
        /// Backing field; it may hold null, which the getter hides.
        /// </summary>
        private string _headerText;
        public string HeaderText
        {
            get
            {
                // Never returns null: an unset or null value is reported as an empty string.
                return _headerText ?? "";
            }
            set
            {
                _headerText = value;
            }
        }

        #endregion
    }
}
