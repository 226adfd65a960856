/*
 * Finds a cost summary block in the OCR results of a page and records the totals for paint,
 * labour, parts and incidental costs as guessed recognition results. Analyze rebuilds the per-type
 * label definitions and looks for a calculation heading and a lower amount label, which may lie on
 * the next page. From these it builds search regions between, below or above the labels. For each
 * cost type it then looks for a block label, a total label beneath it and a number to the right of
 * that total, and records all three. Claimed items go into a shared list so later types skip them,
 * which makes the call order in Analyze matter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using System.Drawing;
using System.Diagnostics;

using valreza.AF.Common;
using valreza.AF.Common.Recognition;
using valreza.CaptureThis.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Analyzer;
using static valreza.Recognition.Extensions;
using valreza.Recognition.Attributes;
using valreza.AF.Common.Attributes;
using valreza.Recognition.Recognition.Regions;
using valreza.Recognition.ConfigurationForms;

namespace valreza.Recognition.Recognition.Analyzer
{
    /// <summary>
    /// Analyzer configured through attributed properties. Label positions and found items live in
    /// instance fields for the length of one Analyze call, so the helper methods only work in the
    /// order Analyze calls them.
    /// </summary>
    public class AnalyzeDAT3Amounts : AnalyzerBase
    {
        /// <summary>
        /// Default pattern for the lower amount label. Initialize overwrites it on every run, so
        /// this value and any value set through AmountRegex are replaced before they are used.
        /// </summary>
        private string amountRegex = @"^(Voraussichtliche Reperatu.kosten)$|Reperaturkosten brutto$|Reperaturkosten netto$";
        /// <summary>
        /// The run of optional wildcard characters lets the heading match even when OCR drops or
        /// garbles a few letters in its middle.
        /// </summary>
        private string calculationRegex = @"^(Zusa.?.?.?.?enfassung)$";

        /// <summary>
        /// Set by Initialize; nothing in this class reads it.
        /// </summary>
        private bool initialized = false;

        /// <summary>
        /// One label definition per cost type, rebuilt by Initialize on each run. findAmount
        /// silently skips a type that has no entry here.
        /// </summary>
        private Dictionary<VehicleAmountType, AmountDefinitionContainer> amountContainers = new Dictionary<VehicleAmountType, AmountDefinitionContainer>();

        /// <summary>
        /// Target field name for the paint total. Initialize copies the current value into the
        /// Lackkosten container, so a change takes effect on the next Analyze call.
        /// </summary>
        private string fieldSummeLack;

        /// <summary>
        /// The serialization, configuration and display attributes on these properties expose them
        /// to scripts and to the configuration UI under the given captions.
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "Field names", "Feldname Summe Lackkosten:")]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldSummeLack
        {
            get { return fieldSummeLack; }
            set { fieldSummeLack = value; }
        }

        private string fieldSummeArbeitslohn;

        [SerializeToScript]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "Field names", "Feldname Summe Arbeitslohn:")]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldSummeArbeitslohn
        {
            get { return fieldSummeArbeitslohn; }
            set { fieldSummeArbeitslohn = value; }
        }

        private string fieldSummeErsatzteile;

        [SerializeToScript]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "Field names", "Feldname Summe Ersatzteile:")]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldSummeErsatzteile
        {
            get { return fieldSummeErsatzteile; }
            set { fieldSummeErsatzteile = value; }
        }

        private string fieldSummeNebenkosten;

        [SerializeToScript]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "Field names", "Feldname Summe Nebenkosten:")]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldSummeNebenkosten
        {
            get { return fieldSummeNebenkosten; }
            set { fieldSummeNebenkosten = value; }
        }
        
        /// <summary>
        /// Region builders for the area under a block label: Arbeitslohn and Nebenkosten each have
        /// their own, and every other type shares regionBelow. Initialize sets their multipliers on
        /// each run.
        /// </summary>
        private BelowField regionBelow = new BelowField();
        private BelowField regionBelowArbeitslohn = new BelowField();
        private BelowField regionBelowNebenkosten = new BelowField();

        /// <summary>
        /// Supplies the search rectangle for the calculation heading and, in some paths, for the
        /// amount label. When it is null, only stored results and page-relative searches remain.
        /// </summary>
        private valreza.Recognition.Regions.IRegionCreator regionCreator;

        [SerializeToScript(null, true)]
        [ShowConfiguration(typeof(ObjectConfiguration), "Region", "", "Region für das Feld Endsummenkalkulation:", 0, typeof(valreza.Recognition.Regions.IRegionCreator))]
        [Configurable(ConfigurationType.ConfigurationObject)]
        public object RegionCreator
        {
            get { return this.regionCreator; }
            // The 'as' cast turns any object that does not implement IRegionCreator into null,
            // which switches off every region-based search in this class.
            set { this.regionCreator = value as valreza.Recognition.Regions.IRegionCreator; }
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(StringConfiguration), "", "", "Specify the Amount label regex", 1)]
        public string AmountRegex
        {
            get { return this.amountRegex; }
            set { this.amountRegex = value; }
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(StringConfiguration), "", "", "Specify the calculation label regex", 2)]
        public string CalculationRegex
        {
            get { return this.calculationRegex; }
            set { this.calculationRegex = value; }
        }

        public override string ToString()
        {
            return "DAT3 Amount parser";
        }

        /// <summary>
        /// Heading item found by findCalculationLabel; Analyze's finally block resets it to null
        /// together with its flag.
        /// </summary>
        private OcrItem calculationItem = null;
        private string calculationLabelFieldname = "Label_Endsummenkalkulation_DAT3";
        private bool foundCalculationLabel = false;

        /// <summary>
        /// Lower amount label, which may sit on the page after Page; reset in Analyze's finally
        /// block.
        /// </summary>
        private OcrItem amountLabelItem = null;
        /// <summary>
        /// Result name used both to read a stored amount label and to store one that was found on
        /// another page.
        /// </summary>
        private string amountLabelFieldname = "Label_Amount_DAT3";
        private bool foundAmountLabel = false;

        /// <summary>
        /// Items already claimed as totals or amounts during this run. Later cost types exclude
        /// candidates that overlap or equal these.
        /// </summary>
        private List<OcrItem> foundItems = null;

        /// <summary>
        /// Resets per-run state and rebuilds the four label definitions from the current field-name
        /// properties. It must run before any find method, because findAmount reads foundItems and
        /// amountContainers.
        /// </summary>
        private void Initialize()
        {
            this.foundItems = new List<OcrItem>();

            this.regionBelowArbeitslohn.HeightMultiplicator = 50;
            this.regionBelow.HeightMultiplicator = 40;
            this.regionBelowNebenkosten.WidthMultiplicator = 20;
            this.regionBelowNebenkosten.HeightMultiplicator = 6;

            // Cleared first so that repeated Analyze calls do not throw on Add with a key that
            // already exists.
            this.amountContainers.Clear();

            // Each pattern allows a fixed count of arbitrary characters between "Reparaturk" and
            // the ending, so OCR errors inside that stretch still match.
            string amountRegex1 = @"^Reparaturk.{5}brutto$";
            string amountRegex2 = @"^Reparaturk.{4}nnetto$";
            this.amountRegex = amountRegex1 + "|" + amountRegex2;

            // In the block patterns, "rn" is accepted wherever "m" stands in "Summenblock", and
            // the alternatives after the space accept partial or misread endings of the block
            // name.
            amountContainers.Add(VehicleAmountType.Lackkosten, new AmountDefinitionContainer(
                labelRegex: @"^Su(m|rn)(m|rn)enblock (LA(C|c)K(I)?ERUNG$|^KIERUNG)$",
                fieldName: this.fieldSummeLack,
                labelText: "Summenblock Lackierung",
                amountLabelText: "Summe Lackierung"));

            amountContainers.Add(VehicleAmountType.Lohnkosten, new AmountDefinitionContainer(
                labelRegex: @"^Su(m|rn)(m|rn)enblock (.?RBEITSLOHN$|A.{4}TSLOHN|A.BEITSLO.N|^BEISTLOHN$|^TSIOHN)$",
                fieldName: this.fieldSummeArbeitslohn,
                labelText: "Summenblock Arbeitslohn",
                amountLabelText: "Summe aller Arbeitslöhne"));

            // Ersatzteile and Nebenkosten both use "Gesamtsumme" as the total text; they are told
            // apart by their different block labels and by foundItems excluding totals that are
            // already claimed.
            amountContainers.Add(VehicleAmountType.Ersatzteile, new AmountDefinitionContainer(
                labelRegex: @"^Su(m|rn)(m|rn)enblock (.{2}?SATZTEILE.?$|^SATZTEILE.?)$",
                fieldName: this.fieldSummeErsatzteile,
                labelText: "Summenblock Ersatzteile",
                amountLabelText: "Gesamtsumme"));

            amountContainers.Add(VehicleAmountType.Nebenkosten, new AmountDefinitionContainer(
                labelRegex: @"^Su(m|rn)(m|rn)enblock (.{2}?EBENKOST.N.?)$",
                fieldName: this.fieldSummeNebenkosten,
                labelText: "Summenblock Nebenkosten",
                amountLabelText: "Gesamtsumme"));

            this.initialized = true;



        }
        /// <summary>
        /// Locates the calculation heading inside the region from regionCreator. It first tries
        /// calculationRegex, then falls back to a fuzzy match. Without a regionCreator nothing is
        /// searched and foundCalculationLabel stays false.
        /// </summary>
        private void findCalculationLabel()
        {
            if (this.regionCreator != null)
            {
                // The Pre/Post pair wraps CreateRegion so the creator can read this analyzer's
                // state while it builds the rectangle.
                this.regionCreator.PreSetRecognitionObjects(this);
                Rectangle calculationLabelRegion = this.regionCreator.CreateRegion();

                if (Testmode)
                {
                    AddDetail("Region für das Label Endsummenkalkulation", calculationLabelRegion);
                }
                // Among regex matches in the region, the widest short group wins.
                OcrItem calculation = ocrResults.GetPage(Page).FindItem(this.calculationRegex, calculationLabelRegion, WordType.ShortGroup, SortingType.MaxWidth, TextType.CleanText | TextType.LookEx, RegexOptions.IgnoreCase);
                if (calculation != null)
                {
                    this.calculationItem = calculation;
                    this.foundCalculationLabel = true;
                }
                else
                {
                    // The fallback scans every short group on the page, not just the region. It
                    // keeps text that is underlined, longer than 16 characters and at least 80
                    // percent similar to the heading; the first in page order is taken.
                    var calculationPossibilities = from c in ocrResults.GetPage(Page).ShortGroups
                                                   where !string.IsNullOrEmpty(c.Underlined) && c.Underlined != "none" && c.Text.Length > 16
                                                           && c.Text.IsSimilar("ENDSUMMENKALKULATION", 80, true)
                                                   select c;
                    if (calculationPossibilities.Any())
                    {
                        this.calculationItem = calculationPossibilities.ElementAt(0);
                        this.foundCalculationLabel = true;
                    }
                }
                this.regionCreator.PostSetRecognitionObjects(this);

            }

        }
        /// <summary>
        /// Finds the lower amount label and stores it in amountLabelItem. It returns true when one
        /// was found; Analyze does not use the return value.
        /// </summary>
        private bool findAmountLabel()
        {
            bool found = false;
            OcrItem lowerLabel = null;
            // A result stored earlier under amountLabelFieldname takes priority over every search
            // below.
            valreza.CaptureThis.Common.Recognition.RecognitionResult amountLabel = Results.GetResult(amountLabelFieldname, Page);
            if (amountLabel != null)
            {
                lowerLabel = amountLabel.LinkedOcrItem;
            }

            // With a heading known, the label is searched below it on the same page, topmost
            // first. If that fails, the regionCreator rectangle is searched on the next page, if
            // that page exists.
            if (lowerLabel == null && this.foundCalculationLabel && this.calculationItem != null)
            {
                lowerLabel = ocrResults.GetPage(Page).FindItem(this.amountRegex, ocrResults.GetRestOfPage(this.calculationItem, Oriantation.ToBottom), WordType.ShortGroup, SortingType.TopMost, TextType.CleanText | TextType.LookEx);
                if (lowerLabel == null)
                {
                    if (this.regionCreator != null && this.ocrResults.GetPage(Page + 1) != null)
                    {
                        this.regionCreator.PreSetRecognitionObjects(this);
                        lowerLabel = this.ocrResults.GetPage(Page + 1).FindItem(this.amountRegex, this.regionCreator.CreateRegion(), WordType.ShortGroup, SortingType.TopMost, TextType.CleanText | TextType.LookEx);
                        this.regionCreator.PostSetRecognitionObjects(this);
                    }
                }
            }
            else if (lowerLabel == null)
            {
                if (this.regionCreator != null)
                {
                    this.regionCreator.PreSetRecognitionObjects(this);
                    lowerLabel = ocrResults.GetPage(Page).FindItem(this.amountRegex, this.regionCreator.CreateRegion(), WordType.ShortGroup, SortingType.TopMost, TextType.CleanText | TextType.LookEx);
                    this.regionCreator.PostSetRecognitionObjects(this);
                }
            }

            if (lowerLabel != null)
            {

                if (Testmode)
                {
                    AddDetail("Unteres Label gefunden", lowerLabel);
                }
                this.amountLabelItem = lowerLabel;
                this.foundAmountLabel = true;
                // The label is stored as a result only when it lies on a page other than Page, so
                // later lookups by that field name can find it.
                if (lowerLabel.Page != Page)
                {
                    Results.AddResult(lowerLabel.ToRecognitionResult(amountLabelFieldname, 100, RecognitionType.Guessed, Identifier), false);
                }
                found = true;


            }
            return found;
        }
        /// <summary>
        /// Builds the list of page and rectangle pairs in which findAmount looks for block labels.
        /// It prefers the span between the heading and the amount label, then the area below the
        /// heading, then the area above the amount label. It returns null when neither label is
        /// known.
        /// </summary>
        private List<RectanglePageCombination> CreateLabelRegion()
        {
            List<RectanglePageCombination> regions = new List<RectanglePageCombination>();
            // The span is halved to its left part before the Empty check. An empty rectangle has
            // width 0, and 0/2 stays 0, so the check still sees it as empty.
            Rectangle belowRegion = ocrResults.GetSiteSpanningRegion(this.calculationItem, this.amountLabelItem, Page);
            belowRegion.Width = belowRegion.Width / 2;
            if (Rectangle.Empty != belowRegion)
            {
                if (Testmode)
                {
                    AddDetail("Region zwischen den Labels gefunden", belowRegion);
                }
                regions.Add(new RectanglePageCombination(Page, belowRegion));

                // When both labels are on the same page, the single spanning region is enough.
                if (this.calculationItem.Page == this.amountLabelItem.Page)
                {
                    return regions;
                }
                else if (this.amountLabelItem != null && this.amountLabelItem.Page == this.calculationItem.Page + 1)
                {
                    belowRegion = ocrResults.GetSiteSpanningRegion(this.calculationItem, this.amountLabelItem, Page + 1);

                    regions.Add(new RectanglePageCombination(Page + 1, belowRegion));
                    if (Testmode)
                    {
                        AddDetail("Region zwischen den Labels gefunden", belowRegion, null, Page + 1);
                    }

                    return regions;
                }
            }

            if (this.calculationItem != null)
            {
                // Only the heading is usable here: the rest of the page below it, cut to its left
                // half.
                belowRegion = ocrResults.GetRestOfPage(this.calculationItem, Oriantation.ToBottom);
                if (Testmode)
                {
                    AddDetail("Region unter dem label " + this.calculationLabelFieldname, belowRegion);
                }

                belowRegion.Width = belowRegion.Width / 2;
                regions.Add(new RectanglePageCombination(Page, belowRegion));
                return regions;
            }
            else if (this.amountLabelItem != null)
            {
                // Only the amount label is usable here: the rest of the page above it, cut to its
                // left half.
                belowRegion = ocrResults.GetRestOfPage(this.amountLabelItem, Oriantation.ToTop);
                if (Testmode)
                {
                    AddDetail("Region über dem label " + this.amountLabelFieldname, belowRegion);
                }
                belowRegion.Width = belowRegion.Width / 2;
                regions.Add(new RectanglePageCombination(Page, belowRegion));

                // When the amount label sits in the top third of its page, the block may begin on
                // the previous page, so the bottom third of that page is added at full width. The
                // size is taken from the current page's image. Example: with a height of 3000, a
                // label top below 1000 adds the rectangle with Y=2000 and height 1000 on Page-1.
                if (Page > 1 && Page == this.amountLabelItem.Page)
                {
                    if (ocrResults.GetPage(Page).ImageHeight / 3 > this.amountLabelItem.Region.Top)
                    {
                        regions.Add(new RectanglePageCombination(Page - 1, new Rectangle(0, ocrResults.GetPage(Page).ImageHeight / 3 * 2, ocrResults.GetPage(Page).ImageWidth, ocrResults.GetPage(Page).ImageHeight / 3)));
                    }
                }

                return regions;
            }
            return null;
        }

        /// <summary>
        /// Builds the band where the amount next to a total label is expected. It covers the right
        /// two fifths of the page width and reaches from two item heights above the item to four
        /// below it. Example: width 2500, item top 800 and height 30 give X=1500, width 1000,
        /// Y=740, height 180. It returns Rectangle.Empty for null.
        /// </summary>
        private Rectangle CreateRegionRight(OcrItem item)
        {
            if (item != null)
            {
                int width = ocrResults.GetPage(Page).ImageWidth;
                return new Rectangle(width / 5 * 3, item.Region.Top - item.Region.Height * 2, width / 5 * 2, item.Region.Height * 6);
            }
            return Rectangle.Empty;
        }
        /// <summary>
        /// For one cost type, walks the label regions in order until an amount is accepted. In each
        /// region it finds the block label, then the total label under it, then the number right of
        /// the total. If this page has no total, it may look at the next page. rightFromLabel picks
        /// the rightmost total candidate instead of the topmost.
        /// </summary>
        private void findAmount(VehicleAmountType type, bool rightFromLabel = false)
        {
            if (this.amountContainers.ContainsKey(type))
            {
                AmountDefinitionContainer container = this.amountContainers[type];
                List<RectanglePageCombination> regions = this.CreateLabelRegion();

                if (regions != null)
                {
                    foreach (RectanglePageCombination regionPageCombination in regions)
                    {
                        Rectangle region = regionPageCombination.Region;
                        // The region is grown by one pixel on every side, so items lying exactly
                        // on its edge are still included.
                        region = new Rectangle(region.X - 1, region.Y - 1, region.Width + 2, region.Height + 2);

                        if (Testmode)
                        {
                            AddDetail("Mögliche Region für das Label Feld " + container.Fieldname, regionPageCombination.Region);
                        }
                        OcrItem labelItem = null;

                        if (labelItem == null)
                        {
                            // The fuzzy match accepts lengths from LabelText.Length-2 to
                            // LabelText.Length+3 and similarity of at least 71. Example:
                            // "Summenblock Lackierung" has 22 characters, so 20 to 25 characters
                            // pass. The lowest candidate on the page wins.
                            OcrItem[] items = this.ocrResults.GetPage(regionPageCombination.Page).GetItemsAtRectangle(region, WordType.ShortGroup.ToWordType());
                            if (items != null)
                            {
                                var possibilities = from v in items
                                                    where v.Text.Length > container.LabelText.Length - 3 && v.Text.Length <= container.LabelText.Length + 3
                                                          && v.Text.IsSimilar(container.LabelText, 71, true)
                                                    orderby v.Region.Bottom descending
                                                    select v;
                                if (possibilities.Any())
                                {
                                    labelItem = possibilities.ElementAt(0);
                                }
                            }
                        }
                        if (labelItem == null)
                        {
                            // When nothing passes the fuzzy match, the type's label regex is
                            // tried; the widest match wins.
                            labelItem = ocrResults.GetPage(regionPageCombination.Page).FindItem(container.LabelRegex, region, WordType.ShortGroup, SortingType.MaxWidth, TextType.CleanText | TextType.LookEx);
                        }

                        if (labelItem != null)
                        {
                            container.LabelItem = labelItem;
                            // Each type gets the area under its block label from its own
                            // BelowField, using the multipliers set in Initialize.
                            if (type == VehicleAmountType.Nebenkosten)
                            {
                                region = this.regionBelowNebenkosten.CreateRectangle(labelItem);
                            }
                            else if (type == VehicleAmountType.Lohnkosten)
                            {
                                region = this.regionBelowArbeitslohn.CreateRectangle(labelItem);
                            }
                            else
                            {
                                region = this.regionBelow.CreateRectangle(labelItem);
                            }

                            if (Testmode)
                            {
                                AddDetail("Region unter dem Label " + labelItem.Text, region);
                            }
                            OcrItem[] items = this.ocrResults.GetPage(regionPageCombination.Page).GetItemsAtRectangle(region, WordType.ShortGroup.ToWordType());
                            IOrderedEnumerable<OcrItem> possibilities = null;
                            if (items != null)
                            {
                                // Total candidates must be about as long as AmountLabelText, at
                                // least 70 percent similar, and must not overlap an item claimed
                                // by an earlier type. They are ordered from the top down.
                                possibilities = from v in items
                                                where v.Text.Length > container.AmountLabelText.Length - 3 && v.Text.Length <= container.AmountLabelText.Length + 3
                                                      && v.Text.IsSimilar(container.AmountLabelText, 70, false)
                                                      && !this.foundItems.Any(x => x.Region.IntersectsWith(v.Region))
                                                orderby v.Region.Top
                                                select v;
                                // For parts only, when no "Gesamtsumme" candidate exists, a line
                                // similar to "laut Einzelaufstellung" is used as the total
                                // instead. It accepts 20 to 24 characters.
                                if (possibilities.Count() == 0 && type == VehicleAmountType.Ersatzteile)
                                {
                                    possibilities = from v in items
                                                    where v.Text.Length > "laut Einzelaufstellung".Length - 3 && v.Text.Length < "laut Einzelaufstellung".Length + 3
                                                          && v.Text.IsSimilar("laut Einzelaufstellung", 70, false)
                                                    orderby v.Region.Top
                                                    select v;
                                }
                            }



                            if (possibilities != null && possibilities.Any())
                            {
                                OcrItem totalItem = possibilities.ElementAt(0);
                                if (rightFromLabel)
                                {
                                    totalItem = possibilities.OrderByDescending(c => c.Region.Right).FirstOrDefault();
                                }

                                // The total and the block label are recorded under fixed names for
                                // each type, before it is known whether an amount will be
                                // accepted.
                                Results.AddResult(totalItem.ToRecognitionResult(GetBottomFieldname(type), 100, RecognitionType.Guessed, Identifier), false);
                                Results.AddResult(labelItem.ToRecognitionResult(GetTopFieldname(type), 100, RecognitionType.Guessed, Identifier), false);

                                this.SetDat3ToVariables();

                                region = this.CreateRegionRight(totalItem);
                                if (Testmode)
                                {
                                    AddDetail("Region für den Betrag " + type.ToString() + "erstellt", region);
                                    AddDetail("Kandidaten " + type.ToString() + "erstellt", ocrResults.GetPage(regionPageCombination.Page).GetItemsAtRectangle(region, WordType.ShortGroup.ToWordType()));
                                }

                                // Looks for a measurement-type value right of the total inside the
                                // band from CreateRegionRight. The last argument is a pattern for
                                // a lone digit with optional sign and separator.
                                List<OcrItem> list = ocrResults.GetPage(regionPageCombination.Page).FindItemsRight(FieldType.MeasurementOne, region, WordType.ShortGroup, TextType.CleanText, new string[] { "^-?(\\.|\\,)?\\d(\\.|\\,)?-?$" });
                                OcrItem amountItem = null;
                                if (list != null && list.Any())
                                {
                                    // A value on the same OCR line as the total is preferred;
                                    // otherwise the first value in the list is taken.
                                    amountItem = list.FirstOrDefault(c => c.Line == totalItem.Line);
                                    if (amountItem == null)
                                    {
                                        amountItem = list.FirstOrDefault();
                                    }
                                }

                                // The amount must be unclaimed and on the same page as the total.
                                // Both items are then claimed, the field result is written, and
                                // break ends the search for this type.
                                if (amountItem != null && !this.foundItems.Contains(amountItem) && amountItem.Page == totalItem.Page)
                                {
                                    this.foundItems.Add(amountItem);
                                    this.foundItems.Add(totalItem);
                                    container.FieldItem = amountItem;
                                    Results.AddResult(amountItem.ToRecognitionResult(container.Fieldname, 100, RecognitionType.Guessed, Identifier), false);
                                    break;
                                }
                            }
                            else
                            {
                                // Used when no total lies under the label on this page. If the
                                // label sits in the bottom two fifths of the page, the total may
                                // continue on the next page. Example: height 3000 gives the
                                // threshold 1800.
                                if (labelItem != null && (labelItem.Region.Bottom > this.ocrResults.GetPage(Page).ImageHeight / 5 * 3 || (type == VehicleAmountType.Lackkosten && labelItem.Region.Bottom > this.ocrResults.GetPage(Page).ImageHeight / 5 * 3)))
                                {
                                    // The same horizontal band is moved to the top of the next
                                    // page.
                                    region.Y = 0;
                                    SinglePageResultReader page = this.ocrResults.GetPage(regionPageCombination.Page + 1);

                                    if (page != null)
                                    {
                                        items = page.GetItemsAtRectangle(region, WordType.ShortGroup.ToWordType());
                                        possibilities = null;
                                        if (items != null)
                                        {
                                            // Same filter as on the first page, except that
                                            // overlap with a claimed item only counts when both
                                            // items are on the same page.
                                            possibilities = from v in items
                                                            where v.Text.Length > container.AmountLabelText.Length - 3 && v.Text.Length <= container.AmountLabelText.Length + 3
                                                                  && v.Text.IsSimilar(container.AmountLabelText, 70, false)
                                                                  && !this.foundItems.Any(x => x.Page == v.Page && x.Region.IntersectsWith(v.Region))
                                                            orderby v.Region.Top
                                                            select v;
                                            if (possibilities.Count() == 0 && type == VehicleAmountType.Ersatzteile)
                                            {
                                                possibilities = from v in items
                                                                where v.Text.Length > "laut Einzelaufstellung".Length - 3 && v.Text.Length < "laut Einzelaufstellung".Length + 3
                                                                      && v.Text.IsSimilar("laut Einzelaufstellung", 70, true)
                                                                orderby v.Region.Top
                                                                select v;
                                            }

                                        }
                                        if (possibilities != null)
                                        {
                                            if (possibilities.Any())
                                            {
                                                OcrItem totalItem = possibilities.ElementAt(0);
                                                if (rightFromLabel)
                                                {
                                                    totalItem = possibilities.OrderByDescending(c => c.Region.Right).FirstOrDefault();
                                                }
                                                Results.AddResult(totalItem.ToRecognitionResult(GetBottomFieldname(type), 100, RecognitionType.Guessed, Identifier), false);
                                                Results.AddResult(labelItem.ToRecognitionResult(GetTopFieldname(type), 100, RecognitionType.Guessed, Identifier), false);
                                                this.SetDat3ToVariables();
                                                region = this.CreateRegionRight(totalItem);
                                                // Same steps as on the first page, run on the next
                                                // page. The acceptance test here does not compare
                                                // the pages of the amount and the total.
                                                List<OcrItem> list = ocrResults.GetPage(regionPageCombination.Page + 1).FindItemsRight(FieldType.MeasurementOne, region, WordType.ShortGroup, TextType.CleanText, new string[] { "^-?(\\.|\\,)?\\d(\\.|\\,)?-?$" });
                                                OcrItem amountItem = null;
                                                if (list != null && list.Any())
                                                {
                                                    amountItem = list.FirstOrDefault(c => c.Line == totalItem.Line);
                                                    if (amountItem == null)
                                                    {
                                                        amountItem = list.FirstOrDefault();
                                                    }
                                                }

                                                if (amountItem != null && !this.foundItems.Contains(amountItem))
                                                {
                                                    this.foundItems.Add(amountItem);
                                                    this.foundItems.Add(totalItem);
                                                    container.FieldItem = amountItem;
                                                    Results.AddResult(amountItem.ToRecognitionResult(container.Fieldname, 100, RecognitionType.Guessed, Identifier), false);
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
            }
        }

        /// <summary>
        /// Marks the results as coming from this layout by setting the "IsDAT3" variable to true,
        /// creating the dictionary if needed. An existing key is left unchanged, so repeated calls
        /// are harmless.
        /// </summary>
        private void SetDat3ToVariables()
        {
            ScriptProcessor processor = this.FindMainScriptProcessor();
            if (processor != null)
	        {
                if (Results.Variables == null)
                {
                    Results.Variables = new Dictionary<string, object>();
                }
                if (!Results.Variables.ContainsKey("IsDAT3"))
                {
                    Results.Variables.Add("IsDAT3", true);
                }
	        }
            if (Results.Variables == null)
            {
                Results.Variables = new Dictionary<string, object>();
            }
            if (!Results.Variables.ContainsKey("IsDAT3"))
            {
                Results.Variables.Add("IsDAT3", true);
            }
        }

        /// <summary>
        /// Maps a cost type to the result name for its total label; types without a case map to an
        /// empty string.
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
                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// Maps a cost type to the result name for its block label; types without a case map to an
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
                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// Entry point. It runs initialization, heading search and amount label search in that
        /// order, and looks for totals only when at least one label was found. It returns true on
        /// success; after an exception it logs and returns false.
        /// </summary>
        public override bool Analyze()
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            try
            {
                this.Initialize();
                this.findCalculationLabel();
                this.findAmountLabel();

                if (this.foundCalculationLabel || this.foundAmountLabel)
                {
                    // The order is significant: each type claims items in foundItems that later
                    // types must avoid. Paint uses the rightmost total candidate. SonstigeKosten
                    // has no container, so its call does nothing.
                    this.findAmount(VehicleAmountType.Lackkosten, true);
                    this.findAmount(VehicleAmountType.Lohnkosten);
                    this.findAmount(VehicleAmountType.Nebenkosten);
                    this.findAmount(VehicleAmountType.Ersatzteile);
                    this.findAmount(VehicleAmountType.SonstigeKosten);
                }

                return true;
            }
            catch (Exception e)
            {
                HandleException(e, "Log Only Policy", false);
            }
            finally
            {
                // Label state and container contents are reset even after an exception, so the
                // next page's run does not reuse this page's items. foundItems is reset by
                // Initialize instead.
                sw.Stop();
                this.calculationItem = null;
                this.foundCalculationLabel = false;
                this.amountLabelItem = null;
                this.foundAmountLabel = false;
                if (this.amountContainers != null)
                {
                    foreach (AmountDefinitionContainer container in this.amountContainers.Values)
                    {
                        container.Clear();
                    }
                }
            }
            return false;
        }
    }
}
