using System;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Extensions;
using System.Drawing;
using System.Text.RegularExpressions;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Recognition.LineItems.LineItemRules;

namespace valreza.Recognition.Recognition.PostScriptActions.AOTemp
{
    public partial class TablePostProcessing : valreza.Recognition.PostScriptActions.PostScriptActionBase
    {

        private bool IsAmountEmpty(LineItemDataRow row)
        {
            var cellAmount = row["EUR"];

            if (cellAmount == null || string.IsNullOrEmpty(cellAmount.Text))
                return true;
            else
                return false;
        }

        private bool IsAmountCorrupt(LineItemDataRow row)
        {
            var cellAmount = row["EUR"];

            // An amount counts as corrupt when it is missing, has no linked OCR item, or its OCR
            // text holds neither a comma nor a point, so a value read without a decimal separator
            // is treated like a missing one.
            if (cellAmount == null || string.IsNullOrEmpty(cellAmount.Text) || cellAmount.LinkedOcrItem == null || !Regex.IsMatch(cellAmount.LinkedOcrItem.Text, @"[,.]"))
                return true;
            else
                return false;
        }

        private bool MustRemoveRowWithEmptyAmount(LineItemDataRow row, out bool forceRemove, string columnToCheckForEmptiness = null, string textColumn = null)
        {
            forceRemove = false;
            //MDO-537: If the text column is empty we take the value from the nextline and so we have no decimal point
            if (!string.IsNullOrEmpty(textColumn) && row[textColumn] == null && !IsAmountEmpty(row) && IsAmountCorrupt(row))
            {
                forceRemove = true;
                return true;
            }
            else if (!IsAmountEmpty(row) && Regex.IsMatch(row["EUR"].Text, @"^\d{5,15}$")
                && ocrResults != null && ocrResults.OcrPlugin.GetType() == typeof(valreza.AF.Common.PageOcr.QuickPdfLibrary.QuickPdfLibraryPlugin))
            {
                forceRemove = true;
                return true;
            }
            else if (!IsAmountEmpty(row) && Regex.IsMatch(row["EUR"].Text, @"^\d{4}$")
                && row.DataTable.Rows.Count(c => c.Page == row.Page) == 1)
            {
                forceRemove = true;
                return true;
            }
            // The footer checks apply only to the last row of its page; a corrupt amount on an
            // earlier row falls through to the later rules.
            if (IsAmountCorrupt(row) && !row.DataTable.Rows.Any(c => c.Page == row.Page && c.Index > row.Index))
            {
                var page = OcrResults.GetPage(row.Page);
                //Wenn die leere Zeile auf die letzten 20% der Seite liegt gibt es eine 99% Wahrscheinlichkeit,
                //dass es eine Fusszeile ist.
                if (page != null && row.Region(row.Page).Bottom > (page.ImageHeight - page.ImageHeight / 5))
                    return true;

                if (page != null && ocrResults != null && ocrResults.OcrPlugin.GetType() == typeof(valreza.AF.Common.PageOcr.QuickPdfLibrary.QuickPdfLibraryPlugin))
                    return true;

            }

            /* MDO-1630
             *Wenn die Position nichtmal einen Wert in der ersten Spalte hat, ist das fast immer
             * das Ergebnis einer querliegenden Tabelle. Das Abschneiden solcher Zeilen ist
             * meist der effektivste Weg.
             */
            if (!string.IsNullOrEmpty(columnToCheckForEmptiness) && row.DataTable.Columns[columnToCheckForEmptiness] != null && row[columnToCheckForEmptiness] == null
                && IsAmountCorrupt(row))//MDO-2721 - Check Amount
            {
                return true;
            }
            /* MDO-1630
             * Das ist eine Geschmackssache - wenn kein Amount gefunden wurde, aber die erste Spalte
             * nach ArtikelNr aussieht, gehen wir davon aus, dass es vermutlich einfach nicht 
             * gelesen werden konnte.
             * Das Ganze ist aber nicht verlässlich, weil bei normalen Tabellen die Spalte die die ArtikelNr
             * enthält auch versehentlich Anmerkungen enthalten kann, die ebenfalls wie Artikelnummern aussehen,
             * aber eigentlich Mengen oder Preise sind und das dann sehr verwirrend ist.
             */
            else if (!string.IsNullOrEmpty(columnToCheckForEmptiness) && row.DataTable.Columns[columnToCheckForEmptiness] != null && row[columnToCheckForEmptiness] != null
                && IsAmountEmpty(row) && Regex.IsMatch(row[columnToCheckForEmptiness].Text, @"^(D-)?\d{5}$"))
            {
                return true;
            }

            // Rows mentioning SIEHE or EINZELTEILE are kept even when they lie in the bottom fifth
            // of the page.
            if (IsAmountEmpty(row))
            {
                if (row.ToString().Contains("SIEHE"))
                    return false;

                //MDO-4661 - Not remove row containing EINZELTEILE because EUR could be empty
                if (row.ToString().Replace(" ", "").Contains("EINZELTEILE"))
                    return false;

                /* MDO-1633: 
                   Wenn die Zeile auf die letzten 20% der Seite liegt gibt es eine 99% Wahrscheinlichkeit,
                   dass es eine Fusszeile ist. */
                var page = OcrResults.GetPage(row.Page);
                if (page != null && row.Region(row.Page).Bottom > (page.ImageHeight - page.ImageHeight / 5))
                    return true;

            }

            return false;
        }

