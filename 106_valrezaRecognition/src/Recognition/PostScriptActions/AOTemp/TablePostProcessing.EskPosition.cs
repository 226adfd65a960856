/*
 * Extends table post-processing in two ways: a line-item cell can be widened by absorbing nearby
 * OCR words, and a row can be tested for whether it lies below the "Schlusskalkulation" result or
 * below the sub-types of a given Endsummenkalkulation. FillCellLeftAndRight loads the cell's OCR
 * page. It either extends a multi-line cell through FillSentenceRightForMultiLineItem, or joins
 * free words to its right and then possibly one aligned word to its left. The static helpers scan
 * OcrPages with the RecognitionResultSet, and IsBelowEsk delegates to IsBelow for each calculation
 * part.
 */
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Recognition.LineItems;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.PostScriptActions;
using valreza.Recognition.Recognition.Analyzer;
using System;
using System.Data;
using System.Drawing;
using System.Linq;

namespace valreza.Recognition.Recognition.PostScriptActions.AOTemp
{
    public partial class TablePostProcessing : PostScriptActionBase
    {
        /// <summary>
        /// Changes cellToFill in place by replacing its LinkedOcrItem, Text and Region; nothing
        /// happens when the cell is null or its page has no OCR. maxRight is used only on the
        /// multi-line path.
        /// </summary>
        private void FillCellLeftAndRight(LineItemDataCell cellToFill, LineItemDataCell nextCellRight, LineItemDataCell nextCellLeft, RecognitionResult labelForFillToLeft, int maxRight)
        {
            if (cellToFill != null)
            {
                SinglePageResultReader ocr = OcrResults.GetPage(cellToFill.Page);
                if (ocr != null)
                {

                    // A cell whose text contains a line break spans several OCR lines, so the
                    // single-line search below cannot apply; its region is rebuilt from the new
                    // item's inner items.
                    if (cellToFill.Text.Contains(Environment.NewLine))
                    {
                        OcrItem ocrForCell = cellToFill.LinkedOcrItem.FillSentenceRightForMultiLineItem(ocr, maxRight, cellToFill.Text);
                        cellToFill.LinkedOcrItem = ocrForCell;
                        cellToFill.Region = ocrForCell.Region.ConnectRectangles(cellToFill.LinkedOcrItem.InnerItems.Select(c => c.Region));
                    }
                    else
                    {
                        var rowItem = ocr.GetLine(cellToFill.Line);
                        if (rowItem != null)
                        {
                            // A candidate word must be unrecognized, start right of the cell near
                            // its right edge (tolerance is twice the cell height, e.g. 40 for a
                            // height of 20), and overlap no cell already in the row.
                            var freeOcrItem = rowItem.InnerItems.FirstOrDefault(c => !c.Recognized && c.Region.Left > cellToFill.Region.Right && c.Region.Left.IsSimilar(cellToFill.Region.Right, cellToFill.Region.Height * 2) && !cellToFill.ParentRow.LinkedDataCells.Any(x => x.Region.IntersectsWith(c.Region)));
                            // Fallback used only when both neighbours are given and the left
                            // neighbour starts before the cell's right edge; a free word then
                            // qualifies if it lies between the cell and the right neighbour.
                            if (freeOcrItem == null && nextCellRight != null && nextCellLeft != null && nextCellLeft.Region.Left < cellToFill.Region.Right)
                            {
                                freeOcrItem = rowItem.InnerItems.FirstOrDefault(c => !c.Recognized && c.Region.Left > cellToFill.Region.Right && 
                                                                                     c.Region.Right < nextCellRight.Region.Left &&
                                                                                     rowItem.InnerItems.Count(x => c.Recognized && x.Region.Left > c.Region.Right && x.Region.Left > cellToFill.Region.Right) == 0 &&
                                                                                     !cellToFill.ParentRow.LinkedDataCells.Any(x => x.Region.IntersectsWith(c.Region)));                                
                            }
                            // Each join moves the cell's right edge, so every new search is
                            // relative to the grown region; the loop ends once no free word lies
                            // near the new edge. Joined texts are separated by a single space.
                            while (freeOcrItem != null)
                            {
                                // The join goes into a clone, not into the linked item itself.
                                OcrItem joinedOcr = cellToFill.LinkedOcrItem.Clone(false);
                                joinedOcr.Join(freeOcrItem);
                                string joinedText = cellToFill.Text + " " + freeOcrItem.Text;
                                
                                cellToFill.LinkedOcrItem = joinedOcr;
                                cellToFill.Text = joinedText;
                                cellToFill.Region = joinedOcr.Region.ConnectRectangles(cellToFill.LinkedOcrItem.InnerItems.Select(c => c.Region));
                                freeOcrItem = rowItem.InnerItems.FirstOrDefault(c => !c.Recognized && c.Region.Left > cellToFill.Region.Right && c.Region.Left.IsSimilar(cellToFill.Region.Right, cellToFill.Region.Height * 2
                                    ) && !cellToFill.ParentRow.LinkedDataCells.Any(x => x.Region.IntersectsWith(c.Region)));
                            }

                            // With a label, at most one free word left of the cell is prepended,
                            // unlike the repeated joins on the right. Its left edge must line up
                            // with the label's left edge within one cell height.
                            if (labelForFillToLeft != null && cellToFill != null)
                            {
                                freeOcrItem = rowItem.InnerItems.FirstOrDefault(c => !c.Recognized && c.Region.Right < cellToFill.Region.Left && 
                                                                                     c.Region.Left.IsSimilar(labelForFillToLeft.Region.Left, cellToFill.Region.Height) && 
                                                                                     !cellToFill.ParentRow.LinkedDataCells.Any(x => x.Region.IntersectsWith(c.Region)));
                                if (freeOcrItem != null)
                                {
                                    OcrItem existingOcrItem = cellToFill.LinkedOcrItem.Clone(false);
                                    freeOcrItem = freeOcrItem.Clone(false);
                                    // The existing item is joined into the left word. The cell
                                    // text is then read from the joined item, not concatenated as
                                    // on the right side.
                                    freeOcrItem.Join(existingOcrItem);
                                    string joinedText = freeOcrItem.Text;
                                    
                                    cellToFill.LinkedOcrItem = freeOcrItem;
                                    cellToFill.Text = joinedText;
                                    cellToFill.Region = freeOcrItem.Region.ConnectRectangles(cellToFill.LinkedOcrItem.InnerItems.Select(c => c.Region));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first page, in OcrPages order, that has a "Schlusskalkulation" result, or -1
        /// when no page has one.
        /// </summary>
        public static int GetEskPage(MultiPageResultReader reader, RecognitionResultSet results)
        {
            foreach (var ocr in reader.OcrPages)
            {
                var eskResult = results.GetResult("Schlusskalkulation", ocr.Page);
                if (eskResult != null)
                    return ocr.Page;
            }

            return -1;
        }

        /// <summary>
        /// With calc, the row counts as below when any part places it at or after a sub-type line.
        /// Without calc, it counts as below when the result on its page starts above it. If neither
        /// test matches, the duplicate test on earlier pages is still tried.
        /// </summary>
        public static bool IsBelowEsk(LineItemDataRow row, RecognitionResultSet results, MultiPageResultReader reader, Endsummenkalkulation calc = null)
        {
            if (calc != null)
            {

                // The first part that matches returns at once, so later parts are not evaluated.
                if(IsBelow(calc.Ersatzteile, row, reader))
                {
                    return true;
                }

                if (IsBelow(calc.Nebenkosten, row, reader))
                {
                    return true;
                }

                if (IsBelow(calc.Lackierung, row, reader))
                {
                    return true;
                }

                if (IsBelow(calc.Arbeitslohn, row, reader))
                {
                    return true;
                }
            }
            else
            {
                var eskResult = results.GetResult("Schlusskalkulation", row.Page);               
                if (eskResult != null)
                {
                    // Only the tops are compared: a result starting above the row's top on the
                    // same page is enough.
                    if (eskResult.Region.Top < row.Region(row.Page).Top)
                        return true;
                }
            }
            // Set when any page numbered before the row's page carries the result; the row's own
            // page and later pages are ignored.
            bool hasEskPage = false;
            foreach (var item in reader.OcrPages)
            {
                if (item.Page < row.Page)
                {
                    var eskResult = results.GetResult("Schlusskalkulation", item.Page);
                    if (eskResult != null)
                        hasEskPage = true;
                }
            }

            if (hasEskPage)
            {
                // The page text is lower-cased and stripped of spaces and special characters
                // before being passed to the duplicate check, whose answer decides this last case.
                string normalizedPage = reader.GetPage(row.Page).FullText.ToLower().Replace(" ", "").RemoveSpecialChars(true);
                if (InvoiceClassifier.CheckIfIsPossibleDuplicate(reader.GetPage(row.Page), results, normalizedPage))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Null, invalid, or sub-types without positive Page and Line or without a resolvable OCR
        /// line give false. Example: if a sub-type's fetched line has LineIndex 12, a row on that
        /// page with FirstLine 12 or more returns true, while a row on a later page returns false.
        /// </summary>
        public static bool IsBelow(Kalkulationstyp kalkulationstyp, LineItemDataRow row, MultiPageResultReader ocrResults)
        {
            if (kalkulationstyp == null)
                return false;
            if (!kalkulationstyp.Valid)
                return false;

            if (kalkulationstyp.Untertypen != null)
            {
                foreach (var u in kalkulationstyp.Untertypen)
                {
                    if (u.Page > 0 && u.Line > 0)
                    {
                        var ocr = ocrResults.GetPage(u.Page);
                        if (ocr != null)
                        {
                            var line = ocr.GetLine(u.Line);
                            if (line != null)
                            {
                                if (row.Page == u.Page && row.FirstLine >= line.LineIndex)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }
    }

}
