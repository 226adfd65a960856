/*
 * Finds the amounts in a line item column and checks that some run of them adds up to a total read
 * from other recognized fields. FindColumn collects one candidate OCR item per line below a header
 * field, or below an anchor field taken from OnLineField, and GetCorrectItems drops candidates on
 * label, subtotal or footer lines. Validate then looks up the target total, adjusted by optional
 * add-on, discount and Kulanz fields, and passes it to FindRowColumnResult. That method tries the
 * ColumnAmountAnalyzer, then running sums in line order, then range searches in CheckCombinations.
 * Every successful path ends in CreateStructure, which stores the chosen rows in retResult and
 * rejects rows that overlap the OCR items of the result fields Validate loaded, so those fields
 * must be set first.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Recognition.Attributes;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.InvoiceAmounts;
using valreza.Recognition.Recognition.LineItems;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Drawing;

namespace valreza.Recognition.LineItems.LineItemRules
{
    /// <summary>
    /// Vertical finalization rule whose instance fields carry state from one call to the next:
    /// Validate fills the finalValueResult fields and kulanz, the search helpers read them, and
    /// CreateStructure writes retResult. The static flags and PagesToProcess are shared by every
    /// instance.
    /// </summary>
    [Serializable]
    public class TotalAmountSumRule : LineItemRuleBase
    {
        #region Fields

        /// <summary>
        /// The Log for this type.
        /// </summary>
        [NonSerialized]
        private static readonly ILog _log = LogManager.GetLogger(typeof(TotalAmountSumRule));

        /// <summary>
        /// Case-insensitive alternation of line labels. GetCorrectItems drops a candidate when its
        /// own line matches any alternative. It also drops a candidate when the line just above or
        /// below matches and that line's bottom lies within half the candidate's height. As a
        /// public static field, any change applies to every instance.
        /// </summary>
        public static string zwischenSumme = "(ZWISCHENSU(M|rn|nn)(M|rn|nn)E)|SCHENSUMME|(UE|Ü|U|L)(P|B)E?RTRAG|USt\\.\\-Betrag|gesamt lohn|gesamt teile|brutto|warenwert|GESAMTSUMME|summe artikel|Kundenanteil|Versicherungsanteil|summe arbeitslohn|summe ersatzteile|^( )?ersatzteile|(Zuschlag auf)|(Summe titel)|(angebotssu)|(USt.-Code)|(USt..?.?Basis\\:?)|(leistungsdat..?.? e.tspr.ch)|(die ?vers.?cherun.? ?zahl)|(lob oder tadel)|(Zahlbetrag Kunde)|(Selbstbeteiligung)|(19 % MwSt.)|(Reparaturkosten ?ohne)|(Summe Netto)|(gesamt teil)|(MWST 19)|(endsumme)|(S.?.?.?.?e Ersatzteile)|(S.?.?.?.?e Lohnarbeiten)|(arbei(t|l)spre(i|l)s)|(Gesa..?tbetra(g|o))|(su(m|rn)(m|rn)e arbeit)|Total Peinture|SFR\\/STD|EUR\\/STD|Gesamt Lackierung|Total Lackmaterial|(von|auf) Seite|sous.?.?total|zusammenzug|zwischentotal|Li..?.?ertr(a|o)g\\:?|\\(Lackierarbeiten\\)\\:|(Netto ?-Auftragswert)|( Fax\\: ?\\+?[0-9])|(Ust-Idn)|(Telefon\\:? ?\\+?[0-9])|(Telefax\\:? ?\\+?[0-9])|(betriebswirt)|(konto\\:)|(iban\\:)|(SWIFT\\:)|(Deutsche Bank)|(Postbank)|(Sparkasse)|(Amtsgericht)|(gmbh)|(dortmund)|(münchen)|(berlin)|(köln)|(hannover)|(frankfurt)|(hamburg)|(düsseldorf)|(gerichtsstand)|(steuernummer)|(bankverbindung)|(iban de)|(telefon 0)|(lackier-materialkosten)|(geschäftsführer)|(amtsgericht)|(hrb-nr)|(steuer-nr)|(lackierzeit system)|(\\(LACKIERZEIT)|(ZEITBASIS 10 A)|(Rep.-Ende)|(Rep.-Beginn)|(Schaden Nr\\:)|(KOM\\:)|(system audatex)|(LEIT-NR MENGE)|(E R S A T Z T E I L E)|(K O S T E N V O R A N S C H L A G)|(TEILE-NR PREIS)|(MENGE BEZEICHNUNG)|(Pauschal Lohnkosten)|(Rabatte Vergüt)|(Vergütungen)|(Korrigierte Reparaturkosten)|(Raiffeisenbank)|(Erstzulassung\\:)|(HAGEL ?- ?EXPERT)|(R E P A R A T U R K O S T E N)|(Kundennummer\\:)|(Bad Aibling)|(BETRAG OHNE)|(wir danken)|(betrag des kunden)|(su(m|rn)(m|rn)e leistungen)|(ARB.POS.NR.)|(Herstellersystem)|(SYSTEM-AZT)|(Klein ?- ?bzw. ?Verbrauchsmaterial)|(laut Einzelaufstellung)";

        /// <summary>
        /// Passed together with _isPolygon to SimpleDmsChecker.IgnoreLine for each candidate's line
        /// in GetCorrectItems. A true result removes the candidate.
        /// </summary>
        public static bool _runDmsIgnoreLineCheck = false;

        public static bool _isPolygon = false;

        public static bool _isMbs = false;

        #endregion Fields

        public static bool _IsCalculationParsing = false;

        /// <summary>
        /// Names of result fields that Validate looks up. valueField supplies the main target
        /// total. valueField2 is added to that total when the consistency check in Validate holds.
        /// valueField3 is subtracted from the on-line amount in that check.
        /// </summary>
        private string valueField;
        private string valueField2;
        private string valueField3;
        /// <summary>
        /// Field whose per-page result becomes the anchor in FindColumn when no header field is
        /// used. In Validate it is also the overall amount used in the consistency check.
        /// </summary>
        private string onLineField;
        /// <summary>
        /// When true, the running-sum search in FindRowColumnResult builds the structure from
        /// singleValues, which leave out lines equal to the sum of the lines before them. When
        /// false, it uses every line.
        /// </summary>
        private bool removeSubTotal;
        /// <summary>
        /// When set, FindColumn replaces the header field with a fixed strip near the right page
        /// edge from CreateFakeFIeld or CreateFakeFIeld2. If both flags are set, the second strip
        /// wins because it is assigned last.
        /// </summary>
        private bool useFakeItem;
        private bool useFakeItem2;
        /// <summary>
        /// Matched case-insensitively against neighbouring line text in GetCorrectItems. The
        /// constructor assigns the same value again.
        /// </summary>
        string pageRegex = "seite|page";
        /// <summary>
        /// Looser label pattern than zwischenSumme. It is applied only to candidates in the bottom
        /// fifth of a page, and there it also checks the neighbouring lines.
        /// </summary>
        string unsafeZwischenSumme = "Su(M|rn|nn)(M|rn|nn)e|Summe|Netto|Brutto|Mwst|zuschlag";
        /// <summary>
        /// When false, HeaderFinder is never consulted, so the anchor from OnLineField decides
        /// where the column search starts.
        /// </summary>
        private bool useHeaderRegion = true;
        private bool lastResult = true;

        /// <summary>
        /// FindColumn gathers items only while this is false. Once it is true, FindColumn returns
        /// null.
        /// </summary>
        private bool processedForImage = false;

        /// <summary>
        /// Reused across calls, so Succeed and RemoveAmounts always reflect the most recent
        /// AnalyzeAmounts call in FindRowColumnResult.
        /// </summary>
        private ColumnAmountAnalyzer amountAnalyzer = new ColumnAmountAnalyzer();
        /// <summary>
        /// Absolute value of the "Kulanz" field. Validate resets it to 0 on each call.
        /// CheckCombinations uses it to drop a single matching row, or to subtract it from a run's
        /// sum.
        /// </summary>
        private decimal kulanz = 0;

        /// <summary>
        /// Loaded by Validate. CreateStructure rejects any row set that overlaps the LinkedOcrItem
        /// of any of these four results. They are cleared at the start of each Validate call so
        /// that values from an earlier call do not leak in.
        /// </summary>
        RecognitionResult finalValueResult = null;
        RecognitionResult finalValueResult2 = null;
        RecognitionResult finalValueResult3 = null;
        RecognitionResult finalValueResult4 = null;

        /// <summary>
        /// Output slot filled by CreateStructure. Callers return it only right after
        /// CreateStructure reports true.
        /// </summary>
        RowColumnResult retResult = null;

        public TotalAmountSumRule()
        {
            // Marks this as a finalization rule that works vertically down a column.
            IsFinalizationRule = true;
            RuleType = LineItemRuleType.Vertical;

            pageRegex = "seite|page";
        }

        /// <summary>
        /// Static page filter shared by all instances. When it is non-null, FindColumn skips every
        /// page not in the list. When it is null, all pages are scanned.
        /// </summary>
        public static List<int> PagesToProcess { get; set; }

        public override string ToString()
        {
            return "Vertical: Calculate a total column amount and validate against an existing field";
        }

        public override LineItemRuleType RuleType { get => base.RuleType; set => base.RuleType = value; }

        /// <summary>
        /// Main total field. The other configurable fields below follow the same pattern.
        /// </summary>
        [SerializeToScript, ShowConfiguration(typeof(FieldnameConfiguration), "", "", "The Field with the calculation amount result:", 0)]
        [Configurable(ConfigurationType.Fieldname)]
        public string ValueField
        {
            get => valueField;
            set => valueField = value;
        }

        [SerializeToScript, ShowConfiguration(typeof(FieldnameConfiguration), "", "", "The Field with the calculation amount result 2:", 1)]
        [Configurable(ConfigurationType.Fieldname)]
        public string ValueField2
        {
            get => valueField2;
            set => valueField2 = value;
        }

        [SerializeToScript, ShowConfiguration(typeof(FieldnameConfiguration), "", "", "The Field with the calculation amount result 3:", 1)]
        [Configurable(ConfigurationType.Fieldname)]
        public string ValueField3
        {
            get => valueField3;
            set => valueField3 = value;
        }

        [SerializeToScript, ShowConfiguration(typeof(FieldnameConfiguration), "", "", "The field that is on line with the column:", 2)]
        [Configurable(ConfigurationType.Fieldname)]
        public string OnLineField
        {
            get => onLineField;
            set => onLineField = value;
        }

        /// <summary>
        /// Exposes useHeaderRegion; when it is false, the header lookup in FindColumn is skipped.
        /// </summary>
        [SerializeToScript, ShowConfiguration(typeof(BooleanConfiguration), "", "", "Use Header fields?", 0)]
        public bool UseHEaderRegion
        {
            get => useHeaderRegion;
            set => useHeaderRegion = value;
        }

        [SerializeToScript, ShowConfiguration(typeof(BooleanConfiguration), "", "", "Use last result for column search?", 4)]
        public bool LastResult
        {
            get => lastResult;
            set => lastResult = value;
        }

        /// <summary>
        /// Builds a strip at the top of the page, from 9% to 5% of the width measured from the
        /// right edge, with a height of ImageHeight/50. Example: ImageWidth 2000 gives oneP 20,
        /// left 100 and right 180, so x is 1820 and the width is 80. Integer division means a width
        /// under 100 pixels gives oneP 0 and an empty rectangle.
        /// </summary>
        private RecognitionResult CreateFakeFIeld(SinglePageResultReader reader)
        {
            int oneP = reader.ImageWidth / 100;
            int left = oneP * 5;
            int right = oneP * 9;

            int onWidth = reader.ImageWidth - right;
            int Width = right - left;

            RecognitionResult fakeResult = new RecognitionResult(RecognitionSource.Test);
            fakeResult.Region = new Rectangle(onWidth, 0, Width, (reader.ImageHeight / 50));
            return fakeResult;
        }


        /// <summary>
        /// Same as CreateFakeFIeld, but the strip runs from 14% to 8% of the width from the right
        /// edge. Example: ImageWidth 2000 gives oneP 20, left 160 and right 280, so x is 1720 and
        /// the width is 120.
        /// </summary>
        private RecognitionResult CreateFakeFIeld2(SinglePageResultReader reader)
        {
            int oneP = reader.ImageWidth / 100;
            int left = oneP * 8;
            int right = oneP * 14;

            int onWidth = reader.ImageWidth - right;
            int Width = right - left;

            RecognitionResult fakeResult = new RecognitionResult(RecognitionSource.Test);
            fakeResult.Region = new Rectangle(onWidth, 0, Width, (reader.ImageHeight / 50));
            return fakeResult;
        }


        /// <summary>
        /// Runs in two passes over the OCR pages. The first pass picks an anchor result from
        /// OnLineField. The second pass collects items below the header field, or below the anchor,
        /// one item per OCR line. Everything collected is filtered by GetCorrectItems.
        /// </summary>
        public override IEnumerable<OcrItem> FindColumn(LineItemConfiguration configuration)
        {
            // BottomResult is cleared first. It is later set to the anchor, or stays null when no
            // anchor exists.
            BottomResult = null;
            if (!processedForImage)
            {
                var returnList = new List<OcrItem>();
                RecognitionResult resultOne = null;
                RecognitionResult onLineResult = null;
                List<RecognitionResult> onResults = new List<RecognitionResult>();
                List<RecognitionResult> zwischenResults = new List<RecognitionResult>();

                var culture = GetCulture();
                // Only pages in PagesToProcess, when it is set, and pages passing AutoCondition
                // are read. Valid results whose text converts to an amount are kept apart as the
                // preferred anchors.
                foreach (var ocrItem in ocrResults)
                {

                    if (PagesToProcess != null)
                    {
                        if (PagesToProcess.Contains(ocrItem.Page) == false)
                            continue;
                    }
                    if (LineItemFinder.AutoCondition(ocrItem.Page, ParentItemName, Container, MainScriptName))
                    {
                        onLineResult = _results.GetResult(onLineField, ocrItem.Page);
                        if (onLineResult != null)
                        {
                            if (onLineResult.Valid && onLineResult.Text.ConvertAmount(culture).HasValue)
                            {
                                zwischenResults.Add(onLineResult);
                            }

                            onResults.Add(onLineResult);
                            // Without a convertible amount, the last non-null result found, valid
                            // or not, becomes the anchor.
                            resultOne = onLineResult;
                        }
                    }
                }

                if (zwischenResults.Count > 0)
                {
                    // The anchor with the largest absolute amount wins. Example: page 1 reads
                    // 1.234,50 and page 2 reads -2.000,00, so page 2 is chosen because 2000 >
                    // 1234.5.
                    var t = zwischenResults.OrderByDescending(v => Math.Abs(v.Text.ConvertAmount(culture).Value));
                    if (t.Any())
                        resultOne = t.ElementAt(0);
                }

                if (resultOne == null && onResults.Any(c => c.Valid))
                {
                    resultOne = onResults.LastOrDefault(c => c.Valid);
                }

                // Set once the header-based search adds any line. After that, the anchor-based
                // search is skipped on this page and on all later pages.
                var stopSumLogicOne = false;
                foreach (var ocrItem in ocrResults)
                {
                    if (PagesToProcess != null)
                    {
                        if (PagesToProcess.Contains(ocrItem.Page) == false)
                            continue;
                    }
                    if (LineItemFinder.AutoCondition(ocrItem.Page, ParentItemName, Container, MainScriptName))
                    {
                        RecognitionResult headerField = null;
                        var useHeaderAsBottom = true;

                        if (HeaderFinder != null && useHeaderRegion)
                        {
                            headerField = HeaderFinder.GetHeaderField(configuration.LinkedHeader, ocrItem.Page);
                        }

                        // With no header found, the anchor is used as the header region.
                        // useHeaderAsBottom then tells the code below to keep only items above the
                        // anchor on the anchor's page.
                        if (headerField == null && resultOne != null)
                        {
                            useHeaderAsBottom = false;
                            headerField = resultOne;
                        }

                        if (useFakeItem)
                        {
                            headerField = CreateFakeFIeld(ocrItem);
                        }

                        if (useFakeItem2)
                        {
                            headerField = CreateFakeFIeld2(ocrItem);
                        }

                        if (headerField != null)
                        {
                            // Gathers the column items below the header region using the border
                            // styles and top-most sorting passed here. The extra pattern array is
                            // handed to GetLineItemsBelow as is.
                            var itBlocks = ocrItem.ShortGroups.GetLineItemsBelow(headerField.Region, configuration, LineItemBorderStyle.Right | LineItemBorderStyle.Left | LineItemBorderStyle.Center, SortingType.TopMost, new string[1] { @"^\d{1,4}\;\d{2}$" });
                            if (itBlocks != null)
                            {
                                // On the anchor's own page, the amounts to be summed must lie
                                // above the anchor, so anything at or below its top is dropped.
                                if (useHeaderAsBottom == false && ocrItem.Page == headerField.Page)
                                {
                                    itBlocks = itBlocks.Where(v => v.Region.Top < headerField.Region.Top);
                                }

                                var groups = itBlocks.GroupBy(c => c.Line);
                                foreach (var items in groups)
                                {
                                    // GetBestItem picks the line's candidate. If that is a bare
                                    // integer such as "123", and another item on the line reads
                                    // "123 45" and contains the same region among its inner items,
                                    // the combined item is used so the split decimal counts as one
                                    // amount.
                                    var bestOcrItem = GetBestItem(items);
                                    var test = items.FirstOrDefault(x => Regex.IsMatch(x.Text, @"^\d{1,5} \d{2}$"));
                                    if (bestOcrItem != null && (Regex.IsMatch(bestOcrItem.Text, @"^\d{1,5}$")) && test != null && test.InnerItems != null && test.InnerItems.Any(c => c.Region == bestOcrItem.Region))
                                    {
                                        bestOcrItem = test;
                                    }
                                    returnList.Add(bestOcrItem);
                                    stopSumLogicOne = true;
                                }
                            }
                        }

                        // Set on every page pass, even when the anchor is null.
                        BottomResult = resultOne;
                        // Second search, run only while the header search has added nothing. It
                        // looks below the anchor's own region and uses the same one-item-per-line
                        // selection.
                        if (resultOne != null && !stopSumLogicOne)
                        {
                            var trItems = ocrItem.ShortGroups.GetLineItemsBelow(resultOne.Region, configuration, LineItemBorderStyle.Right | LineItemBorderStyle.Left | LineItemBorderStyle.Center, SortingType.TopMost);
                            if (trItems != null)
                            {
                                if (useHeaderAsBottom == false && ocrItem.Page == headerField.Page)
                                {
                                    trItems = trItems.Where(v => v.Region.Top < headerField.Region.Top);
                                }

                                var trGroups = trItems.GroupBy(c => c.Line);
                                foreach (var items in trGroups)
                                {
                                    var bestOcrItem = GetBestItem(items);
                                    var test = items.FirstOrDefault(x => Regex.IsMatch(x.Text, @"^\d{1,5} \d{2}$"));
                                    if (bestOcrItem != null && Regex.IsMatch(bestOcrItem.Text, @"^\d{1,5}$") && test != null && test.InnerItems != null && test.InnerItems.Any(c => c.Region == bestOcrItem.Region))
                                    {
                                        bestOcrItem = test;
                                    }
                                    returnList.Add(bestOcrItem);
                                }
                            }
                        }
                    }
                }

                // Every collected item goes through the label, position and neighbour filters
                // before it is returned.
                return GetCorrectItems(returnList);
            }

            return null;
        }

        /// <summary>
        /// Picks the last item whose text looks like an amount: 1–5 digits, a comma or dot, then
        /// 1–3 digits. Example: items "2", "Stk" and "45,90" give "45,90". If none matches, the
        /// last item is returned. Callers pass non-empty line groups.
        /// </summary>
        private OcrItem GetBestItem(IEnumerable<OcrItem> items)
        {
            var eur = items.Where(v => Regex.IsMatch(v.Text, @"^\d{1,5}[,.]\d{1,3}$"));
            if (eur.Any())
                return eur.Last();

            return items.Last();
        }

        /// <summary>
        /// Keeps a candidate only if it passes every test below. A null input is returned
        /// unchanged. An exception while testing one item is logged, that item is skipped, and the
        /// loop continues with the rest.
        /// </summary>
        private List<OcrItem> GetCorrectItems(List<OcrItem> input)
        {
            var mbsRegion = Rectangle.Empty;
            if (input != null)
            {
                var returnList = new List<OcrItem>();

                foreach (var inp in input)
                {
                    // When a "Label_TeileVoll" result exists on the item's page, candidates whose
                    // top lies below that label's top are removed further down.
                    var teileVoll = Results.GetResult("Label_TeileVoll", inp.Page);
                    try
                    {
                        // The text must not start with '-' or end in digit-dash. It must end in a
                        // comma or dot followed by one or two digits, or by one or two dashes.
                        // Examples: "12,50" and "12,-" pass, while "-12,50" and "1250" fail.
                        if (Regex.IsMatch(inp.Text, @"^-") == false && !Regex.IsMatch(inp.Text, @"\d-$") && Regex.IsMatch(inp.Text, @"[,.](\d{1,2}|-?-)$"))
                        {
                            var ocrPage = ocrResults.GetPage(inp.Page);
                            if (ocrPage != null)
                            {
                                var currentLine = ocrPage.GetLine(inp.Line);
                                // The item's text is inserted into the pattern as is, so a '.' in
                                // "12.50" matches any character.
                                if (currentLine != null && !Regex.IsMatch(currentLine.Text, zwischenSumme, RegexOptions.IgnoreCase) && !Regex.IsMatch(currentLine.Text, @"^( )?(gesamt|total.?) " + inp.Text, RegexOptions.IgnoreCase))
                                {
                                    var remove = false;

                                    if (Regex.IsMatch(inp.Text, @"^\d$") && Regex.IsMatch(currentLine.Text, pageRegex, RegexOptions.IgnoreCase))
                                    {
                                        remove = true;
                                    }

                                    // The SimpleDmsChecker test runs on the item's own line, with
                                    // behaviour set by the two static flags.
                                    if (SimpleDmsChecker.IgnoreLine(currentLine.Text, _runDmsIgnoreLineCheck, _isPolygon) == true)
                                    {
                                        remove = true;
                                    }

                                    if (SimpleDmsChecker.IgnoreLine(currentLine.Text, _runDmsIgnoreLineCheck, _isPolygon) == true)
                                    {
                                        remove = true;
                                    }

                                    if (currentLine != null && !remove)
                                    {
                                        // Applies only to items in the bottom fifth of the page.
                                        // Example: ImageHeight 3500 gives (3500/5)*4 = 2800, so
                                        // only items with a top above 2800 pixels get the looser
                                        // label check.
                                        if (inp.Region.Top > (ocrPage.ImageHeight / 5) * 4)
                                        {
                                            if (Regex.IsMatch(currentLine.Text, unsafeZwischenSumme, RegexOptions.IgnoreCase))
                                            {
                                                remove = true;
                                            }
                                            else
                                            {
                                                // Lines are fetched by index neighbours. A neighbour
                                                // matching the loose pattern removes the item if it
                                                // overlaps the item horizontally, or if its bottom
                                                // is within one item height of the item's bottom.
                                                var lineUp = ocrPage.GetLine(inp.Line - 1);
                                                var lineDown = ocrPage.GetLine(inp.Line + 1);

                                                if (lineDown != null)
                                                {
                                                    if (Regex.IsMatch(lineDown.Text, unsafeZwischenSumme, RegexOptions.IgnoreCase) && lineDown.Region.IntersectHorizontal(inp.Region))
                                                    {
                                                        remove = true;
                                                    }

                                                    if (Regex.IsMatch(lineDown.Text, unsafeZwischenSumme, RegexOptions.IgnoreCase) && lineDown.Region.Bottom.IsSimilar(inp.Region.Bottom, inp.Region.Height))
                                                    {
                                                        remove = true;
                                                    }
                                                }

                                                if (lineUp != null)
                                                {
                                                    if (Regex.IsMatch(lineUp.Text, unsafeZwischenSumme, RegexOptions.IgnoreCase) && lineUp.Region.IntersectHorizontal(inp.Region))
                                                    {
                                                        remove = true;
                                                    }

                                                    if (Regex.IsMatch(lineUp.Text, unsafeZwischenSumme, RegexOptions.IgnoreCase) && lineUp.Region.Bottom.IsSimilar(inp.Region.Bottom, inp.Region.Height))
                                                    {
                                                        remove = true;
                                                    }
                                                }
                                            }
                                        }

                                        // The previous line counts as the same visual row when its
                                        // bottom is within half the item's height. In that case a
                                        // full label match removes the item.
                                        currentLine = ocrPage.GetLine(inp.Line - 1);
                                        if (currentLine != null)
                                        {
                                            if (currentLine.Region.Bottom.IsSimilar(inp.Region.Bottom,
                                                inp.Region.Height / 2))
                                            {
                                                if (Regex.IsMatch(currentLine.Text, zwischenSumme,
                                                    RegexOptions.IgnoreCase))
                                                {
                                                    remove = true;
                                                }
                                                else if (Regex.IsMatch(inp.Text, @"^\d$") && Regex.IsMatch(currentLine.Text, pageRegex, RegexOptions.IgnoreCase))
                                                {
                                                    remove = true;
                                                }
                                            }
                                        }

                                        // The next line gets the same half-height test. A line
                                        // starting with lowercase "summe" that also mentions a
                                        // page word removes the item as well; the "^summe" test is
                                        // case-sensitive.
                                        currentLine = ocrPage.GetLine(inp.Line + 1);
                                        if (currentLine != null)
                                        {
                                            if (currentLine.Region.Bottom.IsSimilar(inp.Region.Bottom,inp.Region.Height / 2))
                                            {
                                                if (Regex.IsMatch(currentLine.Text, zwischenSumme, RegexOptions.IgnoreCase))
                                                {
                                                    remove = true;
                                                }
                                                else if (Regex.IsMatch(inp.Text, @"^\d$") && Regex.IsMatch(currentLine.Text, pageRegex, RegexOptions.IgnoreCase))
                                                {
                                                    remove = true;
                                                }
                                                else if (Regex.IsMatch(currentLine.Text, @"^summe") && Regex.IsMatch(currentLine.Text, pageRegex, RegexOptions.IgnoreCase))
                                                {
                                                    remove = true;
                                                }
                                            }
                                        }

                                        if (!inp.Text.IsMatch(new[] { @"[,.]" }, RegexOptions.IgnoreCase))
                                        {
                                            if (!inp.Text.IsMatch(new[] { @"^\d{1,5} \d{2}$" }, RegexOptions.IgnoreCase))
                                            {
                                                if (Region != Rectangle.Empty && inp.Page == Page)
                                                {
                                                    if (!Region.IntersectsWith(inp.Region))
                                                        remove = true;
                                                }
                                                else if (inp.Page != Page)
                                                {
                                                    if (mbsRegion == Rectangle.Empty)
                                                    {
                                                        if (RegionConfigs != null && RegionConfigs.Any())
                                                        {
                                                            var mbsOcr = MultiPage.GetPage(inp.Page);
                                                            if (mbsOcr != null)
                                                            {
                                                                var mbsPage = RegionConfigs.First().CreateRegion(mbsOcr);
                                                                if (mbsPage != null)
                                                                {
                                                                    mbsRegion = mbsPage.Region;
                                                                }
                                                            }
                                                        }
                                                    }

                                                    if (mbsRegion != Rectangle.Empty)
                                                    {
                                                        if (!mbsRegion.IntersectsWith(inp.Region))
                                                            remove = true;
                                                    }
                                                }
                                            }
                                        }

                                        // An item lying below the "Label_TeileVoll" label on its
                                        // page is excluded, even if it passed every other test.
                                        if (teileVoll != null)
                                        {
                                            if (inp.Region.Top > teileVoll.Region.Top)
                                            {
                                                remove = true;
                                            }
                                        }

                                        if (!remove)
                                        {
                                            returnList.Add(inp);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception fx)
                    {
                        _log.Error(fx);
                    }

                }

                return returnList;
            }

            return input;
        }

        [SerializeToScript, ShowConfiguration(typeof(BooleanConfiguration), "", "", "Remove sub total?", 0)]
        public bool RemoveSubTotal
        {
            get => removeSubTotal;
            set => removeSubTotal = value;
        }

        /// <summary>
        /// Looks up a field's result. It prefers, across AutoCondition pages, the valid result with
        /// the largest absolute convertible amount. It then falls back to the valid result on the
        /// rule's Page, then to the first valid result in page order. When mustValid is false, it
        /// finally accepts the first result with non-empty text, even if invalid or non-numeric.
        /// </summary>
        private RecognitionResult GetResultMaxValue(string name, bool mustValid)
        {
            List<RecognitionResult> normalResults = new List<RecognitionResult>();

            RecognitionResult blaValue = null;
            var culture = GetCulture();

            foreach (var ocrItem in ocrResults)
            {
                if (LineItemFinder.AutoCondition(ocrItem.Page, ParentItemName, Container, MainScriptName))
                {
                    blaValue = _results.GetResult(name, ocrItem.Page);
                    if (blaValue != null)
                    {
                        if (blaValue.Valid && blaValue.Text.ConvertAmount(culture).HasValue)
                        {
                            normalResults.Add(blaValue);
                        }
                    }
                }
            }

            if (normalResults.Count > 0)
            {
                // Example: valid results 300,00 and -450,00 on two pages give -450,00, because the
                // absolute values are compared.
                var t = normalResults.OrderByDescending(v => Math.Abs(v.Text.ConvertAmount(culture).Value));
                if (t.Any())
                    return t.ElementAt(0);
            }

            if (LineItemFinder.AutoCondition(Page, ParentItemName, Container, MainScriptName))
            {
                blaValue = _results.GetResult(name, Page);
                if (blaValue != null && blaValue.Valid)
                {
                    return blaValue;
                }
            }

            foreach (var ocrItem in ocrResults.OcrPages)
            {
                if (LineItemFinder.AutoCondition(ocrItem.Page, ParentItemName, Container, MainScriptName))
                {
                    blaValue = _results.GetResult(name, ocrItem.Page);
                    if (blaValue != null && blaValue.Valid)
                    {
                        return blaValue;
                    }
                }
            }

            if (!mustValid)
            {
                foreach (var ocrItem in ocrResults.OcrPages)
                {
                    if (LineItemFinder.AutoCondition(ocrItem.Page, ParentItemName, Container, MainScriptName))
                    {
                        blaValue = _results.GetResult(name, ocrItem.Page);
                        if (blaValue != null && !string.IsNullOrEmpty(blaValue.Text))
                        {
                            return blaValue;
                        }
                    }
                }
            }

            return null;
        }


        /// <summary>
        /// Simpler lookup with no AutoCondition filter and no amount ranking. It returns the valid
        /// result on Page, otherwise the first valid result in page order. When mustValid is false,
        /// it returns the first non-null result at all.
        /// </summary>
        private RecognitionResult GetResult(string name, bool mustValid)
        {
            var invRes = _results.GetResult(name, Page);
            if (invRes != null && invRes.Valid)
            {
                return invRes;
            }

            foreach (var ocrItem in ocrResults.OcrPages)
            {
                invRes = _results.GetResult(name, ocrItem.Page);
                if (invRes != null && invRes.Valid)
                {
                    return invRes;
                }
            }

            if (!mustValid)
            {
                foreach (var ocrItem in ocrResults.OcrPages)
                {
                    invRes = _results.GetResult(name, ocrItem.Page);
                    if (invRes != null)
                    {
                        return invRes;
                    }
                }
            }

            return null;
        }

        [SerializeToScript, ShowConfiguration(typeof(BooleanConfiguration), "", "", "Use region right?", 6)]
        public bool UseFakeItem
        {
            get => useFakeItem;
            set => useFakeItem = value;
        }

        [SerializeToScript, ShowConfiguration(typeof(BooleanConfiguration), "", "", "Use region right 2?", 7)]
        public bool UseFakeItem2
        {
            get => useFakeItem2;
            set => useFakeItem2 = value;
        }

        /// <summary>
        /// Builds the target total from the configured fields and tries several variants of it in
        /// FindRowColumnResult. It returns the first structure found, otherwise whatever
        /// base.Validate returns. The order of attempts matters, because the first success wins.
        /// </summary>
        public override RowColumnResult Validate(IEnumerable<OcrItem> items, LineItemDataRow row,
            SinglePageResultReader reader)
        {
            finalValueResult = null;
            finalValueResult2 = null;
            finalValueResult3 = null;
            finalValueResult4 = null;

            if (items != null)
            {
                kulanz = 0;
                finalValueResult = GetResultMaxValue(valueField, false);
                finalValueResult2 = GetResultMaxValue(valueField2, false);
                // valueField3 must be valid, unlike the others, because a non-numeric value would
                // break the consistency check below.
                finalValueResult3 = GetResultMaxValue(valueField3, true);
                finalValueResult4 = GetResultMaxValue("Kulanz", false);

                // Fallbacks when the main field gave nothing: a "Summe Positionen" result from any
                // page, then a non-AutoCondition lookup of the same name when the field is "Summe
                // Arbeitsumfang".
                if (finalValueResult == null)
                {
                    finalValueResult = GetResult("Summe Positionen", false);
                }

                if (finalValueResult == null)
                {
                    if (valueField == "Summe Arbeitsumfang")
                    {
                        finalValueResult = GetResult(valueField, false);
                    }
                }

                var onResult = GetResult(onLineField, true);

                if (finalValueResult != null)
                {
                    // Items overlapping the total's own OCR item on its page are removed, so the
                    // total can never be summed into itself.
                    if (finalValueResult.LinkedOcrItem != null)
                    {
                        items =
                            items.Where(
                                c => !(c.Page == finalValueResult.Page &&
                                        c.Region.IntersectsWith(finalValueResult.LinkedOcrItem.Region)));
                    }

                    // The target is an absolute value. If the text does not convert, finalValue
                    // stays null and every FindRowColumnResult call below returns null.
                    var finalValue = finalValueResult.Text.ConvertAmount(Culture);
                    if (finalValue != null)
                        finalValue = Math.Abs(finalValue.Value);

                    if (finalValueResult2 != null && onResult != null && finalValueResult3 != null)
                    {
                        var fv2 = finalValueResult2.Text.ConvertAmount(Culture);
                        var on = onResult.Text.ConvertAmount(Culture);
                        var fv3 = finalValueResult3.Text.ConvertAmount(Culture);
                        if (fv2 != null && on != null && fv3 != null)
                        {
                            fv2 = Math.Abs(fv2.Value);
                            on = Math.Abs(on.Value);
                            fv3 = Math.Abs(fv3.Value);

                            if ((fv2 + finalValue)
                                .IsSimilar(on - fv3, 0.02m))
                            {
                                finalValue = Math.Abs(fv2.Value) + Math.Abs(finalValue.Value);
                            }
                        }
                    }

                    if (finalValueResult4 != null)
                    {
                        var kulanzValue = finalValueResult4.Text.ConvertAmount(Culture);
                        if (kulanzValue != null)
                        {
                            kulanz = Math.Abs(kulanzValue.Value);
                        }
                    }

                    // First attempt uses the plain target.
                    var result = FindRowColumnResult(items, row, reader, finalValue);

                    if (result != null)
                        return result;

                    // Only when ValueField2 is "AddCost1": the signed AddCost1 amount is added and
                    // the search repeated. Example: 100 + 15 gives 115. A zero add-on skips this
                    // step.
                    if (finalValueResult2 != null && this.ValueField2 == "AddCost1")
                    {
                        var final2 = finalValueResult2.Text.ConvertAmount(Culture);
                        if (final2 != null && final2 != 0)
                        {
                            result = FindRowColumnResult(items, row, reader, finalValue + final2);
                            if (result != null)
                                return result;
                        }
                    }

                    // finalValueResult3 is replaced by the "Discount" field from here on. This
                    // also changes which OCR item CreateStructure checks for conflicts.
                    finalValueResult3 = GetResultMaxValue("Discount", false);

                    if (finalValueResult2 == null && this.ValueField2 == "AddCost1")
                    {
                        finalValueResult2 = GetResultMaxValue("Discount", false);
                    }


                    if (finalValueResult3 != null)
                    {
                        var final3 = finalValueResult3.Text.ConvertAmount(Culture);
                        decimal? f2 = null;
                        if (finalValueResult2 != null)
                        {
                            f2 = finalValueResult2.Text.ConvertAmount(Culture);
                        }

                        if (final3 != null && final3 != 0)
                        {
                            if (f2 == null)
                                f2 = 0;

                            // Target becomes total plus field3 minus field2, with a missing field2
                            // counting as 0. Example: total 100, field3 10 and field2 5 give 105.
                            result = FindRowColumnResult(items, row, reader, (finalValue + final3) - f2);
                            if (result != null)
                                return result;
                        }
                    }
                }
            }

            return base.Validate(items, row, reader);
        }


        /// <summary>
        /// Searches the items for rows summing to the target. It tries the ColumnAmountAnalyzer
        /// first, across all pages and then page by page. Next come running sums in line order, and
        /// last a series of CheckCombinations passes. It returns null when the target is null or
        /// nothing fits.
        /// </summary>
        private RowColumnResult FindRowColumnResult(IEnumerable<OcrItem> items, LineItemDataRow row, SinglePageResultReader reader, decimal? tempfinalValue)
        {
            if (tempfinalValue.HasValue)
            {
                var finalValue = tempfinalValue.Value;

                var combinations = items.ExtractAmountCombinations(Culture);

                if (combinations != null)
                {
                    IEnumerable<ItemAmountCombination> source = null;
                    IEnumerable<ItemAmountCombination> leer = null;
                    // With more than 15 amounts, the analyzer input is limited to positive values
                    // under 10000 other than 1. Otherwise it is limited to positive values under
                    // the target other than 1.
                    if (combinations.Count() > 15)
                    {
                        source = combinations.Where(x => x.Value < 10000 && x.Value != 1 && x.Value > 0).Select(c => c).ToList();
                    }
                    else
                    {
                        source = combinations.Where(x => (x.Value < finalValue && x.Value != 1 && x.Value > 0)).Select(c => c).ToList();
                    }

                    // Zero amounts are kept apart and added back to the chosen rows, so empty
                    // lines stay part of the result.
                    leer = combinations.Where(c => c.Value == 0);

                    this.amountAnalyzer.AnalyzeAmounts(source.Select(c => c.Value).ToList(), finalValue);

                    if (this.amountAnalyzer.Succeed == false)
                    {
                        // If the whole set fails, each page with at least two amounts is analyzed
                        // on its own. The first page that succeeds with removals replaces source
                        // and leer.
                        for (int i = 1; i <= ocrResults.PageCount; i++)
                        {
                            var pagedCombis = source.Where(c => c.Item.Page == i);
                            if (pagedCombis.Count() > 1)
                            {
                                this.amountAnalyzer.AnalyzeAmounts(pagedCombis.Select(c => c.Value).ToList(), finalValue);

                                if (this.amountAnalyzer.Succeed && this.amountAnalyzer.RemoveAmounts.Count > 0)
                                {
                                    source = pagedCombis.ToArray();
                                    leer = combinations.Where(c => c.Item.Page == i && c.Value == 0);
                                    break;
                                }
                            }
                        }
                    }

                    if (this.amountAnalyzer.Succeed && this.amountAnalyzer.RemoveAmounts.Count > 0)
                    {
                        // Among the proposed removals, the one dropping the fewest amounts is
                        // used, with the first one winning a tie. Its CorruptIndices are positions
                        // in source, which is why a running index is compared.
                        int minCorruptCount = this.amountAnalyzer.RemoveAmounts.Min(c => c.CorruptIndices.Count);
                        var firstCorrupt = this.amountAnalyzer.RemoveAmounts.FirstOrDefault(c => c.CorruptIndices.Count == minCorruptCount);
                        if (firstCorrupt != null)
                        {
                            int current = 0;
                            List<ItemAmountCombination> corrected = new List<ItemAmountCombination>();
                            foreach (var item in source)
                            {
                                if (!firstCorrupt.CorruptIndices.Contains(current))
                                {
                                    corrected.Add(item);
                                }

                                current++;
                            }

                            foreach (var itemleer in leer)
                            {
                                corrected.Add(itemleer);
                            }

                            corrected = corrected.OrderBy(c => c.Item.Line).ToList();

                            if (CreateStructure(corrected))
                            {
                                return retResult;
                            }
                        }
                    }
                }


                // Running-sum pass. runningValue totals every line. A line equal to runningValue
                // or to runningMatch (the sum since the last such repeat) is treated as a subtotal
                // and left out of singleValues and singleSum. Example: 10, 20, 30, 5 gives
                // runningValue 65 and singleSum 35, with 30 marked as a repeat.
                if (combinations != null)
                {
                    List<ItemAmountCombination> array2 = new List<ItemAmountCombination>();
                    var runningValue = 0m;

                    List<ItemAmountCombination> singleValues = new List<ItemAmountCombination>();
                    var singleSum = 0m;
                    bool wasSame = false;

                    var runningMatch = 0m;
                    for (int i = 0; i < combinations.Count(); i++)
                    {
                        var curr = combinations.ElementAt(i);

                        if (runningValue == curr.Value || runningMatch == curr.Value)
                        {
                            wasSame = true;
                            runningMatch = 0;
                        }
                        else
                        {
                            wasSame = false;
                            runningMatch += curr.Value;
                        }


                        // A line equal to the target that is directly followed by the same value
                        // is accepted as a single row.
                        if (curr.Value == tempfinalValue)
                        {
                            if (combinations.Count() > i + 1)
                            {
                                if (combinations.ElementAt(i + 1).Value == curr.Value)
                                {
                                    if (CreateStructure(new List<ItemAmountCombination>() { curr }, true))
                                    {
                                        return retResult;
                                    }
                                }
                            }
                        }

                        runningValue += curr.Value;

                        array2.Add(curr);
                        if (!wasSame)
                        {
                            singleSum += curr.Value;
                            singleValues.Add(curr);
                        }

                        // In the 10, 20, 30, 5 example, a target of 35 fails here against 65 but
                        // then matches singleSum. The structure is built from 10, 20, 5 when
                        // removeSubTotal is set, otherwise from all four lines.
                        if ((finalValue).IsSimilar(runningValue, 0.01m))
                        {
                            if (CreateStructure(array2))
                            {
                                return retResult;
                            }
                        }
                        else if ((finalValue).IsSimilar(singleSum, 0.01m))
                        {
                            if (removeSubTotal)
                            {
                                if (CreateStructure(singleValues, true))
                                {
                                    return retResult;
                                }
                            }
                            else
                            {
                                if (i < (combinations.Count() - 1))
                                {
                                    // When subtotals are kept, a directly following line with the
                                    // same value is added as well, so a repeated total line stays
                                    // with the rows.
                                    var nextItem = combinations.ElementAt(i + 1);
                                    if (nextItem.Value == curr.Value)
                                    {
                                        array2.Add(nextItem);
                                    }
                                }


                                if (CreateStructure(array2))
                                {
                                    return retResult;
                                }
                            }
                        }
                    }

                    RowColumnResult res = null;

                    // Fallback searches, in order: lines below the target, then singleValues, then
                    // lines below the target shaped like 1–4 digits plus two decimals (a lone
                    // match allowed), then lines up to and including the target (a lone match
                    // allowed).
                    var t = array2.Where(c => c.Value < finalValue).ToList();
                    if ((res = CheckCombinations(t, finalValue, false)) != null)
                    {
                        return res;
                    }

                    if ((res = CheckCombinations(singleValues, finalValue, false)) != null)
                    {
                        return res;
                    }

                    if ((res = CheckCombinations(t.Where(c => Regex.IsMatch(c.Item.Text, @"^\d{1,4}(\.|\,)\d{2}$")).ToList(), finalValue, true)) != null)
                    {
                        return res;
                    }

                    var s = array2.Where(c => c.Value <= finalValue).ToList();

                    if ((res = CheckCombinations(s, finalValue, true)) != null)
                    {
                        return res;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the longest contiguous run, from startAt onward, of at least two items summing
        /// exactly to checkValue, with the first run winning a tie. Otherwise it returns null.
        /// Example: from startAt the values are 5, 3, 2, 10 and checkValue is 5, so the result is
        /// [3, 2]. A zero checkValue returns null at once.
        /// </summary>
        private List<ItemAmountCombination> GetPossibleCombination(List<ItemAmountCombination> combinations, int startAt, decimal checkValue)
        {
            if (checkValue == 0)
                return null;

            var allCombinations = new List<List<ItemAmountCombination>>();

            var css = 0m;
            var cssarray = new List<ItemAmountCombination>();
            for (int i = startAt; i < combinations.Count; i++)
            {
                if (!allCombinations.Contains(cssarray))
                {
                    css += combinations[i].Value;
                    cssarray.Add(combinations[i]);
                }

                if (css == checkValue)
                {
                    if (cssarray.Count > 1 && cssarray.Where(c => c.Value != 0).Count() > 1)
                        allCombinations.Add(cssarray);
                }

                var innerCss = 0m;
                var innerCssArray = new List<ItemAmountCombination>();
                for (int j = i + 1; j < combinations.Count; j++)
                {
                    innerCss += combinations[j].Value;
                    innerCssArray.Add(combinations[j]);

                    if (innerCssArray.Count > 1)
                    {
                        if (innerCss == checkValue)
                        {
                            allCombinations.Add(innerCssArray);
                            break;
                        }
                    }
                }
            }

            if (allCombinations.Count > 0)
            {
                return allCombinations.FirstOrDefault(c => c.Count == allCombinations.Max(y => y.Count));
            }

            return null;
        }

        /// <summary>
        /// Looks for a contiguous run of at least two rows whose sum equals the target, with or
        /// without AddCost1 subtracted. It also tries variants that subtract Kulanz, a following
        /// row or a preceding row. With oneMatchEnough, a single equal row is accepted as a last
        /// resort.
        /// </summary>
        private RowColumnResult CheckCombinations(List<ItemAmountCombination> combinations, decimal checkValue, bool oneMatchEnough)
        {
            // Bare integers of 1–3 digits are dropped, unless every row is one. Example: "2" and
            // "45,90" leave just "45,90"; if all rows were bare integers, the list would stay as
            // it is.
            var numberOnly = combinations.Where(c => !Regex.IsMatch(c.Item.Text, @"^\d{1,3}$"));
            if (numberOnly.Count() != combinations.Count() && numberOnly.Any())
            {
                combinations = numberOnly.ToList();
            }

            if (kulanz != 0)
            {
                // A row equal to Kulanz is removed only when exactly one such row exists.
                if (combinations.Where(c => c.Value == kulanz).Count() == 1)
                {
                    combinations = combinations.Where(c => c.Value != kulanz).ToList();
                }
            }

            // checkLink keeps the original target, while checkValue may lose AddCost1. Example: a
            // target of 500 with AddCost1 50 lets a run match either 450 or 500.
            var checkLink = checkValue;
            var addCost1 = _results.GetResult("AddCost1", Page);
            // With no AddCost1 on Page, every page is scanned. The loop does not stop at the first
            // hit, so the last page holding the key wins.
            if (addCost1 == null)
            {
                foreach (var values in Results.PageResults)
                {
                    if (values.Value != null)
                    {
                        if (values.Value.ContainsKey("AddCost1"))
                        {
                            addCost1 = values.Value["AddCost1"];
                        }
                    }
                }
            }

            if (addCost1 != null)
            {
                var addCost1Value = addCost1.Text.ConvertAmount(GetCulture());
                if (addCost1Value != null && addCost1Value < checkValue)
                {
                    checkValue = checkValue - addCost1Value.Value;
                }
            }

            ItemAmountCombination combination = null;
            ItemAmountCombination endAt = null;

            // Tries every contiguous range i..z with z > i, growing runningValue one row at a time
            // and testing it against each rule below.
            for (int i = 0; i < combinations.Count; i++)
            {
                combination = combinations[i];
                var runningValue = combination.Value;
                if (i < (combinations.Count - 1))
                {
                    for (int z = (i + 1); z < combinations.Count; z++)
                    {
                        endAt = combinations[z];

                        runningValue += endAt.Value;

                        if (runningValue == checkValue || runningValue == checkLink)
                        {
                            var tmpList = new List<ItemAmountCombination>();
                            for (int k = i; k < (z + 1); k++)
                            {
                                tmpList.Add(combinations[k]);
                            }

                            #region M323_7013820

                            // For a run of three or more rows, the last row is replaced by a later
                            // run summing to its value when one exists. Failing that, the first
                            // row is replaced the same way. Example: a run of 10, 20, 30 with
                            // later rows 25 and 5 would swap 30 for 25 and 5.
                            if (tmpList.Count > 2)
                            {
                                var lastVal = tmpList.Last().Value;
                                var firstVal = tmpList.First().Value;

                                var possCombination = GetPossibleCombination(combinations, (z + 1), lastVal);
                                if (possCombination != null)
                                {
                                    tmpList.Remove(tmpList.Last());
                                    tmpList.AddRange(possCombination);
                                }
                                else
                                {
                                    possCombination = GetPossibleCombination(combinations, (z + 1), firstVal);
                                    if (possCombination != null)
                                    {
                                        tmpList.Remove(tmpList.First());
                                        tmpList.AddRange(possCombination);
                                    }
                                }
                            }

                            #endregion

                            // The run is rejected if any row equals its own sum, so a printed
                            // total line cannot stand in for the rows it totals.
                            if (tmpList.Where(c => c.Value == runningValue).Count() == 0)
                            {
                                if (CreateStructure(tmpList))
                                {
                                    return retResult;
                                }
                            }
                        }

                        // Only when no row equals Kulanz: a run whose sum minus Kulanz hits the
                        // target is accepted. Example: a run of 120 with Kulanz 20 matches a
                        // target of 100.
                        if (kulanz != 0)
                        {
                            if (combinations.Where(c => c.Value == kulanz).Count() == 0)
                            {
                                if ((runningValue - kulanz) == checkValue || (runningValue - kulanz) == checkLink)
                                {
                                    var tempValue = checkValue;
                                    if ((runningValue - kulanz) == checkLink)
                                    {
                                        tempValue = checkLink;
                                    }

                                    var tmpList = new List<ItemAmountCombination>();
                                    for (int k = i; k < (z + 1); k++)
                                    {
                                        tmpList.Add(combinations[k]);
                                    }

                                    if (tmpList.Where(c => c.Value == tempValue).Count() == 0)
                                    {
                                        if (CreateStructure(tmpList))
                                        {
                                            return retResult;
                                        }
                                    }
                                }
                            }
                        }

                        if (combinations.Count > 2)
                        {
                            // Looks one row past the run. If the run minus that row's absolute
                            // value equals checkValue, and no other row shares that value, rows
                            // i..z are accepted. runningValue is then restored for the next z.
                            // Example: a run of 130 followed by 30 matches a target of 100.
                            if ((z + 1) < combinations.Count)
                            {
                                endAt = combinations[z + 1];
                                runningValue = runningValue - Math.Abs(endAt.Value);
                                if (runningValue == checkValue)
                                {
                                    if (combinations.Where(c => c != endAt && c.Value == endAt.Value).Count() == 0)
                                    {
                                        var tmpList = new List<ItemAmountCombination>();
                                        for (int k = i; k < (z + 1); k++)
                                        {
                                            tmpList.Add(combinations[k]);
                                        }

                                        if (tmpList.Where(c => c.Value == checkValue).Count() == 0)
                                        {
                                            if (CreateStructure(tmpList))
                                            {
                                                return retResult;
                                            }
                                        }
                                    }
                                }

                                runningValue += Math.Abs(endAt.Value);
                            }
                        }

                        if (combinations.Count > 2)
                        {
                            // Once i > 1 and z > 2, the run minus the row just before i is
                            // compared with checkValue. On a match, rows i..z are used.
                            if (i > 1 && z > 2)
                            {
                                if (checkValue == runningValue - combinations[(i - 1)].Value)
                                {
                                    var tmpList = new List<ItemAmountCombination>();
                                    for (int k = i; k < (z + 1); k++)
                                    {
                                        tmpList.Add(combinations[k]);
                                    }

                                    if (CreateStructure(tmpList))
                                    {
                                        return retResult;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (combinations != null && oneMatchEnough)
            {
                // A single remaining row equal to the target is accepted, provided the target is
                // neither 0 nor 1.
                if (combinations.Count == 1)
                {
                    if (checkValue != 0)
                    {
                        if (checkValue != 1)
                        {
                            if (combinations.ElementAt(0).Value == checkValue)
                            {
                                List<ItemAmountCombination> array = new List<ItemAmountCombination>();
                                array.Add(combinations[0]);

                                if (CreateStructure(array, true))
                                {
                                    return retResult;
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Commits a row set into retResult. It needs at least two non-zero rows unless oneEnough
        /// is set. It fails when any row has an intersect conflict with the linked OCR item of any
        /// of the four loaded results. Leading zero rows are removed from the caller's list itself,
        /// and the rows are ordered by page, then by line.
        /// </summary>
        private bool CreateStructure(List<ItemAmountCombination> combinations, bool oneEnough)
        {
            if (combinations.Count(c => c.Value != 0) < 2 && !oneEnough)
            {
                return false;
            }

            var conflictCheck = new IntersectConflictCheck();
            var containsAmountConflict = combinations.Count;

            if (finalValueResult?.LinkedOcrItem != null)
            {
                // Counts the rows free of conflict. Any difference from the total count means at
                // least one row collides with that result's OCR item.
                if (containsAmountConflict != combinations.Count(c => !conflictCheck.HasIntersectConflict(c.Item, finalValueResult.LinkedOcrItem, true)))
                {
                    return false;
                }
            }

            if (finalValueResult2?.LinkedOcrItem != null)
            {
                if (containsAmountConflict != combinations.Count(c => !conflictCheck.HasIntersectConflict(c.Item, finalValueResult2.LinkedOcrItem, true)))
                {
                    return false;
                }
            }

            if (finalValueResult3?.LinkedOcrItem != null)
            {
                if (containsAmountConflict != combinations.Count(c => !conflictCheck.HasIntersectConflict(c.Item, finalValueResult3.LinkedOcrItem, true)))
                {
                    return false;
                }
            }

            if (finalValueResult4?.LinkedOcrItem != null)
            {
                if (containsAmountConflict != combinations.Count(c => !conflictCheck.HasIntersectConflict(c.Item, finalValueResult4.LinkedOcrItem, true)))
                {
                    return false;
                }
            }


            // Only leading zeros are stripped; zero rows further down stay in the result.
            while (combinations.Count > 0 && combinations.ElementAt(0).Value == 0)
            {
                combinations.RemoveAt(0);
            }

            var items = combinations.OrderBy(v => v.Item.Page).ThenBy(v => v.Item.Line);

            RowColumnResult retunValue = new RowColumnResult();
            retunValue.Rows = new List<OcrItem>();
            foreach (var item in items)
            {
                retunValue.Rows.Add(item.Item);
            }
            retResult = retunValue;

            return true;
        }

        /// <summary>
        /// Default overload that requires at least two non-zero rows.
        /// </summary>
        private bool CreateStructure(List<ItemAmountCombination> combinations)
        {
            return this.CreateStructure(combinations, false);
        }
    }
}
