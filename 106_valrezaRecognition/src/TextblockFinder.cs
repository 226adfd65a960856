/*
 * Finds a block of text under or beside a keyword on OCR pages and reports it as one recognition
 * result. The result's lines are joined by newlines, and wide column gaps are marked with a
 * delimiter. Process calls Initialize, which caches the current page reader and collects every
 * setting's top regexes, and then FindTextblock. FindTextblock matches short groups against those
 * regexes, picks a bottom stop through GetBottomItems and the regex, fuzzy and style checks, and
 * builds one or two search rectangles with CreateRegion. GetTextBlockFirstPage reads lines
 * downward in the first rectangle and GetTextBlockSecondPage reads the next page's rectangle
 * upward, and both trim their lines with CorrectLine and CorrectDat. The fields foundNotBold,
 * foundBottomItemRegex and twoPages are set during the search and read by later calls, so these
 * methods depend on FindTextblock's call order.
 */
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using System;
using valreza.Recognition.Attributes;
using valreza.Recognition.ConfigurationForms;


namespace valreza.Recognition
{
    /// <summary>
    /// Textblock recognition
    /// </summary>
    [Serializable]
    public class TextblockFinder : RecognitionBase
    {
        #region Fields

        /// <summary>
        /// Each setting pairs top regexes with bottom stop rules, border choices and distance
        /// options. FindTextblock tries a setting only when its RegexesTop contain the matched
        /// regex, although the top-field-only fallback runs for every setting in that loop.
        /// </summary>
        private TextblockSetting[] configurations;
        private string fieldName;
        private string[] badTexts;
        /// <summary>
        /// When true, many steps change: the region comes from the keyword alone, the keyword must
        /// sit in the left third of the page, bottom candidates may be accepted by style, a large
        /// line gap ends the block, and the block must lie near the keyword.
        /// </summary>
        private bool topFieldEnough;
        /// <summary>
        /// When true, GetTextBlockFirstPage ends the block at the first item already marked
        /// recognized.
        /// </summary>
        private bool checkRecognized;
        /// <summary>
        /// Defaults to a tab. CorrectDat's patterns look for literal tab characters in the line
        /// text, such as the default delimiter produces.
        /// </summary>
        private string delimiter = "\t";
        /// <summary>
        /// Affects only the text built in the two GetTextBlock methods; CorrectLine inserts the
        /// delimiter regardless of this flag.
        /// </summary>
        private bool useDelimiter = true;

        /// <summary>
        /// To easy access reader object
        /// </summary>
        private SinglePageResultReader reader = null;

        /// <summary>
        /// Set this to true when bottom item is similar with top item
        /// </summary>
        private bool foundNotBold = false;

        /// <summary>
        /// Set this to true when bottom item is a regex item
        /// </summary>
        private bool foundBottomItemRegex = false;

        /// <summary>
        /// True if result textblock distribute over two pages
        /// </summary>
        private bool twoPages = false;

        /// <summary>
        /// True if object initialized
        /// </summary>
        private bool initialized = false;

        /// <summary>
        /// A list of top field regexes to easy access
        /// </summary>
        private List<string> topRegexes = new List<string>();

        #endregion


        #region Properties

