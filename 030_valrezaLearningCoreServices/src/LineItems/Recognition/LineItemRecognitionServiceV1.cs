/*
 * Finds line-item rows on OCR pages and writes them into a LineItemDataTable. ProcessRecognition
 * sorts the trained line items by type and runs a page pass on each page the PageSkipChecker
 * leaves. In that pass, GetRowLearning on each OCR line yields complete and incomplete row
 * candidates, bad rows are pruned and multi-line rows filled. AddBestResultsToTable then adds rows
 * type by type, while CanBuildRow reserves OCR items in a shared list so no item lands in two
 * rows. After all pages, overlapping rows are removed, and incomplete rows near a page top are
 * retried at the bottom of the previous page. Finally cell texts, formats and amounts are
 * corrected.
 */
#pragma warning disable IDE0051,IDE0079, CC0091, CC0022,CC0052,CC0067, CC0004, CC0021 // Property can be made 'readonly'

using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Parser;
using valreza.AF.Common.Tools;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.Services.Recognition;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition.LineItems;
using Ninject;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using Kernel = valreza.AF.Common.IoC_Kernel.Kernel;

namespace valreza.Learning.Core.Services.LineItems.Recognition
{
    public partial class LineItemRecognitionServiceV1 : LineItemRecognitionService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(LineItemRecognitionServiceV1));

        /// <summary>
        /// Runs the page pass with the whole page image as the search region, from (0,0) to the
        /// image width and height.
        /// </summary>
        private LearningRowContainer ProcessPageRecognition(SinglePageResultReader reader, List<TrainedLineItem> trainedLineItems, LineItemFormatContainer formatContainer, LineItemInformationContainer informationContainer, LineItemDataTable dataTable, int clientId, ToleranceSettings toleranceSettings, RecognitionSettings recognitionSettings, LearningRowContainer learningRowContainer = null)
        {
            var searchRegion = new Rectangle(0, 0, reader.ImageWidth, reader.ImageHeight);
            learningRowContainer = this.ProcessPageRecognition(reader, trainedLineItems, formatContainer, informationContainer, dataTable, clientId, searchRegion, learningRowContainer, toleranceSettings, recognitionSettings);
            return learningRowContainer;
        }

        /// <summary>
        /// Order matters here: rows are found first and RemoveBadRows prunes them. Multi-line rows
        /// are then filled only on the surviving complete rows, and only after that are rows
        /// written to the table. The returned container is the same object AddBestResultsToTable
        /// worked on, so incomplete rows it dropped as already used are no longer in it.
        /// </summary>
        private LearningRowContainer ProcessPageRecognition(SinglePageResultReader reader, List<TrainedLineItem> trainedLineItems, LineItemFormatContainer formatContainer, LineItemInformationContainer informationContainer, LineItemDataTable dataTable, int clientId, Rectangle searchRegion, LearningRowContainer learningRowContainer, ToleranceSettings toleranceSettings, RecognitionSettings recognitionSettings)
        {
            learningRowContainer = this.ProcessPageStructureRecognition(reader, searchRegion, trainedLineItems, formatContainer, informationContainer, clientId, toleranceSettings, learningRowContainer);

            _lineItemFieldBoundaryFilter.RemoveBadRows(learningRowContainer, reader.Page, _document);

            this.FillMultiLineRowsIfNotAllreadyDone(reader, dataTable.TableId, informationContainer, learningRowContainer.CompleteRows);

            // A fresh list per page means the item reservation starts empty on each page, so rows
            // are checked only against rows added earlier on the same page.
            var recognizedOcrItems = new List<OcrItem>();
            this.AddBestResultsToTable(learningRowContainer, dataTable, recognitionSettings, recognizedOcrItems);

            return learningRowContainer;
        }

        /// <summary>
        /// Decides whether a row's OCR items are still free and, if so, reserves them. All checks
        /// run before anything is added, so a rejected row leaves recognizedOcrItems unchanged. On
        /// success the items are appended to the caller's list, which is how rows accepted earlier
        /// block later ones in AddCompleteRows and AddBestResultsToTable.
        /// </summary>
        private bool CanBuildRow(LearningRowResult2 learningRowResult, List<OcrItem> recognizedOcrItems)
        {
            var rowOcrItems = new List<OcrItem>();
            // Union also drops equal cell results, so a cell listed in more than one of the three
            // collections is checked once.
            var learningCellResults = learningRowResult.LearningCellResults.Values.Union(learningRowResult.StaticResults).Union(learningRowResult.UndefinedResults).ToList();

            foreach (var learningCellResult in learningCellResults)
            {
                var ocrItem = learningCellResult.OcrItem;
                // For a merged item, any inner item already used by an accepted row rejects this
                // row, even when the merged item itself is new.
                if (ocrItem.InnerItems != null)
                {
                    var otherRow = ocrItem.InnerItems.Where(innerItem => recognizedOcrItems.Contains(innerItem));
                    if (otherRow.Any())
                    {
                        _log.Warn($"CanBuildRow(Page:{learningRowResult.Page} LN:{learningRowResult.TopLine} = Doppeltes OCR Item in einer der anderen Row: {ocrItem})");
                        return false;
                    }
                }

                if (recognizedOcrItems.Contains(ocrItem))
                {
                    _log.Warn($"CanBuildRow(Page:{learningRowResult.Page} LN:{learningRowResult.TopLine} = OCR Item in einer der erkannten Row: {ocrItem})");
                    return false;
                }

                // Two different cell results in this same row that point at the same OCR item
                // reject the row.
                if (rowOcrItems.Contains(ocrItem))
                {
                    _log.Error($"CanBuildRow(Page:{learningRowResult.Page} LN:{learningRowResult.TopLine} = Doppeltes OCR Item in eigener Row: {ocrItem})");
                    return false;
                }

                // Items without a region skip the geometric test. Otherwise, any used item on the
                // same page whose region meets this one within a tolerance of 25 rejects the row,
                // so two rows cannot share page area even when their OCR items differ.
                if (!ocrItem.Region.IsEmpty)
                {
                    // Both branches reject on the same condition; the branch for an attached
                    // debugger first collects the overlapping items into a list.
                    if (Debugger.IsAttached)
                    {
                        var overlapping = recognizedOcrItems.Where(x => !x.Region.IsEmpty && x.Page == ocrItem.Page && x.Region.IntersectsWithTolerance(ocrItem.Region, 25)).ToList();
                        if (overlapping.Any())
                        {
                            _log.Warn($"CanBuildRow(Page:{learningRowResult.Page} LN:{learningRowResult.TopLine} = Überlappende Region für {ocrItem} mit anderer Zeile auf dieser Seite)");
                            return false;
                        }
                    }
                    else
                    {
                        if (recognizedOcrItems.Any(x => !x.Region.IsEmpty && x.Page == ocrItem.Page && x.Region.IntersectsWithTolerance(ocrItem.Region, 25)))
                        {
                            _log.Warn($"CanBuildRow(Page:{learningRowResult.Page} LN:{learningRowResult.TopLine} = Überlappende Region für {ocrItem} mit anderer Zeile auf dieser Seite)");
                            return false;
                        }
                    }
                }

                rowOcrItems.Add(ocrItem);
            }

            // Reservation step: a merged item contributes its inner items, otherwise the item
            // itself is added, so later rows are caught by the inner-item check above as well as
            // by the direct Contains test.
            foreach (var learningRow in learningCellResults)
            {
                if (learningRow.OcrItem.InnerItems != null && learningRow.OcrItem.InnerItems.Count > 0)
                {
                    recognizedOcrItems.AddRange(learningRow.OcrItem.InnerItems);
                }
                else
                {
                    recognizedOcrItems.Add(learningRow.OcrItem);
                }
            }

            recognizedOcrItems.AddRange(learningCellResults.Select(item => item.OcrItem));

            recognizedOcrItems = DistinctItems(recognizedOcrItems);

            return true;
        }

        /// <summary>
        /// Returns a new de-duplicated list when duplicates exist, otherwise the same list
        /// instance. Example: [a, b, a] gives a new list [a, b], while [a, b] comes back as the
        /// identical object.
        /// </summary>
        private static List<OcrItem> DistinctItems(List<OcrItem> recognizedOcrItems)
        {
            var nonDistinctItems = recognizedOcrItems.Distinct().ToList();
            if (recognizedOcrItems.Count != nonDistinctItems.Count)
            {
                recognizedOcrItems = nonDistinctItems;
            }

            return recognizedOcrItems;
        }

        /// <summary>
        /// Writes the chosen rows into dataTable inside one unit of work that is committed at the
        /// end. Complete rows go first, one line-item type at a time in priority order, so a Start
        /// row takes its OCR items before a Data row can claim them. Incomplete rows are considered
        /// afterwards and only when the recognition settings allow them. They then compete for
        /// whatever items are still free in recognizedOcrItems.
        /// </summary>
        private void AddBestResultsToTable(LearningRowContainer ret, LineItemDataTable dataTable, RecognitionSettings recognitionSettings, List<OcrItem> recognizedOcrItems)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork())
            {
                var lineItemTypeService = this.ServiceFactory.Get<ILineItemTypeService>(unitOfWork);
                var lineItemService = this.ServiceFactory.Get<ILineItemService>(unitOfWork);

                // Complete rows whose type id is missing from this list are not added by this
                // loop.
                List<int> lineItemTypeIdsInPriorizedOrder = GetLineItemTypeIdsInPriorizedOrder(dataTable, lineItemTypeService);

                foreach (var lineItemTypeId in lineItemTypeIdsInPriorizedOrder)
                {
                    var completeRows = ret.CompleteRows.Where(row => row.LineItemTypeId == lineItemTypeId).ToList();
                    if (!completeRows.Any())
                    {
                        continue;
                    }

                    AddCompleteRows(dataTable, recognizedOcrItems, lineItemService, lineItemTypeService, completeRows);
                }

                var useNonCompleteLineItems = recognitionSettings.UseNonCompleteLineItems;
                _log.Info($"UseNotCompleteRows={useNonCompleteLineItems}");

                // Diagnostic listing of the incomplete rows, written only when DebugTools reports
                // a developer PC.
                if (DebugTools.IsDeveloperPC())
                {
                    foreach (var row in ret.NotCompleteRows)
                    {
                        _log.InfoFormat("NotCompleteRows for TrainedLineItemId:{0} Results: {1}", row.TrainedLineItemId, string.Join(" ", row.GetAllLearningCellResults().Select(x => x.NormalizedText)));
                    }
                }

                if (useNonCompleteLineItems)
                {
                    // First pass: an incomplete row whose learned or static cells use an item
                    // already in recognizedOcrItems is collected for removal. Its undefined
                    // results are not checked at this point.
                    var ignore = new List<LearningRowResult2>();

                    // Den besten Satz der noch nicht verwendeten nicht-vollständigen Sätze ergänzen
                    foreach (var notCompleteRow in ret.NotCompleteRows)
                    {
                        foreach (var recognizedCell in notCompleteRow.LearningCellResults.Values)
                        {
                            if (recognizedOcrItems.Contains(recognizedCell.OcrItem))
                            {
                                ignore.Add(notCompleteRow);
                                break;
                            }
                        }

                        if (ignore.Contains(notCompleteRow))
                        {
                            continue;
                        }

                        foreach (var recognizedCell in notCompleteRow.StaticResults)
                        {
                            if (recognizedOcrItems.Contains(recognizedCell.OcrItem))
                            {
                                ignore.Add(notCompleteRow);
                                break;
                            }
                        }
                    }

                    // Removal runs after the loop because removing inside the foreach would modify
                    // the list being enumerated, which List<T> rejects with an exception. The
                    // shared container keeps these rows out for any later reader.
                    foreach (var row in ignore)
                    {
                        ret.NotCompleteRows.Remove(row);
                    }

                    // Topmost rows come first. Among rows with the same TopLine, the winner is the
                    // one with more found cells, then greater height, then larger summed widths,
                    // then more undefined results. This order decides which row reserves shared
                    // items first in CanBuildRow.
                    var sortedRows = ret.NotCompleteRows.OrderBy(row => row.TopLine)
                                                        .ThenByDescending(row => row.FoundCellsCount)
                                                        .ThenByDescending(row => row.Region.Height)
                                                        .ThenByDescending(row => row.AddedWidths)
                                                        .ThenByDescending(row => row.UndefinedResults.Count);

                    if (sortedRows.Any())
                    {
                        var list = new List<LearningRowResult2>();

                        foreach (var row in sortedRows)
                        {
                            // A row needs at least three found cells and at least half of its
                            // trained cells. Example: 4 found of 8 trained gives 0.5 and passes,
                            // while 3 of 8 gives 0.375 and is skipped. The double cast keeps 3/8
                            // from becoming the integer 0.
                            if (row.FoundCellsCount <= 2)
                            {
                                continue;
                            }

                            var ratio = row.FoundCellsCount / (double)row.TrainedLineItem.Data.TrainedCells.Count;
                            if (ratio < 0.50)
                            {
                                continue;
                            }

                            // Rows with undefined cells, or with a failed regex on a cell without
                            // description, are excluded.
                            if (row.HasUndefinedCells)
                            {
                                continue;
                            }

                            if (!row.AllRegexesWithoutDescriptionsMatched)
                            {
                                continue;
                            }

                            if (!this.CanUseResultAsRow(lineItemTypeService, row, lineItemService))
                            {
                                continue;
                            }

                            // CanBuildRow is the last filter because it reserves the row's items
                            // on success. Called earlier, it would block items for rows that a
                            // later filter still rejects.
                            if (!this.CanBuildRow(row, recognizedOcrItems))
                            {
                                continue;
                            }

                            list.Add(row);
                        }

                        // Rows are built only after the whole selection, when every reservation
                        // has already been made; the same true flag is passed as for complete
                        // rows.
                        foreach (var row in list)
                        {
                            this.BuildAndAddRow(row, true, dataTable, recognizedOcrItems);
                        }
                    }
                }

                // An exception before this line skips the commit of the changes made through this
                // unit of work.
                unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Builds the type-id order from the types defined for this table: Start, End, Headline,
        /// Footer, BlockData, BlockSum, Data, Undefined, then types whose internal name is the
        /// empty string. The ids 0 and -1 come last, so rows carrying those ids are processed at
        /// the end. Example: Start with id 2 and Data with id 5 gives [2, 5, 0, -1]. Types with any
        /// other internal name are left out.
        /// </summary>
        private static List<int> GetLineItemTypeIdsInPriorizedOrder(LineItemDataTable dataTable, ILineItemTypeService lineItemTypeService)
        {
            List<int> ret = new List<int>();

            var definedLineItemTypes = lineItemTypeService.GetLineItemTypes(dataTable.Id);

            var internalNameOrderByPriority = new List<string> { "Start", "End", "Headline", "Footer", "BlockData", "BlockSum", "Data", "Undefined", string.Empty };

            foreach (var internalName in internalNameOrderByPriority)
            {
                var lineItemTypes = definedLineItemTypes.Where(x => x.InternalName == internalName).ToList();
                foreach (var lineItemType in lineItemTypes)
                {
                    var lineItemTypeId = lineItemType.Id;
                    // Keeps each id once, even if the service returns a type more than once.
                    if (!ret.Contains(lineItemTypeId))
                    {
                        ret.Add(lineItemTypeId);
                    }
                }
            }

            ret.Add(0);
            ret.Add(-1);

            return ret;
        }

        /// <summary>
        /// Works in two passes. The first walks the sorted rows and lets CanBuildRow reserve items,
        /// recording each region in red when refused and in green when accepted. The second builds
        /// the accepted rows. Because reservation happens in the first pass, an accepted row that
        /// is later skipped for UsedAsCompletedRow still keeps its items reserved.
        /// </summary>
        private void AddCompleteRows(LineItemDataTable dataTable, List<OcrItem> recognizedOcrItems, ILineItemService lineItemService, ILineItemTypeService lineItemTypeService, List<LearningRowResult2> completeRows)
        {
            var sortedRows = SortLines(completeRows);

            var rowsAllowedToTake = new List<LearningRowResult2>();
            if (sortedRows.Any())
            {
                foreach (var row in sortedRows)
                {
                    var canBuildRow = this.CanBuildRow(row, recognizedOcrItems);
                    if (!canBuildRow)
                    {
                        var message = string.Format("Vollständige Zeile {0} wurde entfernt", row);
                        DebugCTTools.WriteLine4Debug(message);      // sehr sinnvolle Meldung
                        _log.InfoFormat(message);

                        RegionRecorder.Instance.Record(row.Page, row.Region, "LineItems", "AddCompleteRows=false", Color.Red);
                    }
                    else
                    {
                        RegionRecorder.Instance.Record(row.Page, row.Region, "LineItems", "AddCompleteRows=true", Color.Green);

                        rowsAllowedToTake.Add(row);
                    }
                }
            }

            foreach (var row in rowsAllowedToTake)
            {
                // A row already consumed as a complete row is not added a second time.
                if (row.UsedAsCompletedRow)
                {
                    continue;
                }

                if (!this.CanUseResultAsRow(lineItemTypeService, row, lineItemService))
                {
                    continue;
                }

                this.BuildAndAddRow(row, true, dataTable, recognizedOcrItems);
            }
        }

        /// <summary>
        /// Keeps only rows that found every mandatory cell and matched all regexes of
        /// description-less cells; other rows are dropped, not ranked low. After the first key,
        /// rows are ranked by smaller TopLine, fewer lines without multiline, taller region, more
        /// mandatory undefined results, more undefined results, and larger summed widths.
        /// </summary>
        private static IList<LearningRowResult2> SortLines(List<LearningRowResult2> completeRows)
        {
            var ret =
                completeRows.Where(row => row.FoundAllMandatoryCells && row.AllRegexesWithoutDescriptionsMatched)

                // 093/2019: Bestes Ergebnis soll kommen (somit MandatoryLearnedCellCount)
                .OrderByDescending(row => row.MandatoryLearnedCellCount)

                .ThenBy(row => row.TopLine)
                .ThenBy(row => row.LineCountWithoutMultiline)
                .ThenByDescending(row => row.Region.Height)
                .ThenByDescending(row => row.UndefinedResults.Count(x => x.IsMandatory))
                .ThenByDescending(row => row.UndefinedResults.Count)
                .ThenByDescending(row => row.AddedWidths)
                .ToList();

            return ret;
        }

        /// <summary>
        /// Returns the BottomLine of the OcrItem with the highest Line among cells whose field type
        /// is not "Text". It returns 0 when the row has only Text cells or no cells.
        /// </summary>
        private static int GetTopLineOfBottomElement(LearningRowResult2 row)
        {
            var cellResult = row.LearningCellResults.Values.Where(x => x.InternalNameOfFieldtype != "Text").OrderByDescending(x => x.OcrItem.Line).FirstOrDefault();
            if (cellResult != null)
            {
                return cellResult.OcrItem.BottomLine;
            }

            return 0;
        }

        /// <summary>
        /// Returns true for every input, so this check passes every row in both callers.
        /// </summary>
        private bool CanUseResultAsRow(ILineItemTypeService lineItemTypeService, LearningRowResult2 learningRowResult, ILineItemService lineItemService)
        {
            return true;
        }

        /// <summary>
        /// Runs two stages, each guarded so that an exception is logged and not thrown. The first
        /// splits a unit out of the quantity text into an empty unit cell. The second re-checks
        /// every filled cell that has attached formats against those formats. When the best format
        /// matches without conflict, it rewrites the cell's internal value and display text.
        /// </summary>
        private void CorrectAmountsAndSetFormats(LineItemDataTable lineItemDataTable, int clientId)
        {
            try
            {
                // Nach 2 Mal suchen suchen falls Quantity Unit zusammen besitzt
                var quantityColum = lineItemDataTable.Columns.GetColumnByInternalNameOfField("Quantity");
                // Column names come from the field's internal name, falling back to the literal
                // names when no such column is found.
                var quantityColumnName = quantityColum?.ColumnName ?? "Quantity";
                if (lineItemDataTable.Columns.Contains(quantityColumnName))
                {
                    var unitColumn = lineItemDataTable.Columns.GetColumnByInternalNameOfField("Unit");
                    var unitColumnName = unitColumn?.ColumnName ?? "Unit";
                    if (lineItemDataTable.Columns.Contains(unitColumnName))
                    {
                        foreach (LineItemDataRow lineItemDataRow in lineItemDataTable.Rows)
                        {
                            // Only rows with a quantity cell and no unit cell are touched, so an
                            // existing unit is never overwritten.
                            if ((lineItemDataRow[quantityColumnName] != null) && (lineItemDataRow[unitColumnName] == null))
                            {
                                LineItemDataCell quantityCell = lineItemDataRow[quantityColumnName];
                                if (quantityCell.LinkedOcrItem != null)
                                {
                                    string text = quantityCell.LinkedOcrItem.Text;

                                    // Takes trailing letters, umlauts or ² from the quantity's OCR
                                    // text, optionally followed by a dot and a second letter
                                    // group. Example: "12 Stk" yields "Stk", "5 m²" yields "m²"
                                    // and "2 lfd.m" yields "lfd.m". "12" has no match, so no unit
                                    // cell is added.
                                    var match = Regex.Match(text, "[a-züöä²]{1,12}\\.?([a-züöä²]{1,12})?$", RegexOptions.IgnoreCase);
                                    if (match.Success)
                                    {
                                        // The unit cell reuses the quantity cell's region,
                                        // validity and page, since both values come from the same
                                        // OCR item.
                                        lineItemDataRow.AddDataCell(unitColumnName, match.Value, null, quantityCell.Region, quantityCell.Region, quantityCell.Validity, quantityCell.Page, true);
                                    }
                                }
                            }
                        }
                    }
                }

                // The document type id is passed to GetFormatedText below for field-specific
                // formatting.
                var documentTypeId = _document.GetDoctypeId();

                foreach (var row in lineItemDataTable.Rows)
                {
                    // Rows whose trained line item is not found get no format handling.
                    TrainedLineItem trainedLineItem = this.GetTrainedLineItemById(row.TrainedLineItemId);
                    if (trainedLineItem != null)
                    {
                        var completionFieldBehaviorService = Kernel.Instance.Get<ICompletionFieldBehaviorService>();
                        foreach (TrainedLineItemCellData cellData in trainedLineItem.Data.TrainedCells.Values)
                        {
                            // Per-cell try: a failure in one cell is logged, and the remaining
                            // cells of the row are still processed.
                            try
                            {
                                if (cellData.AttachedFormats != null && cellData.AttachedFormats.Count > 0)
                                {
                                    // Matches the row's data cell by field id; trained cells
                                    // without a filled data cell in this row are skipped.
                                    var dataCell = row.LinkedDataCells.FirstOrDefault(c => c.ParentColumn.FieldId == cellData.FieldId);
                                    if (dataCell == null)
                                    {
                                        continue;
                                    }

                                    var formats = cellData.AttachedFormats.Select(v => v.RelatedFormat).ToList();
                                    var formatMatchResult = this._ciService.CheckTrainingItem(dataCell.Text, null, null, formats, clientId, this._profile, null);
                                    if (formatMatchResult != null)
                                    {
                                        dataCell.FormatConflict = formatMatchResult.HasFormatConflict;
                                        if (formatMatchResult.FormatResults != null)
                                        {
                                            dataCell.MatchedFormats = formatMatchResult.FormatResults.Select(c => c.Format.Id).ToList();
                                            // FormatResults[0] is taken as the best result.
                                            // MatchedFormats keeps every matched format id, even
                                            // when a conflict stops the rewrite.
                                            if (formatMatchResult.FormatResults.Count > 0 && !formatMatchResult.HasFormatConflict)
                                            {
                                                // Nur bei vorhandenem Format und keinem Format-Konflikt alternativen Text generieren
                                                var bestFormatResult = formatMatchResult.FormatResults[0];

                                                dataCell.InternalValue = bestFormatResult.InternalResult;

                                                try
                                                {
                                                    // Field-specific formatting from the completion
                                                    // behaviour service takes precedence; the matched
                                                    // format's provider is used only when that service
                                                    // returns null.
                                                    var convertedText = completionFieldBehaviorService.GetFormatedText(dataCell.FieldId, lineItemDataTable.TableId, documentTypeId, dataCell.InternalValue);
                                                    if (convertedText == null)
                                                    {
                                                        convertedText = bestFormatResult.Format.FormatProvider.ToString(dataCell.InternalValue);
                                                    }

                                                    if (dataCell.Text != convertedText)
                                                    {
                                                        dataCell.Text = convertedText;
                                                    }
                                                }
                                                catch (Exception exception)
                                                {
                                                    _log.Error(exception);
                                                }
                                            }
                                            else
                                            {
                                                _log.WarnFormat("Format für {0} nicht korrekt!", dataCell.Text);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        _log.WarnFormat("Kein FormatMatchResult für {0}!", dataCell.Text);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                _log.Error(ex);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Collects the distinct names of amount-type fields over all types of the table, then
        /// cleans each such cell in every row. Spaces are removed, "€" and "EUR" are dropped, and
        /// one or two trailing letters are cut. Example: "1 234,50 EUR" becomes "1234,50" and
        /// "12,00 €" becomes "12,00". Only a changed text is re-parsed into InternalValue, so
        /// untouched cells keep the value set by the format step.
        /// </summary>
        private void FixAmountText(LineItemDataTable dt)
        {
            var amountFieldNames = new List<string>();
            foreach (var lineItemType in this._lineItemTable.Types)
            {
                var amounts = lineItemType.Fields.Values.Where(c => c.IsAmountType());
                foreach (var amount in amounts)
                {
                    if (!amountFieldNames.Contains(amount.Name)) amountFieldNames.Add(amount.Name);
                }
            }

            foreach (var amountFieldName in amountFieldNames)
            {
                foreach (var row in dt.Rows)
                {
                    var cell = row[amountFieldName];
                    if (cell != null)
                    {
                        var newText = cell.Text.Replace(" ", "");
                        newText = Regex.Replace(newText, "€|EUR", "");
                        // Runs after the currency removal, so a leftover such as "St" in "99,90St"
                        // is also cut, leaving "99,90".
                        newText = Regex.Replace(newText, "[a-z]{1,2}$", "", RegexOptions.IgnoreCase);
                        if (cell.Text != newText)
                        {
                            cell.Text = newText;
                            cell.InternalValue = DecimalNullParser.Parse(cell.Text);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Throws on a null reader, then hands every OCR line inside searchRegion to
        /// ProcessLinesWithStructure. The array supplies the Count used in the per-line debug
        /// message.
        /// </summary>
        private LearningRowContainer ProcessPageStructureRecognition(SinglePageResultReader reader, Rectangle searchRegion, List<TrainedLineItem> trainedLineItems, LineItemFormatContainer formatContainer, LineItemInformationContainer informationContainer, int clientId, ToleranceSettings toleranceSettings, LearningRowContainer learningRowContainer = null)
        {
            if (reader == null) throw new ArgumentNullException("reader");

            ICollection<OcrLine> possibleLinesForRowData = reader.GetLinesAtRectangle(searchRegion).ToArray();

            LearningRowContainer learningRowResultCollection = this.ProcessLinesWithStructure(possibleLinesForRowData, reader, trainedLineItems, formatContainer, informationContainer, clientId, toleranceSettings);

            return learningRowResultCollection;
        }

        /// <summary>
        /// Walks the lines in the order given and collects complete and incomplete candidates from
        /// each line into one container for the page. Start and Headline rows found so far set a
        /// lower bound, and End and Footer rows an upper bound, which GetRowLearning receives for
        /// each later line.
        /// </summary>
        private LearningRowContainer ProcessLinesWithStructure(ICollection<OcrLine> possibleLinesForRowData, SinglePageResultReader reader, List<TrainedLineItem> trainedLineItems, LineItemFormatContainer formatContainer, LineItemInformationContainer informationContainer, int clientId, ToleranceSettings toleranceSettings)
        {
            if (possibleLinesForRowData == null) throw new ArgumentNullException("possibleLinesForRowData");

            var ret = new LearningRowContainer(reader.Page);

            // Type ids come from all line-item types the service returns, not only those of this
            // table.
            var lineItemTypeService = Kernel.Instance.Get<ILineItemTypeService>();

            List<LineItemType> lineItemTypes = lineItemTypeService.GetLineItemTypes();
            List<int> lineItemTableStartIds = lineItemTypes.Where(x => x.InternalName == "Start" || x.InternalName == "Headline").Select(x => x.Id).ToList();
            List<int> lineItemTableEndIds = lineItemTypes.Where(x => x.InternalName == "End" || x.InternalName == "Footer").Select(x => x.Id).ToList();

            foreach (var line in possibleLinesForRowData)
            {
                DebugCTTools.WriteLine4Debug(string.Format("ProcessLinesWithStructureV1: Page={0} Line:{1}/{2} with {3} Rules", reader.Page, line.LineIndex, possibleLinesForRowData.Count, trainedLineItems.Count));

                // CheckStopLearning ends the page scan at the first line it flags; later lines are
                // not examined.
                if (CheckStopLearning(line, 0, 0, false, reader))
                {
                    break;
                }

                try
                {
                    // minTableStart is the largest Bottom of the Start or Headline rows found so
                    // far, and maxTableEnd is the smallest Top of the End or Footer rows.
                    // FirstOrDefault on int gives 0 when no such row exists yet. Example: headline
                    // rows ending at 400 and 460 give 460.
                    var minTableStart = ret.CompleteRows.Where(x => lineItemTableStartIds.Contains(x.LineItemTypeId)).OrderByDescending(x => x.Region.Bottom).Select(x => x.Region.Bottom).FirstOrDefault();
                    var maxTableEnd = ret.CompleteRows.Where(x => lineItemTableEndIds.Contains(x.LineItemTypeId)).OrderBy(x => x.Region.Top).Select(x => x.Region.Top).FirstOrDefault();

                    LearningRowContainer rowLearningResult = this.GetRowLearning(line, reader, trainedLineItems, informationContainer, formatContainer, this._lineItemTable, clientId, toleranceSettings, minTableStart, maxTableEnd);
                    if (rowLearningResult.CompleteRows.Any())
                    {
                        if (this._writeDebugLog)
                        {
                            foreach (var row in rowLearningResult.CompleteRows)
                            {
                                this.WriteLog(string.Format("Found CompleteRow:{0} on Page+LINE: {1}.{2}", row, line.Page, line.LineIndex), "Debug");
                            }
                        }

                        ret.CompleteRows.AddRange(rowLearningResult.CompleteRows);
                    }

                    if (rowLearningResult.NotCompleteRows.Any())
                    {
                        ret.NotCompleteRows.AddRange(rowLearningResult.NotCompleteRows);
                    }
                }
                catch (Exception e)
                {
                    // A failing line is logged and skipped, so the rest of the page is still read.
                    // With a debugger attached, or on a machine flagged by the DebugTools check,
                    // the exception is rethrown.
                    _log.Error(e);
                    if (Debugger.IsAttached || DebugTools.IsValrezaPC()) throw;
                }
            }

            return ret;
        }

        /// <summary>
        /// Runs the whole recognition in three phases: per-page passes first, then cleanup across
        /// pages, then text and format corrections. The order matters because the multipage search
        /// reads the rows already in dataTable, and the corrections work on the final set of rows.
        /// </summary>
        protected override void ProcessRecognition(List<TrainedLineItem> trainedLineItems, LineItemFormatContainer formatContainer, LineItemInformationContainer informationContainer, LineItemDataTable dataTable, MultiPageResultReader ocrResults, int clientId, ToleranceSettings toleranceSettings, RecognitionSettings recognitionSettings)
        {
            this.WriteLog("Started LineItem-ProcessRecognition V1", "Debug");
            _log.InfoFormat("Positionsdatenerkennung für {0} Seiten", ocrResults.OcrPages.Count);

            var sortedTrainedLineItems = this.SortTrainedLineItems(trainedLineItems);
            var fieldTypeService = Kernel.Instance.Get<IFieldTypeService>();

            // setze die Ref
            foreach (var t in sortedTrainedLineItems)
            {
                // Fills missing FieldType references on the cells of every trained item before any
                // page is read, so later steps see a field type on each cell whose FieldTypeId the
                // service resolves.
                foreach (var f in t.Data.AllCells)
                {
                    if (f.FieldType == null)
                    {
                        f.FieldType = fieldTypeService.GetFieldtype(f.FieldTypeId);
                    }
                }
            }

            // Holds each page's candidates, including incomplete rows, for the multipage search
            // after the page loop.
            var learningRowContainerPerPage = new ConcurrentDictionary<int, LearningRowContainer>();

            // PageSkipChecker initialisieren und die zu suchenden Seiten holen, welche anschließend durchgegangen werden
            PageSkipChecker pageSkipChecker = new PageSkipChecker(recognitionSettings.CountOfTopPagesTosUse, recognitionSettings.CountOfBottomPagesTosUse);
            var pagesToIterateThrough = ocrResults.GetFilteredPagesByPageSkipChecker(pageSkipChecker);

            foreach (var page in pagesToIterateThrough)
            {
                var sw = new Stopwatch();
                sw.Start();

                this.OnLineItemPageStarted(page.Page, string.Empty, ocrResults.PageCount);
                var msg = $"Positionsdatenerkennung Seite: {page.Page}/{ocrResults.PageCount}";
                DebugCTTools.WriteLine4Debug(msg);      // sehr sinnvolle Meldung
                _log.Info(msg);

                if (this._writeDebugLog)
                {
                    this.WriteLog(msg, "Debug");
                }

                var learningRowContainer = this.ProcessPageRecognition(page, sortedTrainedLineItems, formatContainer, informationContainer, dataTable, clientId, toleranceSettings, recognitionSettings);
                sw.Stop();
                this.OnLineItemPageCompleted(page.Page, page.XmlFile, ocrResults.PageCount, sw.ElapsedMilliseconds);

                // TryAdd keeps the first container if a page number occurs twice.
                learningRowContainerPerPage.TryAdd(page.Page, learningRowContainer);
            }

            _log.InfoFormat("RemoveOverlappingRows");
            this.RemoveOverlappingRows(dataTable);

            // The check counts all OCR pages, including pages the PageSkipChecker left out.
            if (ocrResults.OcrPages.Count > 1)
            {
                // Suche Zeilen, welche auf vorigen Seiten hätten beginnen können (Multipage)
                var possibleNotCompleteMultipageRows = GetPossibleNotCompletedRowsForMultipageSearch(dataTable, learningRowContainerPerPage);
                if (possibleNotCompleteMultipageRows.Any())
                {
                    // Bereinigung Übergang zur Mehrseitigkeit
                    var checkedPossibleNotCompleteMultipageRows = RemoveLinesWithMissingCellsOnSameLine(possibleNotCompleteMultipageRows, trainedLineItems, toleranceSettings, ocrResults.OcrPages);

                    // RemoveLinesWithMissingCellsOnSameLine above strips cells from these same row
                    // objects in place, so the rows passed here already lack the cells it removed.
                    this.SearchForMultipageRows(formatContainer, informationContainer, dataTable, ocrResults, clientId, learningRowContainerPerPage, possibleNotCompleteMultipageRows, toleranceSettings, recognitionSettings);

                    _log.InfoFormat("RemoveOverlappingRows");
                    // Rows added by the multipage search can overlap earlier rows, so overlaps are
                    // removed again.
                    this.RemoveOverlappingRows(dataTable);
                }
            }

            _log.InfoFormat("CorrectAmounts");
            // Formats are applied first and FixAmountText runs after them; its re-parse applies
            // only to the amount texts it changes.
            this.CorrectAmountsAndSetFormats(dataTable, clientId);

            _log.InfoFormat("FixAmountText");
            this.FixAmountText(dataTable);

            _log.InfoFormat("FillInternalFormatsAndValueListCellsAndAssignThem");
            var sw2 = new Stopwatch();
            sw2.Start();
            this.FillInternalFormatsAndValueListCellsAndAssignThem(dataTable, clientId);
            sw2.Stop();
            sw2.WriteToLogger(_log, "FillInternalFormatsAndValueListCellsAndAssignThem");

            this.WriteLog("Finished LineItem-ProcessRecognition V1", "Debug");
        }

        /// <summary>
        /// Conditional("DEBUG") removes calls to this method from builds without DEBUG. On a
        /// developer PC it logs an error when a row trained on this very line is removed by another
        /// row.
        /// </summary>
        [Conditional("DEBUG")]
        private void CheckForTrainedRowRemoval(LineItemDataRow toRemove, LineItemDataRow lineItemDataRow)
        {
            if (DebugTools.IsDeveloperPC())
            {
                if (toRemove.LearningRowResult2 is LearningRowResult2 lr)
                {
                    if (lr.IsTrainedOnThisLine)
                    {
                        var msg = "Remove TRAINDED '" + toRemove.ToString() + "' by '" + lineItemDataRow.ToString() + "'";
                        _log.Error(msg);
                        this._logService.WriteLog(this._document, msg, "Error");
                    }
                }
            }
        }

        /// <summary>
        /// Strips from each candidate row every recognized cell whose trained cell has a horizontal
        /// neighbour that the row did not recognize, then returns the rows that still have found
        /// cells. Example: if cell A's same-line list holds B and C but the row recognized only A
        /// and B, A is removed. The rows in the input list are changed in place.
        /// </summary>
        private List<LearningRowResult2> RemoveLinesWithMissingCellsOnSameLine(List<LearningRowResult2> possibleNotCompleteMultipageRows, List<TrainedLineItem> trainedLineItems, ToleranceSettings toleranceSettings, List<SinglePageResultReader> ocrPages)
        {
            foreach (var possibleRow in possibleNotCompleteMultipageRows)
            {
                if (possibleRow.TrainedLineItem == null)
                {
                    // Fills a missing TrainedLineItem from the list by id; it stays null when no
                    // id matches.
                    possibleRow.TrainedLineItem = trainedLineItems.FirstOrDefault(x => x.Id == possibleRow.TrainedLineItemId);
                }

                var linesToRemove = new List<LearningCellResult2>();
                var recognizedCells = possibleRow.GetAllLearningCellResults();

                foreach (var recognizedCell in recognizedCells)
                {
                    if (!(recognizedCell.TrainedLineItemCellData is TrainedLineItemCellData trainedCellData))
                    {
                        continue;
                    }

                    // The same-line list is built lazily and stored on the trained cell data, so
                    // it is computed once and reused for later rows. The height tolerance comes
                    // from the OCR page that the cell's item lies on.
                    if (trainedCellData.CellsOnSameLineHorizontal == null)
                    {
                        var pageSkipChecker = ocrPages.FirstOrDefault(p => p.Page == recognizedCell.OcrItem.Page);
                        var heightTolerance = toleranceSettings.GetHeightTolerance(pageSkipChecker);
                        CellsOnSameHelper.InitCellsOnSameHorizontalLine(trainedCellData, possibleRow, heightTolerance);
                    }

                    if (trainedCellData.CellsOnSameLineHorizontal != null)
                    {
                        foreach (var onSameLineCell in trainedCellData.CellsOnSameLineHorizontal)
                        {
                            var match = recognizedCells.Any(x => x.TrainedLineItemCellData == onSameLineCell);
                            if (!match)
                            {
                                linesToRemove.Add(recognizedCell);
                                break;
                            }
                        }
                    }
                }

                // Each cell is removed from the collection that holds it. Fixed values come out of
                // StaticResults, undefined cells out of UndefinedResults, and the rest out of
                // LearningCellResults by field id. A cell that fits none of these and has no
                // positive field id stays in place.
                foreach (var line in linesToRemove)
                {
                    var removed = false;
                    if (line.IsFixedValue)
                    {
                        removed = possibleRow.StaticResults.Remove(line);
                    }
                    else if (line.IsUndefined)
                    {
                        removed = possibleRow.UndefinedResults.Remove(line);
                    }
                    else if (line.FieldId > 0)
                    {
                        removed = possibleRow.LearningCellResults.Remove(line.FieldId);
                    }
                    else
                    {
                        if (DebugTools.IsValrezaPC())
                        {
                            if (Debugger.IsAttached)
                            {
                                DebugTools.BreakIfDebuggerIsAttached();
                            }
                        }
                    }
                }
            }

            // Rows left with no found cells are dropped from the returned list but remain in the
            // input list.
            var ret = possibleNotCompleteMultipageRows.Where(x => x.FoundCellsCount > 0).ToList();
            return ret;
        }

        /// <summary>
        /// Orders trained items Start, End, Headline, Footer, Data, BlockData, BlockSum, Undefined,
        /// with the items having the most trained and static cells first within each group. This
        /// order differs from GetLineItemTypeIdsInPriorizedOrder, where BlockData and BlockSum
        /// precede Data. Items whose type is unknown or has another internal name are left out, and
        /// the count check logs that.
        /// </summary>
        private List<TrainedLineItem> SortTrainedLineItems(List<TrainedLineItem> trainedLineItems)
        {
            var lineItemTypeService = this.ServiceFactory.Get<ILineItemTypeService>();

            var sortedTrainedLineItems = new List<TrainedLineItem>();
            sortedTrainedLineItems.AddRange(FilterAndSortForTrainedLineItem("Start", lineItemTypeService, trainedLineItems));
            sortedTrainedLineItems.AddRange(FilterAndSortForTrainedLineItem("End", lineItemTypeService, trainedLineItems));
            sortedTrainedLineItems.AddRange(FilterAndSortForTrainedLineItem("Headline", lineItemTypeService, trainedLineItems));
            sortedTrainedLineItems.AddRange(FilterAndSortForTrainedLineItem("Footer", lineItemTypeService, trainedLineItems));
            sortedTrainedLineItems.AddRange(FilterAndSortForTrainedLineItem("Data", lineItemTypeService, trainedLineItems));
            sortedTrainedLineItems.AddRange(FilterAndSortForTrainedLineItem("BlockData", lineItemTypeService, trainedLineItems));
            sortedTrainedLineItems.AddRange(FilterAndSortForTrainedLineItem("BlockSum", lineItemTypeService, trainedLineItems));
            sortedTrainedLineItems.AddRange(FilterAndSortForTrainedLineItem("Undefined", lineItemTypeService, trainedLineItems));

            if (sortedTrainedLineItems.Count != trainedLineItems.Count)
            {
                _log.WarnFormat("Es wurden nicht alle TrainedLineItems ausgewählt");
            }

            return sortedTrainedLineItems;
        }

        /// <summary>
        /// Selects the items whose type has the given internal name; for "Undefined" it also takes
        /// items whose type has an empty or null internal name. Items with null Data rank as having
        /// zero cells.
        /// </summary>
        private static IList<TrainedLineItem> FilterAndSortForTrainedLineItem(string internalNameOfLineItemType, ILineItemTypeService lineItemTypeService, List<TrainedLineItem> trainedLineItems)
        {
            return trainedLineItems.Where(trainedLineItem =>
            {
                LineItemType lineItemType = lineItemTypeService.GetLineItemType(trainedLineItem.LineItemTypeId);

                // 2019-06-22, 20557 Import neuer Vorlage weist Fehler auf. Zeilen sollten aus Merkmal Undefined gefunden werden.
                // Undefined-Merkmal taucht nicht mehr auf. Grund: LineItemType wird in neuer Metadaten-DB nicht mitübernommen.
                // Fix: Ist der Typ unbekannt aber das entspechende Merkmal ist 'Undefined' wird es so geparst
                if ("Undefined" == internalNameOfLineItemType)
                {
                    if (lineItemType != null && string.IsNullOrEmpty(lineItemType.InternalName))
                    {
                        return true;
                    }
                }

                return lineItemType != null && lineItemType.InternalName == internalNameOfLineItemType;
            }).OrderByDescending(x => x.Data != null ? x.Data.TrainedAndStaticCellsCount : 0).ToList();
        }

        /// <summary>
        /// For each incomplete candidate row, searches the page before it below that page's last
        /// Data row. Example: on a previous page of height 3500 whose lowest Data row ends at 2800,
        /// the region spans y 2800 to 3500 across the full width. With no Data row, it starts at
        /// the image height and has zero height. Results are gathered into one container per page,
        /// and those containers are filtered and written only after all candidates are tried.
        /// </summary>
        private void SearchForMultipageRows(LineItemFormatContainer formatContainer, LineItemInformationContainer informationContainer, LineItemDataTable dataTable, MultiPageResultReader ocrResults, int clientId, ConcurrentDictionary<int, LearningRowContainer> learningRowContainerPerPage, List<LearningRowResult2> possibleNotCompleteMultipageRows, ToleranceSettings toleranceSettings, RecognitionSettings recognitionSettings)
        {
            if (possibleNotCompleteMultipageRows.Any())
            {
                LineItemTable lineItemTable = this._lineItemService.GetTable(dataTable.TableId);
                var learningRowResultCollectionLearnPages = new List<LearningRowContainer>();

                var allTypes = Kernel.Instance.Get<ILineItemTypeService>().GetLineItemTypes();
                var lineItemTypeForDataIds = allTypes.Where(x => x.InternalName == "Data").Select(x => x.Id).ToList();

                List<OcrItem> recognizedOcrItems;
                foreach (var oneRowOfLastPage in possibleNotCompleteMultipageRows)
                {
                    // Candidates on page 1 have no previous page and are skipped, as are previous
                    // pages without an OCR reader.
                    var previousPageToSearchOn = oneRowOfLastPage.Page - 1;
                    if (previousPageToSearchOn > 0)
                    {
                        SinglePageResultReader reader = ocrResults.OcrPages.FirstOrDefault(x => x.Page == previousPageToSearchOn);
                        if (reader == null)
                        {
                            continue;
                        }

                        var sw = new Stopwatch();
                        sw.Start();

                        var rows = dataTable.Rows.Where(x => x.Page == reader.Page && lineItemTypeForDataIds.Contains(x.LineItemTypeId)).ToList();
                        int blockY = reader.ImageHeight;
                        int blockHeight = rows.Any() ? rows.Max(x => x.Region(reader.Page).Bottom) : blockY;
                        var searchRegion = new Rectangle(0, blockHeight, reader.ImageWidth, blockY - blockHeight);

                        this.OnLineItemPageStarted(reader.Page, string.Empty, ocrResults.PageCount);
                        _log.InfoFormat("Positionsdatenerkennung für Mehrseitigkeit Seite: {0}", reader.Page);
                        var possibleLines = reader.GetLinesAtRectangle(searchRegion);

                        // Candidates pointing to the same previous page share one container, so
                        // their results are filtered and added together.
                        var resultToLearningRowContainer = learningRowResultCollectionLearnPages.FirstOrDefault(x => x.PageNo == reader.Page);

                        if (resultToLearningRowContainer == null)
                        {
                            resultToLearningRowContainer = new LearningRowContainer(reader.Page);
                            learningRowResultCollectionLearnPages.Add(resultToLearningRowContainer);
                        }

                        foreach (var line in possibleLines)
                        {
                            LearningRowResult2 notFoundRow = oneRowOfLastPage.Copy();
                            notFoundRow.CellNotFoundCounter = 0;
                            // The bounds passed are the top and bottom of the region below the
                            // last Data row, so a match is limited to that strip.
                            LearningRowContainer lrc = this.GetRowLearning4MultipageRows(notFoundRow, line, reader, informationContainer, formatContainer, lineItemTable, clientId, searchRegion.Top, searchRegion.Bottom, toleranceSettings);
                            if (lrc != null)
                            {
                                resultToLearningRowContainer.CompleteRows.AddRange(lrc.CompleteRows);
                                resultToLearningRowContainer.NotCompleteRows.AddRange(lrc.NotCompleteRows);
                            }
                        }

                        // Distinct removes repeated row results gathered over the lines and
                        // candidates for this page.
                        resultToLearningRowContainer.CompleteRows = resultToLearningRowContainer.CompleteRows.Distinct().ToList();
                        resultToLearningRowContainer.NotCompleteRows = resultToLearningRowContainer.NotCompleteRows.Distinct().ToList();

                        sw.Stop();
                        this.OnLineItemPageCompleted(reader.Page, reader.XmlFile, ocrResults.PageCount, sw.ElapsedMilliseconds);
                    }
                }

                // The reservation list is seeded with the items already in the table, so multipage
                // rows cannot reuse items of rows from the page pass. The same list is shared
                // across all pages handled here.
                recognizedOcrItems = dataTable.GetOcrItems();
                foreach (var resultCollectionLearnPage in learningRowResultCollectionLearnPages)
                {
                    // Follows the same order as the page pass: prune, fill multi-line rows, then
                    // add to the table.
                    this._lineItemFieldBoundaryFilter.RemoveBadRows(resultCollectionLearnPage, resultCollectionLearnPage.PageNo, this._document);
                    this.FillMultiLineRowsIfNotAllreadyDone(ocrResults, dataTable.TableId, informationContainer, resultCollectionLearnPage.CompleteRows);
                    this.AddBestResultsToTable(resultCollectionLearnPage, dataTable, recognitionSettings, recognizedOcrItems);
                }
            }
        }

        /// <summary>
        /// Splits each page's incomplete rows into candidates for the multipage search, which are
        /// returned, and the rest, which are removed from their container's NotCompleteRows. A row
        /// needs at least one found cell. If its page has Data rows, it must also be on page 2 or
        /// later, start no lower than the top of the highest Data row, and not intersect any Data
        /// row within tolerance 25. Example: with Data rows on page 3 at tops 900 and 1500, a row
        /// with top 400 qualifies and one with top 1200 does not.
        /// </summary>
        private static List<LearningRowResult2> GetPossibleNotCompletedRowsForMultipageSearch(LineItemDataTable dataTable, ConcurrentDictionary<int, LearningRowContainer> learningRowContainerPerPage)
        {
            LineItemDataRowCollection rows = dataTable.Rows;

            List<LearningRowResult2> ret = new List<LearningRowResult2>();
            List<LearningRowResult2> retRowsWithoutOverlapping = new List<LearningRowResult2>();

            var allTypes = Kernel.Instance.Get<ILineItemTypeService>().GetLineItemTypes();
            var lineItemTypeForDataRowIds = allTypes.Where(x => x.InternalName == "Data").Select(x => x.Id);

            foreach (LearningRowContainer container in learningRowContainerPerPage.Values)
            {
                foreach (LearningRowResult2 notCompleteRow in container.NotCompleteRows)
                {
                    // With no Data rows on the page, any row with a found cell stays a candidate,
                    // page 1 included.
                    bool isCandidate = notCompleteRow.FoundCellsCount > 0;
                    if (isCandidate)
                    {
                        var lineItemDataRowsOfInruest = rows.Where(x => x.Page == notCompleteRow.Page && lineItemTypeForDataRowIds.Contains(x.LineItemTypeId)).ToList();
                        if (lineItemDataRowsOfInruest.Any())
                        {
                            // Holds the smallest Top among the page's Data rows, which is the
                            // upper edge of the first Data row on the page.
                            var maxBottomOfCompleteRow = lineItemDataRowsOfInruest.Min(x => x.Region(x.Page).Top);
                            foreach (var completeRow in lineItemDataRowsOfInruest)
                            {
                                // The verdict is recomputed for every complete row, and the loop
                                // stops at the first complete row that rules the unfinished row
                                // out.
                                isCandidate = notCompleteRow.Page > 1;
                                if (isCandidate)
                                {
                                    Rectangle notCompleteRowRectangle = notCompleteRow.Region;
                                    isCandidate = notCompleteRowRectangle.Top <= maxBottomOfCompleteRow;
                                    if (isCandidate)
                                    {
                                        isCandidate = !completeRow.Region(container.PageNo).IntersectsWithTolerance(notCompleteRowRectangle, 25);
                                        if (!isCandidate)
                                        {
                                            _log.DebugFormat(string.Format("Remove uncomplete Row by Intersect with complete Row: {0}", completeRow));
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (isCandidate)
                    {
                        retRowsWithoutOverlapping.Add(notCompleteRow);
                    }
                    else
                    {
                        ret.Add(notCompleteRow);
                    }
                }

                // Non-candidates are taken out of the container, so later readers of
                // learningRowContainerPerPage no longer see them.
                foreach (var row in ret)
                {
                    container.NotCompleteRows.Remove(row);
                }
            }

            var sortedRows = retRowsWithoutOverlapping;
            return sortedRows;
        }
    }
}
