using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr.Quick;

namespace valreza.AF.Common.PageOcr
{
    public partial class SinglePageResultReader : SinglePageResultReaderBase, ISerializable, IEquatable<SinglePageResultReader>, ICloneable, IOcrPage
    {
        private bool serializeFull;

        /// <summary>
        /// InitializeWordGroups rebuilds this from the words; like the short group array, it is
        /// marked NonSerialized.
        /// </summary>
        [NonSerialized]
        private OcrItem[] longWordGroupsArray;

        [NonSerialized]
        private OcrItem[] shortWordGroupsArray;

        /// <summary>
        /// The page's word items. FindOutLines sets their Line and sorts them by line and then left
        /// edge, and all groups and lines are built from them.
        /// </summary>
        private OcrItem[] words;

        private string xmlFile;

        private int imageWidth;

        private int imageHeight;

        /// <summary>
        /// The highest line number found by FindOutLines; line loops run from 1 to this value
        /// inclusive.
        /// </summary>
        private int numberofLines;

        private int orientation;

        private int maximumWords;

        private bool initialized;

        private int dpiX;

        private int dpiY;

        private int sizeX;

        private int sizeY;

        private List<Rectangle> pictureZones;

        /// <summary>
        /// Integer division: an image height of 3508 gives 41, and any height under 84 gives 0.
        /// </summary>
        public int LineHeight => ImageHeight / 84;

        public OcrItem[] Words
        {
            get { return words; }
            set { words = value; }
        }

        IEnumerable<IOcrItem> IOcrPage.Words => this.Words;

        /// <summary>
        /// Null until InitializeWordGroups runs, and an empty array afterwards when the page has no
        /// words.
        /// </summary>
        [XmlIgnoreAttribute()]
        public OcrItem[] LongGroups
        {
            get { return longWordGroupsArray; }
        }

        /// <summary>
        /// The same long groups as LongGroups, as the list sorted by line and left edge.
        /// </summary>
        public List<OcrItem> WordGroups
        {
            get { return ocrWordGroups; }
        }

        [XmlIgnoreAttribute()]
        public OcrItem[] ShortGroups
        {
            get { return shortWordGroupsArray; }
        }

        /// <summary>
        /// The list form of ShortGroups; it holds single-word items as well as joined ones.
        /// </summary>
        public List<OcrItem> ShortWordGroupsList
        {
            get { return shortWordGroups; }
        }

        public override int Page
        {
            get { return page; }
            set { page = value; }
        }

        public MultiPageResultReader Parent { get => parent; set => parent = value; }
        IOcrPageCollection IOcrPage.Parent => this.Parent;

        /// <summary>
        /// Back reference to the owning MultiPageResultReader, excluded from serialization.
        /// </summary>
        [field: NonSerialized()]
        private MultiPageResultReader parent;

        public override int Orientation
        {
            get { return orientation; }
            set { orientation = value; }
        }

        /// <summary>
        /// True for a null or empty word array, which includes the state after Clear.
        /// </summary>
        public override bool IsEmpty
        {
            get { return Words == null || !Words.Any(); }
        }

        public List<OcrLine> OcrLines
        {
            get { return ocrLines; }
            set { ocrLines = value; }
        }

        IEnumerable<IOcrLine> IOcrPage.OcrLines => this.OcrLines;

        /// <summary>
        /// Linear search by LineIndex; returns null before InitializeLines has run or when no line
        /// has that index.
        /// </summary>
        public OcrLine GetLine(int lineIndex)
        {
            return ocrLines.FirstOrDefault(c => c.LineIndex == lineIndex);
        }

        public Rectangle GetRegionForLineWidened(int line)
        {
            var l = GetLine(line);
            if (l != null)
            {
                // Spans the whole image width from x = 0 and grows upward by a quarter of the line
                // height while keeping the bottom. A line at Y 1000 with height 40 becomes Y 990
                // with height 50, still ending at 1040.
                return new Rectangle(0, l.Region.Y - l.Region.Height / 4, imageWidth, l.Region.Height + l.Region.Height / 4);
            }
            return Rectangle.Empty;
        }

        public Rectangle GetRegionForLine(int line)
        {
            var l = GetLine(line);
            if (l != null)
            {
                return l.Region;
            }
            return Rectangle.Empty;
        }

        /// <summary>
        /// Joins the regions of the named lines with ConnectRectangle. Returns Rectangle.Empty when
        /// the sequence is null or empty, or when none of the indexes exists.
        /// </summary>
        public Rectangle GetRegionForLines(IEnumerable<int> lines)
        {
            if (lines != null && lines.Any())
            {
                // Starts from the first index that names an existing line; missing lines are
                // skipped.
                var l = lines.Select(GetLine).FirstOrDefault(x => x != null);
                if (l == null)
                {
                    return Rectangle.Empty;
                }
                var rect = l.Region;
                foreach (var item in lines)
                {
                    l = GetLine(item);
                    if (l != null)
                    {
                        rect = rect.ConnectRectangle(l.Region);
                    }
                }
                return rect;
            }
            return Rectangle.Empty;
        }

        [Obsolete("use ResetRecognizedState")]
        public void ReInit()
        {
            ResetRecognizedState();
        }

        /// <summary>
        /// Clears Recognized on every word, short group and long group, resetting each of the three
        /// sets separately.
        /// </summary>
        public void ResetRecognizedState()
        {
            if (LongGroups != null)
            {
                foreach (var item in LongGroups)
                {
                    item.Recognized = false;
                }
            }

            if (ShortGroups != null)
            {
                foreach (var item in ShortGroups)
                {
                    item.Recognized = false;
                }
            }
            if (Words != null)
            {
                foreach (var item in Words)
                {
                    item.Recognized = false;
                }
            }
        }

