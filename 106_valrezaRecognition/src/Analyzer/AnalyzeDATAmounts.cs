/*
 * Finds the cost totals on a DAT repair estimate page from OCR results and stores them as preset
 * recognition results. Analyze rebuilds the search patterns and one container per cost type. It
 * then looks for an upper label matching the ENDSUMMENKALKULATION pattern and a lower repair-cost
 * label. Between them it searches, for each cost type, the section label, the total word beneath
 * it and the number to the right of that word. The label items, flags, containers and foundItems
 * list are instance state shared by the private methods, so those methods depend on the order in
 * which Analyze calls them, and the finally block resets the label state after each run.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Recognition;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Extensions;
using valreza.Recognition.Attributes;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.Recognition.Regions;
using valreza.Recognition.Regions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;


namespace valreza.Recognition.Analyzer
{
    /// <summary>
    /// Analyzes the DAT mounts
    /// </summary>
    public class AnalyzeDATAmounts : AnalyzerBase
    {
        /// <summary>
        /// Default patterns. Initialize replaces all three before any search, so values set through
        /// AmountRegex, CalculationRegex or TotalRegex before Analyze are not the ones the searches
        /// use.
        /// </summary>
        private string amountRegex = "^(Voraussichtliche Reperatu.kosten)$|Reperaturkosten brutto$|Reperaturkosten netto$";
        private string calculationRegex = "^(ENDSUMMENKALKULATION)$";
        private string totalRegex = "^(Gesa(m|n).)$";

        private bool initialized = false;

        /// <summary>
        /// Holds one container per cost type, each with its label pattern, target field name and
        /// label text. The dictionary outlives a run, so Initialize clears and refills it each
        /// time, which also picks up the current field name properties.
        /// </summary>
        private Dictionary<VehicleAmountType, AmountDefinitionContainer> amountContainers = new Dictionary<VehicleAmountType, AmountDefinitionContainer>();

        /// <summary>
        /// Region builders placed below a found section label. Initialize sets their
        /// multiplicators: one builder for Arbeitslohn, one for the SonstigeKosten label and
        /// regionBelow for every other type.
        /// </summary>
        private BelowField regionBelow = new BelowField();
        private BelowField regionBelowArbeitslohn = new BelowField();
        private BelowField regionBelowNebenkosten = new BelowField();

        /// <summary>
        /// The upper boundary label found by findCalculationLabel. Together with amountLabelItem it
        /// bounds the area CreateLabelRegion hands to findAmount, and both are set back to null
        /// after every Analyze.
        /// </summary>
        private OcrItem calculationItem = null;
        private string calculationLabelFieldname = "Label_Endsummenkalkulation";
        private bool foundCalculationLabel = false;

        private OcrItem amountLabelItem = null;
        /// <summary>
        /// Result field name used to look up an already recognized lower label, and under which a
        /// lower label found on another page is stored.
        /// </summary>
        private string amountLabelFieldname = "Label_Amount";
        private bool foundAmountLabel = false;

        /// <summary>
        /// Numbers already assigned to a field during this run. findAmount skips any item already
        /// in this list, so one number cannot fill two cost fields; Initialize recreates the list.
        /// </summary>
        private List<OcrItem> foundItems = null;

        /// <summary>
        /// Spelling variants of the total word, compared by similarity in addition to totalRegex.
        /// </summary>
        private string[] wordsForTotal = new string[] {"Gesamt", "Ge saint", "Gesarnt"  };

        /// <summary>
        /// Set by CheckIfShiftedTotal. When true, findAmount also looks on the line after the total
        /// word if the region to its right yields no number.
        /// </summary>
        private bool shiftedTotal = false;

        /// <summary>
        /// Initializes the instance of the <see cref="AnalyzeDATAmounts"/> class.
        /// </summary>
        public AnalyzeDATAmounts()
        {

        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return "DAT Amount parser";
        }


        /// <summary>
        /// Target field for the painting total. It is read only when Initialize builds the
        /// Lackkosten container, so a change takes effect on the next Analyze.
        /// </summary>
        private string fieldSummeLack;

        /// <summary>
        /// Gets or sets the Gesamtsumme Lacker
        /// </summary>
        [SerializeToScript(false)]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "Field names", "Feldname Summe Lackkosten:", 0)]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldSummeLack
        {
            get
            {
                return fieldSummeLack;
            }
            set
            {
                fieldSummeLack = value;
            }
        }

        /// <summary>
        /// Target field for the labour total, read by Initialize for the Lohnkosten container.
        /// </summary>
        private string fieldSummeArbeitslohn;

        /// <summary>
        /// Gets or sets the Gesamtsumme Mechaniker
        /// </summary>
        [SerializeToScript(false)]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "Field names", "Feldname Summe Arbeitslohn:", 0)]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldSummeArbeitslohn
        {
            get
            {
                return fieldSummeArbeitslohn;
            }
            set
            {
                fieldSummeArbeitslohn = value;
            }
        }

        /// <summary>
        /// Target field for the spare parts total, read by Initialize for the Ersatzteile
        /// container.
        /// </summary>
        private string fieldSummeErsatzteile;

        /// <summary>
        /// Gets or sets the Gesamtsumme Ersatzteile
        /// </summary>
        [SerializeToScript(false)]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "Field names", "Feldname Summe Ersatzteile:", 0)]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldSummeErsatzteile
        {
            get
            {
                return fieldSummeErsatzteile;
            }
            set
            {
                fieldSummeErsatzteile = value;
            }
        }

        /// <summary>
        /// Target field name used by the SonstigeKosten container, whose section label is compared
        /// with NEBENKOSTEN.
        /// </summary>
        private string fieldSummeNebenkosten;

        /// <summary>
        /// Gets or sets the Gesamtsumme Nebenkosten
        /// </summary>
        [SerializeToScript(false)]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "Field names", "Feldname Summe Nebenkosten:", 0)]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldSummeNebenkosten
        {
            get
            {
                return fieldSummeNebenkosten;
            }
            set
            {
                fieldSummeNebenkosten = value;
            }
        }

        /// <summary>
        /// Supplies the configured search region for the upper label and the fallback regions for
        /// the lower label. Every use here is wrapped in PreSetRecognitionObjects and
        /// PostSetRecognitionObjects.
        /// </summary>
        private IRegionCreator regionCreator;

        /// <summary>
        /// Gets or sets the region creator.
        /// </summary>
        [SerializeToScript()]
        [ShowConfiguration(typeof(ObjectConfiguration), "Region", "", "Region für das Feld Endsummenkalkulation:", 0, typeof(IRegionCreator))]
        [Configurable(ConfigurationType.ConfigurationObject)]
        public object RegionCreator
        {
            get
            {
                return regionCreator;
            }
            set
            {
                // A value that is not an IRegionCreator becomes null, which turns off every search
                // that needs a region creator.
                regionCreator = value as IRegionCreator;
            }
        }

        [SerializeToScript(false)]
        [ShowConfiguration(typeof(StringConfiguration), "", "", "Specify the Amount label regex", 1)]

        public string AmountRegex
        {
            get
            {
                return amountRegex;
            }
            set
            {
                amountRegex = value;
            }
        }

        [ShowConfiguration(typeof(StringConfiguration), "", "", "Specify the calculation label regex", 2)]
        [SerializeToScript(false)]
        public string CalculationRegex
        {
            get
            {
                return calculationRegex;
            }
            set
            {
                calculationRegex = value;
            }
        }

        [ShowConfiguration(typeof(StringConfiguration), "", "", "Specify the total label regex", 3)]
        [SerializeToScript(false)]
        public string TotalRegex
        {
            get
            {
                return totalRegex;
            }
            set
            {
                totalRegex = value;
            }
        }


        private void Initialize()
        {
            // Each run starts with an empty list of assigned numbers.
            foundItems = new List<OcrItem>();

            // Accepts 'Reparaturk' followed by three to six characters and then 'brutto' or
            // 'nnetto'. For example, 'Reparaturkosten brutto' has the six characters 'osten '
            // between the two parts.
            var autoLabel = @"^Reparaturk.{3,6}brutto$";
            var handLabel = @"^Reparaturk.{3,6}nnetto$";
            this.amountRegex = autoLabel + "|" + handLabel;
            // Covers OCR variants of 'Gesamt' such as 'Gesarnt', 'Gesant' or any first letter
            // before 'esamt'. It is matched case-insensitively where it is used.
            this.totalRegex = @"^(Ge(s|a)a((rn)|(ri)|m|n)?t?)$|^.esamt$|^Gesa.t$|^Gasa((rn)|(ri)|m|n)t$|^Ge(a|s)e(m|rn|ri)t$|^ges...t$";
            // Allows up to four arbitrary characters after 'E?DSU', so misreads inside 'MMEN'
            // still match, as does 'EM' in place of 'EN'.
            this.calculationRegex = @"^(E(N|M)DSU.?.?.?.?ENKALKULATION)$";
            regionBelowArbeitslohn.HeightMultiplicator = 50;
            regionBelow.HeightMultiplicator = 40;
            regionBelowNebenkosten.WidthMultiplicator = 20;
            regionBelowNebenkosten.HeightMultiplicator = 6;
            // Dictionary.Add throws on an existing key, and the dictionary persists across runs,
            // so it must be cleared first.
            amountContainers.Clear();
            amountContainers.Add(VehicleAmountType.Lackkosten, new AmountDefinitionContainer(@"^LA(C|c)K(I)?ERUNG$|^KIERUNG$", fieldSummeLack, "LACKIERUNG"));
            // Also accepts truncated or misread forms of ARBEITSLOHN, such as 'BEISTLOHN' or
            // 'TSIOHN'.
            amountContainers.Add(VehicleAmountType.Lohnkosten, new AmountDefinitionContainer(@"^.?RBEITSLOHN$|A.{4}TSLOHN|A.BEITSLO.N|^BEISTLOHN$|^TSIOHN$", fieldSummeArbeitslohn, "ARBEITSLOHN"));
            amountContainers.Add(VehicleAmountType.Ersatzteile, new AmountDefinitionContainer(@"^.{2}?SATZTEILE.?$|^SATZTEILE.?$", fieldSummeErsatzteile, "ERSATZTEILE"));
            amountContainers.Add(VehicleAmountType.SonstigeKosten, new AmountDefinitionContainer(@"^.{2}?EBENKOST.N.?$", fieldSummeNebenkosten, "NEBENKOSTEN"));

            initialized = true;
        }


        private void CheckIfShiftedTotal()
        {
            // Reset first so the value from an earlier document does not carry over. The scan
            // covers every page, not only Page, and stops at the first 'EUR' line whose preceding
            // line contains 'DVN'.
            shiftedTotal = false;
            foreach (var page in ocrResults.OcrPages)
            {
                if (page.OcrLines != null)
                {
                    foreach (var line in page.OcrLines)
                    {
                        if (line.Text != null && line.Text.Trim() == "EUR")
                        {
                            // For the first line of a page there is no previous line, so the
                            // result is null-checked.
                            var prev = page.GetLine(line.LineIndex - 1);

                            if (prev != null)
                            {
                                if (prev.Text != null && prev.Text.Contains("DVN"))
                                {
                                    shiftedTotal = true;
                                    return;
                                }
                            }
                        }

                    }
                }
            }
        }
        /// <summary>
        /// Finds the calculation label.
        /// </summary>
        private void findCalculationLabel()
        {
            // Without a region creator the upper label is never searched, and
            // foundCalculationLabel stays false.
            if (regionCreator != null)
            {
                regionCreator.PreSetRecognitionObjects(this);

                var region = regionCreator.CreateRegion();

                if (Testmode)
                {
                    AddDetail("Region für das Label Endsummenkalkulation", region);
                }

                // Searches short word groups inside the configured region case-insensitively,
                // preferring the widest match.
                var item = ocrResults.GetPage(Page).FindItem(calculationRegex, region, WordType.ShortGroup, SortingType.MaxWidth, TextType.CleanText | TextType.LookEx, RegexOptions.IgnoreCase);

                if (item != null)
                {
                    calculationItem = item;
                    foundCalculationLabel = true;
                }
                else
                {
                    // Fallback over the whole page: an underlined group longer than 16 characters
                    // that is similar to ENDSUMMENKALKULATION at threshold 80. The first such
                    // candidate is taken.
                    var candidates = ocrResults.GetPage(Page).ShortGroups.Where(v => !string.IsNullOrEmpty(v.Underlined) && v.Underlined != "none" && v.Text.Length > 16 && v.Text.IsSimilar("ENDSUMMENKALKULATION", 80, true));

                    if (candidates.Any())
                    {
                        calculationItem = candidates.ElementAt(0);
                        foundCalculationLabel = true;
                    }
                }

                regionCreator.PostSetRecognitionObjects(this);
            }
        }

        /// <summary>
        /// Finds the lower amount label.
        /// </summary>
        private bool findAmountLabel()
        {
            bool result = false;
            OcrItem item = null;

            // An existing result under amountLabelFieldname for this page is reused before any
            // search is made.
            var rres = _results.GetResult(amountLabelFieldname, Page);
            if (rres != null)
            {
                item = rres.LinkedOcrItem;
            }

            // With an upper label, search everything below it on this page and take the topmost
            // match. If that fails, search the region creator's region on the next page.
            if (item == null && foundCalculationLabel && calculationItem != null)
            {
                item = ocrResults.GetPage(Page).FindItem(amountRegex, calculationItem.GetRestOfPage(ocrResults, Oriantation.ToBottom), WordType.ShortGroup, SortingType.TopMost, TextType.CleanText | TextType.LookEx);
                if (item == null)
                {
                    if (regionCreator != null && ocrResults.GetPage(Page + 1) != null)
                    {
                        regionCreator.PreSetRecognitionObjects(this);
                        item = ocrResults.GetPage(Page + 1).FindItem(amountRegex, regionCreator.CreateRegion());
                        regionCreator.PostSetRecognitionObjects(this);
                    }
                }
            }
            else if (item == null)
            {
                // Without an upper label, only the region creator's region on this page is
                // searched.
                if (regionCreator != null)
                {
                    regionCreator.PreSetRecognitionObjects(this);
                    item = ocrResults.GetPage(Page).FindItem(amountRegex, regionCreator.CreateRegion());
                    regionCreator.PostSetRecognitionObjects(this);
                }
            }

            if (item != null)
            {
                if (Testmode)
                {
                    AddDetail("Unteres Label gefunden", item);
                }

                amountLabelItem = item;
                foundAmountLabel = true;
                // A label found on a different page is recorded as a preset result under
                // amountLabelFieldname.
                if (item.Page != Page)
                {
                    _results.AddResult(item.ToRecognitionResult(amountLabelFieldname, 100, RecognitionType.Preset, Identifier, null), false);
                }
                result = true;
            }

            // Analyze ignores this value and reads foundAmountLabel instead.
            return result;
        }

        /// <summary>
        /// Creates the label region.
        /// </summary>
        /// <returns></returns>
        private List<RectanglePageCombination> CreateLabelRegion()
        {
            var result = new List<RectanglePageCombination>();

            // Builds the region spanning from the upper to the lower label on this page and keeps
            // only its left half. An empty rectangle stays empty after its width is halved, so the
            // check below still detects it.
            Rectangle rect = ocrResults.GetSiteSpanningRegion(calculationItem, amountLabelItem, Page);
            rect.Width = rect.Width / 2;

            if (rect.Equals(Rectangle.Empty) == false)
            {
                if (Testmode)
                {
                    AddDetail("Region zwischen den Labels gefunden", rect);
                }
                result.Add(new RectanglePageCombination(Page, rect));

                // When both labels are on one page, the single band is the whole search area.
                if (calculationItem.Page == amountLabelItem.Page)
                {
                    return result;
                }
                else
                {
                    // When the lower label is on the next page, the spanning region on that page
                    // is added as well, so sections past the page break are searched too.
                    if (amountLabelItem != null && amountLabelItem.Page == calculationItem.Page + 1)
                    {
                        rect = ocrResults.GetSiteSpanningRegion(calculationItem, amountLabelItem, Page + 1);
                        result.Add(new RectanglePageCombination(Page + 1, rect));

                        if (Testmode)
                        {
                            AddDetail("Region zwischen den Labels gefunden", rect, null, pageIndex: Page + 1);
                        }

                        return result;
                    }
                }
            }

            // Fallbacks when no spanning region applies: the left half of everything below the
            // upper label or, without an upper label, the left half of everything above the lower
            // label.
            if (calculationItem != null)
            {
                rect = calculationItem.GetRestOfPage(ocrResults, Oriantation.ToBottom);
                if (Testmode)
                {
                    AddDetail("Region unter dem label " + calculationLabelFieldname, rect);
                }
                rect.Width = rect.Width / 2;
                result.Add(new RectanglePageCombination(Page, rect));
                return result;
            }
            else if (amountLabelItem != null)
            {
                rect = amountLabelItem.GetRestOfPage(ocrResults, Oriantation.ToTop);
                if (Testmode)
                {
                    AddDetail("Region über dem label " + amountLabelFieldname, rect);
                }
                rect.Width = rect.Width / 2;
                result.Add(new RectanglePageCombination(Page, rect));
                // When the lower label sits in the top third of its page, the bottom third of the
                // previous page is searched too. For example, an ImageHeight of 3000 requires a
                // label top below 1000 and gives a region from y 2000 with height 1000 across the
                // full width.
                if (Page > 1 && Page == amountLabelItem.Page && ocrResults.GetPage(Page).ImageHeight / 3 > amountLabelItem.Region.Top)
                {
                    result.Add(new RectanglePageCombination(Page - 1, new Rectangle(0, (ocrResults.GetPage(Page).ImageHeight / 3 * 2), ocrResults.GetPage(Page).ImageWidth, ocrResults.GetPage(Page).ImageHeight / 3)));
                }
                return result;
            }

            // Null when neither label item exists, in which case findAmount searches nothing.
            return null;
        }

        /// <summary>
        /// Builds a band over the right two fifths of the page spanning six item heights, starting
        /// two heights above the item's top. For example, width 2500, top 800 and height 30 give x
        /// 1500, width 1000, y 740 and height 180. Integer division truncates before the
        /// multiplication, and a null item gives Rectangle.Empty.
        /// </summary>
        private Rectangle CreateRegionRight(OcrItem item)
        {
            if (item != null)
            {
                var width = ocrResults.GetPage(Page).ImageWidth;
                return new Rectangle(width / 5 * 3, item.Region.Top - item.Region.Height * 2, width / 5 * 2, item.Region.Height * 6);
            }

            return Rectangle.Empty;
        }

        /// <summary>
        /// Finds the amount.
        /// </summary>
        /// <param name="type">The type.</param>
        private void findAmount(VehicleAmountType type)
        {
            // Types without a container are skipped. Initialize creates none for Nebenkosten, so
            // that call returns without searching.
            if (amountContainers.ContainsKey(type))
            {
                // A field that already has a result on this page or on the previous page is left
                // as it is.
                if (_results.ContainsField(amountContainers[type].Fieldname, Page) || _results.ContainsField(amountContainers[type].Fieldname, Page - 1))
                {
                    return;
                }
                var container = amountContainers[type];
                // Rebuilt for every type from the same two label items.
                var mainRegion = CreateLabelRegion();

                if (mainRegion != null)
                {
                    foreach (var rc in mainRegion)
                    {
                        var region = rc.Region;
                        // Widened by one pixel on each side before searching; for example, (100,
                        // 200, 50, 40) becomes (99, 199, 52, 42).
                        region = new Rectangle(region.X - 1, region.Y - 1, region.Width + 2, region.Height + 2);
                        if (Testmode)
                        {
                            AddDetail("Mögliche Region für das Label Feld " + container.Fieldname, rc.Region);
                        }

                        OcrItem item = null;

                        if (item == null)
                        {
                            var candidates = ocrResults.GetPage(rc.Page).GetItemsAtRectangle(region, AF.Common.PageOcr.WordType.ShortGroup);

                            if (candidates != null)
                            {
                                // First pass: groups of 9 to 13 characters that end in ':' or ';'
                                // and are similar to the container's label text at threshold 65.
                                // The lowest one, with the largest Bottom, wins.
                                var found = candidates.Where(v => v.Text.Length > 8 && v.Text.Length < 14 && (v.Text.EndsWith(":") || v.Text.EndsWith(";")) && v.Text.IsSimilar(container.LabelText, 65)).OrderByDescending(v => v.Region.Bottom);
                                if (found.Any())
                                {
                                    item = found.ElementAt(0);
                                }
                                else
                                {
                                    // Second pass: drops the punctuation requirement but needs
                                    // similarity threshold 90.
                                    found = candidates.Where(v => v.Text.Length > 8 && v.Text.Length < 14 && v.Text.IsSimilar(container.LabelText, 90)).OrderByDescending(v => v.Region.Bottom);
                                    if (found.Any())
                                    {
                                        item = found.ElementAt(0);
                                    }
                                }
                            }
                        }

                        if (item == null)
                        {
                            // Last resort is the container's regex, preferring the widest match.
                            item = ocrResults.GetPage(rc.Page).FindItem(container.LabelRegex, region, WordType.ShortGroup, SortingType.MaxWidth, TextType.CleanText | TextType.LookEx);
                        }

                        if (item != null)
                        {
                            container.LabelItem = item;
                            // Picks the region builder below the label according to the type.
                            if (type == VehicleAmountType.SonstigeKosten)
                            {
                                region = regionBelowNebenkosten.CreateRectangle(item);
                            }
                            else if (type == VehicleAmountType.Lohnkosten)
                            {
                                region = regionBelowArbeitslohn.CreateRectangle(item);
                            }
                            else
                            {
                                region = regionBelow.CreateRectangle(item);
                            }

                            if (Testmode)
                            {
                                AddDetail("Region unter dem Label " + item.Text, region);
                            }

                            var candidates = ocrResults.GetPage(Page).GetItemsAtRectangle(region, AF.Common.PageOcr.WordType.ShortGroup);
                            IOrderedEnumerable<OcrItem> total = null;
                            if (candidates != null)
                            {
                                // Most types look for a total word of 4 to 8 characters, either
                                // similar to wordsForTotal or matching totalRegex. SonstigeKosten
                                // instead looks for a group of 16 to 18 characters similar to
                                // 'Einzelaufstellung', which has 17. The topmost match is used.
                                if(type != VehicleAmountType.SonstigeKosten)
                                {
                                    total = candidates.Where(v => v.Text.Length > 3 && v.Text.Length <= 8 && (v.Text.IsSimilar(wordsForTotal, 70, false) || Regex.IsMatch(v.Text, totalRegex, RegexOptions.IgnoreCase)) ).OrderBy(v => v.Region.Top);

                                }
                                else
                                {
                                    total = candidates.Where(v => v.Text.Length > 15 && v.Text.Length < 19 && v.Text.IsSimilar("Einzelaufstellung", 70, true) ).OrderBy(v => v.Region.Top);

                                  }

                            }

                            if (total != null && total.Any())
                            {
                                var totalItem = total.ElementAt(0);

                                // Both the total word and the section label are stored as preset
                                // results under the fixed names for the type.
                                _results.AddResult(totalItem.ToRecognitionResult(GetBottomFieldname(type), 100, RecognitionType.Preset, Identifier), false);
                                _results.AddResult(item.ToRecognitionResult(GetTopFieldname(type), 100, RecognitionType.Preset, Identifier), false);

                                region = CreateRegionRight(totalItem);

                                if (Testmode)
                                {
                                    AddDetail("Region für den Betrag " + type.ToString() + "erstellt", region);
                                    AddDetail("Kandidaten " + type.ToString() + "erstellt", ocrResults.GetPage(rc.Page).GetItemsAtRectangle(region, AF.Common.PageOcr.WordType.ShortGroup));
                                }

                                // Collects number items inside the band to the right of the total
                                // word. The pattern passed along matches single-digit tokens such
                                // as '5', '-5' or ',5-'.
                                var found = ocrResults.GetPage(rc.Page).FindItemsRight(FieldType.Number, region, WordType.ShortGroup, TextType.CleanText, new string[] { @"^-?(\.|\,)?\d(\.|\,)?-?$" });

                                OcrItem res = null;

                                // Only when nothing was found to the right on a shifted layout,
                                // check the next line for an item within two item heights of the
                                // total word's left and top. Its text must be an amount such as
                                // '1.234,56' or '12345,00'.
                                if (shiftedTotal && (found == null || found.Count == 0))
                                {
                                    string amount = @"^(?<EUR>((\d( )?\d{3,4})|(\d[.])?\d{1,4})( )?(,|\.) ?\d{1,4}\*?)$";
                                    var line = ocrResults.GetPage(rc.Page).GetLine(totalItem.Line + 1);
                                    if (line != null)
                                    {
                                        var cand = line.InnerItems.FirstOrDefault(c => c.Region.Left.IsSimilar(totalItem.Region.Left, totalItem.Region.Height * 2) && c.Region.Top.IsSimilar(totalItem.Region.Top, totalItem.Region.Height * 2) && Regex.IsMatch(c.Text, amount));
                                        if (cand != null)
                                        {
                                            res = cand;
                                        }

                                    }

                                }

                                // Prefers a number on the same line as the total word, otherwise
                                // takes the first one found.
                                if (found != null && found.Any())
                                {
                                    res = found.FirstOrDefault(c => c.Line == totalItem.Line);
                                    if (res == null)
                                    {
                                        res = found.FirstOrDefault();
                                    }
                                }

                                // Accepts only a number not yet assigned and on the total word's
                                // page. The break then stops trying further regions for this type.
                                if (res != null && foundItems.Contains(res) == false && res.Page == totalItem.Page)
                                {
                                    foundItems.Add(res);
                                    container.FieldItem = res;

                                    _results.AddResult(res.ToRecognitionResult(container.Fieldname, 100, RecognitionType.Preset, Identifier), false);
                                    break;
                                }
                            }
                            else if (item != null && (item.Region.Bottom > ocrResults.GetPage(Page).ImageHeight / 5 * 4 || (type == VehicleAmountType.Ersatzteile && item.Region.Bottom > ocrResults.GetPage(Page).ImageHeight / 5 * 3)))
                            {
                                // Reached when no total word lies below the label and the label's
                                // bottom is in the lowest fifth of the page, or the lowest two
                                // fifths for Ersatzteile. For example, an ImageHeight of 3000
                                // gives thresholds 2400 and 1800. The same horizontal band is then
                                // searched from the top of the next page.
                                region.Y = 0;
                                var nextPage = ocrResults.GetPage(Page + 1);
                                if (nextPage != null)
                                {
                                    candidates = nextPage.GetItemsAtRectangle(region, AF.Common.PageOcr.WordType.ShortGroup);
                                    total = null;

                                    if (candidates != null)
                                    {
                                        if (type != VehicleAmountType.SonstigeKosten)
                                        {
                                            total = candidates.Where(v => v.Text.Length > 3 && v.Text.Length <= 8 && (v.Text.IsSimilar(wordsForTotal, 70, false) || Regex.IsMatch(v.Text, totalRegex, RegexOptions.IgnoreCase))).OrderBy(v => v.Region.Top);

                                        }
                                        else 
                                        {
                                            total = candidates.Where(v => v.Text.Length > 15 && v.Text.Length < 19 && v.Text.IsSimilar("Einzelaufstellung", 70, true) ).OrderBy(v => v.Region.Top);

                                        }
                                    }

                                    if (total != null && total.Any())
                                    {
                                        var totalItem = total.ElementAt(0);

                                        _results.AddResult(totalItem.ToRecognitionResult(GetBottomFieldname(type), 100, RecognitionType.Preset, Identifier), false);
                                        _results.AddResult(item.ToRecognitionResult(GetTopFieldname(type), 100, RecognitionType.Preset, Identifier), false);

                                        region = CreateRegionRight(totalItem);

                                        // On this path a single widest number is taken, with no
                                        // preference for the total word's line.
                                        var found = ocrResults.GetPage(rc.Page + 1).FindItem(FieldType.Number, region, WordType.ShortGroup, SortingType.MaxWidth, TextType.CleanText, new string[] { @"^-?(\.|\,)?\d(\.|\,)?-?$" });

                                        if (shiftedTotal && found == null)
                                        {
                                            string amount = @"^(?<EUR>((\d( )?\d{3,4})|(\d[.])?\d{1,4})( )?(,|\.) ?\d{1,4}\*?)$";
                                            var line = ocrResults.GetPage(rc.Page + 1).GetLine(totalItem.Line + 1);
                                            if (line != null)
                                            {
                                                var cand = line.InnerItems.FirstOrDefault(c => c.Region.Left.IsSimilar(totalItem.Region.Left, totalItem.Region.Height * 2) && c.Region.Top.IsSimilar(totalItem.Region.Top, totalItem.Region.Height * 2) && Regex.IsMatch(c.Text, amount));
                                                if (cand != null)
                                                {
                                                    found = cand;
                                                }

                                            }

                                        }

                                        // Accepts the number if no other type has taken it yet;
                                        // the break ends the region loop for this type.
                                        if (found != null && foundItems.Contains(found) == false)
                                        {
                                            foundItems.Add(found);
                                            container.FieldItem = found;
                                            _results.AddResult(found.ToRecognitionResult(container.Fieldname, 100, RecognitionType.Preset, Identifier), false);
                                            break;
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
        /// Fixed result names for the total word stored per type. A type not listed gets an empty
        /// string.
        /// </summary>
        private string GetBottomFieldname(VehicleAmountType amountType)
        {
            switch (amountType)
            {
                case VehicleAmountType.Lohnkosten:
                    return "GESAMTSUMME ARBEITSLOHN";
                case VehicleAmountType.Nebenkosten:
                    return "GEASMTSUMME NEBENKOSTEN";
                case VehicleAmountType.Lackkosten:
                    return "GESAMTSUMME LACKIERUNG";
                case VehicleAmountType.SonstigeKosten:
                    return "GESAMTSUMME SONSTIGEKOSTEN";
                case VehicleAmountType.Ersatzteile:
                    return "GESAMTSUMME ERSATZTEILE";
            }

            return string.Empty;
        }

        /// <summary>
        /// Fixed result names for the section label stored per type. A type not listed gets an
        /// empty string.
        /// </summary>
        private string GetTopFieldname(VehicleAmountType amountType)
        {
            switch (amountType)
            {
                case VehicleAmountType.Lohnkosten:
                    return "ARBEITSLOHN";
                case VehicleAmountType.Nebenkosten:
                    return "NEBENKOSTEN";
                case VehicleAmountType.Lackkosten:
                    return "LACKIERUNG";
                case VehicleAmountType.SonstigeKosten:
                    return "SONSTIGEKOSTEN";
                case VehicleAmountType.Ersatzteile:
                    return "ERSATZTEILE";
            }

            return string.Empty;
        }

        /// <summary>
        /// Performs the analyzing
        /// </summary>
        public override bool Analyze()
        {
            var sw = new Stopwatch();
            sw.Start();

            try
            {
                // Must run first, because it recreates foundItems and the containers that the
                // later steps read.
                Initialize();
                findCalculationLabel();
                // Its return value is not used here; the foundAmountLabel flag it sets is what
                // counts.
                findAmountLabel();

                // Amounts are searched only if at least one boundary label exists, since
                // CreateLabelRegion can build a region from either one alone.
                if (foundCalculationLabel || foundAmountLabel)
                {
                    CheckIfShiftedTotal();
                    // The order matters, because numbers taken by earlier types go into foundItems
                    // and later types skip them.
                    findAmount(VehicleAmountType.Lackkosten);
                    findAmount(VehicleAmountType.Lohnkosten);
                    findAmount(VehicleAmountType.Nebenkosten);
                    findAmount(VehicleAmountType.Ersatzteile);
                    findAmount(VehicleAmountType.SonstigeKosten);
                }

                // Returns true even when nothing was found; false is reached only after
                // HandleException has handled an exception.
                return true;

            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                sw.Stop();
                // Resets the label state so the next call starts without old labels. foundItems
                // and shiftedTotal are reset at the start of the next run instead.
                calculationItem = null;
                foundCalculationLabel = false;
                amountLabelItem = null;
                foundAmountLabel = false;

                if (amountContainers != null)
                {
                    foreach (var item in amountContainers.Values)
                    {
                        // Clears each container's per-run items. The dictionary itself is rebuilt
                        // by the next Initialize.
                        item.Clear();
                    }
                }
            }

            return false;
        }
    }
}
