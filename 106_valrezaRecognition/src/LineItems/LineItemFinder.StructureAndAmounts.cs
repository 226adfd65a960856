/*
 * Turns OCR lines on a page into line-item rows and then tidies the cell text of those rows.
 * ProcessLinesWithStructure and ProcessStructureForRegion walk the OCR lines and ask
 * mainStructure.GetRow to split each line into columns; when a found column sits in the given
 * region, BuildRow adds the row to the shared dataTable. BuildStructure does the reverse: it feeds
 * the page's existing rows into mainStructure and collects rejected ones in removeRows.
 * FillSentence, FillCell and FillCellToRight widen a cell's linked OCR item within column or
 * header borders. CorrectAmounts strips spaces, currency symbols and units from amount cells and
 * carries "*" markers over from the OCR line.
 */
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Recognition;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.ValbeNor;
using valreza.ValbeNor.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Keyword;
using valreza.Recognition.LineItems.LineItemRules;
using valreza.Recognition.Recognition.LineItems;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;

namespace valreza.Recognition.LineItems
{
    public partial class LineItemFinder : RecognitionBase
    {
        /// <summary>
        /// Works only on rows of reader's page and on fields configured as Text. With justToRigth
        /// set, a cell is only extended rightwards up to the right border; otherwise the left limit
        /// comes from the header alignment.
        /// </summary>
        private void FillSentence(SinglePageResultReader reader, LineItemPageConfig pageConfigs, bool justToRigth)
        {
            processedfirstRow = false;
            foreach (var row in dataTable.Rows)
            {
                if (row.Page == reader.Page)
                {
                    foreach (var config in lineItemConfiguration)
                    {
                        if (config.Fieldtype == FieldType.Text)
                        {
                            // The shared tempBorder field is passed back into GetRightBorder, so
                            // the border for one field can depend on the value left over from the
                            // previous field or row.
                            tempBorder = GetRightBorder(tempBorder, reader.Page, pageConfigs, dataTable, config.Fieldname);
                            int tempBorder2 = GetLeftBorder(0, reader.Page, pageConfigs, dataTable, config.Fieldname, row);
                            // leftBorder stays 0 unless a HeaderFinder exists, the field names a
                            // linked header, and that header is found on this page; then it takes
                            // the header's left edge.
                            int leftBorder = 0;
                            if(pageConfigs.HeaderFinder != null && !String.IsNullOrEmpty(config.LinkedHeader))
                            {
                                var headerResult = pageConfigs.HeaderFinder.GetHeaderField(config.LinkedHeader, reader.Page);
                                if(headerResult != null)
                                {
                                    leftBorder = headerResult.Region.Left;
                                }
                            }
                            var cell = row[config.Fieldname];
                            if (cell != null)
                            {
                                if (justToRigth)
                                {
                                    cell.LinkedOcrItem = cell.LinkedOcrItem.FillSentenceRight(reader, tempBorder, config.AllowWideDistances);
                                }
                                else
                                {
                                    if(config.HeaderAlignment == valreza.ValbeNor.Recognition.RuleProvider.BorderStyle.Left)
                                    {
                                        // For left-aligned headers the left limit is 3 pixels left
                                        // of the column edge, e.g. a column starting at 120 gives
                                        // 117. A column starting at 3 gives 0, which switches to
                                        // right-only widening.
                                        int limit = cell.ParentColumn.Region(reader.Page).Left - 3;
                                        if(limit != 0)
                                        {
                                            cell.LinkedOcrItem = cell.LinkedOcrItem.FillSentence(reader, tempBorder, limit, leftBorder, config.AllowWideDistances);
                                        }
                                        else
                                        {
                                            cell.LinkedOcrItem = cell.LinkedOcrItem.FillSentenceRight(reader, tempBorder, config.AllowWideDistances);
                                        }
                                    }
                                    else
                                    {
                                        // Other alignments use the left border computed by
                                        // GetLeftBorder for this row.
                                        cell.LinkedOcrItem = cell.LinkedOcrItem.FillSentence(reader, tempBorder, tempBorder2, leftBorder, config.AllowWideDistances);
                                    }
                                }
                                
                                // The cell text is refreshed from the widened OCR item, and the
                                // cell is flagged as widened.
                                cell.Text = cell.LinkedOcrItem.Text;
                                cell.Widened = true;
                            }

                        }
                    }
                }
            }
            // Test mode only records trace details about where sentences must stop. It does reset
            // and reassign the shared tempBorder field, so that field holds a different value
            // after the call than it does outside test mode.
            if (Testmode)
            {
                RecognitionObjectProcessingDetail tempDetail = null;
                tempDetail = AddDetail("Table after filling up sentences.", detail, dataTable, reader.Page, reader);
                tempBorder = 0;
                foreach (LineItemDataRow row in dataTable.Rows)
                {
                    if (row.Page == reader.Page)
                    {
                        foreach (var config in lineItemConfiguration)
                        {
                            if (config.Fieldtype == FieldType.Text)
                            {
                                // Only the first Text field that yields a non-zero right border
                                // gets a detail; once tempBorder is non-zero, later fields and
                                // rows are passed over.
                                if (tempBorder == 0)
                                {
                                    tempBorder = row.DataTable.GetRightBorderFrom(row.DataTable.Columns[config.Fieldname], reader.Page);
                                    var myReg = row.DataTable.Columns[config.Fieldname].Region(reader.Page);
                                    RecognitionResult result = null;
                                    // Takes the regions of columns that start right of this
                                    // column's right edge, nearest first, as a fallback for the
                                    // trace.
                                    var rigtHColumns = dataTable.Columns.Where(v => v.Region(reader.Page).Left > myReg.Right).OrderBy(v=>v.Region(reader.Page).Left).Select(v => v.Region(reader.Page));
                                    int tempBorder2 = 0;
                                    if (pageConfigs.HeaderFinder != null)
                                    {
                                        
                                        tempBorder2 = pageConfigs.HeaderFinder.GetRightBorderFrom(row.DataTable.Columns[config.Fieldname], reader.Page);
                                        // The header border is used only when it is non-zero and
                                        // tighter (further left) than the table border. The header
                                        // field reported is the one whose left edge equals that
                                        // border.
                                        if(tempBorder2 != 0 && tempBorder2 < tempBorder)
                                        {
                                            result = pageConfigs.HeaderFinder.HeaderFields[reader.Page].FirstOrDefault(c=>c.Region.Left == tempBorder2);
                                        }
                                    }
                                    // The trace shows the header field if one was found, otherwise
                                    // the nearest column to the right; if neither exists, nothing
                                    // is added.
                                    if(result != null)
                                    {
                                        tempBorder = tempBorder2;
                                        AddDetail("Sentences must end left from region", result, tempDetail, reader.Page);
                                    }else if(rigtHColumns.Any())
                                    {
                                        AddDetail("Sentences must end left from region", rigtHColumns.ElementAt(0), tempDetail, reader.Page);
                                    }
                                }
                            }
                        }
                    }
                }
                
            }
        }

