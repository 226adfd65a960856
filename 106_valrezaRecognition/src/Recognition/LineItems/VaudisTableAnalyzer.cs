/*
 * Extracts invoice line items from OCR text lines with regular expressions and collects them in a
 * separate "VaudisTable" table, which is later merged into the "Invoice Line Items" table. For
 * each page, ProcessPageRecognition selects the lines strictly between a line reading "EURO" and
 * an end line. Analyze matches each of those lines against article, quantity, description and
 * price patterns. GetRegion then locates the OCR items behind every captured value, so each cell
 * gets a rectangle. The working table stays in the shared RecognitionResultSet across pages, so
 * PostProcess must run after all pages: it copies or supplements the invoice rows and then removes
 * the working table.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Data.Cache;
using Ninject;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.AF.Presentation.Forms;

namespace valreza.Recognition.Recognition.LineItems
{
    public class VaudisTableAnalyzer
    {
        /// <summary>
        /// Runs once per page and leaves the results untouched for any table name other than
        /// "Invoice Line Items" and for pages without words. The working table is looked up first,
        /// so rows from later pages accumulate in the table created for an earlier page.
        /// </summary>
        public void ProcessPageRecognition(SinglePageResultReader reader, string tableName, RecognitionResultSet results)
        {
            try
            {
                if (tableName != "Invoice Line Items")
                    return;
                
                if (reader == null || reader.Words == null || !reader.Words.Any())
                {
                    return;
                }

                LineItemDataTable table = results.DataTables.FirstOrDefault(c => c.TableName == "VaudisTable");

                if (table == null)
                {
                    table = new LineItemDataTable("VaudisTable");
                    // These are the column names Analyze writes to and
                    // WriteTableToInvoiceLineItems reads back.
                    table.Columns.Add("ArticleNumber");
                    table.Columns.Add("Description");
                    table.Columns.Add("Quantity");
                    table.Columns.Add("Discount");
                    table.Columns.Add("UnitPrice");
                    table.Columns.Add("TotalPrice");
                }

                // The list is empty when no "EURO" line or no end line is found, and Analyze then
                // adds no rows.
                var linesToAnalyze = GetLinesToAnalyzeAbove(reader, results);

                Analyze(reader,linesToAnalyze, table);

                // The Contains check stops a table reused from an earlier page from being added
                // twice, and a new table that got no rows is not attached at all.
                if (table.Rows.Any() && !results.DataTables.Contains(table))
                {
                    results.DataTables.Add(table);
                }

                table.SortRows();
            }
            catch
            {
                throw;
            }
        }
     
        /// <summary>
        /// Turns each OCR line into at most one ParsingLineMatch. It first tries the fixed pattern
        /// list, then the same list behind an ORIGINAL prefix, then an eight-digit article pattern.
        /// Afterwards it builds one table row per match, with a region for every cell.
        /// </summary>
        private static void Analyze(SinglePageResultReader reader, List<OcrLine> lines, LineItemDataTable table)
        {
            if(lines != null && lines.Any())
            {
                List<ParsingLineMatch> foundMatches = new List<ParsingLineMatch>();

                foreach (OcrLine l in lines)
                {
                    // Patterns are tried in order and the first success wins. The first seven need
                    // a unit price, a discount and a total at the end, the last seven only a
                    // total, so a line that fits a three-price pattern is taken before a
                    // total-only pattern could fold the prices into the description. Example: "ABC
                    // DEF GHI 2 Filter 12,50 5,0 23,75" gives article "ABC DEF GHI", quantity "2",
                    // desc "Filter", ep "12,50", discount "5,0" and total "23,75". Quantity is
                    // optional, but both spaces around it are required.
                    string[] patterns = new string[]
                    {
                        @"^.?(?<article>[A-Z0-9]{3}( ')? [A-Z0-9]{3} [A-Z0-9]{3}( [A-Z0-9]{1,2}( [A-Z0-9]{1,3})?)?( [A-Z0-9]{3})?) (?<quantity>[0-9]{1,2}([,]\d{2,3})?)? (?<desc>.*) (?<ep>\d{1,4}[,.;]{1,2}\d{2}) (?<discount>\d{1,2}[,.;]{1,2}\d{1}) (?<total>\d{1,4}[,.;]{1,2}\d{2})$",
                        @"^(?<article>[A-Z0-9]{3}( ')? [A-Z0-9]{3} [A-Z0-9]{3}( [A-Z]{1,2})?( [A-Z0-9]{3})?) (?<quantity>[0-9]{1,2}([,]\d{2,3})?)? (?<desc>.*) (?<ep>\d{1,4}[,.;]{1,2}\d{2}) (?<discount>\d{1,2}[,.;]{1,2}\d{1}) (?<total>\d{1,4}[,.;]{1,2}\d{2})$",
                        @"^(?<article>ZUB( ')? [A-Z0-9]{3}( [A-Z0-9]{3})?( [A-Z0-9]{3})?) (?<quantity>[0-9]{1,2}([,]\d{2,3})?)? (?<desc>.*) (?<ep>\d{1,4}[,.;]{1,2}\d{2}) (?<discount>\d{1,2}[,.;]{1,2}\d{1}) (?<total>\d{1,4}[,.;]{1,2}\d{2})$",
                        @"^(?<article>(D|O|0|Z|G|N)( ')? [A-Z0-9]{3} [A-Z0-9]{3}( [A-Z0-9]{2}( [A-Z]{3})?)? ?[0-9]?) (?<quantity>[0-9]{1,2}([,]\d{2,3})?)? (?<desc>.*) (?<ep>\d{1,4}[,.;]{1,2}\d{2}) (?<discount>\d{1,2}[,.;]{1,2}\d{1}) (?<total>\d{1,4}[,.;]{1,2}\d{2})$",
                        @"^(?<article>(D|O|0|Z|G|N)( ')? [A-Z0-9ÜÖÄ]{4,10}) (?<quantity>[0-9]{1,2}([,]\d{2,3})?)? (?<desc>.*) (?<ep>\d{1,4}[,.;]{1,2}\d{2}) (?<discount>\d{1,2}[,.;]{1,2}\d{1}) (?<total>\d{1,4}[,.;]{1,2}\d{2})$",
                        @"^(?<article>[A-Z0-9]{2}( ')? [A-Z0-9]{3} [A-Z0-9]{3}( [A-Z0-9]{1,2})?( [A-Z0-9]{3})?) (?<quantity>[0-9]{1,2}([,]\d{2,3})?)? (?<desc>.*) (?<ep>\d{1,4}[,.;]{1,2}\d{2}) (?<discount>\d{1,2}[,.;]{1,2}\d{1}) (?<total>\d{1,4}[,.;]{1,2}\d{2})$",
                        @"^(?<article>[0-9]{3} [0-9]{3}) (?<quantity>[0-9]{1,2}([,]\d{2,3})?)? (?<desc>.*) (?<ep>\d{1,4}[,.;]{1,2}\d{2}) (?<discount>\d{1,2}[,.;]{1,2}\d{1}) (?<total>\d{1,4}[,.;]{1,2}\d{2})$",

                        // without unit price

                        @"^.?(?<article>[A-Z0-9]{3}( ')? [A-Z0-9]{3} [A-Z0-9]{3}( [A-Z0-9]{1,2}( [A-Z0-9]{1,3})?)?( [A-Z0-9]{3})?) (?<quantity>[0-9]{1,2}([,]\d{2,3})?)? (?<desc>.*) (?<total>\d{1,4}[,.;]{1,2}\d{2})$",
                        @"^(?<article>[A-Z0-9]{3}( ')? [A-Z0-9]{3} [A-Z0-9]{3}( [A-Z]{1,2})?( [A-Z0-9]{3})?) (?<quantity>[0-9]{1,2}([,]\d{2,3})?)? (?<desc>.*) (?<total>\d{1,4}[,.;]{1,2}\d{2})$",
                        @"^(?<article>ZUB( ')? [A-Z0-9]{3}( [A-Z0-9]{3})?( [A-Z0-9]{3})?) (?<quantity>[0-9]{1,2}([,]\d{2,3})?)? (?<desc>.*) (?<total>\d{1,4}[,.;]\d{2})$",
                        @"^(?<article>(D|O|0|Z|G|N)( ')? [A-Z0-9]{3} [A-Z0-9]{3}( [A-Z0-9]{2}( [A-Z]{3})?)? ?[0-9]?) (?<quantity>[0-9]{1,2}([,]\d{2,3})?)? (?<desc>.*) (?<total>\d{1,4}[,.;]{1,2}\d{2})$",
                        @"^(?<article>(D|O|0|Z|G|N)( ')? [A-Z0-9ÜÖÄ]{4,10}) (?<quantity>[0-9]{1,2}([,]\d{2,3})?)? (?<desc>.*) (?<total>\d{1,4}[,.;]\d{2})$",
                        @"^(?<article>[A-Z0-9]{2}( ')? [A-Z0-9]{3} [A-Z0-9]{3}( [A-Z0-9]{1,2})?( [A-Z0-9]{3})?) (?<quantity>[0-9]{1,2}([,]\d{2,3})?)? (?<desc>.*) (?<total>\d{1,4}[,.;]{1,2}\d{2})$",
                        @"^(?<article>[0-9]{3} [0-9]{3}) (?<quantity>[0-9]{1,2}([,]\d{2,3})?)? (?<desc>.*) (?<total>\d{1,4}[,.;]{1,2}\d{2})$",
                    };

                    Match m = null;

                    foreach (string pattern in patterns)
                    {
                        // The line is trimmed before matching, and IgnoreCase lets the [A-Z]
                        // classes also accept lowercase OCR text.
                        m = Regex.Match(l.Text.Trim(), pattern, RegexOptions.IgnoreCase);

                        if (m.Success)
                            break;
                    }

                    // When no pattern succeeded, m holds the last pattern's failed match, so
                    // Success is false here.
                    if (!m.Success)
                    {
                        // Sometimes the invoice tatle also holds an "OriginalVermerk", we have to try parsing the lines without
                        foreach (string pattern in patterns)
                        {
                            // Each pattern is retried behind an optional ORIGINAL, at most one
                            // further character and a required space. TrimStart('^') drops the
                            // pattern's own anchor so that the new anchor sits in front of the
                            // prefix.
                            m = Regex.Match(l.Text.Trim(), "^(ORIGINAL)?.? " + pattern.TrimStart('^'), RegexOptions.IgnoreCase);

                            if (m.Success)
                                break;
                        }
                    }

                    if (m.Success)
                    {
                        ParsingLineMatch match = new ParsingLineMatch();
                        match.OcrLine = l;
                        match.Description = m.Groups["desc"].Value;
                        match.ArticleNumber = m.Groups["article"].Value;
                        match.AW = m.Groups["quantity"].Value;
                        // The quantity is converted with culture 1031 (de-DE). The raw string
                        // stays in AW for the Quantity cell.
                        match.AwDecimal = match.AW.ConvertAmount(new CultureInfo(1031));
                        // Semicolons, which the price patterns admit as separators, are normalized
                        // to commas, so "23;75" becomes "23,75".
                        match.TotalPrice = m.Groups["total"].Value.Replace(";", ",");
                        
                        // The total-only patterns have no ep or discount group. The indexer then
                        // returns an unsuccessful group with an empty Value, so UnitPrice and
                        // Discount become empty strings and their cells are skipped when the row
                        // is built.
                        if (m.Groups["ep"] != null)
                        {
                            match.UnitPrice = m.Groups["ep"].Value.Replace(";", ",");
                        }
                        if(m.Groups["discount"]!= null)
                        {
                            match.Discount = m.Groups["discount"].Value.Replace(";",",");
                        }

                        // Lines with a zero total are dropped, and continue moves on to the next
                        // OCR line. "0;00" is covered here because semicolons were already
                        // replaced.
                        if (match.TotalPrice == "0,00" || match.TotalPrice == "0.00")
                            continue;

                        foundMatches.Add(match);

                    }
                    else
                    {
                        // check the line item matching with article number
                        var pattern = @"^(.{1,6})?(?<article>[0-9]{8}) (?<desc>.*) ((\d[,.][0-9SO]{3})?(?<x>[0-9]{1,2})? )?(?<total>['*.]?\d{1,4}[,.;]{1,2}\d{2})$";
                        // This pattern takes an eight-digit article after up to six leading
                        // characters. An optional block before the total, made of a number with
                        // three digits, S or O after the separator plus the x group, is consumed.
                        // The total may start with one of ' * or a period. There is no quantity
                        // group, so AW stays null and no Quantity cell is written.
                        m = Regex.Match(l.Text.Trim(), pattern, RegexOptions.IgnoreCase);

                        if (!m.Success)
                        {
                            // try again with "OriginalVermerk"
                            pattern = "^(ORIGINAL)?. " + pattern.TrimStart('^');
                            // Unlike the first retry, this prefix requires exactly one character
                            // after the optional ORIGINAL, followed by a space.
                            m = Regex.Match(l.Text.Trim(), pattern, RegexOptions.IgnoreCase);
                        }

                        if(m.Success)
                        {
                            ParsingLineMatch match = new ParsingLineMatch();
                            match.OcrLine = l;
                            match.Description = m.Groups["desc"].Value;
                            match.ArticleNumber = m.Groups["article"].Value;
                            match.TotalPrice = m.Groups["total"].Value.Replace(";", ",");

                            if (m.Groups["ep"] != null)
                            {
                                match.UnitPrice = m.Groups["ep"].Value.Replace(";", ",");
                            }
                            if (m.Groups["discount"] != null)
                            {
                                match.Discount = m.Groups["discount"].Value.Replace(";", ",");
                            }

                            if (match.TotalPrice == "0,00" || match.TotalPrice == "0.00")
                                continue;

                            foundMatches.Add(match);
                        }
                    }
                }

                if(foundMatches.Any())
                {
                    foreach (ParsingLineMatch pm in foundMatches)
                    {
                        LineItemDataRow row = new LineItemDataRow();
                        table.Rows.Add(row);
                        // The row is added to the table before its cells are filled. usedItems is
                        // shared by every GetRegion call of the row, so an item claimed by an
                        // earlier column is skipped by the inner-item scan of later ones. The call
                        // order ArticleNumber, Quantity, UnitPrice, Discount, Description,
                        // TotalPrice therefore decides which column gets an ambiguous item.
                        List<OcrItem> usedItems = new List<OcrItem>();

                        row.AddDataCell("ArticleNumber", pm.ArticleNumber, GetRegion(pm.OcrLine, reader, pm.ArticleNumber, false, usedItems), false, reader.Page, true);

                        if (!string.IsNullOrEmpty(pm.AW))
                        {
                            row.AddDataCell("Quantity", pm.AW, GetRegion(pm.OcrLine, reader, pm.AW, false, usedItems), false, reader.Page, true);
                        }
                        if (!string.IsNullOrEmpty(pm.UnitPrice))
                        {
                            row.AddDataCell("UnitPrice", pm.UnitPrice, GetRegion(pm.OcrLine, reader, pm.UnitPrice, false, usedItems), false, reader.Page, true);
                        }
                        if (!string.IsNullOrEmpty(pm.Discount))
                        {
                            row.AddDataCell("Discount", pm.Discount, GetRegion(pm.OcrLine, reader, pm.Discount, false, usedItems), false, reader.Page, true);
                        }

                        // isDescription makes GetRegion apply the same trailing-number trimming as
                        // below, so the region is searched for the text that ends up in the cell.
                        Rectangle region = GetRegion(pm.OcrLine, reader, pm.Description, true, usedItems,true);

                        // Remove pieces
                        string description = pm.Description;

                        // A trailing number of one or two digits with an optional fraction is
                        // dropped, so "Filter 2" or "Filter 1,5" becomes "Filter". A remaining "
                        // 0,0" is then cut as well: "Clip 0,0 5" becomes "Clip 0,0" and then
                        // "Clip".
                        if(Regex.IsMatch(description," \\d{1,2}(([,.])\\d{1,3})?$")) 
                        {
                            description = Regex.Replace(description, " \\d{1,2}(([,.])\\d{1,3})?$", "");
                        }
                        
                        if(description.EndsWith(" 0,0"))
                        {
                            description = description.Substring(0, description.Length - 4).TrimStart();
                        }
                        
                        row.AddDataCell("Description", description, region, false, reader.Page, true);
                        // last selects the last matching short group on the line. When unit price
                        // and total have the same text, for example quantity 1 at 12,50, the total
                        // therefore gets the later occurrence.
                        row.AddDataCell("TotalPrice", pm.TotalPrice, GetRegion(pm.OcrLine, reader, pm.TotalPrice, true, usedItems), false, reader.Page, true);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the rectangle of text on the given OCR line. It first looks for a short group with
        /// exactly that text on the same line index, then for the same text with commas turned into
        /// semicolons, and finally for a run of the line's unused inner items. Every item it
        /// returns is added to usedItems, and Rectangle.Empty means nothing was found.
        /// </summary>
        private static Rectangle GetRegion(OcrLine line, SinglePageResultReader reader, string text, bool last, List<OcrItem> usedItems, bool isDescription = false)
        {
            if(isDescription)
            {
                if (Regex.IsMatch(text, " \\d{1,2}(([,.])\\d{1,3})?$"))
                {
                    text = Regex.Replace(text, " \\d{1,2}(([,.])\\d{1,3})?$", "");
                }
            }

            if (isDescription)
            {
                if (text.EndsWith(" 0,0"))
                {
                    text = text.Substring(0, text.Length - 4).TrimStart();
                }
            }

            OcrItem item = reader.ShortGroups.FirstOrDefault(c => c!= null && c.Line == line.LineIndex && c.Text == text);

            // With last set, the LastOrDefault result replaces the first one, and the semicolon
            // retry below uses the first match either way.
            if(last)
                item = reader.ShortGroups.LastOrDefault(c => c != null && c.Line == line.LineIndex && c.Text == text);
            // The OCR group may still read "23;75" although Analyze normalized the value to
            // "23,75", so that spelling is tried too.
            if (item == null)
                item = reader.ShortGroups.FirstOrDefault(c => c != null && c.Line == line.LineIndex && c.Text == text.Replace(",",";"));
            
            if(item == null)
            {
                List<OcrItem> internalItems = new List<OcrItem>();
                string foundText = "";

                // Builds runs of consecutive unused inner items whose text occurs inside text. An
                // item that is not contained resets the run, and the loop stops once the run
                // joined by single spaces equals text. Example: for "Oel Filter" the items "Oel"
                // and "Filter" give "Oel", then "Oel Filter", and the loop breaks. Otherwise the
                // run still open at the end of the line is used, which may cover only part of
                // text.
                foreach(OcrItem c in line.InnerItems)
                {
                    if (usedItems.Contains(c))
                        continue;

                    if (text.Contains(c.Text))
                    {
                        if (!string.IsNullOrEmpty(foundText))
                            foundText = foundText + " ";
                        foundText = foundText + c.Text;
                        internalItems.Add(c);
                    }
                    else
                    {
                        foundText = "";
                        internalItems = new List<OcrItem>();
                    }

                    if(foundText == text)
                    {
                        // last item is found
                        break;
                    }
                }

                if (!string.IsNullOrEmpty(foundText) && internalItems.Any())
                {
                    if (isDescription)
                    {
                        // Contains is a substring test, so an item "1" can join a run. A trailing
                        // "1" is removed from description runs that have more than one item.
                        if (internalItems.Count > 1 && internalItems.Last().Text == "1")
                        {
                            internalItems.Remove(internalItems.Last());
                        }
                    }

                    // The region is the first item's rectangle joined with all of the run's
                    // rectangles through ConnectRectangles, and the run's items are claimed for
                    // the row.
                    Rectangle region = internalItems.Select(c => c.Region).First().ConnectRectangles(internalItems.Select(c => c.Region));
                    usedItems.AddRange(internalItems);
                    return region;
                }
            }

            if (item == null)
                return Rectangle.Empty;

            usedItems.Add(item);

            // The inner items of a matched short group are claimed too, so the inner-item scans of
            // later columns cannot pick them up again.
            if(item.InnerItems!= null && item.InnerItems.Any())
                usedItems.AddRange(item.InnerItems);

            return item.Region;
        }
        /// <summary>
        /// Returns the lines whose index is strictly greater than that of the first line whose
        /// trimmed text is exactly "EURO" and strictly less than an end line. The end line is the
        /// VAT result's line on this page if there is one. Otherwise it is the first OCR line
        /// containing a phrase from words, tried in list order, so an earlier phrase wins even when
        /// a later one sits higher on the page. Example: EURO at index 10 and VAT at 25 select
        /// indexes 11 through 24.
        /// </summary>
        private static List<OcrLine> GetLinesToAnalyzeAbove(SinglePageResultReader reader, RecognitionResultSet resultSet)
        {
            List<OcrLine> lines = new List<OcrLine>();

            int lineIndexUntil = -1;

            string[] words = new string[] { "Zahlbar ohne Abzug", "Gesamtbetrag EUR", "Agenturware It. Rechnung", "Gesamt-Betra", "Austausch -Altwert", "Material/Fahrzeug", "Ust. auf Altwert" };

            var vatResult = resultSet.GetResult("VAT", reader.Page);

            if (vatResult != null)
            {
                lineIndexUntil = vatResult.Line;
            }
            else
            {
                foreach (string word in words)
                {
                    OcrLine line = reader.OcrLines.FirstOrDefault(c => c.Text.Contains(word));

                    if (line != null)
                    {
                        lineIndexUntil = line.LineIndex;
                        break;
                    }
                }
            }

            

            if (lineIndexUntil == -1)
                return lines;

            if (reader.OcrLines != null && reader.OcrLines.Any())
            {
                OcrLine eurLine = reader.OcrLines.FirstOrDefault(c => c.Text.Trim() == "EURO");

                if (eurLine != null)
                {
                    foreach (OcrLine l in reader.OcrLines)
                    {
                        if (l.LineIndex < lineIndexUntil && l.LineIndex > eurLine.LineIndex)
                        {
                            lines.Add(l);
                        }
                    }
                }
            }

            return lines;
        }
        /// <summary>
        /// Runs after all pages. It copies or supplements the invoice line items from the working
        /// table when that table has rows, and then removes the working table whenever it exists,
        /// so it does not remain in the final results.
        /// </summary>
        public static void PostProcess(RecognitionResultSet results, MultiPageResultReader reader)
        {
            LineItemDataTable table = results.DataTables.FirstOrDefault(c => c.TableName == "VaudisTable");

            if (table != null)
            {
                if (table.Rows.Any())
                {
                    WriteTableToInvoiceLineItems(results, table, reader);
                }
            }

           

            if (table != null)
                results.DataTables.Remove(table);
        }

        /// <summary>
        /// Does nothing without an "Invoice Line Items" table. When the working table has at least
        /// as many rows, for example 5 against 4, it replaces the invoice rows completely.
        /// Otherwise the existing rows are kept and only missing quantities are filled in.
        /// </summary>
        private static void WriteTableToInvoiceLineItems(RecognitionResultSet results, LineItemDataTable vaudisTable, MultiPageResultReader reader)
        {
            LineItemDataTable invoiceTable = results.DataTables.FirstOrDefault(c => c.TableName == "Invoice Line Items");

            if (invoiceTable != null)
            {
                if (vaudisTable.Rows.Count >= invoiceTable.Rows.Count)
                {
                    invoiceTable.Rows.Clear();

                    foreach (var l in vaudisTable.Rows)
                    {
                        var r1 = new LineItemDataRow();
                        // Each row is inserted at index 0, which reverses the working table's
                        // order before SortRows runs.
                        invoiceTable.Rows.InsertAt(r1, 0);

                        var quantityCell = l["AW-Anzahl"];
                        AddDataCell(r1, quantityCell, "Quantity");

                        var articleCell = l["ArticleNumber"];
                        AddDataCell(r1, articleCell, "ArticleNumber");

                        var descriptionCell = l["Description"];
                        AddDataCell(r1, descriptionCell, "Description");

                        var totalPriceCell = l["TotalPrice"];
                        AddDataCell(r1, totalPriceCell, "TotalPrice");

                        var unitPriceTable = l["UnitPrice"];
                        AddDataCell(r1, unitPriceTable, "UnitPrice");

                        var qty = l["Quantity"];
                        AddDataCell(r1, qty, "Quantity");

                        var discount = l["Discount"];
                        AddDataCell(r1, discount, "Discount");
                    }

                    invoiceTable.SortRows();
                }
                else
                {
                    // Add missing columns
                    foreach (LineItemDataRow row in invoiceTable.Rows)
                    {
                        // Rows that already carry quantity text are left as they are.
                        var qty = row["Quantity"];

                        if (qty != null && !string.IsNullOrEmpty(qty.Text))
                            continue;

                        var desc = row["Description"];

                        if (desc != null && desc.Region != Rectangle.Empty)
                        {
                            // A description with a region that ends in a digit from 1 to 9 loses
                            // that one character, so "Filter3" becomes "Filter". This happens even
                            // when no quantity is found afterwards.
                            if (Regex.IsMatch(desc.Text, "[1-9]$"))
                            {
                                desc.Text = desc.Text.Substring(0, desc.Text.Length - 1);
                            }
                        }

                        var articleCell = row["ArticleNumber"];

                        // The quantity is only searched when article and description lie on the
                        // same line, the description starts right of the article's right edge, and
                        // page and line numbers are positive.
                        if (articleCell != null && articleCell.Region != Rectangle.Empty && desc != null && desc.Region != Rectangle.Empty && desc.Line == articleCell.Line && desc.Region.Left > articleCell.Region.Right && articleCell.Page > 0 && articleCell.Line > 0)
                        {
                            OcrLine line = reader.GetPage(articleCell.Page).GetLine(articleCell.Line);

                            if (line != null)
                            {
                                // Among the unrecognized items lying strictly between article and
                                // description whose text is a one- or two-digit number with an
                                // optional comma fraction, such as "3" or "1,5", the one with the
                                // largest right edge is taken, which is the one closest to the
                                // description.
                                OcrItem qtyItem = line.InnerItems.OrderByDescending(c => c.Region.Right).FirstOrDefault(c => !c.Recognized && Regex.IsMatch(c.Text, @"^[0-9]{1,2}([,]\d{1,3})?$") && c.Region.Right < desc.Region.Left && c.Region.Left > articleCell.Region.Right);

                                if (qtyItem != null)
                                {
                                    row.AddDataCell("Quantity", qtyItem.Text, qtyItem.Region, false, qtyItem.Page, true);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Copies the text, region, validity and page of a source cell into the named column, and
        /// adds nothing for a null cell.
        /// </summary>
        private static void AddDataCell(LineItemDataRow row, LineItemDataCell cell, string columnName)
        {
            if (cell != null)
            {
                row.AddDataCell(columnName, cell.Text, cell.Region, cell.Valid, cell.Page, true);
            }
        }
    }   
}