        /// <summary>
        /// Groups must come first, because InitializeLine copies each line's short groups from
        /// shortWordGroupsArray.
        /// </summary>
        public void InitializeOcrWordsAndLines()
        {
            InitializeWordGroups();
            InitializeLines();
        }

        public int MaximumWords
        {
            get { return maximumWords; }
            set { maximumWords = value; }
        }

        public OcrInitializeationType InitializationType
        {
            get { return initializationType; }
            set { initializationType = value; }
        }

        public SinglePageResultReader()
        {
        }

        public SinglePageResultReader(int page)
        {
            this.page = page;
        }

        public bool Initialized
        {
            get { return initialized; }
            set { initialized = value; }
        }

        public int NumberofLines
        {
            get
            {
                return numberofLines;
            }
            internal set { numberofLines = value; }
        }

        public override int ImageWidth
        {
            get { return imageWidth; }
            set
            {
                imageWidth = value;
            }
        }

        public override int DpiX
        {
            get { return dpiX; }
            set { dpiX = value; }
        }

        public override int DpiY
        {
            get { return dpiY; }
            set { dpiY = value; }
        }

        public override int SizeX
        {
            get { return sizeX; }
            set { sizeX = value; }
        }

        public override int ImageHeight
        {
            get { return imageHeight; }
            set { imageHeight = value; }
        }

        public override int SizeY
        {
            get { return sizeY; }
            set { sizeY = value; }
        }

        public override string XmlFile
        {
            get { return xmlFile; }
            set { xmlFile = value; }
        }

        public override List<Rectangle> PictureZones
        {
            get { return pictureZones; }
            set { pictureZones = value; }
        }

        [field: NonSerialized()]
        private string fullText;

        public string FullText
        {
            get { return fullText; }
            set { fullText = value; }
        }

        public bool WordGroupsNeedsToBeInitialized
        {
            get
            {
                // True when there are words but no short groups yet. It stays true after
                // InitializeWordGroups if no word carries a Line between 1 and NumberofLines.
                return this.Words != null && this.Words.Length > 0 && (this.ShortGroups == null || this.ShortGroups.Length == 0);
            }
        }

        /// <summary>
        /// Returns the largest LineIndex among lines whose top lies strictly above the region's
        /// top, or 0 when none does. With line tops 100, 200 and 300 at indexes 1, 2 and 3 and a
        /// region top of 250, the answer is 2. This is the largest index, not the geometrically
        /// nearest line.
        /// </summary>
        public int GetLineIndexForRegion(Rectangle region)
        {
            var lines = this.ocrLines.Where((v) => v.Region.Top < region.Top).Select((v) => v.LineIndex);
            if (lines.Any())
            {
                return lines.Max();
            }
            return 0;
        }

        public void InitializeLines()
        {
            // Every index from 1 to numberofLines gets an OcrLine, even one with no words, so gaps
            // in the line numbering show up as empty lines.
            ocrLines.Clear();
            fullText = String.Empty;
            if (numberofLines > 0 && words != null && words.Length > 0)
            {
                if (!Debugger.IsAttached)
                {
                    // Parallel.For excludes its upper bound, hence numberofLines + 1.
                    Parallel.For(1, numberofLines + 1, this.InitializeLine);
                }
                else
                {

                    for (int i = 1; i <= numberofLines; i++)
                    {
                        this.InitializeLine(i);
                    }
                }
            }
            // Parallel adds arrive in any order, so the lines are sorted by index before the text
            // is built.
            ocrLines = ocrLines.OrderBy((x) => x.LineIndex).ToList();
            InitializeFullText();
        }

        /// <summary>
        /// A DPI of 0 becomes 300. A zero image size is estimated from the words as the largest
        /// bottom or right edge plus 10, so a rightmost edge of 2470 gives a width of 2480.
        /// </summary>
        public void FixWrongValues()
        {
            if (this.DpiX == 0)
            {
                this.DpiX = 300;
            }

            if (this.DpiY == 0)
            {
                this.DpiY = 300;
            }

            if (this.ImageHeight == 0 && this.Words.Length > 0)
            {
                this.ImageHeight = this.Words.Max((x) => x.Region.Bottom) + 10;
            }

            if (this.ImageWidth == 0 && this.Words.Length > 0)
            {
                this.ImageWidth = this.Words.Max((x) => x.Region.Right) + 10;
            }

        }

        /// <summary>
        /// Builds one text row per OcrLine in index order; a line with blank text still adds a
        /// newline, so row positions follow line indexes. Lines "A", "" and "B" give "A", an empty
        /// row and "B"; only trailing newlines are trimmed.
        /// </summary>
        public void InitializeFullText()
        {
            this.fullText = String.Empty;
            if (this.ocrLines.Any())
            {
                var result = new StringBuilder();
                foreach (var item in ocrLines)
                {
                    if (!string.IsNullOrWhiteSpace(item.Text))
                    {
                        result.Append(item.Text);
                    }

                    result.Append(Environment.NewLine);
                }
                this.fullText = result.ToString().TrimEnd('\r', '\n');
            }
        }

        /// <summary>
        /// Runs concurrently for different indexes. Only the add to ocrLines is locked, since words
        /// and shortWordGroupsArray are only read here. Items are taken in left-to-right order.
        /// </summary>
        private void InitializeLine(int lineIndex)
        {
            OcrLine ocrLine = new OcrLine();
            ocrLine.Page = this.Page;
            ocrLine.LineIndex = lineIndex;
            if (shortWordGroupsArray != null)
            {
                foreach (var item in shortWordGroupsArray.Where(c => c.Line == ocrLine.LineIndex).OrderBy(c => c.Region.Left))
                {
                    ocrLine.InnerShortGroups.Add(item);
                }
            }
            foreach (var word in this.words.Where((c) => c.Line == ocrLine.LineIndex).OrderBy((c) => c.Region.Left))
            {
                ocrLine.AddItem(word);
            }
            lock (this.ocrLines)
            {
                this.ocrLines.Add(ocrLine);
            }
        }