        /// <summary>
        /// Rebuilds removeRows from scratch and offers each row of this page to mainStructure in
        /// table order. Rows that AddDataRow refuses are collected for removal. Accepted rows raise
        /// count and set the shared bottom field, which ends as the bottom of the last accepted row
        /// in table order, not necessarily the lowest.
        /// </summary>
        private void BuildStructure(SinglePageResultReader reader)
        {
            removeRows = new List<LineItemDataRow>();
            foreach (var row in dataTable.Rows)
            {
                if (row.Page == reader.Page)
                {
                    if (!mainStructure.AddDataRow(row))
                    {
                        removeRows.Add(row);
                    }
                    else
                    {
                        count++;
                        bottom = row.Region(reader.Page).Bottom;

                    }
                }
            }
        }

        /// <summary>
        /// Returns at once if the cell text already matches the regexes. Next it takes the first
        /// inner OCR item that matches; on that path only the linked item changes and the cell text
        /// keeps its old value. Otherwise it widens rightwards up to tempBorder with the regexes.
        /// </summary>
        private void FillCell(LineItemDataCell cell, int tempBorder, SinglePageResultReader reader, string[] regexes)
        {
            
            var ocr = cell.LinkedOcrItem;
            if (cell.Text.IsMatch(regexes)) return;

            //check inner items
            if (ocr.InnerItems != null)
            {
                foreach (var item in ocr.InnerItems)
                {
                    if (item.Text.IsMatch(regexes))
                    {
                        cell.LinkedOcrItem = item;
                        return;
                    }
                }
            }

            //check on same line
            
                cell.LinkedOcrItem = cell.LinkedOcrItem.FillRight(reader, tempBorder, regexes, true);
            // Only the widening path reaches here, so only it copies the new text into the cell.
            cell.Text = cell.LinkedOcrItem.Text;
        }

