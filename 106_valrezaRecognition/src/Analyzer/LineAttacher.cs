/*
 * Attaches OCR text lines to a recognized top field as its LinkedLines, for use by later
 * recognition steps. Analyze finds the top result on the current or previous page and then fills
 * its lines in two ways: consecutive lines matching Regexes from the top line onward, and/or the
 * lines lying between the top field and a bottom field, which may span a page break. Lines
 * gathered by the between mode are then merged pairwise when neighbouring fragments look like
 * parts of one printed row. All helpers read the inherited ocrResults page data and write only to
 * the top result's LinkedLines.
 */
using valreza.AF.Common.Attributes;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.ConfigurationForms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace valreza.Recognition.Analyzer
{
    [Serializable]
    public class LineAttacher : AnalyzerBase
    {
        public LineAttacher()
        {

        }

        /// <summary>
        /// Name of the field whose result receives the attached lines.
        /// </summary>
        private string topFieldname;
        /// <summary>
        /// Name of the field that ends the attached region when attachBetween is set.
        /// </summary>
        private string bootmFieldname;

        /// <summary>
        /// When true, lines between the top and bottom results are collected, crossing onto the
        /// next page if needed.
        /// </summary>
        private bool attachBetween = false;
        /// <summary>
        /// Patterns a line must match to be taken in regex mode; a null value disables that mode
        /// entirely.
        /// </summary>
        private string[] regexes;

        /// <summary>
        /// Patterns that stop regex mode when a line matches them, even if it also matches regexes.
        /// </summary>
        private string[] badRegexes;

        /// <summary>
        /// Adds the top result's own line to the linked lines, unless a line with the same index is
        /// already there.
        /// </summary>
        private bool attachFirstLine;
        /// <summary>
        /// Adds the bottom result's own line after the between lines, unless one with that index is
        /// already linked.
        /// </summary>
        private bool attachLastLine;

        public override string ToString()
        {
            return "Attach Lines to Result";
        }

        [SerializeToScript]
        [valreza.AF.Common.ShowConfiguration(typeof(FieldnameConfiguration), OkMethodName = "", RequiredKeys = "", Question = "Top Fieldname:")]
        [Attributes.Configurable(Attributes.ConfigurationType.Fieldname)]
        public string TopFieldname
        {
            get
            {
                return topFieldname;
            }
            set
            {
                topFieldname = value;
            }
        }

        [SerializeToScript]
        [valreza.AF.Common.ShowConfiguration(typeof(FieldnameConfiguration), OkMethodName = "", RequiredKeys = "", Question = "Bottom Fieldname:")]
        [Attributes.Configurable(Attributes.ConfigurationType.Fieldname)]
        public string BottomFieldname
        {
            get
            {
                return bootmFieldname;
            }
            set
            {
                bootmFieldname = value;
            }
        }

        /// <summary>
        /// Walks down the page from the result's line and keeps taking lines while each vertical
        /// gap stays within maxHeight. Example: result Bottom 500, Height 30; a line with Top 520
        /// has gap 20 and is taken; if it ends at 540 and the next starts at 600, the gap of 60
        /// exceeds 30 and the walk stops.
        /// </summary>
        private IEnumerable<OcrLine> GetLinesBelow(RecognitionResult result, RecognitionResult bottomResult)
        {
            var allLinesBelowResult = ocrResults.GetPage(result.Page).OcrLines.Where(v => v.LineIndex > result.Line).OrderBy(v => v.LineIndex);

            if (allLinesBelowResult.Count() == 0)
            {
                return allLinesBelowResult;
            }

            int lastLineBottom = result.Region.Bottom;
            int maxHeight = result.Region.Height;

            // For these four top field names, when the bottom field is on a different page, the
            // allowed gap is tripled, so rows spaced more widely still run on to the page end.
            if ((topFieldname == "ARBEITSLOHN" || topFieldname == "LACKIERUNG" || topFieldname == "ERSATZTEILE" || topFieldname == "NEBENKOSTEN") && (bottomResult != null && bottomResult.Page != result.Page))
            {
                maxHeight = result.Region.Height * 3;
            }

            List<OcrLine> linesToAttach = new List<OcrLine>();

            foreach (var line in allLinesBelowResult)
            {
                if ((line.Region.Top - lastLineBottom) > maxHeight)
                {
                    break;
                }
                lastLineBottom = line.Region.Bottom;
                linesToAttach.Add(line);
            }

            return linesToAttach;
        }

        /// <summary>
        /// Mirror of GetLinesBelow that walks upward from the result's line; lines come back
        /// nearest-first, i.e. in descending LineIndex order.
        /// </summary>
        private IEnumerable<OcrLine> GetLinesAbove(RecognitionResult result)
        {
            var allLinesBelowResult = ocrResults.GetPage(result.Page).OcrLines.Where(v => v.LineIndex < result.Line).OrderByDescending(v => v.LineIndex);

            if (allLinesBelowResult.Count() == 0)
            {
                return allLinesBelowResult;
            }

            int lastLineTop = result.Region.Top;
            int maxHeight = result.Region.Height;

            List<OcrLine> linesToAttach = new List<OcrLine>();

            foreach (var line in allLinesBelowResult)
            {
                // The gap is measured as the last taken line's top minus the candidate's bottom,
                // and lastLineTop is set from the line's top.
                if ((lastLineTop - line.Region.Bottom) > maxHeight)
                {
                    break;
                }
                lastLineTop = line.Region.Top;
                linesToAttach.Add(line);
            }

            return linesToAttach;
        }

        /// <summary>
        /// Returns a copy of the line whose text starts at the earliest position where any of the
        /// regexes matches. Example: "Pos 12 Oil" with a pattern matching at index 4 gives "12
        /// Oil". The value 1000 only marks "no match", in which case the full text is kept; the
        /// region, index and inner item collection are carried over unchanged.
        /// </summary>
        private OcrLine CreateNewLine(OcrLine line)
        {
            var foundRegexIndex = 1000;
            foreach (var regexText in regexes)
            {
                var match = Regex.Match(line.Text, regexText, RegexOptions.IgnoreCase);
                if (match.Success)
                {
                    if (match.Index < foundRegexIndex)
                    {
                        foundRegexIndex = match.Index;
                    }
                }
            }
            if (foundRegexIndex == 1000)
                foundRegexIndex = 0;

            OcrLine newLine = new OcrLine();
            newLine.InnerItems = line.InnerItems;
            newLine.LineIndex = line.LineIndex;
            newLine.Region = line.Region;
            newLine.Text = line.Text.Substring(foundRegexIndex);

            return newLine;
        }

        /// <summary>
        /// Starting at the top result's own line, takes consecutive lines while they match regexes
        /// and not badRegexes, stopping at the first line that fails. The result replaces any
        /// LinkedLines already present instead of extending them.
        /// </summary>
        private void AttachLinesForRegexes(RecognitionResult topResult)
        {
            if (ocrResults.GetPage(topResult.Page) != null)
            {
                var linesToAttach = ocrResults.GetPage(topResult.Page).OcrLines.Where(c => c.LineIndex >= topResult.Line);
                var linesToAdd = new List<OcrLine>();
                foreach (var line in linesToAttach)
                {
                    if (line.Text.IsMatch(regexes, RegexOptions.IgnoreCase) && !line.Text.IsMatch(badRegexes, RegexOptions.IgnoreCase))
                    {
                        linesToAdd.Add(CreateNewLine(line));
                    }
                    else
                    {
                        break;
                    }
                }
                topResult.LinkedLines = linesToAdd;
            }
        }
        /// <summary>
        /// Builds the linked lines between the two results in reading order, optionally bracketed
        /// by the first and last lines, and then merges fragments via CheckAttachedLines.
        /// </summary>
        private void AttachLinesBetween(RecognitionResult topResult, RecognitionResult bottomResult)
        {
            if (attachFirstLine)
            {
                if (topResult.LinkedLines == null)
                {
                    topResult.LinkedLines = new List<OcrLine>();
                }
                if (topResult.LinkedLines.Where(c => c.LineIndex == topResult.Line).Count() == 0)
                {
                    topResult.LinkedLines.Add(ocrResults.GetPage(topResult.Page).GetLine(topResult.Line));
                }
            }

            if (topResult.Page == bottomResult.Page)
            {
                // A top field lying below the bottom field yields nothing between them; the early
                // return also skips the last line and the merging step.
                if (topResult.Region.Top > bottomResult.Region.Top)
                    return;

                // Selection uses line indexes, both bounds exclusive, so the results' own lines
                // are left to attachFirstLine and attachLastLine.
                var linesBetween = ocrResults.GetPage(topResult.Page).OcrLines.Where(v => v.LineIndex > topResult.Line && v.LineIndex < bottomResult.Line);

                if (topResult.LinkedLines != null)
                {
                    topResult.LinkedLines.AddRange(linesBetween.ToList());
                }
                else
                {
                    topResult.LinkedLines = linesBetween.ToList();
                }
            }
            else
            {
                if (topResult.LinkedLines == null)
                {
                    topResult.LinkedLines = new List<OcrLine>();
                }

                // Across a page break, the rest of the top's page is taken from GetLinesBelow and
                // the start of the bottom's page from GetLinesAbove.
                var tempLines = GetLinesBelow(topResult, bottomResult);
                foreach (var item in tempLines)
                {
                    topResult.LinkedLines.Add(item);
                }

                tempLines = GetLinesAbove(bottomResult);
                if (tempLines != null)
                {
                    // GetLinesAbove returns lines bottom-up, so they are appended from the last
                    // element back to restore top-down order.
                    for (int i = tempLines.Count() - 1; i >= 0; i--)
                        topResult.LinkedLines.Add(tempLines.ElementAt(i));
                }
            }

            if (attachLastLine)
            {
                if (topResult.LinkedLines == null)
                {
                    topResult.LinkedLines = new List<OcrLine>();
                }
                if (topResult.LinkedLines.Where(c => c != null && c.LineIndex == bottomResult.Line).Count() == 0)
                {
                    topResult.LinkedLines.Add(ocrResults.GetPage(bottomResult.Page).GetLine(bottomResult.Line));
                }
            }

            CheckLinesWithRegexes(topResult);

            CheckAttachedLines(topResult);
        }

        private void CheckLinesWithRegexes(RecognitionResult result)
        {
            if (result.LinkedLines != null)
            {
                foreach (var line in result.LinkedLines)
                {
                }
            }
        }

        /// <summary>
        /// True as soon as any word box of line1 overlaps any word box of line2; false whenever
        /// either line has no inner items.
        /// </summary>
        private bool InnerItemsIntersect(OcrLine line1, OcrLine line2)
        {
            if (line1.InnerItems != null && line2.InnerItems != null)
            {
                foreach (var item in line1.InnerItems)
                {
                    if (line2.InnerItems.Where(c => c.Region.IntersectsWith(item.Region)).Any())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private OcrLine ConnectLine(OcrLine line1, OcrLine line2)
        {
            if (line1 == null || line2 == null) return null;
            if ((OcrResults != null && OcrResults.OcrPlugin != null && OcrResults.OcrPlugin.GetType() == typeof(AF.Common.PageOcr.QuickPdfLibrary.QuickPdfLibraryPlugin)))
                return null; // colliding with quickpdf lib

            var meanHeight = Math.Max(line1.Region.Height, line2.Region.Height);

            if (meanHeight < 300)
            {
                // Besides matching vertically, the pair must have no overlapping words, different
                // left and right edges, and regions for which IntersectVertical is false.
                if ((line1.Region.Bottom.IsSimilar(line2.Region.Bottom, (meanHeight * 100) / 65)
                    || line2.Region.Top.IsSimilar(line1.Region.Top, meanHeight / 2))
                    && !InnerItemsIntersect(line1, line2) && !line1.Region.Left.IsSimilar(line2.Region.Left, meanHeight) && !line1.Region.Right.IsSimilar(line2.Region.Right, meanHeight)
                    && !line1.Region.IntersectVertical(line2.Region))
                {
                    var innerItems = line1.InnerItems.ToList();
                    innerItems.AddRange(line2.InnerItems);

                    OcrLine newLine = new OcrLine();
                    // The merged line keeps line1's index, and its words are added sorted left to
                    // right, so the text reads in horizontal order.
                    newLine.LineIndex = line1.LineIndex;
                    foreach (var item in innerItems.OrderBy(c => c.Region.Left))
                    {
                        newLine.AddItem(item);
                    }

                    return newLine;
                }
            }

            return null;
        }

        /// <summary>
        /// Rebuilds LinkedLines in one pass, merging each line with the entry before it when
        /// ConnectLine allows it. A merged line replaces the previous output entry and becomes the
        /// new predecessor, so a chain of fragments on one row can collapse into a single line.
        /// </summary>
        private void CheckAttachedLines(RecognitionResult result)
        {
            if (result.LinkedLines != null)
            {
                var lines = new List<OcrLine>();

                OcrLine currentLine = null;
                OcrLine lastLine = null;
                for (int i = 0; i < result.LinkedLines.Count;)
                {
                    currentLine = result.LinkedLines[i];
                    if (lastLine != null)
                    {
                        var newLine = ConnectLine(currentLine, lastLine);
                        if (newLine != null)
                        {
                            currentLine = newLine;
                            i++;
                            lines.RemoveAt(lines.Count - 1);
                        }
                        else
                        {
                            i++;
                        }
                    }
                    else
                    {
                        i++;
                    }
                    lines.Add(currentLine);
                    lastLine = currentLine;
                }

                result.LinkedLines = lines;
            }
        }

        public override bool Analyze()
        {
            // The top field is looked up on the current page first and on the previous page only
            // as a fallback, and only when Page is above 1.
            var topResult = _results.GetResult(topFieldname, Page);

            if (topResult == null)
            {
                if (Page > 1)
                {
                    topResult = _results.GetResult(topFieldname, Page - 1);
                }
            }

            List<OcrLine> demandedLines = null;

            // When the top field sits on the previous page and the bottom field is found on this
            // one, lines linked on the earlier pass are set aside and cleared so attaching runs
            // again across the page break.
            if (topResult != null && topResult.Page == Page - 1)
            {
                var bottomResult = Results.GetResult(bootmFieldname, Page);
                if (bottomResult != null && topResult.LinkedLines != null && topResult.LinkedLines.Count > 0)
                {
                    demandedLines = topResult.LinkedLines;
                    topResult.LinkedLines = new List<OcrLine>();
                }
            }

            // Lines are attached only when the top result has none yet, so results already filled
            // by another pass stay untouched.
            if (topResult != null && (topResult.LinkedLines == null || topResult.LinkedLines.Count == 0))
            {

                RecognitionResult bottomResult = null;
                if (attachBetween)
                {
                    // The bottom field is searched on the top's page and then on the following
                    // page.
                    bottomResult = _results.GetResult(bootmFieldname, topResult.Page);
                    if (bottomResult == null)
                    {
                        bottomResult = _results.GetResult(bootmFieldname, topResult.Page + 1);
                    }
                }

                // Regex mode runs first because it replaces LinkedLines; the between mode then
                // adds to whatever it produced.
                if (regexes != null)
                {
                    AttachLinesForRegexes(topResult);
                }
                if (attachBetween)
                {
                    if (bottomResult != null)
                    {
                        AttachLinesBetween(topResult, bottomResult);
                    }
                }
            }

            // If this pass attached nothing, the lines set aside earlier are restored, which may
            // be null.
            if (topResult != null && (topResult.LinkedLines == null || topResult.LinkedLines.Count == 0))
            {
                topResult.LinkedLines = demandedLines;
            }

            // Always reports false, whatever was attached.
            return false;
        }

        [SerializeToScript]
        public string[] Regexes
        {
            get
            {
                return regexes;
            }
            set
            {
                regexes = value;
            }
        }

        [SerializeToScript]
        public string[] BadRegexes
        {
            get
            {
                return badRegexes;
            }
            set
            {
                badRegexes = value;
            }
        }

        [SerializeToScript]
        [valreza.AF.Common.ShowConfiguration(typeof(BooleanConfiguration), OkMethodName = "", RequiredKeys = "", Question = "Attach line between two fields?")]
        public bool AttachBetween
        {
            get
            {
                return attachBetween;
            }
            set
            {
                attachBetween = value;
            }
        }

        [SerializeToScript]
        [valreza.AF.Common.ShowConfiguration(typeof(BooleanConfiguration), OkMethodName = "", RequiredKeys = "", Question = "Attach line from Top Result?")]
        public bool AttachFirstLine
        {
            get
            {
                return attachFirstLine;
            }
            set
            {
                attachFirstLine = value;
            }
        }

        [SerializeToScript]
        [valreza.AF.Common.ShowConfiguration(typeof(BooleanConfiguration), OkMethodName = "", RequiredKeys = "", Question = "Attach line from Bottom Result?")]
        public bool AttachLastLine
        {
            get
            {
                return attachLastLine;
            }
            set
            {
                attachLastLine = value;
            }
        }
    }
}
