/*
 * Turns OCR page results into table line items by matching trained row templates against each text
 * line and writing the chosen rows into a LineItemDataTable. ProcessRecognition is the entry
 * point. It sorts the trained templates and runs a per-page pass (structure recognition, bad-row
 * filtering, multi-line filling, table insertion). It then looks for rows split across a page
 * break by searching the bottom of the preceding page. Overlapping rows are removed before and
 * after that search, and amount, unit and format post-processing runs last on the finished table.
 * The per-page containers built in the first pass are kept by page number and mutated again by the
 * multipage selection.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Parser;
using valreza.AF.Common.Tools;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Validation;
using valreza.Learning.Core.Services.Recognition;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition.LineItems;
using Ninject;

namespace valreza.Learning.Core.Services.LineItems.Recognition
{
    /// <summary>
    /// Overrides the base recognition routine and relies on inherited state such as _document,
    /// _lineItemTable, _ciService, _lineItemFieldBoundaryFilter and _writeDebugLog, which every
    /// helper here reads.
    /// </summary>
    public class LineItemRecognitionServiceV2 : LineItemRecognitionService
    {
        #region Fields

        /// <summary>
        /// One static logger shared by all instances of this class.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(LineItemRecognitionServiceV2));

        #endregion

        #region Private Methods

        /// <summary>
        /// Runs recognition over the whole page by building a search rectangle that spans the full
        /// image, then delegating to the region-based overload.
        /// </summary>
        private LearningRowContainer ProcessPageRecognition(SinglePageResultReader reader, List<TrainedLineItem> trainedLineItems, LineItemFormatContainer formatContainer, LineItemInformationContainer informationContainer, LineItemDataTable dataTable, int clientId, ToleranceSettings toleranceSettings, RecognitionSettings recognitionSettings, LearningRowContainer learningRowContainer = null)
        {
            // A rectangle at the origin with the image size, e.g. 0,0,2480,3508 for an A4 scan at
            // 300 dpi, so every OCR line on the page is a candidate.
            var searchRegion = new Rectangle(0, 0, reader.ImageWidth, reader.ImageHeight);

            // Main Recognition (Recognition of Value-Table)
            learningRowContainer = ProcessPageRecognition(reader, trainedLineItems, formatContainer, informationContainer, dataTable, clientId, searchRegion, learningRowContainer, toleranceSettings, recognitionSettings);
            return learningRowContainer;
        }

        /// <summary>
        /// Finds candidate rows inside searchRegion, drops badly placed rows, completes multi-line
        /// rows and inserts the best rows into dataTable, in that order, because each step works on
        /// the container the previous one produced.
        /// </summary>
        private LearningRowContainer ProcessPageRecognition(SinglePageResultReader reader, List<TrainedLineItem> trainedLineItems, LineItemFormatContainer formatContainer, LineItemInformationContainer informationContainer, LineItemDataTable dataTable, int clientId, Rectangle searchRegion, LearningRowContainer learningRowContainer, ToleranceSettings toleranceSettings, RecognitionSettings recognitionSettings)
        {
            // The container passed in is replaced by a new one built from the lines in
            // searchRegion.
            learningRowContainer = ProcessPageStructureRecognition(reader, searchRegion, trainedLineItems, formatContainer, informationContainer, clientId, toleranceSettings, learningRowContainer);

            // Remove rows with bad recognition and coordinates
            _lineItemFieldBoundaryFilter.RemoveBadRows(learningRowContainer, reader.Page, _document);

            // Works only on the complete rows, after bad rows are gone, so removed rows are never
            // extended.
            FillMultiLineRowsIfNotAllreadyDone(reader, dataTable.TableId, informationContainer, learningRowContainer.CompleteRows);

            // Table insertion comes last so only filtered and completed rows can reach the data
            // table.
            AddBestResultsToTable(learningRowContainer, dataTable, recognitionSettings);

            return learningRowContainer;
        }

        /// <summary>
        /// Inserts complete rows type by type in priority order, then, if the settings allow, adds
        /// qualifying incomplete rows; all service calls share one unit of work that is committed
        /// at the end.
        /// </summary>
        private void AddBestResultsToTable(LearningRowContainer ret, LineItemDataTable dataTable, RecognitionSettings recognitionSettings)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork())
            {
                var lineItemTypeService = ServiceFactory.Get<ILineItemTypeService>(unitOfWork);
                var lineItemService = ServiceFactory.Get<ILineItemService>(unitOfWork);
                // Start/End/Headline/Footer types come first, so their rows are placed before data
                // rows compete for the same positions.
                List<int> lineItemTypeIdsInPriorizedOrder = GetLineItemTypeIdsInPriorizedOrder(dataTable, lineItemTypeService);

                // Complete rows whose LineItemTypeId is not in this list are never inserted.
                foreach (var lineItemTypeId in lineItemTypeIdsInPriorizedOrder)
                {
                    var possibleCompleteRowsForType = ret.CompleteRows.Where(row => row.LineItemTypeId == lineItemTypeId).ToList();

                    if (!possibleCompleteRowsForType.Any())
                    {
                        continue;
                    }

                    // Each type's rows are sorted and filtered inside AddCompleteRows, so the
                    // order between types is set here and the order within a type there.
                    AddCompleteRows(dataTable, lineItemService, lineItemTypeService, possibleCompleteRowsForType);
                }

                // Incomplete rows (not all template cells found) are inserted only when the
                // recognition settings enable it.
                var useNonCompleteLineItems = recognitionSettings.UseNonCompleteLineItems;

                _log.InfoFormat($"UseNotCompleteRows={useNonCompleteLineItems}");

                // Logs the text of every incomplete row, but only on a developer machine.
                if (DebugTools.IsDeveloperPC())
                {
                    foreach (var learningRowResult in ret.NotCompleteRows)
                    {
                        _log.InfoFormat("NotCompleteRows for TrainedLineItemId:{0} Results: {1}", learningRowResult.TrainedLineItemId, string.Join(" ", learningRowResult.GetAllLearningCellResults().Select(x => x.NormalizedText)));
                    }
                }

                if (useNonCompleteLineItems)
                {
                    // OCR items already used by cells in the table; an incomplete row that reuses
                    // any of them would duplicate or conflict with an existing row.
                    List<OcrItem> blackListOcrItém = dataTable.GetOcrItems();

                    List<LearningRowResult2> removeRows = new List<LearningRowResult2>();

                    // A row is marked for removal as soon as one of its learned cells or static
                    // results uses an OCR item already in the table.
                    foreach (var notCompleteRow in ret.NotCompleteRows)
                    {
                        foreach (var cellResult in notCompleteRow.LearningCellResults.Values)
                        {
                            if (blackListOcrItém.Contains(cellResult.OcrItem))
                            {
                                removeRows.Add(notCompleteRow);
                                break;
                            }
                        }

                        // Skips the static-result check when a learned cell has already marked the
                        // row, so it is not added twice to removeRows.
                        if (removeRows.Contains(notCompleteRow))
                        {
                            continue;
                        }

                        foreach (var cellResult in notCompleteRow.StaticResults)
                        {
                            if (blackListOcrItém.Contains(cellResult.OcrItem))
                            {
                                removeRows.Add(notCompleteRow);
                                break;
                            }
                        }
                    }

                    // Removal happens after the scan, because removing from NotCompleteRows while
                    // iterating it would break the foreach.
                    foreach (var remove in removeRows)
                    {
                        ret.NotCompleteRows.Remove(remove);
                    }

                    // Earlier rows on the page come first; at equal TopLine, more found cells, a
                    // smaller height, larger added widths and more undefined results win, in that
                    // order.
                    var possibleNotCompleteRows = ret.NotCompleteRows.OrderBy(row => row.TopLine).ThenByDescending(row => row.FoundCellsCount).ThenBy(row => row.Region.Height).ThenByDescending(row => row.AddedWidths).ThenByDescending(row => row.UndefinedResults.Count).ToList();

                    //NrIS1Y-52
                    if (possibleNotCompleteRows.Any())
                    {
                        foreach (var learningRowResult2 in possibleNotCompleteRows)
                        {
                            // Rows with two or fewer found cells are never inserted.
                            if (learningRowResult2.FoundCellsCount <= 2)
                            {
                                continue; //no more rows with this row count;
                            }

                            // At least half of the template's trained cells must be found: 3 of 7
                            // gives 0.43 and is skipped, 4 of 7 gives 0.57 and passes.
                            if (((double)learningRowResult2.FoundCellsCount / (double)learningRowResult2.TrainedLineItem.Data.TrainedCells.Count) < 0.5)
                            {
                                continue; //not enough found cells
                            }

                            // Rows with unresolved cells are rejected outright.
                            if (learningRowResult2.HasUndefinedCells)
                            {
                                continue;
                            }

                            // Every non-description cell must have matched its regex.
                            if (learningRowResult2.AllRegexesWithoutDescriptionsMatched == false)
                            {
                                continue;
                            }

                            if (!CanUseResultAsRow(lineItemTypeService, learningRowResult2, lineItemService))
                            {
                                continue;
                            }

                            // Inserted with the same call and flag as complete rows.
                            BuildAndAddRow(learningRowResult2, true, dataTable, null);
                        }
                    }
                }

                // Commits the work done through the services obtained from this unit of work.
                unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Builds the list of type ids for this table in a fixed priority order by internal name,
        /// without duplicates.
        /// </summary>
        private static List<int> GetLineItemTypeIdsInPriorizedOrder(LineItemDataTable dataTable, ILineItemTypeService lineItemTypeService)
        {
            var lineItemTypeIds = new List<int>();
            List<LineItemType> lineItemTypes = lineItemTypeService.GetLineItemTypes(dataTable.Id);
            // The trailing empty string picks up types whose InternalName is empty; types with any
            // other name are left out of the list.
            var internalNamesInPriorizedOrder = new List<string> { "Start", "End", "Headline", "Footer", "BlockData", "BlockSum", "Data", "Undefined", string.Empty };

            foreach (var internalName in internalNamesInPriorizedOrder)
            {
                var typesWithInternalName = lineItemTypes.Where(x => x.InternalName == internalName).ToList();

                foreach (var lineItemType in typesWithInternalName)
                {
                    if (!lineItemTypeIds.Contains(lineItemType.Id))
                        lineItemTypeIds.Add(lineItemType.Id);
                }
            }

            // Ids 0 and -1 are always appended last, so rows carrying these type ids are still
            // processed after all named types.
            lineItemTypeIds.Add(0);
            lineItemTypeIds.Add(-1);

            return lineItemTypeIds;
        }

        /// <summary>
        /// Inserts the complete rows of one type in ranked order.
        /// </summary>
        private void AddCompleteRows(LineItemDataTable dataTable, ILineItemService lineItemService, ILineItemTypeService lineItemTypeService, List<LearningRowResult2> completeRows)
        {
            // Sorting also filters: rows that miss a mandatory cell or fail a regex are dropped
            // here and never inserted.
            IList<LearningRowResult2> possibleCompleteRowsForTypeSorted = SortRowByCellsLinesAndSize(completeRows);

            if ((possibleCompleteRowsForTypeSorted.Any()))
            {
                foreach (var learningRowResult2 in possibleCompleteRowsForTypeSorted)
                {
                    // A row already consumed as a completed row is not inserted a second time.
                    if (learningRowResult2.UsedAsCompletedRow)
                    {
                        continue;
                    }

                    if (!CanUseResultAsRow(lineItemTypeService, learningRowResult2, lineItemService))
                    {
                        continue;
                    }

                    BuildAndAddRow(learningRowResult2, true, dataTable, null);
                }
            }
        }

        /// <summary>
        /// Keeps only rows with all mandatory cells found and all non-description regexes matched,
        /// then ranks them.
        /// </summary>
        private static IList<LearningRowResult2> SortRowByCellsLinesAndSize(List<LearningRowResult2> completeRows)
        {
            List<LearningRowResult2> sorted;
            // Ranking keys: more mandatory learned cells first, then higher on the page, fewer
            // lines not counting multi-line parts, greater height, more mandatory undefined
            // results, more undefined results, greater added widths.
            sorted = completeRows.Where(row => row.FoundAllMandatoryCells && row.AllRegexesWithoutDescriptionsMatched).OrderByDescending(row => row.MandatoryLearnedCellCount).ThenBy(row => row.TopLine).ThenBy(row => row.LineCountWithoutMultiline).ThenByDescending(row => row.Region.Height).ThenByDescending(row => row.UndefinedResults.Count(x => x.IsMandatory)).ThenByDescending(row => row.UndefinedResults.Count).ThenByDescending(row => row.AddedWidths).ToList();

			return sorted;
		}

        private static int GetTopLineOfBottomElement(LearningRowResult2 row)
        {
            var element = row.LearningCellResults.Values.Where(x => x.InternalNameOfFieldtype != "Text").OrderByDescending(x => x.OcrItem.Line).FirstOrDefault();
            if (element != null)
                return element.OcrItem.BottomLine;
            return 0;
        }

        private bool CanUseResultAsRow(ILineItemTypeService lineItemTypeService, LearningRowResult2 learningRowResult, ILineItemService lineItemService)
        {
            return true;
        }

        /// <summary>
        /// Derives missing units from quantity text, then normalizes every cell that has attached
        /// formats; each cell has its own try block so one failing cell does not stop the rest, and
        /// an outer try catches anything else.
        /// </summary>
        private void CorrectAmountsAndSetFormats(LineItemDataTable lineItemDataTable, int clientId)
        {
            try
            {
                // Looks up the column by field internal name and falls back to the literal column
                // names Quantity and Unit when no such field exists.
                var quantityDataColumn = lineItemDataTable.Columns.GetColumnByInternalNameOfField("Quantity");
                var quantityColumn = quantityDataColumn?.ColumnName ?? "Quantity";

                if (lineItemDataTable.Columns.Contains(quantityColumn))
                {
                    var unitDataColumn = lineItemDataTable.Columns.GetColumnByInternalNameOfField("Unit");
                    var unitColumn = unitDataColumn?.ColumnName ?? "Unit";

                    if (lineItemDataTable.Columns.Contains(unitColumn))
                    {
                        // A unit is taken from the quantity text only when the row has a quantity
                        // cell but no unit cell.
                        foreach (var dataRow in lineItemDataTable.Rows)
                        {
                            if ((dataRow[quantityColumn] != null) && (dataRow[unitColumn] == null))
                            {
                                LineItemDataCell quantityCell = dataRow[quantityColumn];

                                // The unit is read from the linked OCR item's text, so cells
                                // without a linked OCR item are skipped.
                                if (quantityCell.LinkedOcrItem != null)
                                {
                                    var text = quantityCell.LinkedOcrItem.Text;

                                    // STK 1 | STUECK 1 
                                    Match m = Regex.Match(text, @"[a-züöä²]{1,12}\.?([a-züöä²]{1,12})?$", RegexOptions.IgnoreCase);

                                    if (m.Success)
                                    {
                                        // The pattern is anchored at the end of the text, so for
                                        // "12 Stk." it takes "Stk." and for "5 m²" it takes "m²";
                                        // text ending in a digit yields no unit. The new cell
                                        // copies the quantity cell's region, validity and page.
                                        dataRow.AddDataCell(unitColumn, m.Value, null, quantityCell.Region, quantityCell.Region, quantityCell.Validity, quantityCell.Page);
                                    }
                                }
                            }
                        }
                    }
                }

                // Read once, before the loop, because the formatting service needs it for every
                // cell.
                var documentTypeId = _document.GetDoctypeId();

                // Set Formats
                foreach (var dataRow in lineItemDataTable.Rows)
                {
                    // Rows whose trained template cannot be resolved keep their text unchanged.
                    var lineItem = GetTrainedLineItemById(dataRow.TrainedLineItemId);

                    if (lineItem != null)
                    {
                        // Resolved once per row and used for every formatted cell in it.
                        var completionFieldBehaviorService = IoC_Kernel.Kernel.Instance.Get<ICompletionFieldBehaviorService>();

                        foreach (var cellData in lineItem.Data.TrainedCells.Values)
                        {
                            try
                            {
                                // Only trained cells that have attached formats are checked; the
                                // recognized cell is found by matching FieldId.
                                if (cellData.AttachedFormats != null && cellData.AttachedFormats.Count > 0)
                                {
                                    LineItemDataCell recCell = dataRow.LinkedDataCells.FirstOrDefault(c => c.ParentColumn.FieldId == cellData.FieldId);

                                    if (recCell == null)
                                        continue;

                                    var fs = cellData.AttachedFormats.Select(v => v.RelatedFormat).ToList();
                                    // Checks the recognized text against the attached formats for
                                    // this client and profile.
                                    StandardFormatMatchResult fmr = _ciService.CheckTrainingItem(recCell.Text, null, null, fs, clientId, _profile, null);

                                    if (fmr != null)
                                    {
                                        // The conflict flag is set whether or not any format
                                        // matched.
                                        recCell.FormatConflict = fmr.HasFormatConflict;

                                        if (fmr.FormatResults != null)
                                        {
                                            // Records the ids of all matched formats before any
                                            // value is taken.
                                            recCell.MatchedFormats = fmr.FormatResults.Select(c => c.Format.Id).ToList();

                                            // The first format result supplies the internal value,
                                            // but only when there is at least one result and no
                                            // conflict; otherwise a warning is logged and the text
                                            // is kept.
                                            if (fmr.FormatResults.Count > 0 && !fmr.HasFormatConflict)
                                            {
                                                    FormatResult fr = fmr.FormatResults[0];
                                                    recCell.InternalValue = fr.InternalResult;

                                                try
                                                {
                                                    // The field behavior for this table and document
                                                    // type decides the display text; when it returns
                                                    // null, the first matched format's provider formats
                                                    // the internal value instead.
                                                    var formatedText = completionFieldBehaviorService.GetFormatedText(recCell.FieldId, lineItemDataTable.TableId, documentTypeId, recCell.InternalValue);

                                                    if (formatedText == null)
                                                    {
                                                        formatedText = fmr.FormatResults[0].Format.FormatProvider.ToString(recCell.InternalValue);
                                                    }

                                                    // Text is replaced only when it differs from the
                                                    // formatted value.
                                                    if (recCell.Text != formatedText)
                                                    {
                                                        recCell.Text = formatedText;
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    _log.Error(ex);
                                                }
                                            }
                                            else
                                            {
                                                _log.WarnFormat("Format für {0} nicht korrekt!", recCell.Text);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        _log.WarnFormat("Kein FormatMatchResult für {0}!", recCell.Text);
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
        /// Cleans the text of every amount-type field and re-parses its value when the text
        /// changed.
        /// </summary>
        private void FixAmountText(LineItemDataTable dt)
        {
            // Collects each amount field name once across all line item types of the table, so a
            // field shared by several types is cleaned once per row.
            List<string> checkedFields = new List<string>();

            foreach (LineItemType lineItemType in _lineItemTable.Types)
            {
                var amountTypes = lineItemType.Fields.Values.Where(c => c.IsAmountType());

                foreach (var amountType in amountTypes)
                {
                    if(!checkedFields.Contains(amountType.Name))
                        checkedFields.Add(amountType.Name);
                }
            }

            foreach (var field in checkedFields)
            {
                foreach (LineItemDataRow dataRow in dt.Rows)
                {
                    var amountCell = dataRow[field];

                    if (amountCell != null)
                    {
                        // Removes spaces, then the euro sign or EUR, then one or two trailing
                        // letters: "1 234,50 EUR" becomes "1234,50" and "99,90 St" becomes
                        // "99,90".
                        var text = amountCell.Text.Replace(" ", "");
                        text = Regex.Replace(text, @"€|EUR", "");
                        text = Regex.Replace(text, "[a-z]{1,2}$", "", RegexOptions.IgnoreCase);

                        // InternalValue is rebuilt from the cleaned text only when cleaning
                        // changed something; unchanged cells keep their existing value.
                        if (amountCell.Text != text)
                        {
                            amountCell.Text = text;
                            amountCell.InternalValue = DecimalNullParser.Parse(amountCell.Text);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects the OCR lines inside searchRegion and runs template matching over them.
        /// </summary>
        private LearningRowContainer ProcessPageStructureRecognition(SinglePageResultReader reader,
            Rectangle searchRegion, List<TrainedLineItem> trainedLineItems, LineItemFormatContainer formatContainer,
            LineItemInformationContainer informationContainer, 
            int clientId, ToleranceSettings toleranceSettings,
            LearningRowContainer learningRowContainer = null)
        {
            // The reader is required because it supplies the lines.
            if (reader == null)
                throw new ArgumentNullException(nameof(reader));

            // Materialized once so the line count in debug output matches the lines that are
            // processed.
            var possibleLinesForRowData = reader.GetLinesAtRectangle(searchRegion).ToArray();

            var resultPage = ProcessLinesWithStructure(possibleLinesForRowData, reader, trainedLineItems, formatContainer, informationContainer, clientId, toleranceSettings);
            return resultPage;
        }

        //This function try to find possible rows based on learned rows and test all the given rules 
        private LearningRowContainer ProcessLinesWithStructure(ICollection<OcrLine> possibleLinesForRowData, SinglePageResultReader reader, List<TrainedLineItem> trainedLineItems, LineItemFormatContainer formatContainer, LineItemInformationContainer informationContainer, int clientId, ToleranceSettings toleranceSettings)
        {
            // Each line is matched against all templates; rows found on earlier lines bound the
            // search for later lines, so the line order matters.
            if (possibleLinesForRowData == null)
                throw new ArgumentNullException(nameof(possibleLinesForRowData));

            // One container per page collects complete and incomplete rows from all lines.
            LearningRowContainer resultPage = new LearningRowContainer(reader.Page);

            ILineItemTypeService lineItemTypeService = IoC_Kernel.Kernel.Instance.Get<ILineItemTypeService>();

            // All line item types are loaded once to split Start/Headline ids from End/Footer ids.
            var allLineItemTypes = lineItemTypeService.GetLineItemTypes();

            var lineItemTableStartIds = allLineItemTypes.Where(x => x.InternalName == "Start" || x.InternalName == "Headline").Select(x => x.Id).ToList();
            var lineItemTableEndIds = allLineItemTypes.Where(x => x.InternalName == "End" || x.InternalName == "Footer").Select(x => x.Id).ToList();

            foreach (var line in possibleLinesForRowData)
            {
                DebugCTTools.WriteLine4Debug($"ProcessLinesWithStructureV2: Page={reader.Page} Line:{line.LineIndex}/{possibleLinesForRowData.Count} with {trainedLineItems.Count} Rules", true);

                // A stop condition from the reader ends the scan of the remaining lines on this
                // page.
                if(CheckStopLearning(line, 0,0, false, reader))
                    break;

                try
                {
                    // Bottom edge of the lowest Start or Headline row found so far; 0 when none
                    // exists yet, as FirstOrDefault on ints gives 0.
                    var startRegion = resultPage.CompleteRows.Where(x => lineItemTableStartIds.Contains(x.LineItemTypeId)).Select(x => x.Region.Bottom).OrderByDescending(x => x).FirstOrDefault();
                    // Top edge of the highest End or Footer row found so far; 0 when none exists.
                    var endRegion = resultPage.CompleteRows.Where(x => lineItemTableEndIds.Contains(x.LineItemTypeId)).Select(x => x.Region.Top).OrderBy(x => x).FirstOrDefault();

                    // Matches this line against every template, using the start and end edges as
                    // limits for data rows.
                    var processLineResult = GetRowLearning(line, reader, trainedLineItems, informationContainer, formatContainer, _lineItemTable, clientId, toleranceSettings, startRegion, endRegion);

                    if (processLineResult.CompleteRows.Any())
                    {
                        if (_writeDebugLog)
                        {
                            foreach (var completeRow in processLineResult.CompleteRows)
                            {
                                WriteLog($"Found CompleteRow:{completeRow} on Page+LINE: {line.Page}.{line.LineIndex}", "Debug");
                            }
                        }

                        // Complete rows are stored at once, so the next line's start and end edges
                        // can already use them.
                        resultPage.CompleteRows.AddRange(processLineResult.CompleteRows);
                    }

                    if (processLineResult.NotCompleteRows.Any())
                    {
                        resultPage.NotCompleteRows.AddRange(processLineResult.NotCompleteRows);
                    }
                }
                catch (Exception ex)
                {
                    // A failure on one line is logged and the scan continues, except that it is
                    // rethrown when a debugger is attached or on a Valreza PC.
                    _log.Error(ex);
                    if (Debugger.IsAttached || DebugTools.IsValrezaPC())
                        throw;
                }
            }

            return resultPage;
        }

        /// <summary>
        /// Runs the whole recognition: template sorting, a per-page pass, multipage continuation,
        /// overlap removal and post-processing, in that order.
        /// </summary>
        protected override void ProcessRecognition(List<TrainedLineItem> trainedLineItems, LineItemFormatContainer formatContainer, LineItemInformationContainer informationContainer, LineItemDataTable dataTable, MultiPageResultReader ocrResults, int clientId, ToleranceSettings toleranceSettings, RecognitionSettings recognitionSettings)
        {
            WriteLog("Started LineItem-ProcessRecognition V2", "Debug");

            _log.Info($"Positionsdatenerkennung für {ocrResults.OcrPages.Count} Seiten");

            // Sort by number of filled attributes (descending) and by LineItemType (Start/End then the rest)
            List<TrainedLineItem> trainedLineItemsSorted = SortTrainedLineItems(trainedLineItems);

            // Get correct Fieldtype for line item data
            var fieldTypeService = IoC_Kernel.Kernel.Instance.Get<IFieldTypeService>();
            // Loads missing field types before any matching, because the cell matching reads
            // FieldType.
            foreach (var trainedLineItem in trainedLineItemsSorted)
            {
                foreach (TrainedLineItemCellData cellData in trainedLineItem.Data.AllCells)
                {
                    if (cellData.FieldType == null)
                    {
                        cellData.FieldType = fieldTypeService.GetFieldtype(cellData.FieldTypeId);
                    }
                }
            }

			// Keyed by page number; TryAdd keeps the first container when a page number repeats.
			var learningRowContainerPerPage = new ConcurrentDictionary<int, LearningRowContainer>();
			// Skips pages outside the configured counts of top and bottom pages to use.
			var pageskipChecker = new PageSkipChecker(recognitionSettings.CountOfTopPagesTosUse, recognitionSettings.CountOfBottomPagesTosUse);
			SinglePageResultReader[] filteredOcrResultsPages = ocrResults.GetFilteredPagesByPageSkipChecker(pageskipChecker);

			foreach (var reader in filteredOcrResultsPages)
			{
				// Times each page for the completion event.
				var fpwxySw = new Stopwatch();
				fpwxySw.Start();

			 	// Start and completion events bracket each page so listeners can track progress.
			 	OnLineItemPageStarted(reader.Page, "", ocrResults.PageCount);
			 
			 	string logText = $"Positionsdatenerkennung Seite: {reader.Page}/{ocrResults.PageCount}";

				DebugCTTools.WriteLine4Debug(logText, true);
				
			 	_log.Info(logText);
			 
			 	if (_writeDebugLog)
			 	{
			 		WriteLog(logText, "Debug");
			 	}
			 
			 	// Each page's rows are inserted into dataTable during this call; the returned
			 	// container is kept for the multipage search.
			 	LearningRowContainer resultPage = ProcessPageRecognition(reader, trainedLineItemsSorted, formatContainer, informationContainer,
			 		 				dataTable, clientId, toleranceSettings, recognitionSettings);
			 
			 	fpwxySw.Stop();
			 
			 	OnLineItemPageCompleted(reader.Page, reader.XmlFile, ocrResults.PageCount, fpwxySw.ElapsedMilliseconds);
			
			 	//Update the global result container
				learningRowContainerPerPage.TryAdd(reader.Page, resultPage);
			}

			// Overlapping rows from the per-page passes are removed before the multipage search
			// reads the table.
			_log.InfoFormat("RemoveOverlappingRows");
			RemoveOverlappingRows(dataTable);

			// Counted over all OCR pages, not only the filtered ones.
			if (ocrResults.OcrPages.Count > 1)
			{
				// Picks incomplete rows on later pages that could be the lower part of a row
				// starting on the previous page.
				List<LearningRowResult2> possibleNotCompleteMultipageRows = GetPossibleNotCompletedRowsForMultipageSearch(dataTable, learningRowContainerPerPage);

				if (possibleNotCompleteMultipageRows.Any())
				{
					// Removes cells whose horizontal neighbours from the template are missing;
					// rows left without found cells are dropped.
					List<LearningRowResult2> possibleNotCompleteMultipageRowsCleaned = RemoveLinesWithMissingCellsOnSameLine(possibleNotCompleteMultipageRows, trainedLineItems, toleranceSettings, ocrResults.OcrPages);

					if (possibleNotCompleteMultipageRowsCleaned.Any())
					{
						// Searches the previous page for the missing upper parts and inserts any
						// resulting rows.
						SearchForMultipageRows(formatContainer, informationContainer, dataTable, ocrResults, clientId, learningRowContainerPerPage, possibleNotCompleteMultipageRowsCleaned, toleranceSettings, recognitionSettings);

						_log.InfoFormat("RemoveOverlappingRows");
						// Runs again because rows added in the multipage search can overlap
						// existing ones.
						RemoveOverlappingRows(dataTable);
					}
				}
			}

            // Post-processing works on the final table, so it runs only after all rows are
            // inserted.
            _log.InfoFormat("CorrectAmounts");
            CorrectAmountsAndSetFormats(dataTable, clientId);
            _log.InfoFormat("FixAmountText");
            FixAmountText(dataTable);

            _log.InfoFormat("FillInternalFormatsAndValueListCellsAndAssignThem");
            Stopwatch swFillInternalFormatsAndValueListCellsAndAssignThem = new Stopwatch();
            swFillInternalFormatsAndValueListCellsAndAssignThem.Start();
            // Timed and logged with thresholds, since this step can be slow on large tables.
            FillInternalFormatsAndValueListCellsAndAssignThem(dataTable, clientId);
            swFillInternalFormatsAndValueListCellsAndAssignThem.Stop();
            swFillInternalFormatsAndValueListCellsAndAssignThem.WriteToLogger(_log, "FillInternalFormatsAndValueListCellsAndAssignThem", 60000L, 30000L, 15000L, 1000L);

            WriteLog("Finished LineItem-ProcessRecognition V2", "Debug");
        }

        /// <summary>
        /// Removes each found cell whose same-line neighbours from the template were not found,
        /// then keeps only rows that still have found cells.
        /// </summary>
        private List<LearningRowResult2> RemoveLinesWithMissingCellsOnSameLine(List<LearningRowResult2> possibleNotCompleteMultipageRows, List<TrainedLineItem> trainedLineItems, ToleranceSettings toleranceSettings, List<SinglePageResultReader> ocrPages)
        {
            foreach (LearningRowResult2 possibleRow in possibleNotCompleteMultipageRows)
            {
                // The template is looked up by id when the row does not carry it, because the
                // same-line data hangs off it.
                if (possibleRow.TrainedLineItem == null)
                {
                    possibleRow.TrainedLineItem = trainedLineItems.FirstOrDefault(x => x.Id == possibleRow.TrainedLineItemId);
                }

                List<LearningCellResult2> cellsToRemove = new List<LearningCellResult2>();
                // Taken once, so removals below do not change the set used to test neighbours;
                // removing one cell does not cascade to others.
                var allLearningCellResults = possibleRow.GetAllLearningCellResults();

                foreach (LearningCellResult2 recognizedCell in allLearningCellResults)
                {
                    // Only cells backed by TrainedLineItemCellData have same-line information.
                    if (!(recognizedCell.TrainedLineItemCellData is TrainedLineItemCellData))
                    {
                        continue;
                    }

                    var tliCellData = (TrainedLineItemCellData)recognizedCell.TrainedLineItemCellData;

                    // Same-line neighbours are computed lazily with the height tolerance of the
                    // cell's page and stored on the trained cell data, so later rows sharing that
                    // template reuse them.
                    if (tliCellData.CellsOnSameLineHorizontal == null)
                    {
                        var mypage = ocrPages.FirstOrDefault(p => p.Page == recognizedCell.OcrItem.Page);
                        int heightTolerance = toleranceSettings.GetHeightTolerance(mypage);
                        CellsOnSameHelper.InitCellsOnSameHorizontalLine(tliCellData, possibleRow, heightTolerance);
                    }

                    if (tliCellData.CellsOnSameLineHorizontal != null)
                    {
                        foreach (TrainedLineItemCellData cellToCheck in tliCellData.CellsOnSameLineHorizontal)
                        {
                            // Example: trained cells A, B, C sit on one line; if only A and B were
                            // found, both A and B are marked because C is missing.
                            var found = (allLearningCellResults.Any(x => x.TrainedLineItemCellData == cellToCheck));
                            if (!found)
                            {
                                cellsToRemove.Add(recognizedCell);
                                break;
                            }
                        }
                    }
                }

                if (cellsToRemove.Any())
                {
                    foreach (LearningCellResult2 toRemove in cellsToRemove)
                    {
                        bool removeOK = false;

                        // The cell is removed from the collection that holds it: static results,
                        // undefined results, or learned cells keyed by FieldId; cells matching
                        // none of these stay.
                        if (toRemove.IsFixedValue)
                            removeOK = possibleRow.StaticResults.Remove(toRemove);
                        else if (toRemove.IsUndefined)
                            removeOK = possibleRow.UndefinedResults.Remove(toRemove);
                        else if (toRemove.FieldId > 0)
                            removeOK = possibleRow.LearningCellResults.Remove(toRemove.FieldId);
                        else
                        {
                            if (DebugTools.IsValrezaPC() && Debugger.IsAttached)
                                DebugTools.BreakIfDebuggerIsAttached();
                        }
                    }
                }
            }

            // Rows with no found cell left cannot continue on the previous page and are dropped.
            var filteredRows = possibleNotCompleteMultipageRows.Where(x => x.FoundCellsCount > 0).ToList();
            
            return filteredRows;
        }

        /// <summary>
        /// Orders templates by type group (Start, End, Headline, Footer, Data, BlockData, BlockSum,
        /// Undefined) and within each group by descending cell count.
        /// </summary>
        private List<TrainedLineItem> SortTrainedLineItems(List<TrainedLineItem> trainedLineItems)
        {
            // Templates whose type is missing or has another name match no group and are left out;
            // the warning below reports that the count shrank.
            var lineItemTypeService = ServiceFactory.Get<ILineItemTypeService>();

            var sortedList = new List<TrainedLineItem>();

            sortedList.AddRange(FilterAndSortForTrainedLineItem("Start", lineItemTypeService, trainedLineItems)); //Start

            sortedList.AddRange(FilterAndSortForTrainedLineItem("End", lineItemTypeService, trainedLineItems)); //End

            sortedList.AddRange(FilterAndSortForTrainedLineItem("Headline", lineItemTypeService, trainedLineItems)); //Headline
            sortedList.AddRange(FilterAndSortForTrainedLineItem("Footer", lineItemTypeService, trainedLineItems));   //Footer
            sortedList.AddRange(FilterAndSortForTrainedLineItem("Data", lineItemTypeService, trainedLineItems));     //Data
            sortedList.AddRange(FilterAndSortForTrainedLineItem("BlockData", lineItemTypeService, trainedLineItems));     //BlockData
            sortedList.AddRange(FilterAndSortForTrainedLineItem("BlockSum", lineItemTypeService, trainedLineItems));     //BlockSum
            sortedList.AddRange(FilterAndSortForTrainedLineItem("Undefined", lineItemTypeService, trainedLineItems));     //UndefinedType
            if (sortedList.Count != trainedLineItems.Count)
                _log.WarnFormat($"Es wurden nicht alle TrainedLineItems ausgewählt");

            return sortedList;
        }

        /// <summary>
        /// Selects templates of one type by internal name and ranks them by trained plus static
        /// cell count, most first.
        /// </summary>
        private static IList<TrainedLineItem> FilterAndSortForTrainedLineItem(string internalNameOfLineItemType, ILineItemTypeService lineItemTypeService, List<TrainedLineItem> trainedLineItems)
        {
            var sorted = trainedLineItems.Where(trainedLineItem =>
            {
                var lineItemType = lineItemTypeService.GetLineItemType(trainedLineItem.LineItemTypeId);

                //Why this Hack? It´s a work around for some migration fails whare we can not set undefined lineitemypes as Undefined without id -> lid:132211
                if (("Undefined".Equals(internalNameOfLineItemType)) && (lineItemType != null) && (String.IsNullOrEmpty(lineItemType.InternalName)))
				{
                    return true;
				}

                // Templates whose type cannot be resolved match no group.
                return (lineItemType != null) && (lineItemType.InternalName == internalNameOfLineItemType);
            }).OrderByDescending(x =>
            {
                // Templates without data rank with a count of 0, that is, last.
                return (x.Data != null ? x.Data.TrainedAndStaticCellsCount : 0);
            }).ToList();

            return sorted;
        }

        /// <summary>
        /// For each incomplete row on page 2 or later, scans the region of the previous page
        /// between the last data row and the first footer or end row, trying to complete a copy of
        /// the row from each line there.
        /// </summary>
        private void SearchForMultipageRows(LineItemFormatContainer formatContainer, LineItemInformationContainer informationContainer, LineItemDataTable dataTable, MultiPageResultReader ocrResults, int clientId, ConcurrentDictionary<int, LearningRowContainer> learningRowContainerPerPage, List<LearningRowResult2> possibleNotCompleteMultipageRows, ToleranceSettings toleranceSettings, RecognitionSettings recognitionSettings)
        {
            if (possibleNotCompleteMultipageRows.Any())
            {
                // Rows on page 1 have no previous page and are dropped.
                possibleNotCompleteMultipageRows = possibleNotCompleteMultipageRows.Where(x => x.Page - 1 > 0).ToList();

                if (possibleNotCompleteMultipageRows.Any())
                {
                    // The table definition is loaded once and passed to every multipage match.
                    LineItemTable ltTable = _lineItemService.GetTable(dataTable.TableId);

                    List<LearningRowContainer> result2Container = new List<LearningRowContainer>();
                    var lineItemTypeService = IoC_Kernel.Kernel.Instance.Get<ILineItemTypeService>();
                    var lineItems = lineItemTypeService.GetLineItemTypes();

					// Data type ids mark where the last data row ends; Footer and End ids mark
					// where the search must stop.
					var lineItemTypeForDataIds = lineItems.Where(x => x.InternalName == "Data" ).Select(x => x.Id).ToList();
                    var lineItemTypeIdsForFooterOrEnd = lineItems.Where(x => x.InternalName == "Footer" || x.InternalName == "End").Select(x => x.Id).ToList();
					
					foreach (LearningRowResult2 notcompleteRow in possibleNotCompleteMultipageRows)
                    {
                        // Go one page up if multipage && page up available
                        int page = notcompleteRow.Page - 1;

                        // Guards again against a page below 1, and skips the row when no OCR page
                        // with that number exists.
                        if (!(page > 0))
                            continue;

                        SinglePageResultReader reader = ocrResults.OcrPages.FirstOrDefault(x => x.Page == page);

                        if (reader == null)
                            continue;
					    
                        Stopwatch multiPageSw = new Stopwatch();
                        multiPageSw.Start();

						// Rows already in the table for the previous page bound the search area.
						var rows = dataTable.Rows.Where(x => x.Page == reader.Page).ToList();
                        var rowsFoYType = rows.Where(x => lineItemTypeForDataIds.Contains(x.LineItemTypeId)).ToList();
                        var rowsForFooterAndEnd = rows.Where(x => lineItemTypeIdsForFooterOrEnd.Contains(x.LineItemTypeId)).ToList();

                        // The search ends at the top of the highest footer or end row, or at the
                        // image bottom when there is none.
                        int maxYSearchPosition;
                        if (rowsForFooterAndEnd.Any())
                        {
                            maxYSearchPosition = rowsForFooterAndEnd.Min(x => x.Region(reader.Page).Top);
                        }
                        else
                        {
                            maxYSearchPosition = reader.ImageHeight;
                        }

                        int minYSearchPositionCell;
                        // The search starts at the top of the data row with the largest FirstLine,
                        // or at the page top when the page has no data row.
                        if (rowsFoYType.Any())
                        {
							var lastRow = rowsFoYType.OrderByDescending(x => x.FirstLine).Take(5).ToList().First();
        
							minYSearchPositionCell = lastRow.Region(reader.Page).Top;
                        }
                        else
                        {
                            minYSearchPositionCell = 0;
                        }

                        // Example: last data row top 2400 and footer top 3000 give a band from y
                        // 2400 with height 600; with neither, the band is the full page height.
                        int rowSearchHeight = maxYSearchPosition - minYSearchPositionCell;

                        Rectangle subSearchRegion = new Rectangle(0, minYSearchPositionCell, reader.ImageWidth, rowSearchHeight);

                        OnLineItemPageStarted(reader.Page, "", ocrResults.PageCount);

                        _log.InfoFormat("Positionsdatenerkennung für Mehrseitigkeit Seite: {0}", reader.Page);

						// Only lines inside the band are tried as the upper part.
						var possibleLinesForRowData = reader.GetLinesAtRectangle(subSearchRegion);

						// One result container per previous page, shared by all incomplete rows
						// that point to that page.
						var result2 = result2Container.FirstOrDefault(x => x.PageNo == reader.Page);
					    
                        if (result2 == null)
                        {
							result2 = new LearningRowContainer(reader.Page);
							result2Container.Add(result2);
                        }

						foreach (var line in possibleLinesForRowData)
                        {
// Each line gets a fresh copy with its not-found counter reset, so attempts on different lines do
// not affect each other or the original row.
var copy = notcompleteRow.Copy();
copy.CellNotFoundCounter = 0;

							LearningRowContainer processLineResult = GetRowLearning4MultipageRows(copy, line, reader, 
								    informationContainer, formatContainer, ltTable, clientId, subSearchRegion.Top, subSearchRegion.Bottom, toleranceSettings );

                            if (processLineResult != null)
                            {
							 	result2.CompleteRows.AddRange(processLineResult.CompleteRows);
							 	result2.NotCompleteRows.AddRange(processLineResult.NotCompleteRows);
                            }
                        }

						// Repeated entries, by the row type's equality, are collapsed once per
						// processed row.
						result2.CompleteRows = result2.CompleteRows.Distinct().ToList();
						result2.NotCompleteRows = result2.NotCompleteRows.Distinct().ToList();

                        multiPageSw.Stop();

                        OnLineItemPageCompleted(reader.Page, reader.XmlFile, ocrResults.PageCount, multiPageSw.ElapsedMilliseconds);
                    }

                    // The same filter, multi-line fill and insertion as the per-page pass run on
                    // each previous-page container after all rows are searched.
                    foreach (var learningRowContainer in result2Container)
					{
						_lineItemFieldBoundaryFilter.RemoveBadRows(learningRowContainer, learningRowContainer.PageNo, _document);

						// The multi-page reader is passed here, unlike the per-page pass, so
						// multi-line filling can reach lines on other pages.
						FillMultiLineRowsIfNotAllreadyDone(ocrResults, dataTable.TableId, informationContainer, learningRowContainer.CompleteRows);

						AddBestResultsToTable(learningRowContainer, dataTable, recognitionSettings);
					}
				}
			}
        }

        /// <summary>
        /// Selects, per page after the first, the incomplete rows that could continue from the
        /// previous page and removes the rejected rows from that page's container.
        /// </summary>
        private static List<LearningRowResult2> GetPossibleNotCompletedRowsForMultipageSearch(LineItemDataTable dataTable, ConcurrentDictionary<int, LearningRowContainer> learningRowContainerPerPage)
        {
            List<LearningRowResult2> possibleNotCompleteMultipageRows = new List<LearningRowResult2>();

            // Returns an empty list when no page was processed.
            if (learningRowContainerPerPage.Any())
            {
                var rows = dataTable.Rows;
                var certainNoncompleteMultipageRows = new List<LearningRowResult2>();

                var lineItemTypeService = IoC_Kernel.Kernel.Instance.Get<ILineItemTypeService>();
                var lineItems = lineItemTypeService.GetLineItemTypes();
                var lineItemTypeForDataRowIds = lineItems.Where(x => x.InternalName == "Data").Select(x => x.Id);

                //Remove all NotCompleteMultipageRows on first page
				foreach (var learningRowContainer in learningRowContainerPerPage.Values)
				{
					// Page 1 rows cannot continue from an earlier page, so its incomplete rows are
					// cleared from its container.
					if (learningRowContainer.PageNo == 1)
					{
                        learningRowContainer.NotCompleteRows.Clear();
					}
					else
					{
                        // Rows that may still be continuations; rows rejected below go to
                        // certainNoncompleteMultipageRows.
                        List<LearningRowResult2> possibleRows = new List<LearningRowResult2>();

						foreach (LearningRowResult2 notCompleteRow in learningRowContainer.NotCompleteRows)
						{
							bool isPossibleRow = learningRowContainer.PageNo > 1;

							if (isPossibleRow)
							{
								// Rows with no found cell are rejected.
								isPossibleRow = notCompleteRow.FoundCellsCount > 0;

								if (isPossibleRow)
								{
                                    // Data rows already in the table on the same page decide
                                    // whether this row can be a continuation.
                                    var allRectsOnSamePageIsUncomplete = rows.Where(x => x.Page == notCompleteRow.Page && lineItemTypeForDataRowIds.Contains(x.LineItemTypeId)).ToList();

									if (allRectsOnSamePageIsUncomplete.Any())
									{
										// Top of the highest data row on the page; a continuation
										// must start at or above it.
										var min = allRectsOnSamePageIsUncomplete.Min(x => x.Region(x.Page).Top);
										foreach (var uncompleteRow in allRectsOnSamePageIsUncomplete)
										{
											isPossibleRow = notCompleteRow.Page > 1;

											if (isPossibleRow)
											{
												var completedRowRegion = notCompleteRow.Region;
												// A row starting below the highest data row is
												// rejected; the min does not change between
												// iterations, so the result is the same for each
												// data row.
												isPossibleRow = completedRowRegion.Top <= min;

												if (isPossibleRow)
												{
													var uncompletRowRegion = uncompleteRow.Region(learningRowContainer.PageNo);
													// A row overlapping any data row, with a tolerance
													// of 25, is rejected and the loop stops.
													isPossibleRow = !uncompletRowRegion.IntersectsWithTolerance(completedRowRegion, 25);

													if (!isPossibleRow)
													{
														_log.DebugFormat($"Remove uncomplete Row by Intersect with complete Row: {uncompleteRow}");
														break;
													}
												}
											}
										}
									}
								}
							}

							// A row passes when there are no data rows on the page, or when it
							// lies above all of them and overlaps none.
							if (isPossibleRow)
							{
								possibleRows.Add(notCompleteRow);
							}
							else
							{
								certainNoncompleteMultipageRows.Add(notCompleteRow);
							}
						}

                        // Overlapping candidates are reduced to the best-ranked one of each group.
                        if (possibleRows.Any())
						{
							// Ranked by more static results, then more found cells, then more
							// lines.
							var sortedRows = possibleRows.OrderByDescending(x => x.StaticResults.Count).ThenByDescending(x => x.FoundCellsCount).ThenByDescending(x => x.LineCount).ToList();

							foreach (LearningRowResult2 learningRowResult2 in sortedRows)
							{
                                // Candidates already removed by a better-ranked row are skipped,
                                // so they cannot remove others.
                                if(certainNoncompleteMultipageRows.Contains(learningRowResult2))
                                    continue;

								//Remove rows intersecting with a better rated row - Bug #8937
								var intersectRows = possibleRows.Where(x => (x != learningRowResult2) && (x.Region.IntersectsWithTolerance(learningRowResult2.Region, 25))).ToList();
								// Example: candidates X (rank 1) and Y (rank 2) intersect; X runs
								// first and removes Y, and Y is then skipped in the loop.
								if (intersectRows.Any())
								{
									foreach (LearningRowResult2 intersectRow in intersectRows)
									{
										possibleRows.Remove(intersectRow);
										certainNoncompleteMultipageRows.Add(intersectRow);
									}
								}
							}
						}

						// Rejected rows are removed from the page container as well as from the
						// candidate list.
						foreach (LearningRowResult2 removeIt in certainNoncompleteMultipageRows)
						{
							learningRowContainer.NotCompleteRows.Remove(removeIt);
						}

						// The candidates that remain from each page are collected into one list
						// for the multipage search.
						possibleNotCompleteMultipageRows.AddRange(possibleRows);
					}
				}
            }

            return possibleNotCompleteMultipageRows;
        }

        #endregion
    }
}
