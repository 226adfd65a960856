/*
 * Widens the OCR items of a recognized line-item row so that cells allowed to span several lines
 * take in the text below them, then writes the changed items back into the row's cells.
 * FillMultiLineCells walks the page line by line from the row's top line. For each relevant cell
 * it asks a MultiLineOcrItemExtender to expand the item within a size limit, taken from the
 * trained cell region or from the container's per-column maxima. From the row's bottom line on, it
 * may check the row area for unknown OCR items and stop if it finds any. SetNewCellResults copies
 * accepted items into the cells and normalizes their text again; the row's items are flagged
 * recognized while this runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.LineItems;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Recognition.LineItems;
using Ninject;

namespace valreza.Learning.Core.Services.LineItems.Recognition
{
    public class MultiLineRowExtender
    {
        /// <summary>
        /// Used only by SetNewCellResults, to normalize the text of a cell whose item was replaced.
        /// </summary>
        readonly NormalizationHelperForTraining _normalizationHelperForTraining;
        private static readonly ILog _log = LogManager.GetLogger(typeof(MultiLineRowExtender));

        /// <summary>
        /// Construct a new <see cref="MultiLineRowExtender"/>
        /// </summary>
        public MultiLineRowExtender()
        {
            // Resolved from the shared Ninject kernel, which must be able to supply an
            // INormalizationService when this class is constructed.
            INormalizationService normalizationService = IoC_Kernel.Kernel.Instance.Get<INormalizationService>();

            _normalizationHelperForTraining = new NormalizationHelperForTraining(normalizationService);
        }

        /// <summary>
        /// Fills the cells which are marked as multiline. If they have spare space, they will be extended
        /// It will look for free cells and will mark it as multiline together with more data.
        /// </summary>
        /// <param name="rowResult">The row-result to fill the multiline columns for.</param>
        /// <param name="reader">The OCR results for the page.</param>
        public void FillMultiLineCells(LearningRowResult2 rowResult, SinglePageResultReader reader,
            LineItemInformationContainer informationContainer, LineItemTable lineItemTable,
            TrainedLineItem trainedLineItem,
            int lineCountMaxByFollowingRow = int.MaxValue)
        {
            if (rowResult == null) throw new ArgumentNullException("rowResult");
            try
            {
                // Marks every current cell item of the row as recognized before any expansion; the
                // finally block sets the flag back to false, also when an exception escapes.
                SetRecognizedStateHelper.SetRecognizedState(rowResult, true);

                MultiLineOcrItemExtender multiLineOcrItemExtender = new MultiLineOcrItemExtender(reader);
                

                // Becomes true once any line finishes without breaking; only then is an
                // unknown-item result left by the loop filled after it.
                bool allOfThem = false;              

                // The lines to scan are capped by the lines left on the page and by the caller's
                // limit, and at least one line is always tried. For example, 40 page lines with
                // TopLine 38 and no limit give 2, while TopLine 40 gives 0, which is raised to 1.
                int maxLineToRead = Math.Min(reader.NumberofLines - rowResult.TopLine, lineCountMaxByFollowingRow);
                maxLineToRead = Math.Max(maxLineToRead, 1);

                for (int line = 0; line < maxLineToRead; line++)
                {
                    // Collects, for this line, each cell's item (expanded or original); the
                    // unknown-item check runs on these.
                    List<OcrItem> resultsForLines = new();
                    bool regionChanged = false;
                    // Holds the extender's result per cell for this line; it is applied to the row
                    // only if the line is not abandoned by the unknown-item check.
                    Dictionary<LearningCellResult2, OcrItem> newCells= new();
                    int lineNumber = rowResult.TopLine + line;
                    // A missing line ends the scan before any cell is touched for it.
                    OcrLine ocrLine = reader.GetLine(lineNumber);
                    if (ocrLine == null)
                    {
                        break;
                    }
                    foreach (var cellResult in rowResult.CellResultsRelevantForMultiLine)
                    {
                        // Searches the fields of all line-item types for the matching field id. A
                        // null column lifts the AllowMultiLine restriction and skips the width and
                        // height adjustments below.
                        Field column =
                            lineItemTable.Types.SelectMany(c => c.Fields.Values)
                                .FirstOrDefault(c => c.Id == cellResult.FieldId);

                        // hack for the expansion of some readings which would affect undefined cells.
                        OcrItem originalOcrItem = cellResult.OcrItem;

                        // only process the column if they are configured with AllowMultiline ...
                        bool cellResultNeedsMultiLineExtension =
                            (column == null || column.AllowMultiLine) &&
                            // ... and if the column continues in this line, it was multiline
                            originalOcrItem.BottomLine <= ocrLine.LineIndex && lineNumber >= cellResult.OcrItem.BottomLine;

                        // Cells without trained cell data are not expanded and keep their original
                        // item.
                        if (cellResult.TrainedLineItemCellData is TrainedLineItemCellData columnData)
                        {
                            // Amount and date columns always take the container's maximum width,
                            // and so do all columns when the trained item ignores the column width
                            // count.
                            bool optimizeOwnWidth = column != null && (column.IsAmountType() || column.IsDateType());
                            int maxWidth = columnData.Region.Width;
                            if (column != null)
                            {
                                if (trainedLineItem.IgnoreColumnWidthCount || optimizeOwnWidth)
                                {
                                    int maxWidthForColumnAndType =
                                        informationContainer.GetMaxWidthForColumnAndType(column.Id,
                                            rowResult.LineItemTypeId);
                                    // The container's maximum replaces the trained width even when
                                    // it is much larger; going over 1.5 times only adds a warning.
                                    // For example, a trained width of 200 and a maximum of 320
                                    // logs a warning and uses 320.
                                    if (maxWidthForColumnAndType > maxWidth * 1.5)
                                    {
                                        _log.Warn($"Resize Width for {column.DisplayName} from {maxWidth} to {maxWidthForColumnAndType}");
                                    }

                                    maxWidth = maxWidthForColumnAndType;
                                }
                                else
                                {
                                    // Otherwise the trained width gets 15% slack, truncated to an
                                    // int: 200 becomes 230.
                                    maxWidth = (int)(maxWidth * 1.15);
                                }
                            }

                            // Height follows the same scheme: the container maximum under
                            // IgnoreLineCount, and 5% slack otherwise, so 40 becomes 42.
                            int maxHeight = columnData.Region.Height;
                            if (column != null)
                            {
                                if (trainedLineItem.IgnoreLineCount)
                                {
                                    int maxHeightForColumnAndType =
                                        informationContainer.GetMaxHeightForColumnAndType(column.Id,
                                            rowResult.LineItemTypeId);
                                    if (maxHeightForColumnAndType > maxHeight * 1.5)
                                    {
                                        _log.Warn($"Resize Height for {column.DisplayName} from {maxHeight} to {maxHeightForColumnAndType}");
                                    }

                                    maxHeight = maxHeightForColumnAndType;
                                }
                                else
                                {
                                    maxHeight = (int)(maxHeight * 1.05);
                                }
                            }

                            // Items of the row's other cells on the same line as this item are
                            // passed to the extender; when the column is unknown, the filter keeps
                            // every cell on that line, this one included.
                            List<OcrItem> otherExistingOcrItems =
                                rowResult.GetAllLearningCellResults().Where(x =>(column == null || x.FieldId != column.Id) && originalOcrItem.Line == x.OcrItem.Line)
                                    .Select(x => x.OcrItem)
                                    .ToList();

                            // An item from a page other than the reader's is never extended and
                            // keeps the trained height.
                            if (!(originalOcrItem.Page == reader.Page))
                            {
                                maxHeight = columnData.Region.Height;
                                cellResultNeedsMultiLineExtension = false;
                            }
                            
                            OcrItem resultHelper = multiLineOcrItemExtender.ExpandRegion(originalOcrItem,
                                    maxWidth, maxHeight,
                                    cellResultNeedsMultiLineExtension, ocrLine,
                                    otherExistingOcrItems);

                            // Every processed cell gets an entry, changed or not, so
                            // SetNewCellResults sees the whole line.
                            newCells[cellResult] = resultHelper;
                            // Only a changed region sets regionChanged; the old and new regions
                            // are both recorded through RegionRecorder.
                            if (resultHelper.Region != cellResult.OcrItem.Region)
                            {
                                DebugCTTools.WriteLine4Debug("Resized " + cellResult.ColumnName + ": '" +
                                                             cellResult.OcrItem.Text +
                                                             "' to '" + resultHelper.Text + "'", true);

                                RegionRecorder.Instance.Record("Debug", cellResult.OcrItem.Page, cellResult.OcrItem.Line,
                                    cellResult.OcrItem.Region, "LineItems", "ExpandRegion",
                                    "Old Region Value: " + cellResult.OcrItem.Text, Color.Yellow,
                                    trainedLineItem.Id);

                                RegionRecorder.Instance.Record("Info", resultHelper.Page, resultHelper.Line,
                                    resultHelper.Region, "LineItems",
                                    "ExpandRegion",
                                    "Value expanded from " + cellResult.OcrItem.Text + " to " + resultHelper.Text,
                                    Color.Yellow,
                                    trainedLineItem.Id);

                                regionChanged = true;
                                resultsForLines.Add(resultHelper);
                                // Skips the append below, so the original item is not added next
                                // to the expanded one.
                                continue;
                            }
                        }

                        resultsForLines.Add(originalOcrItem);
                    }

                    // From the row's bottom line on, the line's items are checked together before
                    // they are applied.
                    if (lineNumber >= rowResult.BottomLine)
                    {
                        if (!trainedLineItem.AllowUndefinedCells)
                        {
                            // Undefined and static items join the cell items, so the region check
                            // treats them as known content.
                            resultsForLines.AddRange(rowResult.UndefinedResults.Select(item => item.OcrItem));

                            resultsForLines.AddRange(rowResult.StaticResults.Select(item => item.OcrItem));
                            if (resultsForLines.Any())
                            {
                                IRegionForUnknownItemsChecker regionForUnknownItemsChecker =
                                    new RegionForUnknownItemsChecker();
                                // Looks inside the bounding rectangle of all collected items,
                                // between their lowest and highest line, for other OCR items; the
                                // result is stored on the row even when nothing is found.
                                RegionCheckResult regionCheckResult = regionForUnknownItemsChecker.Check(reader,
                                    resultsForLines.ToRectangle(),
                                    resultsForLines.Select(c => c.Region).ToList(), resultsForLines.Min(c => c.MinLine),
                                    resultsForLines.Max(c => c.MaxLine));

                                rowResult.EmptyRegionResult = regionCheckResult;

                                // If anything else lies in that area, the collected items lose
                                // their recognized flag and the scan stops without applying this
                                // line's new cells.
                                if (regionCheckResult.OcrItemsInRegion.Count > 0)
                                {
                                    // set the recognized state of the already inserted cell-results back to false if we reach this point.
                                    foreach (var ocrItem in resultsForLines)
                                    {
                                        ocrItem.Recognized = false;
                                    }

                                    break;
                                }
                            }
                        }


                        allOfThem = true;
                        SetNewCellResults(rowResult.CellResultsRelevantForMultiLine, newCells);
                        
                        if (regionChanged == false && lineNumber > rowResult.BottomLine+1)
                        {
                            break;
                        }
                    }

                    // Every line that is not abandoned applies its items here, including lines
                    // above the bottom line; for lines at or past it, this repeats the call made
                    // just above.
                    allOfThem = true;
                    SetNewCellResults(rowResult.CellResultsRelevantForMultiLine, newCells);
                }
                
                // When the loop stored a check result that found unknown items,
                // FillEmptyRegionResult runs here, provided at least one line completed.
                if (allOfThem && rowResult.EmptyRegionResult != null && rowResult.EmptyRegionResult.OcrItemsInRegion.Count > 0)
                {
                    UndefinedRegionsHelper.FillEmptyRegionResult(rowResult, reader);
                }

                // Set only when no exception occurred.
                rowResult.AreMultiLineColumnsFilled = true;
            }
            finally
            {
                // Runs when no check result was stored, for example when undefined cells are
                // allowed, the bottom line was never reached, or an exception occurred.
                if (rowResult.EmptyRegionResult == null)
                {
                    UndefinedRegionsHelper.FillEmptyRegionResult(rowResult, reader);
                }
                // Clears the flag on the cells' current items, which may be the expanded ones
                // rather than the items flagged at the start.
                SetRecognizedStateHelper.SetRecognizedState(rowResult, false);
            }
        }

        /// <summary>
        /// Copies a line's expanded items into the matching cells; an entry whose key is not found
        /// in the list with == is ignored.
        /// </summary>
        void SetNewCellResults(List<LearningCellResult2> cellResultsRelevantForMultiLine, Dictionary<LearningCellResult2, OcrItem> newCells)
        {
            foreach (var ocrItemPerCell in newCells)
            {
                try
                {
                    LearningCellResult2 cell = cellResultsRelevantForMultiLine
                        .FirstOrDefault(c => c == ocrItemPerCell.Key);
                    
                    if (cell != null)
                    {
                        // An item is written only when either side is null or the text differs, so
                        // an item whose region grew while its text stayed the same is not stored.
                        if (cell.OcrItem == null || ocrItemPerCell.Value == null ||cell.OcrItem.Text != ocrItemPerCell.Value.Text)
                        {
                            cell.OcrItem = ocrItemPerCell.Value;

                            if (cell.OcrItem != null)
                            {
                                // NormalizedText first takes the raw text, and then the normalized
                                // value if normalization changed it.
                                if (cell.NormalizedText != cell.OcrItem.Text)
                                {
                                    cell.NormalizedText = cell.OcrItem.Text;
                                }
                                // normalize new text before setting new values and add normalized values to compare 
                                if (cell.TrainedLineItemCellData is TrainedLineItemCellData cellData)
                                {
                                    var normalizedValue = _normalizationHelperForTraining.ApplyNormalization(cellData, cell.OcrItem.Text);
                                    if (cell.OcrItem.Text != normalizedValue)
                                    {
                                        cell.NormalizedText = normalizedValue;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Errors are logged per cell, so one failing cell does not stop the others.
                    _log.Error(e);
                }
            }
        }
    }
}
