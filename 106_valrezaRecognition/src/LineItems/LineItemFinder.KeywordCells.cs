/*
 * Fills empty line-item cells on each page with OCR words found next to other cells or next to
 * words that fuzzily match a configured keyword. Discount percentages come from percent-shaped
 * words beside the unit price. Other fields come from words to the right of an already filled
 * field, or to the right of a keyword found in the region above or below a row.
 * FindKeywordsInPositions first probes the first and last rows to decide whether keywords sit
 * above rows, then searches every row and trims any sentence cell that overlaps the found keyword
 * cell. All passes share dataTable, currentLineItemsRegions, ocrResults and the Recognized flag on
 * OCR words; in test mode each pass records the table.
 */
#region Usings

using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Static;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Validation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;

#endregion Usings

namespace valreza.Recognition.LineItems
{
    public partial class LineItemFinder : RecognitionBase
    {
        #region methods

        /// <summary>
        /// For each row on the reader's page and each discount configuration whose field is still
        /// empty, looks for a percentage word beside the row's unit price cell and stores the first
        /// one found. Rows without a unit price cell get nothing, and without discount
        /// configurations the method does nothing, including no test-mode detail.
        /// </summary>
        private void FindDiscountPercent(SinglePageResultReader reader)
        {
            if (discountConfiguratrions != null && discountConfiguratrions.Any())
            {
                foreach (var item in dataTable.Rows)
                {
                    if (item.Page == reader.Page)
                    {
                        foreach (var config in discountConfiguratrions)
                        {
                            if (item[config.Fieldname] == null)
                            {
                                var unitPriceCell = item[unitPriceColumn];
                                IEnumerable<OcrItem> resultItems = null;
                                if (unitPriceCell != null)
                                {
                                    // The unit price cell's height is the tolerance for IsSimilar,
                                    // so a taller price cell widens the vertical window that
                                    // candidate words may fall in.
                                    int tolerance = unitPriceCell.Region.Height;
                                    resultItems = reader.Words.Where(v => v.Line.IsSimilar(unitPriceCell.Line) && v.Region.Bottom.IsSimilar(unitPriceCell.Region.Bottom, tolerance));
                                    // With _isSprint set, the candidates are replaced rather than
                                    // extended: words on the next OCR line whose right edge is
                                    // close to the price's right edge, for a percentage printed
                                    // under the price.
                                    if (_isSprint)
                                    {
                                        resultItems = reader.Words.Where(v => v.Line == unitPriceCell.Line + 1 && v.Region.Right.IsSimilar(unitPriceCell.Region.Right, tolerance));
                                    }
                                }

                                if (resultItems != null)
                                {
                                    // Words already claimed by another cell are skipped. The text
                                    // must be an optional minus, one or two digits, an optional
                                    // dot or comma with exactly two decimals, an optional space,
                                    // then '%'. For example "5%" and "-10,50 %" match, while
                                    // "100%" and "10.5%" do not.
                                    var resultItemslist = resultItems.Where(v => !v.Recognized && Regex.IsMatch(v.Text, "^-?\\d{1,2}((\\.|\\,)\\d{2})?( )?\\%$")).ToList();
                                    var totalPriceCell = item["TotalPrice"];
                                    if (totalPriceCell != null)
                                    {
                                        // Candidates starting at or right of the total price's
                                        // right edge, or containing "19", are dropped. For example
                                        // ["19%", "5%"] becomes ["5%"]. If every candidate is
                                        // dropped, the list becomes empty and no discount is
                                        // stored.
                                        int pos = totalPriceCell.Region.Right;
                                        var filteredXRight = resultItemslist.Where(c => !c.Text.Contains("19") && c.Region.Left < pos).ToList();
                                        if (filteredXRight.Count() != resultItemslist.Count())
                                        {
                                            resultItemslist = filteredXRight;
                                        }
                                    }

                                    if (resultItemslist != null && resultItemslist.Any())
                                    {
                                        // The first remaining candidate in the reader's word order
                                        // is used.
                                        var dataCell = resultItemslist.ElementAt(0).CreateDataCell();
                                        item.AddDataCell(config.Fieldname, dataCell, true);
                                    }
                                }
                            }
                        }
                    }
                }

                // Recorded once per call, after all rows on this page have been processed.
                if (this.Testmode)
                {
                    AddDetail("Table after discount configurations.", detail, dataTable, reader.Page, reader);
                }
            }
        }

