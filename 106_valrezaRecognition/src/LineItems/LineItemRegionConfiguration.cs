/*
 * Works out, for each OCR page, the vertical band that holds a table's line items and returns it
 * as a LineItemPageConfig. Initialize walks the main script tree once to collect header finders.
 * It sorts them into top and bottom lists by matching LinkName against the configured header
 * names, and also keeps a list of every header finder. CreateRegion takes the top edge from a top
 * header finder or, failing that, from top border fields. It takes the bottom edge from bottom
 * finders or bottom border fields, falling back to the image height. The foundTop and foundBottom
 * flags carry over between CreateRegion calls so a table can span pages; PreSetRecognitionObjects
 * clears them, and Initialize must run before CreateRegion or the finder lists stay empty.
 */
using valreza.AF.Common.Attributes;
using valreza.AF.Common;
using System;
using System.Collections.Generic;
using System.Drawing;

using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using System.Linq;
using valreza.Recognition.Attributes;
using valreza.Recognition.ConfigurationForms;

namespace valreza.Recognition.LineItems
{
    /// <summary>
    /// Properties marked SerializeToScript hold the saved configuration; the private finder lists
    /// and flags further down are runtime state built by Initialize and CreateRegion.
    /// </summary>
    public class LineItemRegionConfiguration : RecognitionObjectBase
    {
        public override string ToString()
        {
            return "Region Configuration";
        }

        /// <summary>
        /// Compared with the corresponding header names in FindAlternatriveTop; a value starting
        /// with "Invoice" turns that alternative top search off.
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// Each entry is a LinkName; Initialize gathers every LineItemHeaderFinder with that name
        /// into topFinders in array order, and that order decides which finder wins in
        /// CreateRegion.
        /// </summary>
        private string[] lineItemHeaderTop;
        [SerializeToScript]
        public string[] LineItemHeaderTop
        {
            get { return lineItemHeaderTop; }
            set { lineItemHeaderTop = value; }
        }

        /// <summary>
        /// Same as LineItemHeaderTop but fills bottomFinders, whose hits close a region on the
        /// current page or signal that the table continues on a later page.
        /// </summary>
        private string[] lineItemHeaderBottom;
        [SerializeToScript]
        public string[] LineItemHeaderBottom
        {
            get { return lineItemHeaderBottom; }
            set { lineItemHeaderBottom = value; }
        }

