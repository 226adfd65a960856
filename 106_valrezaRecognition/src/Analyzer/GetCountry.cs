/*
 * Recognition steps that post-process OCR results. GetCountry takes a country from the zip field's
 * text and writes the shortened zip text back. RemoveField deletes one field's result on the
 * current page. KeywordTableCreator runs Process, then Initialize, then CreateTable, then
 * FindKeywords. FindKeywords matches keywords against each page's short OCR groups, and CreateRow
 * looks for an amount to the right of each hit. Hits go either into a Keyword/Amount line item
 * table or, in field mode, into one result named by TableName; the shared foundItems list stops
 * overlapping hits on one page.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Recognition;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Recognition.Attributes;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.Fieldfinder;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace valreza.Recognition.Analyzer
{
    /// <summary>
    /// Pairs a zip OCR item with a city OCR item and a score. Setting ZipItem or CityItem also
    /// rebuilds the matching RecognitionResult from that item's text, so assigning null makes the
    /// setter throw. Assigning ZipResult or CityResult afterwards replaces the derived result.
    /// </summary>
    [Serializable]
    internal class ZipCityResultCombination
    {
        private int points;
        private string city;
        private AF.Common.PageOcr.OcrItem zipItem;
        private AF.Common.PageOcr.OcrItem cityItem;
        private RecognitionResult cityResult;
        private RecognitionResult zipResult;
        public int Points { get => points; set => points = value; }
        public string City { get => city; set => city = value; }
        public AF.Common.PageOcr.OcrItem ZipItem { get => zipItem; set {
                zipItem = value;
                zipResult = new RecognitionResult(RecognitionSource.Ocr) { LinkedOcrItem = value, Text = value.Text };
            } }
        public AF.Common.PageOcr.OcrItem CityItem { get => cityItem; set { cityItem = value;
                cityResult = new RecognitionResult(RecognitionSource.Ocr) { LinkedOcrItem = value, Text = value.Text };
            } } 
        public RecognitionResult CityResult { get => cityResult; set => cityResult = value; }
        public RecognitionResult ZipResult { get => zipResult; set => zipResult = value; }
    }

    /// <summary>
    /// Analyzer that takes a country value out of the configured zip field and stores it under the
    /// configured country field.
    /// </summary>
    [Serializable]
    public class GetCountry : AnalyzerBase
    {
        private string zipFieldName = "";
        private string cityFieldName = "";
        private string countryFieldName;

        [SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        [ShowConfiguration(typeof(FieldnameConfiguration), Label = "Select the zip fieldname:")]
        public string ZipFieldName { get => zipFieldName; set => zipFieldName = value; }

        [SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        [ShowConfiguration(typeof(FieldnameConfiguration), Label = "Select the city fieldname:")]
        public string CityFieldName { get => cityFieldName; set => cityFieldName = value; }

        [SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        [ShowConfiguration(typeof(FieldnameConfiguration), Label = "Select the country fieldname:")]
        public string CountryFieldName { get => countryFieldName; set => countryFieldName = value; }

        /// <summary>
        /// Tries the zip result's current text first, then the raw text of its linked OCR item.
        /// Returns true only when a country result was created; otherwise the base analyzer
        /// decides.
        /// </summary>
        public override bool Analyze()
        {
            var zipResult = GetRecognitionResult(zipFieldName);
            if (zipResult != null)
            {
                var text = zipResult.Text;
                // ExtractCountryFromZip takes the text by ref and may shorten it. The shortened
                // text is written back to the zip result only after a country result has been
                // created.
                var country = CountryFinder.ExtractCountryFromZip(ref text);
                if (!string.IsNullOrEmpty(country) && !string.IsNullOrEmpty(countryFieldName))
                {
                    _results.CreateRecognitionResult(country, countryFieldName, RecognitionType.FieldValue, zipResult.LinkedOcrItem, Page, Identifier);
                    zipResult.Text = text;
                    return true;
                }
                else if (zipResult.LinkedOcrItem != null)
                {
                    // This branch also runs when a country was found but no country field is
                    // configured; the retry then fails for the same reason and control reaches
                    // base.Analyze. On success, the zip text becomes what is left of the OCR
                    // item's text, not of the earlier result text.
                    text = zipResult.LinkedOcrItem.Text;
                    country = CountryFinder.ExtractCountryFromZip(ref text);
                    if (!string.IsNullOrEmpty(country) && !string.IsNullOrEmpty(countryFieldName))
                    {
                        _results.CreateRecognitionResult(country, countryFieldName, RecognitionType.FieldValue, zipResult.LinkedOcrItem, Page, Identifier);
                        zipResult.Text = text;
                        return true;
                    }
                }
            }
            return base.Analyze();
        }
    }
 
    /// <summary>
    /// Analyzer step that deletes the result of the configured field on the current page.
    /// </summary>
    [Serializable]
    internal class RemoveField : AnalyzerBase
    {
        private string field1;

        [SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        [ShowConfiguration(typeof(FieldnameConfiguration), Label = "Field:")]
        public string Field1 { get => field1; set => field1 = value; }



        /// <summary>
        /// Returns false after removing, as its only outcome.
        /// </summary>
        public override bool Analyze()
        {
            _results.RemoveResult(field1,Page);
            return false;
        }


    }
    /// <summary>
    /// Finds configured keywords on each page and pairs each hit with an amount found to its right.
    /// In table mode (MustCreateTable true) every hit becomes a row. In field mode the first hit
    /// with an amount becomes a single result named TableName.
    /// </summary>
    [Serializable]
    public class KeywordTableCreator : RecognitionBase
    {
        /// <summary>
        /// When false, table-mode rows get only the keyword cell and still count as a successful
        /// hit. The field-mode branch of CreateRow does not read it.
        /// </summary>
        private bool findAmounts = true;
        private bool useLineItemRegion = false;
        private bool mustCreateTable = true;

        /// <summary>
        /// Used as the table name in table mode and as the result item name in field mode.
        /// </summary>
        private string tableName;
        [NonSerialized]
        private LineItemDataTable table = null;
        /// <summary>
        /// When set and a table exists, the amounts of each page's rows are summed into a result
        /// with this name.
        /// </summary>
        private string extractAmountInField;

        private string keywordAnalyzerName;
        private string badkeywordAnalyzerName;

        [SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), Label = "Use line item region?")]
        public bool FindAmounts { get => findAmounts; set => findAmounts = value; }
        

        [SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), Label = "Use line item region?")]
        public bool UseLineItemRegion { get => useLineItemRegion; set => useLineItemRegion = value; }

        [SerializeToScript]
        [ShowConfiguration(typeof(StringConfiguration), Label = "Specify the table name / field name:")]
        public string TableName { get => tableName; set => tableName = value; }

        [SerializeToScript]
        [ShowConfiguration(typeof(StringConfiguration), Label = "Create field from amounts:", GroupOrderOnPage = 4)]
        public string ExtractAmountInField { get => extractAmountInField; set => extractAmountInField = value; }

        [SerializeToScript(typeof(string))]
        [ShowConfiguration(Group = "Keyword Search", Tab = "Keyword Files", Label = "Specify the keyword file:", Control = "Keyword")]
        public string KeywordFilename { get => keywordAnalyzerName; set => keywordAnalyzerName = value; }

        [SerializeToScript(typeof(string))]
        [ShowConfiguration(Group = "Keyword Search", Tab = "Keyword Files", Label = "Specify the bad keyword file:", GroupOrderOnPage = 1, Control = "Keyword")]
        public string BadKeywordFilename { get => badkeywordAnalyzerName; set => badkeywordAnalyzerName = value; }

        [ShowConfiguration(typeof(BooleanConfiguration), Label = "Create Table (Yes) Create Field (No)")]
        [SerializeToScript]
        public bool MustCreateTable { get => mustCreateTable; set => mustCreateTable = value; }

        public override string ToString()
        {
            return "Extract Keywords and Amounts and create line item table";
        }


        /// <summary>
        /// Returns false when the OCR text exactly equals a bad keyword, and true when no bad list
        /// was loaded. The binary search depends on badKeywords being sorted with the same default
        /// comparer in LoadKeywordAnalyzer.
        /// </summary>
        private bool CheckBadkeyword(string text)
        {
            if (badKeywords != null)
            {
                int idx = Array.BinarySearch(badKeywords, text);
                if (idx > -1) return false;
            }
            return true;
        }

        /// <summary>
        /// Reuses an existing table of the same name, so rows from earlier steps stay. Only a newly
        /// created table gets the Keyword and Amount columns.
        /// </summary>
        private void CreateTable()
        {
            if (mustCreateTable)
            {
                table = _results.GetTable(tableName);
                if (table == null)
                {
                    table = new LineItemDataTable(tableName);
                    table.Columns.Add(keywordColumnName);
                    table.Columns.Add(amountColumnName);
                    _results.DataTables.Add(table);
                }
            }
        }
        [NonSerialized]
        KeywordAnalyzer badAnalyzer = null;
        [NonSerialized]
        KeywordAnalyzer analyzer = null;
        /// <summary>
        /// After LoadKeywords this holds the container's AllKeywords, not the Text list that was
        /// scanned for fuzzy suffixes.
        /// </summary>
        private string[] keywords = null;
        private string[] badKeywords = null;
        /// <summary>
        /// Guards the one-time loading in Initialize; later runs reuse the analyzers and keyword
        /// lists.
        /// </summary>
        private bool initialized = false;
        int minLength = 0;
        int maxLength = 0;
        /// <summary>
        /// Replaced by an empty list for each page that passes CheckCondition; CreateRow reads it
        /// and adds every accepted hit.
        /// </summary>
        List<AF.Common.PageOcr.OcrItem> foundItems = null;
        /// <summary>
        /// Looks up both analyzers by name. A missing main name leaves analyzer null, so Process
        /// returns 1. Bad keywords are sorted here so CheckBadkeyword can use a binary search.
        /// </summary>
        private void LoadKeywordAnalyzer()
        {
            if (KeywordAnalyzer.ContainsKey(keywordAnalyzerName))
            {
                analyzer = KeywordAnalyzer[keywordAnalyzerName];
            }
            if (!string.IsNullOrEmpty(badkeywordAnalyzerName))
            {
                if (KeywordAnalyzer.ContainsKey(badkeywordAnalyzerName))
                {
                    badAnalyzer = KeywordAnalyzer[badkeywordAnalyzerName];
                    badKeywords = badAnalyzer.Container.KeyWords.Select(c => c.Text).ToArray();
                    Array.Sort(badKeywords);
                }
               
            }
        }


        /// <summary>
        /// Matches strings of one or two digits only; given to every FindItem amount search.
        /// </summary>
        private string[] badRegexes = new string[] { "^\\d{1,2}$" };

        private string keywordColumnName = "Keyword";
        private string amountColumnName = "Amount";

        /// <summary>
        /// Matched flags are reset on every run, so StopFirstHit limits a fuzzy keyword to one hit
        /// per Process run across all pages. Loading happens only once.
        /// </summary>
        private void Initialize()
        {
            if (ceFuzzyFields != null)
            {
                foreach (var item in ceFuzzyFields)
                {
                    item.Matched = false;
                }
            }
            if (!initialized)
            {
                LoadKeywordAnalyzer();
                LoadKeywords();
                initialized = true;
            }
        }

        List<CEFuzzyField> ceFuzzyFields = null;

        /// <summary>
        /// A keyword ending in four ";digit" groups becomes a fuzzy field. For example,
        /// "Total;2;0;1;0" gives Value "Total", MaxDistance 2, case-insensitive, stop at first hit;
        /// the fourth digit is not read. If any such keyword exists, FindKeywords uses only the
        /// fuzzy path.
        /// </summary>
        private void LoadKeywords()
        {
            if (analyzer != null && analyzer.Container !=null)
            {
                keywords = analyzer.Container.KeyWords.Select(v => v.Text).ToArray();
                foreach (var keyword in keywords)
                {
                    var m = System.Text.RegularExpressions.Regex.Match(keyword, @";\d;\d;\d;\d$");
                    if (m.Success)
                    {
                        var options = m.Value.TrimStart(';').Split(';');
                        if (options.Length == 4)
                        {
                            CEFuzzyField field = new CEFuzzyField();
                            field.Value = keyword.Replace(m.Value, "");

                            field.MaxDistance = int.Parse(options[0]);
                            if (options[1] == "1") field.CaseSensitive = true;
                            if (options[2] == "1") field.StopFirstHit = true;


                            if (ceFuzzyFields == null) ceFuzzyFields = new List<CEFuzzyField>();
                            ceFuzzyFields.Add(field);
                        }
                    }
                }
                keywords = analyzer.Container.AllKeywords.ToArray();
            }
        }

        /// <summary>
        /// Right two fifths of the page, a little taller than the item. For example, with width
        /// 1000 and an item at top 500 with height 40: space is 5, and the rectangle is x 600, y
        /// 475, width 400, height 85.
        /// </summary>
        private Rectangle CreateRegionRightSmall(AF.Common.PageOcr.OcrItem item)
        {
            if (item != null)
            {
                var w = ocrResults.GetPage(Page).ImageWidth;
                var space = item.Region.Height / 8;
                return new Rectangle(w / 5 * 3, item.Region.Top - item.Region.Height / 2 - space, (w / 5) * 2, item.Region.Height * 2 + space);
            }
            return Rectangle.Empty;
        }
        /// <summary>
        /// Wider fallback band. With the same item (top 500, height 40, width 1000) it gives x 600,
        /// y 460, width 400, height 120, that is one item height above and below.
        /// </summary>
        private Rectangle CreateRegionRightBig(AF.Common.PageOcr.OcrItem item)
        {
            if (item != null)
            {
                var w = ocrResults.GetPage(Page).ImageWidth;
                return new Rectangle(w / 5 * 3, item.Region.Top - item.Region.Height, (w / 5) * 2, item.Region.Height * 3);
            }
            return Rectangle.Empty;
        }

        /// <summary>
        /// Compares every fuzzy field with every given OCR item. In field mode it leaves the whole
        /// search as soon as CreateRow succeeds.
        /// </summary>
        private void CheckCeFields(IEnumerable<AF.Common.PageOcr.OcrItem> items,SinglePageResultReader reader)
        {
            foreach (var item in ceFuzzyFields)
            {
                if (item.StopFirstHit && item.Matched) continue;
                foreach (var ocrItem in items)
                {
                    // The third argument is negated CaseSensitive, so it acts as an ignore-case
                    // flag.
                    if (ocrItem.Text.GetDistance(item.Value,item.MaxDistance,!item.CaseSensitive))
                    {
                        if (CreateRow(ocrItem, item.Value, reader))
                        {
                            if (!mustCreateTable) return;
                        }
                        // Marked as matched even when CreateRow rejected the item (bad keyword,
                        // overlap or no amount), so StopFirstHit also stops after a rejected hit.
                        item.Matched = true;
                        if (item.StopFirstHit) break;
                    }
                }
            }
        }

        /// <summary>
        /// Runs page by page. It filters the page's short groups, matches keywords through
        /// wildcard, similarity or fuzzy rules, and then sums the page's amounts when configured.
        /// </summary>
        private void FindKeywords()
        {
            foreach (var ocrResult in ocrResults)
            {
                // Page must be set first, because CheckCondition, the region builders and the
                // result calls all read it.
                Page = ocrResult.Page;
                if (CheckCondition())
                {
                    foundItems = new List<AF.Common.PageOcr.OcrItem>();
                    var items = ocrResult.ShortGroups;
                    if (ocrResult.ShortGroups == null) continue;
                    if (useLineItemRegion)
                    {
                        // The LineItemRegion filter narrows only the length-window and fuzzy
                        // matching. The wildcard branches below still search all short groups of
                        // the page.
                        var region = _results.GetResult("LineItemRegion", ocrResult.Page);
                        if (region != null)
                        {
                            if (Testmode)
                            {
                                AddDetail("Checking results in region", region.Region, null);
                            }
                            items = items.Where(c => c.Region.IntersectsWith(region.Region)).ToArray();
                        }
                    }

                    if ( items != null)
                    {
                        if (ceFuzzyFields != null)
                        {
                            CheckCeFields(items, ocrResult);
                        }
                        else
                        {
                            foreach (var keyword in keywords)
                            {
                                // Exclusive length window. For a 6-character keyword, minLength is
                                // 4 and maxLength is 9, so only texts of length 5 to 8 are
                                // compared.
                                minLength = keyword.Length - 2;
                                maxLength = keyword.Length + 3;
                                var itemsToCompare = items.Where(v => v.Text.Length < maxLength && v.Text.Length > minLength);

                                // tempKw is the lower-cased keyword without '%'. A leading and
                                // trailing '%' means contains, a trailing one means starts with,
                                // and a leading one means ends with; CleanText and Text are both
                                // tried.
                                var tempKw = keyword.Replace("%", "").ToLower();
                                if (keyword.StartsWith("%") && keyword.EndsWith("%"))
                                {
                                    var containsItems = ocrResult.ShortGroups.Where(c => c.CleanText.ToLower().IndexOf(tempKw) > -1 || c.Text.ToLower().IndexOf(tempKw) > -1);
                                    foreach (var containsItem in containsItems)
                                    {
                                        if (CreateRow(containsItem, keyword, ocrResult))
                                        {
                                            // In field mode this return leaves the whole method,
                                            // so the remaining keywords, the remaining pages and
                                            // the sum step are skipped.
                                            if (!mustCreateTable) return;
                                        }
                                    }
                                }
                                else if (keyword.EndsWith("%"))
                                {
                                    var startItems = ocrResult.ShortGroups.Where(c => c.CleanText.ToLower().StartsWith(tempKw) || c.Text.ToLower().StartsWith(tempKw));
                                    foreach (var startItem in startItems)
                                    {
                                        if (CreateRow(startItem, keyword, ocrResult))
                                        {
                                            if (!mustCreateTable) return;
                                        }
                                    }
                                }
                                else if (keyword.StartsWith("%"))
                                {
                                    var endItems = ocrResult.ShortGroups.Where(c => c.CleanText.ToLower().EndsWith(tempKw) || c.Text.ToLower().EndsWith(tempKw));
                                    foreach (var endItem in endItems)
                                    {
                                        if (CreateRow(endItem, keyword, ocrResult))
                                        {
                                            if (!mustCreateTable) return;
                                        }
                                    }
                                }
                                if (itemsToCompare != null)
                                {
                                    // Keywords longer than 4 characters match at similarity 85 or
                                    // above. Shorter ones need an exact, case-sensitive match to
                                    // avoid accidental hits.
                                    if (keyword.Length > 4)
                                    {
                                        foreach (var item in itemsToCompare)
                                        {
                                            if (item.Text.IsSimilar(keyword, 85))
                                            {
                                                if (CreateRow(item, keyword, ocrResult))
                                                {
                                                    if (!mustCreateTable) return;
                                                }
                                            }

                                        }
                                    }
                                    else
                                    {
                                        foreach (var item in itemsToCompare)
                                        {
                                            if (item.Text == keyword)
                                            {
                                                if (CreateRow(item, keyword, ocrResult))
                                                {
                                                    if (!mustCreateTable) return;
                                                }
                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Runs for every page, even when CheckCondition failed, using all rows of this
                // page already in the table, including rows from a reused table.
                if (!string.IsNullOrEmpty(extractAmountInField) && table != null)
                {
                    var items = table.Rows.Where(c => c.Page == Page);
                    if (items != null && items.Any())
                    {
                        decimal sum = 0;
                        Rectangle region = Rectangle.Empty;
                        var cul = GetCulture();
                        foreach (var row in items)
                        {
                            if (row[amountColumnName] != null && !string.IsNullOrEmpty(row[amountColumnName].Text))
                            {
                                // Amounts are parsed with the configured culture and unreadable
                                // cells are skipped. For example, rows "12.50" and "7.50" in an
                                // invariant-style culture give a sum of 20 and a region joining
                                // both cells.
                                var amount = row[amountColumnName].Text.ConvertAmount(cul);
                                if (amount != null)
                                {
                                    sum = sum + amount.Value;
                                    if (region == Rectangle.Empty)
                                    {
                                        region = row[amountColumnName].Region;
                                    }
                                    else
                                    {
                                        region = region.ConnectRectangle(row[amountColumnName].Region);
                                    }
                                }
                            }

                        }
                        // A zero sum produces no result.
                        if (sum != 0)
                        {
                            var result = new RecognitionResult(RecognitionSource.Ocr)  { Region = region, Text = sum.ToString(), ItemName = extractAmountInField, Page = Page };
                            _results.AddResult(result, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when a field result was added or a table row got an amount (or
        /// findAmounts is off). The item goes into foundItems before the amount search, so a hit
        /// without an amount still blocks overlapping items later on this page.
        /// </summary>
        private bool CreateRow(AF.Common.PageOcr.OcrItem ocrItem, string keyword, SinglePageResultReader reader)
        {
            if (!CheckBadkeyword(ocrItem.Text)) return false;


            // Rejects an item overlapping an earlier hit, for example the same group matched by
            // both a wildcard and the similarity check.
            if (foundItems.Where(c => c.Region.IntersectsWith(ocrItem.Region)).Any())
            {
                return false;
            }
            foundItems.Add(ocrItem);

            if (mustCreateTable)
            {
                var row = new LineItemDataRow();
                // The row is added before the amount search, so rows without an amount stay in the
                // table.
                table.Rows.Add(row);
                var dataCell = ocrItem.CreateDataCell(RecognitionType.FieldValue, RecognitionSource.Ocr);
                // The cell keeps the OCR item's region but shows the keyword (the fuzzy Value on
                // the fuzzy path), not the OCR text.
                dataCell.Text = keyword;
                row.AddDataCell(keywordColumnName, dataCell);
                if (Testmode)
                {
                    AddDetail("Found matching keyword", ocrItem, null);
                }

                if (!findAmounts) return true;

                var region = CreateRegionRightSmall(ocrItem);
                if (Testmode)
                {
                    AddDetail("Checking region", region, null);
                }
                // The rightmost amount short group in the small band is tried first; the taller
                // band is only a fallback.
                var numberRight = reader.FindItem(FieldType.Amount, region, WordType.ShortGroup, SortingType.MaxRight, TextType.CleanText, badRegexes);
                if (numberRight == null)
                {
                    region = CreateRegionRightBig(ocrItem);
                    numberRight = reader.FindItem(FieldType.Amount, region, WordType.ShortGroup, SortingType.MaxRight, TextType.CleanText, badRegexes);
                }
                if (numberRight != null)
                {
                    row.AddDataCell(amountColumnName, numberRight.CreateDataCell(RecognitionType.FieldValue, RecognitionSource.Ocr));
                    return true;
                }
            }
            else //create results
            {
                if (Testmode)
                {
                    AddDetail("Found matching keyword", ocrItem, null);
                }

                var region = CreateRegionRightSmall(ocrItem);
                if (Testmode)
                {
                    AddDetail("Checking region", region, null);
                }
                var numberRight = reader.FindItem(FieldType.Amount, region, WordType.Word, SortingType.MaxRight, TextType.CleanText, badRegexes);
                if (numberRight != null && numberRight.Text.Length < 3) numberRight = null;

                // The small-band result kept here is rejected when shorter than 3 characters or
                // containing a space, for example "12" or "1 250".
                numberRight = reader.FindItem(FieldType.Amount, region, WordType.ShortGroup, SortingType.MaxRight, TextType.CleanText, badRegexes);
                if (numberRight != null && (numberRight.Text.Length < 3 || numberRight.Text.IndexOf(" ") > -1)) numberRight = null;


                if (numberRight == null)
                {
                    // The fallback searches single words in the taller band, with no length or
                    // space filter.
                    region = CreateRegionRightBig(ocrItem);
                    numberRight = reader.FindItem(FieldType.Amount, region, WordType.Word, SortingType.MaxRight, TextType.CleanText, badRegexes);
                }
                if (numberRight != null)
                {
                    // Stored under tableName with confidence 100 and a Safe validity state.
                    var result = numberRight.ToRecognitionResult(tableName, 100, RecognitionType.FieldValue, Identifier, new ValidityContainer(ValidityState.Safe));
                    _results.AddResult(result, false);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns 0 after searching and sorting any table, and 1 when no analyzer or keyword list
        /// could be loaded.
        /// </summary>
        public override int Process(ScriptTimeResult timeResults)
        {
            Initialize();
            if (analyzer != null && keywords != null)
            {
                CreateTable();
                FindKeywords();
                if (table != null)
                {
                    table.SortRows();
                }
                return 0;
            }
            return 1;
        }
    }

    /// <summary>
    /// One fuzzy keyword parsed from a ";digit" suffix in LoadKeywords. Matched is per-run state
    /// that Initialize resets.
    /// </summary>
    internal class CEFuzzyField
    {
        private string value;
        private bool matched;
        private int maxDistance;
        private bool caseSensitive;
        private bool stopFirstHit;

        public string Value { 
            get => value; 
            set => this.value = value; 
        }
        public bool Matched { get => matched; set => matched = value; }
        public int MaxDistance { get => maxDistance; set => maxDistance = value; }
        public bool CaseSensitive { get => caseSensitive; set => caseSensitive = value; }
        public bool StopFirstHit { get => stopFirstHit; set => stopFirstHit = value; }
    }
}