        /// <summary>
        /// A null regexes array selects the plain FillRight overload; otherwise the regex-guided
        /// overload is used. Both branches refresh the cell text from the new OCR item.
        /// </summary>
        private void FillCellToRight(LineItemDataCell cell, int tempBorder, SinglePageResultReader reader, string[] regexes)
        {
            if (regexes == null)
            {
                cell.LinkedOcrItem = cell.LinkedOcrItem.FillRight(reader, tempBorder);
                cell.Text = cell.LinkedOcrItem.Text;
            }
            else
            {
                cell.LinkedOcrItem = cell.LinkedOcrItem.FillRight(reader, tempBorder, regexes);
                cell.Text = cell.LinkedOcrItem.Text;
            }

        }

        
        /// <summary>
        /// Scans the OCR lines inside region from the top down and builds a row whenever
        /// mainStructure matches a line and some matched column lies fully in the region. GetRow is
        /// called with checkCount false here.
        /// </summary>
        private void ProcessStructureForRegion(SinglePageResultReader reader, Rectangle region)
        {
            if(Testmode)
            {
                AddDetail("Checking region for structures (count must be > 1)", region, detail);
            }
            
            
            //get all lines in the reagion
            var lines = reader.GetLinesAtRectangle(region);
            RowColumnResult columnsFound = null;
            if (lines != null && lines.Any())
            {   
            
                var counter = 0;
                var maxLines = lines.Count();
                // This local bottom shadows the field of the same name. It starts at the region
                // top and then follows the last line read, so CheckStop measures each line against
                // the one above it.
                int bottom = region.Top;
                while (counter < maxLines)
                {
                    var line = lines.ElementAt(counter);
                    if (CheckStop(line, bottom))
                    {
                        break;
                    }
                    bottom = line.Region.Bottom;

                    columnsFound = mainStructure.GetRow(line, reader, false, minColumns, Configuration);

                    

                    if (columnsFound != null)
                    {
                        bool add = false;
                        foreach (var c in columnsFound.Columns)
                        {
                            // The row is kept only if some found column region lies wholly inside
                            // the search region.
                            if (region.Contains(c.Value.Region))
                            {
                                add = true;
                            }
                        }
                        if (add)
                        {
                            // A multi-line row reports how many OCR lines it used. Skipping that
                            // many lines keeps its continuation lines from being matched again;
                            // e.g. LineCount 2 moves the counter past both lines.
                            BuildRow(columnsFound, null, false, reader.Page);
                            if (columnsFound.LineCount > 0)
                            {
                                counter += columnsFound.LineCount;
                            }
                            else
                            {
                                counter += 1;
                            }
                        }
                        else
                        {
                            counter++;
                        }
                    }
                    else
                    {

                        counter++;
                    }

                }
            }

        }

        
        private void SaveStructure(LineItemDataRow row)
        {
            if (mainStructure != null)
            {
            }
        }