        /// <summary>
        /// Fallback for the top edge, used only when no top finder hit on the page: the lowest
        /// bottom among these fields' results becomes the top.
        /// </summary>
        private LineItemBorder[] topFields;
        [SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        public LineItemBorder[] TopFields
        {
            get { return topFields; }
            set { topFields = value; }
        }

        /// <summary>
        /// Candidates for the bottom edge; the highest top among the accepted results becomes the
        /// region bottom. Each entry's MustIntersectWithBottomRegion and IsEndOfTable flags change
        /// how its result is accepted.
        /// </summary>
        private LineItemBorder[] bottomFields;
        [SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        public LineItemBorder[] BottomFields
        {
            get { return bottomFields; }
            set { bottomFields = value; }
        }

        private bool runAlways = false;

        [SerializeToScript]
        public bool RunAlways
        {
            get { return runAlways; }
            set { runAlways = value; }
        }

        /// <summary>
        /// When true, top border field results must start in the upper third of the image; for
        /// example, with a height of 3508 only results whose Region.Top is below 1169 are kept.
        /// </summary>
        private bool checkTopBorder = false;
        [SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Top border must be found at the top of the image?", 6)]

        public bool CheckTopBorder
        {
            get { return checkTopBorder; }
            set { checkTopBorder = value; }
        }

        /// <summary>
        /// When true, bottom candidates are narrowed to one footer label in the fixed priority
        /// Label_TeileVoll, AddCost1, Gross. If none is present, only results starting in the
        /// lowest quarter, or from fields exempt from the bottom region, are kept.
        /// </summary>
        private bool checkBottomBorder = false;
        [SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Bottom border must be found at the bottom of the image?", 7)]
        public bool CheckBottomBorder
        {
            get { return checkBottomBorder; }
            set { checkBottomBorder = value; }
        }



        /// <summary>
        /// When false, CreateRegion returns a region even without a found top and bottom, unless a
        /// stop-at field ends the table first. When true, the next-page lookahead and the extra
        /// header search decide the outcome.
        /// </summary>
        private bool bordersMustExist = false;
        [SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Borders must exist?", 4)]
        public bool BordersMustExist
        {
            get { return bordersMustExist; }
            set { bordersMustExist = value; }
        }



        /// <summary>
        /// Set once a page had both a top header hit and a bottom finder hit below it. It stays set
        /// until page 1 is processed again. While it is set, later pages lacking such a pair return
        /// null unless they are the last page.
        /// </summary>
        private bool foundTopAndBottomHeader = false;

        /// <summary>
        /// When true, border fields are searched in a fixed upper region and a fixed lower region
        /// of the page; when false both regions are the whole page, so any position counts.
        /// </summary>
        private bool fieldRegionMustExist = true;
        [SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Validate againt top/bottom region?", 0)]
        public bool FieldRegionMustExist
        {
            get { return fieldRegionMustExist; }
            set { fieldRegionMustExist = value; }
        }




        /// <summary>
        /// If any of these fields has a result on the page and no bottom was found, CreateRegion
        /// ends the table there: it clears foundTop and returns null.
        /// </summary>
        private string[] stopAtFields;

        [SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        public string[] StopAtFields
        {
            get { return stopAtFields; }
            set { stopAtFields = value; }
        }



        /// <summary>
        /// These start as empty lists, so CreateRegion can loop over them before Initialize runs.
        /// Initialize replaces topFinders and bottomFinders only when the matching name array is
        /// set.
        /// </summary>
        public List<LineItemHeaderFinder> topFinders = new List<LineItemHeaderFinder>();
        private List<LineItemHeaderFinder> bottomFinders = new List<LineItemHeaderFinder>();
        /// <summary>
        /// Every LineItemHeaderFinder in the script, used to close a region at another header found
        /// below the current top.
        /// </summary>
        private List<LineItemHeaderFinder> headerFinders = new List<LineItemHeaderFinder>();
        /// <summary>
        /// Guards Initialize so the finder lists are built once; headerFinders is only appended to,
        /// so a second pass would duplicate its entries.
        /// </summary>
        private bool initialized = false;

        /// <summary>
        /// Carried between CreateRegion calls for consecutive pages. A found top with no bottom
        /// leaves foundTop set, so the next page's region can start at that page's top edge.
        /// </summary>
        private bool foundBottom = false;
        private bool foundTop = false;



        /// <summary>
        /// Resolves configured names to finder objects by walking from the main script processor;
        /// must run before CreateRegion for the finder lists to be filled.
        /// </summary>
        public void Initialize()
        {
            if (!initialized)
            {
                ScriptProcessor mainScript = FindMainScriptProcessor();
                if (lineItemHeaderTop != null)
                {
                    // A fresh list replaces the default. Every finder matching any of the names is
                    // appended in array order, and a name that matches several finders adds all of
                    // them.
                    topFinders = new List<LineItemHeaderFinder>();
                    foreach (string t in lineItemHeaderTop)
                    {
                        FindHeaderFinders(t, mainScript, topFinders);
                    }
                }
                if (lineItemHeaderBottom != null)
                {
                    bottomFinders = new List<LineItemHeaderFinder>();
                    foreach (string t in lineItemHeaderBottom)
                    {
                        FindHeaderFinders(t, mainScript, bottomFinders);
                    }
                }
                FindAllHeaderFinders(mainScript);
                initialized = true;
            }
        }

        /// <summary>
        /// Recursively collects every LineItemHeaderFinder under o. Matching uses exact type
        /// equality, so subclasses of LineItemHeaderFinder are not collected.
        /// </summary>
        private void FindAllHeaderFinders(IRecognitionObject o)
        {
            if (o == null)
                return;
            if (o.GetType() == typeof(LineItemHeaderFinder))
            {
                headerFinders.Add(o as LineItemHeaderFinder);
            }

            // A ScriptProcessor's LineitemSteps are checked only one level deep; deeper nesting is
            // reached only through the RecognitionSteps recursion below.
            if (o.GetType() == typeof(ScriptProcessor))
            {
                if ((o as ScriptProcessor).LineitemSteps != null)
                {
                    foreach (IRecognitionStep s in (o as ScriptProcessor).LineitemSteps)
                    {
                        if (s.GetType() == typeof(LineItemHeaderFinder))
                        {
                            headerFinders.Add(s as LineItemHeaderFinder);
                        }
                    }
                }
            }

            if (o is IRecognitionStep)
            {
                if ((o as IRecognitionStep).RecognitionSteps != null)
                {
                    foreach (IRecognitionStep s in (o as IRecognitionStep).RecognitionSteps)
                    {
                        FindAllHeaderFinders(s);
                    }
                }
            }

        }

        /// <summary>
        /// Same walk as FindAllHeaderFinders, but adds only finders whose LinkName equals name,
        /// appending to the list passed in.
        /// </summary>
        private void FindHeaderFinders(string name, IRecognitionObject o, List<LineItemHeaderFinder> finder)
        {
            if (o == null)
                return;
            if (o.GetType() == typeof(LineItemHeaderFinder))
            {
                if ((o as LineItemHeaderFinder).LinkName == name)
                {
                    finder.Add(o as LineItemHeaderFinder);
                }
            }

            if (o.GetType() == typeof(ScriptProcessor))
            {
                if ((o as ScriptProcessor).LineitemSteps != null)
                {
                    foreach (IRecognitionStep s in (o as ScriptProcessor).LineitemSteps)
                    {
                        if (s.GetType() == typeof(LineItemHeaderFinder))
                        {
                            if ((s as LineItemHeaderFinder).LinkName == name)
                            {
                                finder.Add(s as LineItemHeaderFinder);
                            }
                        }
                    }
                }
            }

            if (o is IRecognitionStep)
            {
                if ((o as IRecognitionStep).RecognitionSteps != null)
                {
                    foreach (IRecognitionStep s in (o as IRecognitionStep).RecognitionSteps)
                    {
                        FindHeaderFinders(name, s, finder);
                    }
                }
            }
        }


        /// <summary>
        /// Clears the cross-page flags before the base setup, so a new run starts with no open
        /// table.
        /// </summary>
        public override bool PreSetRecognitionObjects(IRecognitionObject parent)
        {
            foundBottom = false;
            foundTop = false;
            return base.PreSetRecognitionObjects(parent);
        }

        /// <summary>
        /// Looks ahead for a table continuation. Returns true at the first later page where a
        /// bottom finder hit or a bottom field result intersects bottomRegion. bottomRegion is the
        /// current page's rectangle, reused unchanged for later pages.
        /// </summary>
        private bool FindHeadersOrFieldsNextPage(int page, Rectangle bottomRegion)
        {
            if (ocrResults != null)
                foreach (SinglePageResultReader reader in ocrResults)
                {
                    if (reader.Page > page)
                    {

                        if (bottomFinders != null)
                        {
                            foreach (LineItemHeaderFinder f in bottomFinders)
                            {
                                if (f.GetBottomBorder(reader.Page) != -1)
                                {
                                    return true;
                                }
                            }
                        }

                        if (bottomFields != null)
                        {
                            foreach (LineItemBorder s in bottomFields)
                            {
                                RecognitionResult res = _results.GetResult(s.Fieldname, reader.Page);
                                if (res != null)
                                {
                                    if (res.Region.IntersectsWith(bottomRegion))
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }

            return false;
        }

        /// <summary>
        /// When true, CreateRegion also records the computed band as a LineItemRegion result.
        /// </summary>
        private bool createLineItemRegion = false;
        [SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Create Line item region?", 8)]

        public bool CreateLineItemRegion
        {
            get { return createLineItemRegion; }
            set { createLineItemRegion = value; }
        }



        /// <summary>
        /// Computes the line item band for one page and updates the cross-page flags; returns null
        /// when this page has no region to report.
        /// </summary>
        public LineItemPageConfig CreateRegion(SinglePageResultReader singlePage)
        {
            // Page 1 starts a new pass, so the sticky foundTopAndBottomHeader flag is cleared only
            // there.
            if (singlePage.Page == 1)
            {
                foundTopAndBottomHeader = false;
            }
            RecognitionResult fieldResult = null;
            int topLine = 1;
            int top = 0;
            int bottom = singlePage.ImageHeight;
            int bottomLine = singlePage.OcrLines.Count;
            LineItemHeaderFinder headerTop = null;

            Rectangle regionFieldsTop = Rectangle.Empty;
            Rectangle regionFieldsBottom = Rectangle.Empty;

            bool stopAtExists = false;

            // Only presence on this page matters, so the first stop-at field found is enough.
            if (stopAtFields != null)
            {
                foreach (string s in stopAtFields)
                {
                    if (_results.ContainsField(s, singlePage.Page))
                    {
                        stopAtExists = true;
                        break;
                    }
                }
            }

            if (fieldRegionMustExist)
            {
                // Example for a 2480 x 3508 page: the top region starts at x 310, y 1 and is 1754
                // high. The bottom region starts at x 124, y 2804 (3508 / 5 = 701, times 4) and is
                // 701 high. Both are as wide as the image, so they extend past its right edge.
                regionFieldsTop = new Rectangle(singlePage.ImageWidth / 8, 1, singlePage.ImageWidth, singlePage.ImageHeight / 2);
                if (Testmode)
                {
                    AddDetail("Top region for the top border fields", regionFieldsTop);
                }
                regionFieldsBottom = new Rectangle(singlePage.ImageWidth / 20, singlePage.ImageHeight / 5 * 4, singlePage.ImageWidth, singlePage.ImageHeight / 5);
                if (Testmode)
                {
                    AddDetail("Bottom region for the bottom border fields", regionFieldsBottom);
                }
            }
            else
            {
                regionFieldsTop = new Rectangle(0, 0, singlePage.ImageWidth, singlePage.ImageHeight);
                regionFieldsBottom = new Rectangle(0, 0, singlePage.ImageWidth, singlePage.ImageHeight);
            }

            LineItemHeaderFinder topFinder = null;

            //Find Top
            bool headerIsFound = false;

            int topHeaderLine = -1;
            if (topFinders != null)
            {
                // The first finder in list order with a hit on this page sets the top: its bottom
                // border becomes the region top and its line the top line. Finding a top also
                // clears foundBottom, opening a new table.
                foreach (LineItemHeaderFinder f in topFinders)
                {
                    if (f.GetBottomBorder(singlePage.Page) != -1)
                    {
                        topFinder = f;
                        foundTop = true;
                        headerIsFound = true;
                        foundBottom = false;

                        headerTop = f;
                        top = f.GetBottomBorder(singlePage.Page);
                        topLine = f.GetBottomBorderLine(singlePage.Page);
                        topHeaderLine = f.GetBottomBorderLine(singlePage.Page);
                        break;

                    }
                }
            }

            //Zero as top index doesn't make sense, so this is like if no header is found, so the field are used to find a top or bottom border
            if (top == 0 && topFields != null)
            {
                //Find top border as lowest field that is in the upper part of the image
                List<RecognitionResult> results = new List<RecognitionResult>();
                // A field flagged MultiField (searchNonMulti true) contributes all its results
                // without the top region check; a single field counts only when its result
                // intersects regionFieldsTop.
                foreach (LineItemBorder s in topFields)
                {
                    bool searchNonMulti = false;
                    FieldConfiguration fc = GetFieldConfiguration(s.Fieldname);
                    if (fc != null)
                    {
                        if (fc.MultiField)
                        {
                            searchNonMulti = true;
                        }
                    }

                    if (!searchNonMulti)
                    {
                        fieldResult = _results.GetResult(s.Fieldname, singlePage.Page);
                        if (fieldResult != null)
                        {
                            if (fieldResult.Region.IntersectsWith(regionFieldsTop))
                            {
                                results.Add(fieldResult);
                            }
                        }
                    }
                    else
                    {
                        List<RecognitionResult> multiFieldResults = _results.GetMultiResults(s.Fieldname, singlePage.Page);
                        if (multiFieldResults != null)
                        {
                            foreach (RecognitionResult mfr in multiFieldResults)
                            {
                                results.Add(mfr);
                            }
                        }
                    }
                }
                if (results.Count > 0)
                {
                    if (checkTopBorder)
                    {
                        int tempBottom = singlePage.ImageHeight / 3;
                        results = results.Where(v => v.Region.Top < tempBottom).ToList();
                    }
                    if (results.Count > 0)
                    {
                        foundTop = true;
                        foundBottom = false;

                        // For example, kept bottoms of 420 and 610 give a top of 610, and topLine
                        // is the line of the first result that ends at 610.
                        top = results.Max(c => c.Region.Bottom);
                        topLine = results.Where(c => c.Region.Bottom == top).ElementAt(0).Line;
                    }
                }
            }

            // is top footer at bottom
            bool topRegFound = false;
            List<RecognitionResult> topList = new List<RecognitionResult>();

            // Bottom finder hits below the current top become bottom candidates. topRegFound
            // records that one exists, which later forces the region to be returned when a top
            // header was also found.
            if (bottomFinders != null)
            {
                int tempTop = 0;
                foreach (LineItemHeaderFinder f in bottomFinders)
                {
                    tempTop = f.GetBottomBorder(singlePage.Page);
                    if (tempTop != -1 && tempTop > top)
                    {
                        topList.Add(f.GetBottomBorderResult(singlePage.Page));
                        topRegFound = true;
                    }
                }
            }

            List<string> validNames = new List<string>();
            if (bottomFields != null)
            {
                foreach (LineItemBorder s in bottomFields)
                {
                    bool searchNonMulti = false;
                    FieldConfiguration fc = GetFieldConfiguration(s.Fieldname);
                    if (fc != null)
                    {
                        if (fc.MultiField)
                        {
                            searchNonMulti = true;
                        }
                    }
                    if (!searchNonMulti)
                    {

                        fieldResult = _results.GetResult(s.Fieldname, singlePage.Page);
                        // A Label_TeileVoll result is always a candidate. If it also meets the
                        // next condition it is added twice, which does not change the minimum
                        // taken later.
                        if (fieldResult != null && fieldResult.ItemName == "Label_TeileVoll")
                        {
                            topList.Add(fieldResult);
                        }

                        // A single-field result counts if it is a valid Gross or AddCost1, lies in
                        // the bottom region, or its border entry does not require the bottom
                        // region. Entries in that last group are remembered in validNames for the
                        // checkBottomBorder filter.
                        if (fieldResult != null && (((fieldResult.ItemName == "Gross" || fieldResult.ItemName == "AddCost1") && fieldResult.Valid) || fieldResult.Region.IntersectsWith(regionFieldsBottom) || s.MustIntersectWithBottomRegion == false))
                        {
                            if (!s.MustIntersectWithBottomRegion)
                            {
                                validNames.Add(s.Fieldname);
                            }
                            topList.Add(fieldResult);
                            if (s.IsEndOfTable)
                            {
                                endOfTable = true;
                            }
                        }
                    }
                    else
                    {
                        // Multi-field results skip every position check here; any of them with
                        // IsEndOfTable also sets endOfTable.
                        List<RecognitionResult> multiFieldResults = _results.GetMultiResults(s.Fieldname, singlePage.Page);
                        if (multiFieldResults != null)
                        {
                            foreach (RecognitionResult mfr in multiFieldResults)
                            {
                                topList.Add(mfr);
                                if (s.IsEndOfTable)
                                {
                                    endOfTable = true;
                                }
                            }
                        }
                    }
                }

                // Top abolute 
                topList = topList.Where(c => c.Region.Bottom > top).ToList();
            }

            //Find Bottom if things found
            if (topList.Count > 0)
            {
                // When bottomFields is set, candidates ending at or above top have already been
                // dropped. The filters below apply in priority order, so a single footer label
                // present discards every other candidate.
                if (checkBottomBorder)
                {

                    // The lowest quarter starts at the height minus a quarter; for example, 3508 -
                    // 877 = 2631.
                    int tempBottom = singlePage.ImageHeight - singlePage.ImageHeight / 4;

                    //Check adten Label (Tailevoll) is found
                    if (topList.Where(c => c.ItemName == "Label_TeileVoll").Count() > 0) //Bottom Footer
                    {
                        topList = topList.Where(v => v.ItemName == "Label_TeileVoll").ToList();
                    }
                    else
                        if (topList.Where(c => c.ItemName == "AddCost1").Any())//Bottom Footer
                    {
                        topList = topList.Where(v => v.ItemName == "AddCost1").ToList();
                    }
                    else
                        if (topList.Where(c => c.ItemName == "Gross").Any()) //Bottom Footer
                    {
                        topList = topList.Where(v => v.ItemName == "Gross").ToList();
                    }
                    else
                    {
                        // validNames holds field names and is matched against ItemName, so results
                        // from entries that need not meet the bottom region survive regardless of
                        // position.
                        topList = topList.Where(v => v.Region.Top > tempBottom || validNames.Contains(v.ItemName)).ToList();//Not valid on bottom: KD Nr
                    }
                }
                if (topList.Count > 0)
                {
                    foundBottom = true;
                    // Bottom is the highest top among the candidates, so the band stops above the
                    // first footer item; for example, tops of 2900 and 3100 give a bottom of 2900.
                    bottom = topList.Min(c => c.Region.Top);
                    bottomLine = topList.Where(c => c.Region.Top == bottom).ElementAt(0).Line;
                }
            }

            bool nextPageHeaderFound = false;
            if (!foundBottom)
            {
                // With no bottom on this page, a hit on the next page (bottom finders first, then
                // top finders) means the table runs on. foundBottom is set so the region is still
                // accepted, nextPageHeaderFound keeps foundTop set for the next call, and bottom
                // stays at the image height.
                foreach (LineItemHeaderFinder f in bottomFinders)
                {
                    if (f.GetBottomBorder(singlePage.Page + 1) != -1)
                    {
                        nextPageHeaderFound = true;
                        foundBottom = true;
                        break;
                    }
                }

                //Check if the top region is on the next page
                foreach (LineItemHeaderFinder f in topFinders)
                {
                    if (f.GetBottomBorder(singlePage.Page + 1) != -1)
                    {
                        nextPageHeaderFound = true;
                        foundBottom = true;
                        break;
                    }
                }
            }

            RecognitionResult alternativeLightTopResult = null;
            // The alternative top applies only when a top header was found (topHeaderLine above 0)
            // and lies above the current top line; it then moves top, topLine and topHeaderLine up
            // to that result.
            if (FindAlternatriveTop(singlePage, topHeaderLine > 0, topHeaderLine, out alternativeLightTopResult))
            {
                if (alternativeLightTopResult != null)
                {
                    if (alternativeLightTopResult.Line < topLine)
                    {
                        top = alternativeLightTopResult.Region.Bottom;
                        topLine = alternativeLightTopResult.Line;
                        topHeaderLine = topLine;
                    }
                }
            }

            // For example, a top of 610 and a bottom of 2900 give a band 2290 high spanning the
            // full image width.
            int regionHeight = bottom - top;

            Rectangle region = new Rectangle(0, top, singlePage.ImageWidth, regionHeight);
            // Publishes the band as a LineItemRegion result whose Text is topLine and bottomLine
            // joined by a semicolon, for example "12;48".
            if (createLineItemRegion)
            {
                RecognitionResult newSearchResult = new RecognitionResult(RecognitionSource.RecognitionObject);
                newSearchResult.Region = region;
                newSearchResult.Text = topLine.ToString() + ";" + bottomLine.ToString();
                newSearchResult.ItemName = "LineItemRegion";
                newSearchResult.Page = singlePage.Page;
                newSearchResult.RecognitionType = RecognitionType.RegularExpression;
                _results.AddResult(newSearchResult);
            }
            bool mustBeValidated = false;
            // A top header together with a bottom finder hit below it forces the region to be
            // returned and sets the sticky page-pair flag.
            if (headerIsFound & topRegFound)
            {
                mustBeValidated = true;
                foundTopAndBottomHeader = true;
            }

            // A stop-at field on a page without any bottom ends the table: the open top is dropped
            // and no region is returned.
            if ((!foundBottom && stopAtExists))
            {
                foundTop = false;
                return null;
            }
            else
            {
                // Runs when borders are required and neither a bottom nor a later hit is known.
                // Another header below the top then closes the region. The region rectangle is
                // rebuilt with the new bottom.
                if (!(foundTop && (foundBottom || FindHeadersOrFieldsNextPage(singlePage.Page, regionFieldsBottom)) || !bordersMustExist))
                {
                    //Find higher line item header

                    if (headerIsFound)
                    {
                        // Takes the first other header finder in list order with a border below
                        // top, not necessarily the nearest one, and rebuilds region with that
                        // border as its bottom.
                        foreach (LineItemHeaderFinder headerFinder in headerFinders)
                        {
                            int tempTop = 0;
                            if (headerFinder != headerTop)
                            {
                                tempTop = headerFinder.GetBottomBorder(singlePage.Page);
                                if (tempTop != -1 && tempTop > top)
                                {
                                    foundBottom = true;
                                    bottom = headerFinder.GetBottomBorder(singlePage.Page);
                                    bottomLine = headerFinder.GetBottomBorderLine(singlePage.Page);
                                    region = new Rectangle(0, top, singlePage.ImageWidth, bottom - top);
                                    break;
                                }
                            }
                        }
                    }
                }

                // Once any page had a validated header pair, pages without one are skipped unless
                // they are the last page, judged by OcrPages.Count.
                if (!mustBeValidated && foundTopAndBottomHeader && singlePage.Page != ocrResults.OcrPages.Count)
                {
                    return null;
                }


                // Same test as above, evaluated again because foundBottom may have just been set;
                // FindHeadersOrFieldsNextPage can therefore run a second time.
                if ((foundTop && (foundBottom || FindHeadersOrFieldsNextPage(singlePage.Page, regionFieldsBottom)) || !bordersMustExist) || mustBeValidated)
                {
                    LineItemPageConfig lineItemPageRegion = new LineItemPageConfig();
                    lineItemPageRegion.Region = region;
                    lineItemPageRegion.HeaderFinder = topFinder;
                    lineItemPageRegion.Page = singlePage.Page;
                    lineItemPageRegion.TopHeaderFinderLine = topHeaderLine;

                    // A closed region resets foundBottom, and foundTop stays set only when the
                    // table continues onto the next page. When no bottom was found at all, both
                    // flags are left as they are, so the next page continues the table from its
                    // top edge.
                    if (foundBottom)
                    {
                        if (!nextPageHeaderFound)
                        {
                            foundTop = false;
                        }
                        foundBottom = false;
                    }
                    return lineItemPageRegion;

                }
                else
                {
                    // Reached only when borders are required and the top has neither a bottom nor
                    // a continuation; the region is still returned, but both flags are cleared,
                    // ending the table.
                    if (foundTop)
                    {
                        LineItemPageConfig lineItemPageRegion = new LineItemPageConfig();
                        lineItemPageRegion.Region = region;
                        lineItemPageRegion.HeaderFinder = topFinder;
                        lineItemPageRegion.Page = singlePage.Page;
                        lineItemPageRegion.TopHeaderFinderLine = topHeaderLine;

                        foundTop = false;
                        foundBottom = false;

                        return lineItemPageRegion;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when all of these hold: a TopLineItemBorder result exists on the page,
        /// a top header was found, ItemName does not start with "Invoice", no other corresponding
        /// header lies above topLine on this page, and ItemName is the last corresponding header on
        /// earlier pages. alternativeResult is set before these checks, so it can be non-null even
        /// when false is returned.
        /// </summary>
        private bool FindAlternatriveTop(SinglePageResultReader reader, bool foundHeader, int topLine, out RecognitionResult alternativeResult)
        {
            alternativeResult = Results.GetResult("TopLineItemBorder", reader.Page);
            if (this.ItemName != null && this.ItemName.StartsWith("Invoice"))
            {
                return false;
            }
            if (alternativeResult != null && foundHeader)
            {
                string[] corrHeaderNames = GetCorrespondingFieldNames();
                foreach (string fieldName in corrHeaderNames)
                {
                    if (fieldName != this.ItemName)
                    {
                        RecognitionResult corrHeader = Results.GetResult(fieldName, reader.Page);
                        if (corrHeader != null)
                        {
                            if (corrHeader.Line < topLine)
                            {
                                //header is before top border
                                return false;
                            }
                        }
                    }
                }
                if (CorrespondingHeaderIsLastOnPreviousPage(corrHeaderNames, this.ItemName, reader.Page))
                {
                    //corresponding header is the last header on page before
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gathers results of the given names on all pages before page and sorts them by page, then
        /// line; returns true when the latest one is named fieldName, and false when there are no
        /// earlier results.
        /// </summary>
        private bool CorrespondingHeaderIsLastOnPreviousPage(string[] topFieldNames, string fieldName, int page)
        {
            List<RecognitionResult> corrResults = new List<RecognitionResult>();
            foreach (var readerpage in this.OcrResults.OcrPages)
            {
                if (readerpage.Page < page)
                {
                    foreach (string fname in topFieldNames)
                    {
                        RecognitionResult t = Results.GetResult(fname, readerpage.Page);
                        if (t != null)
                        {
                            corrResults.Add(t);
                        }
                    }
                }
            }
            if (corrResults.Any())
            {
                var extSortedResults = corrResults.OrderBy(c => c.Page).ThenBy(c => c.Line).ToList();
                if (extSortedResults.Last().ItemName == fieldName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Fixed list of header field names used by FindAlternatriveTop for its cross-header
        /// checks; a new array is built on each call.
        /// </summary>
        private string[] GetCorrespondingFieldNames()
        {
            var result = new List<string>() {
                "Lackierung","Arbeitslohn", "Ersatzteile", "Nebenkosten","Sonstiges"
            };
            return result.ToArray();
        }

        private bool endOfTable = false;

    }
}
