/*
 * Matches trained line-item rules against one OCR line of a page and collects candidate rows. For
 * each rule the rightmost trained cell is located on the line first. The shift between its trained
 * and found position is stored as MovementLeftBorder and moves every later cell search sideways,
 * while the found item becomes the reference whose top anchors those searches vertically.
 * Remaining cells are then searched in a fixed order; each accepted OCR item joins a foundOcrItems
 * list that later searches receive, and each processed cell joins a checked list so no cell is
 * searched twice. The filled LearningRowResult2 is finally sorted into the complete or incomplete
 * rows of the returned container.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Recognition;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.RegexLists;
using valreza.Learning.Core.IServices.ValueLists;
using valreza.Learning.Core.Services.LineItems.Recognition.Selectors;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition.LineItems;
using System.Text;
using valreza.AF.Common;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.CI;
using FieldType = valreza.Learning.Domain.Entities.CI.FieldType;
using valreza.Learning.Domain.Entities.Files;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.CI;
using Ninject;

namespace valreza.Learning.Core.Services.LineItems.Recognition
{
    /// <summary>
    /// Diese Klasse ist für das anlernen einer Positionszeile verantwortlich. Es wird dabei also vom Benutzer auf einem Dokument eine Positionszeile verarbeitet.
    /// Diese Klasse ermittelt dann alle möglichen Positionseintrage und erstellt hierfür eine Lernspur. Eine Lernspur besteht aus einem Bereich innerhalb
    /// der Positionszeile (z.B. Mengenfeld) und dessen Content. So wird eine Lernspur von einem Mengenfeld mit dem Inhalt 25 erstellt.
    /// </summary>
    public class LearningRowFinder : ILearningRowFinder
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(LearningRowFinder));
        private readonly IFieldService _fieldService;
        private readonly IRegexListRecognitionService _regexListRecognitionServiceService;
        private readonly IValueListRecognitionService _valueListRecognitionService;
        private readonly IPerformanceLogger _performanceLogger;
        private readonly RecognitionDocument _document;
        private readonly NormalizationHelperForTraining _normalizationHelperForTraining;
        /// <summary>
        /// Field id of the field with internal name StaticText, or -1 when the field service has
        /// none; AddCell uses it as the cell id for fixed-value cells.
        /// </summary>
        private readonly int _staticTextId = -1;
        /// <summary>
        /// Cell id that AddCell gives to undefined cells; it stays -1 for every instance.
        /// </summary>
        private readonly int _undefinedCellId = -1;
        /// <summary>
        /// Top edge used by GetRowLearning when a search region has to be stretched over several
        /// lines or across a page change; GetRowLearning4MultipageRows takes its own value instead.
        /// </summary>
        private readonly int _topBarrierBorder = -1;
        /// <summary>
        /// Lower limit for stretched search regions in the public
        /// FindItemByComputedIndexBestMatchByRefItem, applied only when greater than zero.
        /// </summary>
        private readonly int _bottomBorder = -1;
        /// <summary>
        /// Profile of the document, loaded only when a document with a positive ProfileId is given;
        /// otherwise it stays null and _writeDebugLog stays false.
        /// </summary>
        private readonly Domain.Entities.Profiles.Profile _profile;
        private readonly bool _writeDebugLog;

        /// <summary>
        /// Only fieldService is checked for null. The value-list and normalization services, and
        /// the profile service when a profile id is present, are resolved from the kernel rather
        /// than passed in, so the kernel must be set up before construction.
        /// </summary>
        public LearningRowFinder(IFieldService fieldService, IRegexListRecognitionService regexListRecognitionServiceService, IPerformanceLogger performanceLogger, int topBarrierBorder, int bottomBorder, RecognitionDocument document)
        {
            if (fieldService == null) throw new ArgumentNullException(nameof(fieldService));
            this._fieldService = fieldService;
            this._regexListRecognitionServiceService = regexListRecognitionServiceService;
            this._performanceLogger = performanceLogger;
            _valueListRecognitionService = Kernel.Instance.Get<IValueListRecognitionService>();

            // A missing StaticText field is tolerated: the id falls back to -1.
            Field staticTextCol = fieldService.GetFieldByInternalName("StaticText");
            _staticTextId = staticTextCol?.Id ?? -1;

            _topBarrierBorder = topBarrierBorder;
            _bottomBorder = bottomBorder;
            this._document = document;

            INormalizationService normalizationService = Kernel.Instance.Get<INormalizationService>();
            _normalizationHelperForTraining = new NormalizationHelperForTraining(normalizationService);


            if (document != null && document.ProfileId > 0)
            {
                var profileService = Kernel.Instance.Get<IProfileService>();
                _profile = profileService.GetById(document.ProfileId);
                // The profile setting decides whether detailed line-item debug output is written;
                // its default is whether the code runs on a developer machine.
                _writeDebugLog = _profile.GetCustomSettingValue(CaptureThis.Common.Profiles.ProfileCustomSettingConstants.LINEITEMS_LOG_DEBUG_DETAILS, DebugTools.IsDeveloperPC());
            }

        }

        /// <summary>
        /// Runs every trained rule against the line and gathers all resulting rows in one container
        /// for reader.Page. Each rule gets its own foundOcrItems list and LearningRowResult2, so
        /// items claimed by one rule do not block another. A rule whose rightmost trained cell is
        /// not found on this line contributes nothing. line, reader and lineItemTable are used
        /// without null checks.
        /// </summary>
        public LearningRowContainer GetRowLearning(OcrLine line, SinglePageResultReader reader, List<TrainedLineItem> trainedLineItems, LineItemInformationContainer informationContainer, LineItemFormatContainer formatContainer, LineItemTable lineItemTable, int clientId, ToleranceSettings toleranceSettings)
        {
            if (informationContainer == null) throw new ArgumentNullException(nameof(informationContainer));
            if (trainedLineItems == null) throw new ArgumentNullException(nameof(trainedLineItems));
            if (formatContainer == null) throw new ArgumentNullException(nameof(formatContainer));

            RegionRecorder.Instance.Record("Debug",
                 line.Page, line.LineIndex, line.Region,
                 "LineItems", "Check-Line", $"Check Line: {line.LineIndex}", Color.Yellow);
            LearningRowContainer currentContainer = new LearningRowContainer(reader.Page);
            foreach (TrainedLineItem trainedLineItem in trainedLineItems)
            {
                List<OcrItem> foundOcrItems = new List<OcrItem>();
                // Null when the table has no type with the rule's LineItemTypeId; the result is
                // still built.
                string internalNameOfLineItemType = lineItemTable.Types.FirstOrDefault(x => x.Id == trainedLineItem.LineItemTypeId)?.InternalName;

                LearningRowResult2 learningRowResult = new LearningRowResult2()
                {
                    TrainedLineItemId = trainedLineItem.Id,
                    TrainedLineItem = trainedLineItem,
                    LineItemTypeId = trainedLineItem.LineItemTypeId,
                    CellNotFoundCounter = 0,
                    InternalNameOfLineItemType = internalNameOfLineItemType
                };



                // Only on a developer machine or with a debugger attached, and only in validation
                // mode: the rule is flagged as trained on this line when the line is on the
                // trained page, overlaps the trained rightmost cell and the rule's file belongs to
                // the same archive as the document. The flag drives extra error logging and
                // debugger breaks further down; it does not change which cells match.
                if (DebugTools.IsDeveloperPC() || Debugger.IsAttached)
                {
                    TrainedLineItemCellData maxRightData = trainedLineItem.MaxRightData;
                    if (_document != null && _document.Mode == CaptureThis.Common.ManagerMode.Validation)
                    {
                        if (line.Page == maxRightData.Page && line.Region.IntersectsWith(maxRightData.Region))
                        {
                            var fileService = Kernel.Instance.Get<IFileService>();
                            File file = fileService.GetFile(trainedLineItem.FileId);
                            if (file != null && file.ArchiveId == _document.ArchiveId)
                            {
                                learningRowResult.IsTrainedOnThisLine = true;
                                _log.InfoFormat("Run {0} on trained line {1}", trainedLineItem.Id, line);
                            }

                        }
                    }
                }


                // Reset before each rule so recognized state set on the reader by the previous
                // rule's searches does not carry over into this one.
                SetRecognizedStateHelper.ResetRecognizedState(reader);
                // Must run before any other cell search of the rule: it sets
                // learningRowResult.MovementLeftBorder, which every later search adds to its
                // trained X position.
                LearningMatchResult maxRightResult= SearchForMaxRightColumn(line, reader, formatContainer, learningRowResult, foundOcrItems, trainedLineItem, lineItemTable, clientId, toleranceSettings);
                if (maxRightResult != null)
                {
                    learningRowResult.MandatoryCheck(trainedLineItem.MaxRightData);
                    var maxRightItem = maxRightResult.OcrItem;
                    RegionRecorder.Instance.Record("Debug", maxRightItem.Page, maxRightItem.Line, maxRightItem.Region,
                        "LineItems", "Found RightItem", "Found RightItem " + maxRightItem.Text, Color.Yellow, trainedLineItem.Id);
                    if (_writeDebugLog)
                    {
                        WriteLog($"Found-MaxRightData: {maxRightItem} on {maxRightItem.Page}.{maxRightItem.Line} by #{trainedLineItem.Id}");
                    }

                    // The found rightmost item becomes the reference item; later searches on the
                    // same page place their regions relative to its top.
                    GetRowLearningCore(line, reader, informationContainer, formatContainer, lineItemTable, clientId, foundOcrItems, trainedLineItem, currentContainer, maxRightItem, learningRowResult, _topBarrierBorder,  toleranceSettings);
                }
                else
                {
                    if(_log.IsDebugEnabled) _log.DebugFormat("MaxRightResult not found");
                    // A rule that was trained on exactly this line but whose rightmost cell is not
                    // found is logged as an error, written to the document log and breaks into the
                    // debugger once.
                    if (learningRowResult.IsTrainedOnThisLine)
                    {
                        string errorString = $"Positionsregel #{trainedLineItem.Id} für {trainedLineItem.MaxRightData} wird nicht auf der trainierten Seite erkannt!";
                        _log.ErrorFormat(errorString);
                        WriteLog(errorString, "Error");
                        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(errorString);
                    }
                }
            }

            return currentContainer;
        }

        /// <summary>
        /// Resolves the log service on every call and writes the message against the current
        /// document; logEntryType is passed through, for example "Error" for the trained-line
        /// failure above.
        /// </summary>
        private void WriteLog(string msg, string logEntryType = "Debug")
        {
            var logService = Kernel.Instance.Get<ILogService>();
            logService.WriteLog(_document, msg, logEntryType: logEntryType);
        }


        /// <summary>
        /// Entry point for a row whose cells continue on another page. The caller passes the
        /// reference item found earlier, the existing LearningRowResult2 and its foundOcrItems, so
        /// cells already recognized stay in the result. Because the reference item lies on a
        /// different page than reader.Page, GetRowLearningCore treats the call as a group start.
        /// The returned container only holds rows for reader.Page.
        /// </summary>
        public LearningRowContainer GetRowLearning4MultipageRows(OcrLine line, SinglePageResultReader reader, LineItemInformationContainer informationContainer, LineItemFormatContainer formatContainer, LineItemTable lineItemTable, int clientId, List<OcrItem> foundOcrItems, TrainedLineItem trainedLineItem, OcrItem referenceItem, LearningRowResult2 learningRowResult, int topBarrierBorder, ToleranceSettings toleranceSettings)
        {

            LearningRowContainer currentContainer = new LearningRowContainer(reader.Page);
            GetRowLearningCore(line, reader, informationContainer, formatContainer, lineItemTable, clientId, foundOcrItems, trainedLineItem, currentContainer, referenceItem, learningRowResult, topBarrierBorder, toleranceSettings);
            return currentContainer;
        }


        /// <summary>
        /// Searches all remaining trained cells of one rule relative to referenceItem and
        /// classifies the result. Order: rightmost cell (already done by the caller), leftmost
        /// cell, static texts, trained cells via FindTrainedCells, then undefined cells. Each step
        /// adds its cells to checkedTrainedCells, so a cell listed in several collections is
        /// searched only once and the first step that reaches it decides how. The same
        /// learningRowResult is returned and may also be added to currentContainer.
        /// </summary>
        private LearningRowResult2 GetRowLearningCore(OcrLine line, SinglePageResultReader reader, LineItemInformationContainer informationContainer, LineItemFormatContainer formatContainer, LineItemTable lineItemTable, int clientId, List<OcrItem> foundOcrItems, TrainedLineItem trainedLineItem, LearningRowContainer currentContainer, OcrItem referenceItem, LearningRowResult2 learningRowResult, int topBarrierBorder,  ToleranceSettings toleranceSettings)
        {


            // True when the reference item is on another page than the reader, meaning the row
            // continues across a page break; searches then use stretched regions, and
            // GetBottomBarrier uses the current line instead of the reference item.
            bool isStartOfGroup = reader.Page != referenceItem.Page;
            List<TrainedLineItemCellData> checkedTrainedCells = new List<TrainedLineItemCellData>();

            // The rightmost cell is marked checked up front because SearchForMaxRightColumn
            // already recorded its result.
            checkedTrainedCells.Add(trainedLineItem.MaxRightData);

            // On a page change every cell already recorded in the result is also marked checked,
            // so only cells still missing from the earlier page are searched here.
            if (isStartOfGroup)
            {
                var allLearningCellResults = learningRowResult.GetAllLearningCellResults();
                foreach (LearningCellResult2 cellResult in allLearningCellResults)
                {
                    TrainedLineItemCellData data = cellResult.TrainedLineItemCellData as TrainedLineItemCellData;
                    if (data != null)
                    {
                        if (!checkedTrainedCells.Contains(data))
                        {
                            checkedTrainedCells.Add(data);
                        }
                    }
                }
            }


            // Reference comparison: for a rule whose leftmost and rightmost cell are the same
            // object the leftmost search is skipped.
            if (trainedLineItem.MaxLeftData != trainedLineItem.MaxRightData)
            {
                var data = trainedLineItem.MaxLeftData;
                if (data != null)
                {
                    // The leftmost cell is searched ahead of the other collections, so its match
                    // is already in foundOcrItems when the remaining cells are searched.
                    LearningMatchResult maxLeftResult = RecognizeCellOfAnyType(line, reader, formatContainer, lineItemTable, clientId, foundOcrItems, trainedLineItem, referenceItem, learningRowResult, topBarrierBorder, toleranceSettings, data, isStartOfGroup, checkedTrainedCells);
                    learningRowResult.MandatoryCheck(data);
                    checkedTrainedCells.Add(data);
                    if (maxLeftResult == null)
                    {
                        if (DebugTools.IsDeveloperPC())
                        {
                            DebugCTTools.WriteLine4Debug($"MaxLeftData '{data.OcrItem.Text}' not found for Rule {trainedLineItem.Id} and '{referenceItem}' on '{line}' Page:{referenceItem.Page} LN:{referenceItem.Line}");
                        }
                    }
                }
            }


            // Static texts come before the field cells; each is tested against the checked list
            // here and again inside RecognizeCellOfAnyType.
            foreach (TrainedLineItemCellData data in trainedLineItem.Data.StaticTexts)
            {
                if (checkedTrainedCells.Contains(data))
                {
                    continue;
                }

                RecognizeCellOfAnyType(line, reader, formatContainer, lineItemTable, clientId, foundOcrItems, trainedLineItem, referenceItem, learningRowResult, topBarrierBorder, toleranceSettings, data, isStartOfGroup, checkedTrainedCells);
                checkedTrainedCells.Add(data);
            }

            FindTrainedCells(line, reader, formatContainer, lineItemTable, clientId, foundOcrItems, trainedLineItem, referenceItem, learningRowResult, topBarrierBorder, toleranceSettings, isStartOfGroup, checkedTrainedCells);

            //Undefined Cells ermitteln
            if (learningRowResult.CellNotFoundCounter <= 1)
            {
                // Reached only while CellNotFoundCounter is at most 1. The counter rises only in
                // AddCell for missed mandatory cells, so with two or more missing mandatory cells
                // undefined cells are not searched and FillMultiLineCells does not run.
                List<TrainedLineItemCellData> cells = trainedLineItem.Data.UndefinedCells;
                RecognizeCells(line, reader, formatContainer, clientId, foundOcrItems, trainedLineItem, referenceItem, learningRowResult, topBarrierBorder, toleranceSettings, cells, isStartOfGroup, checkedTrainedCells, lineItemTable);

                // When undefined cells are not allowed, MultiLineRowExtender.FillMultiLineCells
                // runs on the result and AreMultiLineColumnsFilled becomes true; with undefined
                // cells allowed the flag is set false and no extension runs.
                if (!trainedLineItem.AllowUndefinedCells)
                {
                    MultiLineRowExtender multiLineRowExtender = new MultiLineRowExtender();
                    multiLineRowExtender.FillMultiLineCells(learningRowResult, reader, informationContainer, lineItemTable, trainedLineItem);
                    learningRowResult.AreMultiLineColumnsFilled = true;
                }
                else
                {
                    learningRowResult.AreMultiLineColumnsFilled = false;
                }
            }



            // The result was created for this rule in GetRowLearning or by the caller of
            // GetRowLearning4MultipageRows, so the type ids must agree.
            Debug.Assert(learningRowResult.LineItemTypeId == trainedLineItem.LineItemTypeId);
            //CheckAllMandatoryFieldsAdded
            if (learningRowResult.FoundAllMandatoryCells)
            {
                // A complete row needs all mandatory cells, all non-description regexes matched,
                // and either no undefined cells or a rule that allows them. Example: all mandatory
                // cells found but one regex unmatched puts the row into NotCompleteRows with a
                // debug log entry.
                if (learningRowResult.AllRegexesWithoutDescriptionsMatched
                    && (!learningRowResult.HasUndefinedCells || trainedLineItem.AllowUndefinedCells))
                {

                    DebugCTTools.WriteLine4Debug($"Found possible Complete Row: {learningRowResult} by {referenceItem} at Line:{referenceItem.Line} on Page:{reader.Page}");
                    RegionRecorder.Instance.Record("Success", learningRowResult.Page, learningRowResult.TopLine,
                        learningRowResult.Region, "LineItems", "Add CompleteRows", "CompleteRow: " + learningRowResult.GetText(), Color.Yellow, trainedLineItem.Id);
                    currentContainer.CompleteRows.Add(learningRowResult);

                }
                else
                {
                    if (learningRowResult.AllRegexesWithoutDescriptionsMatched == false)
                    {
                        _log.DebugFormat($"AllRegexesWithoutDescriptionsMatched: {learningRowResult}");
                    }

                    if (learningRowResult.HasUndefinedCells == true)
                    { 
                        _log.DebugFormat($"HasUndefinedCells: {learningRowResult}");
                    }

                    currentContainer.NotCompleteRows.Add(learningRowResult);
                }
            }
            else
            {
                // Without all mandatory cells the row is kept as incomplete only when at least one
                // cell was found; an empty result is dropped.
                if (learningRowResult.LearningCellResults.Count > 0)
                {
                    currentContainer.NotCompleteRows.Add(learningRowResult);
                }
            }



            return learningRowResult;
        }

        /// <summary>
        /// Searches the trained cells in four passes: mandatory good cells, mandatory bad cells,
        /// optional good cells, optional bad cells. Each pass receives the foundOcrItems and
        /// checked cells left by the earlier ones, so mandatory cells get first pick of the OCR
        /// items, and good cells come before bad ones within each group.
        /// </summary>
        private void FindTrainedCells(OcrLine line, SinglePageResultReader reader, LineItemFormatContainer formatContainer, LineItemTable lineItemTable, int clientId, List<OcrItem> foundOcrItems, TrainedLineItem trainedLineItem, OcrItem referenceItem, LearningRowResult2 learningRowResult, int topBarrierBorder,  ToleranceSettings toleranceSettings, bool isStartOfGroup, List<TrainedLineItemCellData> checkedTrainedCells)
        {
            {
                List<TrainedLineItemCellData> cells = trainedLineItem.Data.GoodCells.Where(x => x.Mandatory).ToList();
                RecognizeCells(line, reader, formatContainer, clientId, foundOcrItems, trainedLineItem, referenceItem, learningRowResult, topBarrierBorder, toleranceSettings, cells, isStartOfGroup, checkedTrainedCells, lineItemTable);
            }


            {
                List<TrainedLineItemCellData> cells = trainedLineItem.Data.BadCells.Where(x => x.Mandatory).ToList();
                RecognizeCells(line, reader, formatContainer, clientId, foundOcrItems, trainedLineItem, referenceItem, learningRowResult, topBarrierBorder, toleranceSettings, cells, isStartOfGroup, checkedTrainedCells, lineItemTable);
            }


            {
                List<TrainedLineItemCellData> cells = trainedLineItem.Data.GoodCells.Where(x => !x.Mandatory).ToList();
                RecognizeCells(line, reader, formatContainer, clientId, foundOcrItems, trainedLineItem, referenceItem, learningRowResult, topBarrierBorder, toleranceSettings, cells, isStartOfGroup, checkedTrainedCells, lineItemTable);
            }


            {
                List<TrainedLineItemCellData> cells = trainedLineItem.Data.BadCells.Where(x => !x.Mandatory).ToList();
                RecognizeCells(line, reader, formatContainer, clientId, foundOcrItems, trainedLineItem, referenceItem, learningRowResult, topBarrierBorder, toleranceSettings, cells, isStartOfGroup, checkedTrainedCells, lineItemTable);
            }
        }

        /// <summary>
        /// Dispatches one cell to the matching search. A cell already in checkedTrainedCells
        /// returns null without searching or recording anything. A positive StaticTextId wins over
        /// IsUndefined, and any other cell is treated as a column cell. The caller adds the cell to
        /// checkedTrainedCells afterwards; this method does not.
        /// </summary>
        private LearningMatchResult RecognizeCellOfAnyType(OcrLine line, SinglePageResultReader reader, LineItemFormatContainer formatContainer, Domain.Entities.Recognition.LineItems.LineItemTable lineItemTable, int clientId, List<OcrItem> foundOcrItems, TrainedLineItem trainedLineItem, OcrItem referenceItem, LearningRowResult2 learningRowResult, int topBarrierBorder,  ToleranceSettings toleranceSettings, TrainedLineItemCellData cellData, bool isPageChange, List<TrainedLineItemCellData> checkedTrainedCells)
        {
            if (checkedTrainedCells.Contains(cellData))
            {
                return null;
            }

            LearningMatchResult ret;
            if (cellData.StaticTextId > 0)
            {
                ret = RecognizeStaticText(line, reader, clientId, foundOcrItems, trainedLineItem, referenceItem, learningRowResult, topBarrierBorder, toleranceSettings, cellData, isPageChange);
            }
            else if (cellData.IsUndefined)
            {
                ret = RecognizeUndefinedCell(line, reader, clientId, foundOcrItems, trainedLineItem, referenceItem, learningRowResult, topBarrierBorder, toleranceSettings, cellData, isPageChange);
            }
            else
            {
                ret = RecognizeCellWithColumnId(line, reader, clientId, foundOcrItems, trainedLineItem, referenceItem, learningRowResult, topBarrierBorder, toleranceSettings, cellData, isPageChange, formatContainer);
            }

            return ret;
        }


        /// <summary>
        /// Static texts must match the trained text exactly, ordinally or after trimming special
        /// chars, at the trained position shifted by MovementLeftBorder. AddCell is called without
        /// a column, so the cell needs IsFixedValue set; otherwise a found match makes AddCell
        /// throw NotSupportedException.
        /// </summary>
        private LearningMatchResult RecognizeStaticText(OcrLine line, SinglePageResultReader reader, int clientId, List<OcrItem> foundOcrItems, TrainedLineItem trainedLineItem, OcrItem referenceItem,  LearningRowResult2 learningRowResult, int topBarrierBorder,  ToleranceSettings toleranceSettings, TrainedLineItemCellData cellData, bool isPageChange)
        {
            LearningMatchResult learningMatchResult = FindStatictextColumnOrUndefinedCellByFormat(reader, foundOcrItems, line, referenceItem, trainedLineItem, cellData, clientId, learningRowResult, topBarrierBorder, isPageChange,  toleranceSettings, learningRowResult.MovementLeftBorder, line.Region.Top, 0, true);

            AddCell(learningRowResult, cellData, null, learningMatchResult, foundOcrItems);
            return learningMatchResult;
        }


        /// <summary>
        /// Runs RecognizeCellOfAnyType for each cell not yet checked and then marks it checked, in
        /// list order; earlier cells in the list therefore claim OCR items first.
        /// </summary>
        private void RecognizeCells(OcrLine line, SinglePageResultReader reader, LineItemFormatContainer formatContainer, int clientId, List<OcrItem> foundOcrItems, TrainedLineItem trainedLineItem, OcrItem referenceItem, LearningRowResult2 learningRowResult, int topBarrierBorder,  ToleranceSettings toleranceSettings, List<TrainedLineItemCellData> cells, bool isPageChange, List<TrainedLineItemCellData> checkedCells, LineItemTable lineItemTable)
        {
            foreach (TrainedLineItemCellData cellData in cells)
            {
                if (checkedCells.Contains(cellData))
                {
                    continue;
                }

                RecognizeCellOfAnyType(line, reader, formatContainer, lineItemTable, clientId, foundOcrItems, trainedLineItem, referenceItem, learningRowResult, topBarrierBorder, toleranceSettings, cellData, isPageChange, checkedCells);
                checkedCells.Add(cellData);
            }
        }

        /// <summary>
        /// The rightmost cell was handled by SearchForMaxRightColumn, so it returns null here
        /// without recording a second result. The column comes from the field service, not from the
        /// line item table; a ColumnId of 0 or less means no column, and AddCell then depends on
        /// the cell's IsFixedValue or IsUndefined flag.
        /// </summary>
        private LearningMatchResult RecognizeCellWithColumnId(OcrLine line, SinglePageResultReader reader, int clientId, List<OcrItem> foundOcrItems, TrainedLineItem trainedLineItem, OcrItem referenceItem, LearningRowResult2 learningRowResult, int topBarrierBorder,  ToleranceSettings toleranceSettings, TrainedLineItemCellData cellData, bool isPageChange, LineItemFormatContainer formatContainer)
        {
            if (cellData == trainedLineItem.MaxRightData)
            {
                return null;
            }

            Field column = cellData.ColumnId > 0 ? _fieldService.GetField(cellData.ColumnId) : null;

            LearningMatchResult learningMatchResult = FindItemByComputedIndexBestMatchByRefItem(reader, foundOcrItems,line, referenceItem, trainedLineItem, cellData, clientId, learningRowResult, topBarrierBorder, isPageChange, toleranceSettings, column, formatContainer);
            AddCell(learningRowResult, cellData, column, learningMatchResult, foundOcrItems);
            return learningMatchResult;
        }


        /// <summary>
        /// Same positional search as for static texts but without the exact-text requirement, so
        /// any OCR item at the expected place can fill an undefined cell.
        /// </summary>
        private LearningMatchResult RecognizeUndefinedCell(OcrLine line, SinglePageResultReader reader, int clientId, List<OcrItem> foundOcrItems, TrainedLineItem trainedLineItem, OcrItem referenceItem, LearningRowResult2 learningRowResult,  int topBarrierBorder,  ToleranceSettings toleranceSettings, TrainedLineItemCellData cellData, bool isPageChange)
        {
            LearningMatchResult learningMatchResult = null;

            learningMatchResult = FindStatictextColumnOrUndefinedCellByFormat(reader, foundOcrItems, line, referenceItem, trainedLineItem, cellData, clientId, learningRowResult, topBarrierBorder, isPageChange,  toleranceSettings, learningRowResult.MovementLeftBorder, line.Region.Top, 0, false);
            
            AddCell(learningRowResult, cellData, null, learningMatchResult, foundOcrItems);

            return learningMatchResult;
        }




        /// <summary>
        /// Searches the rule's rightmost trained cell on the line without a reference item. The
        /// column is taken from the line item table first and from the field service otherwise. The
        /// movement is stored whether or not an item matched: 0 when the search stopped before
        /// choosing an item, otherwise the shift computed for the chosen item.
        /// </summary>
        private LearningMatchResult SearchForMaxRightColumn(OcrLine line, SinglePageResultReader reader, LineItemFormatContainer formatContainer, LearningRowResult2 learningRowResult, List<OcrItem> foundOcrItems, TrainedLineItem trainedLineItem, LineItemTable lineItemTable, int clientId, ToleranceSettings toleranceSettings)
        {
            TrainedLineItemCellData cellData = trainedLineItem.MaxRightData;

            Field column = cellData.ColumnId > 0 ? GetColumnField(lineItemTable, cellData.ColumnId) : null;

            if (learningRowResult.IsTrainedOnThisLine)
            {
                _log.InfoFormat("Search for {0} on {1}", trainedLineItem.MaxRightData, line);
            }

            LearningMatchResult learningMatchResult = FindItemByComputedIndexBestMatchForRightCell(reader, foundOcrItems, line, null, trainedLineItem, cellData, column, formatContainer, out int movementLeftBorder, clientId, toleranceSettings);

            learningRowResult.MovementLeftBorder = movementLeftBorder;
            // Recorded through AddCell like every other cell, so a missing mandatory rightmost
            // cell already counts in CellNotFoundCounter.
            AddCell(learningRowResult, cellData, column, learningMatchResult, foundOcrItems);
            if (learningMatchResult != null)
            {
                _log.InfoFormat("Found {0} on {1}", learningMatchResult, line);
            }


            return learningMatchResult;
        }


        /// <summary>
        /// Records one search outcome. A match adds its OCR item to foundOcrItems and a cell to the
        /// result: as a column cell when columnField is known, else as static text with
        /// _staticTextId, else as undefined with _undefinedCellId; a cell that fits none of these
        /// throws NotSupportedException. A miss only counts when the cell is mandatory, raising
        /// CellNotFoundCounter by one.
        /// </summary>
        private void AddCell(LearningRowResult2 learningRowResult,  TrainedLineItemCellData cellData, Field columnField, LearningMatchResult matchResult, List<OcrItem> foundOcrItems)
        {
            if (matchResult != null)
            { 
                if (cellData.Mandatory)
                {
                    if (DebugTools.IsDeveloperPC())
                    {
                        // Developer-machine check only: on the trained line the recognized text
                        // should equal the trained text, and a difference is logged as an error
                        // without changing the result.
                        if (learningRowResult.IsTrainedOnThisLine)
                        {
                            if (cellData.OcrItem.Text != matchResult.OcrItem.Text)
                            {
                                string debuginfo = $"ColumnValue for {cellData} not correct '{cellData.OcrItem.Text}' vs '{matchResult.OcrItem.Text}' for TrainedLineRule: {learningRowResult.TrainedLineItemId} but trained on this Line";
                                _log.Error(debuginfo);
                            }
                        }
                    }
                }

                foundOcrItems.Add(matchResult.OcrItem);
                if (columnField != null)
                {
                    _log.DebugFormat("Column: {0} found: {1}", columnField.Name, matchResult.OcrItem.Text);
                    // The value-list flag is true only when ValueLists is non-null and has at
                    // least one entry; the internal names of the column's field types are passed
                    // as a list.
                    learningRowResult.AddCell(columnField.Id,  matchResult.IntersectionDistance, matchResult.RegexMatched,  matchResult.OcrItem,  columnField.InternalName, columnField.FieldTypes.Select(x=>x.InternalName ).ToList(), columnField.Name, matchResult.ComputedRegionOnImage, cellData.IsFixedValue, cellData.StaticTextId, cellData.IsUndefined, cellData.UndefinedTextId, (columnField.ValueLists != null && columnField.ValueLists.Any()), cellData, matchResult.NormalizedText);
                }
                else if (cellData.IsFixedValue)
                {
                    learningRowResult.AddCell(_staticTextId, matchResult.IntersectionDistance, matchResult.RegexMatched, matchResult.OcrItem, "StaticText", null, StringLibrary.static_lineitem_text, matchResult.ComputedRegionOnImage, cellData.IsFixedValue, cellData.StaticTextId, cellData.IsUndefined, cellData.UndefinedTextId, false, cellData, matchResult.NormalizedText);
                }
                else if (cellData.IsUndefined)
                {
                    learningRowResult.AddCell(_undefinedCellId, matchResult.IntersectionDistance, matchResult.RegexMatched,  matchResult.OcrItem,  "Undefined", null, StringLibrary.undefined_lineitem_text, matchResult.ComputedRegionOnImage, cellData.IsFixedValue, cellData.StaticTextId, cellData.IsUndefined, cellData.UndefinedTextId, false, cellData, matchResult.NormalizedText);
                }
                else
                    throw new NotSupportedException(cellData.ToString());
            }
            else
            {
                _log.DebugFormat("Column: {0} not found", cellData.FieldId);
                if (cellData.Mandatory)
                {
                    //Nicht matches auf gelernter Seite loggen
                    if (learningRowResult.IsTrainedOnThisLine)
                    {
                        string debugInfo = $"Column: '{cellData}' not found for TrainedLineRule: {learningRowResult.TrainedLineItemId} but trained on this Line";
                        _log.Error(debugInfo);
                        if (Debugger.IsAttached)
                        {
                            DebugCTTools.BreakIfDebuggerIsAttached(debugInfo);
                        }

                    }

                    // This counter decides in GetRowLearningCore whether undefined cells are
                    // searched; optional misses never increment it.
                    learningRowResult.CellNotFoundCounter++;
                }
            }
        }

        /// <summary>
        /// Prefers the column definition of the line item table and falls back to the field service
        /// when the table has none for fieldId.
        /// </summary>
        private Field GetColumnField(LineItemTable lineItemTable, int fieldId)
        {
            Field ret = lineItemTable.GetColumn(fieldId) ?? _fieldService.GetField(fieldId);
            return ret;
        }



        /// <summary>
        /// Positional search used for static texts and undefined cells. The trained ComputedRegion
        /// is placed relative to the reference item: shifted right by MovementLeftBorder, widened
        /// by the width tolerance on both sides, and moved down to the reference item's top (bottom
        /// barrier minus reference height). An empty ComputedRegion or a null line gives null.
        /// </summary>
        public LearningMatchResult FindStatictextColumnOrUndefinedCellByFormat(SinglePageResultReader reader, List<OcrItem> foundItems, OcrLine line, OcrItem referenceItem, TrainedLineItem trainedItem, TrainedLineItemCellData cellData, int clientId, LearningRowResult2 learningRowResult, int topBarrierBorder, bool isPageChange,  ToleranceSettings toleranceSettings, int old, int columnTop, int otherBottom, bool exactMatch)
        {
            Rectangle computedRegion = cellData.ComputedRegion;
            if (computedRegion == Rectangle.Empty)
            {
                _log.WarnFormat("Computed Region is empty");
                return null;
            }

            if (line != null)
            {
                int bottomBarrier = GetBottomBarrier(reader, line, referenceItem, isPageChange);

                int heightTolerance = toleranceSettings.GetHeightTolerance(reader);
                int widthTolerance = toleranceSettings.GetWidthTolerance(reader);
                int columnHeight = computedRegion.Height;
                int offset = learningRowResult.MovementLeftBorder;
                // Example: ComputedRegion X=1000 and Width=500, MovementLeftBorder 30 and width
                // tolerance 100 give left 930 and width 700, so the region spans 930 to 1630.
                int left = computedRegion.X + offset - widthTolerance;
                int width = computedRegion.Width + 2 * widthTolerance;

                //Direkt unter dem refItem
                int movingToBottom = bottomBarrier - referenceItem.Region.Height;
                // Without a page change the barrier is the reference item's bottom, so
                // movingToBottom equals the reference item's top; for example a reference bottom
                // of 5000 and height 200 give 4800, and a trained Y of 0 puts the search at 4800.
                int top = computedRegion.Y + movingToBottom;

                Rectangle statictextSearchRegion = new Rectangle(left, top, width, computedRegion.Height);
                Rectangle searchRegion;
                // Rules that ignore line counts, and rows continuing on a new page, search from
                // topBarrierBorder down to whichever lies lower on the page: the bottom barrier or
                // the bottom of the positional region.
                if (trainedItem.IgnoreLineCount | isPageChange)
                {
                    var bottom = Math.Max(bottomBarrier, statictextSearchRegion.Bottom);

                    int height = bottom - topBarrierBorder;
                    searchRegion = new Rectangle(left, topBarrierBorder, width, height);
                }
                else
                {
                    searchRegion = statictextSearchRegion;
                }

                RegionRecorder.Instance.Record(reader.Page, searchRegion, "LineItems", "FindStatictextColumnOrUndefinedCellByFormat", Color.Aqua);
                var learningMatch = new LearningMatchResult(searchRegion);
                // Without a column GetItemsForRegion returns long groups intersecting the region
                // with a tolerance of 25, so columnHeight does not affect the result here.
                var res = GetItemsForRegion(reader, searchRegion, null,  false, columnHeight).ToList();
                if (res.Any())
                {

                    // Candidates must pass the exact-text test when required and have a left edge
                    // near the search left, with three times the height tolerance as the
                    // horizontal allowance. Ranking: larger intersection with the search region
                    // first, then smaller left-edge distance, then larger width difference.
                    var resOrdered = res.Where(v => (exactMatch == false || IsExactMatch(cellData, v)) && v.Region.Left.IsSimilar(searchRegion.Left, heightTolerance * 3)).OrderByDescending(v => v.Region.GetIntersectionPercentage(searchRegion)).ThenBy(v => Math.Abs(v.Region.Left - searchRegion.Left)).ThenByDescending(v => Math.Abs(v.Region.Width - searchRegion.Width)).ToList();
                    if (resOrdered.Any())
                    {
                       // The unstretched positional region is passed as the expected region, so
                       // even after a stretched search the ranking favours items near the trained
                       // position; column and format container are null on this path.
                       return  FindItemByComputedIndexBestMatchByRefItem(reader, trainedItem, cellData, null, null, learningRowResult, isPageChange,  toleranceSettings, resOrdered, heightTolerance, widthTolerance, statictextSearchRegion, learningMatch, clientId, foundItems);
                    }


                }
            }
            return null;
        }

        /// <summary>
        /// Ordinal comparison first; if that fails, both texts are compared after TrimSpecialChars,
        /// and only that second kind of match is logged.
        /// </summary>
        private static bool IsExactMatch(TrainedLineItemCellData cellData, OcrItem ocrItem)
        {
            bool canFind;
            canFind = ocrItem.Text == cellData.Value;
            if (canFind == false)
            {
                canFind = ocrItem.Text.TrimSpecialChars() == cellData.Value.TrimSpecialChars();
                if (canFind)
                {
                    _log.DebugFormat("{0} == {1}", ocrItem.Text, cellData.Value);
                }
            }
            return canFind;
        }

        /// <summary>
        /// Fills NormalizedText, IntersectionDistance and RegexMatched of a result whose OcrItem is
        /// already set; expectedRegion is the trained position. Any exception is logged and sets
        /// RegexMatched false.
        /// </summary>
        public void FillLearningMatchResult(TrainedLineItem trainedItem, TrainedLineItemCellData cellData, Field columnField, LearningMatchResult learningMatchResult, LineItemFormatContainer formatContainer, Rectangle expectedRegion)
        {
            try
            {

                string normalizedText;
                // An already normalized text is reused, so normalization runs at most once per
                // result object.
                if (string.IsNullOrWhiteSpace(learningMatchResult.NormalizedText))
                {
                    normalizedText = _normalizationHelperForTraining.ApplyNormalization(cellData, learningMatchResult.OcrItem.Text);
                    learningMatchResult.NormalizedText = normalizedText;
                }
                else
                {
                    normalizedText = learningMatchResult.NormalizedText;
                }


                string[] formats = null;
                if (formatContainer != null && columnField != null)
                {
                    formats = formatContainer.GetRegexFormatsForColumnAndType(columnField.Id, trainedItem.LineItemTypeId);
                }

                // For amount or number columns and for non-left alignments the distance is the
                // closer of the two edge distances; otherwise only the left edge counts. Example:
                // expected 1000 to 1500 and item 1100 to 1500 give 0 for a right-aligned number
                // column but 100 for a left-aligned text.
                bool isNumberOrMoney = columnField != null && columnField.IsAmountOrNumberType();
                Alignment alignment = columnField.GetAlignment();
                if (isNumberOrMoney || alignment != Alignment.Left)
                {

                    int diffLeft = Math.Abs(learningMatchResult.OcrItem.Region.Left - expectedRegion.Left);
                    int diffRight = Math.Abs(learningMatchResult.OcrItem.Region.Right - expectedRegion.Right);

                    int diff = Math.Min(diffRight, diffLeft);
                    learningMatchResult.IntersectionDistance = diff;
                }
                else
                {
                    learningMatchResult.IntersectionDistance = Math.Abs(learningMatchResult.OcrItem.Region.Left - expectedRegion.Left);
                }


                // Text columns and amount or number columns count as matched without checking the
                // text. Columns with a default-recognition field type need the normalized text to
                // equal the trained value exactly; if it does not, the method returns at once and
                // the special-format check below is not tried.
                if (columnField != null && columnField.IsTextType())
                {
                    learningMatchResult.RegexMatched = true;
                }
                else if (isNumberOrMoney)
                {
                    learningMatchResult.RegexMatched = true;
                }
                else if (columnField != null && columnField.FieldTypes.Any(x => x.FieldRecognitionType == CaptureThis.Common.Recognition.FieldRecognitionType.Default))
                {
                    learningMatchResult.RegexMatched = string.Equals(learningMatchResult.NormalizedText, cellData.Value);
                    if (learningMatchResult.RegexMatched == false)
                        return;    //Fieldtypen Datum, Money, Number, Date, Email, Plz passen vom Typ nicht zur TrainingLine
                }
                else if (formats != null)
                {
                    // Otherwise, when formats exist, a match of any column format or of the cell's
                    // own regex is enough.
                    if ((normalizedText.IsMatch(formats)) || Regex.IsMatch(normalizedText, cellData.Regex))
                    {
                        learningMatchResult.RegexMatched = true;
                    }
                }

                // Last chance for a column: any regex list of the column's special formats
                // recognizing the normalized text.
                if (learningMatchResult.RegexMatched == false && columnField != null)
                {
                    learningMatchResult.RegexMatched = CheckSpecialFormatForRegexMatched(columnField, learningMatchResult.NormalizedText);
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                learningMatchResult.RegexMatched = false;
            }
        }


        /// <summary>
        /// Returns true as soon as one special format assigned to one of the column's
        /// special-format field types has a regex list that the regex list service recognizes in
        /// text; formats without a regex list are skipped, and a null column gives false.
        /// </summary>
        private bool CheckSpecialFormatForRegexMatched(Field column, string text)
        {
            if (column != null)
            {
                IEnumerable<SpecialFormatFieldType> specialFormatFieldTypes = column.FieldTypes.OfType<SpecialFormatFieldType>();
                foreach (SpecialFormatFieldType fieldType in specialFormatFieldTypes)
                {
                    foreach (SpecialFormat recSpecialFormat in fieldType.AssignedSpecialFormats)
                    {
                        if (recSpecialFormat.RegexList != null && _regexListRecognitionServiceService.Recognize(text, recSpecialFormat.RegexList))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// Finds the rule's rightmost trained cell on the given line and reports how far it sits
        /// from its trained position. The vertical band is derived from the line and the trained
        /// region, the horizontal band is widened by at least 700 on each side, and only items
        /// whose MinLine is this line count. If nothing matches, a second attempt moves the band to
        /// the top of the line's last inner item. movementLeftBorder stays 0 unless a candidate was
        /// selected.
        /// </summary>
        public LearningMatchResult FindItemByComputedIndexBestMatchForRightCell(SinglePageResultReader reader, List<OcrItem> foundItems,  OcrLine line, RecognitionResult headerResult, TrainedLineItem trainedLineItem, TrainedLineItemCellData cellData, Field columnField, LineItemFormatContainer formatContainer, out int movementLeftBorder, int clientId,  ToleranceSettings toleranceSettings)
        {
            movementLeftBorder = 0;
            Rectangle computedRegion = cellData.ComputedRegion;

            if (computedRegion == Rectangle.Empty)
            {
                _log.WarnFormat("Computed Region is empty");
                return null;
            }

            // The tolerance is never below 700, so the rightmost cell can still be found when the
            // row is shifted far to either side.
            int widthTolerance = Math.Max(toleranceSettings.GetWidthTolerance(reader), 700);
            // Rejects the line early when the trained region does not overlap it horizontally.
            bool isComputed = IsComputedRegionInLineRegion(line, computedRegion, trainedLineItem);
            if (!isComputed)
            {
                return null;
            }


            //Ausweitung der Suche auf die gesammte Höhe der gelernten PosRegel sonst kann beim Suchen des Maxright der Wert am Zeilende wegschneiden
            int height = Math.Max(computedRegion.Height, line.Region.Height);
            {
                // The band is at least the line height but never more than twice the trained
                // height.
                height = Math.Min(height, computedRegion.Height * 2);  //allow max duplication of search region
            }
            int diff = height - computedRegion.Height;
            // Example: trained Y 20 and height 100, line top 5000 and height 250. Height becomes
            // min(max(100,250),200)=200, diff 100, top max(5000,5120)=5120. Height stays 200, and
            // the overlap 200+5120-5250=70 shrinks it to 130, so the band runs from 5120 to the
            // line bottom at 5250. A negative Y plus diff is clamped to the line top.
            var top = Math.Max(line.Region.Top, line.Region.Top + computedRegion.Y + diff);
          
            height = Math.Min(height, line.Region.Height);

            // Cuts the band so it never reaches below the line bottom.
            int overlap = height + top - line.Region.Bottom;
            if (overlap > 0)
            {
                height -= overlap;
            }
               
            Rectangle searchRegion = new Rectangle(computedRegion.X, top, computedRegion.Width, height);
            

            LearningMatchResult learningMatch = new LearningMatchResult(searchRegion);
            var left = searchRegion.X - widthTolerance;
            var right = searchRegion.Right + widthTolerance;
            var width = right - left;
            var rightSearchRegion = new Rectangle(left, searchRegion.Y, width, searchRegion.Height);

            int heightTolerance = toleranceSettings.GetHeightTolerance(reader);

            RegionRecorder.Instance.Record("Debug",
                reader.Page, line.LineIndex, rightSearchRegion, "LineItems", "Search RightItem", $"Search RightItem for {cellData}", Color.Aqua, trainedLineItem.Id);

            // Restricted to items starting on this line, so text from neighbouring lines inside
            // the widened band cannot become the rightmost cell.
            ICollection<OcrItem> ocrItemsForSearchRegion = GetItemsForRegion(reader, rightSearchRegion, columnField, false, heightTolerance);
            ocrItemsForSearchRegion = ocrItemsForSearchRegion.Where(x => x.MinLine == line.LineIndex).ToArray();


            // searchRegion, not the widened rightSearchRegion, is the reference for ranking and
            // movement.
            FindItemByComputedIndexBestMatchForRightCell(foundItems, trainedLineItem, cellData, columnField, formatContainer, ref movementLeftBorder, clientId, ocrItemsForSearchRegion, searchRegion, learningMatch, out LearningMatchResult findItemByComputedIndexBestMatchForRightCell);

            if (findItemByComputedIndexBestMatchForRightCell != null)
                return findItemByComputedIndexBestMatchForRightCell;

            {
                Rectangle searchRegionOriginal = searchRegion;

                // Retry for OCR lines made of several inner items: the band's top moves to the
                // last inner item's top plus trained Y, and the retry only runs if this changes
                // the region. InnerItems must not be empty here, since Last throws on an empty
                // sequence.
                searchRegion.Y = line.InnerItems.Last().Region.Top + computedRegion.Y;

                if (searchRegion != searchRegionOriginal)
                {
                    rightSearchRegion.Y = searchRegion.Y;
                    RegionRecorder.Instance.Record("Debug",
                        reader.Page, line.LineIndex, rightSearchRegion, "LineItems", "Search RightItem", $"Search RightItem for {cellData}", Color.Aqua, trainedLineItem.Id);


                    ocrItemsForSearchRegion = GetItemsForRegion(reader, rightSearchRegion, columnField, false, heightTolerance);
                    ocrItemsForSearchRegion = ocrItemsForSearchRegion.Where(x => x.MinLine == line.LineIndex).ToArray();

                    FindItemByComputedIndexBestMatchForRightCell(foundItems, trainedLineItem, cellData, columnField, formatContainer, ref movementLeftBorder, clientId, ocrItemsForSearchRegion, searchRegion, learningMatch, out LearningMatchResult findItemByComputedIndexBestMatchForRightCell2);
                    if (findItemByComputedIndexBestMatchForRightCell2 != null)
                        return findItemByComputedIndexBestMatchForRightCell2;
                }
            }


            return null;
        }

        /// <summary>
        /// Rectangle is a value type, so setting Y only changes the local copy. With the Y values
        /// aligned the test asks whether the trained region overlaps the line horizontally; a miss
        /// is recorded for debugging.
        /// </summary>
        private static bool IsComputedRegionInLineRegion(OcrLine lineRegion, Rectangle searchRegion, TrainedLineItem trainedLineItem)
        {
            searchRegion.Y = lineRegion.Region.Y;
            var isComputed = lineRegion.Region.IntersectsWith(searchRegion);
            if (isComputed == false)
            {
                RegionRecorder.Instance.Record("Debug", lineRegion.Page, lineRegion.LineIndex, searchRegion, "LineItems",
                    "Search RightItem", "ComputedRegion is not overlapping", Color.Orange, trainedLineItem.Id);
            }

            return isComputed;
        }

        /// <summary>
        /// Chooses the best candidate for the rightmost cell and computes the horizontal shift.
        /// Candidates are filtered by field checks when the cell has a field or field type, by
        /// exact text for static texts, or not at all; they are ranked by intersection with
        /// searchRegion and then by edge distance according to the trained alignment. The first is
        /// taken; on any earlier exit the out result stays null.
        /// </summary>
        private void FindItemByComputedIndexBestMatchForRightCell(List<OcrItem> foundItems, TrainedLineItem trainedItem, TrainedLineItemCellData cellData, Field columnField, LineItemFormatContainer formatContainer, ref int movementLeftBorder, int clientId, ICollection<OcrItem> ocrItemsForSearchRegion, Rectangle searchRegion, LearningMatchResult learningMatch, out LearningMatchResult findItemByComputedIndexBestMatchForRightCell)
        {
            findItemByComputedIndexBestMatchForRightCell = null;
            if (ocrItemsForSearchRegion != null && ocrItemsForSearchRegion.Any())
            {
                ICollection<OcrItem> res;
                if (cellData.FieldTypeId > 0 || cellData.FieldId > 0)
                {

                   
                    // Loads the field type once and stores it on the cell data, so later searches
                    // of the same cell reuse it.
                    if (cellData.FieldTypeId > 0 && cellData.FieldType == null)
                        cellData.FieldType = Kernel.Instance.Get<IFieldTypeService>().GetFieldtype(cellData.FieldTypeId);


                    string[] formats = null;
                    if (columnField != null)
                    {
                        formats = formatContainer.GetRegexFormatsForColumnAndType(columnField.Id, trainedItem.LineItemTypeId);
                    }
                    else
                    {
                        // Without a column the cell's own regex, if any, is the only format; with
                        // a column, formatContainer must not be null.
                        if(string.IsNullOrWhiteSpace(cellData.Regex) == false)
                            formats = new [] { cellData.Regex };
                    }

                    res = ocrItemsForSearchRegion.Where(
                            v => v.CheckAgainstTrainedLineItemCell(foundItems, formats, cellData, columnField, _regexListRecognitionServiceService, _valueListRecognitionService, clientId)).ToArray();
                    if (!res.Any())
                    {
                        return;
                    }
                    if (_writeDebugLog)
                    {
                        foreach (OcrItem ocrItem in res)
                        {
                            _log.InfoFormatOrConsole($"Found {ocrItem.Text} on {ocrItem.Page}.{ocrItem.MinLine} by Formats by LineItemRule #{trainedItem.Id}");
                        }
                    }
                }
                else if (cellData.StaticTextId > 0)
                {
                    // Static-text cells without field information keep only candidates whose text
                    // equals the trained value.
                    res = ocrItemsForSearchRegion.Where(ocrItem => IsExactMatch(cellData, ocrItem)).ToArray();
                    if (!res.Any())
                    {
                        return;
                    }

                    if (_writeDebugLog)
                    {
                        foreach (OcrItem ocrItem in res)
                        {
                            _log.InfoFormatOrConsole($"Found {ocrItem.Text} on {ocrItem.Page}.{ocrItem.MinLine} as StaticText by LineItemRule #{trainedItem.Id}");
                        }
                    }

                }
                else
                {
                    res = ocrItemsForSearchRegion;
                    if (_writeDebugLog)
                    {
                        foreach (OcrItem ocrItem in res)
                        {
                            _log.InfoFormatOrConsole($"Found {ocrItem.Text} on {ocrItem.Page}.{ocrItem.MinLine} by LineItemRule #{trainedItem.Id}");
                        }
                    }
                }


                if (res.Any())
                {
                    Alignment cellDataAlignment = cellData.Alignment;

                    if (_writeDebugLog && DebugTools.IsDeveloperPC() && Debugger.IsAttached)
                    {
                        StringBuilder debug = new StringBuilder();
                        foreach (OcrItem ocrItem in res)
                        {
                            int searchIntersection = searchRegion.GetIntersectionPercentage(ocrItem.Region);
                            int itemIntersection = ocrItem.Region.GetIntersectionPercentage(searchRegion);
                            debug.AppendLine($"{ocrItem.Text} IntersectionPercentage={searchIntersection} / {itemIntersection} (Search:{searchRegion} vs Match:{ocrItem.Region})");
                        }

                        _log.DebugFormatOrConsole(debug.ToString());
                    }


                    IOrderedEnumerable<OcrItem> res2;
                    // Right-aligned cells prefer items whose right edge is closest, left-aligned
                    // ones the left edge, others the left and then the right edge; a larger width
                    // difference breaks remaining ties.
                    if (cellDataAlignment == Alignment.Right)
                    {
                        res2 = res.OrderByDescending(v => searchRegion.GetIntersectionPercentage(v.Region)).ThenBy(v => Math.Abs(v.Region.Right - searchRegion.Right)).ThenByDescending(v => Math.Abs(v.Region.Width - searchRegion.Width));
                    }
                    else if (cellDataAlignment == Alignment.Left)
                    {
                        res2 = res.OrderByDescending(v => searchRegion.GetIntersectionPercentage(v.Region)).ThenBy(v => Math.Abs(v.Region.Left - searchRegion.Left)).ThenByDescending(v => Math.Abs(v.Region.Width - searchRegion.Width));
                    }
                    else
                    {
                        res2 = res.OrderByDescending(v => searchRegion.GetIntersectionPercentage(v.Region)).ThenBy(v => Math.Abs(v.Region.Left - searchRegion.Left)).ThenBy(v => Math.Abs(v.Region.Right - searchRegion.Right)).ThenByDescending(v => Math.Abs(v.Region.Width - searchRegion.Width));
                    }

                    OcrItem[] res3 = res2.ToArray();
                    OcrItem selected = res3.ElementAt(0);

                    AlignmentDetector detector = new AlignmentDetector();
                    // The detected alignment of the chosen item overrides the trained one when
                    // they differ, unless detection fails and returns Unknown.
                    Alignment possibleAlignment = detector.DetectAlignment(searchRegion, selected.Region);

                    if (possibleAlignment == Alignment.Unknown)
                    {
                        _log.Warn($"Can not detect Alignment for SearchRegion: {searchRegion} vs FoundElement:{selected.Region}");
                    }

                    Alignment dataAlignment;
                    if (possibleAlignment != cellDataAlignment && possibleAlignment != Alignment.Unknown)
                    {
                        _log.Warn($"UnexpectedAlignment Detected: {possibleAlignment} vs CellData:{cellDataAlignment}");
                        dataAlignment = possibleAlignment;
                    }
                    else
                    {
                        dataAlignment = cellDataAlignment;
                    }


                    // Movement examples with a search band from 1000 to 1500: a right-aligned item
                    // from 1040 to 1520 gives 20; a left-aligned item starting at 980 gives -20; a
                    // centred item from 1060 to 1500 has its centre at 1280 against 1250 and gives
                    // 30.
                    if (dataAlignment == Alignment.Left)
                    {
                        movementLeftBorder = selected.Region.Left - searchRegion.Left;
                    }
                    else if (dataAlignment == Alignment.Right)
                    {
                        movementLeftBorder = selected.Region.Right - searchRegion.Right;
                    }
                    else
                    {
                        if (dataAlignment != Alignment.Center)
                        {
                            _log.WarnFormat("Non expected Alignment: {0}", dataAlignment);
                        }


                        int iTemCenter = selected.Region.Left + (int)(selected.Region.Width / 2);
                        int searchCenter = searchRegion.Left + (int)(searchRegion.Width / 2);

                        movementLeftBorder = iTemCenter - searchCenter;
                    }

                    // Large positive shifts are logged, and above 3000 capped at 3000; negative
                    // shifts are not limited.
                    if (movementLeftBorder > 1500)
                    {
                        if (movementLeftBorder > 3000)
                        {
                            _log.ErrorFormat("Very High Search Region Movement! {0} Reduce to 3000 Twips", movementLeftBorder);
                            movementLeftBorder = 3000;
                        }
                        else
                        {
                            _log.WarnFormat("High Search Region Movement! {0}", movementLeftBorder);
                        }
                    }

                    // movementLeftBorder is already set at this point, so a candidate rejected by
                    // the special-format check below still leaves its shift in movementLeftBorder
                    // while the result is null.
                    string normalizedText = _normalizationHelperForTraining.ApplyNormalization(cellData, selected.Text);
                    learningMatch.NormalizedText = normalizedText;
                    if (columnField != null)
                    {
                        // Special-format columns reject the candidate when no special format
                        // parses the normalized text; other columns always pass
                        // CheckSpecialFormat.
                        if (CheckSpecialFormat(columnField, normalizedText) == false)
                        {
                            _log.ErrorFormatOrConsole($"{normalizedText} is not Matching for {columnField}");
                            findItemByComputedIndexBestMatchForRightCell = null;
                            return;
                        }
                    }

                    // When normalization changed the text, it is written onto the object returned
                    // by CloneWithInnerItemClones, not onto the selected item itself.
                    if (normalizedText.Equals(selected.Text, StringComparison.Ordinal) == false)
                    {
                        learningMatch.OcrItem = selected.CloneWithInnerItemClones();
                        learningMatch.OcrItem.Text = normalizedText;
                    }
                    else
                    {
                        learningMatch.OcrItem = selected;
                    }
                    
                    // The distance is the smaller of the right and left edge differences to
                    // searchRegion.
                    learningMatch.IntersectionDistance = Math.Min(Math.Abs(learningMatch.OcrItem.Region.Right - searchRegion.Right), Math.Abs(learningMatch.OcrItem.Region.Left - searchRegion.Left));
                    learningMatch.RegexMatched = true;

                    findItemByComputedIndexBestMatchForRightCell = learningMatch;
                }
            }
        }


        /// <summary>
        /// Non-special-format fields always pass. Special-format fields pass when the format parser
        /// accepts text for at least one of their special-format field types; a fresh ParseResult
        /// is used for each attempt.
        /// </summary>
        private  bool CheckSpecialFormat(Field recField, string text)
        {
            if (recField.IsSpecialFormatField())
            {
                IFieldFormatParser formatParser = Kernel.Instance.Get<IFieldFormatParser>();
                foreach (FieldType fieldType in recField.FieldTypes)
                {
                    if (fieldType is SpecialFormatFieldType specialFormatFieldType)
                    {
                        var parseResult = new ParseResult();
                        bool check = formatParser.ParseSpecialFormatFieldType(text, specialFormatFieldType, ref parseResult);
                        if (check)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
            return true;
        }



        /// <summary>
        /// Searches one column cell below the reference item. searchRegion is the trained position
        /// shifted by MovementLeftBorder and placed at the reference item's top; searchRegion2
        /// widens it by the width tolerance on both sides; searchRegion3 is what is scanned and is
        /// stretched vertically for rules ignoring line counts or on page changes. A first pass
        /// with full cell checks ranks against searchRegion; text or value-list columns get a
        /// second pass with relaxed checks ranked against searchRegion2.
        /// </summary>
        public LearningMatchResult FindItemByComputedIndexBestMatchByRefItem(SinglePageResultReader reader,  List<OcrItem> foundItems, OcrLine line, OcrItem referenceItem, TrainedLineItem trainedItem, TrainedLineItemCellData cellData, int clientId, LearningRowResult2 learningRowResult, int topBarrierBorder, bool isPageChange,  ToleranceSettings toleranceSettings, Field column, LineItemFormatContainer formatContainer)
        {
            Rectangle computedRegion = cellData.ComputedRegion;

            if (computedRegion == Rectangle.Empty)
            {
                _log.WarnFormat("Computed Region is empty");
                return null;
            }

            // Reference comparison; it only changes the debug label and the warning recorded for
            // this search.
            bool isLeftDataItem = trainedItem.MaxLeftData == cellData;

            // Clears the recognized state on the reader before each cell search.
            SetRecognizedStateHelper.ResetRecognizedState(reader);

            int bottomBarrier = GetBottomBarrier(reader, line, referenceItem, isPageChange);

            int offset = learningRowResult.MovementLeftBorder;
            int left = computedRegion.X + offset;
            int ColumnHeight = computedRegion.Height;

            //Direkt unter dem refItem
            int movingToBottom = bottomBarrier - referenceItem.Region.Height;
            int top = computedRegion.Y + movingToBottom;

            // Example: ComputedRegion (1000, 0, 500, 200), MovementLeftBorder 30, reference item
            // bottom 5000 and height 200, width tolerance 100: searchRegion is (1030, 4800, 500,
            // 200) and searchRegion2 is (930, 4800, 700, 200).
            Rectangle searchRegion = new Rectangle(left, top, computedRegion.Width, ColumnHeight);

            int heightTolerance = toleranceSettings.GetHeightTolerance(reader);
            int widthTolerance = toleranceSettings.GetWidthTolerance(reader);
            left -= widthTolerance;

            int width = computedRegion.Width + 2 * widthTolerance;
            Rectangle searchRegion2 = new Rectangle(left, top, width, ColumnHeight);

            Rectangle searchRegion3;

            // Stretched regions run from topBarrierBorder down to the lower of the bottom barrier
            // and searchRegion2's bottom, capped by _bottomBorder when that is positive. Example:
            // top barrier 1000, both bottoms 5000 and _bottomBorder 4500 give a height of 3500.
            if (trainedItem.IgnoreLineCount | isPageChange)
            {
                int bottom = Math.Max(bottomBarrier, searchRegion2.Bottom);

                if (_bottomBorder > 0)
                  bottom = Math.Min(bottom, _bottomBorder);

                int searchHeight = bottom - topBarrierBorder;
               
                searchRegion3 = new Rectangle(left, topBarrierBorder, width, searchHeight);
            }
            else
            {
                searchRegion3 = searchRegion2;
            }


            LearningMatchResult learningMatch = new LearningMatchResult(searchRegion3);

            if (isLeftDataItem)
            {
                RegionRecorder.Instance.Record("Debug",
                                              reader.Page, line.LineIndex, searchRegion3, "LineItems", "Search CellItem", "Search LeftItem", Color.Aqua, trainedItem.Id);
            }
            else
            {
                RegionRecorder.Instance.Record("Debug",
                                              reader.Page, line.LineIndex, searchRegion3, "LineItems", "Search CellItem", "Search CellItem", Color.Aqua, trainedItem.Id);
            }

            // The column decides how items are gathered; ColumnHeight only matters for
            // article-number columns.
            OcrItem[] res = GetItemsForRegion(reader, searchRegion3, column, false, ColumnHeight).ToArray();


            if (!res.Any())
            {
                bool checkOnSameLine = trainedItem.IgnoreLineCount | isPageChange;
                if (checkOnSameLine)
                {
                    res = GetItemsForRegion(reader, searchRegion3, column, false, ColumnHeight).ToArray();
                }
            }

            // With no items the miss is only logged and recorded for debugging, and the method
            // ends with null.
            if (!res.Any())
            {
                if (learningRowResult.IsTrainedOnThisLine)
                {
                    string errorString = $"Column: '{cellData}' not found for TrainedLineRule: #{learningRowResult.TrainedLineItemId} but trained on this Line";
                    _log.Error(errorString);
                    DebugCTTools.BreakIfDebuggerIsAttached(errorString);
                    RegionRecorder.Instance.Record("Error",
                        reader.Page, line.LineIndex, searchRegion3, "LineItems", "Search CellItem", "Trained CellItem not found", Color.Red, trainedItem.Id);
                }
                else
                {
                    if (isLeftDataItem)
                    {
                        RegionRecorder.Instance.Record("Warning",
                            reader.Page, line.LineIndex, searchRegion3, "LineItems", "Search CellItem", "LeftItem not found", Color.Orange, trainedItem.Id);
                    }
                }


            }

            if (res.Any())
            {
                // Items that RemoveOcrItemByPreCheck rejects against the items already found for
                // this rule are dropped before any matching.
                res = res.Where(o => !o.RemoveOcrItemByPreCheck(foundItems)).ToArray();
                
                //Search  on same horitontoal Line
                string[] formats = column != null ? formatContainer.GetRegexFormatsForColumnAndType(column.Id, trainedItem.LineItemTypeId) : null;



                // Loads and caches the field type on the cell data when only its id is known.
                if (cellData.FieldTypeId > 0 && cellData.FieldType == null)
                {
                    IFieldTypeService fieldTypeService = Kernel.Instance.Get<IFieldTypeService>();
                    cellData.FieldType = fieldTypeService.GetFieldtype(cellData.FieldTypeId);
                }


                // First pass: full check against the column formats, the cell data, the column and
                // the recognition services, ranked against the unwidened searchRegion.
                OcrItem[] bestMatchingItemOnLine = res.Where(o => o.CheckAgainstTrainedLineItemCell(foundItems, formats, cellData, column, _regexListRecognitionServiceService, _valueListRecognitionService, clientId)).ToArray();
                LearningMatchResult learningMatchResult = FindItemByComputedIndexBestMatchByRefItem(reader, trainedItem, cellData, column, formatContainer, learningRowResult, isPageChange, toleranceSettings, bestMatchingItemOnLine, heightTolerance, widthTolerance, searchRegion, learningMatch, clientId, foundItems);
                if (learningMatchResult != null)
                {
                    return learningMatchResult;
                }

                // Second pass only for text columns, or for columns with value lists that are not
                // special-format fields. It drops the cell, column and services from the check and
                // ranks against the widened searchRegion2, reusing the same LearningMatchResult.
                if (column != null && (column.IsTextField() ||
                (column.ValueLists != null && column.ValueLists.Any()
                && !column.IsSpecialFormatField())))
                {
                    OcrItem[] bestMatchingItemAnywhere = res.Where(o => o.CheckAgainstTrainedLineItemCell(foundItems, formats, null, null, null, null, clientId)).ToArray();
                    LearningMatchResult learningMatchResult2 = FindItemByComputedIndexBestMatchByRefItem(reader, trainedItem, cellData, column, formatContainer, learningRowResult, isPageChange, toleranceSettings, bestMatchingItemAnywhere, heightTolerance, widthTolerance, searchRegion2, learningMatch, clientId, foundItems);
                    if (learningMatchResult2 != null)
                    {
                        return learningMatchResult2;
                    }
                }

              
            }

            return null;
        }

        /// <summary>
        /// Shared selection step: keeps candidates that fit the row's line and the expected order
        /// of cells, optionally re-checks them against the cell's own regex, picks one and fills
        /// the result. Returns null as soon as a filter leaves nothing. A returned result is marked
        /// static or undefined from the cell data and has RegexMatched set to true.
        /// </summary>
        private LearningMatchResult FindItemByComputedIndexBestMatchByRefItem(SinglePageResultReader reader,  TrainedLineItem trainedItem, TrainedLineItemCellData cellData,
            Field column, LineItemFormatContainer formatContainer, LearningRowResult2 learningRowResult, bool isPageChange,
             ToleranceSettings toleranceSettings, IEnumerable<OcrItem> res, int heightTolerance, int widthTolerance,
            Rectangle expectedRegion, LearningMatchResult learningMatchResult, int clientId, List<OcrItem> foundItems)
        {
            if (!res.Any()) return null;

            var trainedCellsSameLineAndSortOrderAsExpectedFilter = new TrainedCellsSameLineAndSortOrderAsExpectedFilter();
            // The filter may also move expectedRegion, which is passed by reference; the moved
            // region is what the later ranking uses.
            res = trainedCellsSameLineAndSortOrderAsExpectedFilter.Filter(res, reader, cellData, learningRowResult, heightTolerance, widthTolerance, ref expectedRegion);
            if (!res.Any()) return null;


                // Cells with a field type must additionally pass a check against their own trained
                // regex alone; no column is passed to that check.
                if (cellData.FieldTypeId > 0)
                {
                    if (cellData.FieldType == null)
                    {
                        IFieldTypeService fieldTypeService = Kernel.Instance.Get<IFieldTypeService>();
                        cellData.FieldType = fieldTypeService.GetFieldtype(cellData.FieldTypeId);
                    }

                    res = res.Where(v => v.CheckAgainstTrainedLineItemCell(foundItems, new string[] { cellData.Regex }, cellData, null, _regexListRecognitionServiceService, _valueListRecognitionService, clientId)).ToList();
                }

                if (!res.Any()) return null;

                LearningMatchResult matchResult = FilterItemsAndFillLearningMatchResult(trainedItem, cellData, column, formatContainer, isPageChange, res, expectedRegion, learningMatchResult, toleranceSettings, reader);
                if (matchResult != null)
                {
                    matchResult.IsStatic = cellData.IsFixedValue;
                    matchResult.IsUndefined = cellData.IsUndefined;
                    matchResult.RegexMatched = true;
                }

                return matchResult;

        }


        /// <summary>
        /// Picks the best item in two attempts. Items are ranked by whether they intersect
        /// expectedRegion, then by the alignment-dependent vector distance, then by width
        /// difference. The first attempt keeps only items on the best item's line; if that yields
        /// nothing, the second uses all given items. Outside page changes both attempts also pass
        /// the selector's filter with the width tolerance.
        /// </summary>
        private LearningMatchResult FilterItemsAndFillLearningMatchResult(TrainedLineItem trainedItem, TrainedLineItemCellData cellData, Field column, LineItemFormatContainer formatContainer, bool isPageChange, IEnumerable<OcrItem> matchItems, Rectangle expectedRegion, LearningMatchResult learningMatchResult,  ToleranceSettings toleranceSettings, SinglePageResultReader reader)
        {
            // Descending order on a bool puts intersecting items before non-intersecting ones.
            var matchItemsOrdered = matchItems
                .OrderByDescending(v => v.Region.IntersectsWith(expectedRegion))
                .ThenBy(v => VectorTools.GetDifferenceVectorLenghtForAlignment(cellData.Alignment, v.Region, expectedRegion))
                .ThenBy(v => Math.Abs(v.Region.Width - expectedRegion.Width));


            // Debugger only: writes each candidate's text, distance and width difference, in
            // ranked order, to the debug log.
            if (Debugger.IsAttached)
            {
                StringBuilder debug = new StringBuilder();
                foreach (OcrItem ocrItem in matchItemsOrdered)
                {
                    debug.AppendFormat("Text: {0}", ocrItem.Text);
                    debug.AppendLine();
                    debug.AppendFormat("Diffvector: {0}", VectorTools.GetDifferenceVectorLenghtForAlignment(cellData.Alignment, ocrItem.Region, expectedRegion));
                    debug.AppendLine();
                    debug.AppendFormat("WidthDiff:  {0}", Math.Abs(ocrItem.Region.Width - expectedRegion.Width));
                    debug.AppendLine();
                }

                string errorString = debug.ToString();

                _log.DebugFormat(errorString);
            }



            if (matchItemsOrdered.Any())
            {
                OcrItem matchingItem = matchItemsOrdered.ElementAt(0);
                int possibleLine = matchingItem.Line;
                List<OcrItem> bestMatchingItemOnLine = matchItemsOrdered.Where(c => c.Line == possibleLine).ToList();

                OcrItemSelectorFactory ocrItemSelectorFactory = new OcrItemSelectorFactory();
                OcrItemSelector ocrItemSelector;
                // The selector comes from the cell's field type when it has one, otherwise from
                // the column, and in both cases uses the trained alignment.
                if (cellData.FieldTypeId > 0)
                {
                    IFieldTypeService fieldTypeService = Kernel.Instance.Get<IFieldTypeService>();
                    FieldType fieldType = fieldTypeService.GetFieldtype(cellData.FieldTypeId);
                    ocrItemSelector = ocrItemSelectorFactory.Create(fieldType, cellData.Alignment);
                }
                else
                {
                    ocrItemSelector = ocrItemSelectorFactory.Create(column, cellData.Alignment);
                }

                IEnumerable<OcrItem> selectableItems;
                if (!isPageChange)
                    selectableItems = ocrItemSelector.Filter(bestMatchingItemOnLine, expectedRegion, toleranceSettings.GetWidthTolerance(reader));
                else
                {
                    var items = bestMatchingItemOnLine;
                    selectableItems = items;
                }

                LearningMatchResult matchResult = FilterItemsAndFillLearningMatchResult(trainedItem, cellData, column, formatContainer, expectedRegion, learningMatchResult, ocrItemSelector, selectableItems);
                if (matchResult != null)
                    return matchResult;

                {
                    // Fallback over all items in their original unranked order; the selector's own
                    // ordering then decides.
                    selectableItems = isPageChange == false ? ocrItemSelector.Filter(matchItems, expectedRegion, toleranceSettings.GetWidthTolerance(reader)) : matchItems;
                    matchResult = FilterItemsAndFillLearningMatchResult(trainedItem, cellData, column, formatContainer, expectedRegion, learningMatchResult, ocrItemSelector, selectableItems);
                    return matchResult;
                }
            }

            return null;

        }


        /// <summary>
        /// Orders candidates with the selector, takes the first, stores its
        /// CloneWithInnerItemClones result as OcrItem and runs FillLearningMatchResult against
        /// expectedRegion. Empty input gives null and leaves learningMatchResult unchanged.
        /// </summary>
        private LearningMatchResult FilterItemsAndFillLearningMatchResult(TrainedLineItem trainedItem, TrainedLineItemCellData cellData, Field column, LineItemFormatContainer formatContainer, Rectangle expectedRegion, LearningMatchResult learningMatchResult, OcrItemSelector ocrItemSelector, IEnumerable<OcrItem> bestMatchingItemOnLine)
        {
            List<OcrItem> orderedBestMatchingItemOnLine = ocrItemSelector.Order(bestMatchingItemOnLine, expectedRegion).ToList();

            if (orderedBestMatchingItemOnLine.Any())
            {
                learningMatchResult.OcrItem = orderedBestMatchingItemOnLine.First().CloneWithInnerItemClones();
                FillLearningMatchResult(trainedItem, cellData, column, learningMatchResult, formatContainer, expectedRegion);
                return learningMatchResult;
            }

            return null;
        }

        /// <summary>
        /// Returns the Y used to place cells: the reference item's bottom on the same page, or the
        /// current line's bottom on a page change, where the reference item lies on another page.
        /// Callers subtract the reference item's height, so on the same page cells are positioned
        /// from the reference item's top.
        /// </summary>
        private static int GetBottomBarrier(SinglePageResultReader reader, OcrLine currentLine, OcrItem referenceItem, bool isPageChange)
        {
            int bottomBarrier;
            if (isPageChange)
            {
                bottomBarrier = reader.ImageHeight;
                bottomBarrier = currentLine.Region.Bottom;
            }
            else
            {
                bottomBarrier = referenceItem.Region.Bottom;
            }

            return bottomBarrier;
        }



        /// <summary>
        /// Gathers candidate OCR items for a region. Without a column, and for columns named
        /// Description or having any field type, long groups intersecting the region with a
        /// tolerance of 25 are used; with a column they are ordered by MinLine and then widest
        /// first. Article-number columns use word combinations. Other columns, and any exception,
        /// give an empty array and a debugger break.
        /// </summary>
        private ICollection<OcrItem> GetItemsForRegion(SinglePageResultReader reader, Rectangle searchRegion, Field column, bool checkIntersection, int expectedHeight)
        {
            try
            {
                if (column == null)
                {
                    var res = reader.LongGroups.Where(v => searchRegion.IntersectsWithTolerance(v.Region, 25)).ToArray();
                    return res;
                }

                if (column.InternalName == "ArticleNo" || column.InternalName == "ArticleNo2" || column.InternalName == "ArticleNo3")
                {
                    OcrItem[] ro = GetOcrItemsInRegionForArticleNumber(reader, searchRegion, checkIntersection, expectedHeight).ToArray();
                    return ro;
                }

                if (column.FieldTypes.Any(x => x.InternalName == "Description") || column.InternalName == "Description" ||
                    (column.FieldTypes != null && column.FieldTypes.Any()))
                {
                    var r = reader.LongGroups.Where(v => searchRegion.IntersectsWithTolerance(v.Region, 25)).OrderBy(v => v.MinLine).ThenByDescending(v => v.Region.Width).ToArray();
                    return r;
                }
                else
                {
                    _log.Error("GetItemsForRegion() for unsupported Field " + column.InternalName);
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }


            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Darf nicht auftreten");
            return new OcrItem[0];
        }


        /// <summary>
        /// Builds article-number candidates from words so that a number split into several words
        /// can still match. Each word is a candidate, then each pair whose second word lies further
        /// right, on a line within 2 and with a bottom within expectedHeight, and finally each
        /// line's combined words if not already present. Example: words AB and 123 on one line give
        /// AB, 123, AB 123 and the line combination. checkIntersection additionally requires a
        /// similar top and more than 20 percent intersection.
        /// </summary>
        private static IEnumerable<OcrItem> GetOcrItemsInRegionForArticleNumber(SinglePageResultReader reader, Rectangle searchRegion, bool checkIntersection, int expectedHeight)
        {
            IList<OcrItem> itemsInRegion;
            if (checkIntersection)
            {
                itemsInRegion = reader.Words
                    .Where(v => v.Region.IntersectsWith(searchRegion) && v.Region.Top.IsSimilar(searchRegion.Top, expectedHeight) && v.GetIntersectionPercentageOfItem(searchRegion) > 20).ToList();
            }
            else
            {
                itemsInRegion = reader.Words
                    .Where(v => v.Region.IntersectsWith(searchRegion)).ToList();
            }

            List<OcrItem> res = new List<OcrItem>();
            foreach (OcrItem item in itemsInRegion)
            {
                res.Add(item);
                foreach (OcrItem nextItem in itemsInRegion)
                {
                    if (item.Equals(nextItem))
                    {
                        continue;
                    }

                    if (nextItem.Region.Left > item.Region.Left)
                    {
                        if (nextItem.Line.IsSimilar(item.Line, 2) && nextItem.Region.Bottom.IsSimilar(item.Region.Bottom, expectedHeight))
                        {
                            // The pair gets a new item spanning both regions, on the reader's page
                            // and the lower line number, keeping both words as inner items.
                            OcrItem newItem = item.Clone(false);
                            newItem.Page = reader.Page;
                            newItem.Line = Math.Min(item.Line, nextItem.Line);
                            newItem.Region = item.Region.ConnectRectangle(nextItem.Region);
                            newItem.OriginalRegion = item.OriginalRegion.ConnectRectangle(nextItem.OriginalRegion);

                            string text;
                            // Text order follows the line numbers: a word from an earlier line
                            // comes first even though the pair was formed left to right.
                            if (item.Line > nextItem.Line)
                            {
                                text = nextItem.Text + " " + item.Text;
                            }
                            else
                            {
                                text = item.Text + " " + nextItem.Text;
                            }

                            newItem.Text = text;
                            newItem.InnerItems.Add(item);
                            newItem.InnerItems.Add(nextItem);

                            res.Add(newItem);
                        }
                    }
                }
            }

            // Adds one merged candidate per line via CombineItems; Contains decides duplicates by
            // the item's equality.
            IEnumerable<IGrouping<int, OcrItem>> idk = itemsInRegion.GroupBy(o => o.Line);
            foreach (IGrouping<int, OcrItem> grouping in idk)
            {
                OcrItem combinedItem = grouping.CombineItems();
                if (!res.Contains(combinedItem))
                {
                    res.Add(combinedItem);
                }
            }

            return res;
        }
    }
}
