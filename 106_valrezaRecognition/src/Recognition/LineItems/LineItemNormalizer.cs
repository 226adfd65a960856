/*
 * Post-processes recognized line-item rows in place. FillArticleNumberFromSentence looks for an
 * article-number pattern at the start of each row's Description, moves the matched text into the
 * ArticleNumber cell, and narrows the description text and region to what remains. Normalize
 * rewrites the extracted value. CorrectDescriptions separately strips a short trailing token from
 * a description line and its linked OCR word. Both entry points return early on a null table or
 * reader and catch exceptions per row, so a row that throws leaves the remaining rows still
 * processed.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace valreza.Recognition.Recognition.LineItems
{
    public class LineItemNormalizer
    {
        /// <summary>
        /// Patterns are tried in array order against the first description line, and the first one
        /// that matches supplies the article number.
        /// </summary>
        private string[] firstLineRegexes;

        public LineItemNormalizer()
        {
            // Both patterns are anchored at line start: 'ERGO-' plus one to ten uppercase letters,
            // digits or spaces, and 'Position' plus three one- or two-digit groups separated by
            // '.', ',', ';' or '_'.
            this.firstLineRegexes = new[]{"^ERGO-[A-Z0-9 ]{1,10}","^Position \\d{1,2}[.,;_]\\d{1,2}[.,;_]\\d{1,2}"};
        }

        public void FillArticleNumberFromSentence(LineItemDataTable table, MultiPageResultReader reader)
        {
            if (reader == null) return;
            if (table == null) return;

            foreach (var row in table.Rows)
            {
                try
                {
                    var descriptionCell = row["Description"];
                    var articleCell = row["ArticleNumber"];
                    if (articleCell != null && !string.IsNullOrEmpty(articleCell.Text)) //we already have an article number!
                    {
                        continue;
                    }

                    if (descriptionCell != null)
                    {
                        // Only Environment.NewLine splits lines and empty entries are kept, so a
                        // description that starts with a line break yields an empty first line and
                        // the row is skipped.
                        var lines = descriptionCell.Text.Split(new[]{Environment.NewLine}, StringSplitOptions.None );
                        var firstLine = lines.FirstOrDefault();
                        if (!string.IsNullOrEmpty(firstLine))
                        {
                            foreach (var firstLineRegex in firstLineRegexes)
                            {
                                var match = Regex.Match(firstLine, firstLineRegex);
                                if (match.Success)
                                {
                                    //extract the letters and words and place them in another cell
                                    var outputText = match.Value;

                                    //remove the part from this description
                                    var outputRegion = descriptionCell.Region;
                                    // Every line equal to the first line is dropped, not only its
                                    // first occurrence.
                                    descriptionCell.Text = string.Join(Environment.NewLine,
                                        lines.Where(c => c != firstLine).ToArray());
                                    if (descriptionCell.LinkedOcrItem != null && descriptionCell.LinkedOcrItem.InnerItems != null) //we have to remove the first line!
                                    {
                                        // The OCR word to cut out is the first inner item whose
                                        // own text matches the same pattern; if none matches, both
                                        // the description region and the output region stay as
                                        // they were.
                                        var firstLineOcrItem =
                                            descriptionCell.LinkedOcrItem.InnerItems.FirstOrDefault(c =>
                                                Regex.IsMatch(c.Text, firstLineRegex));
                                        if (firstLineOcrItem != null)
                                        {
                                            var remainingOcrItems =
                                                descriptionCell.LinkedOcrItem.InnerItems.Where(c => !c.Region.IntersectsWith(firstLineOcrItem.Region)).ToList();
                                            if (remainingOcrItems.Any())
                                            {
                                                var unionRect = remainingOcrItems.Select(c => c.Region).First()
                                                    .ConnectRectangles(remainingOcrItems.Select(c => c.Region));
                                                descriptionCell.Region = unionRect;
                                            }
                                            // The new article-number cell takes the matched word's
                                            // region; otherwise it keeps the full description
                                            // region captured above.
                                            outputRegion = firstLineOcrItem.Region;
                                        }
                                    }

                                    // Example: 'Position 1,2;3 Tür' matches 'Position 1,2;3'.
                                    // Removing spaces and mapping '_', ',' and ';' to '.' gives
                                    // 'Position1.2.3', and Normalize then strips 'Position' to
                                    // leave '1.2.3'.
                                    var normalizedText = Normalize(outputText.Replace(" ", "").Replace("_",".").Replace(",",".").Replace(";","."));
                                    // The same text is passed for both value arguments and the
                                    // same region for both region arguments, and the cell is
                                    // marked as produced by code logic.
                                    row.AddDataCell("ArticleNumber", normalizedText, normalizedText, outputRegion,
                                        outputRegion, ValidityContainer.Default, descriptionCell.Page, overwrite: true, source: RecognitionSource.PostProcessedByCodeLogic);
                                    // Stopping after the first matching pattern gives each row at
                                    // most one article number.
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    
                }
            }
        }

        /// <summary>
        /// Applies fixed string replacements to the value in sequence, with the ERGO replacements
        /// running before 'Position' is removed; null or empty input is returned unchanged.
        /// </summary>
        private string Normalize(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                text = text.Replace("ERGO-ABOO", "ERGO-ABO0");
                text = text.Replace("ERGO-AB0O", "ERGO-ABO0");
                text = text.Replace("ERGO-TMO", "ERGO-TM0");
                // This runs after the two lines above, whose output 'ERGO-ABO0' does not contain
                // 'ERGO-AB0', so their result is not rewritten again here.
                text = text.Replace("ERGO-AB0", "ERGO-ABO");
                text = text.Replace("ERGO-VV","ERGO-W");
                text = text.Replace("Position","");
            }

            return text;
        }

        /// <summary>
        /// For each row whose first non-empty description line ends with a listed token, it finds
        /// an OCR line whose rightmost word is exactly such a token. It removes that word from a
        /// clone of the linked OCR item, and the clone then replaces the cell's item and text.
        /// </summary>
        internal void CorrectDescriptions(LineItemDataTable table, MultiPageResultReader reader)
        {
            if (reader == null) return;
            if (table == null) return;

            // EndsWith is applied to the first text line, so the single letter 'K' matches any
            // first line ending in K, while the word check further down needs an exact token.
            var wrongLastParts = new string[]{ "VO","V0","FO","F0","FR","OP","PE","PC","AF","FI","F1","Fl","FL","VZ","RN","KI","Op","ZU","MA","CI","SK","K"};
            foreach (var row in table.Rows)
            {
                try
                {
                    var descriptionCell = row["Description"];
                    if (descriptionCell != null && !string.IsNullOrEmpty(descriptionCell.Text))
                    {
                        var lineText = descriptionCell.Text.Split(Environment.NewLine.ToCharArray(),StringSplitOptions.RemoveEmptyEntries);
                        if (lineText.Any() && wrongLastParts.Any(c => lineText.FirstOrDefault().EndsWith(c))) //most possible the last word in the first line is a part of the article number - remove that word from the description
                        {
                            if (descriptionCell.LinkedOcrItem != null && descriptionCell.LinkedOcrItem.InnerItems != null && descriptionCell.LinkedOcrItem.InnerItems.Any())
                            {
                                // OCR words are grouped by their Line value and every line is
                                // checked, not only the first; the candidate in each line is the
                                // word with the largest right edge.
                                var lines = descriptionCell.LinkedOcrItem.InnerItems.GroupBy(c => c.Line);
                                foreach (var line in lines)
                                {
                                    var last = line.OrderBy(c => c.Region.Right).LastOrDefault();
                                    if (last != null && wrongLastParts.Any(c => c == last.Text))
                                    {
                                        // Working on a clone means the original linked item is
                                        // replaced rather than changed; the word to remove is
                                        // located in the clone by equal region.
                                        var outputLinkedItem = descriptionCell.LinkedOcrItem.Clone(false);
                                        var innerWordToRemove =
                                            outputLinkedItem.InnerItems.First(c => c.Region == last.Region);
                                        outputLinkedItem.InnerItems.Remove(innerWordToRemove);
                                        // The region is rebuilt as the combined rectangle of the
                                        // remaining words, starting from the first.
                                        outputLinkedItem.Region = outputLinkedItem.InnerItems[0].Region.ConnectRectangles(outputLinkedItem.InnerItems.Select(c => c.Region));
                                        // The text is shortened from its end by the removed word's
                                        // length: for item text 'Tür links VO', two characters are
                                        // cut, leaving 'Tür links '.
                                        outputLinkedItem.Text = outputLinkedItem.Text.Substring(0, outputLinkedItem.Text.Length - innerWordToRemove.Text.Length);

                                        descriptionCell.LinkedOcrItem = outputLinkedItem;
                                        descriptionCell.Text = outputLinkedItem.Text;
                                        // Only the first qualifying line in each row is corrected.
                                        break;
                                    }
                                }
                              
                               
                            }                            
                        }
                    }
                }
                catch
                {
                }
            }

        }
    }
}