        /// <summary>
        /// Configured Delimiter of this recognizer
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(StringConfiguration), "Main", "Configuration", "The column delimiter", 1)]
        public string Delimiter
        {
            get
            {
                return this.delimiter;
            }
            set
            {
                this.delimiter = value;
            }
        }


        /// <summary>
        /// Array of configurations for textblock recognition
        /// </summary>
        [SerializeToScript]
        public TextblockSetting[] Configurations
        {
            get
            {
                return this.configurations;
            }
            set
            {
                this.configurations = value;
            }
        }


        /// <summary>
        /// The name of region to search in
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(FieldnameConfiguration), "Main", "Configuration", "Specify the fieldname:", 0)]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldName
        {
            get
            {
                return this.fieldName;
            }
            set
            {
                this.fieldName = value;
            }
        }


        /// <summary>
        /// Some bad ocr results to not use
        /// </summary>
        [SerializeToScript]
        public string[] BadTexts
        {
            get { return badTexts; }
            set { badTexts = value; }
        }


        /// <summary>
        /// Set to true when top field is enough to determine region
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), "Main", "Configuration", "Top field enough to find block?", 0)]
        public bool TopFieldEnough
        {
            get { return topFieldEnough; }
            set { topFieldEnough = value; }
        }


        /// <summary>
        /// Set this true to use a delimiter in result output
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), "Main", "Configuration", "Use delimiter?", 11)]
        public bool UseDelimiter
        {
            get { return useDelimiter; }
            set { useDelimiter = value; }
        }

        /// <summary>
        /// True if a textblock should be checked if it was recognized from another recognition step
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), "Main", "Configuration", "Check recognized?", 10)]
        public bool CheckRecognized
        {
            get { return checkRecognized; }
            set { checkRecognized = value; }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Appends to a line the widest short group on the same page that starts right of the
        /// line's last item and whose bottom is within 40 of that item's bottom, so a word missed
        /// by line grouping is joined. Example: the last item ends at 400 and the group starts at
        /// 480 with height 30; the gap of 80 exceeds 60, so the delimiter is inserted, while a gap
        /// of 50 gives a space. The group goes into the line only, not into the caller's result
        /// item list. The line must have at least one item.
        /// </summary>
        private void CorrectLine(OcrLine line)
        {
            #region Do some corrections 5520 7727326
            var lastItem = line.InnerItems.Last();

            var right = ocrResults.GetPage(lastItem.Page).ShortGroups
                .Where(v => v.Region.Bottom.IsSimilar(lastItem.Region.Bottom, 40) && v.Region.Left > lastItem.Region.Right)
                .OrderByDescending(v => v.Region.Width);

            if (right != null && right.Any())
            {
                var r = right.ElementAt(0);
                string text = line.Text;
                int lastRight = lastItem.Region.Right;

                if (lastRight != 0 && r.Region.Left - lastRight > r.Region.Height * 2)
                {
                    text += delimiter;
                }
                else if (!String.IsNullOrEmpty(text))
                {
                    text += " ";
                }
                text += r.Text;
                line.AddItem(r);

                line.Text = text;
            }

            #endregion
        }


        /// <summary>
        /// Determine if two lines are under each other
        /// </summary>
        /// <param name="top">The ending of the upper line</param>
        /// <param name="bottom">The beginning of the lower line</param>
        /// <param name="height">The height of the biggest item</param>
        /// <returns>True if they are close to each other</returns>
        private bool CheckLineDistance(int top, int bottom, int height, int lastLeft, int currentLeft, TextblockSetting setting)
        {


                // With CheckDistance off, every line passes. Otherwise top is the upper edge of
                // the lower line and bottom the lower edge of the upper line. The gap must be
                // below two thirds of height in integer arithmetic: for height 40, 40/3*2 is 26,
                // so a gap of 20 passes.
                if (!setting.CheckDistance)
                    return true;


                if (bottom != 0 && top - bottom < height / 3 * 2)
                {
                    return true;
                }
                else
                {

                    // Second chance: the gap may reach the full height if the left edges agree
                    // within half the height. With height 40, a gap of 30 and lefts of 100 and 115
                    // pass. A bottom of 0 never passes.
                    if (currentLeft != 0 && lastLeft != 0)
                    {
                        if (bottom != 0 && top - bottom < height && lastLeft.IsSimilar(currentLeft, height/2))
                        {
                            return true;
                        }
                    }
                }

            return false;

        }


        /// <summary>
        /// Determine if entered region contains a text block
        /// </summary>
        /// <param name="region">The region to search for a text block</param>
        /// <param name="setting">The setting used</param>
        /// <param name="topItem">The top item should have same top like the textblock</param>
        /// <param name="bottomItem">The bottom item is the bottom item of the textblock</param>
        /// <param name="page">The page number</param>
        /// <returns>The ocr item containing the text block</returns>
        private OcrItem GetTextBlockFirstPage(Rectangle region, TextblockSetting setting, int page, OcrItem topItem, OcrItem bottomItem)
        {
            List<OcrItem> retItems = new List<OcrItem>();

            // Takes every OCR item lying fully inside the region and groups the items by line
            // number after sorting by left edge, so each group reads left to right. The groups are
            // then ordered by ascending line number.
            var results = (from a in ocrResults.OcrPages[page - 1].OcrLines.SelectMany(v => v.InnerItems, (v, x) => new { v, x })
                           where region.Contains(a.x.Region)
                           select a.x);

            var r = results.OrderBy(c => c.Region.Left).GroupBy(c => c.Line);
            var e = r.OrderBy(v => v.Key);

            List<OcrLine> lines = new List<OcrLine>();
            int lastTop = 0;
            int lastLeft = 0;
            int lastBottom = 0;
            int lastHeight = 0;
            bool foundStop = false;

            foreach (var d in e)
            {

                if (foundStop)
                    break;

                int right = 0;
                string text = string.Empty;
                OcrLine line = new OcrLine();

                // This here is CRITICAL - first was always '*func*_Get Max * 0.5', which failed on buggy files -> for safety, start with 2
                int distanceTolerance = 2;
                if (setting.LineDistanceTolerance > 0)
                    distanceTolerance = setting.LineDistanceTolerance;


                // distance is both the column gap that triggers the delimiter and the height given
                // to CheckLineDistance. For items 20 high and the default tolerance of 2, it is
                // 40.
                int distance = d.Max(c => c.Region.Height) * distanceTolerance;
                
                // top holds the smallest left edge and bottom the largest top edge of the group.
                // They are passed on as the current left and as the lower line's top.
                int top = d.Min(c => c.Region.Left); // Min Left
                int bottom = d.Max(c => c.Region.Top); // Max Top


                // Correct the search region when only a "." was recognized, this occurs very often on German names also
                if (d.Count() == 1 && Regex.IsMatch(d.ElementAt(0).Text, @"^[-,.~""']$"))
                {
                    // A lone punctuation item is short, so its gap limit is multiplied by four.
                    // Height 10 with tolerance 2 gives 80 instead of 20.
                    distance *= 4;
                }

                if (topFieldEnough && ((bottom - lastTop) > lastHeight) && lastTop != 0 && bottomItem == null)
                    break;


                // A line is skipped, without ending the loop, when twoPages is set, a previous
                // line exists and CheckLineDistance rejects the gap. A bottom stop found by regex
                // in top-field-only mode bypasses that check. A skipped line does not update
                // lastBottom, so the next line is measured against the last accepted one.
                if (!(twoPages && lastBottom != 0 && !CheckLineDistance(bottom, lastBottom, distance, lastLeft, top, setting)) || (topFieldEnough && bottomItem != null && foundBottomItemRegex))
                {
                    
                    foreach (var x in d)
                    {
                        // Reaching an already recognized item ends the whole block, not just this
                        // line. Items of this line taken before it stay in the line and in
                        // retItems.
                        if (checkRecognized && x.Recognized)
                        {
                            foundStop = true;
                            break;
                        }

                        // An underlined item outside the keyword whose left edge matches the
                        // keyword's within the keyword's height is taken as the next heading and
                        // ends the block.
                        if (x.Region.Left.IsSimilar(topItem.Region.Left, topItem.Region.Height) && x.Underlined != "none" && !topItem.Region.IntersectsWith(x.Region))
                        {
                            foundStop = true;
                            break;
                        }

                        // Items overlapping the keyword are left out, so the keyword text does not
                        // become part of the block.
                        if (!topItem.Region.IntersectsWith(x.Region))
                        {
                            line.AddItem(x);

                            // Each item after the first gets a space. When its gap from the
                            // previous right edge exceeds distance, the delimiter follows that
                            // space, so columns read as "A \tB".
                            if (text != String.Empty)
                                text += " ";

                            if (right != 0 && x.Region.Left - right > distance)
                            {
                                if (useDelimiter)
                                    text += delimiter;
                            }

                            text += x.Text;
                            right = x.Region.Right;

                            retItems.Add(x);
                        }
                    }
                    line.Text = text;
                    

                    // Stop at a page number footer
                    if (!String.IsNullOrEmpty(line.Text) && Regex.IsMatch(line.Text, @"^ ?Seite.?\d{1,3} ?von ?\d{1,3}$.?"))
                    {
                        foundStop = true;
                        break;
                    }
                    
                    // Lines left empty, for example when every item overlapped the keyword, are
                    // not added and do not move lastTop, lastLeft or lastBottom.
                    if (!String.IsNullOrEmpty(line.Text))
                    {
                        lines.Add(line);
                        // One and a half times this line's height is the gap limit used by the
                        // top-field-only stop.
                        lastHeight = line.Region.Height * 3 / 2;

                        lastTop = line.Region.Bottom;
                        lastLeft = line.Region.Left;

                        lastBottom = line.Region.Bottom;
                    }
                }
            }

            // Do some corrections 4152 020768/2008
            if (lines.Count > 0)
            {
                // Only the first and last lines get CorrectLine, and it runs before CorrectDat, so
                // CorrectDat sees the joined text.
                CorrectLine(lines.First());
            }

            if (lines.Count > 1)
            {
                CorrectLine(lines.Last());
            }

            // CorrectDat may drop lines and items from both lists, so the text and bounds below
            // come from what remains.
            CorrectDat(retItems, lines);

            StringBuilder sb = new StringBuilder();
            foreach (var l in lines)
            {
                sb.AppendLine(l.Text);
            }


            // The region is the bounding box of the kept items. Items spanning x 100 to 600 and y
            // 200 to 450 give Rectangle(100, 200, 500, 250). With no lines left the text is empty,
            // and null is returned.
            if (retItems.Count > 0)
            {
                OcrItem d = new OcrItem();
                d.Text = sb.ToString();
                d.InnerItems = retItems;
                d.Page = page;
                int x = retItems.Min(c => c.Region.X);
                int y = retItems.Min(c => c.Region.Y);
                int right = retItems.Max(c => c.Region.Right);
                int bottom = retItems.Max(c => c.Region.Bottom);
                d.Region = new Rectangle(x, y, right - x, bottom - y);

                if (!string.IsNullOrEmpty(d.Text))
                    return d;

            }

            return null;
        }


        /// <summary>
        /// Cleans blocks that look like tables of text followed by a tab and a number of 4 to 6
        /// digits. It acts only when more than five lines match, or when every line matches, which
        /// includes an empty list. Both retItems and lines are changed in place.
        /// </summary>
        private void CorrectDat(List<OcrItem> retItems, List<OcrLine> lines)
        {
            #region Do some corrections 3340 3546439

            // regex matches 5 to 60 letters, digits or punctuation, then a tab, an optional
            // literal "{TAB}", an optional tab and 4 to 6 digits. regex2 matches a colon, up to
            // two spaces and tab markers, then 5 to 60 such characters; its group g1 is the
            // colon-and-tab part.
            string regex = @"[a-z ()-.,;:*0-9@üöä\/\\]{5,60}\t({TAB})?\t?\d{4,6}";
            string regex2 = @"(?<g1>\: ? ?\t({TAB})?\t?)[a-z ()-.,;:*0-9@üöä]{5,60}";

            if (lines.Count(x => Regex.IsMatch(x.Text, regex, RegexOptions.IgnoreCase)) > 5 || lines.Count(x => Regex.IsMatch(x.Text, regex, RegexOptions.IgnoreCase)) == lines.Count)
            {
                // Same as regex, with g1 capturing everything after the number, starting at the
                // following tab.
                string oldSourceFormat = @"[a-z ()-.,;:*0-9@üöä\/\\]{5,60}\t({TAB})?\t?\d{4,6}(?<g1>( )?\t({TAB})?\t?.*)";

                List<OcrLine> linesToRemove = new List<OcrLine>();
                List<OcrItem> keywordsToRemove = new List<OcrItem>();


                if (lines.Count > 1)
                {

                    var firstLine = lines.First();
                    var oldSourceLine = lines.FirstOrDefault(x => Regex.IsMatch(x.Text, regex, RegexOptions.IgnoreCase));


                    // This test is case-sensitive, unlike the others. A non-matching first line is
                    // dropped when its left edge is farther than five line heights from the first
                    // matching line's left edge; a height of 20 allows 100.
                    if (!Regex.IsMatch(firstLine.Text, regex))
                    {

                        if (oldSourceLine != null)
                        {
                            if (!firstLine.Region.Left.IsSimilar(oldSourceLine.Region.Left, oldSourceLine.Region.Height*5) )
                            {
                                //Remove dat line from result
                                linesToRemove.Add(firstLine);
                            }
                        }
                    }
                    
                    // A first line that RemoveSpecialChars(true) reduces to nothing is also
                    // dropped, and it is queued only once.
                    if (firstLine.Text.RemoveSpecialChars(true) == "" && !linesToRemove.Contains(firstLine))
                    {
                         linesToRemove.Add(firstLine);
                    }
                }

                List<int> keywordRights = new List<int>();

                var matchingLines = lines.Where(x => Regex.IsMatch(x.Text, regex, RegexOptions.IgnoreCase));


                foreach (var line in matchingLines)
                {

                    // The keyword here is the first item made only of 4 to 6 digits. Its right
                    // edge is recorded only when it is not the line's first item.
                    var keywordItem = line.InnerItems.FirstOrDefault(c => Regex.IsMatch(c.Text, @"^\d{4,6}$"));

                    if (keywordItem != null && keywordItem != line.InnerItems[0])
                    {
                        keywordRights.Add(keywordItem.Region.Right);
                    }
                }

                int average = 0;

                // Calculate average
                if (keywordRights.Count > 3)
                {
                    // The average is used only with more than three samples. Rights of 300, 310,
                    // 305 and 305 give 305, and any line starting right of 305 is then dropped.
                    average = (int) keywordRights.Average();
                }

                // Each line takes at most one of the following branches, tested in order.
                foreach (var line in lines)
                {

                    if (line.Region.Left > average && average > 0)
                    {
                        linesToRemove.Add(line);
                    }
                    else if (Regex.IsMatch(line.Text, oldSourceFormat, RegexOptions.IgnoreCase))
                    {
                        //Cut misfitting dat from line item
                        OcrItem keywordItem = line.InnerItems.FirstOrDefault(c => Regex.IsMatch(c.Text, @"^\d{4,6}$"));


                        if (keywordItem != null && keywordItem != line.InnerItems[0])
                        {

                            bool foundKeyword = false;

                            List<OcrItem> itemsToDelete = new List<OcrItem>();


                            // Every item after the keyword is cut from the line and queued for
                            // removal from retItems; the keyword itself stays.
                            foreach (var item in line.InnerItems)
                            {
                                if (foundKeyword)
                                    keywordsToRemove.Add(item);

                                if (foundKeyword)
                                    itemsToDelete.Add(item);


                                if (item == keywordItem)
                                    foundKeyword = true;
                            }

                            foreach (var item in itemsToDelete)
                            {
                                line.InnerItems.Remove(item);
                            }

                            if (itemsToDelete.Any())
                            {
                                // The text loses the g1 tail. Replace removes every occurrence of
                                // that substring.
                                Match m = Regex.Match(line.Text, oldSourceFormat, RegexOptions.IgnoreCase);
                                line.Text = line.Text.Replace(m.Groups["g1"].Value, "");
                            }

                        }

                    }
                    else if (Regex.IsMatch(line.Text, "Seite \\d{1,2}", RegexOptions.IgnoreCase))
                    {
                        // Any line containing "Seite" followed by a number, matched
                        // case-insensitively, is dropped.
                        linesToRemove.Add(line);
                    }

                    // Cut DAT from newly formatted lines
                    else if (Regex.IsMatch(line.Text, regex2, RegexOptions.IgnoreCase))
                    {
                        // For colon-and-tab lines, the first item is dropped from both the line
                        // and retItems, and the colon-and-tab part is removed from the text.
                        keywordsToRemove.Add(line.InnerItems[0]);
                        line.InnerItems.Remove(line.InnerItems[0]);
                        Match m = Regex.Match(line.Text, regex2, RegexOptions.IgnoreCase);
                        line.Text = line.Text.Replace(m.Groups["g1"].Value, "");

                    }

                }

                // Removals happen after the loop, so lines is not changed while it is being
                // enumerated.
                foreach (var item in keywordsToRemove)
                {
                    retItems.Remove(item);
                }

                // Dropping a line also removes its current items from retItems. Items that
                // CorrectLine added were never in retItems, so removing them finds nothing.
                foreach (var line in linesToRemove)
                {
                    foreach (var item in line.InnerItems)
                    {
                        retItems.Remove(item);
                    }

                    lines.Remove(line);
                }

            }

            #endregion

        }


        /// <summary>
        /// Find a text block on second page
        /// </summary>
        /// <param name="region">The region to find block in</param>
        /// <param name="setting">The setting used</param>
        /// <param name="page">The page number</param>
        /// <returns>A block item when a block was found</returns>
        private OcrItem GetTextBlockSecondPage(Rectangle region, TextblockSetting setting, int page, OcrItem topItem, OcrItem bottomItem)
        {
            List<OcrItem> retItems = new List<OcrItem>();

            var results = (from a in ocrResults.OcrPages[page - 1].OcrLines.SelectMany(v => v.InnerItems, (v, x) => new { v, x })
                           where region.Contains(a.x.Region)
                           select a.x);

            var r = results.OrderBy(c => c.Region.Left).GroupBy(c => c.Line);
            // Groups are ordered by descending line number, so lines are read upward from the
            // bottom border toward the page top.
            var e = r.OrderByDescending(v => v.Key);

            List<OcrLine> lines = new List<OcrLine>();
            int lastTop = 0;
            int lastLeft = 0;

            foreach (var d in e)
            {
                int right = 0;
                string text = string.Empty;
                OcrLine line = new OcrLine();
                // Unlike the first page, the gap factor is fixed at 2, and there are no stop
                // conditions, keyword exclusion or recognized checks; every item in the region is
                // taken.
                int distance = d.Max(c => c.Region.Height) * 2;
                int bottom = d.Max(c => c.Region.Bottom);
                int left = d.Min(c => c.Region.Left);

                // lastTop is the top of the line below, which was read just before. A line failing
                // CheckLineDistance is skipped, and lastTop keeps the value of the last accepted
                // line.
                if (twoPages && lastTop != 0 && !CheckLineDistance(lastTop, bottom, distance, lastLeft, left, setting))
                    continue;

                foreach (var x in d)
                {
                    line.AddItem(x);

                    if (text != string.Empty)
                        text += " ";

                    if (right != 0 && x.Region.Left - right > distance)
                    {
                        if (useDelimiter)
                            text += delimiter;
                    }

                    text += x.Text;
                    right = x.Region.Right;

                    retItems.Add(x);
                }
                line.Text = text;
                lines.Add(line);
                lastTop = line.Region.Top;
                lastLeft = line.Region.Left;
            }


            // Do some corrections 4152 020768/2008
            if (lines.Count > 0)
            {
                // Because the list is bottom-up, First is the lowest line and Last the highest.
                CorrectLine(lines.First());
            }

            if (lines.Count > 1)
            {
                CorrectLine(lines.Last());
            }


            CorrectDat(retItems, lines);


            StringBuilder sb = new StringBuilder();
            // The lines were gathered bottom-up, so they are appended in reverse to give top-down
            // text.
            for (int x = lines.Count - 1; x > -1; x--)
            {
                OcrLine ol = lines.ElementAt(x);
                sb.AppendLine(ol.Text);
            }

            if (retItems.Count > 0)
            {
                OcrItem d = new OcrItem();
                d.Text = sb.ToString();
                d.InnerItems = retItems;
                d.Page = page;
                int x = retItems.Min(c => c.Region.X);
                int y = retItems.Min(c => c.Region.Y);
                int right = retItems.Max(c => c.Region.Right);
                int bottom = retItems.Max(c => c.Region.Bottom);
                d.Region = new Rectangle(x, y, right - x, bottom - y);

                if (!string.IsNullOrEmpty(d.Text))
                    return d;
            }

            return null;
        }


        /// <summary>
        /// Create region for finding the textblock
        /// </summary>
        /// <param name="topitem">Top item</param>
        /// <param name="bottomItem">Bottom item</param>
        /// <returns>Rectangle regions defined by border settings</returns>
        private Rectangle CreateRegion(OcrItem topitem, OcrItem bottomItem)
        {
            // Without a bottom item, the height reaches from the keyword's top to the image
            // bottom; with one, it ends at the bottom item's top.
            int height = reader.ImageHeight - topitem.Region.Top;

            if (bottomItem != null)
                height = bottomItem.Region.Top - topitem.Region.Top;

            // Text beside the keyword means the block starts at the keyword's right edge, half a
            // keyword height above its top; otherwise the block lies below, starting half a height
            // left of the keyword at its bottom. Keyword x 100 to 180, y 200 to 220 on a 1400-high
            // image gives Rectangle(180, 190, w, 1220) beside or Rectangle(90, 220, w, 1180)
            // below. The width w is the full image width counted from that x.
            if (!CheckBlockAtBottom(topitem))
            {
                return new Rectangle(topitem.Region.Right, topitem.Region.Top - topitem.Region.Height / 2, reader.ImageWidth, height + topitem.Region.Height);
            }
            else
            {
                return new Rectangle(topitem.Region.Left - topitem.Region.Height / 2, topitem.Region.Bottom, reader.ImageWidth, height - topitem.Region.Height);
            }

        }

        /// <summary>
        /// Create a region
        /// </summary>
        /// <param name="topItem">The top item</param>
        /// <param name="bottomItem">The bottom item</param>
        /// <param name="setting">The settings of border x and y</param>
        /// <returns>A rectangle region</returns>
        private List<Rectangle> CreateRegion(OcrItem topItem, OcrItem bottomItem, TextblockSetting setting)
        {

            List<Rectangle> regions = new List<Rectangle>();

            // In top-field-only mode, one region from the two-argument overload is returned.
            // Otherwise bottomItem must not be null, since its edges are read.
            if (topFieldEnough)
            {
                var region = CreateRegion(topItem, bottomItem);
                regions.Add(region);
                return regions;

            }
            else
            {


                int borderX = 1;
                int secondBorderX = 1;
                int borderTop = 1;
                int borderBottom = 1;

                // The left border is the keyword's left minus 5 or its right edge. The top border
                // is the keyword's bottom or half its height above its top. The bottom border is
                // the bottom item's bottom or top, each as the setting chooses.
                if (setting.BorderTopX == BorderX.Left)
                {
                    borderX = topItem.Region.Left;
                    borderX = borderX - 5; // because the text could start before the keyword
                }
                else
                {
                    borderX = topItem.Region.Right;
                }

                if (setting.BorderBottomX == BorderX.Left)
                {
                    secondBorderX = bottomItem.Region.Left;
                }
                else
                {
                    secondBorderX = bottomItem.Region.Right;
                }

                if (setting.BorderTopY == BorderY.Bottom)
                {
                    borderTop = topItem.Region.Bottom;
                }
                else
                {
                    borderTop = topItem.Region.Top - (topItem.Region.Height / 2);
                }

                if (setting.BorderBottomY == BorderY.Bottom)
                {
                    borderBottom = bottomItem.Region.Bottom;
                }
                else
                {
                    borderBottom = bottomItem.Region.Top;
                }

                // The page image width serves as the rectangle width, as in the other overload.
                int right = ocrResults.OcrPages[Page - 1].ImageWidth;

                int height = borderBottom - borderTop;  


                // On one page, a single region spans borderTop to borderBottom. Otherwise the
                // first region runs from borderTop to Dimension.ImageHeight and the second from y
                // 0 to borderBottom, and FindTextblock pairs them with Page and the next page in
                // that order. For example, borderTop 1200 with image height 1650 gives a first
                // height of 450.
                if (bottomItem.Page == topItem.Page)
                {

                    var r = new Rectangle(borderX, borderTop, right, height);

                    if (Testmode)
                    {
                        AddDetail("Created region", r);
                    }
                    regions.Add(r);

                }
                else
                {
                    height = Dimension.ImageHeight - borderTop;

                    var r = new Rectangle(borderX, borderTop, right, height);
                    regions.Add(r);

                    if (Testmode)
                    {
                        AddDetail("Created top region on first page", r);
                    }


                    r = new Rectangle(borderX, 0, right, borderBottom);
                    regions.Add(r);

                    if (Testmode)
                    {
                        AddDetail("Created region on second page", r);
                    }


                }
                return regions;
            }

        }


        /// <summary>
        /// Get the bottom item list
        /// </summary>
        /// <param name="setting">The setting this object was parsed</param>
        /// <param name="readers">Readers for all pages</param>
        /// <param name="topItem">The top item</param>
        /// <returns>An enumerable of bottom items that matches the options found in setting</returns>
        private IEnumerable<OcrItem> GetBottomItems(TextblockSetting setting, IEnumerable<SinglePageResultReader> readers, OcrItem topItem)
        {
            // The four branches cover every combination of OnLine and MultiPage. OnLine keeps only
            // groups whose left edge is within the keyword height times HeightTolerance of the
            // keyword's left, for example 20 times 2, which is 40. On the keyword's page, a
            // candidate must end below the keyword; with MultiPage, groups on the next page
            // qualify without that test. The query is lazy and ordered by page, and the caller
            // materializes it with ToArray.
            if (setting.OnLine && setting.MultiPage)
            {
                int heightTolerance = topItem.Region.Height * setting.HeightTolerance;

                var v1 = from s in readers.SelectMany(v => v.ShortGroups, (v, x) => new {v, x})
                    where (s.v.Page == topItem.Page + 1 && s.x.Region.Left.IsSimilar(topItem.Region.Left, heightTolerance) 
                        || s.v.Page == topItem.Page && s.x.Region.Bottom > topItem.Region.Bottom && s.x.Region.Left.IsSimilar(topItem.Region.Left, heightTolerance))
                    orderby s.v.Page
                    select s.x;

                return v1;
            }
            else if (!setting.OnLine && setting.MultiPage)
            {
                return from v in readers.SelectMany(v => v.ShortGroups, (v, x) => new { v, x })
                    where (v.v.Page == topItem.Page + 1 || v.v.Page == topItem.Page && v.x.Region.Bottom > topItem.Region.Bottom)
                    orderby v.v.Page
                    select v.x;
            }

            else if (setting.OnLine)
            {
                int heightTolerance = topItem.Region.Height * setting.HeightTolerance;

                var v1 = from s in readers.SelectMany(v => v.ShortGroups, (v, x) => new { v, x })
                    where s.v.Page == topItem.Page && s.x.Region.Bottom > topItem.Region.Bottom && s.x.Region.Left.IsSimilar(topItem.Region.Left, heightTolerance)
                    orderby s.v.Page
                    select s.x;

                return v1;
            }
            else if (!setting.OnLine)
            {
                return from v in readers.SelectMany(v => v.ShortGroups, (v, x) => new { v, x })
                    where v.v.Page == topItem.Page && v.x.Region.Bottom > topItem.Region.Bottom
                    orderby v.v.Page
                    select v.x;
            }
            return null;
        }

        /// <summary>
        /// Check if entered text corrects to a list of fuzzy checked texts
        /// </summary>
        /// <param name="text">The text to check</param>
        /// <param name="texts">Array of fuzzy texts to correct to</param>
        /// <param name="onLine">Check if regex needs to be on line</param>
        /// <returns>True when correct</returns>
        private bool CheckFuzzy(string text, string[] texts, bool onLine)
        {

            // Check if fuzzy result should be on the same line
            if (!onLine)
                return false;

            // Returns true on the first BottomValues entry that IsSimilar accepts against the
            // candidate's text. With no values it returns false.
            if (texts == null)
                return false;

            foreach (string f in texts)
            {
                if (text.IsSimilar(f, 80, true))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Check regexes of bottom texts. Needed to emphasise setting foundBottomItemRegex on match
        /// </summary>
        /// <param name="text">Text to check</param>
        /// <param name="texts">Texts array</param>
        /// <returns>True if match found</returns>
        private bool CheckRegexes(string text, string[] texts)
        {
            if (texts == null)
                return false;

            // Spaces are removed before matching, and each pattern is matched case-insensitively.
            // A match sets foundBottomItemRegex, which lets GetTextBlockFirstPage keep lines past
            // the distance check in top-field-only mode.
            text = text.Replace(" ", "");

            foreach (string s in texts)
            {

                if (Regex.IsMatch(text, s, RegexOptions.IgnoreCase))
                {
                    foundBottomItemRegex = true;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Check text against contents of badTexts variable.
        /// </summary>
        /// <param name="result">The text to check against</param>
        /// <returns>True when a bad text is in result text</returns>
        private bool ContainsBadTexts(OcrItem result)
        {
            if (badTexts != null)
            {
                foreach (string b in badTexts)
                {
                    // This is a case-sensitive substring search. FindTextblock applies it only to
                    // the first result.
                    if (result.Text.IndexOf(b) > -1)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Check if there is a second textblock right of the top item.
        /// When there is one no bottom stop will be taken
        /// </summary>
        /// <param name="topitem">The top item</param>
        /// <returns>False when another textblock was found</returns>
        private bool CheckBlockAtBottom(OcrItem topitem)
        {
            // Returns false when a word longer than two characters, not ending with ":", starts
            // right of the keyword with its bottom within the keyword's height of the keyword's
            // bottom. Such a word means text continues beside the keyword, while true means the
            // block is expected below. The check uses the cached reader of the current page.
            if (reader.Words.Where(c => c.Region.Left > topitem.Region.Right && c.Region.Bottom.IsSimilar(topitem.Region.Bottom, topitem.Region.Height) && c.Text.Length > 2 && !c.Text.EndsWith(":")).Any())
                return false;
            else
                return true;
        }

        /// <summary>
        /// Check if top and bottom item is written in the same style
        /// </summary>
        /// <param name="topItem">The top item</param>
        /// <param name="bottomItem">The bottom item</param>
        /// <returns>True if same style is found</returns>
        private bool CheckBottomSameStyle(OcrItem topItem, OcrItem bottomItem)
        {
            // Used only in top-field-only mode. A candidate is taken as the next heading when its
            // left edge is within the keyword's height of the keyword's left and it shares the
            // keyword's style.
            if (topFieldEnough)
            {
                if (topItem.Region.Left.IsSimilar(bottomItem.Region.Left, topItem.Region.Height))
                {
                    // Both being bold with equal underlining counts only when text stands beside
                    // the keyword or a non-bold candidate was seen earlier for this setting.
                    if (topItem.Bold && bottomItem.Bold && topItem.Underlined == bottomItem.Underlined)
                    {
                        if (!CheckBlockAtBottom(topItem) || foundNotBold)
                            return true;

                    }

                    // When the candidate is aligned, both ending with a colon is enough, as with
                    // two labels.
                    if (topItem.Text.EndsWith(":") && bottomItem.Text.EndsWith(":"))
                        return true;

                    // Both starting with an uppercase ASCII letter, neither ending with a colon,
                    // with equal bold and underline, counts only when text stands beside the
                    // keyword.
                    if (Regex.IsMatch(topItem.Text, "^[A-Z]") && Regex.IsMatch(bottomItem.Text, "^[A-Z]"))
                    {
                        if (!topItem.Text.EndsWith(":") && !bottomItem.Text.EndsWith(":") && bottomItem.Bold == topItem.Bold && topItem.Underlined == bottomItem.Underlined)
                        {
                            if (!CheckBlockAtBottom(topItem))
                            {
                                return true;
                            }
                        }
                    }
                }

                // Any non-bold candidate after a bold keyword, aligned or not, sets foundNotBold,
                // and it stays set for the remaining candidates of this setting. For example, body
                // text followed by a bold heading sets the flag first, so the heading is accepted
                // even when the block lies below.
                if (topItem.Bold && !bottomItem.Bold)
                    foundNotBold = true;

            }
            return false;
        }

        /// <summary>
        /// Try to find the matching textblock
        /// </summary>
        /// <returns>True when succeeded</returns>
        private bool FindTextblock()
        {
            // Top candidates on the current page are tried by line, then left edge, then widest
            // first, and the first successful combination ends the search. readers holds every
            // page with short groups, for bottom items on this page or the next.
            var items = ocrResults.OcrPages[Page - 1].ShortGroups.OrderBy(v => v.Line).ThenBy(v => v.Region.Left).ThenByDescending(v => v.Region.Width);
            var readers = ocrResults.OcrPages.Where(v => v.ShortGroups != null);

            RecognitionObjectProcessingDetail parentDetail = null;

            foreach (OcrItem topItem in items)
            {
                // topRegexes joins every setting's top regexes, so a pattern listed in two
                // settings is tried twice. Spaces are removed from the text before matching.
                foreach (string topRegex in this.topRegexes)
                {
                    if (Regex.IsMatch(topItem.Text.Replace(" ", ""), topRegex, RegexOptions.IgnoreCase) && CheckTopFieldAlign(topItem))
                    {
                        if (Testmode)
                        {
                            parentDetail = AddDetail("Top item matched", topItem);
                        }

                        // Every setting listing the matched regex is tried, in configuration
                        // order.
                        foreach (var setting in this.configurations)
                        {
                            if (setting.RegexesTop != null && setting.RegexesTop.Contains(topRegex))
                            {
                                OcrItem[] bottomCandidates = null;

                                bottomCandidates = GetBottomItems(setting, readers, topItem).ToArray();

                                if (Testmode)
                                {
                                    AddDetail("Checking bottom items", bottomCandidates, parentDetail);
                                }

                                if (bottomCandidates.Any())
                                {
                                    // foundNotBold is reset once per setting, while
                                    // foundBottomItemRegex is reset for each candidate.
                                    foundNotBold = false;

                                    foreach (OcrItem bottomItem in bottomCandidates)
                                    {

                                        foundBottomItemRegex = false;

                                        // Checks run in the order bottom regex, fuzzy value, then
                                        // style, and the first true result skips the rest.
                                        if (CheckRegexes(bottomItem.Text, setting.RegexesBottom) || CheckFuzzy(bottomItem.Text, setting.BottomValues, setting.OnLine) || CheckBottomSameStyle(topItem,bottomItem))
                                        {
                                            if (Testmode)
                                            {
                                                AddDetail("Bottom item matchd", bottomItem, parentDetail);
                                            }

                                            var regions = CreateRegion(topItem, bottomItem, setting);

                                            // CreateRegion returns at least one region on every
                                            // path, so twoPages becomes true here. Both
                                            // GetTextBlock methods read this flag to apply
                                            // CheckLineDistance.
                                            if (regions != null && regions.Count > 0)
                                                twoPages = true;
                                            else
                                                twoPages = false;

                                            List<RecognitionResult> results = new List<RecognitionResult>();
                                            bool found = false;

                                            // The first region is read downward on Page and a
                                            // second one upward on the following page; pageNumber
                                            // and count advance once per region.
                                            int pageNumber = Page;

                                            int count = 0;
                                            foreach (var region in regions)
                                            {

                                                if (Testmode)
                                                {
                                                    AddDetail("Checking region", region, parentDetail);
                                                }


                                                OcrItem d = null;
                                                if (count == 0)
                                                    d = GetTextBlockFirstPage(region, setting, pageNumber, topItem, bottomItem);
                                                else
                                                    d = GetTextBlockSecondPage(region, setting, pageNumber, topItem, bottomItem);



                                                // A block is kept only if CheckItemKeywordRelation
                                                // accepts it, and each kept block becomes its own
                                                // result.
                                                if (d != null && this.CheckItemKeywordRelation(d, topItem))
                                                {

                                                    if (Testmode)
                                                    {
                                                        AddDetail("Found result", d, parentDetail);
                                                    }


                                                    var ret = d.ToRecognitionResult(fieldName, 100, RecognitionType.TextBlockKeyword, Identifier);
                                                    results.Add(ret);
                                                    found = true;

                                                }
                                                count++;
                                                pageNumber++;
                                            }


                                            // Check bad textblocks
                                            if (found)
                                            {
                                                // Only the first result's linked item is tested for
                                                // bad texts. A hit rejects every result of this
                                                // candidate, and the search continues with the next
                                                // bottom candidate.
                                                if (results != null && results.Count > 0)
                                                {
                                                    if (ContainsBadTexts(results.ElementAt(0).LinkedOcrItem))
                                                    {
                                                        found = false;
                                                    }
                                                }
                                            }


                                            if (found)
                                            {
                                                FinalizeResults(results, topItem);
                                                return true;
                                            }
                                        }
                                    }
                                }
                            }

                            // This fallback runs after the candidate loop for each setting,
                            // including settings whose top regexes lacked the matched pattern. It
                            // searches from the keyword to the image bottom with no bottom item
                            // and keeps whatever twoPages value is already set.
                            if (topFieldEnough)
                            {

                                foundBottomItemRegex = false;
                                var region = CreateRegion(topItem, null);
                                var result = GetTextBlockFirstPage(region, setting, Page, topItem, null);

                                if (result != null && this.CheckItemKeywordRelation(result, topItem) && !ContainsBadTexts(result))
                                {
                                    if (Testmode)
                                    {
                                        AddDetail("Found result", result, parentDetail);
                                    }

                                    var reg = result.ToRecognitionResult(fieldName, 100, RecognitionType.TextBlockKeyword, Identifier);
                                    List<RecognitionResult> results = new List<RecognitionResult>();
                                    results.Add(reg);

                                    FinalizeResults(results, topItem);
                                    return true;

                                }

                            }

                        }

                    }
                }
            }

            // Nothing was found, so Process does not report success.
            return false;
        }

        /// <summary>
        /// In top-field-only mode, the keyword must start in the left third of the page, for
        /// example left of 826 on a 2480-wide image; otherwise any position passes. The local
        /// reader hides the field of the same name.
        /// </summary>
        private bool CheckTopFieldAlign(OcrItem topItem)
        {
            var reader = ocrResults.GetPage(Page);

            if (topFieldEnough)
            {
                if (topItem.Region.Left < reader.ImageWidth / 3)
                    return true;
                else
                    return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// In top-field-only mode, the block must overlap the keyword horizontally as judged by
        /// IntersectHorizontal. Otherwise it must start within three keyword heights of the
        /// keyword's left and begin less than three heights below its bottom; a height of 20 allows
        /// 60. A block starting above the keyword gives a negative gap and also passes.
        /// </summary>
        private bool CheckItemKeywordRelation(OcrItem textblock, OcrItem topItem)
        {
            if (topFieldEnough)
            {

                if (textblock.Region.IntersectHorizontal(topItem.Region))
                {
                    return true;
                }
                else
                {

                    if (textblock.Region.Left.IsSimilar(topItem.Region.Left, topItem.Region.Height * 3))
                    {
                        if (textblock.Region.Top - topItem.Region.Bottom < topItem.Region.Height * 3)
                        {
                            return true;
                        }
                    }

                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Several region results are merged into the first one by joining their texts with
        /// newlines, so a two-page block is reported as one result. The keyword is marked
        /// recognized before the result is added.
        /// </summary>
        private void FinalizeResults(List<RecognitionResult> results, OcrItem topItem)
        {
            if (results != null)
            {
                topItem.Recognized = true;
                RecognitionResult firstResult = results.ElementAt(0);

                if (results.Count > 1)
                {
                    for (int i = 1; i < results.Count; i++)
                    {
                        firstResult.Text = firstResult.Text + System.Environment.NewLine + results[i].Text;
                    }
                }

                _results.AddResult(firstResult, false);
                foreach (var res in results)
                {
                    // The combined first result is added once, and each part's items
                    // are marked recognized so that CheckRecognized in later steps can stop on
                    // them.
                    if (res.LinkedOcrItem != null)
                    {
                        res.LinkedOcrItem.Recognized = true;
                    }
                }
            }
        }

        private void Initialize()
        {
            // reader is refreshed on every call, but topRegexes is filled only once, so settings
            // changed after the first call do not change the top regexes.
            reader = ocrResults.GetPage(Page);

            if (!initialized)
            {
                if (configurations != null)
                {
                    foreach (TextblockSetting configuration in configurations)
                    {
                        if (configuration.RegexesTop != null)
                        {
                            topRegexes.AddRange(configuration.RegexesTop);
                        }
                    }
                }

                initialized = true;
            }
        }



        #endregion


        #region IRecognition Members

        /// <summary>
        /// Process the textblock recognition
        /// </summary>
        /// <param name="timeResults">Receives the processing time and result information</param>
        /// <returns>Always 0</returns>        
        public override int Process(ScriptTimeResult timeResults)
        {
            try
            {
                // Succeed is reset first, so a run that finds nothing or throws reports failure.
                // Improve and Validate run only after a block was found.
                Succeed = false;

                Stopwatch sw = new Stopwatch();

                sw.Start();
                Initialize();
                if (CheckCondition())
                {
                    if (FindTextblock())
                    {
                        Succeed = true;
                        Improve();
                        Validate();
                    }
                }

                sw.Stop();

                if (Testmode)
                {
                    AddDetail("Processed recognition in " + sw.ElapsedMilliseconds.ToString() + " ms");
                }

                // The elapsed time covers Initialize, the condition check and the whole search. If
                // an exception was thrown, these assignments are skipped, HandleException logs it,
                // and 0 is still returned.
                timeResults.ProcessingTime = sw.ElapsedMilliseconds;
                timeResults.identifier = this.Identifier.ToString();
                timeResults.ResultName = this.ToString();
                timeResults.ResultType = this.GetType();

            }
            catch (Exception ex)
            {
                HandleException(ex, "Log Only Policy", false);
            }

            return 0;
        }

        #endregion
    }
}
