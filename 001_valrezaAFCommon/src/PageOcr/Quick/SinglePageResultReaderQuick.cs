/*
 * Holds the OCR result of one page and answers text and region queries against it. It stores the
 * page geometry and resolution, the recognized words, and the lines those words are grouped into.
 * Line-based queries walk ocrLines and each line's InnerItems, while point lookups and
 * strict-containment item lookups scan the flat words array, so both must be filled for all
 * queries to work. The full text is built lazily from the lines and is not serialized. The Parent
 * link to the owning multi-page collection is not serialized either; that collection sets it
 * through Add and UpdateParentsInOcrPages.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using valreza.AF.Common.Extensions;

namespace valreza.AF.Common.PageOcr.Quick {
    [Serializable]
    public class SinglePageResultReaderQuick : SinglePageResultReaderBase, IOcrPage {
        private int page = 1;

        [NonSerialized]
        private MultiPageResultReaderQuick? parent;
        private List<OcrLineQuick> ocrLines = new List<OcrLineQuick>();
        private OcrItemQuick[] words;

        /// <summary>
        /// Rebuilt from ocrLines by the FullText getter whenever it is null or whitespace,
        /// including after deserialization.
        /// </summary>
        [NonSerialized]
        private string fullText;

        private string xmlFile;
        private int imageWidth;
        private int imageHeight;
        private int numberofLines;
        private int orientation;
        private int dpiX;
        private int dpiY;
        private int sizeX;
        private int sizeY;
        private List<Rectangle> pictureZones;

        public override int Page {
            get {
                return page;
            }
            set {
                page = value;
            }
        }

        public MultiPageResultReaderQuick? Parent {
            get {
                return parent;
            }
            set {
                parent = value;
            }
        }

        IOcrPageCollection? IOcrPage.Parent {
            get {
                return Parent;
            }
        }

        public override bool IsEmpty {
            get {
                // A page counts as empty when its flat Words array has no items, whatever ocrLines
                // holds.
                return !Words.Any();
            }
        }

        public override int Orientation {
            get {
                return orientation;
            }
            set {
                orientation = value;
            }
        }

        /// <summary>
        /// all lines
        /// </summary>
        public List<OcrLineQuick> OcrLines {
            get {
                return ocrLines;
            }
            set {
                ocrLines = value;
            }
        }

        IEnumerable<IOcrLine> IOcrPage.OcrLines {
            get {
                return OcrLines;
            }
        }

        /// <summary>
        /// Return Line by index
        /// </summary>
        /// <param name="lineIndex"></param>
        /// <returns>The line or null</returns>
        public OcrLineQuick? GetLine(int lineIndex) {
            // Returns the first line with that LineIndex, so when indexes are duplicated the later
            // lines cannot be reached here.
            return ocrLines.FirstOrDefault(c => c.LineIndex == lineIndex);
        }

        /// <summary>
        /// Return region for line by index
        /// </summary>
        /// <param name="line">Index of the Line</param>
        /// <returns>Region or empty rectangle</returns>
        public Rectangle GetRegionForLine(int line) {
            OcrLineQuick? lineObj = GetLine(line);
            if (lineObj != null) {
                return lineObj.Region;
            }
            return Rectangle.Empty;
        }

        /// <summary>
        /// Return region for lines by index
        /// </summary>
        /// <param name="lines">Indexes of the lines</param>
        /// <returns>Region or empty rectangle</returns>
        public Rectangle GetRegionForLines(IEnumerable<int> lines) {
            // Starts from the first found line's region and then unions in every line found, so an
            // empty start region is never merged in.
            if( lines != null && lines.Any()) {
                // Line indexes with no matching line are skipped, and if none of them match, the
                // result is an empty rectangle.
                OcrLineQuick ocrLine = lines.Select(l => GetLine(l)).FirstOrDefault(l => l != null);
                if (ocrLine == null) {
                    return Rectangle.Empty;
                }
                Rectangle region = ocrLine.Region;
                foreach(int line in lines) {
                    ocrLine = GetLine(line);
                    if (ocrLine != null) {
                        region = region.ConnectRectangle(ocrLine.Region);
                    }
                }

                return region;
            }

            return Rectangle.Empty;
        }

        /// <summary>
        /// number of lines
        /// </summary>
        public int NumberofLines {
            get {
                return numberofLines;
            }
            internal set {
                numberofLines = value;
            }
        }

        /// <summary>
        /// image width
        /// </summary>
        public override int ImageWidth {
            get {
                return imageWidth;
            }
            set {
                imageWidth = value;
            }
        }
        public override int DpiX {
            get {
                return dpiX;
            }
            set {
                dpiX = value;
            }
        }
        public override int DpiY {
            get {
                return dpiY;
            }
            set {
                dpiY = value;
            }
        }

        /// <summary>
        /// size x
        /// </summary>
        public override int SizeX {
            get {
                return sizeX;
            }
            set {
                sizeX = value;
            }
        }

        /// <summary>
        /// image height
        /// </summary>
        public override int ImageHeight {
            get {
                return imageHeight;
            }
            set {
                imageHeight = value;
            }
        }
        
        public override int SizeY {
            get {
                return sizeY;
            }
            set {
                sizeY = value;
            }
        }

        public override string XmlFile {
            get {
                return xmlFile;
            }
            set {
                xmlFile = value;
            }
        }

        public OcrItemQuick[] Words {
            get {
                return words;
            }
            internal set {
                words = value;
            }
        }

        IEnumerable<IOcrItem> IOcrPage.Words {
            get {
                return Words;
            }
        }

        public string FullText {
            get {
                // Whitespace-only text also triggers a rebuild, so a page whose lines are all
                // blank is recomputed on every read.
                if (String.IsNullOrWhiteSpace(fullText)) {
                    InitializeFullText();
                }

                return fullText;
            }
            set {
                fullText = value;
            }
        }

        public override List<Rectangle> PictureZones {
            get {
                return pictureZones;
            }
            set {
                pictureZones = value;
            }
        }

        /// <summary>
        /// Line index for the Region 
        /// </summary>
        /// <param name="region"></param>
        /// <returns>found LineIndex or 0</returns>
        public int GetLineIndexForRegion(Rectangle region) {
            // Takes the highest LineIndex among lines whose top lies strictly above the region's
            // top; a line with the same top does not count, and 0 is returned when no line
            // qualifies.
            IEnumerable<int> result = ocrLines.Where(v => v.Region.Top < region.Top)
                .Select(v => v.LineIndex);
            if(result != null && result.Count() > 0) {
                return result.Max();
            }

            return 0;
        }

        public IEnumerable<OcrLineQuick> GetLinesAtRectangle(Rectangle region) {
            // The comparisons are strict, so a line touching any edge of the region is excluded,
            // unlike Rectangle.Contains in GetItemsAtRectangle, which accepts shared edges.
            return ocrLines.Where(v => v.Region.X > region.X && v.Region.Y > region.Y &&
                    v.Region.Right < region.Right && v.Region.Bottom < region.Bottom);
        }

        public IEnumerable<OcrLineQuick> GetLinesIntersect(Rectangle region) {
            // GetRegionForText uses this to preselect candidate lines; rectangles that only share
            // an edge do not count as intersecting.
            return ocrLines.Where(v => v.Region.IntersectsWith(region));
        }

        public string? GetTextAtMiddle(Rectangle region) {
            List<string> ocrWords = GetItemsAtRectangle(region);
            if (ocrWords != null && ocrWords.Count > 0) {
                // Halves the row count, rounds it with the Round extension and steps back one to
                // get a zero-based index. Four rows give 2 and then index 1. One row gives index 0
                // whichever way 0.5 rounds, and two rows are forced to index 0.
                int index = (int)(((decimal)ocrWords.Count) / 2).Round(0, RoundingMode.Normal);
                index--;
                if (ocrWords.Count == 2 || index == -1) {
                    index = 0;
                }

                return ocrWords[index];
            }
            return null;
        }

        /// <summary>
        /// Text of the OCR words for the specified region, one line per row
        /// </summary>
        /// <param name="region"> reading range </param>
        /// <returns>Text</returns>
        public string? GetTextAtRectangle(Rectangle region) {
            // Joins the rows from GetItemsAtRectangle with Environment.NewLine, so a region with
            // no words gives an empty string rather than null.
            string ocrString = "";
            List<string> ocrWords = GetItemsAtRectangle(region);
            if (ocrWords != null) {
                foreach (string resultString in ocrWords) {
                    if (!String.IsNullOrEmpty(ocrString)) {
                        ocrString += Environment.NewLine;
                    }

                    ocrString += resultString;
                }

                return ocrString;
            }
            return null;
        }

        /// <summary>
        /// List of returned words OCR for the specified region
        /// </summary>
        /// <param name="region"> reading range </param>
        /// <returns>List</returns>
        public OcrItemQuick[]? GetOcrItemsAtRectangle(Rectangle region) {
            // Scans the flat words array with strict edge comparisons, and returns null rather
            // than an empty array when no word lies fully inside.
            OcrItemQuick[] items = words.Where(v => v.Region.X > region.X && v.Region.Y > region.Y &&
                v.Region.Right < region.Right && v.Region.Bottom < region.Bottom).ToArray();

            if (items.Count() > 0) {
                return items.ToArray();
            }

            return null;
        }

        public List<string> GetItemsAtRectangle(Rectangle region) {
            List<string> resultList = new List<string>();

            // Flattens the items of every line and keeps those fully inside the region, with
            // shared edges allowed. It sorts them left to right, groups them by each item's own
            // Line number and orders the groups by that number, so each returned string is one row
            // read left to right.
            foreach (IGrouping<int, OcrItemQuick> line in ocrLines.SelectMany(v => v.InnerItems, (v, x) => new { v, x })
                    .Where(a => region.Contains(a.x.Region))
                    .Select(a => a.x)
                    .OrderBy(c => c.Region.Left)
                    .GroupBy(c => c.Line)
                    .OrderBy(c => c.Key)) {

                String lineString = string.Empty;
                
                foreach (OcrItemQuick item in line) {
                    if (lineString != string.Empty) {
                        lineString += " ";
                    }
                    lineString += item.Text;
                }
                resultList.Add(lineString);
            }
            return resultList;
        }

        public void InitializeFullText() {
            fullText = string.Empty;
            // Every line adds a newline even when its text is blank, so blank lines stay as empty
            // rows. Trailing CR and LF are then trimmed, which also drops blank lines at the end:
            // lines "A", blank, "B" give A, an empty row and B.
            if (ocrLines.Any()) {
                StringBuilder sb = new StringBuilder();
                foreach (OcrLineQuick ocrLine in ocrLines) {
                    if (!string.IsNullOrWhiteSpace(ocrLine.Text)) {
                        sb.Append(ocrLine.Text);
                    }
                    sb.Append(Environment.NewLine);
                }

                fullText = sb.ToString().TrimEnd(new[] { '\r', '\n' });
            }
        }

        public OcrItemQuick GetItemAtScaledPoint(Point point) {
            if(words != null && words.Length > 0) {
                // Returns the first non-null word whose rectangle contains the point, with left
                // and top edges included and right and bottom excluded. It returns null when there
                // are no words or none is hit.
                return words.Where(v => v != null && v.Region.Contains(point)).FirstOrDefault();
            }

            return null;
        }

        IOcrItem IOcrPage.GetItemAtScaledPoint(Point point) {
            // Performs the same lookup as the public overload, exposed through IOcrPage.
            if (words != null && words.Length > 0) {
                return words.Where(v => v != null && v.Region.Contains(point)).FirstOrDefault();
            }

            return null;
        }

        /// <summary>
        /// Search the region for a text and return the region to select the text in a list
        /// </summary>
        /// <param name="text"></param>
        /// <param name="region"></param>
        /// <returns>empty list if not found or the regions list</returns>
        public List<Rectangle> GetRegionForText(string text, Rectangle region) {
            List<Rectangle> result = new List<Rectangle>();
            if (String.IsNullOrEmpty(text) || region.IsEmpty) {
                return result;
            }

            //select all lines in region
            IEnumerable<OcrLineQuick> lines = this.GetLinesIntersect(region);
            if(lines != null) {
                // Each intersecting line is first checked for the search text as a
                // case-insensitive substring of its whole text. Only then does the word-by-word
                // walk decide whether the tokens sit on consecutive items.
                foreach(OcrLineQuick ocrLine in lines) {
                    //Exact match in the ocrLine?
                    if (ocrLine.Text.IndexOf(text, StringComparison.InvariantCultureIgnoreCase) >= 0) {
                        bool match = true;
                        Rectangle regionStart = Rectangle.Empty;
                        Rectangle regionEnd = Rectangle.Empty;
                        int startIndex = -1;
                        // Splitting on single spaces means consecutive spaces produce empty
                        // tokens, which are compared against whole item texts like any other
                        // token.
                        string[] tokens = text.Split(new char[] { ' ' });

                        //Find a fitting passage (words on different positions)
                        for(int i = 0; i < tokens.Length; i++) {
                            string token = tokens[i];
                            // Once the first token has matched at startIndex, token i must sit at
                            // item startIndex+i, and running past the line's last item fails the
                            // match.
                            if (i > 0 && regionStart != Rectangle.Empty && startIndex + i >= ocrLine.InnerItems.Count) {
                                match = false;
                            }

                            for(int j = 0; j < ocrLine.InnerItems.Count; j++) { 
                                OcrItemQuick ocrItem = ocrLine.InnerItems[j];

                                //First
                                if (i == 0) {
                                    // The first token must equal a whole item text, ignoring case;
                                    // the earliest such item fixes startIndex and both ends of the
                                    // result.
                                    if (ocrItem.Text.Equals(token, StringComparison.InvariantCultureIgnoreCase)) {
                                        regionStart = ocrItem.Region;
                                        startIndex = j;
                                        regionEnd =ocrItem.Region;
                                        break; //break inner iteration
                                    } 
                                    
                                } else if ( regionStart != Rectangle.Empty && j == startIndex + i) {
                                    //Last before Split
                                    if (i == tokens.Length - 1) {
                                        // The last token only needs to start the item text, so
                                        // "due" matches an item "Due:", and that item's region
                                        // becomes the end of the result.
                                        if (ocrItem.Text.StartsWith(token, StringComparison.InvariantCultureIgnoreCase)) {
                                            regionEnd = ocrItem.Region;
                                            break; //break inner iteration
                                        } else {
                                            match = false;
                                            regionEnd =ocrItem.Region;
                                            break; //break inner iteration
                                        }

                                    //Other Middle
                                    }else if (ocrItem.Text.Equals(token, StringComparison.InvariantCultureIgnoreCase)) {
                                        break; //break inner iteration
                                    } 
                                    // A middle token that does not equal the item at its expected
                                    // position ends the match; a matching token breaks out before
                                    // reaching this line.
                                    match = false;
                                    break; //break inner iteration
                                    
                                }
                            }  
                        }
                        // If the first token was never found, regionStart stays empty and nothing
                        // is added, even though match is still true.
                        if (match) {
                            //if found, add to results
                            if (regionStart != Rectangle.Empty && regionEnd != Rectangle.Empty) {
                                // Start and end item regions are joined with ConnectRectangle. For
                                // "total amount due" on items Invoice, Total, Amount, Due:, the
                                // result spans Total through Due:, and each line adds at most one
                                // rectangle.
                                Rectangle regionResult = regionStart.ConnectRectangle(regionEnd);
                                result.Add(regionResult);
                            }
                        }
                    }

                }
            }
            return result;
        }
    }
}