        /// <summary>
        /// Returns items whose region overlaps the given one at all. Filtered kinds query their
        /// base kind and then filter by text. All and any other unlisted kind give null, as do an
        /// empty source set and no match.
        /// </summary>
        public OcrItem[] GetItemsIntersect(Rectangle region, WordType wordType = WordType.Word)
        {
            if (IsFilteredWordType(wordType))
                return FilterByWordType(GetItemsIntersect(region, BaseOfFilteredWordType(wordType)), wordType);
            switch (wordType)
            {
                case WordType.LongGroup:
                    if (longWordGroupsArray == null || longWordGroupsArray.Length == 0)
                    {
                        return null;
                    }
                    var s = longWordGroupsArray.Where((v) => v.Region.IntersectsWith(region)).ToArray();
                    if (s.Length > 0)
                    {
                        return s;
                    }
                    break;
                case WordType.ShortGroup:
                    if (shortWordGroupsArray == null || shortWordGroupsArray.Length == 0)
                    {
                        return null;
                    }
                    var s2 = shortWordGroupsArray.Where((v) => v.Region.IntersectsWith(region)).ToArray();
                    if (s2.Length > 0)
                    {
                        return s2;
                    }
                    break;
                case WordType.Word:
                    if (this.words == null || this.words.Length == 0)
                    {
                        return null;
                    }
                    var s3 = this.words.Where((v) => v.Region.IntersectsWith(region)).ToArray();
                    if (s3.Length > 0)
                    {
                        return s3;
                    }
                    break;
            }
            return null;
        }
        /// <summary>
        /// An item counts only when it lies strictly inside a region, so one touching an edge is
        /// left out. Matches from several regions are pooled and duplicates are removed with
        /// Distinct. If the array checked for the chosen kind is null or empty, the whole call
        /// returns null; filtered kinds and All give an empty sequence.
        /// </summary>
        public IEnumerable<OcrItem> GetItemsAtRectangles(List<Rectangle> regions, WordType wordType)
        {
            List<OcrItem> result = new List<OcrItem>();
            foreach (var region in regions)
            {
                switch (wordType)
                {
                    case WordType.LongGroup:
                        if (longWordGroupsArray == null || longWordGroupsArray.Length == 0)
                        {
                            return null;
                        }
                        var s = longWordGroupsArray.Where((v) => v.Region.X > region.X && v.Region.Y > region.Y && v.Region.Right < region.Right && v.Region.Bottom < region.Bottom).ToArray();
                        if (s.Any())
                        {
                            result.AddRange(s);
                        }
                        break;
                    case WordType.ShortGroup:
                        if (shortWordGroupsArray == null || shortWordGroupsArray.Length == 0)
                        {
                            return null;
                        }
                        var s2 = shortWordGroupsArray.Where((v) => v.Region.X > region.X && v.Region.Y > region.Y && v.Region.Right < region.Right && v.Region.Bottom < region.Bottom).ToArray();
                        if (s2.Any())
                        {
                            result.AddRange(s2);
                        }
                        break;
                    case WordType.Word:
                        if (shortWordGroupsArray == null || shortWordGroupsArray.Length == 0)
                        {
                            return null;
                        }
                        var s3 = this.words.Where((v) => v.Region.X > region.X && v.Region.Y > region.Y && v.Region.Right < region.Right && v.Region.Bottom < region.Bottom).ToArray();
                        if (s3.Any())
                        {
                            result.AddRange(s3);
                        }
                        break;
                }
            }
            return result.Distinct();
        }

        public IEnumerable<OcrLine> GetLinesIntersect(Rectangle region)
        {
            // The sequence is lazy and reads ocrLines only when it is enumerated.
            return this.ocrLines.Where((v) => v.Region.IntersectsWith(region));
        }

        public IEnumerable<OcrLine> GetLinesAtRectangle(Rectangle region)
        {
            // Uses the same test as GetLinesIntersect: any overlap counts, not containment.
            return this.ocrLines.Where((v) => v.Region.IntersectsWith(region));
        }

        /// <summary>
        /// Picks one row from the per-line texts of GetItemsAtRectangle. Three rows or four rows
        /// both give index 1, while one or two rows give index 0. Returns null when nothing lies
        /// inside the region.
        /// </summary>
        public string GetTextAtMiddle(Rectangle region)
        {
            var l = this.GetItemsAtRectangle(region);
            if (l != null && l.Count > 0)
            {
                var middle = (int)MathExtensions.Round((decimal)l.Count / 2, 0, RoundingMode.Normal) - 1;
                if(l.Count == 2 || middle == -1)
                {
                    middle = 0;
                }
                return l[middle];

            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Joins the per-line texts with newlines. When nothing matches, the result is an empty
        /// string rather than null, since the list form never returns null.
        /// </summary>
        public string GetTextAtRectangle(Rectangle region)
        {
            string result = "";
            var l = this.GetItemsAtRectangle(region);
            if (l != null)
            {
                foreach (var item in l)
                {
                    if (result != String.Empty)
                    {
                        result += Environment.NewLine;
                    }
                    result += item;
                }
                return result;
            }
            return null;
        }

        /// <summary>
        /// Collects the words of every line whose Region lies fully inside the given one, edges
        /// included. The words are ordered by OriginalRegion.Left and grouped by Line in ascending
        /// order, and each group's texts are joined with single spaces, giving one string per line.
        /// GroupBy keeps the sorted order inside each group.
        /// </summary>
        public List<string> GetItemsAtRectangle(Rectangle region)
        {
            var result = new List<string>();
            foreach (var grouping in this.ocrLines.SelectMany(v => v.InnerItems, (v, x) => new { line = v, x }).Where(a => region.Contains(a.x.Region)).Select(a => a.x).OrderBy(c => c.OriginalRegion.Left)
                .GroupBy(c => c.Line).OrderBy(c=>c.Key))
            {
                StringBuilder sb = new StringBuilder();
                foreach (var item in grouping)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(" ");
                    }
                    sb.Append(item.Text);
                }
                result.Add(sb.ToString());
            }
            return result;
        }

