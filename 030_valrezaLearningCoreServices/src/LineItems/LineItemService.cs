/*
 * Maintains trained line items, their tables and their line item types, both in the database and
 * in EntityCache. InitializeTrainedLineItem prepares an item in a fixed order: it initializes
 * trained cells, lets InitializeCells classify every cell and pick right and left anchor cells,
 * then shifts all regions relative to the right anchor, which fails unless the anchor was set
 * first. Data access repeats one pattern: open a unit of work, get a repository, call it, Commit,
 * and on any exception log and rethrow it. Tables and types are read from the cache, which reloads
 * when a stored change timestamp calls for it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureIntelligence.Services.FormatProvider;
using valreza.FieldDefinitions;
using valreza.Learning.Core.IServices;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.IRepositories.LineItems;
using valreza.Learning.Data.Cache;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Recognition.LineItems;
using valreza.Learning.Core.ServiceBase;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;

namespace valreza.Learning.Core.Services.LineItems
{
    /// <summary>
    /// Serves as both the line item service and the line item type service. Even so, methods in the
    /// first region resolve ILineItemTypeService, IFieldService and IFormatService through
    /// ServiceFactory or Kernel instead of calling members of this instance directly.
    /// </summary>
    public class LineItemService : ServiceBase.ServiceBase, ILineItemService, ILineItemTypeService
    {
        /// <summary>
        /// Shared by all instances. Every catch block in this class logs the exception here and
        /// then rethrows it unchanged, so callers still see the original exception and stack.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(LineItemService));

        /// <summary>
        /// Per-instance lock taken only by the two file-count queries. Those calls run one at a
        /// time on the same service object, but instances resolved separately do not block each
        /// other.
        /// </summary>
        private readonly object _lock = new object();

        #region Public Functions serive important

        /// <summary>
        /// Afterwards every trained cell is initialized and carries its column alignment, all cells
        /// have IsGoodFormat set, MaxRightData and MaxLeftData are chosen, and every cell has a
        /// ComputedRegion. A null item throws ArgumentNullException. An item without any trained,
        /// static or undefined cell throws OperationCanceledException from
        /// InitializeComputedRegion, because no right anchor exists.
        /// </summary>
        public void InitializeTrainedLineItem(TrainedLineItem trainedLineItem)
        {
            if (trainedLineItem == null) throw new ArgumentNullException("trainedLineItem");

            // With no trained cells the per-cell loop is skipped, yet the item still passes
            // through InitializeCells and InitializeComputedRegion below. Static texts or
            // undefined cells alone can therefore still provide the anchor.
            if (trainedLineItem.Data.TrainedCells.Values.Any())
            {
                IFieldService fieldService = ServiceFactory.Get<IFieldService>();

                foreach (TrainedLineItemCellData trainedLineItemCellData in trainedLineItem.Data.TrainedCells.Values)
                {
                    // Only trained cells are initialized here. Static texts and undefined cells
                    // get no Initialize call in this method.
                    trainedLineItemCellData.Initialize();
                    // A ColumnId of 0 or below means no column, so no field lookup happens and
                    // Alignment keeps its current value. A column id that the field service does
                    // not resolve is skipped the same way.
                    if (trainedLineItemCellData.ColumnId > 0)
                    {
                        var field = fieldService.GetField(trainedLineItemCellData.ColumnId);
                        if (field != null)
                        {
                            trainedLineItemCellData.Alignment = field.GetAlignment();
                        }
                    }
                }
            }
            else
            {
                // Reached only when there are no trained cells. A warning is logged if the item's
                // type has the internal name Data; other types, and an unknown type id (for which
                // GetLineItemType returns null), pass silently.
                ILineItemTypeService lineItemTypeService = ServiceFactory.Get<ILineItemTypeService>();
                LineItemType lineItemType = lineItemTypeService.GetLineItemType(trainedLineItem.LineItemTypeId);
                if (lineItemType != null && lineItemType.InternalName == "Data")
                {
                    string logMsg = "Es sind keine trainierten Zellen für die Datenzeile vorhanden!";
                    _log.WarnFormat(logMsg);
                }
            }

            // The order matters: InitializeCells sets MaxRightData, and InitializeComputedRegion
            // reads it and throws when it is missing.
            InitializeCells(trainedLineItem);

            InitializeComputedRegion(trainedLineItem);
        }

        // Methode um eine Referenz auf eine Displayposition zu speichern
        // Diese "ComputedRegion" wird temporaer bei jedem aufruf neu berechnet trotzdem sollte auf die ComputedRegion der Trainedlineitem - Cell Data zugegriffen werden wenn es bei der Berechnung der LineItem Types um die Region handelt
        public void InitializeComputedRegion(TrainedLineItem trainedLineItem)
        {
            // The right anchor's top edge becomes the zero line. Example: MaxRightData.Region.Y is
            // 120, so a cell at (40, 150) sized 60x20 gets ComputedRegion (40, 30, 60, 20), and a
            // cell above the anchor at Y 100 gets Y -20. X, width and height are copied unchanged.
            TrainedLineItemCellData maxRight = trainedLineItem.MaxRightData;
            // MaxRightData is null only when InitializeCells found no cell in any of the three
            // collections, or when InitializeCells has not run on this item yet.
            if (maxRight == null)
            {
                throw new OperationCanceledException("Es ist keine trainierte Referenz-Zelle vorhanden!");
            }
            int diff = maxRight.Region.Y;
            // The same vertical shift applies to trained cells, static texts and undefined cells,
            // so all three keep their distances to each other and to the anchor.
            foreach (TrainedLineItemCellData trainedLineItemCellData in trainedLineItem.Data.TrainedCells.Values)
            {
                trainedLineItemCellData.ComputedRegion = new Rectangle(trainedLineItemCellData.Region.X,
                                                                       trainedLineItemCellData.Region.Y - diff,
                                                                       trainedLineItemCellData.Region.Width,
                                                                       trainedLineItemCellData.Region.Height);
            }
            foreach (TrainedLineItemCellData staticText in trainedLineItem.Data.StaticTexts)
            {
                staticText.ComputedRegion = new Rectangle(staticText.Region.X,
                                                          staticText.Region.Y - diff,
                                                          staticText.Region.Width,
                                                          staticText.Region.Height);
            }
            foreach (TrainedLineItemCellData undefinedCell in trainedLineItem.Data.UndefinedCells)
            {
                undefinedCell.ComputedRegion = new Rectangle(undefinedCell.Region.X,
                                                             undefinedCell.Region.Y - diff,
                                                             undefinedCell.Region.Width,
                                                             undefinedCell.Region.Height);
            }
        }

        /// <summary>
        /// Classifies every cell as good or bad format, then picks the anchors and builds the
        /// sorted good and bad lists. Static texts take part in the classification and the anchor
        /// choice, but they are left out of GoodCells and BadCells.
        /// </summary>
        public void InitializeCells(TrainedLineItem trainedLineItem)
        {
            // Union drops elements that compare equal under the cell type's equality. A cell
            // present in two of the collections is therefore classified and considered only once.
            var allTcelldata =
                trainedLineItem.Data.TrainedCells.Values.Union(trainedLineItem.Data.StaticTexts).
                    Union(
                        trainedLineItem.Data.UndefinedCells);
            // A Union result is not an array, so this materializes the query once. The Where
            // filters below then run over the same cell objects instead of re-running the union
            // each time.
            var cellData = allTcelldata as TrainedLineItemCellData[] ?? allTcelldata.ToArray();
            foreach (var celldata in cellData)
            {
                // Must come before the anchor selection, because both anchors are filtered by
                // IsGoodFormat.
                SetIsGoodFormat(celldata);
            }

            // A good-format cell is preferred as right anchor; a bad-format cell is chosen only
            // when no cell is good. The result is null only when there are no cells at all.
            trainedLineItem.MaxRightData = GetMaxRight(cellData.Where(c => c.IsGoodFormat));
            if (trainedLineItem.MaxRightData == null)
            {
                trainedLineItem.MaxRightData = GetMaxRight(cellData.Where(c => !c.IsGoodFormat));
            }

            // The right anchor is excluded here, so left and right anchors are always different
            // cells. With only one cell in total, MaxLeftData stays null. The good-then-bad
            // fallback mirrors the right anchor.
            trainedLineItem.MaxLeftData =
                GetMaxLeft(cellData.Where(c => c.IsGoodFormat && c != trainedLineItem.MaxRightData));
            if (trainedLineItem.MaxLeftData == null)
            {
                trainedLineItem.MaxLeftData = GetMaxLeft(cellData.Where(c => !c.IsGoodFormat && c != trainedLineItem.MaxRightData));
            }

            trainedLineItem.Data.GoodCells = (from c in
                                                  trainedLineItem.Data.TrainedCells.Values.Union(
                                                      trainedLineItem.Data.UndefinedCells)
                                              where c.IsGoodFormat
                                              orderby c.OcrItem != null ? c.OcrItem.Line : 0,
                                              c.Region.Top, c.Region.Left
                                              select c).ToList();

            // Uses the same source and ordering as GoodCells with the opposite filter, so every
            // trained or undefined cell ends up in exactly one of the two lists.
            trainedLineItem.Data.BadCells = (from c in
                                                 trainedLineItem.Data.TrainedCells.Values.Union(
                                                     trainedLineItem.Data.UndefinedCells)
                                             where !c.IsGoodFormat
                                             orderby c.OcrItem != null ? c.OcrItem.Line : 0,
                                             c.Region.Top, c.Region.Left
                                             select c).ToList();
        }

        /// <summary>
        /// Marks a cell good unless one of three checks finds text: the cell's field has a text
        /// field type, the cell's own field type is text, or an attached format uses
        /// TextFormatProvider. Each later check is guarded by IsGoodFormat, so once a check sets
        /// false no further service lookups happen.
        /// </summary>
        private void SetIsGoodFormat(TrainedLineItemCellData trainedLineItemCellData)
        {
            trainedLineItemCellData.IsGoodFormat = true;

            if (trainedLineItemCellData.IsGoodFormat && trainedLineItemCellData.FieldId > 0)
            {
                var fieldService = Kernel.Instance.Get<IFieldService>();
                var field = fieldService.GetField(trainedLineItemCellData.FieldId);
                // A single field type reporting IsText is enough. A field that mixes text and
                // non-text types still makes the cell bad.
                if (field.FieldTypes.Any(x => x.IsText()))
                {
                    trainedLineItemCellData.IsGoodFormat = false;
                }
            }

            if (trainedLineItemCellData.IsGoodFormat && trainedLineItemCellData.FieldTypeId > 0)
            {
                // A FieldTypeId above 0 names the cell's own field type, and its IsText result
                // alone decides this step.
                var fieldTypeService = Kernel.Instance.Get<IFieldTypeService>();
                var fieldType = fieldTypeService.GetFieldtype(trainedLineItemCellData.FieldTypeId);
                if (fieldType.IsText())
                    trainedLineItemCellData.IsGoodFormat = false;
            }

            // Null entries and formats without a related format are skipped. One
            // TextFormatProvider among all attached formats is enough to mark the cell bad.
            if (trainedLineItemCellData.IsGoodFormat && trainedLineItemCellData.AttachedFormats != null)
            {
                foreach (FormatAttached formatAttached in trainedLineItemCellData.AttachedFormats)
                {
                    if (formatAttached != null && formatAttached.RelatedFormat != null)
                    {
                        valreza.Learning.Domain.ValueObjects.CI.IFormatProvider formatProvider =
                            formatAttached.RelatedFormat.FormatProvider;
                        if (formatProvider is TextFormatProvider)
                        {
                            trainedLineItemCellData.IsGoodFormat = false;
                        }
                    }
                }
            }
        }

        private static TrainedLineItemCellData GetMaxRight(IEnumerable<TrainedLineItemCellData> cellData)
        {
            TrainedLineItemCellData maxright = null;
            if (maxright == null)
            {
                maxright =
                    cellData.OrderByDescending(c => c.OcrItem != null ? c.OcrItem.Line : 0)
                            .ThenByDescending(c => c.OcrItem != null ? c.OcrItem.Region.Right : 0)
                            .ThenByDescending(c => c.Region.Right)
                            .FirstOrDefault();
            }
            return maxright;
        }

        /// <summary>
        /// Tries three tiers in order and returns the first non-null result. The first two tiers
        /// need a mandatory cell whose OCR item has a non-empty region, and the first tier also
        /// needs a fixed value. Within those tiers, the smallest GetVectorLenght result for
        /// Corner.TopRight wins. The last tier accepts any cell.
        /// </summary>
        private static TrainedLineItemCellData GetMaxLeft(IEnumerable<TrainedLineItemCellData> cellData)
        {
            TrainedLineItemCellData maxleft = null;

            if (maxleft == null)
            {
                maxleft =
                    cellData.Where(x => x.OcrItem != null && !x.OcrItem.Region.IsEmpty && x.Mandatory && x.IsFixedValue)
                            .OrderBy(x => x.OcrItem.GetVectorLenght(Corner.TopRight))
                            .FirstOrDefault();
            }
            // Reached when no mandatory fixed-value cell has usable OCR data, so the fixed-value
            // condition is dropped.
            if (maxleft == null)
            {
                maxleft =
                    cellData.Where(x => x.OcrItem != null && !x.OcrItem.Region.IsEmpty && x.Mandatory)
                            .OrderBy(x => x.OcrItem.GetVectorLenght(Corner.TopRight))
                            .FirstOrDefault();
            }
            if (maxleft == null)
            {
                maxleft =
                    cellData.OrderBy(c => c.OcrItem != null ? c.OcrItem.Line : 0)
                            .ThenBy(c => c.OcrItem != null ? c.OcrItem.Region.Left : 0)
                            .ThenBy(c => c.Region.Left)
                            .FirstOrDefault();
            }
            return maxleft;
        }

        /// <summary>
        /// Replaces the table's Types with the list from the type service, which may be the
        /// per-table cached list. Only types whose columns are not filled yet get their fields and
        /// TableLineType here; types already filled are left as they are.
        /// </summary>
        public void LoadTypes(LineItemTable lineItemTable)
        {
            ILineItemTypeService serviceLineItemType = ServiceFactory.Get<ILineItemTypeService>();

            lineItemTable.Types = serviceLineItemType.GetLineItemTypes(lineItemTable.Id);
            foreach (LineItemType type in lineItemTable.Types)
            {
                if (!type.AreColumnsFilled)
                {
                    serviceLineItemType.LoadFields(type);
                    // TableLineType is derived only when both the type's and the table's internal
                    // names hold non-blank text. Otherwise it keeps its previous value.
                    if (!String.IsNullOrWhiteSpace(type.InternalName) && !String.IsNullOrWhiteSpace(lineItemTable.InternalName))
                    {
                        type.TableLineType = TableLineTypeHelper.GetTableLineType(type.InternalName, lineItemTable.InternalName);
                    }
                }
            }
        }

        /// <summary>
        /// Turns the repository's untyped result into a nested dictionary keyed first by int and
        /// then by string. Both the outer result and every value are hard casts, so a result of
        /// another shape ends in InvalidCastException, which is logged and rethrown like any other
        /// error.
        /// </summary>
        public Dictionary<int, Dictionary<string, List<string>>> GetLineItemBadFormats(string tableName, int fingerprintId)
        {
            try
            {
                var badFormats = new Dictionary<int, Dictionary<string, List<string>>>();

                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ILineItemRepository repository = RepositoryFactory.Get<ILineItemRepository>(uow);
                    // The keys come from a dictionary, so the Add below never meets a duplicate
                    // key.
                    Dictionary<int, object> goodBad = (Dictionary<int, object>)repository.GetLineItemBadFormats(tableName, fingerprintId);

                    foreach (var br in goodBad)
                    {
                        badFormats.Add(br.Key, (Dictionary<string, List<string>>)br.Value);
                    }

                    uow.Commit();
                }
                return badFormats;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }


        /// <summary>
        /// Does the same conversion as GetLineItemBadFormats, but reads the repository's
        /// GetLineItemFormats result.
        /// </summary>
        public Dictionary<int, Dictionary<string, List<string>>> GetLineItemFormats(string tableName, int fingerprintId)
        {
            try
            {
                var badFormats = new Dictionary<int, Dictionary<string, List<string>>>();

                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ILineItemRepository repository = RepositoryFactory.Get<ILineItemRepository>(uow);
                    Dictionary<int, object> goodBad = (Dictionary<int, object>)repository.GetLineItemFormats(tableName, fingerprintId);

                    foreach (var br in goodBad)
                    {
                        badFormats.Add(br.Key, (Dictionary<string, List<string>>)br.Value);
                    }

                    uow.Commit();
                }
                return badFormats;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Passes the repository's dictionary through as it is; the values stay untyped objects.
        /// </summary>
        public Dictionary<int, object> GetHeaderConfigurationFiles(string tableName, int fingerprintId)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ILineItemRepository repository = RepositoryFactory.Get<ILineItemRepository>(uow);
                    Dictionary<int, object> html = repository.GetHeaderConfigurationFiles(tableName, fingerprintId);
                    uow.Commit();

                    return html;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// The same pass-through as GetHeaderConfigurationFiles, for the repository's table cache
        /// files.
        /// </summary>
        public Dictionary<int, object> GetTableCacheFiles(string tableName, int fingerprintId)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ILineItemRepository repository = RepositoryFactory.Get<ILineItemRepository>(uow);
                    Dictionary<int, object> html = repository.GetTableCacheFiles(tableName, fingerprintId);
                    uow.Commit();

                    return html;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Reads the table names straight from the repository, without going through EntityCache.
        /// </summary>
        public List<string> GetTableNames()
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ILineItemRepository repository = RepositoryFactory.Get<ILineItemRepository>(uow);
                    List<string> names = repository.GetTableList();
                    uow.Commit();
                    return names;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the repository's configuration object for the name with no conversion and no
        /// caching.
        /// </summary>
        public object GetTableConfigurationOld(string tableName)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ILineItemRepository repository = RepositoryFactory.Get<ILineItemRepository>(uow);
                    object o = repository.GetTableConfiguration(tableName);
                    uow.Commit();

                    return o;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Inserts the table, puts it into EntityCache under the Id it holds after InsertDataTable,
        /// raises the table-created event and then commits. The cache entry and the event both come
        /// before Commit inside the same using block.
        /// </summary>
        public void Insert(LineItemTable lineItemTable)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ILineItemTableRepository repository = RepositoryFactory.Get<ILineItemTableRepository>(uow);
                    repository.InsertDataTable(lineItemTable);

                    EntityCache.LineItemTables.AddOrReplace(lineItemTable.Id, lineItemTable);
                    EventManager.OnTableCreated(lineItemTable); // Send Event: A new Table was created

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes in dependent-first order: the table's trained line item data, then the table
        /// row, then the cache entry, then the event. The trained data removal runs in its own unit
        /// of work, which commits before this one does.
        /// </summary>
        public void Delete(LineItemTable lineItemTable)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ILineItemTableRepository repository = RepositoryFactory.Get<ILineItemTableRepository>(uow);

                    DeleteTrainedLineItemDataForTable(lineItemTable.Id);

                    repository.DeleteDataTable(lineItemTable);

                    EntityCache.LineItemTables.Remove(lineItemTable.Id);
                    EventManager.OnTableDeleted(lineItemTable); // Send Event: Table was deleted

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Writes the table row only. Unlike Insert and Delete, it neither touches EntityCache nor
        /// raises an event.
        /// </summary>
        public void Update(LineItemTable lineItemTable)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ILineItemTableRepository repository = RepositoryFactory.Get<ILineItemTableRepository>(uow);
                    repository.UpdateDataTable(lineItemTable);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// An Id of 0 or below counts as new. Example: a freshly built table with Id 0 is inserted,
        /// while one read back with Id 7 is updated.
        /// </summary>
        public void InsertOrUpdate(LineItemTable lineItemTable)
        {
            if (lineItemTable.Id <= 0)
            {
                Insert(lineItemTable);
            }
            else
            {
                Update(lineItemTable);
            }
        }

        /// <summary>
        /// Inserts the item, then stores each trained cell's attached formats with a container that
        /// points at the item's Id. Formats with Id 0 or below are inserted and all others updated.
        /// Cells with null AttachedFormats are skipped, and undefined cells and static texts get no
        /// format rows here.
        /// </summary>
        public void Insert(TrainedLineItem trainedLineItem)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ITrainedLineItemRepository repository = RepositoryFactory.Get<ITrainedLineItemRepository>(uow);
                    repository.InsertTrainedLineItemData(trainedLineItem, false);

                    var formatService = ServiceFactory.Get<IFormatService>();

                    foreach (KeyValuePair<int, TrainedLineItemCellData> data in trainedLineItem.Data.TrainedCells)
                    {
                        if (data.Value.AttachedFormats == null) continue;
                        foreach (FormatAttached formatAttached in data.Value.AttachedFormats)
                        {
                            var db = new CiDbContentContainer();
                            // FieldTypeId stays 0 and FieldId is the TrainedCells key, not the
                            // cell's ColumnId. This matches how FillAttachedFormats reads the
                            // formats back by key.
                            db.TrainedLineItemId = trainedLineItem.Id;
                            db.FieldTypeId = 0;
                            db.FieldId = data.Key;
                            formatAttached.CiContentContainer = db;
                            if (formatAttached.Id <= 0)
                                formatService.InsertAttachedFormat(formatAttached);
                            else
                                formatService.UpdateAttachedFormat(formatAttached);
                        }
                    }

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Rewrites the formats rather than comparing them. After the item is updated, every stored
        /// format for a current TrainedCells key is deleted, and each format now on the cells is
        /// inserted anew.
        /// </summary>
        public void Update(TrainedLineItem trainedLineItem)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ITrainedLineItemRepository repository = RepositoryFactory.Get<ITrainedLineItemRepository>(uow);
                    repository.UpdateTrainedLineItemData(trainedLineItem, false);

                    var formatService = ServiceFactory.Get<IFormatService>(uow);

                    // The format cache is initialized before the deletion, and the deletion looks
                    // formats up through GetAttachedFormats on this same service.
                    formatService.InitCache(false);
                    // zu erst löschen da er sie sonst nicht findet
                    DeleteAttachedFormats(trainedLineItem, formatService);

                    foreach (KeyValuePair<int, TrainedLineItemCellData> data in trainedLineItem.Data.TrainedCells)
                    {
                        if (data.Value.AttachedFormats == null) continue;
                        foreach (FormatAttached formatAttached in data.Value.AttachedFormats)
                        {
                            // The rows for this key were deleted above, so the old Id no longer
                            // names a stored row. -1 follows the Id <= 0 convention that Insert
                            // uses for new formats.
                            formatAttached.Id = -1;

                            formatAttached.CiContentContainer = new CiDbContentContainer()
                            {
                                TrainedLineItemId = trainedLineItem.Id,
                                FieldTypeId = 0,
                                FieldId = data.Key
                            };
                            formatService.InsertAttachedFormat(formatAttached);
                        }
                    }

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Finds stored formats by trained line item Id and each current TrainedCells key, and
        /// deletes them. Formats stored under a field key that is no longer in TrainedCells are not
        /// looked up, so they remain.
        /// </summary>
        private static void DeleteAttachedFormats(TrainedLineItem trainedLineItem, IFormatService formatService)
        {
            foreach (int fieldId in trainedLineItem.Data.TrainedCells.Keys)
            {
                var db = new CiDbContentContainer()
                {
                    TrainedLineItemId = trainedLineItem.Id,
                    FieldTypeId = 0,
                    FieldId = fieldId
                };
                IEnumerable<FormatAttached> list = formatService.GetAttachedFormats(db, false, true);
                foreach (FormatAttached item in list)
                {
                    formatService.DeleteAttachedFormat(item);
                }
            }
        }

        /// <summary>
        /// Removes dependents before the item itself: each set link of the item (each in its own
        /// unit of work), then the attached formats of its trained cells, then the item data. A
        /// null list of links is tolerated.
        /// </summary>
        public void Delete(TrainedLineItem trainedLineItem)
        {
            if (trainedLineItem == null) throw new ArgumentNullException("trainedLineItem");
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ITrainedLineItemRepository repository = RepositoryFactory.Get<ITrainedLineItemRepository>(uow);

                    List<TrainedLineItemSetLineItemData> trainedLineItemSetLineItemDatas = GetTrainedLineItemSetLineItemDatasForTrainedLineItemId(trainedLineItem.Id);
                    if (trainedLineItemSetLineItemDatas != null)
                    {
                        foreach (var trainedLineItemSetLineItemData in trainedLineItemSetLineItemDatas)
                        {
                            Delete(trainedLineItemSetLineItemData);
                        }
                    }

                    var formatService = ServiceFactory.Get<IFormatService>(uow);
                    formatService.InitCache(false);

                    DeleteAttachedFormats(trainedLineItem, formatService);

                    repository.DeleteTrainedLineItemData(trainedLineItem, false);

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// This and the next two methods are thin repository wrappers with one unit of work each.
        /// LineItemFormatContainer objects are never cached in this class.
        /// </summary>
        public void Insert(LineItemFormatContainer lineItemFormatContainer)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ILineItemFormatContainerRepository repository = RepositoryFactory.Get<ILineItemFormatContainerRepository>(uow);
                    repository.InsertLineItemFormatContainer(lineItemFormatContainer);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void Update(LineItemFormatContainer lineItemFormatContainer)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ILineItemFormatContainerRepository repository = RepositoryFactory.Get<ILineItemFormatContainerRepository>(uow);
                    repository.UpdateLineItemFormatContainer(lineItemFormatContainer);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void Delete(LineItemFormatContainer lineItemFormatContainer)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ILineItemFormatContainerRepository repository = RepositoryFactory.Get<ILineItemFormatContainerRepository>(uow);
                    repository.DeleteLineItemFormatContainer(lineItemFormatContainer);

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Checks the cache first, and a hit returns without touching the database. On a miss the
        /// cache reloads only if the Tables timestamp calls for it, so a name added without a newer
        /// timestamp still returns null. The name comparison is exact and case-sensitive.
        /// </summary>
        public LineItemTable GetLineItemTable(string tableName)
        {
            try
            {
                LineItemTable lineItemTable = EntityCache.LineItemTables.
                    Values.FirstOrDefault(c => c.TableName == tableName);

                if (lineItemTable != null)
                {
                    return lineItemTable;
                }

                LoadLineItemTablesIntoCache();

                lineItemTable = EntityCache.LineItemTables.
                    Values.FirstOrDefault(c => c.TableName == tableName);

                return lineItemTable;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Rebuilds the whole table cache when forced, or when the cache decides from the Tables
        /// timestamp that a reload is due. Each table gets its types through LoadTypes, and then
        /// fields are loaded again for every type, including the types LoadTypes has just filled.
        /// </summary>
        public void LoadLineItemTablesIntoCache(bool forceRefresh = false)
        {
            // The delegate reads the Tables change timestamp in its own read-only unit of work.
            // The cache decides whether and when to call it.
            var lastChange = new LastChangeOnInDB(GetMaxLastChangeOn4LineItemTableGetMaxLastChangeOnInDB);
            if (forceRefresh || EntityCache.LineItemTables.ShouldReloadCache(lastChange))
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ILineItemTypeService serviceType = ServiceFactory.Get<ILineItemTypeService>(uow);
                    ILineItemTableRepository repository = RepositoryFactory.Get<ILineItemTableRepository>(uow);

                    // The time is taken before the tables are read, and it is stored with the
                    // cache fill.
                    DateTime loadTime = DateTime.Now;
                    List<LineItemTable> tables = repository.GetTables();

                    foreach (LineItemTable lineItemTable in tables)
                    {
                        LoadTypes(lineItemTable);

                        foreach (LineItemType lineItemType in lineItemTable.Types)
                        {
                            serviceType.LoadFields(lineItemType);
                        }
                    }

                    // ToDictionary throws ArgumentException if two tables share an Id. Fill is
                    // then never reached, so the previous cache content stays in place.
                    EntityCache.LineItemTables.Fill(tables.ToDictionary(x => x.Id), loadTime);
                    uow.Commit();
                }
            }
        }

        /// <summary>
        /// Returns a new list after the reload check, but the table objects in it are the cached
        /// instances, so changes made to them are seen by every other caller.
        /// </summary>
        public List<LineItemTable> GetTables()
        {
            try
            {
                LoadLineItemTablesIntoCache();

                return EntityCache.LineItemTables.Values.ToList();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Reads the change timestamp stored under Tables. Its only use is as the reload probe for
        /// the table cache.
        /// </summary>
        private DateTime GetMaxLastChangeOn4LineItemTableGetMaxLastChangeOnInDB()
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.ReadOnlyInterceptable))
                {
                    ILastChangeOnRepository repository = RepositoryFactory.Get<ILastChangeOnRepository>(uow);
                    DateTime loadTime = repository.GetLastChangeOn("Tables");
                    uow.Commit();

                    return loadTime;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Loads the items without attached formats, unlike the fingerprint and file readers below.
        /// </summary>
        public List<TrainedLineItem> GetTrainedLineItemsForSupplier(int supplierId)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ITrainedLineItemRepository repository = RepositoryFactory.Get<ITrainedLineItemRepository>(uow);
                    List<TrainedLineItem> trainedLineItems = repository.GetTrainedLineItemsForSupplier(supplierId);

                    uow.Commit();

                    return trainedLineItems;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Loads the fingerprint's items and fills the attached formats of their trained and
        /// undefined cells within the same unit of work.
        /// </summary>
        public List<TrainedLineItem> GetTrainedLineItemsForFingerprint(int fingerprintId)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ITrainedLineItemRepository repository = RepositoryFactory.Get<ITrainedLineItemRepository>(uow);

                    List<TrainedLineItem> trainedLineItems = repository.GetTrainedLineItemsForFingerprint(fingerprintId);

                    var formatService = ServiceFactory.Get<IFormatService>(uow);
                    formatService.InitCache(false);
                    FillAttachedFormats(formatService, trainedLineItems);

                    uow.Commit();

                    return trainedLineItems;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Calls the repository's all-items variant instead of GetTrainedLineItemsForFingerprint.
        /// The two Stopwatch timings go only to Debug.WriteLine, which writes nothing in builds
        /// without the DEBUG symbol.
        /// </summary>
        public List<TrainedLineItem> GetAllTrainedLineItemsForFingerprint(int fingerprintId)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ITrainedLineItemRepository repository = RepositoryFactory.Get<ITrainedLineItemRepository>(uow);
                    var sw1 = new Stopwatch();
                    sw1.Start();
                    List<TrainedLineItem> trainedLineItems =
                        repository.GetAllTrainedLineItemsForFingerprint(fingerprintId);
                    sw1.Stop();
                    Debug.WriteLine("Zeit für Laden der Trainierten Positionen aus Datenbank: " + sw1.ElapsedMilliseconds);
                    sw1.Reset();
                    sw1.Start();
                    var formatService = ServiceFactory.Get<IFormatService>(uow);
                    formatService.InitCache(false);
                    FillAttachedFormats(formatService, trainedLineItems);
                    sw1.Stop();
                    Debug.WriteLine("Zeit um Formate anzuhängen: " + sw1.ElapsedMilliseconds);

                    uow.Commit();

                    return trainedLineItems;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Passes false as the repository's second argument. Formats are then filled the same way
        /// as in the fingerprint readers.
        /// </summary>
        public List<TrainedLineItem> GetTrainedLineItemsForFile(int fileId)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ITrainedLineItemRepository repository = RepositoryFactory.Get<ITrainedLineItemRepository>(uow);
                    var trainedLineItems = repository.GetTrainedLineItemsForFile(fileId, false);

                    var formatService = ServiceFactory.Get<IFormatService>(uow);
                    formatService.InitCache(false);
                    FillAttachedFormats(formatService, trainedLineItems);

                    uow.Commit();

                    return trainedLineItems;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public LineItemFormatContainer GetFormatData(int fpId)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    LineItemFormatContainer lineItemFormatContainer;
                    ILineItemFormatContainerRepository repository = RepositoryFactory.Get<ILineItemFormatContainerRepository>(uow);
                    lineItemFormatContainer = repository.GetFormatData(fpId);
                    uow.Commit();

                    return lineItemFormatContainer;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Id 0 is rejected before any work, while negative ids pass through to the cache indexer.
        /// The reload check runs before the lookup.
        /// </summary>
        public LineItemTable GetTable(int tableId)
        {
            if (tableId == 0) throw new ArgumentOutOfRangeException("tableId");
            try
            {
                LoadLineItemTablesIntoCache();
                LineItemTable lineItemTable = EntityCache.LineItemTables[tableId];
                return lineItemTable;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// A blank or whitespace-only name throws ArgumentNullException. Unlike GetLineItemTable,
        /// the reload check runs before every search, and an unknown name returns null.
        /// </summary>
        public LineItemTable GetTable(string tableName)
        {
            if (string.IsNullOrWhiteSpace(tableName)) throw new ArgumentNullException("tableName");
            try
            {
                LoadLineItemTablesIntoCache();
                LineItemTable lineItemTable = EntityCache.LineItemTables.
                    Values.FirstOrDefault(c => c.TableName == tableName);

                return lineItemTable;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Builds a label from the translated table word T, the condition's rule name and
        /// CheckValue, which is treated as a table name. Example: an empty CheckValue gives "T Rule
        /// "; a CheckValue naming an existing table gives "T Rule  name "; an unknown name gives "T
        /// name u", where u is the lowercased translated undefined word and the rule name is left
        /// out.
        /// </summary>
        public String GetTableDisplayText(CustomSettingCondition condition)
        {
            ITranslationService tService = Kernel.Instance.Get<ITranslationService>();
            string text = "";
            string tabelle_key = tService.Translate(TranslationKeys.Tabelle);
            string resultText = tabelle_key + " {0}  {1} ";

            if (string.IsNullOrEmpty(condition.CheckValue))
            {
                text = string.Format(resultText, condition.RuleName, "");
            }
            else
            {
                // A CheckValue of only whitespace passes the IsNullOrEmpty test above but makes
                // GetTable(string) throw ArgumentNullException.
                var table = GetTable(condition.CheckValue);
                if (table != null)
                {
                    text = string.Format(resultText, condition.RuleName, table.TableName);
                }
                else
                {
                    string resultundefined = tabelle_key + " {0} " + tService.Translate(TranslationKeys.Undefiniert).ToLower();
                    text = string.Format(resultundefined, condition.CheckValue);
                }
            }

            return text;
        }

        /// <summary>
        /// Id 0 throws ArgumentOutOfRangeException, while negative ids reach the repository. No
        /// attached formats are filled here, unlike the list readers.
        /// </summary>
        public TrainedLineItem GetTrainedLineItem(int trainedLineItemId)
        {
            if (trainedLineItemId == 0) throw new ArgumentOutOfRangeException("trainedLineItemId", trainedLineItemId, "TrainedLineItemId muss größer 0 sein");

            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ITrainedLineItemRepository repository = RepositoryFactory.Get<ITrainedLineItemRepository>(uow);
                    TrainedLineItem trainedLineItem = repository.GetTrainedLineItem(trainedLineItemId);
                    uow.Commit();

                    return trainedLineItem;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }


        public object ReleaseLineItemsByFingerprintId(int fingerprintId)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ITrainedLineItemRepository repository = RepositoryFactory.Get<ITrainedLineItemRepository>(uow);
                    object result = repository.ReleaseLineItemsByFingerprintId(fingerprintId);
                    uow.Commit();
                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public DateTime ReleaseForLineItemsExist(int fingerprintId)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ITrainedLineItemRepository repository = RepositoryFactory.Get<ITrainedLineItemRepository>(uow);
                    DateTime result = repository.ReleaseForLineItemsExist(fingerprintId);
                    uow.Commit();
                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public List<int> GetAllTrainedLineItemIds()
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ITrainedLineItemRepository repository = RepositoryFactory.Get<ITrainedLineItemRepository>(uow);
                    List<int> result = repository.GetAllTrainedLineItemIds();
                    uow.Commit();
                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Loads every trained line item with its formats, initializing the format cache once for
        /// the whole batch.
        /// </summary>
        public List<TrainedLineItem> GetAllTrainedLineItems()
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ITrainedLineItemRepository repository = RepositoryFactory.Get<ITrainedLineItemRepository>(uow);
                    List<TrainedLineItem> trainedLineItems = repository.GetTrainedLineItems();

                    var formatService = ServiceFactory.Get<IFormatService>(uow);
                    formatService.InitCache(false);
                    FillAttachedFormats(formatService, trainedLineItems);

                    uow.Commit();

                    return trainedLineItems;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// An Id above 0 updates and anything else inserts, the same rule as the table
        /// InsertOrUpdate.
        /// </summary>
        public void InsertOrUpdate(LineItemFormatContainer formatContainer)
        {
            if (formatContainer.Id > 0)
            {
                Update(formatContainer);
            }
            else
            {
                Insert(formatContainer);
            }
        }

        /// <summary>
        /// The set and set-link methods below are one repository call each, in their own unit of
        /// work. Delete(TrainedLineItem) relies on the link Delete to detach an item from its sets.
        /// </summary>
        public void Insert(TrainedLineItemSet trainedLineItemSet)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ITrainedLineItemSetRepository repository = RepositoryFactory.Get<ITrainedLineItemSetRepository>(uow);
                    repository.InsertTrainedLineItemSet(trainedLineItemSet);

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void Delete(TrainedLineItemSet trainedLineItemSet)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ITrainedLineItemSetRepository repository = RepositoryFactory.Get<ITrainedLineItemSetRepository>(uow);
                    repository.DeleteTrainedLineItemSet(trainedLineItemSet);

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void Update(TrainedLineItemSet trainedLineItemSet)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ITrainedLineItemSetRepository repository = RepositoryFactory.Get<ITrainedLineItemSetRepository>(uow);
                    repository.UpdateTrainedLineItemSet(trainedLineItemSet);

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void Insert(TrainedLineItemSetLineItemData trainedLineItemSetLineItemData)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ITrainedLineItemSetRepository repository = RepositoryFactory.Get<ITrainedLineItemSetRepository>(uow);
                    repository.InsertTrainedLineItemSetLineItemData(trainedLineItemSetLineItemData);

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void Delete(TrainedLineItemSetLineItemData trainedLineItemSetLineItemData)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ITrainedLineItemSetRepository repository = RepositoryFactory.Get<ITrainedLineItemSetRepository>(uow);
                    repository.DeleteTrainedLineItemSetLineItemData(trainedLineItemSetLineItemData);

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void Update(TrainedLineItemSetLineItemData trainedLineItemSetLineItemData)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ITrainedLineItemSetRepository repository = RepositoryFactory.Get<ITrainedLineItemSetRepository>(uow);
                    repository.UpdateTrainedLineItemSetLineItemData(trainedLineItemSetLineItemData);

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public TrainedLineItemSet GetTrainedLineItemSet(int id)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ITrainedLineItemSetRepository repository = RepositoryFactory.Get<ITrainedLineItemSetRepository>(uow);

                    TrainedLineItemSet trainedLineItemSet = repository.GetTrainedLineItemSet(id);

                    uow.Commit();

                    return trainedLineItemSet;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public List<TrainedLineItemSetLineItemData> GetTrainedLineItemSetLineItemDatasForSetId(int setId)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ITrainedLineItemSetRepository repository = RepositoryFactory.Get<ITrainedLineItemSetRepository>(uow);

                    List<TrainedLineItemSetLineItemData> trainedLineItemSetLineItemDatas = repository.GetTrainedLineItemSetLineItemDatasForSetId(setId);

                    uow.Commit();

                    return trainedLineItemSetLineItemDatas;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Selects links by trained line item id. Delete(TrainedLineItem) uses this to find the
        /// links it must remove first.
        /// </summary>
        public List<TrainedLineItemSetLineItemData> GetTrainedLineItemSetLineItemDatasForTrainedLineItemId(int setId)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ITrainedLineItemSetRepository repository = RepositoryFactory.Get<ITrainedLineItemSetRepository>(uow);

                    List<TrainedLineItemSetLineItemData> trainedLineItemSetLineItemDatas = repository.GetTrainedLineItemSetLineItemDatasForTrainedLineItemId(setId);

                    uow.Commit();

                    return trainedLineItemSetLineItemDatas;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Groups each field's formats under field.Id. Because of the ContainsKey guard, two fields
        /// with the same Id share one list, with their formats appended in iteration order.
        /// Example: field 4 with formats A and B gives {4: [A, B]}. A type without fields gives an
        /// empty dictionary.
        /// </summary>
        public Dictionary<int, List<Format>> GetPossibleFormatsForLineItemType(LineItemType lineItemType)
        {
            var availableFormats = new Dictionary<int, List<Format>>(); // FieldId => Formate

            foreach (Field field in lineItemType.Fields.Values)
            {
                if (!availableFormats.ContainsKey(field.Id))
                {
                    availableFormats.Add(field.Id, new List<Format>());
                }

                availableFormats[field.Id].AddRange(field.GetFormats());
            }

            return availableFormats;
        }


        /// <summary>
        /// Löscht alle trainierten Zeilen der Tabelle
        /// </summary>
        private void DeleteTrainedLineItemDataForTable(int tableId)
        {
            // Opens and commits its own unit of work, so the data is already removed when the
            // caller's own commit follows.
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ITrainedLineItemRepository repository = RepositoryFactory.Get<ITrainedLineItemRepository>(uow);

                    repository.DeleteTrainedLineItemDataForTable(tableId);

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public int GetCountOfTrainedLineItemsForFingerprintId(int dmsFpId)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ILineItemRepository repository = RepositoryFactory.Get<ILineItemRepository>(uow);
                    int count = repository.GetCountOfTrainedLineItemsForFingerprintId(dmsFpId);
                    return count;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Runs under _lock, so concurrent callers on this instance wait for each other. The lock
        /// is held for the whole database round trip; the file-only count below shares the same
        /// lock.
        /// </summary>
        public int GetCountOfTrainedLineItemsForFingerprintAndFile(int fingerprintId, int fileId)
        {
            lock (_lock)
            {
                try
                {
                    using (IUnitOfWork uow = CreateUnitOfWork())
                    {
                        ITrainedLineItemRepository repository = RepositoryFactory.Get<ITrainedLineItemRepository>(uow);
                        int count = repository.GetCountOfTrainedLineItemsForFingerprintAndFile(fingerprintId, fileId);
                        uow.Commit();
                        return count;
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    throw;
                }
            }
        }


        public int GetCountOfTrainedLineItemsForFile(int fileId)
        {
            lock (_lock)
            {
                try
                {
                    using (IUnitOfWork uow = CreateUnitOfWork())
                    {
                        ITrainedLineItemRepository repository = RepositoryFactory.Get<ITrainedLineItemRepository>(uow);
                        int count = repository.GetCountOfTrainedLineItemsForFile(fileId);
                        uow.Commit();
                        return count;
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Keeps the cached tables in which any type lists the field's Id among its Fields keys.
        /// Matching uses the Id only.
        /// </summary>
        public List<LineItemTable> GetTablesForField(Field field)
        {
            List<LineItemTable> tables = GetTables();
            return tables.Where(lineItemTable => IsAttachedToTable(field, lineItemTable)).ToList();
        }

        /// <summary>
        /// The public entry with onlyActive false, which uses the repository's all-items variant.
        /// Errors are logged here, because the private overload does not catch them.
        /// </summary>
        public Dictionary<int, List<TrainedLineItem>> GetAllTrainedLineItemsForFingerprintAndTableGroupedBySet(int fingerprintId, int tableId)
        {
            try
            {
                return GetTrainedLineItemsForFingerprintAndTableGroupedBySet(fingerprintId, tableId, false);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// The same as above with onlyActive true, which uses the repository's default query.
        /// </summary>
        public Dictionary<int, List<TrainedLineItem>> GetTrainedLineItemsForFingerprintAndTableGroupedBySet(int fingerprintId, int tableId)
        {
            try
            {
                return GetTrainedLineItemsForFingerprintAndTableGroupedBySet(fingerprintId, tableId, true);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Chooses the repository query by onlyActive, then fills the formats of every group's
        /// items before committing. The keys are kept as the repository groups them.
        /// </summary>
        private Dictionary<int, List<TrainedLineItem>> GetTrainedLineItemsForFingerprintAndTableGroupedBySet(int fingerprintId, int tableId, bool onlyActive)
        {
            using (IUnitOfWork uow = CreateUnitOfWork())
            {
                ITrainedLineItemRepository repository = RepositoryFactory.Get<ITrainedLineItemRepository>(uow);
                var sw1 = new Stopwatch();
                sw1.Start();
                Dictionary<int, List<TrainedLineItem>> trainedLineItems = null;
                if (onlyActive)
                    trainedLineItems = repository.GetTrainedLineItemsForFingerprintAndTableGroupedBySet(fingerprintId, tableId);
                else
                    trainedLineItems = repository.GetAllTrainedLineItemsForFingerprintAndTableGroupedBySet(fingerprintId, tableId);

                sw1.Stop();
                Debug.WriteLine("Zeit für Laden der Trainierten Positionen aus Datenbank: " + sw1.ElapsedMilliseconds);
                sw1.Reset();
                sw1.Start();

                FillAttachedFormats(uow, trainedLineItems.Values);

                sw1.Stop();
                Debug.WriteLine("Zeit um Formate anzuhängen: " + sw1.ElapsedMilliseconds);

                uow.Commit();

                return trainedLineItems;
            }
        }

        /// <summary>
        /// Initializes the format cache once, then fills the formats group by group with the same
        /// service instance.
        /// </summary>
        private void FillAttachedFormats(IUnitOfWork uow, IEnumerable<List<TrainedLineItem>> trainedLineItemsCollection)
        {
            var formatService = ServiceFactory.Get<IFormatService>(uow);
            formatService.InitCache(false);

            foreach (List<TrainedLineItem> trainedLineItems in trainedLineItemsCollection)
            {
                FillAttachedFormats(formatService, trainedLineItems);
            }
        }

        /// <summary>
        /// Trained cells pass their dictionary key as field id, so their formats are read by field
        /// first. Undefined cells pass none and only ever get field-type formats. Static texts are
        /// not touched.
        /// </summary>
        private static void FillAttachedFormats(IFormatService formatService, IEnumerable<TrainedLineItem> trainedLineItems)
        {
            foreach (TrainedLineItem trainedLineItem in trainedLineItems)
            {
                foreach (KeyValuePair<int, TrainedLineItemCellData> td in trainedLineItem.Data.TrainedCells)
                {
                    FillFormats(formatService, td.Value, trainedLineItem, false, td.Key);
                }

                foreach (TrainedLineItemCellData td in trainedLineItem.Data.UndefinedCells)
                {
                    FillFormats(formatService, td, trainedLineItem, false);
                }
            }
        }

        /// <summary>
        /// Sets a cell's AttachedFormats in two steps. With fieldId above 0, the formats stored for
        /// that field on the item are read, against the proposal id when isProposal is true and
        /// against the trained item id otherwise. If that leaves no formats and the cell has a
        /// field type, a new list is built from the type's assigned formats. With fieldId -1 and
        /// formats already present, nothing changes.
        /// </summary>
        public static void FillFormats(IFormatService formatService, TrainedLineItemCellData cell, TrainedLineItem trainedLineItem, bool isProposal, int fieldId = -1)
        {
            // Get from Field
            if (fieldId > 0)
            {
                CiDbContentContainer ciDbContentContainer = null;
                if (isProposal)
                {
                    ciDbContentContainer = new CiDbContentContainer()
                    {
                        FieldId = fieldId,
                        TrainedLineItemProposalId = trainedLineItem.Id
                    };
                }
                else
                {
                    ciDbContentContainer = new CiDbContentContainer()
                    {
                        FieldId = fieldId,
                        TrainedLineItemId = trainedLineItem.Id
                    };
                }

                // The result replaces whatever list the cell held before, even when the result is
                // empty.
                cell.AttachedFormats = formatService.GetAttachedFormats(ciDbContentContainer, false, false);
            }

            // Get from FieldType
            if (cell.AttachedFormats == null || cell.AttachedFormats.Count == 0)
            {
                if (cell.FieldTypeId > 0)
                {
                    // The list is replaced before the type check. A field type that is not a
                    // FormatFieldType, or that has no assigned formats, therefore leaves the cell
                    // with an empty list rather than null.
                    cell.AttachedFormats = new List<FormatAttached>();
                    var fieldTypeService = Kernel.Instance.Get<IFieldTypeService>();
                    FieldType fieldType = fieldTypeService.GetFieldtype(cell.FieldTypeId);
                    if (fieldType is FormatFieldType)
                    {
                        var formatFieldType = fieldType as FormatFieldType;

                        if (formatFieldType.AssignedFormats != null)
                        {
                            foreach (Format rf in formatFieldType.AssignedFormats)
                            {
                                // Only RelatedFormat is set on each wrapper; no content container
                                // is attached.
                                var formatAttached = new FormatAttached();
                                formatAttached.RelatedFormat = rf;
                                cell.AttachedFormats.Add(formatAttached);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Both overloads make the same check: true when any type of the table has the field's Id
        /// as a key in its Fields. A table whose Types were never loaded throws ArgumentException
        /// instead of returning false.
        /// </summary>
        public bool IsAttachedToTable(FieldForLookup field, LineItemTable table)
        {
            if (table.Types == null)
            {
                throw new ArgumentException("Tabelle nicht korrekt initialisiert. Types sind null");
            }

            bool isAttached = table.Types.Any(item => item.Fields.ContainsKey(field.Id));

            return isAttached;
        }

        public bool IsAttachedToTable(Field field, LineItemTable table)
        {
            if (table.Types == null)
            {
                throw new ArgumentException("Tabelle nicht korrekt initialisiert. Types sind null");
            }

            bool isAttached = table.Types.Any(item => item.Fields.ContainsKey(field.Id));

            return isAttached;
        }

        /// <summary>
        /// Adds one row per item that belongs to the given table and skips items of other tables
        /// without notice. The six columns must stay in the order in which
        /// GetRowContentsForTrainedLineItem returns its values, because rows are added by position.
        /// </summary>
        public DataTable GetAsDataTable(List<TrainedLineItem> trainedLineItems, int profileId, LineItemTable table,
            Image freeformImage, Image trainingImage, Image xmlFreeformImage, Image xmlTrainingImage)
        {
            var dt = new DataTable();
            // Created once and shared by all rows, so display names are not looked up per item. It
            // throws when the profile has no doctype.
            Dictionary<int, string> fieldNameDict = CreateFieldNameDict(table, profileId);
            dt.Columns.Add("Active", typeof(bool));
            dt.Columns.Add("RecognitionSource", typeof(RecognitionSource));
            dt.Columns.Add("Image", typeof(Image));
            dt.Columns.Add("Id", typeof(int));
            dt.Columns.Add("RuleName");
            dt.Columns.Add("TrainedLineItem", typeof(TrainedLineItem));

            foreach (TrainedLineItem trainedLineItem in trainedLineItems)
            {
                if (trainedLineItem.TableId == table.Id)
                {
                    List<object> content = GetRowContentsForTrainedLineItem(profileId, trainedLineItem, fieldNameDict,
                        table,
                        freeformImage, trainingImage, xmlFreeformImage, xmlTrainingImage,
                        trainedLineItem.Data.RegionFromViewer);
                    dt.Rows.Add(content.ToArray());
                }
            }

            return dt;
        }

        /// <summary>
        /// Reloads the item in place through the repository and then re-reads its formats. The
        /// format cache is not initialized here, unlike in the list readers.
        /// </summary>
        public void RefreshTrainedLineItem(TrainedLineItem trainedLineItem)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ITrainedLineItemRepository repository = RepositoryFactory.Get<ITrainedLineItemRepository>(uow);
                    repository.Refresh(trainedLineItem);

                    var formatService = ServiceFactory.Get<IFormatService>(uow);
                    FillAttachedFormats(formatService, new List<TrainedLineItem> { trainedLineItem });

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Generiert einen Namen für das TrainedLineItem.
        /// </summary>
        public object GetTrainedLineItemName(int profileId, TrainedLineItem trainedLineItem, LineItemTable table)
        {
            // Builds the field-name map on every call, so code that names many items should build
            // the map once and use the overload below.
            Dictionary<int, string> fieldNameDict = CreateFieldNameDict(table, profileId);
            return GetTrainedLineItemName(trainedLineItem, profileId, fieldNameDict);
        }

        /// <summary>
        /// Produces the type's display name, then each trained column as name 'value', then
        /// numbered static texts. Example: type Position, cells with ColumnId 2 (Price, 9.99) and 5
        /// (Qty, 3) and one static text EUR give "Position: Price '9.99' Qty '3' S 1 'EUR'", where
        /// S is the translated static-text word.
        /// </summary>
        public string GetTrainedLineItemName(TrainedLineItem trainedLineItem, int profileId, Dictionary<int, string> fieldDisplayNames)
        {
            var result = "";
            ILineItemTypeService lineItemTypeService = ServiceFactory.Get<ILineItemTypeService>();
            LineItemType lineItemType = lineItemTypeService.GetLineItemType(trainedLineItem.LineItemTypeId);
            string lineItemTypeDisplayName = "";
            if (lineItemType != null)
            {
                lineItemTypeDisplayName = lineItemType.DisplayName + ":";
            }
            // With null sender and client fields, GetOrderedFieldIndex returns the ColumnId
            // itself, so the cells appear in ascending column id order.
            foreach (KeyValuePair<int, TrainedLineItemCellData> c in trainedLineItem.Data.TrainedCells.OrderBy(c => GetOrderedFieldIndex(c.Value.ColumnId, null, null)))
            {
                if (!string.IsNullOrEmpty(result))
                {
                    result += " ";
                }
                // A ColumnId without an entry in the map is shown as ??? instead of throwing.
                string column_name = fieldDisplayNames.ContainsKey(c.Value.ColumnId) ? fieldDisplayNames[c.Value.ColumnId] : "???";
                string value = c.Value.Value;
                result += (column_name + " '" + value + "'");
            }

            //Statische Texte abbilden 
            if (trainedLineItem.Data.StaticTexts.Any())
            {
                ITranslationService tService = Kernel.Instance.Get<ITranslationService>();
                string translated = tService.Translate(TranslationKeys.Statischer_Text);
                // Numbering starts at 1 and follows StaticTextId order, not the order of the
                // collection.
                int i = 1;
                foreach (TrainedLineItemCellData c in trainedLineItem.Data.StaticTexts.OrderBy(x => x.StaticTextId))
                {
                    if (!string.IsNullOrEmpty(result))
                    {
                        result += " ";
                    }
                    string column_name = translated + " " + i++;
                    string value = c.Value;
                    result += (column_name + " '" + value + "'");
                }
            }

            // Only when there are neither trained cells nor static texts does the translated
            // no-columns text take the place of the columns.
            if (string.IsNullOrEmpty(result))
            {
                ITranslationService tService = Kernel.Instance.Get<ITranslationService>();
                string translated = tService.Translate(TranslationKeys.Keine_Spalten_ausgewaehlt);
                result = translated;
            }

            // Trim removes the leading space that remains when the type was not found and its
            // display name is empty.
            result = (lineItemTypeDisplayName + " " + result).Trim();
            return result;
        }

        /// <summary>
        /// Puts two special fields ahead of ordinary ids: the client field maps to -2, the sender
        /// field to -1, and every other id to itself. Example: with ids 3, client 8 and sender 5,
        /// the order is 8, 5, 3. When one id matches both fields, the sender check wins.
        /// </summary>
        public int GetOrderedFieldIndex(int fieldId, Field senderField, Field clientField)
        {
            if (senderField != null && fieldId == senderField.Id) { return -1; }
            else if (clientField != null && fieldId == clientField.Id) { return -2; }
            else return fieldId;
        }

        /// <summary>
        /// Takes names from the profile's first doctype only; First throws
        /// InvalidOperationException when the profile has none. Each field of the table is added
        /// once.
        /// </summary>
        private Dictionary<int, string> CreateFieldNameDict(LineItemTable lineItemTable, int profileId)
        {
            using (var uow = CreateUnitOfWork())
            {
                var profileService = ServiceFactory.Get<IProfileService>(uow);
                Profile profile = profileService.GetById(profileId);

                var doctypeService = ServiceFactory.Get<IDoctypeService>(uow);
                List<Doctype> dtChildren = doctypeService.GetDoctypesForProfile(profile);

                Doctype doctype = dtChildren.First();
                int doctypeId = doctype.Id;

                var fieldNameDict = new Dictionary<int, string>();
                //direkte Spalten des Lineitems
                foreach (Field field in lineItemTable.GetFields())
                {
                    int fieldId = field.Id;
                    AddFieldsToDict(fieldNameDict, fieldId, doctypeId);
                }

                uow.Commit();
                return fieldNameDict;
            }
        }

        /// <summary>
        /// A doctype-specific display name wins, and a null or empty one falls back to the field's
        /// own DisplayName. Existing keys are left alone, so a field listed twice is looked up only
        /// once.
        /// </summary>
        private static void AddFieldsToDict(Dictionary<int, string> fieldNameDict, int fieldId, int doctypeId)
        {
            if (!fieldNameDict.ContainsKey(fieldId))
            {
                var fieldService = Kernel.Instance.Get<IFieldService>();
                Field f = fieldService.GetField(fieldId);
                string dispName = fieldService.GetDisplayName(fieldId, doctypeId);
                if (!string.IsNullOrEmpty(dispName))
                {
                    fieldNameDict[fieldId] = dispName;
                }
                else
                {
                    fieldNameDict[fieldId] = f.DisplayName;
                }
            }
        }

        /// <summary>
        /// Returns the values in DataTable column order: Active, Source, image, Id, name, then the
        /// item itself. A null or empty name map is rebuilt from the table and the profile.
        /// </summary>
        public List<object> GetRowContentsForTrainedLineItem(int profileId, TrainedLineItem ruleView,
            Dictionary<int, string> fieldNameDict, LineItemTable lineItemTable,
            Image freeformImage, Image trainingImage, Image xmlFreeformImage, Image xmlTrainingImage, Rectangle selectedRegionOnViewer)
        {
            var result = new List<object>();

            if (fieldNameDict == null || fieldNameDict.Count == 0)
            {
                fieldNameDict = CreateFieldNameDict(lineItemTable, profileId);
            }
            result.Add(ruleView.Active);
            result.Add(ruleView.Source);
            // Each case picks one of the four images passed in. Unknown, TrainWindow and any value
            // without its own case use the training image, and a null image is added as null.
            switch (ruleView.Source)
            {
                case RecognitionSource.FromXmlConfiguration:
                    {
                        result.Add(xmlTrainingImage);
                    }
                    break;
                case RecognitionSource.CaptureLithink:
                    {
                        result.Add(xmlFreeformImage);
                    }
                    break;
                case RecognitionSource.CaptureThis:
                    {
                        result.Add(freeformImage);
                    }
                    break;
                case RecognitionSource.Unknown:
                case RecognitionSource.TrainWindow:
                    {
                        result.Add(trainingImage);
                    }
                    break;
                default:
                    {
                        result.Add(trainingImage);
                    }
                    break;
            }
            result.Add(ruleView.Id);

            string row = GetTrainedLineItemName(ruleView, profileId, fieldNameDict);
            result.Add(row);
            result.Add(ruleView);

            return result;
        }


        /// <summary>
        /// Builds an unsaved item that is active, ignores the line count and allows undefined
        /// cells. Id and Data stay as the constructor leaves them.
        /// </summary>
        public TrainedLineItem Create(int profileId, int fileId, int fingerprintId, int supplierId, int tableId)
        {
            var lith = new TrainedLineItem();
            lith.FileId = fileId;
            lith.FingerprintId = fingerprintId;
            lith.Active = true;
            lith.TableId = tableId;
            lith.IgnoreLineCount = true;
            lith.AllowUndefinedCells = true;

            return lith;
        }

        /// <summary>
        /// Searches the cached tables by exact InternalName and returns null when none matches.
        /// </summary>
        public LineItemTable GetTableByInternalName(string internalName)
        {
            List<LineItemTable> tables = GetTables();
            LineItemTable table = tables.FirstOrDefault(x => x.InternalName == internalName);
            return table;
        }
        #endregion
        #region Public Functions LineItemTypeService 

        /// <summary>
        /// Unlike Update, Insert puts the type into EntityCache right away, keyed by the Id it
        /// holds after the repository insert.
        /// </summary>
        public void Insert(LineItemType lineItemType)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ILineItemTypeRepository repository = RepositoryFactory.Get<ILineItemTypeRepository>(uow);
                    repository.InsertLineItemType(lineItemType);

                    EntityCache.LineItemTypes.AddOrReplace(lineItemType.Id, lineItemType);

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void Update(LineItemType lineItemType)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ILineItemTypeRepository repository = RepositoryFactory.Get<ILineItemTypeRepository>(uow);
                    repository.UpdateLineItemType(lineItemType);

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// The type's trained data is deleted in its own committed unit of work before the type
        /// row. The cache entry is removed before the repository delete.
        /// </summary>
        public void Delete(LineItemType lineItemType)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ILineItemTypeRepository repository = RepositoryFactory.Get<ILineItemTypeRepository>(uow);

                    DeleteTrainedLineItemDataForLineItemType(lineItemType.Id);
                    EntityCache.LineItemTypes.Remove(lineItemType.Id);
                    repository.DeleteLineItemType(lineItemType);

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Reads the fields through the field service inside a unit of work. LoadFields uses this
        /// to fill a type's columns.
        /// </summary>
        public List<Field> GetFields(int lineItemTypeId)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    IFieldService fieldService = ServiceFactory.Get<IFieldService>(uow);
                    List<Field> fields = fieldService.GetFieldsByLineItemTypeId(lineItemTypeId);
                    uow.Commit();
                    return fields;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        private void DeleteTrainedLineItemDataForLineItemType(int lineItemTypeId)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ITrainedLineItemRepository repository = RepositoryFactory.Get<ITrainedLineItemRepository>(uow);
                    repository.DeleteTrainedLineItemDataForLineItemType(lineItemTypeId);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Always re-reads the fields, even when the type's columns are already filled.
        /// </summary>
        public void LoadFields(LineItemType lineItemType)
        {
            List<Field> fieldsForLineItemType = GetFields(lineItemType.Id);
            lineItemType.FillColumns(fieldsForLineItemType);
        }

        /// <summary>
        /// Only Id 0 counts as new, so a negative Id goes to Update. The table rule, by contrast,
        /// inserts for any Id of 0 or below.
        /// </summary>
        public void InsertOrUpdate(LineItemType lineItemType)
        {
            if (lineItemType.Id == 0)
                Insert(lineItemType);
            else
                Update(lineItemType);
        }

        public void CheckAndCreateDefaultRow()
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ILineItemTypeRepository repository = RepositoryFactory.Get<ILineItemTypeRepository>(uow);
                    repository.CheckAndCreateDefaultRow();

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Rebuilds the type cache when forced, or when the LineItemTypes timestamp calls for it.
        /// </summary>
        public void LoadLineItemTypesIntoCache(bool forceRefresh = false)
        {
            if (forceRefresh || EntityCache.LineItemTypes.ShouldReloadCache(new LastChangeOnInDB(GetMaxLastChangeOn4LineItemTypesGetMaxLastChangeOnInDB)))
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ILineItemTypeRepository repository = RepositoryFactory.Get<ILineItemTypeRepository>(uow);

                    DateTime loadTime = DateTime.Now;
                    var lineItemTypes = repository.GetLineItemTypes();
                    EntityCache.LineItemTypes.Fill(lineItemTypes.ToDictionary(x => x.Id), loadTime);

                    uow.Commit();
                }

                // Runs only after a reload. It clears the per-table lists so that
                // GetLineItemTypes(tableId) does not hand out type objects from before the reload.
                EntityCache.LineItemTypesByTableId.Clear();
            }
        }

        /// <summary>
        /// Matches on Name, not on InternalName or DisplayName. A cache hit skips the reload check
        /// entirely.
        /// </summary>
        public LineItemType GetLineItemType(string typename)
        {
            try
            {
                LineItemType lineItemType = EntityCache.LineItemTypes.
                    Values.FirstOrDefault(c => c.Name == typename);

                if (lineItemType != null)
                {
                    return lineItemType;
                }

                LoadLineItemTypesIntoCache();
                lineItemType = EntityCache.LineItemTypes.
                    Values.FirstOrDefault(c => c.Name == typename);

                return lineItemType;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Runs the reload check on every call, then returns null for an unknown id instead of
        /// throwing. InitializeTrainedLineItem and GetTrainedLineItemName both rely on that null.
        /// </summary>
        public LineItemType GetLineItemType(int lineItemTypeId)
        {
            LoadLineItemTypesIntoCache();

            if (EntityCache.LineItemTypes.ContainsKey(lineItemTypeId))
                return EntityCache.LineItemTypes[lineItemTypeId];

            return null;
        }

        /// <summary>
        /// When the cache is still empty after the reload check, the repository is queried
        /// directly, and its list is returned without being cached.
        /// </summary>
        public List<LineItemType> GetLineItemTypes()
        {
            try
            {
                LoadLineItemTypesIntoCache();

                if (EntityCache.LineItemTypes.Any())
                {
                    return EntityCache.LineItemTypes.Values.ToList();
                }

                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ILineItemTypeRepository repository = RepositoryFactory.Get<ILineItemTypeRepository>(uow);
                    List<LineItemType> result = repository.GetLineItemTypes();
                    uow.Commit();
                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Per-table lists are cached lazily under the table id after the first repository read,
        /// and dropped whenever the type cache reloads. The returned list is the cached instance
        /// itself.
        /// </summary>
        public List<LineItemType> GetLineItemTypes(int tableId)
        {
            try
            {
                LoadLineItemTypesIntoCache();

                if (EntityCache.LineItemTypesByTableId.ContainsKey(tableId))
                {
                    return EntityCache.LineItemTypesByTableId[tableId];
                }

                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ILineItemTypeRepository repository = RepositoryFactory.Get<ILineItemTypeRepository>(uow);
                    List<LineItemType> result = repository.GetLineItemTypesByTableId(tableId);

                    EntityCache.LineItemTypesByTableId.AddOrReplace(tableId, result);

                    uow.Commit();
                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// The reload probe for the type cache. It reads the timestamp stored under LineItemTypes
        /// in a read-only unit of work.
        /// </summary>
        private DateTime GetMaxLastChangeOn4LineItemTypesGetMaxLastChangeOnInDB()
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.ReadOnlyInterceptable))
                {
                    ILastChangeOnRepository repository = RepositoryFactory.Get<ILastChangeOnRepository>(uow);
                    DateTime loadTime = repository.GetLastChangeOn("LineItemTypes");
                    uow.Commit();

                    return loadTime;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Keeps the trained data by moving it to type id 0 before the type is deleted.
        /// GetLineItemType(0) then finds no type for those items unless a type with that id exists.
        /// </summary>
        public void DeleteLineItemTypeWithoutDeletingTrainedData(LineItemType lineItemType)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ILineItemTypeRepository repository = RepositoryFactory.Get<ILineItemTypeRepository>(uow);
                    UpdateTrainedLineItemDataForLineItemType(lineItemType.Id, 0);

                    EntityCache.LineItemTypes.Remove(lineItemType.Id);
                    repository.DeleteLineItemType(lineItemType);

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        private void UpdateTrainedLineItemDataForLineItemType(int typeToUpdate, int newTypeId)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ITrainedLineItemRepository repository = RepositoryFactory.Get<ITrainedLineItemRepository>(uow);
                    repository.UpdateTrainedLineItemDataForLineItemType(typeToUpdate, newTypeId);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void MoveFingerprintIdOnTrainedLineItems(int sourceFingerprintId, int destinationFingerprintId,
            int destinationSupplierId)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ITrainedLineItemRepository repository = RepositoryFactory.Get<ITrainedLineItemRepository>(uow);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Passes the repository's field order map through unchanged.
        /// </summary>
        public Dictionary<int, int> GetLineItemTypeFieldsOrder(int lineItemTypeId)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ILineItemTypeRepository repository = RepositoryFactory.Get<ILineItemTypeRepository>(uow);
                    Dictionary<int, int> result = repository.GetLineItemTypeFieldsOrder(lineItemTypeId);
                    uow.Commit();
                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Swaps the field id in every line item type with a single repository call. No cache is
        /// touched here.
        /// </summary>
        public void ChangeFieldOnAllLineItemTypesFields(int sourceFieldId, int targetFieldId)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ILineItemTypeRepository repository = RepositoryFactory.Get<ILineItemTypeRepository>(uow);
                    repository.ChangeFieldOnAllLineItemTypesFields(sourceFieldId, targetFieldId);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void UpdateLineItemTypeOrder(int lineItemTypeId, int fieldId, int order)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ILineItemTypeRepository repository = RepositoryFactory.Get<ILineItemTypeRepository>(uow);
                    repository.UpdateLineItemTypeOrder(lineItemTypeId, fieldId, order);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Löscht alle nicht benutzten LinetItemTypen aus LineItemTable
        /// </summary>
        public void RemoveNotConnectedLienItemTyps()
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ILineItemTypeRepository repository = RepositoryFactory.Get<ILineItemTypeRepository>(uow);
                    repository.RemoveNotConnectedLienItemTyps();
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        #endregion
    }
}
