/*
 * Recognizes a line-item table on a document by applying trained line-item rules, loaded for the
 * given fingerprints, to OCR results. Process copies its inputs into instance fields. Initialize
 * then loads the table, its types and the active rules. The rules are turned into an information
 * container and a format container. SearchForLineItemDataTables creates an empty output table and
 * hands it to the abstract ProcessRecognition, which subclasses implement using the protected
 * helpers for row learning, multi-line filling, row building, value and format assignment and
 * overlap removal. Per-call state lives in instance fields that Process sets and Cleanup clears,
 * so overlapping Process calls on one instance would share that state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Events;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.RegexLists;
using valreza.Learning.Core.IServices.ValueLists;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.FormatProvider;
using Ninject;

namespace valreza.Learning.Core.Services.LineItems.Recognition
{
    /// <summary>
    /// Subclasses supply the actual page scanning in ProcessRecognition; everything else here is
    /// shared setup, bookkeeping and post-processing used by those implementations.
    /// </summary>
    public abstract class LineItemRecognitionService : ServiceBase.ServiceBase, ILineItemRecognitionService
    {
        /// <summary>
        /// One logger is shared by every instance and subclass, and is tagged with this base type
        /// rather than the concrete subclass.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof (LineItemRecognitionService));

        private static readonly bool _writeLineForDebug = DebugCTTools.EnableWriteLine4Debug;

        /// <summary>
        /// These service references are resolved once in the constructor and never reassigned, so
        /// they survive Cleanup and are reused across Process calls.
        /// </summary>
        protected readonly ICIService _ciService;
        protected readonly IFieldService _fieldService;
        protected readonly ILineItemService _lineItemService;
        protected readonly ILogService _logService;
        /// <summary>
        /// Replaced with a fresh list on every SearchForLineItemDataTables call and read by Process
        /// afterwards; Cleanup leaves it as it is.
        /// </summary>
        protected volatile List<LineItemDataTable> _foundTables;
        /// <summary>
        /// Loaded in Initialize from the table id and needed by GetFormatContainer,
        /// SearchForLineItemDataTables and BuildAndAddRow; Cleanup sets it back to null.
        /// </summary>
        protected LineItemTable _lineItemTable;
        protected ManagerMode _mode;
        protected MultiPageResultReader _ocrResults;
        protected List<int> _fingerprintIds;
        protected FieldtableType _tableType;
        /// <summary>
        /// Holds the active rules gathered across all fingerprints; GetTrainedLineItemById and
        /// BuildAndAddRow search it, so they only work between Initialize and Cleanup.
        /// </summary>
        protected List<TrainedLineItem> _trainedLineItemsForFingerprint;
        protected readonly IRegexListRecognitionService _regexListRecognitionService;
        protected readonly IPerformanceLogger _performanceLogger;
        /// <summary>
        /// Starts as FreeForm, but Initialize overwrites it with StandardOcr or AlternativeOcr
        /// before any table is built; the value is stamped onto the output table and each row.
        /// </summary>
        protected RecognitionSource _recognitionSource = RecognitionSource.FreeForm;
        protected RecognitionDocument _document;
        /// <summary>
        /// Rebuilt and initialized from the profile on every Process call.
        /// </summary>
        protected LineItemFieldBoundaryFilter _lineItemFieldBoundaryFilter;
        protected Profile _profile;
        /// <summary>
        /// Read from a profile custom setting on each Process call, defaulting to whether the
        /// machine is a developer PC; it gates the per-row removal logging in
        /// RemoveOverlappingRows.
        /// </summary>
        protected bool _writeDebugLog;


        /// <summary>
        /// Four services come from ServiceFactory and two from the IoC kernel; all are held for the
        /// lifetime of the instance.
        /// </summary>
        protected LineItemRecognitionService()
        {
            _lineItemService = ServiceFactory.Get<ILineItemService>();
            _fieldService = ServiceFactory.Get<IFieldService>();
            _ciService = ServiceFactory.Get<ICIService>();
            _regexListRecognitionService = ServiceFactory.Get<IRegexListRecognitionService>();
            _performanceLogger = IoC_Kernel.Kernel.Instance.Get<IPerformanceLogger>();
            _logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
        }

        /// <summary>
        /// Resets the per-call fields to null or Unknown, on both the empty-result and the normal
        /// exit of Process. The found tables, recognition source, boundary filter and debug flag
        /// are not touched here.
        /// </summary>
        public void Cleanup()
        {
            _document = null;
            _tableType = FieldtableType.Unknown;
            _ocrResults = null;
            _mode = ManagerMode.Unknown;
            _profile = null;
            _fingerprintIds = null;
            _lineItemTable = null;
            _trainedLineItemsForFingerprint = null;
        }

        /// <summary>
        /// Sends the message both to the debug output and to the log service, tied to the current
        /// _document, so calls after Cleanup pass a null document.
        /// </summary>
        protected void WriteLog(string message, string logEntryType = "Debug")
        {
            DebugCTTools.WriteLine4Debug(message);
            _logService.WriteLog(_document, message, logEntryType);
        }


        /// <summary>
        /// Runs one recognition for one table: store inputs, load rules, build containers, run
        /// ProcessRecognition, then pick the best found table. Returns null when no active rules
        /// were found or no table produced rows.
        /// </summary>
        public LineItemDataTable Process(int tableId, FieldtableType tableType, Profile profile, List<int> fingerprintIds, MultiPageResultReader multiPageResultReader, ManagerMode managerMode, RecognitionDocument document)
        {
            _document = document;
            _tableType = tableType;
            _ocrResults = multiPageResultReader;
            _mode = managerMode;
            _profile = profile;

            // The profile setting wins when present; otherwise detailed overlap logging is on only
            // on developer machines.
            _writeDebugLog = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.LINEITEMS_LOG_DEBUG_DETAILS, DebugTools.IsDeveloperPC());

            _fingerprintIds = fingerprintIds;

            var watchTotal = new Stopwatch();
            watchTotal.Start();
            // The barcode serves only to label the start log message.
            var documentId = _document.GetBarcode();
            _log.InfoFormatOrConsole("Start LineItem-Recognition of " + documentId);

            bool foundLearningData;

            // Must run before GetLearningCombinations, because that reads the table and the rule
            // list Initialize fills. Unsupported table types or manager modes throw from here.
            Initialize(tableId, out foundLearningData);
            // No fingerprints, or fingerprints without any active rules, end the call early with
            // null after clearing state.
            if (!foundLearningData)
            {
                Cleanup();
                return null;
            }

            // Also loads regex lists for special-format fields as a side effect of building the
            // format container.
            LearningCombination2 combiToUse = GetLearningCombinations();
            int clientId = document.ClientId;

            // A new filter per call, so settings from an earlier profile do not leak into this
            // one.
            _lineItemFieldBoundaryFilter = new LineItemFieldBoundaryFilter();
            _lineItemFieldBoundaryFilter.Initialize(_fieldService, profile);

            //Tolerances to use for all learning and recognition parts of this CompletionManager-Process
            var toleranceSettings = new ToleranceSettings();
            // One tolerance object is built from the profile and passed to every learning and
            // recognition step of this call, so all of them use the same limits.
            toleranceSettings.Initialize(profile);

            //Recognition Settings
            var recognitionSettings = new RecognitionSettings(profile);

            //process recognition
            SearchForLineItemDataTables(combiToUse, clientId, toleranceSettings, recognitionSettings);
            LineItemDataTable result = null;

            // The list holds zero or one table with the search as written, so this picks that
            // table when rows were found.
            if (_foundTables.Count > 0)
            {
                try
                {
                    // Ranks by valid cells first and row count second. Example: table A with 10
                    // valid cells and 4 rows against table B with 10 valid cells and 6 rows gives
                    // B; a table with 11 valid cells would beat both regardless of rows.
                    result = _foundTables.OrderByDescending(v => v.ValidCellsCount).ThenByDescending(v => v.Rows.Count).First();
                    result.SortRows();
                }
                catch (Exception exc)
                {
                    // A failure in ranking or SortRows is only logged, and the method then returns
                    // null as if nothing was found.
                    _log.Error(exc);
                }
            }

            Cleanup();
            watchTotal.Stop();
            // The elapsed time covers loading, recognition and cleanup, recorded under the table
            // type as the entry key.
            _performanceLogger.CreateEntry("Positionsdaten", "Process LineItemTable", tableType.ToString(), watchTotal.ElapsedMilliseconds);

            return result;
        }

        /// <summary>
        /// Bundles the loaded rules with the information and format containers derived from them,
        /// so ProcessRecognition receives everything for one pass in one object.
        /// </summary>
        private LearningCombination2 GetLearningCombinations()
        {
            var result = new LearningCombination2();

            result.TrainedLineItems = _trainedLineItemsForFingerprint;
            result.InformationContainer = GetInformationContainer(result.TrainedLineItems);
            result.FormatContainer = GetFormatContainer(_lineItemTable, result.TrainedLineItems);
            result.FieldtableType = _tableType;

            return result;
        }

        /// <summary>
        /// Implementations are expected to add recognized rows to dataTable;
        /// SearchForLineItemDataTables only keeps the table when its row count is above zero
        /// afterwards.
        /// </summary>
        protected abstract void ProcessRecognition(List<TrainedLineItem> trainedLineItems, LineItemFormatContainer formatContainer, LineItemInformationContainer informationContainer, LineItemDataTable dataTable,
        MultiPageResultReader ocrResults, int clientId, ToleranceSettings toleranceSettings, RecognitionSettings recognitionSettings);

        /// <summary>
        /// Creates a fresh row finder for each call, bound to the given top and bottom barriers and
        /// the current document, and returns whatever that finder produces for the line.
        /// </summary>
        public LearningRowContainer GetRowLearning(OcrLine line, SinglePageResultReader reader, List<TrainedLineItem> trainedLineItems, LineItemInformationContainer informationContainer, LineItemFormatContainer formatContainer, LineItemTable lineItemTable, int clientId, ToleranceSettings toleranceSettings, int topBarrierBorder, int bottomBarrierBorder)
        {
            ILearningRowFinder rowProcessor = new LearningRowFinder(_fieldService, _regexListRecognitionService, _performanceLogger, topBarrierBorder, bottomBarrierBorder, _document);

            LearningRowContainer learningRowContainer = rowProcessor.GetRowLearning(line, reader, trainedLineItems, informationContainer, formatContainer, lineItemTable, clientId, toleranceSettings);
            return learningRowContainer;
        }

        /// <summary>
        /// Continues a row across pages: it locates the cell result matching the rule's right-most
        /// trained data and passes that cell's OCR item, together with all OCR items of the row, to
        /// the row finder. Returns null when no matching cell result exists.
        /// </summary>
        public LearningRowContainer GetRowLearning4MultipageRows(LearningRowResult2 learningRowResult, OcrLine line, SinglePageResultReader reader, LineItemInformationContainer informationContainer, LineItemFormatContainer formatContainer, LineItemTable lineItemTable, int clientId, int topBarrierBorder, int bottomBarrierBorder, ToleranceSettings toleranceSettings)
        {
            ILearningRowFinder rowProcessor = new LearningRowFinder(_fieldService, _regexListRecognitionService, _performanceLogger, topBarrierBorder, bottomBarrierBorder, _document);
            TrainedLineItem trainedLineItem = learningRowResult.TrainedLineItem;
            IList<LearningCellResult2> learningCellResults = learningRowResult.GetAllLearningCellResults();

            LearningCellResult2 foundLearningCellResult = null;

            // The match key is chosen in order: field id when positive, else static text id, else
            // undefined text id. Example: MaxRightData with FieldId 12 is matched only by FieldId
            // 12, even if it also carries a static text id. If none of the three cases applies,
            // nothing is matched and null is returned.
            var maxBottomRightCell = trainedLineItem.MaxRightData;
            if (maxBottomRightCell.FieldId > 0)
            {
                foundLearningCellResult = learningCellResults.FirstOrDefault(x => x.FieldId == maxBottomRightCell.FieldId);
            }
            else if (maxBottomRightCell.IsFixedValue)
            {
                foundLearningCellResult = learningCellResults.FirstOrDefault(x => x.StaticTextId == maxBottomRightCell.StaticTextId);
            }
            else if (maxBottomRightCell.IsUndefined)
            {
                foundLearningCellResult = learningCellResults.FirstOrDefault(x => x.UndefinedId == maxBottomRightCell.UndefinedTextId);
            }

            LearningRowContainer learningRowContainer = null;
            if (foundLearningCellResult != null)
            {
                var rightCellOcr = foundLearningCellResult.OcrItem;
                // Every OCR item of the existing row is passed on, so the finder knows which items
                // already belong to it.
                var allCellOcrs = learningCellResults.Select(x => x.OcrItem).ToList();

                learningRowContainer = rowProcessor.GetRowLearning4MultipageRows(line, reader, informationContainer, formatContainer, lineItemTable, clientId, allCellOcrs, trainedLineItem, rightCellOcr, learningRowResult, topBarrierBorder, toleranceSettings);
            }
            else
            {
                // This only reaches the debug log; the caller sees the null return.
                _log.DebugFormat("Das Cell Result für das Rechte Item wurde nicht gefunden!");
            }
            return learningRowContainer;
        }

        /// <summary>
        ///     Erzeugt einen Informationscontainer der für jede Spalte (ColumnId) alle Informationen enthält die durchschnittlich für diese
        ///     Spalte gelten, sortiert jedoch nach Typ (TypeId) so das für jeden Typ jede Spalte separiert wird. Eine solche Spalte enthält
        ///     Angaben darüber, wie hoch/breit die Zeilen in dieser Spalte häufig sind bzw. ob MultiZeilen vorkommen.
        /// </summary>
        /// <param name="traindLineItems">Die Lernregeln aus denen die Informationen extrahiert werden sollen.</param>
        /// <returns>Der erzeugte Informationscontainer.</returns>
        public LineItemInformationContainer GetInformationContainer(List<TrainedLineItem> traindLineItems)
        {
            if (traindLineItems == null) throw new ArgumentNullException("traindLineItems");

            var result = new LineItemInformationContainer();

            // Only trained data cells contribute; undefined cells of a rule are not part of this
            // container. An empty rule list gives an empty container, while a null list throws.
            foreach (TrainedLineItem info in traindLineItems)
            {
                foreach (TrainedLineItemCellData cellData in info.Data.TrainedCells.Values)
                {
                    // Each trained cell adds one sample of height, width and multi-line flag under
                    // its column and the rule's type, which the container aggregates per column
                    // and type.
                    result.AddNewCellInformation(cellData.ColumnId, info.LineItemTypeId, cellData.Region.Height, cellData.Region.Width, cellData.IsMultiLine);
                }
            }

            return result;
        }

        /// <summary>
        ///     Erzeugt einen Formatcontainer der für jede Spalte (ColumnId) primär alle Lernformate enthält die zu dieser Spalte
        ///     gehören, sortiert jedoch nach Typ (TypeId) so das für jeden Typ jede Spalte separiert wird. Also die Formate der Region
        ///     "PositionsnummerBis"
        ///     lässt sich vom Rest problemlos trennen. Zusätzlich werden sämtliche möglichen Feldwerte (Normalisiert & Revertiert)
        ///     angelegt
        ///     in denen nach segmetbasierten Into-Formaten gesucht werden kann.
        /// </summary>
        /// <param name="lineItemTable">Die geladene Tabelle mit ihren LineItemTypes und den darin enthaltenen Feldern.</param>
        /// <param name="traindLineItems">Die Lernregeln mit allen Lernformaten.</param>
        /// <returns>Der erzeugte Formatcontainer.</returns>
        public LineItemFormatContainer GetFormatContainer(LineItemTable lineItemTable, List<TrainedLineItem> traindLineItems)
        {
            if (traindLineItems == null) throw new ArgumentNullException("traindLineItems");

            var result = new LineItemFormatContainer();

            //foreach Column-InformationsBlock the list with all formats
            foreach (TrainedLineItem trainedLineItem in traindLineItems)
            {
                foreach (TrainedLineItemCellData cellData in trainedLineItem.Data.TrainedCells.Values)
                {
                    var newFormat = new LineItemFormat
                    {
                        ColumnId = cellData.ColumnId,
                        FileId = trainedLineItem.FileId,
                        FormatText = cellData.Value,
                        LineItemTypeId = trainedLineItem.LineItemTypeId
                    };
                    result.AddNewFormat(newFormat);
                }

                // Writes a regex onto each undefined cell of the rule, so the passed rules are
                // changed in place and later matching of undefined cells depends on this call
                // having run.
                foreach (var undefinedCell in trainedLineItem.Data.UndefinedCells)
                {
                    //create regexes for learning. Only undefinedCells are missing, all other data cells have regex pattern by their field format
                    undefinedCell.Regex = undefinedCell.Value.ToRegex();
                }
            }

            //Formate aus allen Feldern der Tabelle initialisieren. (Alle Formate der Tabelle)
            InitializeFormatLists(lineItemTable);

            return result;
        }

        /// <summary>
        ///     Legt die Ausgabetabelle nach der Struktur der Positionsdatentabelle an, führt die Erkennung mit der übergebenen
        ///     Lernkombination über die Ocr-Ergebnisse aus und merkt sich die Tabelle, wenn Zeilen gefunden wurden.
        /// </summary>
        /// <param name="combiToUse">Die zu verwendende Lernkombination mit Lernregeln, Format- und Informationscontainer.</param>
        /// <param name="clientId">Klientenid.</param>
        /// <param name="toleranceSettings">Toleranzdefinitionen.</param>
        /// <param name="recognitionSettings">Einstellungen.</param>
        protected void SearchForLineItemDataTables(LearningCombination2 combiToUse, int clientId, ToleranceSettings toleranceSettings, RecognitionSettings recognitionSettings)
        {
            _foundTables = new List<LineItemDataTable>(); //so kann jeder Thread seine gefundenen Tabellen zurückliefern...
            // The output table gets its columns from the table structure loaded in Initialize,
            // then is tagged with the current recognition source and the reader's OCR type.
            LineItemDataTable dataTable = LineItemTableHelper.CreateDataTableByStructure(_lineItemTable);
            dataTable.RecognitionSource = _recognitionSource;
            dataTable.OcrType = _ocrResults.OcrType;

            //Here alternative ocr results can be used
            _ocrResults.Reinit();

            // The subclass fills dataTable in place; nothing is returned from this call.
            ProcessRecognition(combiToUse.TrainedLineItems, combiToUse.FormatContainer, combiToUse.InformationContainer, dataTable, _ocrResults, clientId, toleranceSettings, recognitionSettings);

            // A table without rows is dropped, which leaves the list empty and makes Process
            // return null.
            if (dataTable.Rows.Count > 0)
            {
                _foundTables.Add(dataTable);
            }
        }

        /// <summary>
        ///     Initializes the process.
        /// </summary>
        /// <param name="tableId">The table id.</param>
        /// <param name="foundLearningData">if set to <c>true</c> [found learning data].</param>
        protected void Initialize(int tableId, out bool foundLearningData)
        {
            var watch = new Stopwatch();
            watch.Start();
            // Starts false and becomes true only when at least one active rule was loaded.
            foundLearningData = false;
            // Types must be loaded onto the table before it is used for containers or the output
            // structure.
            _lineItemTable = _lineItemService.GetTable(tableId);
            _trainedLineItemsForFingerprint = new List<TrainedLineItem>();

            _lineItemService.LoadTypes(_lineItemTable);

            // Only the two OCR table types are supported; any other type throws here before any
            // rules are loaded.
            switch (_tableType)
            {
                case FieldtableType.LineItem:
                    _recognitionSource = RecognitionSource.StandardOcr;
                    break;
                case FieldtableType.AlternativeOcr:
                    _recognitionSource = RecognitionSource.AlternativeOcr;
                    break;
                default:
                    throw new NotSupportedException(_tableType.ToString());
            }

            var lineItemFormatWatch = new Stopwatch();
            lineItemFormatWatch.Start();

            // With an empty fingerprint list the rule list stays empty and the method only logs
            // its timing.
            if (_fingerprintIds.Count > 0)
            {
                lineItemFormatWatch.Start();

                foreach (int fingerprintId in _fingerprintIds)
                {
                    Dictionary<int, List<TrainedLineItem>> trainedLineItemDict;
                    // Completion loads rules through
                    // GetAllTrainedLineItemsForFingerprintAndTableGroupedBySet, Learning and
                    // Simulation through GetTrainedLineItemsForFingerprintAndTableGroupedBySet;
                    // any other mode throws. In every case only active rules of each set are
                    // added, and rules from all fingerprints are appended to one list without
                    // removing repeats.
                    switch (_mode)
                    {
                        // Prepare for completion
                        case ManagerMode.Completion:
                            {
                                trainedLineItemDict = _lineItemService.GetAllTrainedLineItemsForFingerprintAndTableGroupedBySet(fingerprintId, _lineItemTable.Id);
                                foreach (KeyValuePair<int, List<TrainedLineItem>> trainedLineItems in trainedLineItemDict)
                                {
                                    TrainedLineItem[] activeItems = trainedLineItems.Value.Where(c => c.Active).ToArray();
                                    if (activeItems.Any())
                                    {
                                        _trainedLineItemsForFingerprint.AddRange(activeItems);
                                    }
                                }
                                break;
                            }
                        case ManagerMode.Learning:
                        case ManagerMode.Simulation:
                            {
                                trainedLineItemDict = _lineItemService.GetTrainedLineItemsForFingerprintAndTableGroupedBySet(fingerprintId, _lineItemTable.Id);
                                foreach (var trainedLineItems in trainedLineItemDict)
                                {
                                    var activeItems = trainedLineItems.Value.Where(c => c.Active).ToArray();
                                    if (activeItems.Any())
                                    {
                                        _trainedLineItemsForFingerprint.AddRange(activeItems);
                                    }
                                }
                                break;
                            }
                        default:
                            throw new NotSupportedException(_mode.ToString());
                    }
                }

                lineItemFormatWatch.Stop();
                DebugCTTools.WriteLine4Debug("Zeit für laden von TrainedLineItems " + lineItemFormatWatch.ElapsedMilliseconds + "ms");
                lineItemFormatWatch.Reset();

                lineItemFormatWatch.Start();

                // Each loaded rule is initialized through the line-item service before use and its
                // text form is written to the info log.
                if (_trainedLineItemsForFingerprint.Count > 0)
                {
                    foundLearningData = true;

                    var printer = new TrainedLineItemPrinter();

                    foreach (TrainedLineItem trainedLineItem in _trainedLineItemsForFingerprint)
                    {
                        // Must happen before the rules feed the containers, because
                        // GetInformationContainer and GetFormatContainer read the rule data.
                        _lineItemService.InitializeTrainedLineItem(trainedLineItem);
                        string resultText = printer.ToText(trainedLineItem);
                        _log.Info(resultText);
                    }
                }

                lineItemFormatWatch.Stop();
                DebugCTTools.WriteLine4Debug("Zeit für laden von Formats " + lineItemFormatWatch.ElapsedMilliseconds + "ms");
            }
            watch.Stop();
            // The count in this message is the total number of active rules gathered over all
            // fingerprints.
            DebugCTTools.WriteLine4Debug($"Zeit für initialisierung von {_trainedLineItemsForFingerprint.Count} Positionsdatenregeln ({_tableType}){watch.ElapsedMilliseconds}ms");
        }

        /// <summary>
        ///     Lädt die Listen mit allen Formaten die notwendig sind wenn in Tabellen Textfelder und bestimmte Formatfelder laufen.
        /// </summary>
        /// <param name="lineItemTable">The line item table.</param>
        protected void InitializeFormatLists(LineItemTable lineItemTable)
        {
            // Walks every field of every type of the table and loads each regex list referenced by
            // a special format; formats without a list are skipped.
            foreach (LineItemType lineItemType in lineItemTable.Types)
            {
                foreach (Domain.Entities.Recognition.Field field in lineItemType.Fields.Values)
                {
                    //Here we look for special format types that use external regexlist
                    IEnumerable<SpecialFormatFieldType> sfftypes = field.FieldTypes.OfType<SpecialFormatFieldType>();
                    foreach (SpecialFormatFieldType sfftype in sfftypes)
                    {
                        IEnumerable<SpecialFormat> sfs = sfftype.AssignedSpecialFormats;
                        foreach (SpecialFormat sf in sfs)
                        {
                            if (sf.RegexList != null)
                            {
                                _regexListRecognitionService.LoadRegexList(sf.RegexList);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     Checks whether the page could be skipped from now on.
        /// </summary>
        /// <param name="line">OCR line used as last line to analyze</param>
        /// <param name="lastRowBottom">Perhaps last found row bottom.</param>
        /// <param name="headerBottom">Y coordinate type header's bottom.</param>
        /// <param name="foundRowsOnPage">if set to <c>true</c> [found rows on page].</param>
        /// <param name="reader">SinglePageResult used to determine the Line Height</param>
        /// <returns>True if we could skip the rest of the page, false otherwise.</returns>
        protected static bool CheckStopLearning(OcrLine line, int lastRowBottom, int headerBottom, bool foundRowsOnPage, SinglePageResultReader reader)
        {
            // Ends scanning of a page once a line lies far below the last row or, if no row was
            // found yet, far below the header. Example with LineHeight 20: lastRowBottom 1000
            // stops at a line whose top exceeds 1480 (24 line heights), and headerBottom 300
            // without rows stops above 900 (30 line heights). Values of zero or less disable the
            // respective check.
            if (lastRowBottom > 0)
            {
                //wenn eine letzte Zeile bekannt ist und der aktuelle Bereich vollkommen außerhalb der Zeile ist, dann vermutlich komplett aufhören.
                if (lastRowBottom + (reader.LineHeight * 24) < line.Region.Top)
                {
                    //Ende der Zeilen
                    return true;
                }
            }

            if (headerBottom > 0 && !foundRowsOnPage)
            {
                if (headerBottom + (reader.LineHeight * 30) < line.Region.Top)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Multi-page variant: the matching page reader is looked up per row from ocrResults.
        /// </summary>
        protected void FillMultiLineRowsIfNotAllreadyDone(MultiPageResultReader ocrResults, int tableId, LineItemInformationContainer informationContainer, List<LearningRowResult2> learningRowResults)
        {
            FillMultiLineRowsIfNotAllreadyDone(ocrResults, null, tableId, informationContainer, learningRowResults);
        }

        /// <summary>
        /// Single-page variant: only the given reader is available, so rows on other pages get only
        /// the warning logged below.
        /// </summary>
        protected void FillMultiLineRowsIfNotAllreadyDone(SinglePageResultReader reader, int tableId, LineItemInformationContainer informationContainer, List<LearningRowResult2> learningRowResults)
        {
            FillMultiLineRowsIfNotAllreadyDone(null, reader, tableId, informationContainer, learningRowResults);
        }

        protected void FillMultiLineRowsIfNotAllreadyDone(MultiPageResultReader ocrResults, SinglePageResultReader reader, int tableId, LineItemInformationContainer informationContainer, List<LearningRowResult2> learningRowResults)
        {
            // A non-positive table id throws before anything is loaded; an empty row list then
            // returns without touching any service.
            if (tableId <= 0)
            {
                throw new ArgumentOutOfRangeException("tableId");
            }
            if (!learningRowResults.Any()) return;

            var lineItemService = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
            // The table is loaded again from the service here rather than taken from
            // _lineItemTable, so this works outside a Process call.
            LineItemTable table = lineItemService.GetTable(tableId);
            var multiLineRowExtender = new MultiLineRowExtender();
            foreach (var learningRowResult in learningRowResults)
            {
                // Rows already extended are skipped, so repeated calls on the same list do not
                // extend a row twice.
                if (!learningRowResult.AreMultiLineColumnsFilled)
                {
                    if (learningRowResult.TrainedLineItem == null)
                    {
                        // Rules missing on a row are fetched by id from the service and stored on
                        // the row for later use.
                        learningRowResult.TrainedLineItem = lineItemService.GetTrainedLineItem(learningRowResult.TrainedLineItemId);
                    }

                    TrainedLineItem trainedLineItem = learningRowResult.TrainedLineItem;

                    var lineCount = 1;

                    //Ermitteln wie hoch eine Zeile maximal sein kann - aber nur wenn es auf dieser Seite keine zweite Zeile gibt!
                    //Gibt es auf der Seite eine weitere Zeile dann gibt es eine Regel sie über die Seite fortzusetzen und die Zeile muss mit ihrer eigenen MaxHeight in den Folgeseiten synchronisiert werden
                    //Gibt es in der gleichen Zeile keine Daten sondern in einer weitere Zeile, dann ist der Bereich in dem Mehrzeilen von der Referenz-Zeile ermittelt werden kann nur bis zur zweiten Zeile!
                    var rowBelowMayBeInfluntial = learningRowResults.Where(x => x.Page == learningRowResult.Page && x.TopLine > learningRowResult.TopLine).OrderBy(x => x.TopLine).FirstOrDefault();
                    // With a multi-page reader the page reader is switched when it is missing or
                    // on another page; Single throws if that page is absent or present twice.
                    if (ocrResults != null && (reader == null || reader.Page != learningRowResult.Page))
                    {
                        reader = ocrResults.OcrPages.Single(x => x.Page == learningRowResult.Page);
                    }
                    // The warning does not stop the row: FillMultiLineCells is still called with a
                    // null or mismatched reader.
                    if (reader == null || reader.Page != learningRowResult.Page)
                    {
                        _log.Warn($"Vergrößerung von OCR-Items ggf. nicht möglich da passende Seite {learningRowResult.Page} nicht vorhanden");
                    }
                    // The line budget defaults to 1. Example: a row at TopLine 10 with the next
                    // row at TopLine 14 gets 4; with no row below and a reader of 50 lines it gets
                    // 40.
                    var lastTopLine = 1;
                    // Kann zu mehr Zeilen führen, was je nach Regelwerk besser oder schlechter sein kann...
                    if (rowBelowMayBeInfluntial != null)
                    {
                        lastTopLine = rowBelowMayBeInfluntial.TopLine - learningRowResult.TopLine;
                    }
                    else if (reader != null)
                    {
                        lastTopLine = reader.NumberofLines - learningRowResult.TopLine;
                    }


                    // This comparison of the rule's stored LineCount against the computed budget
                    // only prints on developer machines; the computed value is what gets used.
                    var debugCompareLineCount = DebugTools.IsDeveloperPC();
                    if (debugCompareLineCount)
                    {
                        if (trainedLineItem.LineCount.HasValue && trainedLineItem.LineCount.Value > 0)
                        {
                            Int32 lineCount2 = trainedLineItem.LineCount.Value;
                            if (lineCount2 != lastTopLine)
                            {
                                DebugCTTools.WriteLine4Debug(
                                    $"MaxLineCount for Rule #{trainedLineItem.Id} NEW: {lineCount2} vs OLD: {lastTopLine}");
                            }
                        }
                    }
                    lineCount = lastTopLine;
                    // Zero or less happens when the row starts at or beyond the reader's last
                    // line; such rows are logged and left without multi-line filling.
                    if (lineCount <= 0)
                    {
                        _log.Error($"No LineCount for {learningRowResult}");
                    }
                    else
                    {
                        multiLineRowExtender.FillMultiLineCells(learningRowResult, reader, informationContainer, table, trainedLineItem, lineCount);
                    }
                }
            }
        }

        /// <summary>
        /// Linear search in the loaded rules; returns null for unknown ids, and needs Initialize to
        /// have run because the list is null after Cleanup.
        /// </summary>
        protected TrainedLineItem GetTrainedLineItemById(int trainedLineItemId)
        {
            var trainedLineItem = _trainedLineItemsForFingerprint.FirstOrDefault(c => c.Id == trainedLineItemId);
            return trainedLineItem;
        }

        /// <summary>
        ///     Prüft für alle Cells deren Feld einen internen Normalisierer hat (z.B. für Formatfelder), ob das OCR-Ergebnis (Cell.Text)
        ///     mit diesem Normalisierer in den internen Wert gewandelt werden kann, bzw gilt:
        ///     Attention: After this method all cells are in NormalizedValue (internalRepresentation) format. Even if it makes no sense! e.g. a header???
        ///     //1. Wenn das Feld nur genau ein Format hat: Wenns normalisiert ins Format passt, dann wird der normalisierte Text (foundFormattedText) zum InternalValue der Cell.
        ///     //2. Wenns normalisiert nicht passt schauen, ob der Text (Cell.Text) ohne normalisieren direkt ins Format passt (foundFormattedText).
        ///     //3. wenn nicht font direkt ausgelesenes cellText ins Format,
        ///     //4. wenn nicht Text ohne Normalisierung revertieren - normalisieren,
        ///     //5. wenn nicht und mehrere passen auf null setzen
        ///     Setzt die InternalRepresentation für alle Formatfelder.
        ///     Außerdem findet die Initialisierung des Feldwertes statt wenn der Wert in einer Werteliste von Formatfeldern vorkommt
        /// </summary>
        /// <param name="dataTable">Tabelle mit allen CellData die gefüllt werden müssen.</param>
        /// <param name="clientId">The client identifier.</param>
        protected void FillInternalFormatsAndValueListCellsAndAssignThem(LineItemDataTable dataTable, int clientId)
        {
            var valueListRecognitionService = IoC_Kernel.Kernel.Instance.Get<IValueListRecognitionService>();

            var valueListRecognitionServiceForLineItems = IoC_Kernel.Kernel.Instance.Get<IValueListRecognitionService>();

            // I'm leaving this foreach loop. Perheps we still could use this loop to speed up!
            foreach (LineItemDataRow row in dataTable.Rows)
            {
                // Rows whose rule is not among the loaded rules are left untouched.
                TrainedLineItem trainedLineItem = GetTrainedLineItemById(row.TrainedLineItemId);
                if (trainedLineItem == null)
                {
                    continue;
                }

                foreach (LineItemDataCell cell in row)
                {
                    // Cells of columns without a field id are skipped; only field-bound cells get
                    // value-list or format processing.
                    if (cell.ParentColumn.FieldId < 1)
                    {
                        continue;
                    }

                    Domain.Entities.Recognition.Field field = _fieldService.GetField(cell.ParentColumn.FieldId);

                    // A field without value lists whose cell already has an internal value skips
                    // both the value-list and the format step; fields with value lists are always
                    // reprocessed.
                    if (field.ValueLists == null || field.ValueLists.Count == 0)
                    {
                        if (cell.InternalValue != null)
                        {
                            //InternalValue already set in GetLearningCell method through regex recognition
                            continue;
                        }
                    }

                    // Stays true once any list matched, so only when no earlier list matched does
                    // the last list clear the cell.
                    var valueListMatched = false;
                    if (field.ValueLists != null)
                    foreach (IValueList valueList in field.ValueLists)
                    {
                        try
                        {
                            if (valueList != null)
                            {
                                // Full-text lookup runs first and only when the cell's OCR item
                                // has inner items. On success it sets result, internal value and
                                // display text, restores the original OCR link, and the break ends
                                // the value-list loop for this cell.
                                if (cell.LinkedOcrItem != null && cell.LinkedOcrItem.InnerItems != null && cell.LinkedOcrItem.InnerItems.Any())
                                {
                                    //try first to lookup for exact full text recogntion by given value list!
                                    var innerItems = cell.LinkedOcrItem.InnerItems.ToList();

                                    OcrItem parentOcrItem = cell.LinkedOcrItem;

                                    _log.InfoFormat("RunValueListFullTextRecognitionForValueListAndField: {0}", valueList.Name);
                                    var watch = new Stopwatch();
                                    watch.Start();
                                    var recognitionResult =
                                        valueListRecognitionServiceForLineItems.RunValueListFullTextRecognitionForValueListAndField(field, valueList.Id, clientId,
                                            cell.Page, cell.Text, innerItems);
                                    watch.Stop();
                                    watch.WriteToLogger(_log, "RunValueListFullTextRecognitionForValueListAndField: " + valueList.Name);
                                    if (recognitionResult != null)
                                    {
                                        recognitionResult.Region = cell.Region;
                                        cell.RecognitionResult = recognitionResult;
                                        cell.InternalValue = recognitionResult.InternalValue;
                                        cell.LinkedOcrItem = parentOcrItem;

                                        var valueRow = recognitionResult.InternalValue as IValueRow;
                                        if (valueRow != null)
                                        {
                                            cell.Text = valueRow.DisplayValue;
                                        }
                                        break;
                                    }
                                }
                                // Short-text lookup per list: a match sets display value and row,
                                // AllowNonListValues keeps the raw text as a dummy row, otherwise
                                // nothing changes unless this is the last list. Lists are tried in
                                // order without stopping, so a later matching list overwrites an
                                // earlier one.
                                if (!String.IsNullOrWhiteSpace(cell.Text))
                                {
                                    //try short text recognition by valuelist!
                                    string normalizedValue;
                                    ValueRow internalValue;
                                    valueListRecognitionService.Recognize(field, cell.Text, valueList, out normalizedValue, clientId, out internalValue);

                                    if (internalValue != null)
                                    {
                                        cell.Set(internalValue.DisplayValue, internalValue);
                                        valueListMatched = true;
                                    }
                                    //#1042 support to allow non-list values for fixed valuelists if needed
                                    else if (valueList.AllowNonListValues)
                                    {
                                        IValueRow valueRow = new ValueRow(valueList.InternalName, cell.Text, clientId);
                                        valueRow.IsDummy = true;
                                        
                                        cell.Set(cell.Text, valueRow);
                                        valueListMatched = true;
                                    }
                                    else if (!valueListMatched && ReferenceEquals(valueList, field.ValueLists.Last()))
                                    {
                                        _log.WarnFormat("Format von {0} für {1} ist nicht korrekt!", cell.Text, cell.FieldName);
                                        // If no list matched, the last one clears both the value and the OCR link,
                                        // so an unmatched value does not stay in the cell.
                                        cell.Set(null);
                                        cell.LinkedOcrItem = null;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failing list is logged and the loop moves on to the next list of
                            // the same field.
                            _log.Error(ex);
                        }
                    }

                    //#812 Formatfelder!
                    var isFormatFieldType = field.IsFormatField();
                    // Format fields are normalized after the value-list step and overwrite the
                    // cell's internal value, matched formats and conflict flag whenever the
                    // trained cell has formats.
                    if (isFormatFieldType)
                    {
                        var attachedFormats = new List<Format>();

                        // Formats come from the rule's trained cell for this field: the active
                        // ones, or all attached ones when none is active. A field not trained in
                        // this rule gets no format processing.
                        if (trainedLineItem.Data.TrainedCells.ContainsKey(field.Id))
                        {
                            TrainedLineItemCellData trainedLineItemCellData = trainedLineItem.Data.TrainedCells[field.Id];
                            List<FormatAttached> formatAttacheds = trainedLineItemCellData.AttachedFormats;
                            attachedFormats.AddRange(formatAttacheds.Where(x => x.Active).Select(x => x.RelatedFormat));
                            if (!attachedFormats.Any())
                            {
                                //Wenn keine Formate angehäkelt sind, dann alle verwenden
                                attachedFormats.AddRange(formatAttacheds.Select(x => x.RelatedFormat));
                            }
                        }

                        if (attachedFormats.Any())
                        {
                            var normalizedValues = new List<object>();
                            var assignedFormatIds = new List<int>();
                            // Each format runs its OCR normalizations on the cell text and then
                            // parses; non-null results are kept with their format id, and parse
                            // exceptions only log a warning.
                            foreach (var format in attachedFormats)
                            {
                                var normalizers = format.AttachedOcrNormalizations.Select(c => c.NormalizationProvider);
                                var normalizedText = format.FormatProvider.RunNormalizations(cell.Text, normalizers);

                                try
                                {
                                    var normalizedValue = format.FormatProvider.Parse(normalizedText);
                                    if (normalizedValue != null)
                                    {
                                        normalizedValues.Add(normalizedValue);
                                        assignedFormatIds.Add(format.Id);
                                    }
                                }
                                catch (Exception exc)
                                {
                                    _log.Warn(exc);
                                }
                            }

                            // Three outcomes: no parse gives null without conflict; equal results
                            // give that value; differing results give null with FormatConflict
                            // set. Example: two formats yielding 1000.5 and 1000.5 set 1000.5,
                            // while 1000.5 and 1.0005 mark a conflict.
                            if (!normalizedValues.Any())
                            {
                                cell.InternalValue = null;
                                cell.MatchedFormats = assignedFormatIds;
                                cell.FormatConflict = false;
                            }
                            else if (normalizedValues.Distinct().Count() == 1)  //BUG #2486 keine Formatkonflikte auflösen. Genau zu prüfen ob diese wirklich vorhandren sein können.
                            {
                                //All attached formats result to the same value, so here we have one result!
                                cell.InternalValue = normalizedValues[0];
                                cell.MatchedFormats = assignedFormatIds;
                                cell.FormatConflict = false;
                            }
                            else
                            {
                                //There is a format conflict!
                                cell.InternalValue = null;
                                cell.MatchedFormats = assignedFormatIds;
                                cell.FormatConflict = true;
                            }
                        }
                        else
                        {
                            //no formats attached to learning region!
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns a completed learning row into an output row and adds it to the table; returns null
        /// when there is no row result, no cell results, or the same row result was already added.
        /// </summary>
        protected LineItemDataRow BuildAndAddRow(LearningRowResult2 learningRowResult, bool isCompleteRow, LineItemDataTable dataTable, List<OcrItem> recognizedOcrItems = null)
        {
            var isFinalRow = learningRowResult != null && learningRowResult.LearningCellResults != null;
            if (isFinalRow)
            {
                // Set before the duplicate check, so the row result stays marked even when null is
                // returned below.
                learningRowResult.UsedAsCompletedRow = true;
                var finalRow = new LineItemDataRow();
                finalRow.LearningRowResult2 = learningRowResult;
                // The duplicate check and the add happen under one lock on the table, so callers
                // locking the same table cannot add the same row result twice; duplicates are
                // detected by reference.
                lock (dataTable)
                {
                    if (dataTable.Rows.Any(x => x.LearningRowResult2 == learningRowResult))
                    {
                        return null;
                    }
                    dataTable.Rows.Add(finalRow);
                }

                finalRow.GoodRow = isCompleteRow;
                finalRow.LineItemTypeId = learningRowResult.LineItemTypeId;
                finalRow.InternalNameOfLineItemType = learningRowResult.InternalNameOfLineItemType;
                finalRow.TrainedLineItemId = learningRowResult.TrainedLineItemId;
                finalRow.RecognitionSource = dataTable.RecognitionSource;

                //learningCellResult ist der erste Knoten der Kette die gefunden wurde
                foreach (LearningCellResult2 learningCellResult2 in learningRowResult.LearningCellResults.Values)
                {
                    //hier iteration über die verschiedenen LearningCellResults von welchem natürlich jede CellData in der Ausgabetabelle
                    //dieser Learning Cell wieder entspricht.

                    if (!dataTable.Columns.Any(x => x.ColumnName == learningCellResult2.ColumnName)) continue;

                    var newCellOnStandardColums = LineItemExtensions.CreateDataCell(learningCellResult2.OcrItem, RecognitionType.Learning, dataTable.RecognitionSource, learningCellResult2.ColumnName, learningCellResult2.FieldId);
                    newCellOnStandardColums.InternalNameOfField = learningCellResult2.InternalNameOfField;

                    // Only the OCR items of standard cells are collected into recognizedOcrItems;
                    // static and undefined cells are not.
                    if (recognizedOcrItems != null)
                    {
                        //looking for a better way to determine "empty areas" from OcrItem
                        recognizedOcrItems.Add(learningCellResult2.OcrItem);
                    }

                    newCellOnStandardColums.RegexMatched = learningCellResult2.RegexMatched;

                    finalRow.AddDataCell(learningCellResult2.ColumnName, newCellOnStandardColums, true);
                    newCellOnStandardColums.StaticTextId = learningCellResult2.StaticTextId;
                    newCellOnStandardColums.UndefinedTextId = learningCellResult2.UndefinedId;

                    // A non-empty normalized text replaces the OCR text of the cell; an empty one
                    // keeps the OCR text.
                    if (!String.IsNullOrEmpty(learningCellResult2.NormalizedText))
                    {
                        if (newCellOnStandardColums.Text != learningCellResult2.NormalizedText)
                        {
                            newCellOnStandardColums.Text = learningCellResult2.NormalizedText;
                        }
                    }
                }

                foreach (var staticResult in learningRowResult.StaticResults)
                {
                    var newCellOnStaticColum = LineItemExtensions.CreateDataCell(staticResult.OcrItem, RecognitionType.Learning, dataTable.RecognitionSource, staticResult.ColumnName, staticResult.FieldId);
                    newCellOnStaticColum.InternalNameOfField = staticResult.InternalNameOfField;

                    // The rule must be among the loaded rules, since its data supplies the column
                    // name for the static text.
                    var trainedLineItem = GetTrainedLineItemById(learningRowResult.TrainedLineItemId);
                    var staticColumnName = trainedLineItem.Data.GetStaticColumnText(staticResult.StaticTextId);
                    // The column is added on first use, and its field id and field name are set
                    // from the latest static result for that column.
                    if (dataTable.Columns[staticColumnName] == null)
                    {
                        dataTable.Columns.Add(staticColumnName);
                    }
                    LineItemDataColumn dataColumn = dataTable.Columns[staticColumnName];
                    dataColumn.FieldId = staticResult.FieldId;
                    dataColumn.InternalNameOfField = staticResult.InternalNameOfField;

                    newCellOnStaticColum.FieldName = staticResult.ColumnName;
                    newCellOnStaticColum.RegexMatched = staticResult.RegexMatched;
                    finalRow.AddDataCell(staticColumnName, newCellOnStaticColum, true);
                    newCellOnStaticColum.StaticTextId = staticResult.StaticTextId;
                    newCellOnStaticColum.UndefinedTextId = staticResult.UndefinedId;

                    if (!String.IsNullOrEmpty(staticResult.NormalizedText))
                    {
                        //Hier auch Normalisierung einbauen, aber es kann davon ausgegangen werden das das immer nötig ist wenn Normalisierung "vorgewünscht ist".
                        if (newCellOnStaticColum.Text != staticResult.NormalizedText)
                        {
                            newCellOnStaticColum.Text = staticResult.NormalizedText;
                        }
                    }
                }

                foreach (var undResult in learningRowResult.UndefinedResults)
                {
                    var newCellOnUndefinedColum = LineItemExtensions.CreateDataCell(undResult.OcrItem, RecognitionType.Learning, dataTable.RecognitionSource, undResult.ColumnName, undResult.FieldId);
                    newCellOnUndefinedColum.InternalNameOfField = undResult.InternalNameOfField;

                    // Same lookup and on-demand column creation as for static results, keyed by
                    // the undefined text id instead.
                    var trainedLineItem = GetTrainedLineItemById(learningRowResult.TrainedLineItemId);
                    var undColumnName = trainedLineItem.Data.GetUndefinedColumnText(undResult.UndefinedId);
                    if (dataTable.Columns[undColumnName] == null)
                    {
                        dataTable.Columns.Add(undColumnName);
                    }

                    LineItemDataColumn dataColumn = dataTable.Columns[undColumnName];
                    dataColumn.FieldId = undResult.FieldId;
                    dataColumn.InternalNameOfField = undResult.InternalNameOfField;

                    newCellOnUndefinedColum.FieldName = undResult.ColumnName;
                    newCellOnUndefinedColum.RegexMatched = undResult.RegexMatched;
                    finalRow.AddDataCell(undColumnName, newCellOnUndefinedColum, true);
                    newCellOnUndefinedColum.StaticTextId = undResult.StaticTextId;
                    newCellOnUndefinedColum.UndefinedTextId = undResult.UndefinedId;

                    if (!string.IsNullOrEmpty(undResult.NormalizedText))
                    {
                        //Hier auch Normalisierung einbauen, aber es kann davon ausgegangen werden das das immer nötig ist wenn Normalisierung "vorgewünscht ist".
                        if (newCellOnUndefinedColum.Text != undResult.NormalizedText)
                        {
                            newCellOnUndefinedColum.Text = undResult.NormalizedText;
                        }
                    }
                }

                // Fixed-value columns are filled from the table definition after all OCR-based
                // cells are in place.
                Domain.Entities.Recognition.LineItems.LineItemTableHelper.FillColumnByFixedValues(_lineItemTable, finalRow);

                DebugCTTools.WriteLine4Debug($"Add FinalRow: {finalRow} by LineItemRule:{finalRow.TrainedLineItemId}");

                // The row region is recorded in green for its page, tagged with this method's
                // name.
                RegionRecorder.Instance.Record(finalRow.Page, finalRow.Region(finalRow.Page), "LineItems", "BuildAndAddRow", Color.Green);
                return finalRow;
            }
            return null;
        }

        #region Events

        /// <summary>
        /// Raised by subclasses through OnLineItemPageCompleted with page, image, page count and
        /// elapsed time.
        /// </summary>
        public event PageRecognitionCompletedEventHandler LineItemPageRecognitionCompleted;

        public event PageRecognitionStartedEventHandler LineItemPageRecognitionStarted;

        /// <summary>
        /// Raises the event only when subscribers are attached; without any, the call does nothing.
        /// </summary>
        protected void OnLineItemPageCompleted(int page, string image, int pageCount, long elapsedMilliseconds)
        {
            if (LineItemPageRecognitionCompleted != null)
            {
                LineItemPageRecognitionCompleted(this, new PageRecognitionCompletedEventArgs(page, image, pageCount, elapsedMilliseconds));
            }
        }

        protected void OnLineItemPageStarted(int page, string image, int pageCount)
        {
            if (LineItemPageRecognitionStarted != null)
            {
                LineItemPageRecognitionStarted(this, new PageRecognitionStartedEventArgs(page, image, pageCount));
            }
        }

        #endregion
    
        /// <summary>
        /// Ranks rows for overlap removal: more linked cells first, then more lines, then more
        /// static cells, then more undefined cells, then greater total cell width. Example: a
        /// 5-cell row precedes a 4-cell row; two 5-cell rows with 2 and 1 lines keep the 2-line row
        /// first.
        /// </summary>
        protected static IList<LineItemDataRow> SortRowByCellsLinesAndSize(IList<LineItemDataRow> rows)
        {
            var sorted = rows.OrderByDescending(row => row.LinkedDataCells.Count).ThenByDescending(row => row.LineCount).ThenByDescending(row => row.LinkedDataCells.Count(x => x.IsStaticText)).ThenByDescending(row => row.LinkedDataCells.Count(x => x.IsUndefinedText)).ThenByDescending(row => row.CompleteCellWidth).ToList();

            return sorted;
        }

        /// <summary>
        /// Greedy removal over the ranked rows: each row still present removes every lower-ranked
        /// row of the same type that overlaps it. Example: A (6 cells) overlaps B (4 cells), B
        /// overlaps C, A does not touch C, so A removes B and C stays. Rows of different types
        /// never remove each other.
        /// </summary>
        protected void RemoveOverlappingRows(LineItemDataTable dataTable)
        {
            var rm = new Stopwatch();
            rm.Start();

            var removedRows = new Dictionary<Guid, LineItemDataRow>(dataTable.Rows.Count);
            //remove intersecting rows from result (priorizing the wider row)
            IList<LineItemDataRow> rowsSorted = SortRowByCellsLinesAndSize(dataTable.Rows.ToList());

            IList<LineItemDataRow> leftOver = rowsSorted.ToList();

            foreach (LineItemDataRow lineItemDataRow in rowsSorted)
            {
                if (removedRows.ContainsKey(lineItemDataRow.Id)) //already removed by another row
                {
                    continue;
                }

                // Taking the current row out first means it never tests against itself, and rows
                // that were kept can no longer be removed by rows ranked below them.
                leftOver.Remove(lineItemDataRow);

                List<LineItemDataRow> overlappingRows = leftOver
                    .Where(x => x.InternalNameOfLineItemType == lineItemDataRow.InternalNameOfLineItemType && x.Id != lineItemDataRow.Id
                                && x.IsOverlapping(lineItemDataRow))
                    .ToList();

                foreach (LineItemDataRow overlappingRow in overlappingRows)
                {
                    if(_writeDebugLog)
                    {
                        // Detailed logging and the trained-row check run only when the
                        // debug-details setting is on; the removal itself happens either way.
                        CheckForTrainedRowRemoval(overlappingRow, lineItemDataRow);

                        string s = "Remove '" + overlappingRow.ToShortText() + "' by '" + lineItemDataRow.ToShortText() + "'";
                        _log.Debug(s);
                        WriteLog(s, "Debug");
                    }
                    
                    leftOver.Remove(overlappingRow);
                    removedRows.Add(overlappingRow.Id, overlappingRow);
                }
            }

            // Rows are taken out of the table only after all decisions, so the ranking loop works
            // on a stable set.
            foreach (LineItemDataRow lineItemDataRow in removedRows.Values)
            {
                dataTable.Rows.Remove(lineItemDataRow);
            }

            rm.Stop();

            // Timing is logged only when the removal took more than 20 ms.
            if (rm.ElapsedMilliseconds > 20)
            {
                string performance = $"RemoveOverlappingRows: {rm.ElapsedMilliseconds} ms'";
                _log.Debug(performance);
                _logService.WriteLog(_document, performance, "Debug");
            }
        }

        /// <summary>
        /// Because of the Conditional attribute, calls only take effect in builds defining DEBUG,
        /// and then only on developer machines.
        /// </summary>
        [Conditional("DEBUG")]
        protected void CheckForTrainedRowRemoval(LineItemDataRow toRemove, LineItemDataRow lineItemDataRow)
        {
            if (DebugTools.IsDeveloperPC())
            {
                LearningRowResult2 learningRowResult2 = (toRemove.LearningRowResult2 as LearningRowResult2);

                // Logs an error when a row being removed reports it was trained on this very line;
                // a missing or differently typed row result counts as not trained.
                if (learningRowResult2?.IsTrainedOnThisLine??false)
                {
                    string s1 = "Remove TRAINDED '" + toRemove + "' by '" + lineItemDataRow + "'";
                    _log.Error(s1);
                    _logService.WriteLog(_document, s1, "Error");
                }
            }
        }
    }
}
