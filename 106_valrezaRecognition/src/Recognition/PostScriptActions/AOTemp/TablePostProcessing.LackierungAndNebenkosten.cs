/*
 * Cleans up and enriches the rows of two recognized line-item tables, "Lackierung" and
 * "Nebenkosten". Each row is checked against a set of rules, and the rows to drop are gathered in
 * a list that is applied only after the loop, so the collection being enumerated never changes.
 * During the same pass, cells are extended by joining nearby OCR words from the page into the
 * cell's linked OCR item, text and region. GetNextCellLeft and GetNextCellRight give the
 * horizontal neighbours used as fill bounds, and NormalizeText tidies multi-line text at the end
 * of each row.
 */
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common;
using valreza.Recognition.LineItems;
using valreza.Recognition.LineItems.LineItemRules;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Recognition.PostScriptActions;

namespace valreza.Recognition.Recognition.PostScriptActions.AOTemp
{
    public partial class TablePostProcessing : PostScriptActionBase
    {
        
        /// <summary>
        /// For every row of the "Lackierung" table this runs page and position checks, then label
        /// and amount checks, then text extensions and neighbour fills. Rows to delete are removed
        /// at the end.
        /// </summary>
        private void ProcessLackierung()
        {
            // Used as the limit for the AW value of rows that have no EUR cell. For example,
            // "1.250*" is trimmed to "1.250", read with German number format (culture 1031) as
            // 1250, and 1250 > 1000 deletes the row.
            int minimumAmount = 1000;
            var lackierTable = Results.DataTables.FirstOrDefault(c => c.TableName == "Lackierung");
            if (lackierTable == null) return;
            var rowsToDelete = new List<LineItemDataRow>();
            // A value above -1 is the page from which rows are dropped in the first check of the
            // loop. When artificialStop is set, rows on those pages are kept up to the ESK page.
            var firstPageShouldBeIgnored = GetPageToStop(out bool artificialStop);
            // Computed once and used as the right bound when filling both the
            // Arbeitsgang-Benennung and the Teile-Nummer cells below.
            var maxRightCellArbeitsgangBenennung = GetPossibleRightForCell(lackierTable, "Arbeitsgang-Benennung");
            FindNumberTextCombination(lackierTable, "Teile-Nummer", "Arbeitsgang-Benennung");

            // Must be known before the main loop because the ArbeitsPosNr rule reads it for every
            // row. It stays true when no row has EUR text, and also when the table is empty.
            var allEurAmountAreEmpty = true;

            foreach (LineItemDataRow r in lackierTable.Rows)
            {
                var b = r["EUR"];
                if (b != null && !string.IsNullOrEmpty(b.Text))
                {
                    allEurAmountAreEmpty = false;
                }
            }
            foreach (LineItemDataRow row in lackierTable.Rows)
            {
                // The row lies on or after the stop page. With an artificial stop it is only
                // dropped when its page is past the ESK page.
                if (firstPageShouldBeIgnored > -1 && firstPageShouldBeIgnored <= row.Page)
                {
                    if (!artificialStop || row.Page > GetEskPage(OcrResults, Results))
                    {
                        rowsToDelete.Add(row);
                    }
                }

                // Runs before the empty-amount checks below, which read this same EUR cell.
                CorrectAmountCell(row["EUR"]);
                if (IsBelowEsk(row, Results, OcrResults))
                {
                    rowsToDelete.Add(row);
                }

                // This deletes rows with an empty amount once the EUR label has appeared on this
                // row's page or an earlier one. Because deletions are deferred, Rows.Count is the
                // full table size, so a one-row table is never emptied by this rule.
                if (GetFromAnyPage("Pos_Label_Lackierung_Eur") != null && MustRemoveRowWithEmptyAmount(row, out _) && lackierTable.Rows.Count > 1)
                {
                    var r = GetFromAnyPage("Pos_Label_Lackierung_Eur");
                    if (r.Page <= row.Page)
                    {
                        rowsToDelete.Add(row);
                    }
                }

                // Here the Teile-Nummer column is checked for emptiness. The row is kept when the
                // label text contains "LE" or when no row in the whole table has EUR text.
                if (GetFromAnyPage("Pos_Label_Lackierung_ArbeitsPosNr") != null &&
                    MustRemoveRowWithEmptyAmount(row, out _, "Teile-Nummer"))
                {
                    var r = GetFromAnyPage("Pos_Label_Lackierung_ArbeitsPosNr");
                    if (!r.Text.Contains("LE") && !allEurAmountAreEmpty)
                    {
                        rowsToDelete.Add(row);
                    }
                }

                //if Teile-Nummer is filled and EUR is empty but teile-Nummer has like "D-12345", than delete it
                if (row.DataTable.Columns["Teile-Nummer"] != null && row["Teile-Nummer"] != null && IsAmountEmpty(row) && Regex.IsMatch(row["Teile-Nummer"].Text, @"^(D-)?\d{5}$"))
                {
                    rowsToDelete.Add(row);
                }

                var cell = row["Teile-Nummer"];
                // A Teile-Nummer that ends in four digits may have a separate "L" word to its
                // left. The "L" is accepted when its bottom is within half the cell height of the
                // cell's bottom, it lies left of the cell, and the gap is within four cell
                // heights. For a cell 20 high, that is 10 vertically and 80 horizontally.
                if (cell != null && !string.IsNullOrEmpty(cell.Text) && Regex.IsMatch(cell.Text, @"\d{4}$") && cell.Page > 0 && cell.LinkedOcrItem != null)
                {
                    var page = OcrResults.GetPage(cell.Page);
                    var elementallStart = page.Words.FirstOrDefault(c => c.Text == "L" && c.Region.Bottom.IsSimilar(cell.Region.Bottom, (int)(cell.Region.Height / 2)) && cell.Region.Left > c.Region.Right && cell.Region.Left.IsSimilar(c.Region.Right, (int)(cell.Region.Height * 4)));

                    if (elementallStart != null)
                    {
                        // The clone of the "L" word becomes the new linked item, so after the join
                        // the "L" comes first. The text becomes "L 1234", and the region is the
                        // union of all inner item regions.
                        var newElemt = elementallStart.Clone(false);
                        newElemt.Join(cell.LinkedOcrItem);
                        var text = elementallStart.Text + " " + cell.Text;
                        cell.LinkedOcrItem = newElemt;
                        cell.Text = text;
                        cell.Region = newElemt.Region.ConnectRectangles(cell.LinkedOcrItem.InnerItems.Select(c => c.Region));
                    }
                }

                // When the ArbeitsPosNr label on this row's page matches "le.t"
                // (case-insensitive), the Teile-Nummer with spaces removed must be exactly four
                // digits. For example, "12 34" becomes "1234" and is kept. Any other value deletes
                // the row unless its AW text contains "*".
                if (cell != null && !string.IsNullOrEmpty(cell.Text))
                {
                    var result = Results.GetResult("Pos_Label_Lackierung_ArbeitsPosNr", row.Page);
                    if (result != null && Regex.IsMatch(result.Text, "le.t", RegexOptions.IgnoreCase))
                    {
                        bool hasPositionNumberWithStar = false;
                        if (row["AW"] != null && !string.IsNullOrEmpty(row["AW"].Text) && row["AW"].Text.Contains("*"))
                        {
                            hasPositionNumberWithStar = true;
                        }
                        //PR 1649366
                        if (!Regex.IsMatch(cell.Text.Replace(" ", ""), @"^\d{4}$") && !hasPositionNumberWithStar)
                        {
                            rowsToDelete.Add(row);
                        }
                    }
                }

                // The Arbeitsgang-Benennung text is extended in two passes. The first pass looks
                // only at the lines the cell already covers. The second pass scans from the cell's
                // first line to one line past its last.
                var cellText = row["Arbeitsgang-Benennung"];
                if (cellText != null)
                {
                    var page = OcrResults.GetPage(cellText.Page);

                    if (page != null)
                    {
                        List<int> lineIndices = cellText.LinkedOcrItem.InnerItems.Select(c => c.Line).Distinct().ToList();
                        if (lineIndices.Any())
                        {
                            foreach (var li in lineIndices)
                            {
                                var line = page.GetLine(li);
                                if (line != null)
                                {
                                    // The first pass takes the first unrecognized word of the line
                                    // that looks like ST.<digit>, -S<digit> or ST. followed by up
                                    // to three I's. The word must not overlap any cell of the row,
                                    // and it is appended after a space.
                                    var firstWord = line.InnerItems.FirstOrDefault(c =>
                                        !c.Recognized &&
                                        (Regex.IsMatch(c.Text, @"^ST\.\d$")
                                         || Regex.IsMatch(c.Text, @"^-S\d$")
                                            || Regex.IsMatch(c.Text, @"^ST\.I?I?I$")) && !cellText.ParentRow.LinkedDataCells.Any(x => x.Region.IntersectsWith(c.Region)));
                                    if (firstWord != null)
                                    {
                                        var newElement = cellText.LinkedOcrItem.Clone(false);
                                        newElement.Join(firstWord);
                                        var text = cellText.Text + " " + firstWord.Text;
                                        newElement.Text = text;
                                        cellText.LinkedOcrItem = newElement;
                                        cellText.Text = text;
                                        cellText.Region = newElement.Region.ConnectRectangles(cellText.LinkedOcrItem.InnerItems.Select(c => c.Region));
                                    }
                                }
                            }
                            // This counts how many of the cell's own lines the scan has passed,
                            // starting from -1. On a cell line it equals that line's zero-based
                            // position in lineIndices.
                            int addCounter = -1;

                            for (int i = lineIndices.Min(); i <= (lineIndices.Max() + 1); i++) //search also there, where line addition was maybe merged in multiple lines
                            {
                                if (lineIndices.Contains(i))
                                {
                                    addCounter++;
                                }

                                var line = page.GetLine(i);
                                // Only lines in which no word was recognized are considered, so
                                // words that already belong to other cells are never pulled in.
                                if (line != null && line.InnerItems != null && line.InnerItems.All(c => !c.Recognized))
                                {
                                    // These are stop markers: the sum-rule pattern with its
                                    // transfer alternative removed, or the words zeitkosten,
                                    // lackier- or zeitvorgaben. Any of them ends the scan for this
                                    // row.
                                    if (Regex.IsMatch(line.Text, TotalAmountSumRule.zwischenSumme.Replace("|(UE|Ü|U|L)(P|B)E?RTRAG", ""), RegexOptions.IgnoreCase))
                                    {
                                        break;
                                    }

                                    if (line.Text.ToLower().Contains("zeitkosten"))
                                    {
                                        break;
                                    }

                                    if (line.Text.ToLower().Contains("lackier-"))
                                    {
                                        break;
                                    }

                                    if (line.Text.ToLower().Contains("zeitvorgaben"))
                                    {
                                        break;
                                    }

                                    // A line belongs to this row only if it is above the first
                                    // line of the row at Index + 1. For the last row there is no
                                    // such limit.
                                    var nextRow = lackierTable.Rows.ElementAtOrDefault(row.Index + 1);
                                    int firstCellLine = -1;
                                    if (nextRow != null)
                                    {
                                        firstCellLine = nextRow.FirstLine;
                                    }

                                    if (nextRow == null || line.LineIndex < firstCellLine)
                                    {
                                        // The second pass accepts the same tokens plus
                                        // NT-S<digit>, NEUTEIL, and any word containing LACK other
                                        // than LACKIERZEIT or TKOSTEN. The word must start right
                                        // of the cell's left edge.
                                        var firstWord = line.InnerItems.FirstOrDefault(c =>
                                            (Regex.IsMatch(c.Text, @"^ST\.\d$")
                                            || Regex.IsMatch(c.Text, @"^(NT)?-S\d$")
                                             || Regex.IsMatch(c.Text, @"^NEUTEIL$")
                                             || (Regex.IsMatch(c.Text, "^.*LACK.*$")
                                                 && !Regex.IsMatch(c.Text, "LACKIERZEIT", RegexOptions.IgnoreCase)
                                                    && !Regex.IsMatch(c.Text, "TKOSTEN", RegexOptions.IgnoreCase))
                                             || Regex.IsMatch(c.Text, @"^ST\.I?I?I$")) && c.Region.Left > cellText.Region.Left);
                                        if (firstWord != null)
                                        {
                                            int addIndex = -1;
                                            if (i < lineIndices.Max())
                                            {
                                                addIndex = addCounter + 1;
                                            }

                                            var newElement = cellText.LinkedOcrItem.Clone(false);

                                            string newText = string.Empty;
                                            if (addIndex != -1 && line.LineIndex != lineIndices.Max())
                                            {
                                                // The word goes into the inner items just before the
                                                // first item on a line below i, which keeps the
                                                // items in line order. The region is rebuilt from
                                                // all of them.
                                                var nextItem = cellText.LinkedOcrItem.InnerItems.FirstOrDefault(c => c.Line > i);
                                                if (nextItem != null)
                                                {
                                                    int nextLineIndex = cellText.LinkedOcrItem.InnerItems.IndexOf(nextItem);
                                                    newElement.InnerItems.Insert(nextLineIndex, firstWord);
                                                    newElement.Region = newElement.InnerItems[0].Region.ConnectRectangles(newElement.InnerItems.Select(c => c.Region));

                                                    var curText = cellText.Text.Split(new[] { Environment.NewLine }, StringSplitOptions.None).ToList();
                                                    // The text is rebuilt only when it has exactly one
                                                    // line per distinct OCR line. Otherwise newText
                                                    // stays empty and the cell is left unchanged.
                                                    if (curText.Count == lineIndices.Count)
                                                    {
                                                        curText.Insert(addIndex, firstWord.Text);
                                                        newText = "";
                                                        foreach (string s in curText)
                                                        {
                                                            if (!string.IsNullOrEmpty(newText))
                                                            {
                                                                newText += Environment.NewLine;
                                                            }

                                                            newText += s;
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // When the match is on or below the cell's last
                                                // line, the word is appended as a new last line.
                                                newElement.Join(firstWord);
                                                newText = cellText.Text + Environment.NewLine + firstWord.Text;
                                                newElement.Text = newText;
                                            }

                                            // An empty newText means the middle insertion could
                                            // not be placed, so the prepared clone is discarded.
                                            if (!string.IsNullOrEmpty(newText))
                                            {
                                                cellText.LinkedOcrItem = newElement;
                                                cellText.Text = newText;
                                                cellText.Region = newElement.Region.ConnectRectangles(cellText.LinkedOcrItem.InnerItems.Select(c => c.Region));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // The fill is bounded by the next cell to the right and by the precomputed maximum
                // right.
                FillCellLeftAndRight(row["Arbeitsgang-Benennung"], GetNextCellRight(row, row["Arbeitsgang-Benennung"]), null, null, maxRightCellArbeitsgangBenennung);

                FillTextCell(row, "Arbeitsgang-Benennung");
                var cellZe = row["ZE"];
                // Applies only when the ZE cell lies right of the text cell. Unrecognized words
                // between the two on the ZE line, that overlap no row cell, go into an
                // "Undefiniert" column, which is created on first need.
                if (cellZe != null && cellText != null && cellZe.Region.Left > cellText.Region.Right) //PR 1634536
                {
                    var page = OcrResults.GetPage(cellText.Page);
                    if (page != null)
                    {
                        var line = page.GetLine(cellZe.Line);
                        if (line != null)
                        {
                            //search for unrecogninzed ocr item, that is positioned at left between text Column and  ZE column
                            var foundOcrItem = line.InnerItems.FirstOrDefault(c =>
                                !c.Recognized &&
                                c.Region.Left > cellText.Region.Right &&
                                c.Region.Right <
                                cellZe.Region.Left &&
                                !cellZe.ParentRow.LinkedDataCells.Any(x => x.Region.IntersectsWith(c.Region)));
                            if (foundOcrItem != null)
                            {
                                if (row.DataTable.Columns["Undefiniert"] == null)
                                {
                                    row.DataTable.Columns.Add("Undefiniert");
                                }

                                var cellFound = foundOcrItem.CreateDataCell();
                                row.AddDataCell("Undefiniert", cellFound, true);

                            }
                        }
                    }
                }

                var textCell = row["AW"];
                var amountCell = row["EUR"];
                // When there is no EUR cell, an AW text longer than four characters deletes the
                // row. A text of three or four characters deletes it only if its value exceeds
                // minimumAmount. Example: "12,5" reads as 12.5 and is kept.
                if (textCell != null && textCell.Text.Length > 4 && amountCell == null)
                {
                    rowsToDelete.Add(row);
                }

                if (textCell != null && textCell.Text.Length > 2 && amountCell == null)
                {
                    var val = textCell.Text.Trim('*').ConvertAmount(new CultureInfo(1031));
                    if (val > minimumAmount)
                    {
                        rowsToDelete.Add(row);
                    }
                }

                if (amountCell != null)
                {
                    // A row whose only two filled cells include the EUR cell, and which has no
                    // Arbeitsgang-Benennung, Teile-Nummer or DVN cell, is treated as noise.
                    if (row.LinkedDataCells.Count(c => !string.IsNullOrEmpty(c.Text)) == 2)
                    {
                        if (row["Arbeitsgang-Benennung"] == null && row["Teile-Nummer"] == null && row["DVN"] == null)
                        {
                            rowsToDelete.Add(row);
                        }
                    }
                }

                // The searches use these patterns: LS is one digit, DVN is five digits, MP is one
                // or two digits. Arguments are read at each call, so the DVN call sees any LS cell
                // the first call left in the row.
                FindCellByLabelOnOtherPage("LS", row, @"^\d{1}$", row["DVN"], row["Stufe"], GetFromAnyPage("Pos_Label_Lackierung_Ls"));
                FindCellByLabelOnOtherPage("DVN", row, @"^\d{5}$", null, row["LS"], GetFromAnyPage("Pos_Label_Lackierung_Dvn"));
                FindCellByLabelOnOtherPage("MP", row, @"^\d{1,2}$", null, row["STD"], GetFromAnyPage("Pos_Label_Lackierung_Mp"));

                FillCellLeftAndRight(row["Teile-Nummer"], GetNextCellRight(row, row["Teile-Nummer"]), GetNextCellLeft(row, row["Teile-Nummer"]), null, maxRightCellArbeitsgangBenennung);
                FillStarToLeft(row);
                // Runs last so it acts on the text produced by all the joins above.
                if (!String.IsNullOrEmpty(cellText?.Text))
                {
                    cellText.Text = NormalizeText(cellText.Text);
                }
            }

            // Distinct is needed because several rules can add the same row.
            foreach (var row in rowsToDelete.Distinct())
            {
                lackierTable.Rows.Remove(row);
            }
        }

        /// <summary>
        /// The input is split on CR and LF characters with empty entries dropped. The lines are
        /// rejoined with newlines, except that a line following a line that is exactly "*" is
        /// joined with a space. Example: "A", "*", "B", "C" gives "A", "* B", "C". With one
        /// non-empty line, the input is returned unchanged.
        /// </summary>
        private static string NormalizeText(string input)
        {
            var lines = input.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            if (lines.Length > 1)
            {
                string result = "";
                bool lastRowWasStar = false;
                foreach (var l in lines)
                {
                    if (!lastRowWasStar && !string.IsNullOrEmpty(result))
                        result += Environment.NewLine;
                    else if (lastRowWasStar) result += " ";

                    result += l;
                    lastRowWasStar = l == "*";
                }

                return result;
            }

            return input;
        }

        /// <summary>
        /// Gets the next cell on the left of the given cell.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="lineItemDataCell">The related cell to calculate sucessor.</param>
        /// <returns></returns>
        private LineItemDataCell GetNextCellLeft(LineItemDataRow row, LineItemDataCell lineItemDataCell)
        {
            if (lineItemDataCell == null) return null;

            // Sorting by left edge in descending order makes the first match the nearest cell that
            // ends strictly before the given cell starts. Touching or overlapping cells are
            // skipped.
            var cells = row.LinkedDataCells.OrderByDescending(c => c.Region.Left).ToList();
            return cells.FirstOrDefault(c => c != lineItemDataCell && c.Region.Right < lineItemDataCell.Region.Left);
        }

        /// <summary>
        /// Gets the next cell on the right side of the given cell.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="lineItemDataCell">The cell to calculate the successor for.</param>
        /// <returns></returns>
        private LineItemDataCell GetNextCellRight(LineItemDataRow row, LineItemDataCell lineItemDataCell)
        {
            if (lineItemDataCell == null) return null;

            // Sorting by left edge in ascending order makes the first match the nearest cell that
            // starts strictly after the given cell ends.
            var cells = row.LinkedDataCells.OrderBy(c => c.Region.Left).ToList();
            return cells.FirstOrDefault(c => c != lineItemDataCell && c.Region.Left > lineItemDataCell.Region.Right);
        }

        /// <summary>
        /// The same pattern applies to the "Nebenkosten" table: rows are dropped for the page stop,
        /// for lying below ESK and for an empty or missing amount. A nearby "*" is joined to EUR
        /// amounts, and special-character cells are searched for.
        /// </summary>
        private void ProcessNebenkosten()
        {
            var nebenKostenTable = Results.DataTables.FirstOrDefault(c => c.TableName == "Nebenkosten");
            if (nebenKostenTable == null) return;
            var rowsToDelete = new List<LineItemDataRow>();
            var firstPageShouldBeIgnored = GetPageToStop(out bool artificialStop);

            foreach (var row in nebenKostenTable.Rows)
            {
                if (firstPageShouldBeIgnored > -1 && firstPageShouldBeIgnored <= row.Page)
                {
                    if (!artificialStop || row.Page > GetEskPage(OcrResults, Results))
                    {
                        rowsToDelete.Add(row);
                    }
                }

                if (IsBelowEsk(row, Results, ocrResults))
                {
                    rowsToDelete.Add(row);
                }

                CorrectAmountCell(row["EUR"]);
                var cell = row["EUR"];
                // A "*" word is joined to an EUR amount when its top is within half the cell
                // height and it lies right of the cell within two cell heights. For a cell 16
                // high, that is 8 vertically and 32 horizontally.
                if (cell != null && !String.IsNullOrEmpty(cell.Text) && !cell.Text.EndsWith("*") && cell.Page > 0 && cell.LinkedOcrItem != null)
                {
                    var page = OcrResults.GetPage(cell.Page);
                    var newElem = page.Words.FirstOrDefault(c => c.Text == "*" && c.Region.Top.IsSimilar(cell.Region.Top, (int)(cell.Region.Height / 2)) && c.Region.Left > cell.Region.Right && cell.Region.Right.IsSimilar(c.Region.Left, (int)(cell.Region.Height * 2)));

                    if (newElem != null)
                    {
                        var newElement = cell.LinkedOcrItem.Clone(false);
                        newElement.Join(newElem);
                        var text = cell.Text + "*";
                        cell.LinkedOcrItem = newElement;
                        cell.Text = text;
                        cell.Region = newElement.Region.ConnectRectangles(cell.LinkedOcrItem.InnerItems.Select(c => c.Region));
                    }
                }

                //PR #1410445
                if (MustRemoveRowWithEmptyAmount(row, out _) || cell == null)
                {
                    // Rows without an EUR cell are dropped as well as rows whose amount counts as
                    // empty.
                    rowsToDelete.Add(row);
                }

                // The label lookup prefers Results.GetResult and falls back to any page. The
                // search between Benennung and EUR runs only when the Benennung label lies fully
                // left of the EUR label. It looks for #, A, *, + or IF.
                var result = (Results.GetResult("Pos_Label_Nebenkosten_Benennung") ?? GetFromAnyPage("Pos_Label_Nebenkosten_Benennung"));
                var result2 = (Results.GetResult("Pos_Label_Nebenkosten_Eur") ?? GetFromAnyPage("Pos_Label_Nebenkosten_Eur"));
                if (result != null && result2 != null && result.Region.Right < result2.Region.Left)
                {
                    FindCellBetween("Sonderzeichen", row, "^([#A*+]|(IF))$", row["Benennung"], row["EUR"]);
                }
            }

            // Removal happens after the loop so the rows being enumerated are not changed.
            foreach (var row in rowsToDelete)
            {
                nebenKostenTable.Rows.Remove(row);
            }
        }
    }
}
