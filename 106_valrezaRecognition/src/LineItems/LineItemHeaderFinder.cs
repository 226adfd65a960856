/*
 * Finds the column header labels of a line-item table on each OCR page and publishes them as
 * recognition results, which other line-item code then queries for column borders, header lines
 * and relative rows. Process walks the pages, and for each page that AutoCondition allows it uses
 * one of two searches: a match against learned header geometry (FindHeadersByStructure) or a
 * keyword search inside a computed region (FindHeadersMain, then FindHeaders, then
 * CompleteRestOfItems). It then calls SortHeaders and CreateResults, and PostAnalyze finally
 * repairs and adds labels. Candidates move from possibleResults through per-call dictionaries into
 * finalResults, finalItems and the per-page headerFields map by way of AddResult. Only the success
 * path of a search writes those results.
 */
namespace valreza.Recognition.LineItems
{
    using valreza.AF.Common;
    using valreza.AF.Common.Extensions;
    using valreza.AF.Common.Fuzzy;
    using valreza.AF.Common.PageOcr;
    using valreza.CaptureThis.Common.Extensions;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.HumanReadableRepresentation;
    using valreza.Recognition.Recognition.LineItems;
    using valreza.Recognition.Learning;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using valreza.Recognition.Attributes;
    using System.Drawing;
    using valreza.AF.Common.Attributes;
    using valreza.Recognition.Recognition.Regions;
    using System.Xml.Linq;
    using System.Text.RegularExpressions;
    using valreza.Learning.Core.Services.Keyword.KeywordRecognition;

    /// <summary>
    /// Finds the upper labels for every line item position
    /// </summary>
    [Serializable()]
    public class LineItemHeaderFinder : RecognitionBase
    {
        /// <summary>
        /// Candidate OCR items per configured field name, filled by the keyword search in
        /// FindHeaders. A field's list is only stored when its key is absent, so the dictionary
        /// must be cleared before each new page and before the retry, which Process and
        /// FindHeadersMain do.
        /// </summary>
        private Dictionary<string, List<OcrItem>> possibleResults = new Dictionary<string, List<OcrItem>>();
        /// <summary>
        /// Accepted header result per field name, filled by AddResult(OcrItem, ...) and pushed into
        /// the shared result store by CreateResults. ClearFinalResults marks its entries
        /// unrecognized before emptying it.
        /// </summary>
        public Dictionary<string, RecognitionResult> finalResults = new Dictionary<string, RecognitionResult>();
        /// <summary>
        /// OCR items already turned into header results; AddResult and RemoveResult keep it in step
        /// with finalResults.
        /// </summary>
        private List<OcrItem> finalItems = new List<OcrItem>();
        /// <summary>
        /// Result-count threshold set in FindHeaders: the number of header configurations, capped
        /// at 4. With six configurations it is 4, with three it is 3. A candidate set passes when
        /// it exceeds this, exceeds 2, or exceeds 1 with learning on.
        /// </summary>
        private int minCount = 0;
        /// <summary>
        /// Number of fields that have candidates on the current line and its adjacent lines in
        /// FindHeaders; it is compared with minCount before CompleteRestOfItems is tried.
        /// </summary>
        private int currentAndAroundCount = 0;
        /// <summary>
        /// Guards the one-time setup of regionBelow in Process, so its multiplicators are set on
        /// the first run that has header configurations and are kept after that.
        /// </summary>
        private bool initialized = false;
        private bool useTypicalRegion = false;
        private bool singleLine = false;
        /// <summary>
        /// Scales the height of regionBelow: Process sets HeightMultiplicator to 11 times this
        /// value, so 1 gives 11 and 2 gives 22.
        /// </summary>
        private int belowMultiplicator = 1;
        private bool allMandatoryMustExist = false;
        /// <summary>
        /// Keyword strategy for the first FindHeaders pass. FindHeaders tests the SafeKeywords,
        /// SoundexKeywords and Levensthein flags in that order and uses only the first one that is
        /// set; the retry always uses Levensthein.
        /// </summary>
        private valreza.Recognition.RecognitionStep fuzzyType = RecognitionStep.SafeKeywords;
        /// <summary>
        /// Replaced by a new GUID string at the start of every Process run that has header
        /// configurations and OCR results.
        /// </summary>
        private string learningIdentifier;
        private bool foundHeaders = false;
        /// <summary>
        /// Shared BelowField that builds both the exclusion region under NotBelowFields and the
        /// search region under BelowFields.
        /// </summary>
        private BelowField regionBelow = new BelowField();
        /// <summary>
        /// Per-line candidate lists built in the main loop of FindHeaders. It is null on the two
        /// shortcut paths, and then CompleteRestOfItems skips its hand-over step.
        /// </summary>
        private Dictionary<string, List<OcrItem>> tempResults = null;
        private bool learningMixedOrderOk = false;
        /// <summary>
        /// Defaults to true, so FindHeadersByStructure falls back to its same-order search when the
        /// geometric match finds too few fields.
        /// </summary>
        private bool learningSameOrderOk = true;
        private string linkName;
        private string[] notBelowFields;
        private string[] belowFields;
        /// <summary>
        /// One entry per header column to find. InitializeHeaderRegions replaces this array with
        /// only the entries that have a non-empty attached region, and that reduced array stays in
        /// place for later pages and later runs.
        /// </summary>
        private LineItemHeaderConfiguration[] headerConfiguration;
        private LineItemStructure headerStructure;
        /// <summary>
        /// Page number mapped to the header results found on that page. AddResult, CreateResults
        /// and PostAnalyze add to it, SortHeaders reorders it, and the border, line and structure
        /// queries read it.
        /// </summary>
        private Dictionary<int, List<RecognitionResult>> headerFields = new Dictionary<int, List<RecognitionResult>>();

        /// <summary>
        /// Names of the mandatory configurations. Initialize sets this once, while it is still
        /// null, and CreateResults then uses it to discard incomplete pages.
        /// </summary>
        private IEnumerable<string> mandatoryFields = null;

        /// <summary>
        /// Region strategy handed to FindHeaders: FindHeadersMain passes CreateRegion first and
        /// CreateRegionHeader on the retry. A strategy that returns Rectangle.Empty ends that
        /// attempt at once.
        /// </summary>
        private delegate Rectangle RegionDelegate(SinglePageResultReader singlePage);

        /// <summary>
        /// Returns the item name when one is set. Process also stores this text as the result name
        /// of its timing entry.
        /// </summary>
        public override string ToString()
        {
            if (!String.IsNullOrEmpty(ItemName))
                return ItemName;

            return base.ToString();
        }