        /// <summary>
        /// Appends the following wrapped OCR lines to the cell's text, one line at a time, and
        /// stops at the first line that fails any check; lines already appended stay.
        /// </summary>
        private void FillTextCell(LineItemDataRow row, string columnName)
        {
            if (row == null)
                return;

            LineItemDataCell cell = row[columnName];

            if (cell == null)
                return;

            if (cell.LinkedOcrItem == null)
                return;

            if (cell.LinkedOcrItem.InnerItems == null)
                return;

            var lines = cell.LinkedOcrItem.InnerItems.Select(c => c.Line).Distinct().ToList();
            if (lines.Count == 0)
                return;

            var page = OcrResults.GetPage(row.Page);
            if (page == null)
                return;

            var next = row.DataTable.Rows.FirstOrDefault(c => c.Index == row.Index + 1 && row.Page == c.Page);

            bool isLast = next == null;

            LineItemDataCell nextCellSameLine = GetNextCellRight(row, cell);
            // Without a cell to the right, the limit is the cell's right edge plus one cell
            // height, e.g. Right 400 and Height 20 give 420.
            int maxLeftForRegion = nextCellSameLine != null ? nextCellSameLine.Region.Left : cell.Region.Right + cell.Region.Height;

            // The first candidate line is the one right after the highest OCR line the cell
            // already covers; lines are scanned up to the next row's first line on the same page,
            // or to the end of the page for the last row.
            int startLine = lines.Max() + 1;
            int upperMax = page.NumberofLines + 1;

            if (next != null)
            {
                upperMax = next.FirstLine;
            }

            if (upperMax < startLine)
                return;

            for (int i = startLine; i < upperMax; i++)
            {
                var l = page.GetLine(i);

                if (l == null)
                    return;

                // A line that starts left of the cell, or that reaches past the next cell's left
                // edge, belongs to other columns and ends the wrap.
                if (l.InnerItems.Any(c => c.Region.Left < cell.Region.Left))
                {
                    return;
                }

                if (nextCellSameLine != null && l.InnerItems.Any(c => c.Region.Right > maxLeftForRegion))
                {
                    return;
                }               

                // The subtotal pattern is used with its carry-over alternative removed, so only
                // subtotal lines stop the wrap here.
                if (Regex.IsMatch(l.Text, TotalAmountSumRule.zwischenSumme.Replace(@"|(UE|Ü|U|L)(P|B)E?RTRAG", ""), RegexOptions.IgnoreCase))
                {
                    return;
                }

                //OcrItem schon erkannt - dort sollte dieser Zeilenumbruch eigentlich nicht denoch auftreten, weil 
                //wir stets nach Möglichkeit versuchen die OcrItems so aufzuteilen, dass es zumindest pro Feld zu keine Zeilenumbrüche kommt.
                //Tritt dieser Fall doch netsprechend auf, liegt offensichtlich in der Datenextraktion ein Problem vor.
                if (l.InnerItems.Any(c => c.Recognized))
                {
                    return;
                }

                if (l.Text.ToLower().Contains("zeitkosten"))
                {
                    return;
                }

                if (l.Text.ToLower().Contains("lackier-"))
                {
                    return;
                }

                if (l.Text.ToLower().Contains("zeitvorgaben"))
                {
                    return;
                }

                var nextLineClosestItem = l.InnerItems.FirstOrDefault(c => c.Region.Left.IsSimilar(cell.Region.Left, c.Region.Height));                

                // For the last row on a page every item of the line must lie between the cell's
                // left edge and the right limit.
                if (isLast)
                {
                    if (l.InnerItems.Any(c => c.Region.Right < cell.Region.Left || c.Region.Left > maxLeftForRegion))
                    {
                        return;
                    }

                }

                // A line whose items do not start near the cell's left edge adds nothing but does
                // not stop the loop.
                if (nextLineClosestItem != null)
                {
                    //Probiere alle OcrItems in der nächsten Zeile zu finden, die noch weiter rechts gehen, als der OcrItem der gefunden wurde
                    var fill = nextLineClosestItem.FillRight(page, Math.Max(cell.Region.Right, maxLeftForRegion));

                    // The existing OCR item is cloned and joined with the new line, and the cell
                    // is given the joined item and the combined text.
                    var textOcrItem = cell.LinkedOcrItem.Clone(false);

                    textOcrItem.Join(fill);                                        
                   
                    //Text mit neuem Newline ergänzen
                    var text = cell.Text + Environment.NewLine + fill.Text;
                    
                    cell.LinkedOcrItem = textOcrItem;
                    cell.Text = text;
                    // The region is recomputed from the joined item's inner items, so it grows to
                    // cover the appended line.
                    cell.Region = textOcrItem.Region.ConnectRectangles(cell.LinkedOcrItem.InnerItems.Select(c => c.Region));
                }
            }
        }
    }
}