        /// <summary>
        /// Blank per-line texts are skipped; null is returned only when no line matched at all.
        /// </summary>
        public string GetTextAtScaledRectangle(Rectangle region)
        {
            var l = this.GetItemsAtScaledRectangle(region);
            if (l != null && l.Any())
            {
                StringBuilder result = new StringBuilder();
                foreach (var item in l)
                {
                    if (!string.IsNullOrWhiteSpace(item))
                    {
                        if (result.Length > 0)
                        {
                            result.AppendLine();
                        }
                        result.Append(item);
                    }
                }

                return result.ToString();
            }
            return null;
        }

        /// <summary>
        /// Works like GetItemsAtRectangle(Rectangle), except that containment is tested on
        /// OriginalRegion instead of Region.
        /// </summary>
        public List<string> GetItemsAtScaledRectangle(Rectangle region)
        {
            var result = new List<string>();
            foreach (var grouping in this.ocrLines.SelectMany(v => v.InnerItems, (v, x) => new { line = v, x })
                .Where(a => region.Contains(a.x.OriginalRegion)).Select(a => a.x).OrderBy(c => c.OriginalRegion.Left)
                .GroupBy(c => c.Line).OrderBy(c => c.Key))
            {
                StringBuilder sb = new StringBuilder();
                foreach (var item in grouping)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(" ");
                    }
                    sb.Append(item.Text);
                }
                result.Add(sb.ToString());
            }
            return result;
        }

        /// <summary>
        /// Accepts an item only from a neighbouring line (line - 1 or line + 1) whose bottom
        /// matches the reference bottom within the tolerance. Items on the line itself return false
        /// here; callers match them with their own Line test.
        /// </summary>
        private bool CheckItem(Rectangle region, OcrItem item, int tolerance, int line)
        {
            if (item.Line != line - 1 && item.Line != line + 1)
            {
                return false;
            }

            if (item.Region.Bottom.IsSimilar(region.Bottom, tolerance))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// The reference region is the line's first word, and the tolerance is half its height.
        /// With ignoreRecognized, the whole page's short groups are searched for unrecognized ones
        /// on the line or on a neighbouring line with a matching bottom. Without it, the line's own
        /// InnerShortGroups are returned. Returns null when nothing is found.
        /// </summary>
        public OcrItem[] GetShortGroupsAtLine(int line, bool ignoreRecognized)
        {
            Rectangle region;
            int tolerance;
            var ocrLine = this.GetLine(line);
            if (ocrLine != null)
            {
                region = ocrLine.InnerItems[0].Region;
                tolerance = region.Height / 2;
                if (ocrLine != null)
                {
                    if (ignoreRecognized)
                    {
                        // This branch runs only when ignoreRecognized is true, so the test keeps
                        // groups whose Recognized is false.
                        var s = this.shortWordGroupsArray.Where((v) => v.Recognized == !ignoreRecognized && (v.Line == line || CheckItem(region,v,tolerance,line))).ToArray();
                        if (s.Any())
                        {
                            return s.ToArray();
                        }
                    }
                    else
                    {
                        var s2 = ocrLine.InnerShortGroups.Select((v) => v).ToArray();
                        if (s2.Any())
                        {
                            return s2.ToArray();
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Works like GetShortGroupsAtLine but over words, and both branches accept words from
        /// neighbouring lines with a matching bottom. ignoreRecognized also drops words already
        /// marked Recognized. A missing or empty line gives null.
        /// </summary>
        public OcrItem[] GetWordsGroupsAtLine(int line, bool ignoreRecognized)
        {
            Rectangle region;
            int tolerance;
            OcrLine ocrLine = GetLine(line);
            if (ocrLine != null && ocrLine.InnerItems.Any())
            {
                OcrItem ocrItem = ocrLine.InnerItems.First();
                region = ocrItem.Region;
                tolerance = region.Height / 2;
                if (ignoreRecognized)
                {
                    var s = words.Where((v) => v.Recognized == !ignoreRecognized && (v.Line == line || CheckItem(region, v, tolerance, line))).ToArray();
                    if (s.Any())
                    {
                        return s.ToArray();
                    }
                }
                else
                {
                    var s2 = words.Where((v) => v.Line == line || CheckItem(region, v, tolerance, line)).ToArray();
                    if (s2.Any())
                    {
                        return s2.ToArray();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns only the line's own words; ignoreRecognized keeps just those with Recognized
        /// false. Returns null for a missing line or no match.
        /// </summary>
        public OcrItem[] GetWordsAtLine(int line, bool ignoreRecognized)
        {
            var ocrLine = this.GetLine(line);
            if (ocrLine != null)
            {
                if (ignoreRecognized)
                {
                    var s = ocrLine.InnerItems.Where((v) => v.Recognized == !ignoreRecognized).ToArray();
                    if (s.Any())
                    {
                        return s.ToArray();
                    }
                }
                else
                {
                    var s2 = ocrLine.InnerItems.Select((v) => v).ToArray();
                    if (s2.Any())
                    {
                        return s2.ToArray();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Containment here includes edges. Filtered kinds recurse through this overload with the
        /// same flag. All concatenates words, short groups and long groups, treating a null from
        /// any kind as empty, and gives null when all are empty. With ignoreRecognized, only items
        /// whose Recognized is false are kept.
        /// </summary>
        public OcrItem[] GetItemsAtRectangle(Rectangle region, WordType wordType = WordType.Word, bool ignoreRecognized = false)
        {
            if (IsFilteredWordType(wordType))
                return FilterByWordType(GetItemsAtRectangle(region, BaseOfFilteredWordType(wordType), ignoreRecognized), wordType);
            if (wordType == WordType.All)
            {
                var all = new[] { WordType.Word, WordType.ShortGroup, WordType.LongGroup }.SelectMany(t => GetItemsAtRectangle(region, t, ignoreRecognized) ?? new OcrItem[0]).ToArray();
                return all.Any() ? all : null;
            }
            if (ignoreRecognized)
            {
                switch (wordType)
                {
                    case WordType.LongGroup:
                        if (longWordGroupsArray == null || longWordGroupsArray.Length == 0)
                        {
                            return null;
                        }
                        var s = longWordGroupsArray.Where((v) => v.Recognized == !ignoreRecognized && region.Contains(v.Region)).ToArray();
                        if (s.Any())
                        {
                            return s.ToArray();
                        }
                        break;
                    case WordType.ShortGroup:
                        if (shortWordGroupsArray == null || shortWordGroupsArray.Length == 0)
                        {
                            return null;
                        }
                        var s2 = shortWordGroupsArray.Where((v) => v.Recognized == !ignoreRecognized && region.Contains(v.Region)).ToArray();
                        if (s2.Any())
                        {
                            return s2.ToArray();
                        }
                        break;
                    case WordType.Word:
                        if (shortWordGroupsArray == null || shortWordGroupsArray.Length == 0)
                        {
                            return null;
                        }
                        var s3 = this.words.Where((v) => v.Recognized == !ignoreRecognized && region.Contains(v.Region)).ToArray();
                        if (s3.Any())
                        {
                            return s3.ToArray();
                        }
                        break;
                }

            }
            else
            {
                switch (wordType)
                {
                    case WordType.LongGroup:
                        if (longWordGroupsArray == null || longWordGroupsArray.Length == 0)
                        {
                            return null;
                        }
                        var s = longWordGroupsArray.Where((v) => region.Contains(v.Region)).ToArray();
                        if (s.Any())
                        {
                            return s.ToArray();
                        }

                        break;
                    case WordType.ShortGroup:
                        if (shortWordGroupsArray == null || shortWordGroupsArray.Length == 0)
                        {
                            return null;
                        }
                        var s2 = shortWordGroupsArray.Where((v) => region.Contains(v.Region)).ToArray();
                        if (s2.Any())
                        {
                            return s2.ToArray();
                        }
                        break;
                    case WordType.Word:
                        if (shortWordGroupsArray == null || shortWordGroupsArray.Length == 0)
                        {
                            return null;
                        }
                        var s3 = this.words.Where((v) => region.Contains(v.Region)).ToArray();
                        if (s3.Any())
                        {
                            return s3.ToArray();
                        }
                        break;
                }
            }
            return null;
        }

        private static bool IsFilteredWordType(WordType wordType)
        {
            return wordType == WordType.DigitWord || wordType == WordType.AlphaNumericWord || wordType == WordType.Number;
        }

        /// <summary>
        /// DigitWord filters short groups, the other filtered kinds filter words.
        /// </summary>
        private static WordType BaseOfFilteredWordType(WordType wordType)
        {
            return wordType == WordType.DigitWord ? WordType.ShortGroup : WordType.Word;
        }

        /// <summary>
        /// DigitWord: text with a digit; AlphaNumericWord: text with a letter or digit; Number: digits
        /// with separators and signs only. Null when nothing is left, as the region queries return.
        /// </summary>
        private static OcrItem[] FilterByWordType(OcrItem[] items, WordType wordType)
        {
            if (items == null)
                return null;
            Func<string, bool> keep;
            if (wordType == WordType.DigitWord)
                keep = text => text.Any(char.IsDigit);
            else if (wordType == WordType.AlphaNumericWord)
                keep = text => text.Any(char.IsLetterOrDigit);
            else
                keep = text => text.Any(char.IsDigit) && text.All(ch => char.IsDigit(ch) || ch == ',' || ch == '.' || ch == '-' || ch == '+');
            // Items with null text are dropped. For Number, "1,234.50" and "-12" pass, while "12a"
            // and a lone "-" fail.
            var result = items.Where(i => i.Text != null && keep(i.Text)).ToArray();
            return result.Length == 0 ? null : result;
        }

        /// <summary>
        /// A call with exactly two arguments binds here rather than to the overload with the
        /// optional flag, so it never filters by Recognized and All gives null. Bounds are
        /// inclusive, the same test as Rectangle.Contains.
        /// </summary>
        public OcrItem[] GetItemsAtRectangle(Rectangle region, WordType wordType)
        {
            if (IsFilteredWordType(wordType))
                return FilterByWordType(GetItemsAtRectangle(region, BaseOfFilteredWordType(wordType)), wordType);
            switch (wordType)
            {
                case WordType.LongGroup:
                    if (longWordGroupsArray == null || longWordGroupsArray.Length == 0)
                    {
                        return null;
                    }
                    var s = longWordGroupsArray.Where((v) => v.Region.X >= region.X && v.Region.Y >= region.Y &&
                                                             v.Region.Right <= region.Right && v.Region.Bottom <= region.Bottom).ToArray();
                    if (s.Any())
                    {
                        return s;
                    }
                    break;
                case WordType.ShortGroup:
                    if (shortWordGroupsArray == null || shortWordGroupsArray.Length == 0)
                    {
                        return null;
                    }
                    var s2 = shortWordGroupsArray.Where((v) => v.Region.X >= region.X && v.Region.Y >= region.Y &&
                                                                v.Region.Right <= region.Right && v.Region.Bottom <= region.Bottom).ToArray();
                    if (s2.Any())
                    {
                        return s2;
                    }
                    break;
                case WordType.Word:
                    if (shortWordGroupsArray == null || shortWordGroupsArray.Length == 0)
                    {
                        return null;
                    }
                    var s3 = this.words.Where((v) => v.Region.X >= region.X && v.Region.Y >= region.Y &&
                                                                v.Region.Right <= region.Right && v.Region.Bottom <= region.Bottom).ToArray();
                    if (s3.Any())
                    {
                        return s3;
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// Uses the same inclusive containment, tested against OriginalRegion. Filtered kinds and
        /// All are not handled and give null.
        /// </summary>
        public OcrItem[] GetItemsAtScaledRectangle(Rectangle region, WordType wordType)
        {
            switch (wordType)
            {
                case WordType.LongGroup:
                    if (longWordGroupsArray == null || longWordGroupsArray.Length == 0)
                    {
                        return null;
                    }
                    var s = longWordGroupsArray.Where((v) =>
                        v.OriginalRegion.X >= region.X && v.OriginalRegion.Y >= region.Y &&
                                                             v.OriginalRegion.Right <= region.Right &&
                                                             v.OriginalRegion.Bottom <= region.Bottom).ToArray();
                    if (s.Any())
                    {
                        return s;
                    }
                    break;
                case WordType.ShortGroup:
                    if (shortWordGroupsArray == null || shortWordGroupsArray.Length == 0)
                    {
                        return null;
                    }
                    var s2 = shortWordGroupsArray.Where((v) =>
                        v.OriginalRegion.X >= region.X && v.OriginalRegion.Y >= region.Y &&
                                                             v.OriginalRegion.Right <= region.Right &&
                                                             v.OriginalRegion.Bottom <= region.Bottom).ToArray();
                    if (s2.Any())
                    {
                        return s2;
                    }
                    break;
                case WordType.Word:
                    if (shortWordGroupsArray == null || shortWordGroupsArray.Length == 0)
                    {
                        return null;
                    }
                    var s3 = this.words.Where((v) =>
                        v.OriginalRegion.X >= region.X && v.OriginalRegion.Y >= region.Y &&
                                                             v.OriginalRegion.Right <= region.Right &&
                                                             v.OriginalRegion.Bottom <= region.Bottom).ToArray();
                    if (s3.Any())
                    {
                        return s3;
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// Only short groups get slack: each edge may stick out by 5 units, so with a region
        /// starting at X 100, a group starting at 95 still counts. Long groups and words use the
        /// plain inclusive test.
        /// </summary>
        public OcrItem[] GetItemsAtRectangleEqualAllowed(Rectangle region, WordType wordType = WordType.Word)
        {
            switch (wordType)
            {
                case WordType.LongGroup:
                    if (longWordGroupsArray == null || longWordGroupsArray.Length == 0)
                    {
                        return null;
                    }
                    var s = longWordGroupsArray.Where((v) => v.Region.X >= region.X && v.Region.Y >= region.Y &&
                                                         v.Region.Right <= region.Right && v.Region.Bottom <= region.Bottom).ToArray();
                    if (s.Any())
                    {
                        return s;
                    }
                    break;
                case WordType.ShortGroup:
                    if (shortWordGroupsArray == null || shortWordGroupsArray.Length == 0)
                    {
                        return null;
                    }
                    var tolerance = 5;
                    var s2 = shortWordGroupsArray.Where((v) => v.Region.X >= (region.X - tolerance) && v.Region.Y >= (region.Y - tolerance) &&
                                                               v.Region.Right <= (region.Right + tolerance) && v.Region.Bottom <= (region.Bottom + tolerance)).ToArray();
                    if (s2.Any())
                    {
                        return s2;
                    }
                    break;
                case WordType.Word:
                    if (shortWordGroupsArray == null || shortWordGroupsArray.Length == 0)
                    {
                        return null;
                    }
                    var s3 = this.words.Where((v) => v.Region.X >= region.X && v.Region.Y >= region.Y && v.Region.Right <= region.Right &&
                                                     v.Region.Bottom <= region.Bottom).ToArray();
                    if (s3.Any())
                    {
                        return s3;
                    }
                    break;
            }
            return null;
        }
        /// <summary>
        /// Returns a one-element array only when exactly one item of the kind lies inside the
        /// region; two or more matches, or none, give null.
        /// </summary>
        public OcrItem[] GetItemAtRectangle(Rectangle region, WordType wordType)
        {
            switch (wordType)
            {
                case WordType.LongGroup:
                    if (longWordGroupsArray == null || longWordGroupsArray.Length == 0)
                    {
                        return null;
                    }
                    var s = longWordGroupsArray.Where((v) => v.Region.X >= region.X && v.Region.Y >= region.Y &&
                                                             v.Region.Right <= region.Right && v.Region.Bottom <= region.Bottom).ToArray();
                    if (s.Any())
                    {
                        if (s.Count() > 1)
                            return null;

                        return s;
                    }
                    break;
                case WordType.ShortGroup:
                    if (shortWordGroupsArray == null || shortWordGroupsArray.Length == 0)
                    {
                        return null;
                    }
                    var s2 = shortWordGroupsArray.Where((v) => v.Region.X >= region.X && v.Region.Y >= region.Y &&
                                                                v.Region.Right <= region.Right && v.Region.Bottom <= region.Bottom).ToArray();
                    if (s2.Any())
                    {
                        if (s2.Count() > 1)
                            return null;

                        return s2;
                    }
                    break;
                case WordType.Word:
                    if (shortWordGroupsArray == null || shortWordGroupsArray.Length == 0)
                    {
                        return null;
                    }
                    var s3 = this.words.Where((v) => v.Region.X >= region.X && v.Region.Y >= region.Y &&
                                                                v.Region.Right <= region.Right && v.Region.Bottom <= region.Bottom).ToArray();
                    if (s3.Any())
                    {
                        if (s3.Count() > 1)
                            return null;
                        return s3;
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// Looks for exact rectangle equality in the words first, then the short groups, then the
        /// long groups; the first hit wins. A group with the same box as an existing word is
        /// therefore never returned.
        /// </summary>
        public OcrItem GetItemAtRectangle(Rectangle region)
        {
            OcrItem foundOcrItem;
            if (this.words != null)
            {
                foundOcrItem = this.words.FirstOrDefault((c) => c.Region == region);
                if (foundOcrItem != null)
                {
                    return foundOcrItem;
                }
            }
            if (this.shortWordGroupsArray != null)
            {
                foundOcrItem = this.shortWordGroupsArray.FirstOrDefault((c) => c.Region == region);
                if (foundOcrItem != null)
                {
                    return foundOcrItem;
                }
            }
            if (this.longWordGroupsArray != null)
            {
                foundOcrItem = this.longWordGroupsArray.FirstOrDefault((c) => c.Region == region);
                if (foundOcrItem != null)
                {
                    return foundOcrItem;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first non-null word whose Region contains the point; as in System.Drawing,
        /// the right and bottom edges count as outside.
        /// </summary>
        public OcrItem GetItemAtPoint(Point point)
        {
            if (this.words != null && this.words.Length > 0)
            {
                var s = this.words.Where((v) => v != null && v.Region.Contains(point));
                if (s.Any())
                {
                    return s.ElementAt(0);
                }
            }
            return null;
        }

        /// <summary>
        /// Works like GetItemAtPoint, but tests OriginalRegion.
        /// </summary>
        public OcrItem GetItemAtScaledPoint(Point point)
        {
            if (this.words != null && this.words.Length > 0)
            {
                var s = this.words.Where((v) => v != null && v.OriginalRegion.Contains(point));
                if (s.Any())
                {
                    return s.ElementAt(0);
                }
            }
            return null;
        }

        /// <summary>
        /// Through IOcrPage this tests Region rather than OriginalRegion, so it answers like
        /// GetItemAtPoint.
        /// </summary>
        IOcrItem IOcrPage.GetItemAtScaledPoint(Point point)
        {
            if (this.words != null && this.words.Length > 0)
            {
                return (
                    from v in this.words
                    where v != null
                    where v.Region.Contains(point)
                    select v).FirstOrDefault();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Resets both group lists and arrays, then normalises word text in place. Em dashes become
        /// hyphens, and text of the form DAT-x-Code with a one-character middle part becomes
        /// DAT-E-Code, so "DAT-F-Code" is rewritten while "DAT-EE-Code" is left alone. The groups
        /// are then built per line and sorted by line and left edge, since parallel adds arrive
        /// unordered.
        /// </summary>
        public void InitializeWordGroups()
        {
            this.ocrWordGroups = new List<OcrItem>();
            this.shortWordGroups = new List<OcrItem>();
            this.longWordGroupsArray = new OcrItem[0];
            this.shortWordGroupsArray = new OcrItem[0];
            if (this.words == null || this.words.Length == 0)
            {
                return;
            }
            foreach (var w in this.words)
            {
                if (!String.IsNullOrEmpty(w.Text))
                {
                    w.Text = w.Text.Replace("—", "-");
                    if (w.Text.StartsWith("DAT-") && w.Text.EndsWith("-Code"))
                    {
                        var splitText = w.Text.Split("-".ToCharArray());
                        // DatCode errors.
                        if (splitText.Length == 3 && splitText[0] == "DAT" && splitText[1].Length == 1 && splitText[2] == "Code")
                        {
                            w.Text = "DAT-E-Code";
                        }
                    }
                }
            }

            // Needs NumberofLines from FindOutLines; with 0 lines no groups are built and the
            // arrays stay empty.
            if (!Debugger.IsAttached)
            {
                Parallel.For(1, numberofLines + 1, CreateWordGroupForLine);
            }
            else
            {
                for (int i = 1; i <= numberofLines; i++)
                {
                    CreateWordGroupForLine(i);
                }
            }

            this.ocrWordGroups = (from x in this.ocrWordGroups orderby x.Line, x.Region.Left select x).ToList();
            this.shortWordGroups = (from x in this.shortWordGroups orderby x.Line, x.Region.Left select x).ToList();
            // The arrays are copies of the sorted lists, so later changes to the lists do not
            // reach them.
            this.longWordGroupsArray = this.ocrWordGroups.ToArray();
            this.shortWordGroupsArray = this.shortWordGroups.ToArray();
        }

        /// <summary>
        /// For each word of the line, left to right, a clone starts a group and is added to both
        /// lists as the same instance; a Recognized flag set on it through one list therefore shows
        /// in the other. A second clone then grows by joining the following words while each gap is
        /// at most space. Every grown state is added as a fresh clone to the short list while its
        /// text is under 32 characters, and to the long list while it is under 200. For three close
        /// words A, B and C, this yields A, A+B, A+B+C, B, B+C and C.
        /// </summary>
        private void CreateWordGroupForLine(int lineNo)
        {
            var lineWords =
                (from c in this.words where c.Line == lineNo orderby c.Region.Left select c).ToList();
            if (lineWords.Any())
            {
                // The cast applies to the average before the multiplication. An average height of
                // 40 gives 120, which is raised to the floor of 500; an average of 200 gives 600.
                int space = Math.Max((int)lineWords.Average((x) => x.Region.Height) * 3, 500);

                for (int i = 0; i < lineWords.Count; i++)
                {
                    var oWord = lineWords.ElementAt(i).Clone(false);

                    var sWord = oWord.Clone(false);

                    lock (ocrWordGroups)
                    {
                        this.ocrWordGroups.Add(oWord);
                    }

                    lock (shortWordGroups)
                    {
                        this.shortWordGroups.Add(oWord);
                    }

                    var index = i + 1;

                    var sufficientShort = false;

                    var sufficientLong = false;

                    var maximumShort = 32;

                    var maximumLong = 200;

                    do
                    {
                        if (lineWords.Count > index)
                        {
                            var n = lineWords.ElementAt(index).Clone(false);

                            // The gap is measured from the growing group's right edge, so each
                            // join moves the reference point forward.
                            if (n.Region.Left - sWord.Region.Right <= space)
                            {
                                sWord.Join(n);

                                if (!sufficientShort)
                                {
                                    if (sWord.Text.Length < maximumShort)
                                    {
                                        lock (shortWordGroups)
                                        {
                                            this.shortWordGroups.Add(sWord.Clone(false));
                                        }
                                    }
                                    else
                                    {
                                        // Reaching 32 characters stops only the short additions;
                                        // the loop continues until the long limit, a wide gap or
                                        // the end of the line.
                                        sufficientShort = true;
                                    }
                                }

                                if (!sufficientLong)
                                {
                                    if (sWord.Text.Length < maximumLong)
                                    {
                                        lock (ocrWordGroups)
                                        {
                                            this.ocrWordGroups.Add(sWord.Clone(false));
                                        }
                                    }
                                    else
                                    {
                                        sufficientLong = true;
                                    }
                                }
                            }
                            else
                            {
                                // A gap wider than space ends growth for both lists.
                                sufficientLong = true;
                            }
                        }
                        else
                        {
                            sufficientLong = true;
                        }

                        index++;

                    } while (!sufficientLong);
                }
            }
        }

        /// <summary>
        /// An empty page gets 0 lines. Otherwise the setter from OcrLineSetterFactory writes each
        /// word's Line, and the words are reordered by line and then left edge, an order ToQuickOcr
        /// relies on. NumberofLines becomes the highest line number, which can exceed the count of
        /// distinct lines when the numbering leaves gaps.
        /// </summary>
        public void FindOutLines()
        {
            if (this.Words == null || !this.Words.Any())
            {
                NumberofLines = 0;
                return;
            }
            Stopwatch sw = new Stopwatch();
            sw.Start();
            var lineSetter = OcrLineSetterFactory.Create();
            lineSetter.SetLines(this.Words);
            this.Words = this.Words.OrderBy((c) => c.Line).ThenBy((c) => c.Region.Left).ToArray();

            if (this.Words.Any())
            {
                NumberofLines = this.Words.Max((x) => x.Line);
            }
            sw.Stop();
        }

        /// <summary>
        /// Returns the short groups whose text contains the given text, using culture-sensitive
        /// IndexOf. The result is lazy, and null when text is null or empty or the groups were
        /// never built.
        /// </summary>
        public IEnumerable<OcrItem> GetPossibleRegions(string text)
        {
            if (!string.IsNullOrEmpty(text) && this.shortWordGroupsArray != null)
            {
                return this.shortWordGroupsArray.Where((v) => v.Text.IndexOf(text) > -1);
            }
            return null;
        }

        /// <summary>
        /// Copies the page settings and words into the quick form; the PictureZones list reference
        /// is shared, not copied.
        /// </summary>
        public SinglePageResultReaderQuick ToQuickOcr()
        {
            SinglePageResultReaderQuick quick = new SinglePageResultReaderQuick();
            quick.Page = this.page;
            quick.DpiX = this.dpiX;
            quick.DpiY = this.dpiY;
            quick.ImageHeight = this.imageHeight;
            quick.ImageWidth = this.imageWidth;
            quick.NumberofLines = this.numberofLines;
            if (words != null)
            {
                quick.Words = new OcrItemQuick[Words.Length];
                int c = 0;
                foreach (var item in words)
                {
                    quick.Words[c] = item.ToQuickOcr();
                    c++;
                }

                // Lines are cut wherever consecutive words change Line, so this needs words sorted
                // by line, as FindOutLines leaves them. Only lines that hold words appear.
                var lastLine = -1;
                var collection = new List<OcrLineQuick>();
                OcrLineQuick lineQuick = null;
                foreach (var item in quick.Words)
                {
                    if (lastLine != item.Line || lineQuick == null)
                    {
                        lineQuick = new OcrLineQuick();
                        lineQuick.Page = this.Page;
                        lineQuick.LineIndex = item.Line;
                        collection.Add(lineQuick);
                        lastLine = item.Line;
                    }
                    lineQuick.AddItem(item);
                }
                quick.OcrLines = collection;
            }
            quick.Orientation = this.orientation;
            quick.PictureZones = this.PictureZones;
            quick.SizeX = this.sizeX;
            quick.SizeY = this.sizeY;
            quick.XmlFile = this.xmlFile;
            return quick;
        }

        /// <summary>
        /// Drops the words, the short group list and the long group array. ocrWordGroups,
        /// shortWordGroupsArray and ocrLines keep their contents, and IsEmpty becomes true.
        /// </summary>
        public void Clear()
        {
            this.shortWordGroups = null;
            this.longWordGroupsArray = null;
            this.words = null;
        }

        public override string ToString()
        {
            return string.Format("Page: {0}, NumberofLines: {1}, DpiX: {2}, DpiY: {3}", this.page,
                this.numberofLines, this.dpiX, this.dpiY);
        }
    }
}