        /// <summary>
        /// When set, CreateRegion shrinks a region that would span the whole page height, or that
        /// came out non-positive, to three quarters of the image height.
        /// </summary>
        [SerializeToScript]
        public bool UseTypicalRegion
        {
            get { return useTypicalRegion; }
            set { useTypicalRegion = value; }
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.StringConfiguration), "Main", "", "The name to be choosen in the Line item activity:", 3)]
        public string LinkName
        {
            get { return linkName; }
            set { linkName = value; }
        }

        /// <summary>
        /// In single-line mode SortHeaders moves labels from lower header lines up to the top of
        /// the first line, and LineCount reports one line for items whose name starts with Header.
        /// </summary>
        [ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.BooleanConfiguration), "Main", "", "Mehrzeilige erkennung auf einzeilige mappen:", 0)]
        [SerializeToScript]
        public bool SingleLine
        {
            get { return singleLine; }
            set { singleLine = value; }
        }

        /// <summary>
        /// Field names whose region below, built by regionBelow, excludes OCR items from the header
        /// search; SortOutWithRegionBelow applies it for each field found on the page.
        /// </summary>
        [SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        public string[] NotBelowFields
        {
            get { return notBelowFields; }
            set { notBelowFields = value; }
        }

        /// <summary>
        /// When set, CreateRegion searches only below the first of these fields that has a result
        /// on the page. CreateRegionHeader then returns Rectangle.Empty, so the fallback pass never
        /// runs.
        /// </summary>
        [SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        public string[] BelowFields
        {
            get { return belowFields; }
            set { belowFields = value; }
        }

        [ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.IntegerConfiguration), "Main", "Configuration", "Below Multiplicator:", 1)]
        [SerializeToScript]
        public int BelowMultiplicator
        {
            get { return belowMultiplicator; }
            set { belowMultiplicator = value; }
        }

        /// <summary>
        /// When true, CreateResults discards a page's headers if any mandatory field is missing;
        /// when false, only if all of them are missing.
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.BooleanConfiguration), "", "", "All mandatory fields must exist (true)?", 0)]
        public bool AllMandatoryMustExist
        {
            get { return allMandatoryMustExist; }
            set { allMandatoryMustExist = value; }
        }

        /// <summary>
        /// Gets the left border from the results.
        /// </summary>
        /// <returns></returns>
        internal int GetLeftBorderFrom(valreza.CaptureThis.Common.Recognition.LineItems.LineItemDataColumn column, int page)
        {
            // Takes the right edge of the nearest header that lies completely left of the column's
            // region on that page. For example, a column left edge of 400 with header right edges
            // 150, 380 and 600 gives 380. Returns 0 when the page has no headers or none lies to
            // the left.
            if (headerFields != null && headerFields.ContainsKey(page))
            {
                Rectangle rec = column.Region(page);

                //Get the right most element but on the left side
                IEnumerable<int> values = headerFields[page].Where(v => v.Region.Right < rec.Left).OrderByDescending(v => v.Region.Right).Select(v => v.Region.Right);
                if (values.Any())
                    return values.ElementAt(0);
            }

            return 0;
        }

        /// <summary>
        /// Gets the right border from the results.
        /// </summary>
        /// <returns></returns>
        internal int GetRightBorderFrom(valreza.CaptureThis.Common.Recognition.LineItems.LineItemDataColumn column, int page)
        {
            // Mirror of GetLeftBorderFrom: the left edge of the nearest header lying completely
            // right of the column. For example, a column right edge of 500 with header left edges
            // 300, 520 and 700 gives 520. Returns 0 when there is none.
            if (headerFields != null && headerFields.ContainsKey(page))
            {
                Rectangle rec = column.Region(page);

                //Get the left most element but on the right side
                IEnumerable<int> values = headerFields[page].Where(v => v.Region.Left > rec.Right).OrderBy(v => v.Region.Left).Select(v => v.Region.Left);
                if (values.Any())
                    return values.ElementAt(0);
            }

            return 0;
        }

        /// <summary>
        /// Gets the header field by name.
        /// </summary>
        /// <param name="fieldName">Name of the field.</param>
        /// <returns></returns>
        public RecognitionResult GetHeaderField(string fieldName, int page)
        {
            if (HeaderFields != null && HeaderFields.ContainsKey(page))
            {
                // Returns the first header result on the page with this item name, or null when
                // the page has no entry or no header matches.
                return HeaderFields[page].FirstOrDefault(c => c.ItemName == fieldName);
            }

            return null;
        }

        /// <summary>
        /// Gets the bottom border line.
        /// </summary>
        /// <returns></returns>
        public int GetBottomBorderLine(int page)
        {
            // Line index of the lowest header row on the page, or -1 when the page has no headers.
            if (HeaderFields != null && HeaderFields.ContainsKey(page) && HeaderFields[page].Count > 0)
            {
                return HeaderFields[page].Max(c => c.Line);
            }

            return -1;
        }

        /// <summary>
        /// Gets the bottom border search result.
        /// </summary>
        /// <returns></returns>
        public RecognitionResult GetBottomBorderResult(int page)
        {
            if (HeaderFields != null && HeaderFields.ContainsKey(page) && HeaderFields[page].Count > 0)
            {
                // Returns the first header whose bottom edge equals the largest bottom on the
                // page. On a tie the earliest entry in the list wins, which after SortHeaders is
                // the one with the smallest line index.
                return HeaderFields[page].FirstOrDefault(c => c.Region.Bottom == HeaderFields[page].Max(x => x.Region.Bottom));
            }

            return null;
        }

        /// <summary>
        /// Gets the bottom border.
        /// </summary>
        /// <returns></returns>
        public int GetBottomBorder(int page)
        {
            // Largest bottom coordinate among the page's headers, or -1 when there are none.
            // CreateResults stores this value as the page's HeaderBottom variable.
            if (HeaderFields != null && HeaderFields.ContainsKey(page) && HeaderFields[page].Count > 0)
            {
                return HeaderFields[page].Max(c => c.Region.Bottom);
            }

            return -1;
        }

        /// <summary>
        /// Sets fuzzyType. Only the first FindHeaders pass reads it; the retry in FindHeadersMain
        /// always uses Levensthein.
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.EnumConfiguration), "", "", "Please choose the fuzzy algorithm (like not implemented):", 0)]
        public valreza.Recognition.RecognitionStep FuzzySerachType
        {
            get { return fuzzyType; }
            set { fuzzyType = value; }
        }

        /// <summary>
        /// The header-field cleanup only runs when the page key is present. RemoveResult2 uses the
        /// same check.
        /// </summary>
        private void RemoveResult(string fieldName, OcrItem item)
        {
            // Drops the field from finalResults and the item from finalItems. The header entry is
            // matched by reference through LinkedOcrItem, so only a result created from this exact
            // item is removed.
            finalResults.Remove(fieldName);
            finalItems.Remove(item);

            //Remove header field
            if (headerFields.ContainsKey(item.Page))
            {
                RecognitionResult headerField = headerFields[item.Page].FirstOrDefault(c => c.LinkedOcrItem == item);

                if (headerField != null)
                {
                    headerFields[item.Page].Remove(headerField);
                }
            }
        }

        /// <summary>
        /// Performs the same steps as RemoveResult. PostAnalyze calls this one when it renames a
        /// position label or drops a unit-price label.
        /// </summary>
        private void RemoveResult2(string fieldName, OcrItem item)
        {
            finalResults.Remove(fieldName);
            finalItems.Remove(item);

            //Remove header field
            if (headerFields.ContainsKey(item.Page))
            {
                RecognitionResult headerField = headerFields[item.Page].FirstOrDefault(c => c.LinkedOcrItem == item);

                if (headerField != null)
                {
                    headerFields[item.Page].Remove(headerField);
                }
            }
        }

        /// <summary>
        /// Converts the OCR item into a fixed result with confidence 100 and files it in
        /// finalResults, in finalItems and in the headerFields list of its page. With overwrite
        /// false an existing finalResults entry is kept, but the new result is still appended to
        /// headerFields.
        /// </summary>
        private void AddResult(OcrItem result, string fieldName, bool overwrite)
        {
            RecognitionResult temp = result.ToRecognitionResult(fieldName, 100, RecognitionType.Fix, this.Identifier);

            if (!finalResults.ContainsKey(fieldName))
            {
                finalResults.Add(fieldName, temp);
            }
            else if (overwrite)
            {
                finalResults[fieldName] = temp;
            }

            if (!finalItems.Contains(result))
            {
                finalItems.Add(result);
            }

            if (!headerFields.ContainsKey(result.Page))
            {
                headerFields.Add(result.Page, new List<RecognitionResult>());
            }

            headerFields[result.Page].Add(temp);
        }

        [SerializeToScript]
        public LineItemHeaderConfiguration[] HeaderConfiguration
        {
            get { return headerConfiguration; }
            set { headerConfiguration = value; }
        }

        public string LearningIdentifier
        {
            get { return learningIdentifier; }
            set { learningIdentifier = value; }
        }


        /// <summary>
        /// Gets the relative headers with key of relative index an value of recocnition result.
        /// </summary>
        public Dictionary<int, RecognitionResult[]> GetRelativeHeaders(int page)
        {
            if (headerFields.ContainsKey(page) && headerFields[page].Count > 0)
            {
                Dictionary<int, RecognitionResult[]> results = new Dictionary<int, RecognitionResult[]>();

                int count = 1;
                foreach (IGrouping<int, RecognitionResult> group in headerFields[page].GroupBy(c => c.Line))
                {
                    results.Add(count, group.ToArray());
                    count++;
                }

                return results;
            }

            return null;
        }

        public LineItemStructure HeaderStructure
        {
            get { return headerStructure; }
            set { headerStructure = value; }
        }

        public void InitializeHeaderStructure(int page)
        {
            // Does nothing without a structure or a header map. Otherwise it anchors the
            // structure's relative rectangle at the top of the highest header on the page and
            // registers each header of the page as a cell.
            if (headerStructure == null || headerFields == null)
                return;

            if (headerFields.ContainsKey(page) && headerFields[page].Count > 0)
            {
                int top = headerFields[page].Min(c => c.Region.Top);

                headerStructure.RelativeRect = new Rectangle(0, top, 10, 10);

                foreach (RecognitionResult result in headerFields[page])
                {
                    headerStructure.AddCellConfiguration(result, true, true);
                }
            }
        }

        public int GetRelativeLine(int page, string fieldName)
        {
            if (headerFields.ContainsKey(page) && headerFields[page].Count > 0)
            {
                RecognitionResult result = headerFields[page].FirstOrDefault(c => c.ItemName == fieldName);

                if (result != null)
                {
                    IEnumerable<int> lines = headerFields[page].Select(c => c.Line).Distinct();
                    var orderedLines = lines.OrderBy(v => v);
                    for (int i = 0; i < orderedLines.Count(); i++)
                    {
                        if (result.Line == orderedLines.ElementAt(i))
                        {
                            return i;
                        }
                    }

                    return lines.Count();
                }
            }

            return 0;
        }

        /// <summary>
        /// Minimums the line.
        /// </summary>
        /// <returns></returns>
        public int MinLine(int page)
        {
            // Lowest line index among the page's headers, or 0 when there are none.
            if (headerFields.ContainsKey(page) && headerFields[page].Count > 0)
            {
                IEnumerable<int> lines = headerFields[page].Select(c => c.Line).Distinct();
                return lines.Min();
            }

            return 0;
        }

        /// <summary>
        /// Maxes the line.
        /// </summary>
        /// <returns></returns>
        public int MaxLine(int page)
        {
            // Highest line index among the page's headers, or 0 when there are none.
            if (headerFields.ContainsKey(page) && headerFields[page].Count > 0)
            {
                IEnumerable<int> lines = headerFields[page].Select(c => c.Line).Distinct();
                return lines.Max();
            }

            return 0;
        }

        /// <summary>
        /// Lines the count.
        /// </summary>
        /// <returns></returns>
        public int LineCount(int page)
        {
            if (headerFields.ContainsKey(page) && headerFields[page].Count > 0)
            {
                // In single-line mode, an item whose name starts with Header reports one line.
                // This matches SortHeaders, which moves such headers onto the top of the first
                // line.
                if (singleLine && this.ItemName.StartsWith("Header"))
                    return 1;

                IEnumerable<int> lines = headerFields[page].Select(c => c.Line).Distinct();
                return lines.Count();
            }

            return 0;
        }

        /// <summary>
        /// Creates the region header.
        /// </summary>
        /// <returns></returns>
        private Rectangle CreateRegionHeader(SinglePageResultReader singlePage)
        {
            // Fallback band used by the retry in FindHeadersMain: full width, starting at a
            // quarter of the image height, with a height of one fifth. For example, a 1400 by 2000
            // image gives (0, 500, 1400, 400). With BelowFields configured it returns
            // Rectangle.Empty, so FindHeaders stops the retry.
            if (belowFields != null)
            {
                return Rectangle.Empty;
            }

            return new Rectangle(0, singlePage.ImageHeight / 4, singlePage.ImageWidth, singlePage.ImageHeight / 5);
        }

        /// <summary>
        /// Sorts out the region below the given keywords.
        /// </summary>
        /// <param name="items"></param>
        /// <param name="singlePage"></param>
        /// <returns></returns>
        private IEnumerable<OcrItem> SortOutWithRegionBelow(IEnumerable<OcrItem> items, SinglePageResultReader singlePage)
        {
            // For each listed field that has a result on this page, removes the items that
            // intersect the region regionBelow builds under that result. The filters stack lazily
            // on the sequence, and the caller materialises them with ToArray.
            if (notBelowFields != null)
            {
                foreach (string fieldName in notBelowFields)
                {
                    RecognitionResult result = _results.GetResult(fieldName, singlePage.Page);
                    if (result != null)
                    {
                        Rectangle region = regionBelow.CreateRectangle(result);
                        if (Testmode)
                        {
                            AddDetail("Cannot be in following region (below " + fieldName, region, null, singlePage.Page);
                        }

                        // The variable region is declared inside the loop, so each lambda keeps
                        // its own rectangle even though the query runs later.
                        items = items.Where(v => !v.Region.IntersectsWith(region));
                    }
                }
            }

            return items;
        }

        /// <summary>
        /// Creates the region, where the line items are typically located
        /// -> Search for gross value
        /// -> Search for rec city
        /// -> Search for referenz no
        /// -> Middle to bottom
        /// </summary>
        /// <returns></returns>
        private Rectangle CreateRegion(SinglePageResultReader singlePage)
        {
            // With BelowFields set, the first field that has a result on this page decides the
            // region. Rectangle.Empty is returned when none does, which makes FindHeaders give up
            // on this pass.
            if (belowFields != null)
            {
                foreach (string field in belowFields)
                {
                    RecognitionResult result = _results.GetResult(field, singlePage.Page);

                    if (result != null)
                    {
                        Rectangle region = regionBelow.CreateRectangle(result);
                        // For this one item name, the region under the label is cut off at the top
                        // of the Arbeitslohn result when that result starts below the label and
                        // IsSimilar with 2000 accepts the gap. Items from that result downward are
                        // then not searched.
                        if (this.ItemName == "Header Nebenkosten (unter Label)")
                        {
                            RecognitionResult lohn = _results.GetResult("Arbeitslohn", singlePage.Page);
                            if (lohn != null && lohn.Region.Top > result.Region.Bottom && result.Region.Bottom.IsSimilar(lohn.Region.Top, 2000))
                            {
                                region = new Rectangle(region.X, region.Y, region.Width, lohn.Region.Top - result.Region.Bottom);
                            }

                        }
                        return region;
                        
                    }
                }
                
                return Rectangle.Empty;
            }

            // Without BelowFields, the region lies between other fields of the document. Its
            // bottom y1 is the top of the gross amount when that amount is on this page, else the
            // image height. Its top y2 is the bottom of RecCity, else 1.
            RecognitionResult gross = _results.GetResult("Gross");
            RecognitionResult recCity = _results.GetResult("RecCity");
            RecognitionResult invoiceNo = _results.GetResult("InvoiceNo");
            RecognitionResult invoiceDate = _results.GetResult("InvoiceDate");

            int y1 = singlePage.ImageHeight;

            if (gross != null)
            {
                if (singlePage.Page == gross.Page)
                {
                    y1 = gross.Region.Top;
                }
            }

            int y2 = 1;

            if (recCity != null)
                y2 = recCity.Region.Bottom;

            // InvoiceNo and InvoiceDate can move the top down only when a gross amount set the
            // bottom: their bottom must lie between y2 and y1, and y1 must differ from the image
            // height. For example, gross top 1500, RecCity bottom 400 and invoice number bottom
            // 450 give y2 = 450.
            if (invoiceNo != null)
            {
                if (invoiceNo.Region.Bottom > y2 && invoiceNo.Region.Bottom < y1 && y1 != singlePage.ImageHeight)
                {
                    y2 = invoiceNo.Region.Bottom;
                }
            }

            if (invoiceDate != null)
            {
                if (invoiceDate.Region.Bottom > y2 && invoiceDate.Region.Bottom < y1 && y1 != singlePage.ImageHeight)
                {
                    y2 = invoiceDate.Region.Bottom;
                }
            }

            // For example, y1 = 1500 and y2 = 450 give a height of 1051. A non-positive height,
            // where the top lies below the bottom, falls back to three quarters of the image with
            // UseTypicalRegion and to the full height otherwise. A full-height region is also cut
            // to three quarters with UseTypicalRegion.
            int height = y1 - y2 + 1;

            if (height < 1)
            {
                if (useTypicalRegion)
                {
                    height = singlePage.ImageHeight / 4 * 3;
                }
                else
                {
                    height = singlePage.ImageHeight;

                }
            }
            else if (height == singlePage.ImageHeight)
            {
                if (useTypicalRegion)
                {
                    height = singlePage.ImageHeight / 4 * 3;
                }
            }

            // A region still as tall as the page loses its last eighth, except for one item name.
            // For example, no gross amount and no RecCity on a 2000 px image give y2 = 1 and
            // height 2000, so the result is (1, 1, width, 1750). With UseTypicalRegion it is (1,
            // 1, width, 1500).
            if (height == singlePage.ImageHeight)
            {
                if (this.ItemName == "Header Ersatzteile (nicht unter lack/Al) DAT3")
                {
                    return new Rectangle(1, y2, singlePage.ImageWidth, height);
                }

                return new Rectangle(1, y2, singlePage.ImageWidth, height - height / 8);
            }
            else
            {
                return new Rectangle(1, y2, singlePage.ImageWidth, height);
            }
        }

        /// <summary>
        /// Picks one candidate by the configuration's placement rule. Position fields and
        /// TakeMaxLeft take the leftmost item, TakeMaxRight takes the rightmost, and any other
        /// configuration gets null. On a tied edge the first item in sequence order wins. The
        /// chosen item is flagged FoundHeaderSpecial, which CompleteRestOfItems checks before
        /// handing it to another field.
        /// </summary>
        private OcrItem GetItemByConfig(LineItemHeaderConfiguration config, IEnumerable<OcrItem> items)
        {
            if (config.IsPositionField)
            {
                OcrItem item = items.FirstOrDefault(c => c.Region.Left == items.Min(x => x.Region.Left));

                if (item != null && items.Any())
                {
                    item.FoundHeaderSpecial = true;
                }

                return item;
            }
            else if (config.TakeMaxLeft)
            {
                OcrItem item = items.FirstOrDefault(c => c.Region.Left == items.Min(x => x.Region.Left));

                if (item != null && items.Any())
                {
                    item.FoundHeaderSpecial = true;
                }

                return item;
            }
            else if (config.TakeMaxRight)
            {
                OcrItem item = items.FirstOrDefault(c => c.Region.Right == items.Max(x => x.Region.Right));

                if (item != null && items.Any())
                {
                    item.FoundHeaderSpecial = true;
                }

                return item;
            }

            return null;
        }

        /// <summary>
        /// Finds the headers main.
        /// </summary>
        /// <param name="singlePage">The single page.</param>
        /// <returns></returns>
        private bool FindHeadersMain(SinglePageResultReader singlePage)
        {
            // The first pass uses CreateRegion and the configured keyword strategy. On failure,
            // Initialize clears finalItems and finalResults, and possibleResults is emptied,
            // because FindHeaders only stores a field's candidates when the key is absent and
            // would otherwise reuse the first pass's lists. The retry then searches the fixed band
            // of CreateRegionHeader with Levensthein.
            if (FindHeaders(singlePage, CreateRegion, fuzzyType))
            {
                //We found final results with the given results ...
                return true;
            }
            else
            {
                Initialize();

                //Try again with other regions, maybe we find the final results
                possibleResults.Clear();

                if (FindHeaders(singlePage, CreateRegionHeader, RecognitionStep.Levensthein))
                {
                    //We found final results with the given results ...
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Sorts out the custom.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <param name="singlePage">The single page.</param>
        /// <returns></returns>
        private IEnumerable<OcrItem> SortOutWithCustom(IEnumerable<OcrItem> items, SinglePageResultReader singlePage)
        {
            // Applies only to the item named Header Ersatzteile. Items that intersect a region
            // three heights tall below the first page result whose name starts with
            // Pos_Label_Lackierung are dropped. Other items, pages without results and pages
            // without such a label pass through unchanged.
            if (this.ItemName != "Header Ersatzteile")
                return items;

            if (!Results.PageResults.ContainsKey(singlePage.Page))
                return items;

            RecognitionResult result = Results.PageResults[singlePage.Page].Values.FirstOrDefault(c => c.ItemName.StartsWith("Pos_Label_Lackierung"));

            BelowField belowField = new BelowField();
            belowField.HeightMultiplicator = 3;

            if (result != null)
            {
                Rectangle region = belowField.CreateRectangle(result);

                if (Testmode)
                {
                    AddDetail("Cannot be in following region (below " + result.ItemName, region, null, singlePage.Page);
                }
                items = items.Where(v => !v.Region.IntersectsWith(region));
            }

            return items;
        }

        /// <summary>
        /// Finds the headers.
        /// </summary>
        /// <param name="singlePage">The single page.</param>
        /// <returns></returns>
        private bool FindHeaders(SinglePageResultReader singlePage, RegionDelegate regionDel, valreza.Recognition.RecognitionStep fuzzy)
        {
            // Clearing tempResults here makes the two shortcut paths below reach
            // CompleteRestOfItems without per-line candidate lists.
            tempResults = null;
            Dictionary<string, OcrItem> tempFinalResults;

            Rectangle region = regionDel(singlePage);

            if (region == Rectangle.Empty)
                return false;

            currentAndAroundCount = 0;
            // The counters are reset on every call because the acceptance tests here and the
            // commit threshold in CompleteRestOfItems read them.
            minCount = this.headerConfiguration.Length;
            if (minCount > 3)
                minCount = 4;

            if (Testmode)
            {
                AddDetail("Created region for header results on page " + singlePage.Page.ToString(), region, null, singlePage.Page);
            }

            if (headerConfiguration == null)
                return false;

            // Short word groups inside the region form the candidate pool. Both sort-out filters
            // run before any keyword matching, so excluded items can never become candidates.
            OcrItem[] items = singlePage.GetItemsAtRectangle(region, WordType.ShortGroup, true);
            if (items != null)
            {
                items = SortOutWithRegionBelow(items, singlePage).ToArray();
                items = SortOutWithCustom(items, singlePage).ToArray();

                foreach (LineItemHeaderConfiguration headerConfig in headerConfiguration)
                {
                    // Configurations without a field name are skipped.
                    if (!String.IsNullOrEmpty(headerConfig.FieldName))
                    {
                        List<OcrItem> foundItems = null;

                        // The strategy flags are checked in order, so a value with several flags
                        // uses the first of SafeKeywords, SoundexKeywords and Levensthein. A value
                        // with none of them leaves the list empty.
                        if ((fuzzy & RecognitionStep.SafeKeywords) == RecognitionStep.SafeKeywords)
                        {
                            foundItems = GetSafeKeywords(headerConfig.TableName, KeywordType.Word, items, headerConfig.FieldValues);
                        }
                        else if ((fuzzy & RecognitionStep.SoundexKeywords) == RecognitionStep.SoundexKeywords)
                        {
                            foundItems = GetSoundexKeywords(headerConfig.TableName, KeywordType.Word, items, headerConfig.FieldValues);
                        }
                        else if ((fuzzy & RecognitionStep.Levensthein) == RecognitionStep.Levensthein)
                        {
                            foundItems = GetLevenstheinKeywords(headerConfig.TableName, KeywordType.Word, items, 69, headerConfig.FieldValues);
                        }

                        if (foundItems == null)
                        {
                            foundItems = new List<OcrItem>();
                        }

                        // Candidates whose text ends in ".:" are dropped. Only the first
                        // configuration with a given field name stores its list.
                        if (!possibleResults.ContainsKey(headerConfig.FieldName))
                        {
                            possibleResults.Add(headerConfig.FieldName, foundItems.Where(c => !c.Text.EndsWith(".:")).ToList());
                        }
                    }
                }
            }
            else
            {
                return false;
            }

            if (Testmode)
            {
                if (possibleResults.Count > 0)
                {
                    RecognitionObjectProcessingDetail detail = AddDetail("Possible results:", null);
                    foreach (KeyValuePair<string, List<OcrItem>> result in possibleResults)
                    {
                        AddDetail("Possible results " + result.Key, result.Value.ToArray(), detail, singlePage.Page);
                    }

                }
            }

            // fieldLines holds the distinct candidate lines, so its count equals the number of
            // line groups in fieldItems, and the downward scan uses it as its bound.
            IEnumerable<int> fieldLines = possibleResults.SelectMany(v => v.Value, (v, c) => c.Line).Distinct().OrderBy(c => c);
            // This local list of mandatory field names shadows the field of the same name and is
            // built from the current configuration on every call.
            IEnumerable<string> mandatoryFields = headerConfiguration.Where(v => v.Mandatory).Select(v => v.FieldName);

            //Take the corresponding line
            var fieldItems = possibleResults.SelectMany(v => v.Value, (v, c) => new { Item = c, Key = v.Key }).OrderBy(c => c.Item.Line).GroupBy(c => c.Item.Line);
            // fieldItems pairs every candidate with its field name and groups the pairs by OCR
            // line in ascending order; dynamic reads the anonymous pairs. First shortcut: among
            // lines with a mandatory field's candidate, if the busiest has more than 3 candidates,
            // the first line in fieldItems with that many is taken whole when every candidate is a
            // different item for a different field. For example, one candidate each for four
            // fields A to D gives 4 and is accepted; two candidates for D leave only 3 distinct
            // keys, so it is skipped.
            if (fieldItems.Any(x=>x.Where(y=>mandatoryFields.Contains(y.Key)).Any()))
            {
                IEnumerable<IGrouping<int, dynamic>> fieldItemsNotEmpty = fieldItems.Where(x => x.Where(y => mandatoryFields.Contains(y.Key)).Any());

                if (fieldItemsNotEmpty.Any())
                { 
                    int maxValues = fieldItemsNotEmpty.Max(c => c.Count());
                    if (maxValues > 3)
                    {
                        IGrouping<int, dynamic> currentLineFields = fieldItems.Where(c => c.Count() == maxValues).ElementAt(0);

                        if (currentLineFields.Select(c => c.Item).Distinct().Count() == maxValues && currentLineFields.Select(c => c.Key).Distinct().Count() == maxValues)
                        {
                            tempFinalResults = new Dictionary<string, OcrItem>();

                            foreach (dynamic dic in currentLineFields)
                            {
                                // The distinct-key check above guarantees that Add never meets a
                                // duplicate key here.
                                tempFinalResults.Add(dic.Key, dic.Item);
                            }

                            //Add the rest of the items
                            IEnumerable<OcrItem> restOfTheFields = singlePage.OcrLines[currentLineFields.Key - 1].InnerItems.Where(v => currentLineFields.Where(c => c.Item == v).Count() == 0);

                            // currentAndAroundCount records the accepted count.
                            // CompleteRestOfItems then extends the set and decides whether to
                            // commit it.
                            currentAndAroundCount = maxValues;

                            if (CompleteRestOfItems(tempFinalResults, singlePage))
                                return true;
                        }
                    }
                }
            }

            //Take the line with the most matches
            if (fieldItems.Any())
            {
                // Second shortcut: the same rule as above, applied to all lines without regard to
                // mandatory fields.
                int maxValues = fieldItems.Max(c => c.Count());
                if (maxValues > 3)
                {
                    IGrouping<int, dynamic> currentLineFields = fieldItems.Where(c => c.Count() == maxValues).ElementAt(0);

                    if (currentLineFields.Select(c => c.Item).Distinct().Count() == maxValues && currentLineFields.Select(c => c.Key).Distinct().Count() == maxValues)
                    {
                        tempFinalResults = new Dictionary<string, OcrItem>();

                        foreach (dynamic dic in currentLineFields)
                        {
                            tempFinalResults.Add(dic.Key, dic.Item);
                        }

                        //Add the rest of the items
                        IEnumerable<OcrItem> restOfTheFields = singlePage.OcrLines[currentLineFields.Key - 1].InnerItems.Where(v => currentLineFields.Where(c => c.Item == v).Count() == 0);

                        currentAndAroundCount = maxValues;

                        if (CompleteRestOfItems(tempFinalResults, singlePage))
                            return true;
                    }
                }
            }

            // Main loop state: w is the index of the current line group, j is its line index, and
            // i is the line index of a neighbouring group.
            int i = 0;
            int j = 0;
            int w = 0;

            int counter = fieldLines.Count();

            int tempCount = 0;

            // Each line group is tried in ascending order until CompleteRestOfItems accepts one. A
            // group must hold candidates of at least two different fields.
            foreach (var groupLine in fieldItems)
            {

                List<string> lineFieldNames = groupLine.Select(c => c.Key).Distinct().ToList();
                tempCount = lineFieldNames.Count();

                currentAndAroundCount = tempCount;

                //The accuracy must be min. 49.9%
                if (tempCount > 1)
                {
                    // tempResults gets an empty list for every configured field. Every candidate
                    // key comes from a configuration's FieldName, so the indexed Add calls below
                    // always find their key.
                    tempResults = new Dictionary<string, List<OcrItem>>();
                    tempFinalResults = new Dictionary<string, OcrItem>();

                    //Initialize the temporarry results as list 
                    foreach (LineItemHeaderConfiguration config in headerConfiguration)
                    {
                        if (!tempResults.ContainsKey(config.FieldName))
                        {
                            tempResults.Add(config.FieldName, new List<OcrItem>());
                        }
                    }

                    j = groupLine.Key;

                    foreach (dynamic dic in groupLine)
                    {
                        tempResults[dic.Key].Add(dic.Item);
                    }

                    //Look upwards
                    if (w > 0)
                    {
                        // When the previous group is the line directly above, its candidates for
                        // fields missing on this line are added, so a header split over two rows
                        // contributes both.
                        i = fieldItems.ElementAt(w - 1).Key;

                        if (i == j - 1)
                        {
                            IEnumerable<dynamic> notFoundDictionaries = fieldItems.ElementAt(w - 1).Where(c => !lineFieldNames.Contains(c.Key));

                            foreach (dynamic dic in notFoundDictionaries)
                            {
                                tempResults[dic.Key].Add(dic.Item);
                            }
                        }
                    }

                    //Look downwwards
                    bool again = false;
                    int x = 1;
                    while (!again)
                    {
                        if (counter > w + x)
                        {
                            i = fieldItems.ElementAt(w + x).Key;

                            if (i == j + x)
                            {
                                var dictionaries = fieldItems.ElementAt(w + x);

                                if (dictionaries.Any())
                                {
                                    foreach (dynamic dic in dictionaries)
                                    {
                                        tempResults[dic.Key].Add(dic.Item);
                                    }
                                }
                                else
                                {
                                    again = true;
                                }
                            }
                            else
                            {
                                again = true;
                            }
                        }
                        else
                        {
                            again = true;
                        }

                        x++;
                    }

                    // Number of fields that ended up with any candidate across the collected
                    // lines.
                    currentAndAroundCount = tempResults.Count(c => c.Value.Any());

                    LineItemHeaderConfiguration headerConfig = null;

                    // The first pass picks one item per field. A candidate whose right edge
                    // IsSimilar, with 20, to an existing result of the same field name wins;
                    // otherwise the placement rule of GetItemByConfig decides. In both cases an
                    // item already taken by another field is refused.
                    foreach (KeyValuePair<string, List<OcrItem>> pair in tempResults)
                    {
                        if (pair.Value.Count > 0)
                        {
                            headerConfig = headerConfiguration.FirstOrDefault(c => c.FieldName == pair.Key);
                            List<OcrItem> ocrItems = pair.Value;

                            RecognitionResult result = _results.GetResult(headerConfig.FieldName);

                            if (result != null)
                            {
                                OcrItem foundItem = ocrItems.FirstOrDefault(c => c.Region.Right.IsSimilar(result.Region.Right, 20));

                                if (foundItem != null)
                                {
                                    if (tempFinalResults.Where(c => c.Value == foundItem).Count() == 0)
                                    {
                                        tempFinalResults.Add(pair.Key, foundItem);
                                    }
                                }
                            }

                            if (!tempFinalResults.ContainsKey(pair.Key))
                            {
                                OcrItem nextItem = GetItemByConfig(headerConfig, pair.Value);

                                if (nextItem != null)
                                {
                                    if (tempFinalResults.Where(c => c.Value == nextItem).Count() == 0)
                                    {
                                        tempFinalResults.Add(pair.Key, nextItem);
                                    }
                                }
                            }
                        }
                    }

                    // Second pass: fields still without an item take their first candidate not yet
                    // used by another field, in list order, which is the current line, then the
                    // line above, then the lines below.
                    foreach (KeyValuePair<string, List<OcrItem>> pair in tempResults)
                    {
                        if (pair.Value.Count > 0)
                        {
                            if (!tempFinalResults.ContainsKey(pair.Key))
                            {
                                foreach (OcrItem item in pair.Value)
                                {
                                    if (!tempFinalResults.ContainsValue(item))
                                    {
                                        tempFinalResults.Add(pair.Key, item);
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    //Take the most left value
                    LineItemHeaderConfiguration foundPositionField = headerConfiguration.FirstOrDefault(c => c.IsPositionField);
                    if (foundPositionField != null && tempFinalResults.ContainsKey(foundPositionField.FieldName) && tempFinalResults.Count > 1)
                    {
                        int minLeft = tempFinalResults.Where(c => c.Key != foundPositionField.FieldName).Select(c => c.Value.Region.Left).Min();
                        int minLine = tempFinalResults.Where(c => c.Key != foundPositionField.FieldName).Select(c => c.Value.Line).Min();

                        var positionItem = tempFinalResults[foundPositionField.FieldName];
                        var positionLeft = positionItem.Region.Left;
                        var positionLine = positionItem.Line;

                        if ((positionLeft > minLeft && !positionLeft.IsSimilar(minLeft, 20)) || (minLine != positionLine))
                        {
                            tempFinalResults.Remove(foundPositionField.FieldName);
                        }
                    }

                    // The set is tried when more fields than minCount have candidates, when the
                    // current line alone had more than two fields, or, with learning enabled, more
                    // than one. For example, a line holding the names of three fields passes
                    // through tempCount > 2.
                    if (currentAndAroundCount > minCount || tempCount > 2 || (StaticFunctions.useLearning == true && tempCount > 1))
                    {
                        if (CompleteRestOfItems(tempFinalResults, singlePage))
                            return true;
                    }
                }

                w++;

            }

            return false;
        }

        /// <summary>
        /// Returns the keyword table name of the configuration with this field name, or an empty
        /// string when no configuration matches.
        /// </summary>
        private string GetDataTable(string fieldName)
        {
            LineItemHeaderConfiguration config = headerConfiguration.FirstOrDefault(c => c.FieldName == fieldName);

            if (config != null)
            {
                return config.TableName;
            }

            return String.Empty;
        }

        /// <summary>
        /// Items are returned unchanged when no analyzer is registered for the table name.
        /// </summary>
        private IEnumerable<OcrItem> ClearBadKeywords(IEnumerable<OcrItem> items, string tableName)
        {
            if (this.KeywordAnalyzer.ContainsKey(tableName))
            {
                var analyzer = this.KeywordAnalyzer[tableName];
                // Keeps only items that differ from every bad keyword, ignoring spaces.
                return items.Where(v => !analyzer.Container.KeyWords.Where(c => c.Text.Replace(" ", "") == v.Text.Replace(" ", "")).Any());
            }

            return items;
        }

        /// <summary>
        /// True when the item's text exactly equals a keyword of the bad table, spaces included,
        /// unlike the space-insensitive comparison in ClearBadKeywords. False when the table has no
        /// analyzer.
        /// </summary>
        private bool CheckBadKeywordMatches(OcrItem item, string tableName)
        {
            if (this.KeywordAnalyzer.ContainsKey(tableName))
            {
                var analyzer = this.KeywordAnalyzer[tableName];
                if (analyzer.Container.KeyWords.Where(c => c.Text == item.Text).Any())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Removes every field whose configuration names a bad table and whose item text matches
        /// it. The keys are copied into removeList first because the query reads tempFinalResults
        /// lazily, and removing entries during that enumeration would throw.
        /// </summary>
        private void CheckBadKeywords(Dictionary<string, OcrItem> tempFinalResults)
        {
            if (tempFinalResults != null)
            {
                var pairs = from pair in tempFinalResults
                            let headerConfig = headerConfiguration.FirstOrDefault(c => c.FieldName == pair.Key)
                            where (headerConfig != null
                                   && !String.IsNullOrEmpty(headerConfig.BadTableName))
                            let result = CheckBadKeywordMatches(pair.Value, headerConfig.BadTableName)
                            where result
                            select new { key = pair.Key, result = result };

                List<string> removeList = new List<string>();

                foreach (var a in pairs)
                {
                    removeList.Add(a.key);
                }

                foreach (string s in removeList)
                {
                    tempFinalResults.Remove(s);
                }

              
            }
        }

        /// <summary>
        /// Fills a missing field from the candidates, skipping those that overlap
        /// cannotIntersectWith. The placement rule of GetItemByConfig is tried first, then the
        /// first candidate that overlaps no existing result. Returns the item added, or null when
        /// the configuration is null, the field already has an item, or no candidate fits.
        /// </summary>
        private OcrItem AddItem(LineItemHeaderConfiguration headerConfig, IEnumerable<OcrItem> insertFrom, Dictionary<string, OcrItem> tempFinalResults, OcrItem cannotIntersectWith)
        {
            if (headerConfig == null)
                return null;

            if (cannotIntersectWith != null && insertFrom != null)
            {
                insertFrom = insertFrom.Where(v => !v.Region.IntersectsWith(cannotIntersectWith.Region));
            }

            var fieldName = headerConfig.FieldName;
            if (!tempFinalResults.ContainsKey(fieldName))
            {
                OcrItem nextItem = GetItemByConfig(headerConfig, insertFrom);

                if (nextItem != null)
                {
                    if (tempFinalResults.Where(c => c.Value.Region.IntersectsWith(nextItem.Region)).Count() == 0)
                    {
                        tempFinalResults.Add(fieldName, nextItem);
                        return nextItem;
                    }
                }

                if (!tempFinalResults.ContainsKey(fieldName))
                {
                    foreach (var subItem in insertFrom)
                    {
                        if (tempFinalResults.Where(c => c.Value.Region.IntersectsWith(subItem.Region)).Count() == 0)
                        {
                            tempFinalResults.Add(fieldName, subItem);
                            return subItem;
                        }
                    }
                }

            }

            return null;
        }

        /// <summary>
        /// Extends a partial set of header items, repairs it with position rules and, when enough
        /// fields remain, commits it through AddResult. The order is fixed: gather nearby unused
        /// items, fill missing fields, move stragglers to the common line, swap mix partners, apply
        /// the position, CannotBeRight, RightFromfields and Belowfields rules, drop bad keywords,
        /// then commit.
        /// </summary>
        private bool CompleteRestOfItems(Dictionary<string, OcrItem> tempFinalResults, SinglePageResultReader singlePage)
        {

            List<int> lines = tempFinalResults.Select(c => c.Value.Line).Distinct().ToList();
            List<int> itemLineAdded = new List<int>();
            itemLineAdded.AddRange(lines);

            int minLine = lines.Min();
            int maxLine = lines.Max();

            // With fewer than five items, the search also covers the line just above and the line
            // just below the found lines, when the gap is under two and a half times the height of
            // the top line, in integer arithmetic. For example, a top-line height of 20 gives a
            // limit of 50, so a line ending 40 px above is added and one ending 60 px above is
            // not.
            if (tempFinalResults.Count < 5)
            {
                OcrLine line = singlePage.GetLine(minLine);

                int minlineHeight = line.Region.Height;
                int minlineTop = line.Region.Top;

                line = singlePage.GetLine(maxLine);
                int maxLineBottom = line.Region.Bottom;

                line = singlePage.GetLine(minLine - 1);

                int tmpLineDistance = 0;
                if (line != null)
                {
                    tmpLineDistance = minlineTop - line.Region.Bottom;
                    if (tmpLineDistance < minlineHeight * 5 / 2)
                    {
                        itemLineAdded.Add(minLine - 1);
                    }
                    
                }
                    
                line = singlePage.GetLine(maxLine + 1);

                if(line != null)
                {
                    tmpLineDistance = line.Region.Top - maxLineBottom;
                    if (tmpLineDistance < minlineHeight * 5 / 2)
                    {
                        itemLineAdded.Add(maxLine + 1);
                    }
                }

                // The line two below is added only when its text, with spaces removed, matches
                // PRE, an optional character and S, ignoring case, and it lies within the same
                // distance limit.
                line = singlePage.GetLine(maxLine + 2);
                if (line != null && Regex.IsMatch(line.Text.Replace(" ",""), @"PRE.?S", RegexOptions.IgnoreCase))
                {
                    tmpLineDistance = line.Region.Top - maxLineBottom;
                    if (tmpLineDistance < minlineHeight * 5 / 2)
                    {
                        itemLineAdded.Add(maxLine + 2);
                    }
                }
                
            }

            // Pool for the missing fields: short groups on the collected lines that are not yet
            // recognized, not already used in the set, and have a non-empty Soundex value.
            OcrItem[] items = singlePage.OcrLines.SelectMany(l => l.InnerShortGroups, (l, i) => new { l = l, i = i }).Where(a => itemLineAdded.Contains(a.l.LineIndex) && a.i.Recognized == false && tempFinalResults.Count(c => c.Value == a.i) == 0 && !String.IsNullOrEmpty(a.i.OcrSoundex)).Select(a => a.i).ToArray();


            // Each configuration without an item searches the pool with Levensthein. Candidates
            // ending in a colon are removed first, and, when a bad table is configured, so are bad
            // keywords.
            List<LineItemHeaderConfiguration> missingHeaderConfigs = headerConfiguration.Where(v => tempFinalResults.Where(x => x.Key == v.FieldName).Count() == 0).ToList();
            List<OcrItem> finalResultItems = new List<OcrItem>();
            foreach (LineItemHeaderConfiguration headerConfig in missingHeaderConfigs)
            {
                finalResultItems = GetLevenstheinKeywords(headerConfig.TableName, KeywordType.Word, items, headerConfig.FieldValues);
                string fieldName = headerConfig.FieldName;

                if (finalResultItems != null)
                {
                    finalResultItems = finalResultItems.Where(c => !c.Text.EndsWith(":")).ToList();

                    if (headerConfig.BadTableName != null)
                    {
                        finalResultItems = ClearBadKeywords(finalResultItems, headerConfig.BadTableName).ToList();
                    }

                    if (finalResultItems.Count > 0)
                    {
                        //An item taken by a field with further candidates is handed over to this field
                        if(tempResults != null)
                        {
                            // For example, a candidate for missing field A overlaps the item of
                            // field B, which still has two candidates and was not picked by a
                            // placement rule. B is removed, A is filled through AddItem, and B
                            // picks again from its own candidates while avoiding A's new item.
                            // Only the first such field per candidate is handed over.
                            foreach (OcrItem subItem in finalResultItems)
                            {
                                var intersectingResults = tempFinalResults.Where(x => x.Value.Region.IntersectsWith(subItem.Region)).Select(c => c.Key).ToArray();

                                foreach (string fieldName2 in intersectingResults)
                                {
                                    if (tempResults.ContainsKey(fieldName2) && tempResults[fieldName2].Count > 1 && !tempFinalResults[fieldName2].FoundHeaderSpecial)
                                    {
                                        tempFinalResults.Remove(fieldName2);
                                        OcrItem result = AddItem(headerConfig, finalResultItems, tempFinalResults, null);
                                        AddItem(headerConfiguration.FirstOrDefault(c => c.FieldName == fieldName2), tempResults[fieldName2], tempFinalResults, result);
                                        break;
                                    }
                                }
                            }
                        }

                        // Candidates that overlap any chosen item are dropped. A candidate whose
                        // right edge aligns with a previous result of the same field is then
                        // preferred, and AddItem fills the field otherwise; AddItem does nothing
                        // if the field is already set.
                        finalResultItems = finalResultItems.Where(v => tempFinalResults.Where(x => x.Value.Region.IntersectsWith(v.Region)).Count() == 0).ToList();

                        RecognitionResult result2 = _results.GetResult(fieldName);

                        if (result2 != null)
                        {
                            OcrItem nextItem = finalResultItems.FirstOrDefault(c => c.Region.Right.IsSimilar(result2.Region.Right, 20));
                            if (nextItem != null)
                            {
                                if (tempFinalResults.Where(c => c.Value.Region.IntersectsWith(nextItem.Region)).Count() == 0)
                                {
                                    tempFinalResults.Add(fieldName, nextItem);
                                }
                            }
                        }

                        AddItem(headerConfig, finalResultItems, tempFinalResults, null);
                    }
                }
            }

            //Move the results to the line where most of the headers were found
            IOrderedEnumerable<IGrouping<int, int>> lineGroups = tempFinalResults.Select(c => c.Value.Line).GroupBy(x => x).OrderBy(c => c.Count());
            if (lineGroups.Any())
            {
                int commonLine = lineGroups.Last().Key;
                IEnumerable<KeyValuePair<string, OcrItem>> otherLineResults = tempFinalResults.Where(v => v.Value.Line != commonLine);
                Dictionary<string, OcrItem> movedResults = new Dictionary<string, OcrItem>();

                // Each item on another line is searched for again on the common line. A field
                // ending in _Eur may also take the next line, provided that text, stripped of
                // special and number characters, IsSimilar to PREIS with 70.
                foreach (KeyValuePair<string, OcrItem> pair in otherLineResults)
                {
                    LineItemHeaderConfiguration lineConfig = headerConfiguration.FirstOrDefault(c => c.FieldName == pair.Key);

                    if (lineConfig != null)
                    {
                        finalResultItems = GetLevenstheinKeywords(lineConfig.TableName, KeywordType.Word, items, lineConfig.FieldValues);

                        if (finalResultItems != null)
                        {
                            OcrItem lineItem = GetItemByConfig(lineConfig, finalResultItems.Where(c => c.Line == commonLine));

                            if (lineItem == null && lineConfig.FieldName != null && lineConfig.FieldName.EndsWith("_Eur"))
                            {
                                lineItem = GetItemByConfig(lineConfig, finalResultItems.Where(c => c.Line == commonLine + 1));

                                if (lineItem != null && !lineItem.Text.RemoveSpecialChars(true).RemoveNumberChars().IsSimilar("PREIS", 70, true))
                                {
                                    lineItem = null;
                                }
                            }

                            if (lineItem != null)
                            {
                                movedResults.Add(lineConfig.FieldName, lineItem);
                            }
                        }
                    }
                }

                // Replacements are applied after the loop because otherLineResults is a lazy query
                // over tempFinalResults and must not see the dictionary change while it is being
                // enumerated. A field with no hit on the common line keeps its item.
                foreach (KeyValuePair<string, OcrItem> pair in movedResults)
                {
                    tempFinalResults.Remove(pair.Key);
                    tempFinalResults.Add(pair.Key, pair.Value);
                }
            }

            //Exchange mixed up fields
            var mixFields = headerConfiguration.Where(v => !String.IsNullOrEmpty(v.MixField)).Select(v => new { Field1 = v.FieldName, Field2 = v.MixField });
            // For each pair of mix partners where exactly one field is present, the found item is
            // tested as the other field.
            if (mixFields.Any())
            {
                foreach (var mixField in mixFields)
                {
                    string foundFieldName = "";
                    string notFoundFieldName = "";

                    if (tempFinalResults.ContainsKey(mixField.Field1) && !tempFinalResults.ContainsKey(mixField.Field2))
                    {
                        foundFieldName = mixField.Field1;
                        notFoundFieldName = mixField.Field2;
                    }
                    else if (!tempFinalResults.ContainsKey(mixField.Field1) && tempFinalResults.ContainsKey(mixField.Field2))
                    {
                        foundFieldName = mixField.Field2;
                        notFoundFieldName = mixField.Field1;
                    }

                    if (!String.IsNullOrEmpty(foundFieldName))
                    {
                        OcrItem foundItem = tempFinalResults[foundFieldName];
                        // The word groups that contain the found item are searched first for the
                        // missing field's keywords; failing that, the found item itself is
                        // searched.
                        IEnumerable<OcrItem> groups = singlePage.ShortGroups.Where(v => v.InnerItems.Contains(foundItem) && v.InnerItems.Count > 1);
                        LineItemHeaderConfiguration notFoundConfig = headerConfiguration.FirstOrDefault(c => c.FieldName == notFoundFieldName);

                        if (notFoundConfig != null)
                        {
                            finalResultItems = GetLevenstheinKeywords(notFoundConfig.TableName, KeywordType.Word, groups.ToArray(), notFoundConfig.FieldValues);
                            OcrItem groupItem = null;
                            bool foundInGroup = false;

                            if (finalResultItems != null && finalResultItems.Any())
                            {
                                groupItem = finalResultItems.ElementAt(0);
                                foundInGroup = true;
                            }
                            else
                            {
                                finalResultItems = GetLevenstheinKeywords(notFoundConfig.TableName, KeywordType.Word, new OcrItem[] { foundItem }, notFoundConfig.FieldValues);
                            }

                            // If either search hits, the whole pool is searched for the missing
                            // field. The first unused hit takes over the found field, and the
                            // found item moves to the missing field. If the group search had hit,
                            // both entries are dropped instead, and only the missing field keeps
                            // the group item.
                            if (finalResultItems != null && finalResultItems.Count > 0)
                            {
                                finalResultItems = GetLevenstheinKeywords(notFoundConfig.TableName, KeywordType.Word, items, notFoundConfig.FieldValues);

                                foreach (OcrItem item in finalResultItems)
                                {
                                    if (tempFinalResults.Where(c => c.Value == item).Count() == 0)
                                    {
                                        tempFinalResults[foundFieldName] = item;
                                        tempFinalResults.Add(notFoundFieldName, foundItem);
                                        break;
                                    }
                                }

                                if (foundInGroup && groupItem != null)
                                {
                                    tempFinalResults.Remove(foundFieldName);
                                    tempFinalResults.Remove(notFoundFieldName);
                                    tempFinalResults.Add(notFoundFieldName, groupItem);
                                }
                            }
                        }
                    }
                }
            }

            //Take the most left value
            LineItemHeaderConfiguration foundPositionField = headerConfiguration.FirstOrDefault(c => c.IsPositionField);
            // This is the same leftmost rule as in FindHeaders, applied again because fields may
            // have moved or been swapped since.
            if (foundPositionField != null && tempFinalResults.ContainsKey(foundPositionField.FieldName) && tempFinalResults.Count > 1)
            {
                int minLeft = tempFinalResults.Where(c => c.Key != foundPositionField.FieldName).Select(x => x.Value.Region.Left).Min();
                minLine = tempFinalResults.Where(c => c.Key != foundPositionField.FieldName).Select(x => x.Value.Line).Min();

                var positionItem = tempFinalResults[foundPositionField.FieldName];
                var positionLeft = positionItem.Region.Left;
                var positionLine = positionItem.Line;

                if ((positionLeft > minLeft && !positionLeft.IsSimilar(minLeft, 20)) || (minLine != positionLine))
                {
                    tempFinalResults.Remove(foundPositionField.FieldName);
                }
            }

            // A CannotBeRight field is removed when its left edge is the largest among all items,
            // itself included, or IsSimilar to that largest edge with 20.
            IEnumerable<LineItemHeaderConfiguration> sortConfigs = headerConfiguration.Where(c => c.CannotBeRight);

            foreach (LineItemHeaderConfiguration headerConfig in sortConfigs)
            {
                if (headerConfig != null && tempFinalResults.ContainsKey(headerConfig.FieldName))
                {
                    int maxLeft = tempFinalResults.Select(x => x.Value.Region.Left).Max();
                    int actualLeft = tempFinalResults[headerConfig.FieldName].Region.Left;

                    if (actualLeft == maxLeft || actualLeft.IsSimilar(maxLeft, 20))
                    {
                        tempFinalResults.Remove(headerConfig.FieldName);
                    }
                }
            }

            //Finding right positioned costs
            IEnumerable<LineItemHeaderConfiguration> costConfigs = headerConfiguration.Where(c => c.RightFromfields != null);
            // A field with RightFromfields is removed when a listed field lies to its right,
            // beyond IsSimilar with 25, on either edge. If its MixField is not yet set, the
            // removed item first goes to that partner when it matches the partner's keywords. The
            // break stops after the first removal, so at most one such field is removed per call.
            foreach (LineItemHeaderConfiguration headerConfig in costConfigs)
            {
                if (headerConfig != null && tempFinalResults.ContainsKey(headerConfig.FieldName))
                {
                    OcrItem foundConfigItem = tempFinalResults[headerConfig.FieldName];
                    int foundLeft = foundConfigItem.Region.Left;
                    int foundRight = foundConfigItem.Region.Right;

                    bool found = false;

                    foreach (string compareField in headerConfig.RightFromfields)
                    {
                        if (tempFinalResults.ContainsKey(compareField))
                        {
                            int leftValue = tempFinalResults[compareField].Region.Left;
                            int rightValue = tempFinalResults[compareField].Region.Right;

                            if ((leftValue > foundLeft && !leftValue.IsSimilar(foundLeft, 25)) ||
                                (rightValue > foundRight && !rightValue.IsSimilar(foundRight, 25)))
                            {
                                found = true;
                                break;
                            }
                        }
                    }

                    if (found)
                    {
                        OcrItem previousItem = tempFinalResults[headerConfig.FieldName];

                        if (!String.IsNullOrEmpty(headerConfig.MixField))
                        {
                            if (!tempFinalResults.ContainsKey(headerConfig.MixField))
                            {
                                LineItemHeaderConfiguration newConfig = headerConfiguration.FirstOrDefault(c => c.FieldName == headerConfig.MixField);
                                if (newConfig != null && !String.IsNullOrEmpty(newConfig.TableName))
                                {
                                    finalResultItems = GetLevenstheinKeywords(newConfig.TableName, KeywordType.Word, new OcrItem[] { previousItem }, newConfig.FieldValues);
                                    if (finalResultItems != null && finalResultItems.Any())
                                    {
                                        tempFinalResults.Add(newConfig.FieldName, previousItem);
                                    }
                                }
                            }
                        }

                        tempFinalResults.Remove(headerConfig.FieldName);
                        break;
                    }
                }
            }

            //Finding right positioned values if there exist left neighbou like Einkauf von Mix
            IEnumerable<LineItemHeaderConfiguration> belowConfigs = headerConfiguration.Where(c => c.Belowfields != null);
            // A field with Belowfields is removed when its bottom lies above a listed field's
            // bottom and IsSimilar, called with half the field's own height (10 for a 20 px item),
            // does not accept the difference. MixField handling and the single removal per call
            // follow the previous rule.
            foreach (LineItemHeaderConfiguration headerConfig in belowConfigs)
            {
                if (headerConfig != null && tempFinalResults.ContainsKey(headerConfig.FieldName))
                {
                    OcrItem foundConfigItem = tempFinalResults[headerConfig.FieldName];
                    int foundBottom = foundConfigItem.Region.Bottom;
                    int foundTop = foundConfigItem.Region.Top;

                    bool found = false;

                    foreach (string compareField in headerConfig.Belowfields)
                    {
                        if (tempFinalResults.ContainsKey(compareField))
                        {
                            int bottomValue = tempFinalResults[compareField].Region.Bottom;
                            int topValue = tempFinalResults[compareField].Region.Top;

                            if (foundBottom < bottomValue && !foundBottom.IsSimilar(bottomValue, (int)foundConfigItem.Region.Height / 2))
                            {
                                found = true;
                                break;
                            }
                        }
                    }

                    if (found)
                    {
                        OcrItem previousItem = tempFinalResults[headerConfig.FieldName];

                        if (!String.IsNullOrEmpty(headerConfig.MixField))
                        {
                            if (!tempFinalResults.ContainsKey(headerConfig.MixField))
                            {
                                LineItemHeaderConfiguration newConfig = headerConfiguration.FirstOrDefault(c => c.FieldName == headerConfig.MixField);
                                if (newConfig != null && !String.IsNullOrEmpty(newConfig.TableName))
                                {
                                    finalResultItems = GetLevenstheinKeywords(newConfig.TableName, KeywordType.Word, new OcrItem[] { previousItem }, newConfig.FieldValues);
                                    if (finalResultItems != null && finalResultItems.Any())
                                    {
                                        tempFinalResults.Add(newConfig.FieldName, previousItem);
                                    }
                                }
                            }
                        }

                        tempFinalResults.Remove(headerConfig.FieldName);
                        break;
                    }
                }
            }

            // Evaluate bad keywords
            CheckBadKeywords(tempFinalResults);

            List<string> restHeaderKeywords = new List<string>();

            // Commit threshold, the same shape as in FindHeaders but applied to the final item
            // count. For example, three items pass through Count > 2 even when minCount is 4.
            if (tempFinalResults.Count > minCount || tempFinalResults.Count > 2 || (StaticFunctions.useLearning == true && tempFinalResults.Count > 1))
            {
                //Prefer the smallest group of words that contains the found item
                foreach (KeyValuePair<string, OcrItem> pair in tempFinalResults)
                {
                    // For each item, the multi-word short groups containing it are matched with
                    // SafeKeywords, and the narrowest hit that is not a bad keyword replaces the
                    // item. When that group also contains another field's item, the first such
                    // field is recorded for a new search. Without a hit, the original item is
                    // committed.
                    IEnumerable<OcrItem> groups = singlePage.ShortGroups.Where(v => v.InnerItems.Contains(pair.Value) && v.InnerItems.Count > 1);
                    LineItemHeaderConfiguration headerConfig = headerConfiguration.FirstOrDefault(c => c.FieldName == pair.Key);
                    finalResultItems = GetSafeKeywords(headerConfig.TableName, KeywordType.Word, groups.ToArray(), headerConfig.FieldValues);
                    bool added = false;

                    if (finalResultItems != null && finalResultItems.Count > 0)
                    {
                        foreach (OcrItem subItem in finalResultItems.OrderBy(c => c.Region.Width))
                        {
                            if (String.IsNullOrEmpty(headerConfig.BadTableName) || !CheckBadKeywordMatches(subItem, headerConfig.BadTableName))
                            {
                                var restResults = tempFinalResults.Where(c => c.Key != pair.Key && subItem.InnerItems.Contains(c.Value));

                                if (restResults.Count() > 0)
                                {
                                    restHeaderKeywords.Add(restResults.ElementAt(0).Key);
                                }

                                AddResult(subItem, pair.Key, true);
                                added = true;
                                break;
                            }
                        }
                    }

                    if (!added)
                    {
                        AddResult(pair.Value, pair.Key, true);
                    }
                }

                //Search a new item for the fields that were swallowed by a group
                foreach (string s in restHeaderKeywords)
                {
                    // Each swallowed field loses its result and takes the first pool hit that is
                    // neither its old item nor a group containing any chosen item. Without such a
                    // hit the field stays empty.
                    OcrItem ocrItem = tempFinalResults[s];
                    LineItemHeaderConfiguration restConfig = headerConfiguration.FirstOrDefault(c => c.FieldName == s);

                    finalResultItems = GetLevenstheinKeywords(restConfig.TableName, KeywordType.Word, items, restConfig.FieldValues);

                    // RemoveResult clears finalResults, finalItems and the linked entry in
                    // headerFields.
                    RemoveResult(s, ocrItem);

                    if (finalResultItems.Count > 0)
                    {
                        foreach (OcrItem subItem in finalResultItems)
                        {
                            if (subItem != ocrItem && tempFinalResults.Where(c => subItem.InnerItems.Contains(c.Value)).Count() == 0)
                            {
                                AddResult(subItem, s, true);
                                break;
                            }
                        }
                    }
                }

                // This return is reached only after AddResult has run for every item, so a true
                // result always leaves entries in finalResults and headerFields.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Initializes the header regions where the values are horizontally shifted.
        /// </summary>
        private void InitializeHeaderRegions()
        {
            //Sort out all configurations, which have no angle modfied regions
            List<LineItemHeaderConfiguration> nonFinalValues = new List<LineItemHeaderConfiguration>();

            // Every configuration gets a fresh ComputedRegions list. Those with at least one
            // non-empty attached region are kept and their Region is reset to empty, then the
            // array is replaced by the kept configurations.
            foreach (LineItemHeaderConfiguration config in headerConfiguration)
            {
                config.ComputedRegions = new List<Rectangle>();
                if (config.AttachedRegions != null && config.AttachedRegions.Count > 0)
                {
                    if (config.AttachedRegions.Where(c => c != Rectangle.Empty).Any())
                    {
                        nonFinalValues.Add(config);
                        config.Region = Rectangle.Empty;
                    }
                }
            }

            //Initialize the final regions 
            headerConfiguration = nonFinalValues.ToArray();
            if (headerConfiguration.Count() == 0)
                return;

            // For each attached-region index, counted from the first kept configuration, the
            // configuration first in Region.Y order that has a region there becomes the anchor at
            // Y 0. Every other configuration gets Y = anchor Y minus its own Y; an anchor at 500
            // and another at 520 give -20. Each configuration gets exactly one ComputedRegions
            // entry per anchored index, Empty where it has no region, so index i refers to the
            // same layout for all of them.
            for (int x = 0; x < headerConfiguration[0].AttachedRegions.Count; x++)
            {
                var items = headerConfiguration.Where(v => v.AttachedRegions != null && v.AttachedRegions.Count > x && v.AttachedRegions[x] != Rectangle.Empty).OrderBy(v => v.Region.Y);
                int top = 0;

                if (items.Any())
                {
                    LineItemHeaderConfiguration config = items.ElementAt(0);
                    top = config.AttachedRegions[x].Y;
                    config.Region = new Rectangle(config.AttachedRegions[x].X, 0, config.AttachedRegions[x].Width, config.AttachedRegions[x].Height);
                    config.ComputedRegions.Add(config.Region);

                    foreach (LineItemHeaderConfiguration otherConfig in headerConfiguration)
                    {
                        if (otherConfig != config && otherConfig.AttachedRegions.Count > x && otherConfig.AttachedRegions[x] != Rectangle.Empty)
                        {
                            otherConfig.Region = new Rectangle(otherConfig.AttachedRegions[x].X, top - otherConfig.AttachedRegions[x].Y, otherConfig.AttachedRegions[x].Width, otherConfig.AttachedRegions[x].Height);

                            otherConfig.ComputedRegions.Add(otherConfig.Region);
                        }
                        else
                        {
                            if (otherConfig != config)
                            {
                                otherConfig.ComputedRegions.Add(Rectangle.Empty);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the headers by structure.
        /// </summary>
        /// <param name="singlePage">The single page.</param>
        /// <returns></returns>
        private bool FindHeadersByStructure(SinglePageResultReader singlePage)
        {
            // Caches the field values as arrays, then scans every OCR line for an anchor: the
            // first configuration in array order that has a short group in the line, inside its
            // horizontal band, whose text IsSimilar to its values with 80.
            InitializeHeaderRegions();
            foreach (LineItemHeaderConfiguration config in headerConfiguration)
            {
                if (config.FieldValues != null)
                {
                    config.FieldValuesArr = config.FieldValues.ToArray();
                }
            }

            foreach (OcrLine line in singlePage.OcrLines)
            {
                LineItemHeaderConfiguration foundConfigItem = null;
                OcrItem foundItem = null;

                foreach (LineItemHeaderConfiguration lineConfig in headerConfiguration)
                {
                    if (lineConfig.FieldValues != null)
                    {
                        // The band uses the configuration's X and width but the line's own Y.
                        IEnumerable<OcrItem> additionalItems = line.InnerShortGroups.Where(c => c.Region.IntersectsWith(new Rectangle(lineConfig.Region.X, line.Region.Y, lineConfig.Region.Width, lineConfig.Region.Height)));

                        if (additionalItems != null)
                        {
                            OcrItem matchItem = additionalItems.FirstOrDefault(c => c.Text.IsSimilar(lineConfig.FieldValuesArr, 80, false));
                            if (matchItem != null)
                            {
                                foundItem = matchItem;
                                foundConfigItem = lineConfig;
                                break;
                            }
                        }
                    }
                }

                // The other fields are looked up region by region. The other region is fitted
                // against the anchor's region and found item, the items intersecting it are
                // matched with 100, and the best overlap wins, then the best match without special
                // characters. A field with no hit at any region index is recorded as missing.
                if (foundConfigItem != null && foundItem != null)
                {
                    Dictionary<string, OcrItem> foundItems = new Dictionary<string, OcrItem>();

                    if (!foundItems.ContainsKey(foundConfigItem.FieldName))
                        foundItems.Add(foundConfigItem.FieldName, foundItem);

                    //Now get the other fields
                    List<LineItemHeaderConfiguration> missingConfigs = new List<LineItemHeaderConfiguration>();

                    foreach (LineItemHeaderConfiguration otherConfig in headerConfiguration)
                    {
                        if (otherConfig == foundConfigItem || otherConfig.FieldValues == null)
                            continue;

                        bool found = false;

                        for (int i = 0; i < otherConfig.ComputedRegions.Count; i++)
                        {
                            Rectangle otherRegion = otherConfig.ComputedRegions[i];

                            if (otherRegion == Rectangle.Empty || foundConfigItem.ComputedRegions[i] == Rectangle.Empty)
                                continue;

                            Rectangle adaptedRegion = foundConfigItem.ComputedRegions[i].FitTogether(otherRegion, foundItem.Region);

                            OcrItem[] results = singlePage.GetItemsIntersect(adaptedRegion, WordType.AlphaNumericWord);

                            if (results != null && results.Any())
                            {
                                var resultHeaders = results.GetMatchItems(otherConfig.FieldValuesArr, 100).OrderByDescending(v => v.Item.Region.GetIntersectionPercentage(adaptedRegion)).ThenByDescending(v => v.PercentWithoutSpecialChars);


                                if (resultHeaders != null && resultHeaders.Any())
                                {
                                    found = true;

                                    if(!foundItems.ContainsKey(otherConfig.FieldName))
                                        foundItems.Add(otherConfig.FieldName, resultHeaders.ElementAt(0).Item);
                                    break;
                                }
                            }
                        }

                        if (!found)
                        {
                            missingConfigs.Add(otherConfig);
                        }
                    }

                    // The line is accepted when every configuration was found or when more than
                    // four were. For example, six configurations with five found pass, while four
                    // of six do not and go on to the same-order search.
                    if (foundItems.Count == headerConfiguration.Count() || foundItems.Count > 4)
                    {
                        List<OcrItem> allItems = new List<OcrItem>();

                        foreach (var otherValue in foundItems)
                        {
                            allItems.Add(otherValue.Value);
                            AddResult(otherValue.Value, otherValue.Key, true);
                        }

                        // With mixed order allowed, missing fields are filled from the line's
                        // short groups that match with 80 and overlap no accepted item, without
                        // overwriting existing results.
                        if (learningMixedOrderOk)
                        {
                            if (foundItems.Count != headerConfiguration.Count())
                            foreach (var missingConfig in missingConfigs)
                            {
                                IEnumerable<MatchItem> possibleResults = line.InnerShortGroups.GetMatchItems(missingConfig.FieldValuesArr, 80);

                                if (possibleResults != null && possibleResults.Any())
                                {
                                    var possibleItems = possibleResults.Where(x => !x.Item.Region.IntersectsWithItem(allItems)).Select(x => x.Item);

                                    if (possibleItems.Any())
                                        AddResult(possibleItems.ElementAt(0), missingConfig.FieldName, false);
                                }
                            }
                        }

                        return true;
                    }
                    else if (learningSameOrderOk)
                    {
                        //Same order only mixed header
                        foundItems.Clear();

                        // Same-order search, restarting from the anchor. For each region index,
                        // the other configurations are visited left to right by that index's
                        // region, and each takes a non-overlapping short group whose text exactly
                        // equals one of its values; the first field not found ends that index.
                        // foundItems is not reset between indices, so hits from earlier indices
                        // stay.
                        if (!foundItems.ContainsKey(foundConfigItem.FieldName))
                            foundItems.Add(foundConfigItem.FieldName, foundItem);

                        //Go vertically
                        for (int i = 0; i < foundConfigItem.ComputedRegions.Count; i++)
                        {
                            IOrderedEnumerable<LineItemHeaderConfiguration> otherConfigs = headerConfiguration.OrderBy(c => c.ComputedRegions[i].Left);
                            foreach (LineItemHeaderConfiguration otherConfig in otherConfigs)
                            {
                                if (otherConfig != foundConfigItem)
                                {

                                    OcrItem otherItem = line.InnerShortGroups.FirstOrDefault(c => otherConfig.FieldValuesArr.Contains(c.Text) && foundItems.Where(x => x.Value.Region.IntersectsWith(c.Region)).Count() == 0);
                                    if (otherItem == null)
                                    {
                                        break;
                                    }

                                    if (!foundItems.ContainsKey(otherConfig.FieldName))
                                        foundItems.Add(otherConfig.FieldName, otherItem);
                                }
                            }

                            //Take this result if all config were found
                            if (foundItems.Count == this.headerConfiguration.Length)
                            {
                                // Once every configuration is found, item regions and layout
                                // regions are paired by field name, and CheckRectangleRelation
                                // must accept their arrangement before the results are committed.
                                IEnumerable<Rectangle> itemRegions = foundItems.OrderBy(c => c.Key).Select(c => c.Value.Region);
                                IEnumerable<Rectangle> configRegions = headerConfiguration.OrderBy(c => c.FieldName).Select(c => c.ComputedRegions[i]);

                                if (itemRegions.CheckRectangleRelation(configRegions))
                                {
                                    foreach (var value in foundItems)
                                    {
                                        AddResult(value.Value, value.Key, true);
                                    }

                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            // No line on the page produced an accepted header set.
            return false;
        }

        public bool LearningMixedOrderOk
        {
            get
            {
                return learningMixedOrderOk;

            }
            set
            {
                learningMixedOrderOk = value;
            }
        }

        public bool LearningSameOrderOk
        {
            get
            {
                return learningSameOrderOk;

            }
            set
            {
                learningSameOrderOk = value;
            }
        }

        /// <summary>
        /// Only writes a test-mode detail; the page number is not used.
        /// </summary>
        private void SaveHeaderStructure(int page)
        {
            if (Testmode)
            {
                AddDetail("Saving header structure.");
            }
        }

        /// <summary>
        /// Empties finalItems and finalResults and derives mandatoryFields once. Later
        /// configuration changes do not update that cached list.
        /// </summary>
        private void Initialize()
        {
            finalItems.Clear();
            finalResults.Clear();

            if (headerConfiguration != null && mandatoryFields == null)
            {
                mandatoryFields = headerConfiguration.Where(v => v.Mandatory).Select(v => v.FieldName);
            }
        }
        public Dictionary<int, List<RecognitionResult>> HeaderFields
        {
            get { return headerFields; }
            set { headerFields = value; }
        }

        /// <summary>
        /// Marks the page's pending results unrecognized before dropping them, and removes the page
        /// from headerFields so the border queries report nothing for it.
        /// </summary>
        private void ClearFinalResults(int page)
        {
            foreach (KeyValuePair<string, RecognitionResult> result in finalResults)
            {
                result.Value.Recognized = false;
            }
            finalResults.Clear();

            headerFields.Remove(page);
        }

        /// <summary>
        /// counter is the number of mandatory fields without a result. For example, with three
        /// mandatory fields, one missing clears the page only with AllMandatoryMustExist, and all
        /// three missing always clears it. With no mandatory fields nothing is cleared.
        /// </summary>
        private void CreateResults(int page)
        {
            if (finalResults != null)
            {

                int counter = 0;

                if (mandatoryFields != null)
                {
                    foreach (var item in mandatoryFields)
                    {
                        if (finalResults.Values.Count(c => c.ItemName == item) == 0)
                        {
                            counter++;
                        }
                    }

                    if (counter == mandatoryFields.Count() && counter > 0)
                    {
                        ClearFinalResults(page);
                    }

                    if (allMandatoryMustExist && counter < mandatoryFields.Count() && counter > 0)
                    {
                        ClearFinalResults(page);
                    }
                }

                // The surviving results go to the shared result store, are marked recognized and
                // are added to headerFields, unless that exact object is already there, which it
                // is when AddResult put it there.
                foreach (KeyValuePair<string, RecognitionResult> result in finalResults)
                {
                    RecognitionResult item = result.Value;

                    _results.AddResult(item, false);
                    item.Recognized = true;

                    if (!headerFields.ContainsKey(item.Page))
                    {
                        headerFields.Add(item.Page, new List<RecognitionResult>());
                    }

                    if (!headerFields[item.Page].Contains(item))
                    {
                        headerFields[item.Page].Add(item);
                    }
                }
            }

            //Add header bottom as variable
            int variable = GetBottomBorder(page);
            // The page's largest header bottom is published as the variable HeaderBottom followed
            // by the page number, for example HeaderBottom2, replacing an earlier value. Nothing
            // is stored when the page has no headers.
            if (variable != -1)
            {
                if (Results.Variables != null)
                {
                    if (Results.Variables.ContainsKey("HeaderBottom" + page.ToString()))
                    {
                        Results.Variables["HeaderBottom" + page.ToString()] = variable;
                    }
                    else
                    {
                        Results.Variables.Add("HeaderBottom" + page.ToString(), variable);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds headerFields with each page's list ordered by line index; the stable sort keeps
        /// the original order within a line.
        /// </summary>
        private void SortHeaders()
        {
            Dictionary<int, List<RecognitionResult>> newHeaderFields = new Dictionary<int, List<RecognitionResult>>();
            if (headerFields != null)
            {
                foreach (KeyValuePair<int, List<RecognitionResult>> pair in headerFields)
                {
                    var items = pair.Value.OrderBy(v => v.Line);
                    newHeaderFields.Add(pair.Key, items.ToList());
                }

                headerFields = newHeaderFields;
            }

            // In single-line mode, or when SimpleDmsChecker matches the named system for this
            // file, headers not on the first-listed line are moved up to its top, unless their
            // bottom IsSimilar to the first one's bottom with three quarters of its height. For
            // example, a first header of height 20 gives 15.
            if (this.singleLine || SimpleDmsChecker.IsDms("Audi", this.OcrFile, base.ocrResults))
            {
                foreach (KeyValuePair<int, List<RecognitionResult>> pair in headerFields)
                {
                    if (pair.Value.Count > 0)
                    {
                        int top = pair.Value.ElementAt(0).Region.Top;
                        foreach (var current in pair.Value)
                        {
                            int innerHeight = pair.Value.ElementAt(0).Region.Height / 4 * 3; // einzelzeilen Erkennung
                        if (current.Line != pair.Value.ElementAt(0).Line && !current.Region.Bottom.IsSimilar(pair.Value.ElementAt(0).Region.Bottom, innerHeight)) // einzelzeilen Erkennung
                            {
                                current.Region = new Rectangle(current.Region.X, top, current.Region.Width, current.Region.Height);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Automatics the condition. For example for Rechnung Gutachten or Werkstatt
        /// </summary>
        /// <returns></returns>
        private bool AutoCondition(int page)
        {
            // Decides per page whether this finder runs, based on the page classification and the
            // item name. Pages of the first classification type are reserved for Header_Gutachter
            // and excluded for Header. Pages of the second type are reserved for Header and
            // excluded for Header_Gutachter; for Header, a third type replaces the second when it
            // has pages.
            ScriptProcessor processor = FindMainScriptProcessor();
            IEnumerable<int> enabledPages = ClassificationPageAnalyzer.GetPagesForType(processor.RecognitionContainer, "Rechnung_Gutachter");
            IEnumerable<int> enabledPages2 = ClassificationPageAnalyzer.GetPagesForType(processor.RecognitionContainer, "Rechnung_Werkstatt");
            if(ItemName == "Header")
            {
                
                IEnumerable<int> enabledPages3 = ClassificationPageAnalyzer.GetPagesForType(processor.RecognitionContainer, "ATU Auftragsbestätigung");
                if (enabledPages3 != null && enabledPages3.Any())
                {
                    enabledPages2 = enabledPages3;
                }
            }

            // For example, for Header a page in the second set but not the first returns true
            // here, without the later checks. A page in neither set under any other script falls
            // through to the field check.
            if (enabledPages != null)
            {
                if (enabledPages.Any())
                {
                    if (ItemName == "Header_Gutachter")
                    {
                        if (enabledPages.Contains(page))
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (ItemName == "Header")
                    {
                        if (enabledPages.Contains(page))
                        {
                            return false;
                        }
                    }
                }
            }

            if (enabledPages2 != null)
            {
                if (enabledPages2.Any())
                {
                    if (ItemName == "Header_Gutachter")
                    {
                        if (enabledPages2.Contains(page))
                        {
                            return false;
                        }
                    }
                    else if (ItemName == "Header")
                    {
                        if (enabledPages2.Contains(page))
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }

            // Header under the named script, and Header_Gutachter on pages that reach this point,
            // never run.
            if (ItemName == "Header" && processor.ScriptName == "Rechnungen/Kostenvoranschläge")
            {
                return false;
            }
            else if (ItemName == "Header_Gutachter")
            {
                return false;
            }

            // Every other case runs only when none of the configured fields already has a result
            // on the page.
            if (headerConfiguration != null)
            {
                foreach (LineItemHeaderConfiguration config in headerConfiguration)
                {
                    if (_results.ContainsField(config.FieldName, page))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Processes the header search on all pages.
        /// </summary>
        /// <param name="timeResults">The time results.</param>
        /// <returns></returns>
        public override int Process(ScriptTimeResult timeResults)
        {

            // Exceptions are logged through HandleException, and the method returns 0 on every
            // path.
            try
            {
                Stopwatch sw = new Stopwatch();

                sw.Start();

                if (Testmode)
                {
                    AddDetail("Trying to find position heads");
                }

                // When the inherited CheckCondition fails, headerFields is emptied, so the border
                // and line queries report no headers for any page.
                Initialize();

                if (!CheckCondition())
                {
                    headerFields.Clear();
                    foundHeaders = false;
                    return 0;
                }

                if (headerConfiguration != null && headerConfiguration.Length > 0 && ocrResults != null)
                {

                    headerFields.Clear();
                    // A fresh identifier is created per run, after the previous run's headers are
                    // cleared.
                    learningIdentifier = Guid.NewGuid().ToString();

                    foundHeaders = false;

                    // Initialize hardcoded Belowfield configuration
                    if (!initialized)
                    {
                        // regionBelow is configured only once, so a BelowMultiplicator set after
                        // the first run does not reach it. For example, a multiplicator of 1 gives
                        // a height multiplicator of 11.
                        regionBelow.WidthMultiplicator = 100;
                        regionBelow.HeightMultiplicator = 11 * belowMultiplicator;

                        initialized = true;
                    }
                  
                    // yes is true when any configuration has attached regions. In that case every
                    // page uses the structure matcher, and the keyword search is not tried.
                    bool yes = false;
                    foreach (LineItemHeaderConfiguration config in headerConfiguration)
                    {
                        if (config.AttachedRegions != null)
                        {
                            if (config.AttachedRegions.Count > 0)
                            {
                                yes = true;
                            }
                        }
                    }

                    //Find the headers
                    foreach (SinglePageResultReader singlePage in ocrResults.OcrPages)
                    {
                        if (singlePage.Words != null)
                        {
                            // Per-page state is reset before searching, so the candidates and
                            // results of the previous page do not carry over into this one.
                            if (AutoCondition(singlePage.Page))
                            {
                                possibleResults.Clear();
                                finalResults.Clear();
                                finalItems.Clear();

                                tempResults = null;

                                if (yes)
                                {
                                    if (FindHeadersByStructure(singlePage))
                                    {
                                        SortHeaders();
                                        if (Testmode)
                                        {
                                            AddDetail("Found the headers by structure.");
                                        }

                                        SaveHeaderStructure(singlePage.Page);
                                    }
                                }
                                else if (FindHeadersMain(singlePage))
                                {
                                    SortHeaders();

                                    if (Testmode)
                                    {
                                        AddDetail("Found the headers.");
                                    }

                                    SaveHeaderStructure(singlePage.Page);
                                }
                            }

                            // CreateResults runs for every page that has words, even when
                            // AutoCondition declined it, and applies the mandatory-field rule to
                            // whatever finalResults holds at that point.
                            CreateResults(singlePage.Page);
                        }
                    }
                }
                else
                {
                    if (Testmode)
                    {
                        AddDetail("No header fields and keyword tables defined.");
                    }
                }

                // PostAnalyze runs once, after all pages, and works on the shared page results
                // rather than only this finder's own.
                PostAnalyze();

                sw.Stop();

                if (Testmode)
                {
                    AddDetail("Processed recognition in " + sw.ElapsedMilliseconds + " ms");
                }

                timeResults.ProcessingTime = sw.ElapsedMilliseconds;
                timeResults.identifier = Identifier.ToString();
                timeResults.ResultName = this.ToString();
                timeResults.ResultType = this.GetType();
            }
            catch (Exception ex)
            {
                HandleException(ex, "Log Only Policy", false);
            }

            return 0;
        }

        private void PostAnalyze()
        {
            // Adjusts the shared page results with label heuristics, page by page. Some blocks
            // apply only when LinkName is Header Lackierung; the later ones run for any link name.
            // Each new label goes through AddResult(RecognitionResult), which also stores it in
            // headerFields.
            if (Results != null)
            {
                foreach (KeyValuePair<int, Dictionary<string, RecognitionResult>> pair in Results.PageResults)
                {
                    if( LinkName == "Header Lackierung")
                    {
                        // When a Lackierung Eur or Aw label exists, an item reading exactly AB- on
                        // the same line becomes Pos_Label_Lackierung_Abzug. Aw is used as the
                        // reference when both labels exist.
                        if (HeaderExsists(pair, "Pos_Label_Lackierung_Eur") || HeaderExsists(pair, "Pos_Label_Lackierung_Aw"))
                        {
                            RecognitionResult result = pair.Value.ContainsKey("Pos_Label_Lackierung_Aw") ? pair.Value["Pos_Label_Lackierung_Aw"] : pair.Value["Pos_Label_Lackierung_Eur"];
                            SinglePageResultReader page = base.OcrResults.GetPage(result.Page);

                            if (page != null)
                            {
                                OcrLine ocrLine = page.GetLine(result.Line);

                                if (ocrLine != null && ocrLine.InnerItems != null)
                                {
                                    OcrItem item = ocrLine.InnerItems.FirstOrDefault(c => c.Text == "AB-");

                                    if (item != null)
                                    {
                                        RecognitionResult newResult = item.ToRecognitionResult("Pos_Label_Lackierung_Abzug", 100, RecognitionType.Fix, this.Identifier);
                                        AddResult(newResult);
                                    }
                                }
                            }
                        }

                        // When the labels read like description, position, amount and quantity,
                        // and the total and unit price point at the same region, one word was
                        // matched twice. The position label then becomes the article number, and
                        // the unit price is dropped.
                        if (HeaderExsists(pair, "Pos_Label_Description", "bezeichnung") &&
                            !pair.Value.ContainsKey("Pos_Label_ArticleNumber") && 
                            HeaderExsists(pair, "Pos_Label_Position", "Position") &&
                            HeaderExsists(pair, "Pos_Label_TotalPrice", "Betrag") &&
                            HeaderExsists(pair, "Pos_Label_UnitPrice", "Betrag") &&
                            HeaderExsists(pair, "Pos_Label_Quantity", "Menge") &&
                            pair.Value["Pos_Label_TotalPrice"].Region == pair.Value["Pos_Label_UnitPrice"].Region)
                        {


                            RecognitionResult positionResult = pair.Value["Pos_Label_Position"];

                            // RemoveResult2 only runs when a linked OCR item exists. The rename
                            // is done afterwards on the shared result.
                            if(positionResult.LinkedOcrItem != null)
                            RemoveResult2("Pos_Label_Position", positionResult.LinkedOcrItem);

                            // Renaming changes the shared result object, so it is stored again
                            // under its new name before the old key is removed from the page's
                            // dictionary.
                            positionResult.ItemName = "Pos_Label_ArticleNumber";
                            AddResult(positionResult);
                            pair.Value.Remove("Pos_Label_Position");

                            RecognitionResult priceResult = pair.Value["Pos_Label_UnitPrice"];

                            if(priceResult.LinkedOcrItem != null)
                            RemoveResult2("Pos_Label_UnitPrice", priceResult.LinkedOcrItem);

                            pair.Value.Remove("Pos_Label_UnitPrice");
                        }

                        // An item reading exactly /0,1h on the line of the ArbeitsPosNr label, or
                        // else the ArbeitsgangBenennung label, becomes Pos_Label_Lackierung_0,1h.
                        if (HeaderExsists(pair, "Pos_Label_Lackierung_ArbeitsPosNr") || HeaderExsists(pair, "Pos_Label_Lackierung_ArbeitsgangBenennung")) {
                            RecognitionResult result = pair.Value.ContainsKey("Pos_Label_Lackierung_ArbeitsPosNr") ? pair.Value["Pos_Label_Lackierung_ArbeitsPosNr"] : pair.Value["Pos_Label_Lackierung_ArbeitsgangBenennung"];
                            SinglePageResultReader page = base.OcrResults.GetPage(result.Page);

                            if (page != null)
                            {
                                OcrLine ocrLine = page.GetLine(result.Line);

                                if (ocrLine != null && ocrLine.InnerItems != null)
                                {
                                    OcrItem item = ocrLine.InnerItems.FirstOrDefault(c => c.Text == "/0,1h");

                                    if (item != null)
                                    {
                                        RecognitionResult newResult = item.ToRecognitionResult("Pos_Label_Lackierung_0,1h", 100, RecognitionType.Fix, this.Identifier);
                                        AddResult(newResult);
                                    }
                                }
                            }
                        }
                    }

                    // FindShiftedEurCell returns at once unless LinkName equals its last argument.
                    // The four calls pass different link names, so at most one of them acts for a
                    // given LinkName.
                    FindShiftedEurCell(pair, "Pos_Label_Ersatz_Dvn", "Pos_Label_Ersatz_Eur", "Header Ersatzteile");
                    FindShiftedEurCell(pair, "Pos_Label_Arbeitslohn_Dvn", "Pos_Label_Arbeitslohn_Eur", "Header Arbeitslohn");
                    FindShiftedEurCell(pair, "Pos_Label_Lackierung_Dvn", "Pos_Label_Lackierung_Eur", "Header Lackierung");
                    FindShiftedEurCell(pair, "Pos_Label_Nebenkosten_Dvn", "Pos_Label_Nebenkosten_Eur", "Header Nebenkosten");

                    // Without Aw and Eur labels, but with ArbeitsgangBenennung, an ArbeitsPosNr
                    // reading like Leit-NR and an Arbeitslohn Aw label, a Pos_Label_Lackierung_Aw
                    // label is built. It takes the Arbeitslohn label's x, width, height and text
                    // and places them at the ArbeitsgangBenennung label's y.
                    if (LinkName == "Header Lackierung" && !HeaderExsists(pair, "Pos_Label_Lackierung_Aw") && HeaderExsists(pair, "Pos_Label_Lackierung_ArbeitsgangBenennung") && HeaderExsists(pair, "Pos_Label_Lackierung_ArbeitsPosNr", "Leit-NR") && HeaderExsists(pair, "Pos_Label_Arbeitslohn_Aw") && !HeaderExsists(pair, "Pos_Label_Lackierung_Eur"))
                    {
                        RecognitionResult arbeitResult = pair.Value["Pos_Label_Lackierung_ArbeitsgangBenennung"];
                        RecognitionResult lohnResult = pair.Value["Pos_Label_Arbeitslohn_Aw"];

                        OcrItem temp = arbeitResult.LinkedOcrItem.Clone(false);
                        temp.Region = new Rectangle(lohnResult.Region.X, arbeitResult.Region.Y, lohnResult.Region.Width, lohnResult.Region.Height);
                        temp.Text = lohnResult.Text;
                        RecognitionResult newResult = temp.ToRecognitionResult("Pos_Label_Lackierung_Aw", 100, RecognitionType.Fix, this.Identifier);
                        newResult.Region = temp.Region;
                        
                        AddResult(newResult);
                    }

                    // A missing Ersatz_Anz label is taken from an item on the same line that
                    // starts left of the TeileBenennung label's right edge and whose text
                    // IsSimilar to Menge with 80.
                    if (HeaderExsists(pair, "Pos_Label_Ersatz_TeileBenennung") && !HeaderExsists(pair, "Pos_Label_Ersatz_Anz"))
                    {
                        RecognitionResult result = pair.Value["Pos_Label_Ersatz_TeileBenennung"];
                        SinglePageResultReader page = base.OcrResults.GetPage(result.Page);

                        if (page != null)
                        {
                            OcrLine ocrLine = page.GetLine(result.Line);

                            if (ocrLine != null && ocrLine.InnerItems != null)
                            {
                                OcrItem item = ocrLine.InnerItems.FirstOrDefault(c => c.Region.Left < result.Region.Right && c.Text.IsSimilar("Menge", 80, true));
                                    
                                if (item != null)
                                {
                                    RecognitionResult newResult = item.ToRecognitionResult("Pos_Label_Ersatz_Anz", 100, RecognitionType.Fix, this.Identifier);
                                    AddResult(newResult);
                                }
                            }
                        }
                    }

                    // When SimpleDmsChecker matches the named system for this file, the
                    // Pos_Label_Aw label is removed from the page's results and from headerFields.
                    if (SimpleDmsChecker.IsDms("Bradeto", this.OcrFile, base.OcrResults))
                    {
                        pair.Value.Remove("Pos_Label_Aw");
                        if (HeaderFields.ContainsKey(pair.Key))
                        {
                            RecognitionResult awResult = HeaderFields[pair.Key].FirstOrDefault(c => c.ItemName == "Pos_Label_Aw");
                            if (awResult != null)
                                HeaderFields[pair.Key].Remove(awResult);
                        }
                    }

                    // Nur Label
                    if (HeaderExsists(pair, "Pos_Label_Quantity", "Menge") && HeaderExsists(pair, "Pos_Label_Description", "bezeichnung") && !pair.Value.ContainsKey("Pos_Label_ArticleNumber") && !pair.Value.ContainsKey("Pos_Label_Position"))
                    {
                        // With quantity and description labels but neither an article number nor a
                        // position, an item similar to Nummer that starts left of the quantity
                        // label's right edge becomes the article number. This happens only when
                        // exactly one item on the line ends left of the quantity label.
                        RecognitionResult quantResult = pair.Value["Pos_Label_Quantity"];
                        SinglePageResultReader page = base.OcrResults.GetPage(quantResult.Page);

                        if (page != null)
                        {
                            OcrLine ocrLine = page.GetLine(quantResult.Line);

                            if (ocrLine != null && ocrLine.InnerItems != null)
                            {
                                OcrItem item = ocrLine.InnerItems.FirstOrDefault(c => c.Region.Left < quantResult.Region.Right && c.Text.IsSimilar("Nummer", 80, true));

                                //nur ein Item links vor der Menge
                                if (ocrLine.InnerItems.Count(c => c.Region.Right < quantResult.Region.Left) == 1)
                                {
                                    if (item != null)
                                    {
                                        RecognitionResult newResult = item.ToRecognitionResult("Pos_Label_ArticleNumber", 100, RecognitionType.Fix, this.Identifier);
                                        AddResult(newResult);
                                    }
                                }
                            }
                        }
                    }

                    // This is the same rule anchored on the description label instead of the
                    // quantity label.
                    if (HeaderExsists(pair, "Pos_Label_Description", "bezeichnung") && !pair.Value.ContainsKey("Pos_Label_ArticleNumber") && !pair.Value.ContainsKey("Pos_Label_Position"))
                    {
                        RecognitionResult descrResult = pair.Value["Pos_Label_Description"];
                        SinglePageResultReader page = base.OcrResults.GetPage(descrResult.Page);

                        if (page != null)
                        {
                            OcrLine ocrLine = page.GetLine(descrResult.Line);

                            if (ocrLine != null && ocrLine.InnerItems != null)
                            {
                                OcrItem item = ocrLine.InnerItems.FirstOrDefault(c => c.Region.Left < descrResult.Region.Right && c.Text.IsSimilar("Nummer", 80, true));

                                //nur ein Item links vor der Bezeichnung
                                if (ocrLine.InnerItems.Count(c => c.Region.Right < descrResult.Region.Left) == 1)
                                {
                                    if (item != null)
                                    {
                                        RecognitionResult newResult = item.ToRecognitionResult("Pos_Label_ArticleNumber", 100, RecognitionType.Fix, this.Identifier);
                                        AddResult(newResult);
                                    }
                                }
                            }
                        }
                    }

                    // Nur Label
                    if (HeaderExsists(pair, "Pos_Label_Position", "pos") && HeaderExsists(pair, "Pos_Label_Description", "bezeichnung") && !pair.Value.ContainsKey("Pos_Label_ArticleNumber"))
                    {
                        // Between the position and description labels, an item similar to Nummer
                        // that starts right of the position label and ends left of the description
                        // label becomes the article number.
                        RecognitionResult posResult = pair.Value["Pos_Label_Position"];
                        RecognitionResult descrResult = pair.Value["Pos_Label_Description"];
                        SinglePageResultReader page = base.OcrResults.GetPage(posResult.Page);

                        if (page != null)
                        {
                            OcrLine ocrLine = page.GetLine(posResult.Line);

                            if (ocrLine != null && ocrLine.InnerItems != null)
                            {
                                OcrItem item = ocrLine.InnerItems.FirstOrDefault(c => c.Region.Left > posResult.Region.Right && c.Region.Right < descrResult.Region.Left && c.Text.IsSimilar("Nummer", 80, true));

                                if (item != null)
                                {
                                    RecognitionResult newResult = item.ToRecognitionResult("Pos_Label_ArticleNumber", 100, RecognitionType.Fix, this.Identifier);
                                    AddResult(newResult);
                                }
                            }
                        }
                    }

                    // A position label reading like Nr., next to a description label and with a
                    // total price or quantity label of the expected text, is renamed to the
                    // article number.
                    if (HeaderExsists(pair, "Pos_Label_Description", "bezeichnung") && HeaderExsists(pair, "Pos_Label_Position", "Nr.") && !pair.Value.ContainsKey("Pos_Label_ArticleNumber") && (HeaderExsists(pair, "Pos_Label_TotalPrice", "betrag") || HeaderExsists(pair, "Pos_Label_Quantity", "menge einheit")))
                    {

                        RecognitionResult finalResult = pair.Value["Pos_Label_Position"];
                        finalResult.ItemName = "Pos_Label_ArticleNumber";
                        pair.Value.Remove("Pos_Label_Position");
                        AddResult(finalResult);
                    }

                    //Evaluate the quantity unit
                    if (pair.Value.ContainsKey("Pos_Label_Quantity") && pair.Value["Pos_Label_Quantity"].Text.ToLower() == "menge einheit")
                    {
                        // A quantity label reading menge einheit, in any case, whose linked item
                        // holds exactly two inner words gives its second word as Pos_Label_Unit.
                        RecognitionResult result = pair.Value["Pos_Label_Quantity"];
                        if (result.LinkedOcrItem != null && result.LinkedOcrItem.InnerItems != null)
                        {
                            if (result.LinkedOcrItem.InnerItems.Count == 2)
                            {
                                RecognitionResult newResult = result.LinkedOcrItem.InnerItems[1].ToRecognitionResult("Pos_Label_Unit", 100, RecognitionType.Fix, this.Identifier);
                                AddResult(newResult);
                            }
                        }
                    }

                    // When the position and description labels are on the same line with exactly
                    // one item between them, that item becomes the article number if it is similar
                    // to Nummer with 90.
                    if (pair.Value.ContainsKey("Pos_Label_Position") && pair.Value.ContainsKey("Pos_Label_Description") && !pair.Value.ContainsKey("Pos_Label_ArticleNumber"))
                    {
                        RecognitionResult posResult = pair.Value["Pos_Label_Position"];
                        RecognitionResult descrResult = pair.Value["Pos_Label_Description"];

                        if (posResult != null && descrResult != null && posResult.Line == descrResult.Line)
                        {
                            SinglePageResultReader simplePage = base.OcrResults.GetPage(posResult.Page);

                            if (simplePage != null)
                            {
                                OcrLine ocrLine = simplePage.GetLine(posResult.Line);

                                if (ocrLine != null && ocrLine.InnerItems != null)
                                {
                                    List<OcrItem> innerItems = ocrLine.InnerItems.Where(c => c.Region.Left > posResult.Region.Right && c.Region.Right < descrResult.Region.Left).ToList();

                                    if (innerItems.Count() == 1)
                                    {
                                        if (innerItems.FirstOrDefault(c => c.Text.IsSimilar("Nummer", 90, true)) != null)
                                        {
                                            RecognitionResult newResult = innerItems.First().ToRecognitionResult("Pos_Label_ArticleNumber", 100, RecognitionType.Fix, this.Identifier);
                                            AddResult(newResult);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Handles an amount column whose EUR caption sits on the line under the DVN label. If the
        /// DVN label exists for the given link name and no Eur label does, it looks on the next
        /// line for an item reading exactly EUR whose left edge IsSimilar to the DVN label's right
        /// edge, with ten times the label height.
        /// </summary>
        private void FindShiftedEurCell(KeyValuePair<int, Dictionary<string, RecognitionResult>> pr, string dvnCell, string eurCell, string linkName)
        {
            if (LinkName != linkName)
                return;

            if (HeaderExsists(pr, dvnCell, "DVN") && !HeaderExsists(pr, eurCell))
            {
                RecognitionResult dvnResult = pr.Value[dvnCell];
                SinglePageResultReader page = base.OcrResults.GetPage(dvnResult.Page);
 
                if (page != null)
                {
                    OcrLine ocrLine = page.GetLine(dvnResult.Line + 1);

                    if (ocrLine != null && ocrLine.InnerItems != null)
                    {
                        OcrItem item = ocrLine.InnerItems.FirstOrDefault(c => c.Text == "EUR");
                        if (item != null)
                        {
                            if (item.Region.Left.IsSimilar(dvnResult.Region.Right, dvnResult.Region.Height * 10))
                            {
                                // The last item on the line after the EUR caption that looks like
                                // an amount, such as 1.234,56, 1 234,56 or 12,50*, supplies the x,
                                // width and height of a new EUR label placed at the DVN label's y.
                                OcrLine eurOcrLine = page.GetLine(item.Line + 1);

                                if (eurOcrLine != null)
                                {
                                    OcrItem amountItem = eurOcrLine.InnerItems.LastOrDefault(c => Regex.IsMatch(c.Text, @"^(?<EUR>((\d( )?\d{3})|(\d[.])?\d{1,3})( )?(,|\.) ?\d{1,4}\*?)$"));

                                    if (amountItem != null)
                                    {
                                        // The clone gets no inner items and the text EUR, and the
                                        // result's Region is then set explicitly to the shifted
                                        // rectangle.
                                        OcrItem tempItem = amountItem.Clone(false);
                                        tempItem.InnerItems = new List<OcrItem>();
                                        tempItem.Text = "EUR";
                                        tempItem.Region = new Rectangle(tempItem.Region.Left, dvnResult.Region.Y, tempItem.Region.Width, tempItem.Region.Height);

                                        RecognitionResult theResult = tempItem.ToRecognitionResult(eurCell, 100, RecognitionType.Fix, this.Identifier);
                                        theResult.Region = tempItem.Region;
                                        AddResult(theResult);
                                    }
                                }
                            }
                        }

                        
                    }
                }
            }
        }

        /// <summary>
        /// True when the page has a result under this name.
        /// </summary>
        private static bool HeaderExsists(KeyValuePair<int, Dictionary<string, RecognitionResult>> pr, string name)
        {
            return pr.Value.ContainsKey(name);
        }

        /// <summary>
        /// True when the result exists and its text IsSimilar to the expected text with 80 and the
        /// flag true.
        /// </summary>
        private static bool HeaderExsists(KeyValuePair<int, Dictionary<string, RecognitionResult>> pr, string name, string value)
        {
            return pr.Value.ContainsKey(name) && pr.Value[name].Text.IsSimilar(value, 80, true);
        }

        /// <summary>
        /// Stores an already built result in the shared results and in headerFields. Unlike
        /// AddResult(OcrItem, ...), it touches neither finalResults nor finalItems and never adds
        /// the same object to a page twice.
        /// </summary>
        private void AddResult(RecognitionResult result)
        {
            Results.AddResult(result, false);
            result.Recognized = true;

            if (!headerFields.ContainsKey(result.Page))
            {
                headerFields.Add(result.Page, new List<RecognitionResult>());
            }

            if (!headerFields[result.Page].Contains(result))
            {
                headerFields[result.Page].Add(result);
            }
        }
    }
}