        /// <summary>
        /// Returns true if at least one row was built from lines. A line is rejected when CheckStop
        /// or CheckStopLearning tells the loop to stop, when it is a subtotal or ignored line, when
        /// its matched lines overlap allUsedLines, or when no matched column fits the region.
        /// </summary>
        private bool ProcessLinesWithStructure(IEnumerable<OcrLine> lines, SinglePageResultReader reader, bool checkCount, bool checkPosition, Rectangle region, bool checkIntersection, List<int> allUsedLines)
        {
            RowColumnResult columnsFound = null;
            bool added = false;

            var blockStops = new List<RowColumnResult>();
            //Process Lines
            if (lines != null && lines.Any())
            {
                
                var counter = 0;
                var maxLines = lines.Count();
                int bottom = 0;
                // Takes the last row already in the table for this page; its bottom is the
                // starting point for the stop checks, or 0 if the page has no rows yet.
                var firstRow = dataTable.Rows.LastOrDefault(c => c.Page == reader.Page);
                int bottom2 = 0, bottom3 = 0;
                bool bottomStop = false;
                if (learningFinder != null)
                {
                    // bottom3 is the learned bottom border for the page and is used only by
                    // CheckStopLearning.
                    bottom3 = learningFinder.GetBottomBorder(reader.Page);
                }
                
                    if (firstRow != null)
                    {
                        bottom = firstRow.Region(reader.Page).Bottom;
                    }
                
                // maxBottom keeps the starting bottom for the whole scan, while bottom grows as
                // lines are read.
                int maxBottom = bottom;
                while (counter < lines.Count())
                {
                    //process all lines
                    var line = lines.ElementAt(counter);
                    // Trace nesting: each line's detail goes under Detail2 when that exists,
                    // otherwise under Detail, so the traces are grouped under the current row
                    // search.
                    if (Testmode)
                    {
                        if (LineItemTrace.Detail2 != null)
                        {
                            LineItemTrace.Detail3 = AddDetail("Prüfe folgende line (" + line.LineIndex.ToString() + " ) " + line.Text, line.Region, LineItemTrace.Detail2, reader.Page);
                        }
                        else if (LineItemTrace.Detail != null)
                        {
                            LineItemTrace.Detail2 = AddDetail("Prüfe folgende line (" + line.LineIndex.ToString() + " ) " + line.Text, line.Region, LineItemTrace.Detail, reader.Page);
                        }
                    }
                    //check if this line must be ignored because its before the first line b
                    if (CheckStop(line, bottom, maxBottom))
                    {
                        break;
                    }
                    if(CheckStopLearning(line, bottom2, bottom3, bottomStop,reader))
                    {
                        break;
                    }
                    
                    // bottom only moves downwards, so a line that is higher than an earlier one
                    // does not pull it back up.
                    if(line.Region.Bottom > bottom)
                    {
                        bottom = line.Region.Bottom;
                    }
                    //because of the content "Summe" it also found lines sometimes... :/ 
                    if (Regex.IsMatch(line.Text, TotalAmountSumRule.zwischenSumme) 
                        || SimpleDmsChecker.IgnoreLine(line.Text, _isSprint, _isPolygon) == true)
                    {
                        // Skipped subtotal or ignored lines still advanced bottom above, so later
                        // stop checks measure from below them.
                        counter++;
                        continue;
                    }
                    columnsFound = mainStructure.GetRow(line, reader, checkCount, minColumns, Configuration);
                    // A match is dropped if any of its lines is already in allUsedLines. This
                    // method only reads that list and does not add to it.
                    if (columnsFound != null && !columnsFound.Lines.Any(y=>allUsedLines.Contains(y)))
                    {
                        if (Testmode)
                        {

                            if (LineItemTrace.Detail != null)
                            {
                                AddDetail("Prüfen, ob sich Ergebnisse in folgender Region befinden", region, LineItemTrace.Detail, reader.Page);
                            }
                        }
                        bool add = false;
                        //check if all columnsFound are at the given position
                        foreach (var c in columnsFound.Columns)
                        {
                            // Any one column fully inside the region is enough. With
                            // checkIntersection, a column that merely overlaps the region also
                            // counts.
                            if (region.Contains(c.Value.Region))
                            {
                                add = true;
                            }
                            else if (checkIntersection)
                            {
                                if (region.IntersectsWith(c.Value.Region))
                                {
                                    add = true;
                                }
                            }
                        }
                        if (add)
                        {
                            var tempRow = BuildRow(columnsFound, null, checkPosition, reader.Page);
                            // After the first built row, bottomStop and bottom2 (that row's
                            // bottom) are passed to CheckStopLearning for the following lines.
                            bottomStop = true;
                            bottom2 = tempRow.Region(reader.Page).Bottom;
                            added = true;
                            if (columnsFound.LineCount > 0)
                            {
                                counter += columnsFound.LineCount;
                            }
                            else
                            {
                                counter++;
                            }
                        }
                        else
                        {
                            counter++;
                        }
                    }
                    else
                    {

                        counter++;
                    }

                }
            }

            return added;
        }

