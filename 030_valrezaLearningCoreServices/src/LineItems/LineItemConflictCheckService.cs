/*
 * Checks one trained line item against the other trained line items stored for the same
 * fingerprint and table, which are fetched grouped by set. For each stored item, the cells of one
 * item are turned into a synthetic one-page OCR result and row learning is run on that page with
 * the other item as the only pattern. This is done in both directions, and the two learning
 * results are kept in a LineItemFitResult together with each page's column-to-region map.
 * LineItemFitResult turns these into fit tests and a region-overlap conflict test, and the private
 * filter methods combine those tests to select candidate conflicts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using valreza.Learning.Core.ServiceBase;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.LineItems;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition.LineItems;

namespace valreza.Learning.Core.Services.LineItems
{
    /// <summary>
    /// Builds fit results through services from ServiceFactory and sorts them by type equality,
    /// mutual fit and overlapping column regions.
    /// </summary>
    public class LineItemConflictCheckService : ServiceBase.ServiceBase, ILineItemConflictCheckService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof (LineItemConflictCheckService));

        /// <summary>
        /// Fingerprint ids below 1 are rejected before any database or recognition work starts.
        /// </summary>
        public LineItemConflictCheckResult CheckForConflict(TrainedLineItem trainedLineItemToCheck, int fingerprintId,
            LineItemTable lineItemTable, IOcrPlugin ocrPlugin, int clientId, Profile profile)
        {
            if (trainedLineItemToCheck == null)
                throw new ArgumentNullException("trainedLineItemToCheck");
            if (fingerprintId < 1)
                throw new ArgumentOutOfRangeException("fingerprintId");
            var fitContainer = CreateFitContainer(trainedLineItemToCheck, fingerprintId, lineItemTable, ocrPlugin,
                clientId, profile);

            return new LineItemConflictCheckResult
            {
                LineItemCheckAction = LineItemCheckAction.NoConflict
            };
        }

        /// <summary>
        /// Yields one conflict entry per fit result, with the database item's id and its trained
        /// cells rendered as text.
        /// </summary>
        private static IEnumerable<TrainedLineItemConflict> GetTrainedLineItemConflictsFrom(
            IEnumerable<LineItemFitResult> checkForSimilarColumnsResult)
        {
            var retVal = new List<TrainedLineItemConflict>();
            foreach (var i in checkForSimilarColumnsResult.Select(x => x.ItemFromDatabase))
            {
                var conflict = new TrainedLineItemConflict();
                conflict.TrainedLineItemId = i.Id;
                conflict.Description = i.GetTrainedCellsAsText();
                retVal.Add(conflict);
            }
            return retVal;
        }

        /// <summary>
        /// Loads every stored item for the fingerprint and table, keyed by set id, and delegates
        /// the pairwise comparison to the overload below.
        /// </summary>
        private LineItemFitResultContainer CreateFitContainer(TrainedLineItem trainedLineItemToCheck, int fingerprintId,
            LineItemTable lineItemTable, IOcrPlugin ocrPlugin, int clientId, Profile profile)
        {
            var trainedLineItemService = ServiceFactory.Get<ILineItemService>();
            var fromDatabase = trainedLineItemService.GetAllTrainedLineItemsForFingerprintAndTableGroupedBySet(
                fingerprintId, lineItemTable.Id);
            var fitContainer = CreateFitContainer(trainedLineItemToCheck, fromDatabase, lineItemTable, ocrPlugin,
                clientId, profile);

            return fitContainer;
        }

        /// <summary>
        /// Lazy query, so the fit predicates are evaluated only when the result is enumerated, and
        /// again on every enumeration. It selects same-type database items that fit the new item
        /// and have equal trained-plus-static and undefined cell counts.
        /// </summary>
        private IEnumerable<LineItemFitResult> CheckIfOtherItemHasToBeExpanded(LineItemFitResultContainer fitContainer)
        {
            var retVal = fitContainer.LineItemFitResults.Where(v => v.LineItemTypesEqual
                                                                    && v.LineItemFromDatabaseFitsInTrainedLineItem
                                                                    && v.HasSameColumnCount);
            return retVal;
        }

        /// <summary>
        /// Same-type pairs where at least one direction fits and non-Description columns of the two
        /// items overlap on the page.
        /// </summary>
        private IEnumerable<LineItemFitResult> CheckForSimilarColumns(LineItemFitResultContainer fitContainer)
        {
            var retVal = fitContainer.LineItemFitResults.Where(v => v.LineItemTypesEqual
                                                                    &&
                                                                    (v.TrainedLineItemFitsInTrainedLineItemFromDatabase
                                                                     || v.LineItemFromDatabaseFitsInTrainedLineItem)
                                                                    && v.HasNonDescriptionConflicts());

            return retVal;
        }

        /// <summary>
        /// Counterpart for pairs of different line item types. "ArticleNo" is passed as the type to
        /// ignore, so an ArticleNo cell compared with an ArticleNo column of the other item does
        /// not count as an overlap.
        /// </summary>
        private IEnumerable<LineItemFitResult> CheckIfFitsInOtherTrainedItems(
            LineItemFitResultContainer fitContainer)
        {
            if (fitContainer == null)
                throw new ArgumentNullException("fitContainer");
            var retVal = fitContainer.LineItemFitResults.Where(v => !v.LineItemTypesEqual &&
                                                                    (v.TrainedLineItemFitsInTrainedLineItemFromDatabase
                                                                     || v.LineItemFromDatabaseFitsInTrainedLineItem)
                                                                    && v.HasNonDescriptionConflicts("ArticleNo"));

            return retVal;
        }

        /// <summary>
        /// Each fit result records the set key it came from, so a database item listed in several
        /// sets produces one result per set.
        /// </summary>
        private LineItemFitResultContainer CreateFitContainer(TrainedLineItem itemToTrain,
            Dictionary<int, List<TrainedLineItem>> itemsFromDatabase, LineItemTable lineItemTable,
            IOcrPlugin ocrPlugin, int clientId, Profile profile)
        {
            if (itemsFromDatabase == null)
                throw new ArgumentNullException("itemsFromDatabase");
            var retVal = new LineItemFitResultContainer();
            var itemService = ServiceFactory.Get<ILineItemService>();
            var recognitionService = ServiceFactory.Get<ILineItemRecognitionService>();

            // The item to check is initialised once, before any format container or learning run
            // uses it.
            itemService.InitializeTrainedLineItem(itemToTrain);
            foreach (var s in itemsFromDatabase)
            {
                var formatContainerFromTrained = recognitionService.GetFormatContainer(lineItemTable, new List<TrainedLineItem> { itemToTrain });
                var allItemsFromSet = new List<TrainedLineItem> { itemToTrain };
                allItemsFromSet.AddRange(s.Value);
                // The information container is built from the new item plus every item of the
                // current set, so it differs per set.
                var informationContainer = recognitionService.GetInformationContainer(allItemsFromSet);
                foreach (var item in s.Value)
                {
                    // Skips the stored copy of the item being checked, so it is not compared with
                    // itself.
                    if (item.Id == itemToTrain.Id)
                    {
                        continue;
                    }

                    // Items without trained cells are skipped. Every trained cell gives at least
                    // one word via ToOcrItem, so each synthetic page that is built has words from
                    // trained cells.
                    if (item.Data.TrainedCells == null || item.Data.TrainedCells.Count == 0)
                    {
                        continue;
                    }
                    // The database item's format container is built before that item is
                    // initialised by the item service.
                    var formatContainerFromDatabase = recognitionService.GetFormatContainer(lineItemTable, new List<TrainedLineItem> { item });
                    itemService.InitializeTrainedLineItem(item);
                    var fitResult = CreateFitResult(itemToTrain, item, recognitionService, lineItemTable, ocrPlugin,
                        informationContainer, formatContainerFromTrained, formatContainerFromDatabase, clientId, profile);
                    fitResult.LineItemSetIdFromDatabase = s.Key;
                    retVal.LineItemFitResults.Add(fitResult);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Runs learning crosswise. LearningRowResultFromTrainedItem uses the new item as the
        /// pattern over the database item's page, and LearningRowResultFromDatabase uses the
        /// database item as the pattern over the new item's page. Each out map holds the cell
        /// regions of the item whose page was read.
        /// </summary>
        private LineItemFitResult CreateFitResult(TrainedLineItem itemToTrain, TrainedLineItem itemFromDatabase,
            ILineItemRecognitionService recognitionService, LineItemTable lineItemTable,
            IOcrPlugin ocrPlugin, LineItemInformationContainer informationContainer,
            LineItemFormatContainer formatContainerFromTrained, LineItemFormatContainer formatContainerFromDatabase, int clientId, Profile profile)
        {
            var retVal = new LineItemFitResult();
            retVal.ItemFromDatabase = itemFromDatabase;
            retVal.ItemToTrain = itemToTrain;
            Dictionary<int, OcrItem> columnOcrItemRelationsForTrainedLineItemFromDatabase;
            retVal.LearningRowResultFromTrainedItem = CreateLearningRowResult(itemToTrain, itemFromDatabase,
                recognitionService, lineItemTable, ocrPlugin, informationContainer, formatContainerFromTrained, out columnOcrItemRelationsForTrainedLineItemFromDatabase, clientId, profile);

            Dictionary<int, OcrItem> columnOcrItemRelationsForTrainedLineItem;
            retVal.LearningRowResultFromDatabase = CreateLearningRowResult(itemFromDatabase, itemToTrain,
                recognitionService, lineItemTable, ocrPlugin, informationContainer, formatContainerFromDatabase, out columnOcrItemRelationsForTrainedLineItem, clientId, profile);
            retVal.ColumnOcrItemRelationsForTrainedLineItemFromDatabase = columnOcrItemRelationsForTrainedLineItemFromDatabase;
            retVal.ColumnOcrItemRelationsForTrainedLineItem = columnOcrItemRelationsForTrainedLineItem;
            return retVal;
        }

        /// <summary>
        /// The parameter named itemToTrain is the pattern, and itemFromDatabase supplies the page.
        /// The returned value can be null when learning yields no row at all.
        /// </summary>
        private LearningRowResult2 CreateLearningRowResult(TrainedLineItem itemToTrain, TrainedLineItem itemFromDatabase,
            ILineItemRecognitionService recognitionService, LineItemTable lineItemTable, IOcrPlugin ocrPlugin, LineItemInformationContainer informationContainer, LineItemFormatContainer formatContainer, out Dictionary<int, OcrItem> columnOcrItemRelations, int clientId, Profile profile)
        {
            columnOcrItemRelations = new Dictionary<int, OcrItem>();
            // Fills columnOcrItemRelations with the page item's cell regions as a side effect.
            var pageReader = CreateSinglePageFromTrainedLineItem(itemFromDatabase, ocrPlugin, columnOcrItemRelations);
            // Only the first text line of the synthetic page is used as the row start.
            // ElementAt(0) throws if line detection found no lines.
            var firstRow = pageReader.OcrLines.ElementAt(0);
            var trainedLineItems = new List<TrainedLineItem> { itemToTrain };
            
            var toleranceSettings = new ToleranceSettings();
            toleranceSettings.Initialize(profile);
            var recognitionSettings = new RecognitionSettings();
            recognitionSettings.Initialize(profile);
            
            var learningRowResultContainer = recognitionService.GetRowLearning(firstRow, pageReader,
                trainedLineItems, informationContainer, formatContainer, lineItemTable, clientId,
                toleranceSettings, 0, 0);

            // A complete row is preferred. An incomplete one is used as a fallback, and null is
            // returned when both lists are empty.
            var learningRowResult = learningRowResultContainer.CompleteRows.FirstOrDefault() ??
                                    learningRowResultContainer.NotCompleteRows.FirstOrDefault();
            return learningRowResult;
        }

        /// <summary>
        /// Produces a page for a single item. Trained cells become words and column-map entries,
        /// while undefined cells and static texts become words only.
        /// </summary>
        private SinglePageResultReader CreateSinglePageFromTrainedLineItem(TrainedLineItem trainedLineItem, IOcrPlugin ocrPlugin,
            Dictionary<int, OcrItem> columnOcrItemRelations)
        {
            if (trainedLineItem == null)
                throw new ArgumentNullException("trainedLineItem");
            if (ocrPlugin == null)
                throw new ArgumentNullException("ocrPlugin");
            var words = new List<OcrItem>();
            foreach (var i in trainedLineItem.Data.TrainedCells.Values)
            {
                // The map entry covers the whole cell region and original text. The page words may
                // instead be the cell's finer inner OCR items.
                var w = new OcrItem
                {
                    Region = i.Region,
                    Text = i.OriginalValue,
                    Page = 1
                };
                // Dictionary.Add throws if two trained cells share a ColumnId.
                columnOcrItemRelations.Add(i.ColumnId, w);
                words.AddRange(ToOcrItem(i));
            }
            
            words.AddRange(trainedLineItem.Data.UndefinedCells.SelectMany(ToOcrItem));
            words.AddRange(trainedLineItem.Data.StaticTexts.SelectMany(ToOcrItem));
            var singlePageResultReader = new SinglePageResultReader();
            singlePageResultReader.Words = words.ToArray();
            // Order matters: the words must be assigned before lines are found, and word groups
            // are initialised before lines so that OcrLines is filled for the caller.
            ocrPlugin.FindOutLines(singlePageResultReader);
            singlePageResultReader.InitializeWordGroups();
            singlePageResultReader.InitializeLines();

            return singlePageResultReader;
        }

        /// <summary>
        /// Returns at least one item per cell: the cell's inner items, or one item synthesised from
        /// the region and original value.
        /// </summary>
        public List<OcrItem> ToOcrItem(TrainedLineItemCellData cellData)
        {
            var retVal = new List<OcrItem>();

            // TrainedCellData has an OcrItem which is not null when imported from a document
            if (cellData.OcrItem != null && cellData.OcrItem.InnerItems != null && cellData.OcrItem.InnerItems.Count > 0)
            {
                foreach (var innerItem in cellData.OcrItem.InnerItems)
                {
                    // -> Clone inner items without inner items
                    var clone = innerItem.Clone(false);
                    // The cell's own OcrItem is not added, only its inner items, so they do not
                    // appear twice on the page.
                    retVal.Add(clone);
                }
            }
            // Trained Items can also be trained by marking Regions in Learning, those have no OcrItem
            // -> the result must be generated here
            else
            {
                var result = new OcrItem
                {
                    Region = cellData.Region,
                    Text = cellData.OriginalValue,
                    Page = 1
                };

                retVal.Add(result);
            }

            return retVal;
        }
    }

    /// <summary>
    /// Holds both crosswise learning results for one pair of items and derives fit and conflict
    /// flags from them.
    /// </summary>
    public class LineItemFitResult
    {
        private Dictionary<int, OcrItem> _columnOcrItemRelationsForTrainedLineItem;
        private Dictionary<int, OcrItem> _columnOcrItemRelationsForTrainedLineItemFromDatabase;

        public LearningRowResult2 LearningRowResultFromTrainedItem { get; set; }

        public LearningRowResult2 LearningRowResultFromDatabase { get; set; }

        public TrainedLineItem ItemFromDatabase { get; set; }

        public TrainedLineItem ItemToTrain { get; set; }

        /// <summary>
        /// True when the database item, used as the pattern on the new item's page, found every
        /// mandatory cell and left no OCR items in the empty region. A null learning result gives
        /// false.
        /// </summary>
        public bool LineItemFromDatabaseFitsInTrainedLineItem
        {
            get
            {
                var retVal = false;
                if (LearningRowResultFromDatabase != null)
                {
                    retVal = LearningRowResultFromDatabase.FoundAllMandatoryCells &&
                             (LearningRowResultFromDatabase.EmptyRegionResult == null ||
                              LearningRowResultFromDatabase.EmptyRegionResult.OcrItemsInRegion.Count == 0);
                }
                return retVal;
            }
        }

        /// <summary>
        /// Stricter than the other direction: undefined cells must also all be found.
        /// </summary>
        public bool TrainedLineItemFitsInTrainedLineItemFromDatabase
        {
            get
            {
                var retVal = false;
                if (LearningRowResultFromTrainedItem != null)
                {
                    retVal = LearningRowResultFromTrainedItem.FoundAllMandatoryCells &&
                             LearningRowResultFromTrainedItem.FoundAllUndefinedCells &&
                             (LearningRowResultFromTrainedItem.EmptyRegionResult == null ||
                              LearningRowResultFromTrainedItem.EmptyRegionResult.OcrItemsInRegion.Count == 0);
                }

                return retVal;
            }
        }

        /// <summary>
        /// Tests both pairings, so an overlap found in either direction is enough. With no
        /// arguments, nothing is ignored.
        /// </summary>
        public bool HasNonDescriptionConflicts(params string[] typesToIgnoreForSelfCheck)
        {
            return HasNonDescriptionConflict(LearningRowResultFromDatabase, ColumnOcrItemRelationsForTrainedLineItemFromDatabase,
                       LearningRowResultFromTrainedItem, ColumnOcrItemRelationsForTrainedLineItem,
                       typesToIgnoreForSelfCheck)
                   || HasNonDescriptionConflict(LearningRowResultFromTrainedItem, ColumnOcrItemRelationsForTrainedLineItem,
                       LearningRowResultFromDatabase, ColumnOcrItemRelationsForTrainedLineItemFromDatabase,
                       typesToIgnoreForSelfCheck);
        }

        /// <summary>
        /// False when either item is missing, so fit results without both items never count as the
        /// same type.
        /// </summary>
        public bool LineItemTypesEqual
        {
            get
            {
                return ItemFromDatabase != null && ItemToTrain != null &&
                       ItemFromDatabase.LineItemTypeId == ItemToTrain.LineItemTypeId;
            }
        }

        /// <summary>
        /// Compares every non-Description cell of result2 with every non-Description cell of
        /// result1 that has a different key. Cell keys from result1 are looked up in map 1 and
        /// those from result2 in map 2. The first pair of mapped regions that intersect returns
        /// true, and keys missing from a map are skipped. A null result on either side means no
        /// conflict.
        /// </summary>
        private bool HasNonDescriptionConflict(LearningRowResult2 learningRowResult1, Dictionary<int, OcrItem> columnOcrItemRelations1,
            LearningRowResult2 learningRowResult2, Dictionary<int, OcrItem> columnOcrItemRelations2, params string[] typesToIgnoreForSelfCheck)
        {
            if (learningRowResult1 == null || learningRowResult2 == null)
                return false;

            foreach (var findColumn in learningRowResult2.LearningCellResults)
            {
                if (findColumn.Value.InternalNameOfFieldtype == "Description")
                    continue;

                foreach (var checkColumn in learningRowResult1.LearningCellResults)
                {
                    if (checkColumn.Value.InternalNameOfFieldtype == "Description")
                        continue;
                    // this check is a quick fix
                    if (typesToIgnoreForSelfCheck != null)
                    {
                        // With the single entry "ArticleNo", a pair is skipped only when the check
                        // cell's field name and field type are both "ArticleNo" and the find cell
                        // has the same field name.
                        if (typesToIgnoreForSelfCheck.Contains(checkColumn.Value.InternalNameOfField) &&
                            typesToIgnoreForSelfCheck.Contains(checkColumn.Value.InternalNameOfFieldtype) &&
                            checkColumn.Value.InternalNameOfField == findColumn.Value.InternalNameOfField)
                            continue;
                    }

                    if (findColumn.Key == checkColumn.Key)
                        continue;

                    if (!columnOcrItemRelations1.ContainsKey(checkColumn.Key))
                        continue;
                    if (!columnOcrItemRelations2.ContainsKey(findColumn.Key))
                        continue;
                    var r1 = columnOcrItemRelations1[checkColumn.Key].Region;
                    var r2 = columnOcrItemRelations2[findColumn.Key].Region;
                    var intersects = r1.IntersectsWith(r2);
                    if (intersects)
                        return true;
                }
            }
            return false;
        }

        public int LineItemSetIdFromDatabase { get; set; }

        public Dictionary<int, OcrItem> ColumnOcrItemRelationsForTrainedLineItem
        {
            get { return _columnOcrItemRelationsForTrainedLineItem; }
            set { _columnOcrItemRelationsForTrainedLineItem = value; }
        }

        public Dictionary<int, OcrItem> ColumnOcrItemRelationsForTrainedLineItemFromDatabase
        {
            get { return _columnOcrItemRelationsForTrainedLineItemFromDatabase; }
            set { _columnOcrItemRelationsForTrainedLineItemFromDatabase = value; }
        }

        /// <summary>
        /// Compares the combined trained and static cell count and the undefined cell count. It
        /// reads both items without null checks, so it assumes both are set.
        /// </summary>
        public bool HasSameColumnCount
        {
            get
            {
                return ItemFromDatabase.Data.TrainedAndStaticCellsCount == ItemToTrain.Data.TrainedAndStaticCellsCount
                       && ItemFromDatabase.Data.UndefinedCells.Count == ItemToTrain.Data.UndefinedCells.Count;
            }
        }
    }

    /// <summary>
    /// Collects the fit results built for one check. The list starts empty rather than null.
    /// </summary>
    public class LineItemFitResultContainer
    {
        private List<LineItemFitResult> _lineItemFitResults = new List<LineItemFitResult>();

        public List<LineItemFitResult> LineItemFitResults
        {
            get { return _lineItemFitResults; }
            set { _lineItemFitResults = value; }
        }
    }
}
