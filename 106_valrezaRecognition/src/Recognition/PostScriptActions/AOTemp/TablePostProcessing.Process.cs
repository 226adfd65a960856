using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Recognition.PostScriptActions;

namespace valreza.Recognition.Recognition.PostScriptActions.AOTemp
{
    /// <summary>
    /// The run of the table post-processing and the helpers its other parts call: labels from any page, the stop
    /// page, amount and star corrections, and part numbers written into the text column.
    /// </summary>
    public partial class TablePostProcessing : PostScriptActionBase
    {
        /// <summary>
        /// Runs after the script: cleans the painting (Lackierung) and ancillary-cost (Nebenkosten) tables of the report.
        /// </summary>
        public override void Process()
        {
            if (Results?.DataTables == null || OcrResults == null)
                return;

            ProcessLackierung();
            ProcessNebenkosten();
        }

        /// <summary>
        /// The result of the field on the first page (in page order) that has one, else null.
        /// </summary>
        private RecognitionResult GetFromAnyPage(string fieldName)
        {
            if (Results?.PageResults == null)
                return null;

            foreach (var page in Results.PageResults.OrderBy(c => c.Key))
            {
                if (page.Value != null && page.Value.TryGetValue(fieldName, out RecognitionResult result) && result != null)
                    return result;
            }

            return null;
        }

        /// <summary>
        /// The first page after the first one that repeats the report (a possible duplicate, as the invoice
        /// classifier judges it): rows from there on are not part of the report. -1 when there is none.
        /// The stop is artificial when the summary (ESK) page comes later, so rows up to it are still kept.
        /// </summary>
        private int GetPageToStop(out bool artificialStop)
        {
            artificialStop = false;
            if (OcrResults == null || Results == null)
                return -1;

            foreach (var reader in OcrResults.OcrPages.Skip(1))
            {
                string normalizedPage = reader.FullText.ToLower().Replace(" ", "").RemoveSpecialChars(true);
                if (InvoiceClassifier.CheckIfIsPossibleDuplicate(reader, Results, normalizedPage))
                {
                    artificialStop = GetEskPage(OcrResults, Results) > reader.Page;
                    return reader.Page;
                }
            }

            return -1;
        }

        /// <summary>
        /// Mends the usual misreadings of an amount: spaces inside the number ("1 234,56") and the letter O
        /// for a zero ("1O5,00"). The text is changed only when the result is an amount with two decimals.
        /// </summary>
        private void CorrectAmountCell(LineItemDataCell cell)
        {
            if (cell == null || string.IsNullOrEmpty(cell.Text))
                return;

            string text = cell.Text.Trim();
            string corrected = Regex.Replace(text, @"(?<=[\d.,])\s+(?=[\d.,])", "");
            corrected = Regex.Replace(corrected, @"(?<=[\d.,])[oO]|[oO](?=[\d.,])", "0");
            if (corrected != cell.Text && Regex.IsMatch(corrected.Trim('*'), @"^-?\d{1,3}(\.?\d{3})*,\d{2}-?$"))
            {
                cell.Text = corrected;
            }
        }

        /// <summary>
        /// A star printed just left of the cell on its line (top aligned, within two cell heights, not part of
        /// another cell) is joined to the cell, which then starts with "*".
        /// </summary>
        private void FindStarCellLeft(LineItemDataCell cell, LineItemDataRow row)
        {
            if (cell == null || string.IsNullOrEmpty(cell.Text) || cell.Text.StartsWith("*") || cell.Page <= 0 || cell.LinkedOcrItem == null)
                return;

            var page = OcrResults?.GetPage(cell.Page);
            if (page?.Words == null)
                return;

            var star = page.Words.FirstOrDefault(c => c.Text == "*" && !c.Recognized &&
                c.Region.Top.IsSimilar(cell.Region.Top, cell.Region.Height / 2) &&
                c.Region.Right < cell.Region.Left && c.Region.Right.IsSimilar(cell.Region.Left, cell.Region.Height * 2) &&
                !row.LinkedDataCells.Any(x => x.Region.IntersectsWith(c.Region)));
            if (star == null)
                return;

            var newElement = star.Clone(false);
            newElement.Join(cell.LinkedOcrItem.Clone(false));
            string text = "*" + cell.Text;
            cell.LinkedOcrItem = newElement;
            cell.Text = text;
            cell.Region = newElement.Region.ConnectRectangles(newElement.InnerItems.Select(c => c.Region));
        }

        /// <summary>
        /// For rows without a number cell whose text cell starts with a part number ("1234567 STOSSFAENGER"),
        /// the number is moved into the number column and the text keeps the rest.
        /// </summary>
        private void FindNumberTextCombination(LineItemDataTable table, string numberColumn, string textColumn)
        {
            if (table == null)
                return;

            foreach (LineItemDataRow row in table.Rows.ToList())
            {
                var textCell = row[textColumn];
                if (textCell == null || string.IsNullOrEmpty(textCell.Text) || row[numberColumn] != null)
                    continue;

                Match match = Regex.Match(textCell.Text.Trim(), @"^([A-Z0-9]*\d[A-Z0-9\-\.]{3,})\s+(\D.*)$");
                if (!match.Success)
                    continue;

                if (table.Columns[numberColumn] == null)
                    table.Columns.Add(numberColumn);
                row.AddDataCell(numberColumn, match.Groups[1].Value, textCell.Region, false, textCell.Page, true);
                textCell.Text = match.Groups[2].Value;
            }
        }
    }
}
