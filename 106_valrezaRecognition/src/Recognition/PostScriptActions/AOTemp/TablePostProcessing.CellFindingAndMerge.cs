/*
 * Helpers for a table post-processing step that repair recognized line-item rows by taking OCR
 * text from the page that no cell has claimed yet. Most of them read one OCR line and pick short
 * groups or items that are not flagged Recognized. The pick depends on position relative to
 * neighbouring cells or header labels, and often on a regex. The result either becomes a new data
 * cell or is joined onto an existing one. Where an OCR item is flagged Recognized, later searches
 * in these methods skip it, so call order decides which cell wins contested text. MergeRow
 * separately folds a description-only row into the following row that carries an EUR amount.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Recognition.PostScriptActions;
using valreza.Validation.Core;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.Recognition.LineItems;
using System.Text.RegularExpressions;
using valreza.AF.Common;
using valreza.AF.Common.PageOcr;
using System.Security.Cryptography;

namespace valreza.Recognition.Recognition.PostScriptActions.AOTemp
{
    public partial class TablePostProcessing : PostScriptActionBase
    {
        /// <summary>
        /// Hands the cells of five columns of one row to FindStarCellLeft in a fixed order: ZE,
        /// EUR, Anz, AW, EP.
        /// </summary>
        private void FillStarToLeft(LineItemDataRow row)
        {
            FindStarCellLeft(row["ZE"], row);
            FindStarCellLeft(row["EUR"], row);
            FindStarCellLeft(row["Anz"], row);
            FindStarCellLeft(row["AW"], row);
            FindStarCellLeft(row["EP"], row);
            
        }

        /// <summary>
        /// Runs only when the page has Teile-Nr and Leit-Nr labels but no Teile-Benennung label,
        /// and the header line holds an item reading exactly "MENGEBEZEICHNUNG". In that case the
        /// quantity and the description are read from the row's Leit-Nr line under that combined
        /// header. Any exception is swallowed, so cells added before the failure stay in the row.
        /// </summary>
        private void FindByMissingBenennungHeader(LineItemDataRow row, LineItemDataTable table)
        {
            try
            {
                var cellTeileNr = Results.GetResult("Pos_Label_Ersatz_TeileNr", row.Page);
                var cellLeitNr = Results.GetResult("Pos_Label_Ersatz_LeitNr", row.Page);
                var teileBenennung = Results.GetResult("Pos_Label_Ersatz_TeileBenennung", row.Page);
                if(teileBenennung != null)
                    return;
                if (cellTeileNr == null)
                    return;
                if (cellLeitNr == null)
                    return;
                // Continues only when the Leit-Nr label ends at or left of the right edge of the
                // Teile-Nr label.
                if(cellLeitNr.Region.Right > cellTeileNr.Region.Right)
                    return;
                if(row["Leit-Nr"] == null)
                    return;
                var ocrResult = OcrResults.GetPage(row.Page);
                if (ocrResult != null)
                {
                    // The header line is the OCR line on which the Teile-Nr label was recognized.
                    var headerLine = ocrResult.GetLine(cellTeileNr.Line);
                    if (headerLine == null)
                        return;
                    if(headerLine.InnerItems == null)
                        return;
                    var labelItem = headerLine.InnerItems.FirstOrDefault(c => c.Text == "MENGEBEZEICHNUNG");
                    if(labelItem == null)
                        return;
                    var cellLeitNrL = row["Leit-Nr"];
                    var line = ocrResult.GetLine(cellLeitNrL.Line);
                    // Matches one or two digits, an optional comma or point with one or two
                    // decimals, an optional space, then X, L or P, so "2,5 L" and "1X" match. Only
                    // the start is anchored, so text may follow.
                    var anzRegex = "^\\d{1,2}([,.]\\d{1,2})? ?(X|L|P)";
                    if (line != null)
                    {
                        // The group's left edge must be similar to the label's left edge within
                        // twice the label height. For groups starting right of the label, the
                        // tolerance widens to three times the height. The group must also not
                        // overlap any cell already linked to the row.
                        var ocrItem = line.InnerShortGroups.FirstOrDefault(c => !c.Recognized && ((c.Region.Left.IsSimilar(labelItem.Region.Left, labelItem.Region.Height*2) || c.Region.Left > labelItem.Region.Left && c.Region.Left.IsSimilar(labelItem.Region.Left, labelItem.Region.Height*3)) && Regex.IsMatch(c.Text, anzRegex) && !cellLeitNrL.ParentRow.LinkedDataCells.Any(x => x.Region.IntersectsWith(c.Region))));
                        if (ocrItem != null)
                        {
                            // Flagging the group first keeps the Benennung search below and later
                            // searches from taking the same text.
                            ocrItem.Recognized = true;
                            var anzCell = ocrItem.CreateDataCell();

                            // The column is created on demand because the table may not have an
                            // Anz column yet.
                            if (row.DataTable.Columns["Anz"] == null)
                            {
                                row.DataTable.Columns.Add("Anz");
                            }
                            row.AddDataCell("Anz", anzCell, true);
                        }
                        // Searches InnerItems rather than short groups and takes the first
                        // unflagged item starting strictly inside the label's horizontal span.
                        var benennungCell = line.InnerItems.FirstOrDefault(c => !c.Recognized && c.Region.Left > labelItem.Region.Left && c.Region.Left < labelItem.Region.Right);
                        if (benennungCell != null)
                        {
                            if (row.DataTable.Columns["Teile-Benennung"] == null)
                            {
                                row.DataTable.Columns.Add("Teile-Benennung");
                            }
                            // The item is extended by FillSentenceRight with a limit of 20 units
                            // left of the Teile-Nr label's left edge.
                            var newText = benennungCell.FillSentenceRight(ocrResult, cellTeileNr.Region.Left - 20, false);
                            var commentCell = newText.CreateDataCell();
                            row.AddDataCell("Teile-Benennung", commentCell, true);
                        }
                    }
                }
            }
            catch (Exception)
            {

            }


        }

        /// <summary>
        /// Appends text from the given line to the article-number cell, but only if no item on that
        /// line is flagged Recognized. Returns true only when something was appended.
        /// </summary>
        private static bool FillArticleNumberNextLine(OcrLine line, LineItemDataCell cellNr,
            RecognitionResult labelTeileNr)
        {
            if (line != null)
            {
                if (line.InnerItems.All(c => !c.Recognized))
                {
                    //füllt die Zelle halt einfach mit dem Rest der unerkannt ist
                    var existingCells = cellNr.DataTable.Rows.Where(c => c.Page == cellNr.Page).Select(x => x.Region(cellNr.Page)).ToList();
                    // A candidate must start near the cell's left edge, within twice the label
                    // height. It must not read "Nebenkosten" and must not overlap this row's cells
                    // or any row region on the page.
                    var nextNotRecognized = line.InnerShortGroups.FirstOrDefault(c =>
                                !c.Recognized && (c.Region.Left.IsSimilar(cellNr.Region.Left, labelTeileNr.Region.Height * 2) &&
                                c.Text != "Nebenkosten" &&
                                !cellNr.ParentRow.LinkedDataCells.Any(x => x.Region.IntersectsWith(c.Region)) && !existingCells.Any(y => y.IntersectsWith(c.Region))));

                    if (nextNotRecognized != null)
                    {
                        // The join is done on a clone of the cell's OCR item, and that clone then
                        // replaces LinkedOcrItem.
                        var newClonedOcrItem = cellNr.LinkedOcrItem.Clone();
                        newClonedOcrItem.Join(nextNotRecognized);
                        // Texts are joined with one space, so "12345" and "678" give "12345 678".
                        var text = cellNr.Text + " " + nextNotRecognized.Text;
                        cellNr.LinkedOcrItem = newClonedOcrItem;
                        cellNr.Text = text;
                        nextNotRecognized.Recognized = true;
                        // The region is rebuilt from the joined item and all its inner items, so
                        // it covers both lines.
                        cellNr.Region = newClonedOcrItem.Region.ConnectRectangles((cellNr.LinkedOcrItem.InnerItems.Select(c => c.Region)));
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Fills an empty column with an unflagged short group that lies strictly between two
        /// neighbouring cells on the left neighbour's line. Returns null when either neighbour is
        /// missing or nothing matches. It also returns null when the column already has a cell,
        /// rather than returning that cell.
        /// </summary>
        private LineItemDataCell FindCellBetween(string columnName, LineItemDataRow row, string regexForFieldToFind, LineItemDataCell nextCellLeft, LineItemDataCell nextCellRight)
        {
            LineItemDataCell cell = null;
            if (nextCellLeft == null)
                return null;
            if (nextCellRight == null)
                return null;
            if (row[columnName] == null)
            {
                //das file oft sehr unzuverlässig vom Patter. scheint so besser zu funktionieren
                SinglePageResultReader resultReaderPage = null;
                OcrLine line = null;
                if (nextCellLeft != null)
                {
                    resultReaderPage = OcrResults.GetPage(nextCellLeft.Page);
                }
                if (resultReaderPage != null)
                {
                    if (nextCellLeft != null)
                    {
                        line = resultReaderPage.GetLine(nextCellLeft.Line);
                    }
                    if (line != null)
                    {
                        // LastOrDefault takes the last matching group in the line's order. The
                        // group's right edge must be less than the right neighbour's left edge,
                        // and its left edge greater than the left neighbour's right edge.
                        var ocrItem = line.InnerShortGroups.LastOrDefault(c =>
                               !c.Recognized && c.Region.Right < nextCellRight.Region.Left &&
                               Regex.IsMatch(c.Text, regexForFieldToFind) &&
                               c.Region.Left > nextCellLeft.Region.Right);

                        if (ocrItem != null)
                        {
                            // The new cell is added, but the OCR group is not flagged Recognized
                            // here.
                            cell = ocrItem.CreateDataCell();
                            if (row.DataTable.Columns[columnName] == null)
                                row.DataTable.Columns.Add(columnName);
                            row.AddDataCell(columnName, cell, true);
                        }
                    }
                }
            }

            return cell;
        }


        /// <summary>
        /// Like FindCellBetween, but either neighbour may be missing, and a label's position
        /// anchors the search. The page and line come from the left neighbour, else the right
        /// neighbour, else the row's page and first line.
        /// </summary>
        private LineItemDataCell FindCellByLabelOnOtherPage(string columnName, LineItemDataRow row, string regexForFieldToFind, LineItemDataCell nextCellLeft, LineItemDataCell nextCellRight, RecognitionResult labelToFindCell)
        {
            LineItemDataCell cell = null;
            if (labelToFindCell != null)
            {
                if (row[columnName] == null)
                {
                    //das file oft sehr unzuverlässig vom Patter. scheint so besser zu funktionieren
                    SinglePageResultReader resultReaderPage = null;
                    OcrLine line = null;
                    if (nextCellLeft != null)
                    {
                        resultReaderPage = OcrResults.GetPage(nextCellLeft.Page);
                    }
                    else if (nextCellRight != null)
                    {
                        resultReaderPage = OcrResults.GetPage(nextCellRight.Page);
                    }
                    else
                    {
                        resultReaderPage = OcrResults.GetPage(row.Page);
                    }
                    if (resultReaderPage != null)
                    {
                        if (nextCellLeft != null)
                        {
                            line = resultReaderPage.GetLine(nextCellLeft.Line);
                        }
                        else if (nextCellRight != null)
                        {
                            line = resultReaderPage.GetLine(nextCellRight.Line);
                        }
                        else
                        {
                            line = resultReaderPage.GetLine(row.FirstLine);
                        }
                        if (line != null)
                        {
                            // FirstOrDefault takes the earliest matching group. Its left edge must
                            // be similar to the label's left within three times the label height.
                            // Each neighbour's bound applies only when that neighbour exists.
                            var ocrItem = line.InnerShortGroups.FirstOrDefault(c => !c.Recognized &&
                                (nextCellRight == null || c.Region.Right < nextCellRight.Region.Left) &&
                                Regex.IsMatch(c.Text, regexForFieldToFind) &&
                                c.Region.Left.IsSimilar(labelToFindCell.Region.Left, labelToFindCell.Region.Height * 3) &&
                                (nextCellLeft != null ? c.Region.Left > nextCellLeft.Region.Right : true));

                            if (ocrItem != null)
                            {
                                // Unlike FindCellBetween, no column is added if it is missing, and
                                // OriginalRegion is set to the OCR group's region.
                                cell = ocrItem.CreateDataCell();
                                cell.OriginalRegion = ocrItem.Region;
                                row.AddDataCell(columnName, cell, true);
                            }
                        }
                    }
                }
            }

            return cell;
        }

        /// <summary>
        /// For every row holding this column, asks GetNextCellLeft for the cell's left neighbour
        /// and keeps the largest right edge. For example, right edges 120 and 135 give 135. Returns
        /// -1 when no row yields a neighbour.
        /// </summary>
        private int GetPossibleLeftForCell(LineItemDataTable table, string columnName)
        {
            var left = -1;
            foreach (var row in table.Rows)
            {
                var cell = row[columnName];
                if (cell != null)
                {
                    var nextCellLeft = GetNextCellLeft(row, cell);
                    if (nextCellLeft != null)
                    {
                        if (left == -1 || nextCellLeft.Region.Right > left)
                        {
                            left = nextCellLeft.Region.Right;
                        }
                    }
                }
            }

            return left;
        }

        /// <summary>
        /// Mirror of GetPossibleLeftForCell: keeps the smallest left edge among the right
        /// neighbours. For example, 400 and 385 give 385. Returns -1 when none is found.
        /// </summary>
        private int GetPossibleRightForCell(LineItemDataTable table, string columnName)
        {
            var right = -1;
            foreach (var row in table.Rows)
            {
                var cell = row[columnName];
                if (cell != null)
                {
                    var nextCellRight = GetNextCellRight(row, cell);
                    if (nextCellRight != null)
                    {
                        if (right == -1 || nextCellRight.Region.Left < right)
                        {
                            right = nextCellRight.Region.Left;
                        }
                    }
                }
            }

            return right;
        }

        /// <summary>
        /// Pairs each row with the row before it and collects upper rows to fold into the lower
        /// one. The list is built first and applied after the loop over a ToList copy, so rows can
        /// be removed safely.
        /// </summary>
        private void MergeRow(LineItemDataTable table, string descriptionColumn)
        {
            //sucht nach zwei Reihen die ähnlich sind und voneinander getrennt wurden.
            LineItemDataRow previousRow = null;
            var removedRows = new Dictionary<LineItemDataRow, LineItemDataRow>();
            foreach (var row in table.Rows.ToList())
            {
                if (previousRow != null)
                {
                    var currentCell = row[descriptionColumn];
                    var previousCell = previousRow[descriptionColumn];
                    if (currentCell == null || previousCell == null)
                    {
                        previousRow = row;
                        continue;
                    }
                    // A pair qualifies only when the lower row has an EUR cell and the upper row
                    // has none. A row accepted as the lower partner therefore has EUR and can
                    // never become an upper partner, so no row is both removed and merged into.
                    var column1 = row["EUR"];
                    var column2 = previousRow["EUR"];
                    if (column1 == null)
                    {
                        previousRow = row;
                        continue;
                    }
                    //die vorherige Reihe hat schon eine Summe. dann ist es wahrscheinlich die nächste richtige Reihe und wir müssen hier nichts machen
                    if (column2 != null)
                    {
                        previousRow = row;
                        continue;
                    }

                    var hasOtherCellsInPrevious = false;
                    //sucht also nach anderen Zellen außer die Beschreibungszelle in der vorherigen Reihe
                    foreach (var previousCellL in previousRow.LinkedDataCells)
                    {
                        if (previousCellL.ParentColumn.ColumnName != descriptionColumn && !string.IsNullOrEmpty(previousCellL.Text))
                        {
                            if (row[previousCellL.ParentColumn.ColumnName] != null && !string.IsNullOrEmpty(row[previousCellL.ParentColumn.ColumnName].Text))
                            {
                                hasOtherCellsInPrevious = true;
                            }
                        }
                    }
                    foreach (var currentCellL in row.LinkedDataCells)
                    {
                        if (currentCellL.ParentColumn.ColumnName != descriptionColumn && !string.IsNullOrEmpty(currentCellL.Text))
                        {
                            if (previousRow[currentCellL.ParentColumn.ColumnName] != null && !string.IsNullOrEmpty(previousRow[currentCellL.ParentColumn.ColumnName].Text))
                            {
                                hasOtherCellsInPrevious = true;
                            }
                        }
                    }
                    if (hasOtherCellsInPrevious)
                    {
                        previousRow = row;
                        continue;
                    }

                    removedRows.Add(previousRow, row);
                }

                previousRow = row;
            }

            foreach (var removedRow in removedRows)
            {
                // The cells are copied out before the row's list is cleared and the row is
                // removed, so they can still be moved.
                var cellsToMove = removedRow.Key.LinkedDataCells.ToList();
                removedRow.Key.LinkedDataCells.Clear();
                table.Rows.Remove(removedRow.Key);
                foreach (var currentCellL in cellsToMove)
                {
                    if (currentCellL.ParentColumn.ColumnName == descriptionColumn)
                    {
                        // The removed row sat above, so its text comes first, then a line break.
                        // The result is "upper text" + NewLine + "lower text", like the inner
                        // items, which list the upper ones first.
                        var currentText = currentCellL.Text;
                        currentText += Environment.NewLine;
                        currentText += removedRow.Value[descriptionColumn].Text;
                        var newInnerItems = new List<OcrItem>();
                        newInnerItems.AddRange(currentCellL.LinkedOcrItem.InnerItems);
                        newInnerItems.AddRange(removedRow.Value[descriptionColumn].LinkedOcrItem.InnerItems);
                        OcrItem item = new OcrItem();
                        // Line and page come from the upper cell. The region is the union of all
                        // inner items, upper first, and is left unset when there are none.
                        item.Line = currentCellL.Line;
                        item.Page = currentCellL.Page;
                        item.InnerItems = newInnerItems;
                        if (newInnerItems.Any())
                            item.Region = newInnerItems.First().Region.ConnectRectangles(newInnerItems.Select(c => c.Region));
                        item.Text = currentText;
                        item.Recognized = true;
                        // The merged item and text replace the lower row's description, so the
                        // lower row keeps its own EUR and other cells.
                        removedRow.Value[descriptionColumn].LinkedOcrItem = item;
                        removedRow.Value[descriptionColumn].Text = currentText;
                    }
                    else
                    {
                        // Every non-description cell of the removed row is added to the lower row
                        // under the same column name.
                        removedRow.Value.AddDataCell(currentCellL.ParentColumn.ColumnName, currentCellL, true);
                    }
                }
            }

        }
        /// <summary>
        /// Prefixes the cell with every unflagged OCR item on its line that lies fully left of the
        /// cell, starts right of leftBorder and overlaps no cell of the row. A leftBorder of -1, as
        /// returned by GetPossibleLeftForCell when nothing is found, admits any item whose left
        /// edge is 0 or more.
        /// </summary>
        private void FillCellLeft(LineItemDataCell cellToFill, LineItemDataCell nextCellLeft, int leftBorder)
        {
            if (cellToFill != null)
            {
                //das file oft sehr unzuverlässig vom Patter. scheint so besser zu funktionieren
                var ocrResult = OcrResults.GetPage(cellToFill.Page);
                if (ocrResult != null)
                {
                    var line = ocrResult.GetLine(cellToFill.Line);
                    if (line != null)
                    {
                        var ocrItem = line.InnerItems.Where(c =>
                               !c.Recognized && c.Region.Right < cellToFill.Region.Left &&
                               c.Region.Left > leftBorder && !cellToFill.ParentRow.LinkedDataCells.Any(x => x.Region.IntersectsWith(c.Region))).ToList();


                        if (ocrItem.Any())
                        {
                            // The first item, cloned, is the base. The loop skips it by reference
                            // and joins clones of the others in list order.
                            var newCellOcrItem = ocrItem.First().Clone();

                            foreach (var nextOcrItem in ocrItem)
                            {
                                if (nextOcrItem == ocrItem.First())
                                    continue;

                                newCellOcrItem.Join(nextOcrItem.Clone());
                            }

                            var cellToFillOcrItemClone = cellToFill.LinkedOcrItem.Clone();

                            newCellOcrItem = newCellOcrItem.Clone();
                            // The cell's own item is joined last, so the collected text comes
                            // before the cell's text. Text, linked item and region are then all
                            // taken from the joined item.
                            newCellOcrItem.Join(cellToFillOcrItemClone);

                            var text = newCellOcrItem.Text;

                            cellToFill.LinkedOcrItem = newCellOcrItem;
                            cellToFill.Region = newCellOcrItem.Region.ConnectRectangles(cellToFill.LinkedOcrItem.InnerItems.Select(c => c.Region));
                            cellToFill.Text = text;
                        }
                    }
                }
            }
        }
    }
}