        /// <summary>
        /// Runs over every row on every page, not just the current page. Amount fields are cleaned
        /// first; then ZE and RS fields, whatever their type, get the same "*" marker handling as
        /// the EUR field.
        /// </summary>
        private void CorrectAmounts()
        {
            //Remove empty spaces in amount-columns and check unit
            if (lineItemConfiguration != null)
            {
                var list = lineItemConfiguration.Where(c => c.Fieldtype == FieldType.Amount).ToList();
                if (list.Any())
                {
                    foreach (var row in dataTable.Rows)
                    {
                        foreach (var config in list)
                        {
                            var tempCell = row[config.Fieldname];
                            if(tempCell != null)
                            {
                                if(config.Fieldname == "Quantity")
                                {
                                    // Trimming '^' unanchors the unit pattern so it can match
                                    // after the number. The matched unit is cut from the quantity
                                    // and stored as a separate "Unit" cell built on the same OCR
                                    // item.
                                    var match = Regex.Match(tempCell.Text, unitRegex.TrimStart('^'));
                                    if(match.Success)
                                    {
                                        tempCell.Text = tempCell.Text.Replace(match.Value, "");
                                        row.AddDataCell("Unit", LineItemExtensions.CreateDataCell(tempCell.LinkedOcrItem, match.Value ),true);
                                    }
                                }
                                // Worked example: "1 234,50 eur" becomes "1234,50eur", then
                                // RemoveCurrencySymbol upper-cases it and strips EUR to give
                                // "1234,50".
                                tempCell.Text = tempCell.Text.Replace(" ", "");
                                RemoveCurrencySymbol(tempCell);
                                //try to get rid of unit from amount e.g. "12.00 * StÜcK" don't delete !
                                tempCell.Text = Regex.Replace(tempCell.Text, "[a-z]{1,2}$", "", RegexOptions.IgnoreCase);
                                if(Configuration != null)
                                {
                                
                                    // The configured unit pattern has both anchors trimmed, so
                                    // each match is removed wherever it occurs in the text.
                                    tempCell.Text = Regex.Replace(tempCell.Text, Configuration.UnitRegex.TrimStart('^').TrimEnd('$'), "");

                                    
                                }
                                    
                                try
                                {
                                    // Page > -1 guards the OCR lookup. The test uses the raw OCR
                                    // text of the linked item, not the cleaned cell text. For
                                    // example, a line containing "12,00 *" turns the cell "12,00"
                                    // into "12,00*".
                                    if (config.Fieldname == "EUR" && tempCell.Page > -1)
                                    {
                                        var line = this.OcrResults.GetPage(tempCell.Page).GetLine(tempCell.Line);
                                        if (line != null)
                                        {
                                            if (line.Text.Contains(tempCell.LinkedOcrItem.Text + " *") && !tempCell.Text.EndsWith("*"))
                                            {
                                                tempCell.Text = tempCell.Text + "*";
                                                // The region is widened to include the first "*"
                                                // item right of the cell, if one exists; otherwise
                                                // only the text gets the star.
                                                var innerItem = line.InnerItems.FirstOrDefault(c => c.Region.Left > tempCell.Region.Right && c.Text == "*");
                                                if(innerItem != null)
                                                {
                                                    tempCell.Region = tempCell.Region.ConnectRectangle(innerItem.Region);
                                                }
                                                
                                            }
                                        }

                                    }
                                }
                                catch { }
                            }
                        
                        }
                    }
                }

                // Same "*" carry-over as for EUR, applied to the ZE and RS fields.
                var list2 = lineItemConfiguration.Where(c => c.Fieldname == "ZE" || c.Fieldname == "RS").ToList();
                if (list2.Any())
                {
                    foreach (var row in dataTable.Rows)
                    {
                        foreach (var config in list2)
                        {
                            var tempCell = row[config.Fieldname];

                            if (tempCell != null)
                            {
                                if (tempCell.Page > -1)
                                {
                                    try
                                    {
                                        var line = this.OcrResults.GetPage(tempCell.Page).GetLine(tempCell.Line);
                                        if (line != null)
                                        {
                                            if (line.Text.Contains(tempCell.LinkedOcrItem.Text + " *") && !tempCell.Text.EndsWith("*"))
                                            {
                                                tempCell.Text = tempCell.Text + "*";
                                                var innerItem = line.InnerItems.FirstOrDefault(c => c.Region.Left > tempCell.Region.Right && c.Text == "*");
                                                if (innerItem != null)
                                                {
                                                    tempCell.Region = tempCell.Region.ConnectRectangle(innerItem.Region);
                                                }

                                            }
                                        }

                                    }
                                    catch { }
                                }
                            }

                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Upper-cases the whole text first so lower-case codes are caught too; the upper-cased
        /// text is stored even if no symbol is found. "€" and "EUR" are removed by regex, then "$",
        /// "USD", "SEK", "YEN", "NOK" and "KR" by plain replacement, e.g. "10SEK" becomes "10".
        /// </summary>
        private static void RemoveCurrencySymbol(LineItemDataCell tempCell)
        {

            string newString = tempCell.Text.ToUpper();
            newString = Regex.Replace(newString, "€|EUR", "");
            newString = newString.Replace("$", "");
            newString = newString.Replace("USD", "");
            newString = newString.Replace("SEK", "");
            newString = newString.Replace("YEN", "");
            newString = newString.Replace("NOK", "");
            tempCell.Text = newString.Replace("KR", "");
            
           }
    }
}
