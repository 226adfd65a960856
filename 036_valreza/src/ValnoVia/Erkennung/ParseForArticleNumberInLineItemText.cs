/*
 * Adds article numbers to the rows of a document's "Invoice Line Items" table. For each row, a
 * first description line starting with "ERGO" is copied as ArticleNo. The code then searches the
 * page OCR below and beside the description for a keyword such as "LV-Position". First it
 * fuzzy-matches raw word text, then text stripped of punctuation and digits. When a keyword
 * matches, the leftmost suitable word to its right, or a number embedded in the keyword word
 * itself, becomes the ArticleNo cell. Keywords and the catch-all regex are instance fields, so
 * each Parse call rebuilds its analyzer and configuration from them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Recognition.LineItems;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Fuzzy;
using System.Text.RegularExpressions;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition;
using valreza.Recognition.FieldValidator;
using valreza.CaptureThis.Common.Validation;

namespace valreza.ValnoVia.Erkennung
{
    public class ParseForArticleNumberInLineItemText
    {
        LineItemConfiguration config;
        MultiPageResultReader ocrResults;
        LineItemDataTable dataTable;



        /// <summary>
        /// Rows are processed independently; any exception inside a row is swallowed, so one bad
        /// description leaves that row unchanged and the loop moves on.
        /// </summary>
        public void Parse(RecognitionDocument recognitionDocument, MultiPageResultReader ocrResults)
        {
            // Without a table of this exact name the method does nothing.
            LineItemDataTable dataTable = recognitionDocument.DataTables.FirstOrDefault(c => c.TableName == "Invoice Line Items");

            KeywordContainer container = new KeywordContainer(CreateKeywordList(), "", null);
            KeywordAnalyzer ka = new KeywordAnalyzer(container, "keywords");

            // Only Regexes is set here; FieldValidator keeps whatever the configuration's own
            // initialization gives it.
            LineItemConfiguration config = new LineItemConfiguration()
            {
                Regexes = _regexes
            };
           
            
            if (null != dataTable)
                foreach (LineItemDataRow row in dataTable.Rows)
                {
                    {
                        LineItemDataCell description = row["Description"];
                        if (null != description)
                            try
                            {
                                // Splitting on Environment.NewLine with empty entries removed
                                // means the first non-empty line is tested, e.g. "\r\nERGO
                                // 4711\r\nText" gives "ERGO 4711".
                                string[] splitted = description.Text.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                                if (splitted.Count() > 0)
                                {
                                    if (splitted[0].StartsWith("ERGO"))
                                    {
                                        row.AddDataCell(
                                            "ArticleNo", 
                                             splitted[0],  
                                             null, 
                                             description.Region, 
                                             description.Region, 
                                             description.Validity, 
                                             description.Page,
                                             true,
                                             RecognitionSource.None);
                                    }
                                }
                                //prüfen, ob es weitere Artikelinformationen gibt.
                                string keywordText = null;
                                // The search area starts as the description cell itself and stays
                                // that size when there is no next row.
                                Rectangle possibleRegion = description.Region;
                                LineItemDataRow nextRow = dataTable.Rows.Where(c => c.Index == row.Index + 1).FirstOrDefault();
                                if (null != nextRow)
                                {
                                    if (nextRow.Page == row.Page)
                                    {
                                        // The area is widened by 1000 and runs down to the next
                                        // row's top, e.g. a description at Y=500 with the next
                                        // row's top at 620 gives a height of 120.
                                        possibleRegion = new Rectangle(possibleRegion.X, possibleRegion.Y, possibleRegion.Width + 1000, nextRow.Region(nextRow.Page).Top - possibleRegion.Top);
                                    }
                                    else
                                    {
                                        // When the next row is on another page, the area is
                                        // instead extended 2000 downward so text up to the page
                                        // end is covered.
                                        possibleRegion = new Rectangle(possibleRegion.X, possibleRegion.Y, possibleRegion.Width + 1000, possibleRegion.Height + 2000);
                                    }
                                }


                                // A keyword hit adds a second ArticleNo cell for the row, after
                                // any "ERGO" line already added.
                                LineItemDataCell articleNumberCell = FindCellForKeyword(ka, config, possibleRegion, ocrResults.GetPage(description.Page), out keywordText);
                                if (null != articleNumberCell)
                                    row.AddDataCell("ArticleNo", articleNumberCell, true);

                            }
                            catch (Exception)
                            { }

                    }
                }
        }


        /// <summary>
        /// Tries two passes and returns the first cell found, setting keywordText to the OCR text
        /// of the keyword word that led to it; otherwise both outputs are null.
        /// </summary>
        private LineItemDataCell FindCellForKeyword(KeywordAnalyzer analyzer, LineItemConfiguration config, Rectangle possibleRegion, SinglePageResultReader reader, out string keywordText)
        {
            OcrItem[] items = reader.GetItemsAtRectangle(possibleRegion, valreza.AF.Common.PageOcr.WordType.Word, false);
            if (null != items && items.Count() > 0)
            {

                //Erst auf den exakten Text prüfen
                List<OcrItem> matchedItems = new List<OcrItem>();
                string ocrItemText = null;

                foreach (var i in items)
                {
                    var transValue = i;
                    // A word counts as a keyword when the analyzer's fuzzy Levenshtein score
                    // against the keyword list exceeds 85.
                    if (analyzer.FuzzySearch.RunLevenshtein(transValue.Text, 0) > 85)
                    {
                        matchedItems.Add(transValue);
                    }
                }


                if (matchedItems != null && matchedItems.Count > 0)
                {
                    foreach (var i in matchedItems)
                    {
                        var tempItem = i;
                        LineItemDataCell dataCell = FindCellRightFromItem(tempItem, config, reader, false);
                        if (null != dataCell)
                        {
                            keywordText = tempItem.Text;
                            return dataCell;
                        }

                    }
                }

                //Wenn nicht gefunden dann such weiter, jedoch mit angepassten SpecialChars
                matchedItems = new List<OcrItem>();

                foreach (var i in items)
                {
                    var transValue = i;
                    // The second pass removes punctuation, bullets and dashes, then all digits,
                    // e.g. "LV-Position:12" becomes "LVPosition", so keywords glued to numbers or
                    // symbols can still match.
                    ocrItemText = Regex.Replace(transValue.Text, @"\.|-|&|,| |\:|\>|\*|'|\<|!|•|°|\/|_|—", "");
                    ocrItemText = Regex.Replace(ocrItemText, @"\d", "");
                    if (analyzer.FuzzySearch.RunLevenshtein(ocrItemText, 0) > 85)
                    {
                        matchedItems.Add(transValue);
                    }
                }

                if (matchedItems != null && matchedItems.Count > 0)
                {
                    foreach (var i in matchedItems)
                    {
                        var tempItem = i;
                        // Passing true lets the number embedded in the matched word itself be
                        // taken when a PO-number validator is configured.
                        LineItemDataCell dataCell = FindCellRightFromItem(tempItem, config, reader, true);
                        if (null != dataCell)
                        {
                            keywordText = tempItem.Text;
                            return dataCell;
                        }
                    }
                }

            }
            keywordText = null;
            return null;

        }
        /// <summary>
        /// Returns a cell either from a number inside the keyword word (only when indexOf is true)
        /// or from the leftmost word to its right that passes the regexes, or else the validator.
        /// </summary>
        private LineItemDataCell FindCellRightFromItem(OcrItem tempItem, LineItemConfiguration config, SinglePageResultReader reader, bool indexOf)
        {
            OcrItem[] itemsToRight = tempItem.GetRightWords(reader, valreza.Recognition.WordType.Word, false);



            if (config.FieldValidator is ValidationPONumber && indexOf)
            {
                (config.FieldValidator as ValidationPONumber).Initialize();

                string expr = (config.FieldValidator as ValidationPONumber).RegularExpression;
                if (!string.IsNullOrEmpty(expr))
                {
                    // Anchors are stripped so the pattern can match inside a longer word.
                    expr = expr.Replace("^", "").Replace("$", "");
                    Match match = Regex.Match(tempItem.Text, expr);

                    if (match.Success && match.Value.Length > 0)
                    {

                        string charBefore = "";
                        if (match.Index > 0)
                        {
                            charBefore = tempItem.Text[match.Index - 1].ToString();
                        }

                        // The match must not be glued to other digits: with pattern \d{4} on
                        // "Pos12345", the first match "1234" is followed by "5", so it is
                        // rejected.
                        if (string.IsNullOrEmpty(charBefore) || !Regex.IsMatch(charBefore, @"\d"))
                        {
                            string charAfter = "";
                            if (match.Index + match.Value.Length < tempItem.Text.Length)
                            {
                                charAfter = tempItem.Text[match.Index + match.Value.Length].ToString();
                            }

                            if (string.IsNullOrEmpty(charAfter) || !Regex.IsMatch(charAfter, @"\d"))
                            {

                                LineItemDataCell dataCell = tempItem.CreateDataCell(RecognitionType.PONumber, RecognitionSource.Keyword, "", 0);
                                dataCell.Text = match.Value;

                                return dataCell;
                            }

                        }
                    }
                }
            }

            if (null != itemsToRight && itemsToRight.Count() > 0)
            {

                // Candidates are ordered by left edge so the word nearest the keyword wins; with
                // the single pattern ".*" set by Parse, any word text can match.
                var temp = from v in itemsToRight
                           where AF.Common.Extensions.StringNormalizationAndCorrectionExtensions.IsMatch(v.Text, config.Regexes, RegexOptions.None)
                           orderby v.Region.Left
                           select v;


                // The validator is consulted only when no word passed the regexes.
                if ((temp == null || temp.Count() == 0) && null != config.FieldValidator)
                {
                    temp = from v in itemsToRight
                           where null != (config.FieldValidator as IFieldValidator).Validate(v, "", false)
                           orderby v.Region.Left
                           select v;
                }

                if (temp != null && temp.Count() > 0)
                {
                    LineItemDataCell c = temp.ElementAt(0).CreateDataCell(valreza.CaptureThis.Common.Recognition.RecognitionType.PONumber, valreza.CaptureThis.Common.Recognition.RecognitionSource.Keyword, "", 0);
                    return c;
                }
            }


            return null;
        }


        /// <summary>
        /// These are fuzzy-matched, so truncated OCR forms such as "Sprint-LV-Positi" are listed
        /// alongside the full text.
        /// </summary>
        public string[] _keywords = new string[]
        {
            "Sprint-LV-Position", "LV-Position", "Sprint-LV-Positi", "Sprint-IN-Positi"
        };

        string[] _regexes = new string[] { @".*" };

        /// <summary>
        /// Every keyword is created with type Nearest and no further settings.
        /// </summary>
        private List<Keyword> CreateKeywordList()
        {
            var tempList = new List<Keyword>();

            foreach (string s in _keywords)
            {
                Keyword keyword = new Keyword();
                keyword.Text = s;
                keyword.Keywordtype = KeywordType.Nearest;
                tempList.Add(keyword);
            }

            return tempList;
        }


    }
}