        /// <summary>
        /// For each empty configured field, starts from the OCR item linked to each listed source
        /// field and takes a matching value to its right. The loop does not stop after a hit, so
        /// every source field that yields a cell hands it to AddDataCell in turn. Source fields
        /// that are empty or have no linked OCR item are skipped.
        /// </summary>
        private void FindRightFromFields(SinglePageResultReader reader)
        {
            if (rightFromFieldConfigurations != null && rightFromFieldConfigurations.Any())
            {
                foreach (var item in dataTable.Rows)
                {
                    if (item.Page == reader.Page)
                    {
                        foreach (var config in rightFromFieldConfigurations)
                        {
                            if (item[config.Fieldname] == null)
                            {
                                foreach (var rightField in config.RightFromField)
                                {
                                    if (item[rightField] != null)
                                    {
                                        var tempItem = item[rightField].LinkedOcrItem;
                                        if (tempItem != null)
                                        {
                                            // Passing false skips the PO number extraction from
                                            // the source word's own text, so only words to its
                                            // right are considered.
                                            var cell = FindCellRightFromItem(tempItem, config, reader, false);
                                            if (cell != null)
                                            {
                                                item.AddDataCell(config.Fieldname, cell, true);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                if (this.Testmode)
                {
                    AddDetail("Table after right from fields.", detail, dataTable, reader.Page, reader);
                }
            }
        }

        /// <summary>
        /// Returns null with a null keywordText when no analyzer is loaded for the configuration's
        /// keyword file or when the row already has the field. Otherwise it searches the region
        /// above or below the row, depending on above.
        /// </summary>
        private LineItemDataCell FindCellForKeyword(LineItemDataRow item, Rectangle lineItemRegion, LineItemConfiguration config, bool above, SinglePageResultReader reader, out string keywordText)
        {
            if (this.KeywordAnalyzer.ContainsKey(config.KeywordFilename))
            {
                if (item[config.Fieldname] == null)
                {
                    Rectangle possibleRegion = Rectangle.Empty;

                    if (above)
                    {
                        possibleRegion = item.GetPossibleRegionAbove(reader.Page, lineItemRegion, reader as SinglePageResultReader);
                    }
                    else
                    {
                        possibleRegion = item.GetPossibleRegionBelow(reader.Page, lineItemRegion, reader as SinglePageResultReader);
                    }

                    if (Testmode)
                    {
                        if (LineItemTrace.Detail != null)
                        {
                            AddDetail("Region für: " + item.ToString(), possibleRegion, LineItemTrace.Detail);
                        }
                    }

                    var analyzer = this.KeywordAnalyzer[config.KeywordFilename];
                    // The region of this row on this page is searched first; the previous page is
                    // only a fallback.
                    var cell = FindCellForKeyword(analyzer, config, possibleRegion, reader, out keywordText);
                    if (cell != null)
                        return cell;

                    if (config.SearchKeywordsAbove)
                    {
                        // When the first row of a page after page 1 finds nothing, the keyword may
                        // belong to the last row of the previous page. That row's region below is
                        // then searched with the previous page's line-item region and OCR reader.
                        if (reader.Page > 1 && item.IsFirstRowOnPage)
                        {
                            //Hole die letzte Line des vorherigen Datenbereiches

                            var lastLine =
                                dataTable.Rows.FirstOrDefault(c => c.Index == item.Index - 1);

                            // The previous row is looked up by Index minus one, so rows must be
                            // numbered consecutively across pages; for the very first row no
                            // previous row exists and the fallback is skipped.
                            if (lastLine != null)
                            {
                                possibleRegion = lastLine.GetPossibleRegionBelow(reader.Page - 1, currentLineItemsRegions[reader.Page - 1], ocrResults.GetPage(reader.Page - 1));

                                cell = FindCellForKeyword(analyzer, config, possibleRegion, ocrResults.GetPage(reader.Page - 1), out keywordText);
                                if (cell != null)
                                    return cell;
                            }
                        }
                    }
                }
            }
            keywordText = null;
            return null;
        }

        /// <summary>
        /// Works in two passes over the short word groups inside possibleRegion, and each pass
        /// tries its candidates in word order until one yields a value. The first pass scores the
        /// raw text. The second pass scores the text with the SoundexReplacement pattern and all
        /// digits removed, so a keyword glued to a number can still match. Second-pass candidates
        /// are passed with indexOf true, which lets FindCellRightFromItem take a PO number out of
        /// the keyword word itself. A word that matched in the first pass but found no value is
        /// tried again in the second.
        /// </summary>
        private LineItemDataCell FindCellForKeyword(KeywordAnalyzer analyzer, LineItemConfiguration config, Rectangle possibleRegion, SinglePageResultReader reader, out string keywordText)
        {
            bool search = false;
            //search directly in the possible region
            if (!search)
            {
                var words = reader.GetItemsAtRectangle(possibleRegion, AF.Common.PageOcr.WordType.ShortGroup);
                if (words != null && words.Any())
                {
                    var matchingWords = new List<OcrItem>();
                    string word = null;

                    //first search words with 85% levenstein distance to keyword

                    foreach (var w in words)
                    {
                        // Only a score strictly greater than 85 counts; a score of exactly 85 is
                        // rejected.
                        if (analyzer.FuzzySearch.RunLevenshtein(w.Text) > 85)
                        {
                            matchingWords.Add(w);
                        }
                    }

                    if (matchingWords != null && matchingWords.Count() > 0)
                    {
                        foreach (var w in matchingWords)
                        {
                            var cell = FindCellRightFromItem(w, config, reader, false);
                            if (cell != null)
                            {
                                keywordText = w.Text;
                                return cell;
                            }
                        }
                    }

                    matchingWords = new List<OcrItem>();
                    word = null;
                    //search words with 85% levenstein distance to keyword without numbers

                    foreach (var w in words)
                    {
                        word = Regex.Replace(w.Text, Statics.SoundexReplacement, "");
                        word = Regex.Replace(word, @"\d", "");
                        if (analyzer.FuzzySearch.RunLevenshtein(word) > 85)
                        {
                            matchingWords.Add(w);
                        }
                    }

                    if (matchingWords != null && matchingWords.Count() > 0)
                    {
                        foreach (var w in matchingWords)
                        {
                            var cell = FindCellRightFromItem(w, config, reader, true);
                            if (cell != null)
                            {
                                keywordText = w.Text;
                                return cell;
                            }
                        }
                    }
                }
            }
            keywordText = null;
            return null;
        }

        /// <summary>
        /// Stops early when there are no keyword configurations or no rows. For each configuration
        /// with a loaded analyzer, it probes the first and last rows above and below on their own
        /// pages. It may switch SearchKeywordsAbove to true, but it never switches it back to
        /// false. It then searches every row of every OCR page in the chosen direction.
        /// </summary>
        private void FindKeywordsInPositions(MultiPageResultReader reader)
        {
            if (this.keywordConfigurations == null || !this.keywordConfigurations.Any())
                return;

            if (this.dataTable == null || this.dataTable.Rows.Count == 0)
                return;

            foreach (var config in this.keywordConfigurations)
            {
                if (this.KeywordAnalyzer.ContainsKey(config.KeywordFilename))
                {
                    var firstLine = this.dataTable.Rows.First();
                    string s = null;
                    string bs = null;
                    var singleReader = ocrResults.GetPage(firstLine.Page);
                    Rectangle possibleRegion = currentLineItemsRegions[firstLine.Page];
                    // The out keyword texts from these probes are not used afterwards; only
                    // whether a cell was found matters.
                    LineItemDataCell cell = FindCellForKeyword(firstLine, possibleRegion, config, true, singleReader, out s);
                    LineItemDataCell firstLineBelowCell = FindCellForKeyword(firstLine, possibleRegion, config, false, singleReader, out bs);

                    var lastLine = this.dataTable.Rows.Last();
                    Rectangle lastLinePossibleRegion = currentLineItemsRegions[lastLine.Page];
                    SinglePageResultReader lastSinglePageReader = ocrResults.GetPage(lastLine.Page);
                    LineItemDataCell lastLineAboveCell = FindCellForKeyword(lastLine, lastLinePossibleRegion, config, true, lastSinglePageReader, out s);
                    LineItemDataCell lastLineBelowCell = FindCellForKeyword(lastLine, lastLinePossibleRegion, config, false, lastSinglePageReader, out bs);

                    // A keyword above both the first and the last row, but not below the last,
                    // means keywords precede their rows.
                    if (cell != null && lastLineAboveCell != null && lastLineBelowCell == null)
                    {
                        config.SearchKeywordsAbove = true;
                    }

                    if (firstLineBelowCell == null && firstLineBelowCell != null && lastLineBelowCell != null)
                    {
                        config.SearchKeywordsAbove = true;
                    }
                    // A keyword is found only above the first row and in no other probe, so above
                    // is chosen.
                    if (cell != null && lastLineAboveCell == null && firstLineBelowCell == null && lastLineBelowCell == null)
                    {
                        config.SearchKeywordsAbove = true;
                    }

                    foreach (var m in reader.OcrPages)
                    {
                        foreach (var item in dataTable.Rows)
                        {
                            if (item.Page == m.Page)
                            {
                                string keywordText = null;
                                Rectangle region = currentLineItemsRegions[m.Page];
                                // With SearchKeywordsAbove set, this call may also fall back to
                                // the previous page for a page's first row.
                                var sCell = FindCellForKeyword(item, region, config, config.SearchKeywordsAbove, m, out keywordText);
                                if (sCell != null)
                                {
                                    item.AddDataCell(config.Fieldname, sCell, true);
                                    config.KeywordFound = true;

                                    // Marking the keyword's value word as recognized keeps passes
                                    // that skip recognized words, such as the discount search,
                                    // from reusing it.
                                    sCell.LinkedOcrItem.Recognized = true;

                                    //Hole den Sentence Text correct
                                    foreach (var sentence in this.sentenceConfigurations)
                                    {
                                        var sentenceCell = item[sentence.Fieldname];
                                        // A band across the full page width at the sentence cell's
                                        // vertical position is tested against the found cell. A
                                        // hit means the keyword cell lies within the sentence's
                                        // lines, so the sentence is rebuilt to end before the
                                        // keyword's line, and its text is refreshed.
                                        if (sentenceCell != null && sentenceCell.LinkedOcrItem != null && sentenceCell.LinkedOcrItem.InnerItems != null && new Rectangle(0, sentenceCell.Region.Y, m.ImageWidth, sentenceCell.Region.Height).IntersectsWith(sCell.Region))
                                        {
                                            sentenceCell.LinkedOcrItem = this.ReCreateSentence(sentenceCell.LinkedOcrItem, sentenceCell.LinkedOcrItem.InnerItems, sCell.LinkedOcrItem);
                                            sentenceCell.Text = sentenceCell.LinkedOcrItem.Text;
                                        }
                                    }
                                }
                            }
                        }
                        if (Testmode)
                        {
                            AddDetail("Table after keywords in positions.", detail, dataTable, m.Page, m);
                        }
                    }
                }
            }
        }

        private OcrItem ReCreateSentence(OcrItem original, List<OcrItem> items, OcrItem stopAt)
        {
            if (items.Count() < 2 || items.ElementAt(0) == stopAt)
                return original;

            // Every inner item except the stop item is first reset to unrecognized; only those
            // kept before the stop line are marked recognized again below, which frees the other
            // words from the keyword's line onward.
            foreach (var item in items)
            {
                if (item != stopAt)
                    item.Recognized = false;
            }

            // The rebuilt sentence keeps the original's page and line, even though its first kept
            // item may sit on another line.
            var sentence = new OcrItem();
            sentence.Page = original.Page;
            sentence.Line = original.Line;

            var innerItems = new List<OcrItem>();

            int line = items.ElementAt(0).Line;
            // The region starts as the first item's region and is combined with each kept item's
            // region through ConnectRectangle.
            Rectangle r = items.ElementAt(0).Region;

            string text = "";
            
            foreach (var item in items)
            {
                // Items are assumed to be ordered by line: everything after the first item on the
                // stop line is cut, whatever its line.
                if (item.Line == stopAt.Line)
                {
                    break;
                }
                item.Recognized = true;

                // A line change appends a newline, and the following check still adds a space, so
                // each new line starts with a space.
                if (line != item.Line)
                {
                    text += Environment.NewLine;
                }
                if (!String.IsNullOrEmpty(text))
                    text += " ";

                text += item.Text;
                innerItems.Add(item);
                r = r.ConnectRectangle(item.Region);
                line = item.Line;
            }

            sentence.Region = r;
            sentence.Text = text;
            sentence.Recognized = true;
            sentence.InnerItems = innerItems;
            return sentence;
        }

        /// <summary>
        /// When indexOf is true and the field's validator is ValidationPONumber, it first tries to
        /// take the PO number out of the anchor word's own text. Otherwise it takes a word to the
        /// anchor's right that matches the configured regexes or passes the validator. The returned
        /// cell is created as RecognitionType.PONumber in either case.
        /// </summary>
        private LineItemDataCell FindCellRightFromItem(OcrItem tempItem, LineItemConfiguration config, SinglePageResultReader reader, bool indexOf)
        {
            // The words to the right are collected before the PO branch, even when that branch
            // returns early.
            var words = tempItem.GetRightWords(reader);

            var validationPONumber = config.FieldValidator as valreza.Recognition.FieldValidator.ValidationPONumber;
            if (validationPONumber != null && indexOf)
            {
                // The validator gets this recognizer's Configuration and is initialized on every
                // call before its RegularExpression is read.
                validationPONumber.Configuration = this.Configuration;
                validationPONumber.Initialize();

                string expression = validationPONumber.RegularExpression;
                if (!string.IsNullOrEmpty(expression))
                {
                    // Removing '^' and '$' lets the pattern match inside longer text; every such
                    // character is removed, not only those at the ends.
                    expression = expression.Replace("^", "").Replace("$", "");
                    Match m = Regex.Match(tempItem.Text, expression);
                    if (m.Success && m.Value.Length > 0)
                    {
                        string startcheck = "";
                        // A match is accepted only if no digit sits directly before or after it.
                        // For example, with a six-digit pattern, "Nr123456" yields "123456", but
                        // in "1234567" the match "123456" is followed by "7" and is rejected.
                        if (m.Index > 0)
                        {
                            startcheck = tempItem.Text[m.Index - 1].ToString();
                        }
                        if (String.IsNullOrEmpty(startcheck) || !Regex.IsMatch(startcheck, @"\d"))
                        {
                            string endcheck = "";
                            if (m.Index + m.Value.Length < tempItem.Text.Length)
                            {
                                endcheck = tempItem.Text[m.Index + m.Value.Length].ToString();
                            }
                            if (String.IsNullOrEmpty(endcheck) || !Regex.IsMatch(endcheck, @"\d"))
                            {
                                LineItemDataCell cellate =
                                    tempItem.CreateDataCell(RecognitionType.PONumber,
                                                            RecognitionSource.Ocr);
                                // The cell is built from the whole anchor word, but its text is
                                // narrowed to the matched part.
                                cellate.Text = m.Value;

                                return cellate;
                            }
                        }
                    }
                }
            }

            if (words != null && words.Any())
            {
                // Matching is case-insensitive; the leftmost word wins, and among words with equal
                // left edges the widest one wins.
                var resultItems = words.Where(v => v.Text.IsMatch(config.Regexes, RegexOptions.IgnoreCase))
                                        .OrderBy(v => v.Region.Left).ThenByDescending(v => v.Region.Width);
                if (resultItems == null || resultItems.Count() == 0)
                {
                    // Only when no word matches the regexes are the words checked with the field
                    // validator, after it is given this recognizer's Configuration; a word
                    // qualifies when Validate returns non-null.
                    if (config.FieldValidator != null)
                    {
                        (config.FieldValidator as IRecognitionObject).Configuration = this.Configuration;
                        resultItems = words.Where(v => (config.FieldValidator as IFieldValidator).Validate(v) != null)
                                        .OrderBy(v => v.Region.Left).ThenByDescending(v => v.Region.Width);
                    }
                }
                if (resultItems != null && resultItems.Any())
                {
                    // The returned cell holds the first word of the ordered result.
                    return resultItems.ElementAt(0).CreateDataCell(RecognitionType.PONumber, RecognitionSource.Ocr);
                }
            }

            return null;
        }

        #endregion methods
    }
}
