/*
 * Creates, updates, loads, caches and deletes value lists, builds a search cache for each list,
 * and groups list rows. Writes go through IValueListRepository inside a unit of work, which the
 * method commits at its end. Reads go through GetValueListInternal. It returns the copy held in
 * EntityCache.ValueLists until the cooldown has passed and the repository reports a change, and
 * only then reloads from the database. CreateDatabaseSearchCache turns a list's description and
 * columns into a DatabaseSearchCache held in EntityCache.ValueListSearchCache, and Update drops
 * that entry so the next request rebuilds it. Internal lists keep their values in a table named
 * Value_{Id} with physical columns Value{index}, while database lists read a table named in their
 * description.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.ProcessStatus;
using valreza.AF.Common.Tools;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.Services.Recognition;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Cache;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Translation.Domain;
using valreza.Workflow.Core;
using Ninject;
using SystemIo = System.IO;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// Service for value lists. It uses the CreateUnitOfWork, RepositoryFactory and ServiceFactory
    /// helpers and the shared EntityCache and FullTextSearchCache, so a change made here is seen by
    /// every caller that reads those caches. Many public methods cast IValueList to ValueList, so
    /// passing any other implementation throws InvalidCastException.
    /// </summary>
    public class ValueListService : valreza.Learning.Core.ServiceBase.ServiceBase, IValueListService
    {
        /// <summary>The max bytes for indexed columns</summary>
        private const int MaxBytesForIndexedColumns = 800;

        /// <summary>
        /// Persists a new list in one Update unit of work. The header is always inserted. For a
        /// list that IsDatabaseList does not treat as external, CreateTableForValueList also writes
        /// the columns, the physical value table and the rows. Any exception is logged and rethrown
        /// before the commit, so nothing from a failed insert is kept.
        /// </summary>
        public void Insert(IValueList valueList)
        {
            if (valueList == null) throw new ArgumentNullException("valueList");
            // Id above zero means the list is already stored. InsertOrUpdate uses the same test to
            // choose between Insert and Update.
            if (valueList.Id > 0) throw new InvalidOperationException("Diese Liste existiert bereits");
            CheckColumns(valueList);
            _log.InfoFormatOrConsole($"Insert Valuelist: {valueList.Name} / {valueList.Id}");
            try
            {
                // Decided before anything is written, from ListType and
                // ValueListDescription.UseDbConnection only. A Database-type list with
                // UseDbConnection off is treated as internal and gets its own value table.
                var isDatabaseList = IsDatabaseList((ValueList)valueList);
                using (var uow = CreateUnitOfWork(UnitOfWorkType.Update))
                {
                    var valueListRepository = RepositoryFactory.Get<IValueListRepository>(uow);
                    // The following steps read valueList.Id, so they must run after the header
                    // insert.
                    valueListRepository.InsertValueList((ValueList)valueList);
                    if (!isDatabaseList)
                    {
                        CreateTableForValueList((ValueList)valueList, uow, valueListRepository);
                    }

                    // Reached only when the header, columns, table and rows all succeeded. The
                    // commit makes them visible together.
                    uow.Commit();
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }
        }

        /// <summary>
        /// Builds the stored form of an internal list inside the caller's unit of work. Columns not
        /// marked Delete get a metadata row and become UnChanged, and Delete columns are dropped
        /// from the in-memory list. The value table is then created from the surviving columns, and
        /// every row not marked Delete is inserted together with its normalized values. The list is
        /// finally written into EntityCache.ValueLists, before the caller commits.
        /// </summary>
        private void CreateTableForValueList(IValueList valueList, IUnitOfWork uow, IValueListRepository valueListRepository)
        {
            // Collects positions instead of removing inside the loop, because removing by index
            // during a forward loop would shift later items. Removal then runs in reverse:
            // positions 1 and 3 are removed as 3, then 1, so position 1 still points at the right
            // column.
            var columnsToRemove = new List<int>();
            for (int i = 0; i < valueList.Columns.Count; i++)
            {
                ValueListColumn column = valueList.Columns[i];
                if (column.State != ValueListElementDataState.Delete)
                {
                    valueListRepository.InsertListColumn(valueList.Id, column);
                    column.State = ValueListElementDataState.UnChanged;
                }
                else
                {
                    columnsToRemove.Add(i);
                }
            }
            foreach (var idx in Enumerable.Reverse(columnsToRemove))
            {
                valueList.Columns.RemoveAt(idx);
            }
            // Runs after the Delete columns are gone, so the table gets a physical column only for
            // columns that survive.
            valueListRepository.CreateValueTable(valueList);
            // The same list is reused to collect row positions, despite its name.
            columnsToRemove.Clear();
            if (valueList.RowsForDb != null)
            {
                // Taken from the same unit of work as the caller's repository, so the row inserts
                // and the normalized values share the caller's transaction.
                var valueListRepo = RepositoryFactory.Get<IValueListRepository>(uow);
                var normalizedService = ServiceFactory.Get<IValueListNormalizedValuesService>(uow);
                for (var j = 0; j < valueList.RowsForDb.Count; j++)
                {
                    ValueListRow valueListRow = valueList.RowsForDb[j];
                    if (valueListRow.State != ValueListElementDataState.Delete)
                    {
                        // Rows become UnChanged as they are written. Update's row loop only acts
                        // on New, Changed and Delete rows, so it skips these rows when it runs
                        // after a table creation.
                        valueListRow.State = ValueListElementDataState.UnChanged;
                        valueListRepo.InsertListValue(valueListRow, valueList);

                        // Normalized values are upserted per row so that they match the row just
                        // inserted.
                        normalizedService.UpSertNormalizedValues(valueListRow, (ValueList)valueList);
                    }
                    else
                    {
                        columnsToRemove.Add(j);
                    }
                }
                foreach (var idx in Enumerable.Reverse(columnsToRemove))
                {
                    valueList.RowsForDb.RemoveAt(idx);
                }
            }

            // Stores the list object as built here, before the caller commits.
            EntityCache.ValueLists.AddOrReplace(valueList.Id, valueList);
            columnsToRemove.Clear();
        }

        /// <summary>
        /// Updates only the stored description of listId in its own unit of work. It returns the
        /// repository's result after committing.
        /// </summary>
        public bool UpdateValueListDescription(ValueListDescription valueListDescription, int listId)
        {
            using (var uow = CreateUnitOfWork(UnitOfWorkType.Update))
            {
                var valueListRepo = RepositoryFactory.Get<IValueListRepository>(uow);
                var result = valueListRepo.UpdateValueListDescription(valueListDescription, listId);
                uow.Commit();
                return result;
            }
        }

        /// <summary>
        /// Saves changes to an existing list. For internal lists it creates the table if it is
        /// missing, checks column SQL types, applies the column states, then applies the row states
        /// while counting the outcomes. For database lists only the header is updated. After the
        /// commit it drops the list's search cache. Row errors do not stop the loop: they are
        /// collected and thrown together as SimpleMessageException after the commit, except when
        /// running as the updater.
        /// </summary>
        public void Update(IValueList valueList)
        {
            if (valueList == null) throw new ArgumentNullException("valueList");
            if (valueList.Id <= 0) throw new InvalidOperationException("Die Liste existiert nicht");
            CheckColumns(valueList);
            var rowsInserted = 0;
            var rowsUpdated = 0;
            var rowsDeleted = 0;
            var errors = new List<string>();
            _log.InfoFormatOrConsole($"Update Valuelist: {valueList.Name} / {valueList.Id}");

            try
            {
                var isDatabaseList = IsDatabaseList((ValueList)valueList);
                // Internal means not an external database list, so the value table lives in this
                // application's database.
                var isInternalList = !isDatabaseList;

                using (var uow = CreateUnitOfWork(UnitOfWorkType.Update))
                {
                    var valueListRepo = RepositoryFactory.Get<IValueListRepository>(uow);
                    var normalizedService = ServiceFactory.Get<IValueListNormalizedValuesService>(uow);
                    if (isInternalList)
                    {
                        // On the first save of an internal list the table may not exist.
                        // CreateTableForValueList then writes columns and rows and marks them
                        // UnChanged, so the loops below treat them as already stored.
                        if (!valueListRepo.ValueTableExists((ValueList)valueList))
                        {
                            CreateTableForValueList((ValueList)valueList, uow, valueListRepo);
                        }

                        var columnsToRemove = new List<ValueListColumn>();
                        // Current SQL types of the physical table, keyed by names such as
                        // "Value0", "Value1".
                        var existingColumns = valueListRepo.GetSqlColumnTypes(valueList);
                        _log.InfoFormat(
                            "Update {0:N} Columns of Valuelist {1} ...",
                            valueList.Columns.Count,
                            valueList);
                        for (int i = 0; i < valueList.Columns.Count; i++)
                        {
                            ValueListColumn column = valueList.Columns[i];
                            try
                            {
                                // Only columns that already exist in the table are compared. New
                                // columns get a fresh column below, and Delete columns are
                                // dropped.
                                if (column.State == ValueListElementDataState.Loaded
                                    || column.State == ValueListElementDataState.UnChanged)
                                {
                                    try
                                    {
                                        // The description is matched by column name. If no
                                        // description matches, the null is passed on, and any
                                        // exception in this block is only logged, leaving the
                                        // column state as it was.
                                        var columnDescription = valueList.ValueListDescription.ValueListColumnDescriptions.FirstOrDefault(x => x.ColumnName == column.ColumnName);
                                        var newType = valueListRepo.GetSqlColumnTypeByFieldType(columnDescription);
                                        // The physical column name comes from the index:
                                        // ColumnIndex 3 maps to "Value3". A column not yet in the
                                        // table has no entry and is not compared.
                                        var valueColumnName = "Value" + column.ColumnIndex.ToString();
                                        if (existingColumns.ContainsKey(valueColumnName))
                                        {
                                            var oldType = existingColumns[valueColumnName];
                                            // Compared without regard to case, so "nvarchar(50)"
                                            // and "NVARCHAR(50)" count as equal. A real difference
                                            // marks the column Changed, so the Changed branch
                                            // below alters both the metadata and the physical
                                            // column.
                                            if (!String.Equals(oldType, newType, StringComparison.InvariantCultureIgnoreCase))
                                            {
                                                var message = "Change " + column.ColumnName + " from " + oldType + " to " + newType;
                                                message.WriteLine4Debug(true);
                                                _log.Info(message);
                                                column.State = ValueListElementDataState.Changed;
                                            }
                                        }
                                    }
                                    catch (Exception exception)
                                    {
                                        _log.Error(exception);
                                    }
                                }
                                // A negative index means none has been assigned yet. The new index
                                // is one more than the largest ColumnIndex in the list, and never
                                // less than 0. With indices 0, 1, 4 and -1 the column gets 5. If
                                // every index is -1, the result is max(-1 + 1, 0) = 0.
                                if (column.ColumnIndex < 0)
                                {
                                    var maxColIndex = valueList.Columns.Max(x => x.ColumnIndex) + 1;
                                    column.ColIndex = Math.Max(maxColIndex, 0);
                                }

                                // The metadata row is inserted before the physical column is
                                // added, then the column is marked UnChanged so a later Update
                                // leaves it alone.
                                if (column.State == ValueListElementDataState.New)
                                {
                                    valueListRepo.InsertListColumn(valueList.Id, column);
                                    valueListRepo.AddValueColumn((ValueList)valueList, column);
                                    column.State = ValueListElementDataState.UnChanged;
                                }
                                else if (column.State == ValueListElementDataState.Changed)
                                {
                                    // Updates the column metadata and then alters the physical
                                    // column.
                                    valueListRepo.UpdateListColumn((ValueList)valueList, column);
                                    valueListRepo.UpdateValueColumn((ValueList)valueList, column);
                                    column.State = ValueListElementDataState.UnChanged;
                                }
                                else if (column.State == ValueListElementDataState.Delete)
                                {
                                    // The column is removed from valueList.Columns only after the
                                    // loop, so the index-based loop keeps its positions. The index
                                    // on the column is dropped before the column itself, then the
                                    // metadata row.
                                    columnsToRemove.Add(column);
                                    valueListRepo.DeleteIndexForColumn(valueList, column.ColumnIndex);
                                    valueListRepo.DeleteValueColumn((ValueList)valueList, column.ColumnIndex);
                                    valueListRepo.DeleteListColumn(column);
                                }
                            }
                            catch (Exception exception)
                            {
                                // Unlike row errors, a column error ends the whole update. It is
                                // rethrown before the commit, so none of the changes are kept.
                                _log.Error($"Error at {valueList.Name} Column {column} - {exception}");
                                throw;
                            }
                        }

                        var clientService = Kernel.Instance.Get<IClientService>();
                        // The company column is found by its fixed name among columns not being
                        // deleted. Its index, or -1 when there is no such column, controls
                        // NormalizeCompanyNumber for every row.
                        var companyColumn = valueList.Columns.FirstOrDefault(x =>
                            x.State != ValueListElementDataState.Delete && x.ColumnName == "CompanyOrganizationalUnit3");
                        var companyColumnIndex = companyColumn != null ? companyColumn.ColumnIndex : -1;

                        var rowsOfDuplicated = new List<ValueListRow>();

                        _log.InfoFormat(
                            "Update {0:N} Rows of Valuelist {1} ...",
                            valueList.RowsForDb.Count,
                            valueList);
                        // The printer and calculator only report progress and remaining time. They
                        // do not change which rows are written.
                        var remainingTimeCalculatorPrinter = new RemainingTimeCalculatorPrinter();
                        using (var remainingTimeCalculator = new RemainingTimeCalculator(valueList.RowsForDb.Count))
                        {
                            int lastPrintedProgress = 0;
                            for (var i = 0; i < valueList.RowsForDb.Count; i++)
                            {
                                remainingTimeCalculator.NewTaskStarted();

                                ValueListRow valueListRow = valueList.RowsForDb[i];
                                try
                                {
                                    // The company number is normalized before the insert, so the
                                    // stored value and the normalized values both use the client's
                                    // own ExternalNumber.
                                    if (valueListRow.State == ValueListElementDataState.New)
                                    {
                                        NormalizeCompanyNumber(valueListRow, companyColumnIndex, clientService);
                                        valueListRepo.InsertListValue(valueListRow, valueList);

                                        normalizedService.UpSertNormalizedValues(valueListRow, (ValueList)valueList);

                                        valueListRow.State = ValueListElementDataState.UnChanged;
                                        rowsInserted++;
                                    }
                                    else if (valueListRow.State == ValueListElementDataState.Changed)
                                    {
                                        // Same as the insert path, but the existing row is
                                        // updated. The normalized values are upserted to match it.
                                        NormalizeCompanyNumber(valueListRow, companyColumnIndex, clientService);
                                        valueListRepo.UpdateListValue(valueListRow, valueList);

                                        normalizedService.UpSertNormalizedValues(valueListRow, (ValueList)valueList);

                                        valueListRow.State = ValueListElementDataState.UnChanged;
                                        rowsUpdated++;
                                    }
                                    else if (valueListRow.State == ValueListElementDataState.Delete)
                                    {
                                        // The row and its normalized values are deleted. Deleted
                                        // rows are not counted as Inserted or Updated, only as
                                        // Deleted.
                                        valueListRepo.DeleteListValue(valueListRow, valueList);
                                        normalizedService.DeleteNormalizedValues(valueListRow, (ValueList)valueList);

                                        rowsOfDuplicated.Add(valueListRow);
                                        rowsDeleted++;
                                    }

                                }
                                catch (Exception exception)
                                {
                                    var error = $"ERROR at Row {valueListRow} in Table {valueList.Displayname}/{valueList.InternalName}: {exception}";
                                    _log.Error(error);
                                    errors.Add(error);

                                    error.BreakIfDebuggerIsAttachedOnlyOnce();
                                }

                                remainingTimeCalculator.TaskFinished();

                                // Uses the index before the row counts as done. With 200 rows, row
                                // i = 150 reports 75%, and the last row reports 99%. A log line is
                                // written only when the whole percentage changes, so there are at
                                // most about a hundred lines per update. The division is safe
                                // because the loop only runs when the count is positive.
                                var progressPercentage = (int)(((double)i / valueList.RowsForDb.Count) * 100);
                                if (progressPercentage != lastPrintedProgress)
                                {
                                    lastPrintedProgress = progressPercentage;
                                    _log.Info($"Valuelist {valueList}: Insert/Update/Delete {progressPercentage}% ({i:N0}/{valueList.RowsForDb.Count:N0}) Rows ...");
                                    if (Environment.UserInteractive)
                                    {
                                        remainingTimeCalculatorPrinter.WriteIfRequired(remainingTimeCalculator, _log, true);
                                    }
                                }
                            }
                        }

                        // Summary counts. Rows that were UnChanged or Loaded add to the total but
                        // to none of the four counters.
                        _log.InfoFormatOrConsole($"{valueList.RowsForDb.Count} Rows affected (Inserted={rowsInserted}/Updated={rowsUpdated}/Deleted={rowsDeleted}/Errors={errors.Count})!");

                        // clear rows:
                        valueList.RowsForDb.Clear();

                        // Deleted columns leave the in-memory list only now, after their table
                        // columns and metadata rows are gone.
                        foreach (var col in columnsToRemove)
                        {
                            valueList.Columns.Remove(col);
                        }

                        columnsToRemove.Clear();
                        rowsOfDuplicated.Clear();
                    }

                    // Runs for both internal and database lists, so the header is saved in every
                    // case.
                    valueListRepo.UpateValueList((ValueList)valueList);
                    _log.InfoFormat("Update of Valuelist {0} finished!", valueList);
                    uow.Commit();
                }

                // clear cache for this list:
                if (EntityCache.ValueListSearchCache.ContainsKey(valueList.Id))
                {
                    // Runs only after a successful commit. Without the old entry,
                    // RefreshDatabaseSearchCache rebuilds the search cache on the next request,
                    // because it treats a missing cache as one that must be loaded.
                    EntityCache.ValueListSearchCache.Remove(valueList.Id);
                }

                // Errors are raised only after the data is committed, so the rows that succeeded
                // stay saved. When ApplicationExecutableHelper.IsUpdater is true the errors are
                // only logged.
                if (errors.Count >= 1)
                {
                    var messageError = string.Join(Environment.NewLine, errors);
                    if (!ApplicationExecutableHelper.IsUpdater)
                    {
                        throw new SimpleMessageException(messageError);
                    }
                }
            }
            catch (SqlException exception)
            {
                // A SqlException is logged by its message only, and any other exception in full.
                // Both are rethrown unchanged.
                _log.Error(exception.Message);
                // Handle the exception at a higher level
                throw;
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }
        }

        /// <summary>
        /// Replaces the company column value with client.ExternalNumber when the client service
        /// finds a client for the stored text. The row is left as it is when there is no company
        /// column (-1), when the column has no value, when the value is not a string or is empty,
        /// or when no client is found.
        /// </summary>
        private void NormalizeCompanyNumber(ValueListRow row, int companyColumnIndex, IClientService clientService)
        {
            string externalNumber;
            if (companyColumnIndex > -1
                && row.Values.TryGetValue(companyColumnIndex, out var value)
                && (externalNumber = value as string) is string
                && !string.IsNullOrEmpty(externalNumber))
            {
                var client = clientService.GetByExternalNumber(externalNumber);
                if (client != null)
                {
                    row.Values[companyColumnIndex] = client.ExternalNumber;
                }
            }
        }

        private void CheckColumns(IValueList valueList)
        {
            var groupsWithMulipleColumns = valueList.Columns.GroupBy(x => x.ColumnName);
            foreach (var group in groupsWithMulipleColumns)
            {
                var valueListColumns = group.ToList();
                if (valueListColumns.Count > 1)
                {
                }
            }
        }

        /// <summary>
        /// True only when the list exists, is of type Database, has a description, and that
        /// description has UseDbConnection set. Every other list is handled as internal, with its
        /// own Value_{Id} table.
        /// </summary>
        private bool IsDatabaseList(ValueList list)
        {
            return list != null && list.ListType == ValueListType.Value.Database && list.ValueListDescription != null &&
                   list.ValueListDescription.UseDbConnection;
        }

        /// <summary>
        /// Returns a fully set up list, from the cache when possible. listId must be positive.
        /// Unless forceLoad is set, ValueListFromCache is asked first. On a miss the header is
        /// read, EntityNotFoundException is thrown if it does not exist, and DateOfLocalCache is
        /// stamped. Columns are then loaded and the list is stored in EntityCache.ValueLists. The
        /// method never returns null: it either returns a list or throws.
        /// </summary>
        private IValueList GetValueListInternal(int listId, bool tryNotToReloadCache = false, bool doNotLoadRows = false, bool forceLoad = false)
        {
            if (listId <= 0) throw new ArgumentOutOfRangeException("listId", listId, "must be greater than 0");
            IValueList valueList = null;
            if (!forceLoad)
            {
                valueList = ValueListFromCache(listId, tryNotToReloadCache);
            }

            if (valueList == null)
            {
                try
                {
                    var sw = Stopwatch.StartNew();
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.Select))
                    {
                        var valueListRepo = RepositoryFactory.Get<IValueListRepository>(uow);
                        // Taken before the database read and handed to AddOrReplace together with
                        // the list.
                        var startTime = DateTime.Now;
                        valueList = valueListRepo.GetValueList(listId);
                        if (valueList == null)
                        {
                            throw new EntityNotFoundException($"ValueList with Id: {listId}");
                        }

                        // CreateDatabaseSearchCache copies this stamp into the search cache's
                        // DateOfCache. When the two stop matching, outside completion and
                        // training, RefreshDatabaseSearchCache rebuilds the search cache.
                        valueList.DateOfLocalCache = DateTime.Now;
                        try
                        {
                            // A failure here is only logged, and the list is cached anyway. If
                            // Columns stays null, ValueListFromCache treats the entry as not
                            // loaded and the next call tries again.
                            LoadColumnsAndRows(valueList, doNotLoadRows);
                        }
                        catch (Exception e)
                        {
                            _log.Error(e);
                        }

                        EntityCache.ValueLists.AddOrReplace(listId, valueList, startTime);
                        uow.Commit();
                    }
                    _log.InfoFormatOrConsole("GetValueListInternal-LoadColumnsAndRows for " + valueList.Name + "/" + valueList.InternalName + " in " + sw.Elapsed.ConvertToHumanReadableTimeDuration());
                }
                catch (Exception exception)
                {
                    _log.Error(exception);
                    throw;
                }
            }

            return valueList;
        }

        /// <summary>
        /// Returns the cached list, or null so that the caller reloads it. The result is null when
        /// the list is not cached, when its Columns are null, or when the cooldown has passed and
        /// the repository reports changes. With tryNotToReloadCache set, any cached list with
        /// columns is returned without checking the cooldown or the database.
        /// </summary>
        private IValueList ValueListFromCache(int listId, bool tryNotToReloadCache)
        {
            IValueList valueList = null;

            // Header werden geladen
            if (EntityCache.ValueLists.ContainsKey(listId))
            {
                valueList = EntityCache.ValueLists[listId];
                // Zeilen wurden noch nicht geladen
                if (valueList.Columns == null)
                {
                    valueList = null;
                }
                else
                {
                    if (tryNotToReloadCache)
                        return valueList;

                    // While the cooldown runs, the cached list is returned without any database
                    // access.
                    if (!((ValueList)valueList).IsCacheCooldownExpired())
                    {
                        return valueList;
                    }

                    // A Select unit of work is opened only to ask the repository whether the list
                    // changed.
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.Select))
                    {
                        var valueListRepo = RepositoryFactory.Get<IValueListRepository>(uow);
                        // MustReloadValueList checks the cooldown again, which is known to have
                        // passed at this point, and then asks the repository.
                        if (MustReloadValueList(valueListRepo, (ValueList)valueList))
                        {
                            _log.InfoFormat("Cache für '{0}/{1}' muss neu geladen werden!", valueList.Name, valueList.InternalName);
                            valueList = null;
                        }
                        uow.Commit();
                    }
                }
            }

            return valueList;
        }

        /// <summary>
        /// False while the list's cache cooldown runs. After that, the repository decides based on
        /// the change time, the description and the row count.
        /// </summary>
        private bool MustReloadValueList(IValueListRepository vauleListRepository, ValueList valueList)
        {
            if (!valueList.IsCacheCooldownExpired())
            {
                return false;
            }

            var result = AnyChanges4ValueListToReload(vauleListRepository, valueList);
            return result;
        }

        /// <summary>
        /// True when the list has no search cache. It is false while the search cache's DateOfCache
        /// plus CheckForCacheUpdateCooldownInSeconds is still ahead of now. For a cache built at
        /// time T with a 60-second cooldown, calls before T+60s return false without any query.
        /// After that the repository decides.
        /// </summary>
        private bool MustReloadSearchCache(int listId, IValueListRepository valueListRepository, IValueList valueList)
        {
            if (!EntityCache.ValueListSearchCache.ContainsKey(listId))
            {
                return true;
            }
            var searchCache = EntityCache.ValueListSearchCache[listId];
            if (searchCache.DateOfCache.AddSeconds(valueList.ValueListDescription.CheckForCacheUpdateCooldownInSeconds) > DateTime.Now)
            {
                return false;
            }

            var result = AnyChanges4ValueListToReload(valueListRepository, valueList);
            return result;
        }

        /// <summary>
        /// The repository compares the stored state with the cached list's LastChangeOn, Id,
        /// ValueListDescription and RowCount to decide whether a reload is needed.
        /// </summary>
        private static bool AnyChanges4ValueListToReload(IValueListRepository valueListRepository, IValueList valueList)
        { 
            var result = valueListRepository.MustReloadValueList(
                    valueList.LastChangeOn,
                    valueList.Id,
                    valueList.ValueListDescription,
                    valueList.RowCount);
            return result;
        }

        /// <summary>
        /// Sets ivalueList.Columns. No rows are read in this method. Database lists get columns
        /// built from their description, and only when a connection is available. Other lists get
        /// their columns from the repository and a value table if none exists yet. The work runs in
        /// its own unit of work.
        /// </summary>
        private void LoadColumnsAndRows(IValueList ivalueList, bool doNotLoadRows = false)
        {
            var valueList = ((ValueList)ivalueList);
            doNotLoadRows = false;
            using (var uow = CreateUnitOfWork())
            {
                var valueListRepo = RepositoryFactory.Get<IValueListRepository>(uow);
                if (valueList.ListType == ValueListType.Value.Database)
                {
                    // The connection comes from the factory and is cast with "as". A connection
                    // that is not a DBConnection becomes null, and no columns are built below.
                    if (valueList.ValueListDescription.UseInternalConnection)
                    {
                        var dbfactory = Kernel.Instance.Get<IDBConnectionFactory>();
                        var dbConnection = dbfactory.Create();
                        valueList.ValueListDescription.DBConnection = dbConnection as DBConnection;
                    } //Wenn die DB extern ist, muss ich sie im aufrufenden Code noch laden
                    if (valueList.ValueListDescription.DBConnection != null)
                    {
                        var dbDescription = valueList.ValueListDescription;
                        // Columns follow the order of the description, and each gets its position
                        // as both ColIndex and Id. Descriptions Key and Text become columns 0 and
                        // 1.
                        valueList.Columns = new List<ValueListColumn>();
                        var counter = 0;
                        foreach (var dbcolumnDescription in dbDescription.ValueListColumnDescriptions)
                        {
                            var newColumn = new ValueListColumn();
                            newColumn.ColIndex = counter;
                            newColumn.ColumnName = dbcolumnDescription.ColumnName;
                            newColumn.Id = counter;
                            valueList.Columns.Add(newColumn);
                            counter++;
                        }
                    }
                }
                else
                {
                    // Internal lists take their columns from the stored metadata. A missing value
                    // table is created so that later reads and writes find it.
                    valueList.Columns = valueListRepo.GetListColumns(valueList.Id);
                    if (!valueListRepo.ValueTableExists((ValueList)valueList))
                    {
                        valueListRepo.CreateValueTable((ValueList)valueList);
                    }
                }

                uow.Commit();
            }
        }

        /// <summary>
        /// Matches on Name only, not InternalName. It returns the cached entry as it is, without
        /// reloading through GetValueList, or null when there is no match. A null or empty name
        /// throws ArgumentNullException.
        /// </summary>
        public IValueList GetValueListByNameAndType(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            InitCache();
            return EntityCache.ValueLists.Values.FirstOrDefault(v => v.Name == name);
        }

        /// <summary>
        /// Reloads the whole list cache when forced, when EntityCache.ValueLists.ShouldReloadCache
        /// reports that the newest database change is newer than the cache, or when the full-text
        /// cache lists missing value lists. With forceRefresh set, the ShouldReloadCache query is
        /// skipped. Nothing happens when none of the three applies.
        /// </summary>
        public void InitCache(bool forceRefresh = false)
        {
            var mustReloadCache = !forceRefresh && EntityCache.ValueLists.ShouldReloadCache(GetMaxLastChangeOnInDB);
            if (forceRefresh || mustReloadCache || FullTextSearchCache.MissingValueLists.Any())
            {
                LoadListsIntoCache(forceRefresh);

                //should only be executed when starting training or completion
                if (IsCompletionOrTraining)
                {
                    // In completion and training, a filled cache is then kept and not reloaded
                    // again.
                    EntityCache.ValueLists.DisableCacheReloadingIfNotEmpty = true;
                }

                //should only be executed when starting recogntion or statistics
                if (IsRecognitionOrStatistic)
                {
                    // Recognition and statistics also rebuild the full-text cache after a reload.
                    // InitializeFullTextSearchCache has its own 300-second guard.
                    InitializeFullTextSearchCache();
                }
            }
        }

        /// <summary>
        /// Decides whether a list's search cache must be rebuilt, and rebuilds it if so. An
        /// existing cache is kept as it is when DisableOftenUsedCompletionCacheReloading is set,
        /// even if a reload was forced.
        /// </summary>
        private void RefreshDatabaseSearchCache(IValueList valueList, bool forceReload)
        {
            int listId = valueList.Id;
            var cache = EntityCache.ValueListSearchCache.TryGetValue(listId);

            if (cache != null && DisableOftenUsedCompletionCacheReloading)
                return;

            // The checks run in this order: a forced reload, no cache, or a cache never loaded
            // (DateOfCache at MinValue) means reload. A cache still within
            // DbCheckCoolDownInSeconds is kept. A cache not yet checked from recognition is
            // reloaded when a change is found, by the repository in completion or training and by
            // a different DateOfLocalCache in other modes. Anything else is kept.
            bool load;
            bool preloadingRows = false;

            //Checks if the Cache needs to be reloaded:
            if (forceReload)
                load = true;
            else if (cache == null)
                load = true;
            else if (cache.DateOfCache == DateTime.MinValue) // never loaded
                load = true;
            else if (cache.DateOfCache.AddSeconds(cache.DbCheckCoolDownInSeconds) > DateTime.Now)
                load = false;
            else if (!cache.CheckedForUpdateFromRecognition
                     && ((IsCompletionOrTraining && MustReloadSearchCache(valueList))
                         || (!IsCompletionOrTraining && valueList.DateOfLocalCache != cache.DateOfCache)))
            {
                // to speed up recognition after Completion database lists are only checked one time
                if (IsRecognitionOrStatistic)
                    cache.CheckedForUpdateFromRecognition = true;
                // In other modes: when the cached list was reloaded, its DateOfLocalCache is newer
                // than the search cache's DateOfCache, so the two differ and the cache is rebuilt.
                load = true;

                //if updating ValueLists during completion preload rows as during completion 
                //columns and rows are in step and search in cache will improve performance
                if (IsCompletionOrTraining)
                {
                    // In completion and training, columns are reloaded before the rebuild, so the
                    // physical column names in the new cache match the current list.
                    preloadingRows = true;
                }
            }
            else
            {
                // Once marked, later recognition calls skip the change test and end up in this
                // branch. Each database list is therefore checked for changes only once during
                // recognition.
                if (IsRecognitionOrStatistic)
                    cache.CheckedForUpdateFromRecognition = true;
                load = false;
                // A kept cache still gets its group load mode reset. Grouped lists of type Group
                // show group rows in place of their members, and all other lists show all rows.
                if (valueList.IsGroupedValueList && valueList.ListType == ValueListType.Value.Group)
                {
                    cache.ValueListRowGroupLoadType = ValueListRow.ValueListRowGroupLoadType.ReplaceGrouped;
                }
                else
                {
                    cache.ValueListRowGroupLoadType = ValueListRow.ValueListRowGroupLoadType.All;
                }
            }

            //if the Cache needs to be reloaded, we do it:
            if (load)
            {
                //Only during completion rows are loaded, 
                //because during completion the raw data from the surface is being used
                if (preloadingRows)
                {
                    // Refreshes Columns from the repository first, so ColumnNameInValueListTable
                    // in the new cache uses the current column indexes.
                    LoadColumnsAndRows(valueList);
                }

                // This may store nothing, when the list reads an external database without caching
                // its data. The lookup below then finds the old entry or none.
                InitializeDatabaseSearchCache(valueList);
                // Read again because a rebuild stores a new instance under the same Id.
                cache = EntityCache.ValueListSearchCache.TryGetValue(listId);
                if (IsRecognitionOrStatistic)
                {
                    if (cache != null)
                        cache.CheckedForUpdateFromRecognition = true;
                }
            }
        }

        /// <summary>
        /// Runs the search cache check inside its own Select unit of work, for callers that have no
        /// repository at hand.
        /// </summary>
        private bool MustReloadSearchCache(IValueList valueList)
        {
            bool result;
            using (var uow = CreateUnitOfWork(UnitOfWorkType.Select))
            {
                var valueListRepository = RepositoryFactory.Get<IValueListRepository>(uow);
                result = MustReloadSearchCache(valueList.Id, valueListRepository, valueList);
                uow.Commit();
            }

            return result;
        }

        /// <summary>
        /// Reads the last change time recorded under "ValueLists". InitCache passes this method as
        /// a delegate, so the query only runs when ShouldReloadCache calls it.
        /// </summary>
        private DateTime GetMaxLastChangeOnInDB()
        {
            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.Select))
                {
                    var lastChangeOnRepository = RepositoryFactory.Get<ILastChangeOnRepository>(uow);
                    var result = lastChangeOnRepository.GetLastChangeOn("ValueLists");
                    uow.Commit();
                    return result;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Makes sure the cache is loaded, then returns a copy of the cached lists, taken through
        /// ValuesWithLock.
        /// </summary>
        public List<IValueList> GetValueLists()
        {
            InitCache();
            return EntityCache.ValueLists.ValuesWithLock.ToList();
        }

        /// <summary>
        /// Rebuilds EntityCache.ValueLists from every stored header. Each list is loaded fully
        /// through GetValueListInternal, where forceRefresh skips the cache. Its row count is then
        /// refreshed, and the collected lists replace the cache through Fill. A list that fails is
        /// logged and left out of the collected set, while the other lists still load.
        /// </summary>
        private void LoadListsIntoCache(bool forceRefresh)
        {
            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.Update))
                {
                    var valueListRepo = RepositoryFactory.Get<IValueListRepository>(uow);
                    var now = DateTime.Now;
                    var valueLists = valueListRepo.GetValueLists();
                    var temp = new List<IValueList>();
                    foreach (var list in valueLists)
                    {
                        try
                        {
                            var startTime = DateTime.Now;
                            // GetValueListInternal opens its own units of work and already stores
                            // the list. The extra AddOrReplace below stores it again with this
                            // loop's start time.
                            var fullList = GetValueListInternal(list.Id, false, false, forceRefresh);
                            if (fullList == null)
                            {
                                fullList = list;
                            }
                            temp.Add(fullList);
                            EntityCache.ValueLists.AddOrReplace(fullList, startTime);

                            // Database lists skip the row-count query when DebugTools identifies
                            // one particular machine.
                            if (list.ListType == ValueListType.Value.Database && DebugTools.IsCurrentPc(DebugTools.CompanyPc.LgDresden))
                            {
                                continue;
                            }

                            // The last argument is true when RowCount is negative, meaning not yet
                            // known. A negative result from the repository leaves the current
                            // RowCount as it is.
                            var rowCount = valueListRepo.GetRowCount(fullList.ValueListDescription, list.Id, fullList.RowCount < 0);
                            if (rowCount >= 0)
                            {
                                fullList.RowCount = rowCount;
                            }
                        }
                        catch (Exception exc)
                        {
                            _log.Error(exc);
                        }
                    }

                    // Fill receives the time taken before the headers were read, and the lists
                    // that loaded.
                    EntityCache.ValueLists.Fill(temp, now);

                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// FileMode.Open throws if the file does not exist. The stream stays open until the import,
        /// including the database Insert, has finished.
        /// </summary>
        public ValueList ImportValueList(string filePath)
        {
            using (var fileStream = new SystemIo.FileStream(filePath, SystemIo.FileMode.Open))
            {
                return ImportValueList(fileStream);
            }
        }

        /// <summary>
        /// Each tab-separated line becomes one row with values keyed 0, 1, ... in field order. One
        /// column per field, Column1, Column2, ..., is registered on the first line. Any read error
        /// is logged and returns null without inserting. Otherwise the list is inserted as a new list.
        /// </summary>
        public ValueList ImportValueList(SystemIo.FileStream fileStream)
        {
            if (fileStream == null) throw new ArgumentNullException("fileStream");

            ValueList valueList = null;
            String line = null;
            valueList = new ValueList { Columns = new List<ValueListColumn>() };
            // Holds the column count from the first line. Even an empty first line splits into one
            // field, so the count is at least 1 after the first line and columns are never added
            // again. A first line "A\tB\tC" creates Column1 to Column3, and is itself stored as a
            // data row.
            var firstIteration = 0;
            try
            {
                using (SystemIo.TextReader reader = new SystemIo.StreamReader(fileStream, detectEncodingFromByteOrderMarks: true))
                {
                    while ((line = reader.ReadLine()) != null)
                    {
                        string[] data = line.Split('\t');

                        if (firstIteration <= 0)
                        {
                            firstIteration = data.Length;
                            for (int c = 1; c <= firstIteration; c++)
                            {
                                valueList.AddColumn("Column" + c);
                            }
                        }

                        var row = new ValueListRow();
                        for (int i = 0; i < data.Length; i++)
                        {
                            // Keys are field positions, so they match the ColumnIndex values 0, 1,
                            // 2 of the generated columns. A later line with more fields than the
                            // first still stores all of them, under keys that have no column.
                            row.Values.Add(i, data[i]);
                        }

                        valueList.AddValue(row);
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                return null;
            }

            // Runs outside the try, so database errors from Insert are thrown to the caller
            // instead of returning null.
            Insert(valueList);

            return valueList;
        }

        /// <summary>
        /// Refreshes RowCount from the repository and returns it. A negative repository result
        /// leaves the old value, so the return can still be negative when the count was never
        /// known. Errors are logged and rethrown.
        /// </summary>
        public int GetRowCount(IValueList valueList)
        {
            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.Update))
                {
                    var valueListRepo = RepositoryFactory.Get<IValueListRepository>(uow);
                    var rowCount = valueListRepo.GetRowCount(valueList.ValueListDescription, valueList.Id, valueList.RowCount < 0);
                    if (rowCount >= 0)
                    {
                        valueList.RowCount = rowCount;
                    }

                    uow.Commit();
                }

                return valueList.RowCount;
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }
        }

        /// <summary>
        /// Builds an unsaved list for a field, without touching the database. The InternalName gets
        /// the suffix "_ValueList", so field "CostCentre" gives "CostCentre_ValueList". One column
        /// is created per column description, in the description's order. A null field throws
        /// ArgumentNullException.
        /// </summary>
        public ValueList CreateValueListForField(Field field, ValueListType.Value listType = ValueListType.Value.SimpleList)
        {
            if (field == null) throw new ArgumentNullException("field");
            var list = new ValueList()
            {
                Name = field.Name,
                InternalName = field.InternalName + "_ValueList",
                CacheData = true,
                Columns = new List<ValueListColumn>(),
                ListType = listType,
            };
            // For type Group the suffix is removed again when the description is chosen, so
            // "CostCentre_ValueList" is matched as "CostCentre".
            list.ValueListDescription = GetValueListDescription(list);
            if (list.ValueListDescription != null && list.ValueListDescription.ValueListColumnDescriptions != null)
            {
                foreach (var columnDesc in list.ValueListDescription.ValueListColumnDescriptions)
                {
                    var column = new ValueListColumn()
                    {
                        ColumnName = columnDesc.ColumnName,
                    };
                    list.AddColumn(column);
                }
            }

            return list;
        }

        /// <summary>
        /// True for the fixed set of names below. For these, GetValueListDescriptionForCustomTypes
        /// can build a description in code when the stored one has no columns.
        /// </summary>
        private bool IsConfiguredByCode(string internalNameOfField)
        {
            bool result = false;
            switch (internalNameOfField)
            {
                case "CurrencyUnit":
                case "DebitAndCreditSign":
                case "ImpersonalAccount":
                case "CostCentre":
                case "TimeBase":
                case "TimeBasePaint":
                case "Category":
                case "BookingCode":
                case "IsWage":
                case "CarModel":
                case "CarModelVariant":
                case "AddCostFinalCategory":
                case "WageFinalCategory":
                case "PartFinalCategory":
                case "PaintFinalCategory":
                case "WageCategory":
                case "DVN_Werteliste":
                case "PE_Kategorie":
                    result = true;
                    break;
                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Picks the description by list type. Database lists keep their stored description, Group
        /// lists go through the custom rules, and every other type gets a new standard description
        /// built by GetValueListDescriptionForStandardTypes. The stored description of a standard
        /// list is not used. InitializeDatabaseSearchCache assigns the result back to the list.
        /// </summary>
        public ValueListDescription GetValueListDescription(IValueList valueList)
        {
            if (valueList == null) throw new ArgumentNullException("valueList");
            var valueListDescription = valueList.ValueListDescription;
            switch (valueList.ListType)
            {
                case ValueListType.Value.Database:
                    valueListDescription = valueList.ValueListDescription;
                    break;
                case ValueListType.Value.Group:
                    valueListDescription = GetValueListDescriptionForCustomTypes((ValueList)valueList);
                    break;
                default:
                    valueListDescription = GetValueListDescriptionForStandardTypes(valueList.ListType);
                    break;
            }

            return valueListDescription;
        }

        /// <summary>
        /// Get the underlying sql column types
        /// </summary>
        /// <param name="valueList">The value list.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">valueList</exception>
        public Dictionary<string, string> GetSqlColumnTypes(IValueList valueList)
        {
            // Returns SQL column types from the repository, read in an Update unit of work. Update
            // runs its own comparison through its repository instead of this method. Errors are
            // logged and rethrown.
            if (valueList == null) throw new ArgumentNullException("valueList");
            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.Update))
                {
                    var valueListRepo = RepositoryFactory.Get<IValueListRepository>(uow);
                    var result = valueListRepo.GetSqlColumnTypes((ValueList)valueList);
                    uow.Commit();
                    return result;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Called only for Group lists. It removes "_ValueList" from InternalName. If the name is
        /// one configured by code and the stored description has no column descriptions, a fixed
        /// description for that name is returned, and the list itself is not changed. Otherwise the
        /// stored description is used: it is created empty when missing, its UseDbConnection is set
        /// from ListType, and it is returned.
        /// </summary>
        private ValueListDescription GetValueListDescriptionForCustomTypes(ValueList valueList)
        {
            var list = valueList.InternalName.Replace("_ValueList", "");
            if (IsConfiguredByCode(list) && (valueList.ValueListDescription == null || valueList.ValueListDescription.ValueListColumnDescriptions == null || valueList.ValueListDescription.ValueListColumnDescriptions.Count == 0))
            {

                // Every built-in description has an empty DefaultValue and CheckForCacheUpdate
                // set. Each branch below then adds its column descriptions in the order they are
                // listed.
                var result = new ValueListDescription();
                result.DefaultValue = "";
                result.CheckForCacheUpdate = true;

                // Three columns: a hidden search key, a visible text of type ValueText, and a
                // synonyms column that is not shown in the admin view.
                if (list == "CurrencyUnit")
                {
                    var currencyKey = new ValueListColumnDescription()
                    {
                        DisplayNameTranslationContainer = new DisplayNameTranslationContainer("Währungskürzel"),
                        ColumnName = "CurrencyKey",
                        DisplayForSearch = false,
                        ShowInAdminConfig = true,
                        ValueListColumnType = ValueListColumnType.Value
                    };


                    result.ValueListColumnDescriptions.Add(currencyKey);

                    var text = new ValueListColumnDescription()
                    {
                        DisplayNameTranslationContainer = new DisplayNameTranslationContainer("Bezeichnung"),
                        ColumnName = "Text",
                        DisplayForSearch = true,
                        ShowInAdminConfig = true,
                        ValueListColumnType = ValueListColumnType.ValueText
                    };

                    result.ValueListColumnDescriptions.Add(text);

                    var currencySynonyms = new ValueListColumnDescription()
                    {
                        DisplayNameTranslationContainer = new DisplayNameTranslationContainer("Synonyme"),
                        ColumnName = "CurrencySynonyms",
                        DisplayForSearch = false,
                        ShowInAdminConfig = false,
                        ValueListColumnType = ValueListColumnType.Synonyms
                    };

                    result.ValueListColumnDescriptions.Add(currencySynonyms);
                }
                else if (list == "TaxRateKey")
                {
                    // TaxRateKey: the percentage value and the text are searchable, but only the
                    // "TaxRateKey" key column is shown in the admin view.
                    var taxRateValue = new ValueListColumnDescription()
                    {
                        DisplayNameTranslationContainer = new DisplayNameTranslationContainer("%"),
                        ColumnName = "Value",
                        DisplayForSearch = true,
                        ShowInAdminConfig = false,
                        ValueListColumnType = ValueListColumnType.Value
                    };

                    result.ValueListColumnDescriptions.Add(taxRateValue);

                    var text = new ValueListColumnDescription()
                    {
                        DisplayNameTranslationContainer = new DisplayNameTranslationContainer("Bezeichnung"),
                        ColumnName = "Text",
                        DisplayForSearch = true,
                        ShowInAdminConfig = false,
                        ValueListColumnType = ValueListColumnType.ValueText
                    };

                    result.ValueListColumnDescriptions.Add(text);

                    var taxKeySynonyms = new ValueListColumnDescription()
                    {
                        DisplayNameTranslationContainer = new DisplayNameTranslationContainer("Schlüssel"),
                        ColumnName = "TaxRateKey",
                        DisplayForSearch = true,
                        ShowInAdminConfig = true,
                        ValueListColumnType = _valueListColumnTypeKey
                    };

                    result.ValueListColumnDescriptions.Add(taxKeySynonyms);
                }
                else if (list == "PostingAccount")
                {
                    // PostingAccount: a description column of type ValueText and a key column
                    // "AccountNo", the only one shown in the admin view.
                    var text = new ValueListColumnDescription()
                    {
                        DisplayNameTranslationContainer = new DisplayNameTranslationContainer("Bezeichnung"),
                        ColumnName = "AccountDescription",
                        DisplayForSearch = true,
                        ShowInAdminConfig = false,
                        ValueListColumnType = ValueListColumnType.ValueText
                    };

                    result.ValueListColumnDescriptions.Add(text);

                    var postingAccountSynonyms = new ValueListColumnDescription()
                    {
                        DisplayNameTranslationContainer = new DisplayNameTranslationContainer("Konto"),
                        ColumnName = "AccountNo",
                        DisplayForSearch = true,
                        ShowInAdminConfig = true,
                        ValueListColumnType = _valueListColumnTypeKey
                    };

                    result.ValueListColumnDescriptions.Add(postingAccountSynonyms);
                }
                else if (list == "DebitAndCreditSign")
                {
                    // A single key column named like the list itself.
                    var TaxKeySynonyms = new ValueListColumnDescription()
                    {
                        DisplayNameTranslationContainer = new DisplayNameTranslationContainer("S/H"),
                        ColumnName = "DebitAndCreditSign",
                        DisplayForSearch = true,
                        ShowInAdminConfig = true,
                        ValueListColumnType = _valueListColumnTypeKey
                    };

                    result.ValueListColumnDescriptions.Add(TaxKeySynonyms);
                }
                else if (list == "BookingCode")
                {

                    // BookingCode: a key column "Key" and a searchable text column of type Value.
                    var key = new ValueListColumnDescription()
                    {
                        DisplayNameTranslationContainer = new DisplayNameTranslationContainer("BC"),
                        ColumnName = "Key",
                        DisplayForSearch = true,
                        ShowInAdminConfig = true,
                        ValueListColumnType = _valueListColumnTypeKey
                    };

                    result.ValueListColumnDescriptions.Add(key);

                    var text = new ValueListColumnDescription()
                    {
                        DisplayNameTranslationContainer = new DisplayNameTranslationContainer("Text"),
                        ColumnName = "Text",
                        DisplayForSearch = true,
                        ShowInAdminConfig = true,
                        ValueListColumnType = ValueListColumnType.Value
                    };

                    result.ValueListColumnDescriptions.Add(text);
                }
                else if (list == "ImpersonalAccount")
                {
                    // ImpersonalAccount: key column "Value" with a text column "Synonyms", which
                    // is of type Value, not Synonyms.
                    var value = new ValueListColumnDescription()
                    {
                        DisplayNameTranslationContainer = new DisplayNameTranslationContainer("Sachkonto"),
                        ColumnName = "Value",
                        DisplayForSearch = true,
                        ShowInAdminConfig = true,
                        ValueListColumnType = _valueListColumnTypeKey
                    };
                    result.ValueListColumnDescriptions.Add(value);

                    var synonyms = new ValueListColumnDescription()
                    {
                        DisplayNameTranslationContainer = new DisplayNameTranslationContainer("Text"),
                        ColumnName = "Synonyms",
                        DisplayForSearch = true,
                        ShowInAdminConfig = true,
                        ValueListColumnType = ValueListColumnType.Value
                    };
                    result.ValueListColumnDescriptions.Add(synonyms);
                }
                else if (list == "CostCentre")
                {
                    // CostCentre, DVN_Werteliste, TimeBase and TimeBasePaint below all use a key
                    // column "Value" plus one text column. In the two TimeBase branches the key is
                    // neither searchable nor shown in the admin view.
                    var key = new ValueListColumnDescription()
                    {
                        DisplayNameTranslationContainer = new DisplayNameTranslationContainer("Kostenstelle"),
                        ColumnName = "Value",
                        DisplayForSearch = true,
                        ShowInAdminConfig = true,
                        ValueListColumnType = _valueListColumnTypeKey
                    };
                    result.ValueListColumnDescriptions.Add(key);

                    var text = new ValueListColumnDescription()
                    {
                        DisplayNameTranslationContainer = new DisplayNameTranslationContainer("Text"),
                        ColumnName = "SearchText",
                        DisplayForSearch = true,
                        ShowInAdminConfig = true,
                        ValueListColumnType = ValueListColumnType.Value
                    };

                    result.ValueListColumnDescriptions.Add(text);
                }
                else if (list == "DVN_Werteliste")
                {
                    var key = new ValueListColumnDescription()
                    {
                        DisplayNameTranslationContainer = new DisplayNameTranslationContainer("DVN"),
                        ColumnName = "Value",
                        DisplayForSearch = true,
                        ShowInAdminConfig = true,
                        ValueListColumnType = _valueListColumnTypeKey
                    };
                    result.ValueListColumnDescriptions.Add(key);

                    var text = new ValueListColumnDescription()
                    {
                        DisplayNameTranslationContainer = new DisplayNameTranslationContainer("Bezeichnung"),
                        ColumnName = "SearchWords",
                        DisplayForSearch = true,
                        ShowInAdminConfig = true,
                        ValueListColumnType = ValueListColumnType.Value
                    };

                    result.ValueListColumnDescriptions.Add(text);
                }
                else if (list == "TimeBase")
                {
                    var key = new ValueListColumnDescription()
                    {
                        DisplayNameTranslationContainer = new DisplayNameTranslationContainer("Wert"),
                        ColumnName = "Value",
                        DisplayForSearch = false,
                        ShowInAdminConfig = false,
                        ValueListColumnType = _valueListColumnTypeKey
                    };
                    result.ValueListColumnDescriptions.Add(key);

                    var text = new ValueListColumnDescription()
                    {
                        DisplayNameTranslationContainer = new DisplayNameTranslationContainer("Text"),
                        ColumnName = "SearchText",
                        DisplayForSearch = true,
                        ShowInAdminConfig = true,
                        ValueListColumnType = ValueListColumnType.Value
                    };

                    result.ValueListColumnDescriptions.Add(text);
                }
                else if (list == "TimeBasePaint")
                {
                    var key = new ValueListColumnDescription()
                    {
                        DisplayNameTranslationContainer = new DisplayNameTranslationContainer("Wert"),
                        ColumnName = "Value",
                        DisplayForSearch = false,
                        ShowInAdminConfig = false,
                        ValueListColumnType = _valueListColumnTypeKey
                    };
                    result.ValueListColumnDescriptions.Add(key);

                    var text = new ValueListColumnDescription()
                    {
                        DisplayNameTranslationContainer = new DisplayNameTranslationContainer("Text"),
                        ColumnName = "SearchText",
                        DisplayForSearch = true,
                        ShowInAdminConfig = true,
                        ValueListColumnType = ValueListColumnType.Value
                    };

                    result.ValueListColumnDescriptions.Add(text);
                }
                else if (list == "Category")
                {
                    // Category: only "Key" is searchable and shown in the admin view. "Value" and
                    // "Text" are stored but hidden.
                    var key = new ValueListColumnDescription()
                    {
                        DisplayNameTranslationContainer = new DisplayNameTranslationContainer("Category"),
                        ColumnName = "Key",
                        DisplayForSearch = true,
                        ShowInAdminConfig = true,
                        ValueListColumnType = _valueListColumnTypeKey
                    };
                    result.ValueListColumnDescriptions.Add(key);

                    var value = new ValueListColumnDescription()
                    {
                        DisplayNameTranslationContainer = new DisplayNameTranslationContainer("Category"),
                        ColumnName = "Value",
                        DisplayForSearch = false,
                        ShowInAdminConfig = false,
                        ValueListColumnType = ValueListColumnType.Value
                    };

                    result.ValueListColumnDescriptions.Add(value);

                    var text = new ValueListColumnDescription()
                    {
                        DisplayNameTranslationContainer = new DisplayNameTranslationContainer("Text"),
                        ColumnName = "Text",
                        DisplayForSearch = false,
                        ShowInAdminConfig = false,
                        ValueListColumnType = ValueListColumnType.ValueText
                    };

                    result.ValueListColumnDescriptions.Add(text);
                }
                else if (list == "IsWage")
                {
                    // These branches each define one key column. IsWage and the categories use
                    // "Value"; CarModel and CarModelVariant use "Key".
                    var key = new ValueListColumnDescription()
                    {
                        DisplayNameTranslationContainer = new DisplayNameTranslationContainer("Ist Lohn"),
                        ColumnName = "Value",
                        DisplayForSearch = true,
                        ShowInAdminConfig = true,
                        ValueListColumnType = _valueListColumnTypeKey
                    };
                    result.ValueListColumnDescriptions.Add(key);
                }
                else if (list == "CarModel")
                {
                    var key = new ValueListColumnDescription()
                    {
                        DisplayNameTranslationContainer = new DisplayNameTranslationContainer("Model"),
                        ColumnName = "Key",
                        DisplayForSearch = true,
                        ShowInAdminConfig = true,
                        ValueListColumnType = _valueListColumnTypeKey
                    };
                    result.ValueListColumnDescriptions.Add(key);
                }
                else if (list == "CarModelVariant")
                {
                    var key = new ValueListColumnDescription()
                    {
                        DisplayNameTranslationContainer = new DisplayNameTranslationContainer("Model"),
                        ColumnName = "Key",
                        DisplayForSearch = true,
                        ShowInAdminConfig = true,
                        ValueListColumnType = _valueListColumnTypeKey
                    };
                    result.ValueListColumnDescriptions.Add(key);
                }
                else if (list == "AddCostFinalCategory")
                {
                    var key = new ValueListColumnDescription()
                    {
                        DisplayNameTranslationContainer = new DisplayNameTranslationContainer("Kategorie"),
                        ColumnName = "Value",
                        DisplayForSearch = true,
                        ShowInAdminConfig = true,
                        ValueListColumnType = _valueListColumnTypeKey
                    };
                    result.ValueListColumnDescriptions.Add(key);
                }
                else if (list == "WageFinalCategory")
                {
                    var key = new ValueListColumnDescription()
                    {
                        DisplayNameTranslationContainer = new DisplayNameTranslationContainer("Kategorie"),
                        ColumnName = "Value",
                        DisplayForSearch = true,
                        ShowInAdminConfig = true,
                        ValueListColumnType = _valueListColumnTypeKey
                    };
                    result.ValueListColumnDescriptions.Add(key);
                }
                else if (list == "PartFinalCategory")
                {
                    var key = new ValueListColumnDescription()
                    {
                        DisplayNameTranslationContainer = new DisplayNameTranslationContainer("Kategorie"),
                        ColumnName = "Value",
                        DisplayForSearch = true,
                        ShowInAdminConfig = true,
                        ValueListColumnType = _valueListColumnTypeKey
                    };
                    result.ValueListColumnDescriptions.Add(key);
                }
                else if (list == "PaintFinalCategory")
                {
                    var key = new ValueListColumnDescription()
                    {
                        DisplayNameTranslationContainer = new DisplayNameTranslationContainer("Kategorie"),
                        ColumnName = "Value",
                        DisplayForSearch = true,
                        ShowInAdminConfig = true,
                        ValueListColumnType = _valueListColumnTypeKey
                    };
                    result.ValueListColumnDescriptions.Add(key);
                }
                else if (list == "WageCategory")
                {
                    var key = new ValueListColumnDescription()
                    {
                        DisplayNameTranslationContainer = new DisplayNameTranslationContainer("Klasse"),
                        ColumnName = "Value",
                        DisplayForSearch = true,
                        ShowInAdminConfig = true,
                        ValueListColumnType = _valueListColumnTypeKey
                    };
                    result.ValueListColumnDescriptions.Add(key);
                }
                else if (list == "Glaskategorie")
                {
                    var key = new ValueListColumnDescription()
                    {
                        DisplayNameTranslationContainer = new DisplayNameTranslationContainer("BC"),
                        ColumnName = "Value",
                        DisplayForSearch = true,
                        ShowInAdminConfig = true,
                        ValueListColumnType = _valueListColumnTypeKey
                    };
                    result.ValueListColumnDescriptions.Add(key);
                }
                else if (list == "PE_Kategorie")
                {
                    var key = new ValueListColumnDescription()
                    {
                        DisplayNameTranslationContainer = new DisplayNameTranslationContainer("Kategorie"),
                        ColumnName = "Value",
                        DisplayForSearch = true,
                        ShowInAdminConfig = true,
                        ValueListColumnType = _valueListColumnTypeKey
                    };
                    result.ValueListColumnDescriptions.Add(key);
                }
                else
                {
                    // A name with no branch of its own gets a single Key column named "Key".
                    var valueListKey = new ValueListColumnDescription()
                    {
                        DisplayNameTranslationContainer = new DisplayNameTranslationContainer("Schlüssel"),
                        ColumnName = "Key",
                        DisplayForSearch = true,
                        ShowInAdminConfig = true,
                        ValueListColumnType = _valueListColumnTypeKey
                    };

                    result.ValueListColumnDescriptions.Add(valueListKey);
                }

                return result;
            }

            // Reached when the name is not configured by code, or when the stored description
            // already has columns. The list's own description is kept, or created empty when
            // missing.
            valueList.ValueListDescription = valueList.ValueListDescription ?? new ValueListDescription();
            valueList.ValueListDescription.UseDbConnection = valueList.ListType == ValueListType.Value.Database;
            
            return valueList.ValueListDescription;
        }

        /// <summary>
        /// Builds the description for standard list types. It always has six columns, IsActive,
        /// Key, Value, Description, SearchWords and Synonyms, and the switch below hides some of
        /// them per type. Each call returns new instances, so hiding columns never affects another
        /// list.
        /// </summary>
        private ValueListDescription GetValueListDescriptionForStandardTypes(ValueListType.Value valueType)
        {
            var result = new ValueListDescription();
            result.DefaultValue = "";
            result.CheckForCacheUpdate = true;
            var isActive = new ValueListColumnDescription()
            {
                DisplayNameTranslationContainer = new DisplayNameTranslationContainer("Aktiv"),
                ColumnName = "IsActive",
                DisplayForSearch = false,
                ShowInAdminConfig = true,
                ValueListColumnType = ValueListColumnType.IsActive,
                GridViewColumnOrder = 10
            };

            // Uses the _valueListColumnTypeKey field, which is always ValueListColumnType.Key, for
            // its column type.
            var key = new ValueListColumnDescription()
            {
                DisplayNameTranslationContainer = new DisplayNameTranslationContainer("Schlüssel"),
                ColumnName = "Key",
                ShowInAdminConfig = true,
                DisplayForSearch = true,
                ShowValueInText = false,
                ValueListColumnType = _valueListColumnTypeKey,
                GridViewColumnOrder = 20
            };

            var value = new ValueListColumnDescription()
            {
                DisplayNameTranslationContainer = new DisplayNameTranslationContainer("Wert"),
                ColumnName = "Value",
                ShowInAdminConfig = true,
                DisplayForSearch = true,
                ShowValueInText = true,
                ValueListColumnType = ValueListColumnType.Value,
                GridViewColumnOrder = 30
            };

            var description = new ValueListColumnDescription()
            {
                DisplayNameTranslationContainer = new DisplayNameTranslationContainer("Bezeichnung"),
                ColumnName = "Description",
                ShowInAdminConfig = true,
                ShowValueInText = true,
                DisplayForSearch = true,
                ValueListColumnType = ValueListColumnType.ValueText,
                GridViewColumnOrder = 40
            };

            var searchWords = new ValueListColumnDescription()
            {
                DisplayNameTranslationContainer = new DisplayNameTranslationContainer("Suchbegriffe"),
                ColumnName = "SearchWords",
                ShowInAdminConfig = true,
                ShowValueInText = false,
                DisplayForSearch = false,
                ValueListColumnType = ValueListColumnType.ValueText,
                GridViewColumnOrder = 50
            };

            var synonyms = new ValueListColumnDescription()
            {
                DisplayNameTranslationContainer = new DisplayNameTranslationContainer("Synonyme"),
                ColumnName = "Synonyms",
                ShowInAdminConfig = true,
                ShowValueInText = false,
                DisplayForSearch = false,
                ValueListColumnType = ValueListColumnType.Synonyms,
                GridViewColumnOrder = 60
            };

            // The order of adding differs from GridViewColumnOrder: Description has order 40 but
            // is added last. CreateValueListForField creates its columns in this adding order, so
            // Description becomes the last column.
            result.ValueListColumnDescriptions.Add(isActive);
            result.ValueListColumnDescriptions.Add(key);
            result.ValueListColumnDescriptions.Add(value);
            result.ValueListColumnDescriptions.Add(searchWords);
            result.ValueListColumnDescriptions.Add(synonyms);
            result.ValueListColumnDescriptions.Add(description);

            // SimpleList hides Synonyms and Description. Abb and Standard hide Description.
            // ListWithSynonyms hides Synonyms. NormalKeyValue leaves only IsActive and Key
            // visible. Any other type keeps all six visible.
            switch (valueType)
            {
                case ValueListType.Value.SimpleList:
                    SetInvisible(synonyms);
                    SetInvisible(description);
                    break;
                case ValueListType.Value.Abb:
                    SetInvisible(description);
                    break;
                case ValueListType.Value.ListWithSynonyms:
                    SetInvisible(synonyms);
                    break;
                case ValueListType.Value.NormalKeyValue:
                    SetInvisible(synonyms);
                    SetInvisible(description);
                    SetInvisible(value);
                    SetInvisible(searchWords);
                    break;
                case ValueListType.Value.Standard:
                    SetInvisible(description);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Clears the three display flags. The column stays in the description, so lists still
        /// create and store it.
        /// </summary>
        private static void SetInvisible(ValueListColumnDescription columnDescription)
        {
            columnDescription.ShowInAdminConfig = false;
            columnDescription.ShowValueInText = false;
            columnDescription.DisplayForSearch = false;
        }

        /// <summary>
        /// Builds an unsaved SimpleList list for the field with InternalName "PostingAccount". If
        /// that field is not found, it throws OperationCanceledException.
        /// </summary>
        public ValueList CreateAccountsValueList()
        {
            var accountField = Kernel.Instance.Get<IFieldService>().GetFieldByInternalName("PostingAccount");
            
            if (accountField == null) throw new OperationCanceledException("Can not find Field with InternalName: PostingAccount");

            return CreateValueListForField(accountField);
        }

        /// <summary>
        /// The flag only controls how the list is loaded (tryNotToReloadCache). The search cache is
        /// then checked with ignoreCacheReloading left at false.
        /// </summary>
        public IDatabaseSearchCache CreateDatabaseSearchCache(int valueListId, bool ignoreCacheReloading = false)
        {
            var valueListParam = GetValueListInternal(valueListId, ignoreCacheReloading);
            var cache = CreateDatabaseSearchCache((ValueList)valueListParam);
            return cache;
        }

        /// <summary>
        /// Returns the list's search cache after refreshing it if needed. With ignoreCacheReloading
        /// set, an existing entry is returned without any checks. The result is null when no cache
        /// could be built, for example for an external database list that does not cache its data.
        /// </summary>
        public IDatabaseSearchCache CreateDatabaseSearchCache(IValueList valueList, bool ignoreCacheReloading = false)
        {
            if (valueList == null) throw new ArgumentNullException("valueList");
            var id = valueList.Id;
            if (!ignoreCacheReloading || !EntityCache.ValueListSearchCache.ContainsKey(id))
            {
                RefreshDatabaseSearchCache(valueList, false);
            }

            if (EntityCache.ValueListSearchCache.ContainsKey(id))
            {
                return EntityCache.ValueListSearchCache[id];
            }

            return null;
        }

        /// <summary>
        /// Builds or refreshes the search cache of each list in the given order. Lists without a
        /// cache are left out of the result.
        /// </summary>
        public IDatabaseSearchCacheList CreateDatabaseSearchCache(ICollection<IValueList> valueLists, bool ignoreCacheReloading = false)
        {
            if (valueLists == null) throw new ArgumentNullException("valueLists");
            var list = new DatabaseSearchCacheList();
            foreach (var valueList in valueLists)
            {
                var cache = CreateDatabaseSearchCache(valueList, ignoreCacheReloading);
                if (cache != null)
                    list.Add(cache);
            }
            return list;
        }

        /// <summary>
        /// Inserts or updates the valueList.
        /// </summary>
        /// <param name="valueList">The value list.</param>
        public void InsertOrUpdate(IValueList valueList)
        {
            // valueList must not be null; reading Id from null throws NullReferenceException. Id
            // zero or below means the list is new and goes to Insert, anything else goes to
            // Update.
            if (valueList.Id <= 0)
            {
                Insert(valueList);
            }
            else
            {
                Update(valueList);
            }
        }

        /// <summary>
        /// First replaces the list's description with the one GetValueListDescription picks. It
        /// then builds and stores a search cache, unless the list reads an external database
        /// through a connection and has CacheData off. In that case the old entry, if any, stays in
        /// place.
        /// </summary>
        private void InitializeDatabaseSearchCache(IValueList valueList)
        {
            if(valueList == null) throw new ArgumentNullException("valueList");
            valueList.ValueListDescription = GetValueListDescription(valueList);
            if (valueList.ValueListDescription.DBConnection != null
                && valueList.ValueListDescription.UseDbConnection
                && !valueList.ValueListDescription.CacheData)
                return;
            int listId = valueList.Id;

            IDatabaseSearchCache cache = CreateDatabaseSearchCache(valueList, valueList.ValueListDescription);
            EntityCache.ValueListSearchCache.AddOrReplace(listId, cache);
        }

        /// <summary>
        /// Builds a new DatabaseSearchCache from a ValueList and its description. The key column is
        /// the first of type Key, or else the first of type Value; with neither it throws
        /// OperationCanceledException. Internal lists read table Value_{Id}, others read the
        /// description's table. The connection is the description's own when UseDbConnection is
        /// set, otherwise the factory's LastSetupDbConnection. The cache stores the list's
        /// DateOfLocalCache and Revision.
        /// </summary>
        public IDatabaseSearchCache CreateDatabaseSearchCache(IValueList valueListParam, ValueListDescription valueListDescription)
        {
            if (valueListDescription == null) throw new ArgumentNullException("valueListDescription");
            if (valueListParam == null) throw new ArgumentNullException("valueList");
            var valueList = valueListParam as ValueList;
            if (valueList == null) throw new ArgumentException("valueListParam is not a 'ValueList'", "valueListParam");

            var watch = new Stopwatch();
            watch.Start();
            var keyColumnDescription = valueListDescription.GetByColumnType(ValueListColumnType.Key) ?? valueListDescription.GetByColumnType(ValueListColumnType.Value);
            if (keyColumnDescription == null)
            {
                throw new OperationCanceledException(
                    "Es muss mindestens eine Spalte vom Typ Value oder Key definiert sein");
            }

            var dbTableName = "";
            DBConnection dbConnection = null;
            // If we use an internal table, we can use the normalized Version tailored to saerching for words
            if (valueListDescription.IsInternalValueList(valueList))
            {
                // List 42 reads "Value_42".
                dbTableName = string.Format("Value_{0}", valueList.Id);
            }
            else
            {
                dbTableName = valueListDescription.DbTableName;
            }
            if (valueListDescription.UseDbConnection && valueListDescription.DBConnection != null)
            {
                dbConnection = valueListDescription.DBConnection;
            }
            IDatabaseSearchCache cacheInstance;
            {
                if (dbConnection == null)
                {
                    dbConnection = (DBConnection)Kernel.Instance.Get<IDBConnectionFactory>().LastSetupDbConnection;
                }

                // The client key column comes from the description. Internal lists that do not use
                // a database connection fall back to the row "Id".
                var keyColumnNameFromDescription = valueListDescription.GetByColumnType(ValueListColumnType.KeyTypeOfClient);
                string keyColumnName = keyColumnNameFromDescription?.ColumnName ?? string.Empty;
                if (string.IsNullOrWhiteSpace(keyColumnName) &&
                    !valueListDescription.UseDbConnection &&
                    valueListDescription.IsInternalValueList(valueList))
                {
                    keyColumnName = "Id";
                }

                // Maps each column name to a list of its values. The key, client id and client
                // number columns get their empty lists first, then every usable column gets one in
                // the loop below.
                var addressDbSearchCache = new ValuesPerColumnList(valueList.InternalName, keyColumnDescription.ColumnName, keyColumnName);
                if (!string.IsNullOrEmpty(keyColumnName))
                {
                    addressDbSearchCache[keyColumnName] = new List<object>();
                }

                var clientIdColumnDescription = valueListDescription.GetByColumnType(ValueListColumnType.ClientId);
                string clientIdColumnName = clientIdColumnDescription?.ColumnName ?? string.Empty;
                // Internal lists default to their "ClientId" column. External lists have no client
                // column unless one is described.
                if (string.IsNullOrWhiteSpace(clientIdColumnName) && valueListDescription.IsInternalValueList(valueList))
                {
                    clientIdColumnName = "ClientId";
                }

                addressDbSearchCache.ClientIdColumnName = clientIdColumnName;
                if (!string.IsNullOrEmpty(clientIdColumnName))
                {
                    addressDbSearchCache[clientIdColumnName] = new List<object>();
                }
                // There is no default client number column. An empty name adds no entry.
                var clientNumberColumnDescription = valueListDescription.GetByColumnType(ValueListColumnType.ClientNumber);
                string clientNumberColumnName = clientNumberColumnDescription?.ColumnName ?? string.Empty;
                addressDbSearchCache.ClientNoColumnName = clientNumberColumnName;
                if (!string.IsNullOrWhiteSpace(clientNumberColumnName))
                {
                    addressDbSearchCache[clientNumberColumnName] = new List<object>();
                }

                var columnDisplaySettings = new Dictionary<string, ColumnDisplaySettings>();

                var valueListRecognitionConfiguration = FullTextRecognitionConfigurationFactory.GetConfiguration(valueList);

                foreach (var column in valueListDescription.ValueListColumnDescriptions)
                {
                    // Column types marked as ignored for recognition and completion get neither
                    // display settings nor a value list.
                    if (column.ValueListColumnType.IgnoreForRecognitionAndCompletion())
                    {
                        continue;
                    }

                    if (string.IsNullOrWhiteSpace(column.ColumnName))
                    {
                        _log.Error($"ColumnName for {column} is empty ({valueList.InternalName})");
                        continue;
                    }

                    var columnIndex = valueList.GetColumnIndex(column.ColumnName);

                    // A Key column that cannot be found by name falls back to the position of the
                    // list's Value-type column.
                    if (column.ValueListColumnType == ValueListColumnType.Key && columnIndex < 0
                    )
                    {
                        if (DebugTools.IsDeveloperPC() || _log.IsDebugEnabled)
                        {
                            _log.Warn($"{valueList.Name}: Spalte vom Typ 'Key' nicht gefunden. Versuche Spalte vom Typ 'Wert' zu verwenden!");
                        }
                        columnIndex = valueList.GetColumnIndex(ValueListColumnType.Value);
                    }
                    // Internal lists skip a column they cannot find. External lists keep it, since
                    // their search reads the database column by its name.
                    if (columnIndex < 0)
                    {
                        _log.Error($"{valueList.Name}: Spalte '{column.ColumnName}' nicht gefunden!");
                        if (valueListDescription.IsInternalValueList(valueList))
                        {
                            continue;
                        }
                    }

                    IFullTextSearchColumnConfiguration colRecInfo = valueListRecognitionConfiguration.ColumnConfigurations
                        .FirstOrDefault(c => c.ColumnName == column.ColumnName);

                    // Lists named by IgnoreNormalisation get no recognition column configuration,
                    // so their columns are compared without normalization.
                    if (IgnoreNormalisation(valueList.InternalName))
                        colRecInfo = null;

                    var valueSettings = new ColumnDisplaySettings(
                        column.ColumnName,
                        column.Displayname,
                        column.DisplayForSearch,
                        column.ShowValueInText,
                        column.ValueListColumnType.GetSortOrder(),
                        column.ValueListColumnType,
                        colRecInfo);
                    valueSettings.WriteToExport = column.WriteToExport;
                    valueSettings.UseForGroup = column.UseForGroup;
                    valueSettings.IncludeNullValueInSearch = column.IncludeNullValueInSearch;
                    valueSettings.ReferenceSourceFieldName = column.ReferenceSourceFieldName;
                    valueSettings.ReferenceTargetFieldName = column.ReferenceTargetFieldName;
                    valueSettings.LinkedInternalNameOfField = column.LinkedInternalNameOfField;

                    if (valueListDescription.IsInternalValueList(valueList))
                    {
                        // Not explicit or internal Valuelists with an explicit Valuelistdescription. (such as Databound Lists, User Defined Lists)
                        if (valueList.Columns != null
                            && valueList.Columns.FirstOrDefault(c => c.ColumnName == column.ColumnName)
                                is ValueListColumn valueListColumn)
                        {
                            // Tells the cache which physical column holds the value: a column with
                            // ColIndex 2 is read from "Value2".
                            valueSettings.ColumnNameInValueListTable = "Value" + valueListColumn.ColIndex;
                        }
                    }

                    // If two descriptions share a name, the later one wins and a warning is
                    // logged.
                    if (!columnDisplaySettings.ContainsKey(column.ColumnName))
                    {
                        columnDisplaySettings.Add(column.ColumnName, valueSettings);
                    }
                    else
                    {
                        _log.Warn(
                            column.ColumnName + " already exists in " + valueList.InternalName);
                        columnDisplaySettings[column.ColumnName] = valueSettings;
                    }

                    if (!addressDbSearchCache.ContainsKey(column.ColumnName))
                    {
                        addressDbSearchCache.Add(column.ColumnName, new List<object>());
                    }
                    // Records the column type next to the value list, so the cache can find
                    // columns by type.
                    addressDbSearchCache.AddTypeMapping(column.ColumnName, column.ValueListColumnType);
                }

                var categories = new List<string>();
                var categoryColumnName = string.Empty;

                var tempCache = new DatabaseSearchCache(valueList.InternalName);
                // Same rule as in RefreshDatabaseSearchCache. Grouped lists of type Group show
                // group rows in place of their members, and all others show all rows.
                if (valueList.IsGroupedValueList && valueList.ListType == ValueListType.Value.Group)
                {
                    tempCache.ValueListRowGroupLoadType = ValueListRow.ValueListRowGroupLoadType.ReplaceGrouped;
                }
                else
                {
                    tempCache.ValueListRowGroupLoadType = ValueListRow.ValueListRowGroupLoadType.All;
                }

                // preset GroupResultByKey for faster completion
                if (!tempCache.GroupResultByKey.HasValue)
                {
                    // Set from InternalNameValueListMapper only when it has no value yet.
                    tempCache.GroupResultByKey = InternalNameValueListMapper.ShouldSetDatabaseSearchCacheGroupResultsByKey(valueList.InternalName);
                }

                tempCache.CategoryColumnName = categoryColumnName;
                tempCache.AllowNonListValues = valueList.AllowNonListValues;
                tempCache.IsGroupedValueList = valueList.IsGroupedValueList;
                // Initializes the cache with the column value lists, the display settings, the
                // connection, the table name and whether the list can be filtered by client id.
                tempCache.Initialize(addressDbSearchCache, columnDisplaySettings, dbConnection, dbTableName, valueList.ValueListDescription.CanFilterByClientId);
                tempCache.Categories = categories.Distinct().ToList();
                // RefreshDatabaseSearchCache keeps this cache without any checks during this many
                // seconds after DateOfCache.
                tempCache.DbCheckCoolDownInSeconds = valueList.ValueListDescription.CheckForCacheUpdateCooldownInSeconds;
                tempCache.DateOfCache = valueList.DateOfLocalCache;
                tempCache.Revision = valueList.Revision;

                watch.Stop();
                if (_log.IsInfoEnabled || Environment.UserInteractive)
                {
                    _log.InfoFormat("CreateDatabaseSearchCache for #{0} ({1}) in {2}ms", valueList.Id, valueList.Name, watch.ElapsedMilliseconds);
                }

                cacheInstance = tempCache;
            }
            return cacheInstance;
        }

        /// <summary>
        /// True for the listed internal names, which are compared exactly and with case. It is also
        /// true for any name containing "DeliveryNoteNumber" or "OrderNo_ValueList", so
        /// "X_DeliveryNoteNumber_Y" returns true.
        /// </summary>
        private bool IgnoreNormalisation(string internalName)
        {
            string[] ignoreColNames = new[] { "Steuersatzschlüssel", "v_Invoice", "v_ReceiverSupplier", "v_ReceiverDepartment", "v_ReceiverMandant", "v_ReceiverCostCenter",
                    "v_ReceiverProject", "v_Supplier", "Anlagevermoegen", "v_ReceiverPurchaseOrder", "Ansprechpartner_ValueList", "Kostenstelle_ValueList", "Projektnummer_ValueList",
                    "Abteilung_ValueList", "BestellnummerAX_ValueList", "SteuersatzSchluessel_ValueList", "13b_ValueList", "Gegenkonto_ValueList", "OrderNo_ValueList",
                    "DeliveryNoteNumber_ValueList"};
            if (ignoreColNames.Contains(internalName)) return true;
            if (internalName.Contains("DeliveryNoteNumber")) return true;
            if (internalName.Contains("OrderNo_ValueList")) return true;
            return false;
        }

        /// <summary>
        /// Same lookup as GetValueListByName, but returns null with a warning instead of throwing
        /// when nothing matches.
        /// </summary>
        public IValueList TryGetValueListByName(string valueListName)
        {
            return GetValueListByName(valueListName, true);
        }

        /// <summary>
        /// Looks for the name in cached headers, matching either Name or InternalName. On a miss
        /// outside recognition and statistics, it reloads the whole cache once and searches again.
        /// When several lists match, an error is logged and the first one is used. The match is
        /// then loaded through GetValueList, so the result has its columns and has passed the cache
        /// checks. An empty name throws ArgumentNullException.
        /// </summary>
        public IValueList GetValueListByName(string valueListName, bool tryGet = false)
        {
            if (string.IsNullOrWhiteSpace(valueListName)) throw new ArgumentNullException("valueListName");
            InitCache();
            var lists = EntityCache.ValueLists.Values.Where(c => c.Name == valueListName || c.InternalName == valueListName).ToArray();
            if (!lists.Any())
            {
                if (!IsRecognitionOrStatistic)
                {
                    InitCache(true);
                    lists = EntityCache.ValueLists.Values.Where(c => c.Name == valueListName || c.InternalName == valueListName).ToArray();
                }
                if (!lists.Any())
                {
                    var message = $"Eine Werteliste mit dem Namen '{valueListName}' existiert nicht";
                    if (tryGet)
                    {
                        _log.WarnFormatOrConsole(message);
                        return null;
                    }

                    throw new ArgumentException(message);
                }
            }

            var list = lists.First();
            if (lists.Length > 1)
            {
                _log.ErrorFormatOrConsole($"{lists.Length} ValueLists (Id:{string.Join(",", lists.Select(x => x.Id))}) found by {valueListName}");
            }
            list = GetValueList(list.Id);

            return list;
        }

        /// <summary>
        /// Throws if the list does not exist. It looks for rows whose columnName fully matches
        /// checkValue for the single given client, and returns their key column values as strings,
        /// with null turned into "". The result is true when at least one match is found.
        /// </summary>
        public bool CheckValueList(string checkValue, string columnName, string valueListName, out List<string> matchingValues, int clientId)
        {
            matchingValues = new List<string>();
            var valueList = GetValueListByName(valueListName);
            var cache = CreateDatabaseSearchCache((ValueList)valueList);
            if (cache != null)
            {
                List<int> clientIds = new List<int>() { clientId };
                string keyColumnName = cache.KeyColumnName;
                matchingValues = cache.GetColumnValuesForTextCompleteMatch(checkValue, columnName, keyColumnName, clientIds, null)
                    .Select(x => x?.ToString() ?? "")
                   .ToList();
                if (matchingValues.Any())
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Like the single-column check, but a row must match both column values. The keys of the
        /// matching rows are returned in keys.
        /// </summary>
        public bool CheckValueList(string checkValue1, string columnName1, string checkValue2, string columnName2, string valueListName, out List<string> keys, int clientId)
        {
            keys = new List<string>();
            var valueList = GetValueListByName(valueListName);
            var cache = CreateDatabaseSearchCache((ValueList)valueList);
            if (cache != null)
            {
                List<int> clientIds = new List<int>() { clientId };
                keys = cache.GetKeysForTextCompleteMatch(checkValue1, columnName1, checkValue2, columnName2, clientIds, null);
                if (keys.Any()) return true;
            }

            return false;
        }

        /// <summary>
        /// A missing list is logged, as a warning when its name contains "Supplier" and as an error
        /// otherwise, and an empty result is returned instead of throwing. Matching and selecting
        /// returnColumn is done by DBSearchCacheHelper.
        /// </summary>
        public List<object> GetColumnValuesFromValueList(string checkValue, string columnNameToCheck, string valueListName
            , string returnColumn, int clientId)
        {
            var result = new List<object>();
            var valueList = TryGetValueListByName(valueListName);
            if (valueList == null)
            {
                var err = "Can not find ValueList by Name: '" + valueListName + "'";
                if (valueListName.Contains("Supplier"))
                {
                    _log.Warn(err);
                }
                else
                {
                    _log.Error(err);

                }
                return result;
            }
            var cache = CreateDatabaseSearchCache((ValueList)valueList);

            result = new DBSearchCacheHelper().GetColumnValuesFromValueList(checkValue, columnNameToCheck,
                returnColumn, cache, clientId);

            return result;
        }

        /// <summary>
        /// Throws if the list does not exist. The result is empty when no search cache exists for
        /// the list. Otherwise it holds the values of returnColumn for rows matching both columns,
        /// for the single given client.
        /// </summary>
        public List<object> GetColumnValuesFromValueList(string checkValue1, string columnNameToCheck1, string checkValue2
            , string columnNameToCheck2, string valueListName, string returnColumn, int clientId)
        {
            var result = new List<object>();
            var valueList = GetValueListByName(valueListName);
            var cache = CreateDatabaseSearchCache((ValueList)valueList);
            if (cache != null)
            {
                List<int> clientIds = new List<int>() { clientId };

                result = cache.GetColumnValuesForTextCompleteMatch(checkValue1, columnNameToCheck1, checkValue2
                    , columnNameToCheck2, returnColumn, clientIds, null);
            }
            return result;
        }

        /// <summary>
        /// Builds an unsaved list named "field - list" that is linked to the source through
        /// RelatedValueListId. Source columns whose name is not already present are cloned. Each
        /// value of each source row becomes its own New row. A source row with values in two
        /// columns therefore yields two rows. Each of them holds one copied value, and every other
        /// description column holds a bool: true for the IsActive column, false otherwise.
        /// </summary>
        public ValueList CreateDefaultListFromValueList(Field field, ValueList list)
        {
            if (field == null) throw new ArgumentNullException("field");

            if (list == null) throw new ArgumentNullException("list");

            var defaultList = CreateValueListForField(field);
            defaultList.Name = field.Name + " - " + list.Name;

            foreach (var column in list.Columns)
            {
                if (defaultList.Columns.Any(v => v.ColumnName.Equals(column.ColumnName)) == false)
                {
                    defaultList.Columns.Add((ValueListColumn)column.Clone());
                }
            }

            foreach (var row in list.RowsForDb)
            {
                foreach (var rowValue in row.Values)
                {
                    // The row value's key must match a source column index, or First throws
                    // InvalidOperationException.
                    var listColumn = list.Columns.First(v => v.ColumnIndex == rowValue.Key);
                    var columnIndex = defaultList.GetColumnIndex(listColumn.ColumnName);

                    var newRow = new ValueListRow();
                    newRow.State = ValueListElementDataState.New;
                    newRow.Values.Add(columnIndex, rowValue.Value);

                    foreach (var columnDescription in defaultList.ValueListDescription.ValueListColumnDescriptions)
                    {
                        var descriptionColumnIndex = defaultList.GetColumnIndex(columnDescription.ColumnName);
                        if (descriptionColumnIndex != columnIndex)
                        {
                            // Fills the other described columns. The expression is true only for
                            // the IsActive column, so each new row is active and every other
                            // column holds false.
                            newRow.Values.Add(descriptionColumnIndex, columnDescription.ValueListColumnType == ValueListColumnType.IsActive);
                        }
                    }

                    defaultList.RowsForDb.Add(newRow);
                }
            }

            defaultList.RelatedValueListId = list.Id;
            return defaultList;
        }

        /// <summary>
        /// Loads the list with tryNotToReloadCache set, so a cached copy is used as it is, then
        /// deletes it.
        /// </summary>
        public void DeleteValueList(int listId)
        {
            var valueList = GetValueListInternal(listId, true, true);
            DeleteValueList((ValueList)valueList);
        }

        /// <summary>
        /// Deletes the list if it is stored. Internal lists lose their rows and their value table.
        /// For every list, column metadata rows with Id above zero and the header are deleted.
        /// ValueListDescription must not be null. In-memory columns, rows and the cache entry are
        /// cleared even when the list is not found in the database. The normalized values table is
        /// deleted after the commit, through a separate service call.
        /// </summary>
        public void DeleteValueList(ValueList list)
        {
            if (list == null) throw new ArgumentNullException("list");
            if (list.Id <= 0) throw new ArgumentOutOfRangeException("listId", list.Id, "must be greater than 0");

            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.Update))
                {
                    var valueListRepo = RepositoryFactory.Get<IValueListRepository>(uow);

                    if (valueListRepo.ListExists(list))
                    {
                        if (!list.ValueListDescription.UseDbConnection)
                        {
                            valueListRepo.DeleteListValues(list);
                        }

                        if (list.Columns != null)
                        {
                            foreach (var valueListColumn in list.Columns)
                            {
                                // Only columns with an Id were stored, so only those have metadata
                                // rows to delete.
                                if (valueListColumn.Id > 0)
                                    valueListRepo.DeleteListColumn(valueListColumn);
                            }
                        } // clean header rows

                        if (!list.ValueListDescription.UseDbConnection)
                        {
                            // clean value tables
                            valueListRepo.DropValueTable(list);
                        }

                        valueListRepo.DeleteValueList(list);
                    }

                    list.Columns = null;
                    list.RowsForDb = null;
                    EntityCache.ValueLists.Remove(list.Id);
                    uow.Commit();
                }

                // Runs after the commit. If it fails, the error is logged and rethrown, but the
                // list is already deleted.
                var normalizedService = ServiceFactory.Get<IValueListNormalizedValuesService>();
                normalizedService.DeleteNormalizedValuesTable(list);
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Makes a stored list's columns match its description, then saves through Update if
        /// anything changed. A described name without a column gets a New column. A column without
        /// a description is marked Delete. Of several remaining columns with the same name, only
        /// the one with the lowest ColIndex is kept. Lists with Id zero or below are ignored, and
        /// the description must not be null.
        /// </summary>
        public void SyncColumnsAndValueListDescriptionAndUpdateIfChanged(IValueList valueList)
        {
            if (valueList.Id <= 0) return;

            if (valueList.Columns != null && valueList.ValueListDescription.ValueListColumnDescriptions != null)
            {
                bool hasChanges = false;

                // Duplicate names are only logged here. The loop further down marks the extra
                // columns for deletion.
                if (valueList.Columns.GroupBy(x => x.ColumnName).Any(x => x.Count() > 1))
                {
                    _log.ErrorFormatOrConsole( "Es gibt mehrere Spalten mit dem gleichen Namen");
                }

                if (valueList.ValueListDescription.ValueListColumnDescriptions.GroupBy(x => x.ColumnName).Any(x => x.Count() > 1))
                {
                    _log.ErrorFormatOrConsole("Es gibt mehrere Spalten in ValueListColumnDescriptions mit dem gleichen Namen");
                }

                foreach (var columnDesc in valueList.ValueListDescription.ValueListColumnDescriptions)
                {
                    bool descInValueListFound = false;
                    foreach (var column in valueList.Columns)
                    {
                        if (column.ColumnName == columnDesc.ColumnName)
                        {
                            descInValueListFound = true;
                            break;
                        }
                    }

                    if (descInValueListFound == false)
                    {
                        var newColumn = new ValueListColumn() { ColumnName = columnDesc.ColumnName};
                        newColumn.State = ValueListElementDataState.New;
                        valueList.Columns.Add(newColumn);
                        hasChanges = true;
                    }
                }

                foreach (var valueListColumn in valueList.Columns)
                {
                    bool foundInDesc = false;
                    foreach (var columnDesc in valueList.ValueListDescription.ValueListColumnDescriptions)
                    {
                        if (valueListColumn.ColumnName == columnDesc.ColumnName)
                        {
                            foundInDesc = true;
                            break;
                        }
                    }

                    if (foundInDesc == false)
                    {
                        _log.WarnFormatOrConsole(valueListColumn.ColumnName + " is missing");
                        valueListColumn.State = ValueListElementDataState.Delete;
                        hasChanges = true;
                    }
                }

                // Going through columns by ascending ColIndex keeps the first one. With "Key" at 0
                // and 3, visiting 0 marks 3 as Delete, and 3 is skipped when its own turn comes.
                var sortedColumns = valueList.Columns.OrderBy(x => x.ColIndex).ToList();
                foreach (var valueListColumn in sortedColumns)
                {
                    if (valueListColumn.State != ValueListElementDataState.Delete)
                    {
                        var duplicateColumnsWithOtherIndex = sortedColumns.Where(x => x.ColumnName == valueListColumn.ColumnName && x.ColIndex != valueListColumn.ColIndex).ToList();
                        if (duplicateColumnsWithOtherIndex.Count > 0)
                        {
                            foreach (var duplicateColumnsWithOtherIndexValueListColumn in duplicateColumnsWithOtherIndex)
                            {
                                _log.Warn($"Mark {valueList.Name}.{duplicateColumnsWithOtherIndexValueListColumn} for Deletion");

                                duplicateColumnsWithOtherIndexValueListColumn.State = ValueListElementDataState.Delete;
                            }
                            hasChanges = true;
                        }
                    }
                }


                if (hasChanges)
                    Update(valueList);
            }
        }

        /// <summary>
        /// Before export, every field value and line item cell that holds an IValueRow gets its
        /// Text set from that row. Entries without a value, and rows that give no text, keep their
        /// current Text.
        /// </summary>
        public void SetTextValuesInRecognitionContainerBeforeExport(DocumentContainer container)
        {
            if (container != null && container.FieldCollection != null)
            {
                foreach (var pair in container.FieldCollection)
                {
                    if (pair.Value == null)
                        continue;

                    if (pair.Value.InternalValue == null)
                        continue;

                    object v = pair.Value.InternalValue;

                    if (v is IValueRow)
                    {
                        var text = GetTextFromValueRow(v);
                        if (!string.IsNullOrEmpty(text))
                        {
                            pair.Value.Text = text;
                        }
                    }
                }
            }

            if (container != null && container.LineItemData != null)
            {
                foreach (var groupPair in container.LineItemData)
                {
                    if (groupPair.Value == null)
                        continue;

                    foreach (var lineItem in groupPair.Value.Rows)
                    {
                        if (lineItem == null)
                            continue;

                        foreach (var lineItemDataCell in lineItem.LinkedDataCells)
                        {
                            if (lineItemDataCell == null)
                                continue;

                            if (lineItemDataCell.InternalValue == null)
                                continue;

                            object v = lineItemDataCell.InternalValue;

                            if (v is IValueRow)
                            {
                                var text = GetTextFromValueRow(v);
                                if (!string.IsNullOrEmpty(text))
                                {
                                    lineItemDataCell.Text = text;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Prefers the row's Key, then its Value as a string. It returns null when both are
        /// missing, or when the input is not an IValueRow.
        /// </summary>
        private static string GetTextFromValueRow(object internalValue)
        {
            string returnValue = null;
            var valueRow = internalValue as IValueRow;
            if (valueRow != null)
            {
                if (!string.IsNullOrEmpty(valueRow.Key))
                {
                    returnValue = valueRow.Key;
                }
                else if (valueRow.Value != null)
                {
                    returnValue = valueRow.Value?.ToString() ?? "";
                }
            }

            return returnValue;
        }

        public IValueList GetValueList(int listId)
        {
            return GetValueListInternal(listId);
        }

        /// <summary>
        /// Passes both flags on to GetValueListInternal. tryNotToReloadCache returns any cached
        /// list with columns without checking for changes.
        /// </summary>
        public IValueList GetValueList(int listId, bool tryNotToReloadCache, bool doNotLoadRows)
        {
            return GetValueListInternal(listId, tryNotToReloadCache, doNotLoadRows);
        }

        public IValueRow GetDefaultTaxRateKey(Profile profile, decimal taxRate, Field taxKeyField, int clientId)
        {
            return GetDefaultTaxRateKeyValueRow(profile, taxRate, taxKeyField, clientId);
        }

        /// <summary>
        /// Returns the default tax key row for a rate. When clientId is below 1, it throws unless
        /// the profile allows working without clients or has client recognition enabled. Setting
        /// names are tried in this order: Default_TaxKey_{client ExternalNumber}_{rate}, then
        /// Default_TaxKey_{clientId}_{rate}, then Default_TaxKey_{rate}. The first non-blank value
        /// is looked up as a key in the field's lists. The method returns null when there is no
        /// setting, no matching row, no field, or no profile.
        /// </summary>
        public IValueRow GetDefaultTaxRateKeyValueRow(Profile profile, decimal taxRate, Field taxKeyField, int clientId)
        {
            if (clientId < 1)
            {
                if (!profile.GetCustomSettingValue(ProfileCustomSettingConstants.CanUseCaptureThisWithoutClients, true))
                {
                    if (!profile.GetCustomSettingValue(ProfileCustomSettingConstants.EnableClientRecognition, false))
                    {
                        throw new OperationCanceledException("Client is null");
                    }
                }
            }

            if (taxKeyField == null) return null;

            if (profile == null) return null;

            string defaultKey = string.Empty;
            if (profile.CustomSettings != null)
            {
                // Brings the rate to percent: 1900 becomes 19, and 0.07 becomes 7. Exactly 100, 0,
                // values from 1 to 100, and negative values are not changed.
                if (taxRate > (decimal)100)
                {
                    taxRate /= 100.0m;
                }
                else if (taxRate > 0 && taxRate < 1)
                {
                    taxRate *= 100.0m;
                }

                // The rate is formatted with the "n" format of culture 1031. Setting names must
                // use that same text for the lookup to find them.
                var taxRateAsString = taxRate.ToString("n", new CultureInfo(1031));

                if (clientId > 0)
                {
                    var clientService = ServiceFactory.Get<IClientService>();
                    var client = clientService.Get(clientId);
                    if (client != null)
                    {
                        var companyOrgKey = client.ExternalNumber;
                        var defaultKeyKey = ProfileCustomSettingConstants.Default_TaxKey + "_" + companyOrgKey + "_" + taxRateAsString;
                        defaultKey = profile.GetCustomSettingValue(defaultKeyKey, defaultKey);
                        if (string.IsNullOrWhiteSpace(defaultKey))
                        {
                            defaultKeyKey = ProfileCustomSettingConstants.Default_TaxKey + "_" + clientId.ToString() + "_" + taxRateAsString;
                            defaultKey = profile.GetCustomSettingValue(defaultKeyKey, defaultKey);
                        }
                    }
                    else
                    {
                        _log.Error($"Can not find Client by Id: {clientId}");
                    }
                }

                if (string.IsNullOrWhiteSpace(defaultKey))
                {
                    var defaultKeyKey = ProfileCustomSettingConstants.Default_TaxKey + "_" + taxRateAsString;
                    defaultKey = profile.GetCustomSettingValue(defaultKeyKey, defaultKey);
                }
            }

            if (!string.IsNullOrWhiteSpace(defaultKey))
            {
                // Uses the cached search caches without reload checks (ignoreCacheReloading true).
                // It searches all lists of the field for the key, for the given client.
                var cacheList = CreateDatabaseSearchCache(taxKeyField.ValueLists, true);
                var taxKeyRow = cacheList.GetEntryByKey(defaultKey, clientId);
                if (taxKeyRow != null)
                {
                    _log.DebugFormat("Use {0} as Default TaxRateKey for ClientId: {1}", taxKeyRow, clientId);
                    return taxKeyRow;
                }
                else
                {
                    _log.WarnFormat("Can Not find Entry for Default TaxRateKey {0} at ClientId: {1}", defaultKey, clientId);
                }
            }
            else
            {
                _log.DebugFormat("No Default TaxRateKey for ClientId: {0}", clientId);
            }

            return null;
        }

        /// <summary>
        /// Returns "EUR" for the field type "CurrencyUnit", and an empty string for everything
        /// else.
        /// </summary>
        public string GetDefaultKeyForFieldType(string internalNameOfFieldtype, string fieldname)
        {
            string result;
            if (internalNameOfFieldtype == "TaxRateKey")
            {
                result = "";
            }
            else if (internalNameOfFieldtype == "CurrencyUnit")
            {
                result = "EUR";
            }
            else
            {
                result = "";
            }

            return result;
        }

        /// <summary>
        /// Only for internal lists: all value rows are deleted in one commit, then the normalized
        /// values table is deleted. Database lists are not touched.
        /// </summary>
        public void DeleteRowsForValueList(IValueList list)
        {
            bool useInternalTable = !IsDatabaseList((ValueList)list);
            if (useInternalTable)
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.Update))
                {
                    var valueListRepo = RepositoryFactory.Get<IValueListRepository>(uow);

                    valueListRepo.DeleteListValues((ValueList)list);
                    uow.Commit();
                }

                var normalizedService = ServiceFactory.Get<IValueListNormalizedValuesService>();
                normalizedService.DeleteNormalizedValuesTable(list);
            }
        }

        /// <summary>
        /// Only for internal lists: deletes the value rows of one client in one commit. Database
        /// lists are not touched.
        /// </summary>
        public void DeleteRowsForValueList(IValueList list, int clientId)
        {
            bool useInternalTable = !IsDatabaseList((ValueList)list);
            if (useInternalTable)
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.Update))
                {
                    var valueListRepo = RepositoryFactory.Get<IValueListRepository>(uow);

                    valueListRepo.DeleteListValuesForClient(list, clientId);
                    uow.Commit();
                }
            }
        }

        /// <summary>
        /// Works inside the caller's unit of work, which is passed as object and cast to
        /// IUnitOfWork. There is no commit here, so the caller owns the transaction.
        /// </summary>
        public ValueListRow GetValueListRow(string key, string masterDataGroup, int clientId, string value, string masterDataColumnName, string keyColumnName
            , string valueColumnName, bool checkKeyAndValueForSelection, List<ValueListColumn> columns, int listId, object uow
            , ValueListRow.ValueListRowGroupLoadType groupLoadType = ValueListRow.ValueListRowGroupLoadType.All
            )
        {
            var valueListRepo = RepositoryFactory.Get<IValueListRepository>((IUnitOfWork)uow);
            return valueListRepo.GetValueListRow(key, masterDataGroup, clientId, value, masterDataColumnName, keyColumnName, valueColumnName, checkKeyAndValueForSelection, columns,
                listId, groupLoadType);
        }

        /// <summary>
        /// Returns the repository's result for this list, client and key column, read in its own
        /// unit of work. Errors are logged and rethrown.
        /// </summary>
        public List<string> GetKeysFromDatabaseForClient(int valueListId, int clientId, string keyColumnName
            , ValueListRow.ValueListRowGroupLoadType groupLoadType = ValueListRow.ValueListRowGroupLoadType.All
            )
        {
            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.Update))
                {
                    var valueListRepository = RepositoryFactory.Get<IValueListRepository>(uow);
                    var listIds = valueListRepository.GetIdsFromDatabaseForClient(valueListId, clientId, keyColumnName, groupLoadType);
                    uow.Commit();
                    return listIds;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Deletes the normalized values for the keys first, then the value rows, and commits once.
        /// </summary>
        public void DeleteRowsForValueListByIndex(int valueListId, string[] keysToDelete, string keyColumnName, int clientId)
        {
            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.Update))
                {
                    var valueListRepository = RepositoryFactory.Get<IValueListRepository>(uow);
                    var valueListNormalizedValuesService = ServiceFactory.Get<IValueListNormalizedValuesService>();
                    valueListNormalizedValuesService.DeleteNormalizedValues(valueListId, keysToDelete, keyColumnName, clientId);
                    valueListRepository.DeleteRowsForValueListByKeysAndClientId(valueListId, keysToDelete, keyColumnName, clientId);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Returns the number of rows the repository deleted as non-global for the list.
        /// </summary>
        public int DeleteNonGlobalRowsForValueList(int valueListId)
        {
            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.Update))
                {
                    var valueListRepository = RepositoryFactory.Get<IValueListRepository>(uow);
                    var rowsAffected = valueListRepository.DeleteNonGlobalRowsForValueList(valueListId);
                    uow.Commit();
                    return rowsAffected;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// The repository drops and recreates the list's grouping stored procedure in one committed
        /// unit of work.
        /// </summary>
        public void DropCreateValueListGroupStoredProcedure(int valueListId)
        {
            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.Update))
                {
                    var valueListRepository = RepositoryFactory.Get<IValueListRepository>(uow);
                    valueListRepository.DropCreateValueListGroupStoredProcedure(valueListId);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Returns the repository's count of duplicate keys deleted.
        /// </summary>
        public int DeleteDuplicateKeys(ValueList valueListToSync)
        {
            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.Update))
                {
                    var valueListRepository = RepositoryFactory.Get<IValueListRepository>(uow);
                    var duplicateCount = valueListRepository.DeleteDuplicateKeys(valueListToSync);
                    uow.Commit();

                    return duplicateCount;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Same deletion as DeleteRowsForValueListByIndex, but with butNotLastRow set, and without
        /// deleting normalized values.
        /// </summary>
        public void DeleteRowsForValueListByIndexButNotLastRow(int valueListId, string[] keysToDelete, string keyColumnName, int clientId)
        {
            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.Update))
                {
                    var valueListRepository = RepositoryFactory.Get<IValueListRepository>(uow);
                    valueListRepository.DeleteRowsForValueListByKeysAndClientId(valueListId, keysToDelete, keyColumnName, clientId, butNotLastRow: true);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }
        /// <summary>
        /// Builds group rows for a grouped list. Member rows are grouped by the string values of
        /// their UseForGroup columns. Each group gets an existing or new group row. On it, the key
        /// column holds the group's Id, and each other column holds up to ten distinct member
        /// values joined with ", ". Members are then linked to the group and empty groups are
        /// deleted, all in one committed unit of work. The method logs and returns without doing
        /// anything when the list is not grouped, has no columns, or has no group columns.
        /// </summary>
        public void CreateGroupedValueList(IValueList valueList)
        {
            if (valueList == null)
            {
                throw new ArgumentNullException(nameof(valueList));
            }

            if (!valueList.IsGroupedValueList)
            {
                var message = $"Valuelist is not set to be grouped. {valueList.Displayname} (value_{valueList.Id}))";
                _log.Error(message);
                return;
            }

            if (valueList.Columns?.Count <= 0)
            {
                var message = $"No columns found for {valueList.Displayname} (value_{valueList.Id}))";
                _log.Error(message);
                return;
            }

            // Group column positions come from descriptions with UseForGroup set, looked up by
            // name.
            var groupColumnIndices = valueList.ValueListDescription.ValueListColumnDescriptions
                .Where(x => x.UseForGroup)
                .Select(x => valueList.GetColumnIndex(x.ColumnName)).ToList();
            if (!groupColumnIndices.Any())
            {
                var message = $"No columns found to group on for {valueList.Displayname} (value_{valueList.Id}))";
                _log.Error(message);
                return;
            }

            var keyColumnName = valueList.GetKeyColumnName();
            var keyColumnIndex = valueList.GetColumnIndex(keyColumnName);
            // Value columns are every described column that is neither the key nor a group column.
            // Their text is collected into the group row.
            var valueColumnIndices = valueList.ValueListDescription.ValueListColumnDescriptions
                .Where(x => !x.ColumnName.Equals(keyColumnName) && !x.UseForGroup).Select(x => valueList.GetColumnIndex(x.ColumnName)).ToList();

            _log.Info($"Create grouping for valuelist {valueList.Displayname} (value_{valueList.Id}))");

            var stopWatch = Stopwatch.StartNew();
            using (var uow = CreateUnitOfWork(UnitOfWorkType.Update))
            {
                var innerStopWatch = Stopwatch.StartNew();
                var valueListRepository = RepositoryFactory.Get<IValueListRepository>(uow);

                _log.Info($"Load rows...");
                var valueListService = Kernel.Instance.Get<IValueListServiceTemp>();
                // Existing group rows, and separately the member rows, loaded by the two load
                // modes of the value list service.
                var valueListRowsOuter = valueListService.LoadRows(valueList, ValueListRow.ValueListRowGroupLoadType.ReplaceGrouped);
                var valueListRowInner = valueListService.LoadRows(valueList, ValueListRow.ValueListRowGroupLoadType.GroupedRowsOnly);

                _log.Info($"Group rows...");
                var groupRowEqualityComparer = new ValueListRowEqualityComparerByColumnValues(groupColumnIndices);
                // Rows count as the same group when all group columns match as strings, with null
                // treated as "". See ValueListRowEqualityComparerByColumnValues.
                var listRowGroups = valueListRowInner.GroupBy(x => x, groupRowEqualityComparer).ToList();

                _log.Info($"Save groups...");
                var groupCount = 0;
                foreach (var listRowGroup in listRowGroups)
                {
                    var keyGroupRow = listRowGroup.Key;
                    // Reuses a stored group row with the same group values, found by a linear
                    // search for each group.
                    var valueListRowGroup = valueListRowsOuter.FirstOrDefault(x => groupRowEqualityComparer.Equals(x, keyGroupRow));
                    if (valueListRowGroup == null)
                    {
                        valueListRowGroup = new ValueListRow();
                        valueListRowGroup.IsGroup = true;
                        // A new group row copies the group column values from the group's first
                        // member, and leaves every other column null.
                        foreach (var columnIndex in keyGroupRow.Values.Keys)
                        {
                            if (groupColumnIndices.Contains(columnIndex))
                            {
                                var value = keyGroupRow.Values[columnIndex];
                                valueListRowGroup.Values.Add(columnIndex, value);
                            }
                            else
                            {
                                valueListRowGroup.Values.Add(columnIndex, null);
                            }
                        }

                        // create empty row that will be updated later
                        void InsertValueListRow(ValueListRow valueListRow)
                        {
                            valueListRow.State = ValueListElementDataState.New;
                            valueListRepository.InsertListValue(valueListRow, valueList);
                            valueListRow.State = ValueListElementDataState.UnChanged;
                        }

                        // Inserted right away so the row has an Id. The next two lines need it to
                        // set the key column to the Id as text and GroupId to the same Id. The
                        // aggregated values are written by the update further down.
                        InsertValueListRow(valueListRowGroup);
                        valueListRowGroup.Values[keyColumnIndex] = valueListRowGroup.Id.ToString();
                        valueListRowGroup.GroupId = valueListRowGroup.Id;
                    }

                    var columnValuesByIndex = new Dictionary<int, List<string>>();
                    var columnIndicesWithMaxCountReached = new List<int>();
                    // Runs one task per value column. The shared dictionary, the group and the
                    // list of capped columns are guarded by locks. Each task fills only its own
                    // values list, so that list needs no lock.
                    Parallel.ForEach(valueColumnIndices, columnIndex =>
                    {
                        List<string> columnValues;
                        lock (columnValuesByIndex)
                        {
                            if (!columnValuesByIndex.TryGetValue(columnIndex, out columnValues))
                            {
                                columnValues = new List<string>();
                                columnValuesByIndex.Add(columnIndex, columnValues);
                            }
                        }

                        ValueListRow[] orderedGroupRows;
                        lock (listRowGroup)
                        {
                            // Member values are sorted as strings before collecting, so the kept
                            // values are the first ones in sort order.
                            orderedGroupRows = listRowGroup.OrderBy(x => x.Values[columnIndex]?.ToString() ?? "").ToArray();
                        }

                        foreach (var listRow in orderedGroupRows)
                        {
                            var columnValue = listRow.Values[columnIndex]?.ToString() ?? "";
                            // Empty values and repeats are skipped, so only distinct non-empty
                            // values are counted.
                            if (string.IsNullOrEmpty(columnValue) || columnValues.Contains(columnValue))
                            {
                                continue;
                            }

                            // Keeps at most ten values. When an eleventh distinct value shows up,
                            // the column is marked as capped and collecting stops. With twelve
                            // distinct values, the first ten are kept and " ..." is added later.
                            if (columnValues.Count < 10)
                            {
                                columnValues.Add(columnValue);
                            }
                            else
                            {
                                lock (columnIndicesWithMaxCountReached)
                                {
                                    columnIndicesWithMaxCountReached.Add(columnIndex);
                                }

                                break;
                            }
                        }
                    });

                    // Reserves room for the " ..." suffix, so a shortened value still fits within
                    // MaxBytesForIndexedColumns.
                    var minTriggerSize = " ...".GetByteLength();
                    foreach (var columnIndexWithValues in columnValuesByIndex.Where(x => x.Value.Count > 0))
                    {
                        var columnIndex = columnIndexWithValues.Key;
                        var columnValue = string.Join(", ", columnIndexWithValues.Value);
                        // Measured in UTF-16. If the suffix counts 8 bytes, text over 792 bytes
                        // (396 characters) is cut to that size and given " ...". Otherwise the
                        // suffix is added only when the ten-value cap was hit.
                        if (columnValue.GetByteLength(Encoding.Unicode) > MaxBytesForIndexedColumns - minTriggerSize)
                        {
                            columnValue = columnValue.TrimToMaxBytes(MaxBytesForIndexedColumns - minTriggerSize, Encoding.Unicode) + " ...";
                        }
                        else if (columnIndicesWithMaxCountReached.Contains(columnIndex))
                        {
                            columnValue += " ...";
                        }
                        valueListRowGroup.Values[columnIndex] = columnValue;
                    }

                    void UpdateValueListRow(ValueListRow valueListRow)
                    {
                        valueListRow.State = ValueListElementDataState.Changed;
                        valueListRepository.UpdateListValue(valueListRow, valueList);
                        valueListRow.State = ValueListElementDataState.UnChanged;
                    }

                    // Writes the aggregated column values and the key to the stored group row.
                    UpdateValueListRow(valueListRowGroup);

                    var groupIndexValues = new Dictionary<int, object>();
                    foreach (var index in groupColumnIndices)
                    {
                        var value = valueListRowGroup.Values[index];
                        groupIndexValues.Add(index, value);
                    }

                    // Gives the group's values in its group columns to the repository, together
                    // with the group row's Id, to link the members.
                    valueListRepository.SetGroupId(valueList, valueListRowGroup.Id, groupIndexValues);

                    groupCount += 1;
                    // Logs every 50 groups and after the last one.
                    if (groupCount % 50 == 0 || groupCount == listRowGroups.Count)
                    {
                        _log.Info($"{groupCount} of {listRowGroups.Count} groups created for valuelist {valueList.Displayname} (value_{valueList.Id}))");
                    }
                }

                _log.Info($"Create groups took {innerStopWatch.Elapsed.Minutes} minutes, {innerStopWatch.Elapsed.Seconds} seconds");
                innerStopWatch.Restart();

                _log.Info($"Delete empty groups...");
                // Runs once after all groups are saved, in the same unit of work.
                valueListRepository.DeleteEmptyGroups(valueList);

                innerStopWatch.Stop();
                _log.Info($"Delete empty groups took {innerStopWatch.Elapsed.Minutes} minutes, {innerStopWatch.Elapsed.Seconds} seconds");
                // The only commit, so the whole grouping is saved together.
                uow.Commit();
            }

            stopWatch.Stop();
            _log.Info($"Total executiontime {stopWatch.Elapsed.Minutes} minutes, {stopWatch.Elapsed.Seconds} seconds");
        }

        private bool CheckValueListLookupRuleMigrationPostingAccount(IValueList valueList, CreateGroupSpProofResult proofResult, List<int> groupColumnIndices)
        {
            if (proofResult == CreateGroupSpProofResult.GroupReferencesAreWrong)
            {
                var fieldService = Kernel.Instance.Get<IFieldService>();
                var postingAccountField = fieldService.GetFieldByInternalName("PostingAccount");

                if (postingAccountField.ValueListIds != null && valueList.IsGroupedValueList && groupColumnIndices.Count == 1 && postingAccountField.ValueListIds.Contains(valueList.Id))
                {
                    var column = valueList.Columns.FirstOrDefault(x => x.ColumnIndex == groupColumnIndices.First())?.ColumnName;

                    if (column != null && column.Equals("value", StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private string GetValueListGroupIdbyValue(string value, IValueList valueList)
        {
            var valueListService = Kernel.Instance.Get<ValueListService>();
            var cache = valueListService.CreateDatabaseSearchCache(valueList);
            cache.ValueListRowGroupLoadType = ValueListRow.ValueListRowGroupLoadType.ReplaceGrouped;
            var valueRows = cache.GetByColumnValue("Value", value, new List<int>());
            if (valueRows.Count == 1)
            {
                var valueRow = valueRows.FirstOrDefault();
                if (valueRow != null)
                    return valueRow.Id;

            }
            return value;
        }


        public string CreateValueListGroupStoredProcedureStatement(int valueListId, List<int> groupColumnIndices, List<int> valueColumnIndices, int keyColumnIndex)
        {
            var sb = new StringBuilder();
            var tableName = $"Value_{valueListId}";
            var groupColumnNames = new List<string>();
            var valueColumnNames = new List<string>();

            foreach (var groupColumnIndex in groupColumnIndices)
            {
                // Group indexes [1, 3] give the columns "Value1,Value3" and the cursor variables
                // "@Value1,@Value3".
                var groupColumnName = $"Value{groupColumnIndex}";
                groupColumnNames.Add(groupColumnName);
            }

            var groupColumns = string.Join(",", groupColumnNames);
            var groupCursorParameters = string.Join(",", groupColumnNames.Select(x => "@" + x));

            foreach (var valueColumnIndex in valueColumnIndices)
            {
                var valueColumnName = $"Value{valueColumnIndex}";
                valueColumnNames.Add(valueColumnName);
            }

            sb.AppendLine($"CREATE PROCEDURE [dbo].[sp_Create_{tableName}_Groups] ");
            sb.AppendLine("(");
            sb.AppendLine("@checkIdx BIT = 0");
            sb.AppendLine(", @groupColumnIndices IntTableType READONLY");
            sb.AppendLine(", @valueColumnIndices IntTableType READONLY");
            sb.AppendLine(", @keyColumnIndex INT = 0)");
            sb.AppendLine("");
            sb.AppendLine("");
            sb.AppendLine("");
            sb.AppendLine("");
            sb.AppendLine("AS");
            sb.AppendLine("BEGIN");
            sb.AppendLine("");
            sb.AppendLine("IF @checkIdx = 1");
            sb.AppendLine("BEGIN");
            sb.AppendLine($"DECLARE @groupColumnIndexTable IntTableType");
            sb.AppendLine($"DECLARE @valueColumnIndexTable IntTableType");
            sb.AppendLine($"DECLARE @idxKeyColumn INT");

            sb.AppendLine();

            // The key index is built into the procedure, so the check can compare it with the
            // @keyColumnIndex argument.
            sb.AppendLine($"SET @idxKeyColumn = {keyColumnIndex}");

            sb.AppendLine();

            sb.AppendLine($"INSERT @groupColumnIndexTable (intValue)");
            sb.AppendLine($"VALUES");
            sb.Append($"(");
            // Builds a VALUES list: indexes [1, 3] become "(1),(3)".
            sb.Append(string.Join("),(", groupColumnIndices));
            sb.Append($")");

            sb.AppendLine();

            sb.AppendLine($"INSERT @valueColumnIndexTable (intValue)");
            sb.AppendLine($"VALUES");
            sb.Append($"(");
            sb.Append(string.Join("),(", valueColumnIndices));
            sb.Append($")");

            sb.AppendLine();

            sb.AppendLine($"DECLARE @groupColumnIndexCount INT");
            sb.AppendLine($"DECLARE @groupColumnIndexEqualCount INT");

            sb.AppendLine();

            sb.AppendLine($"SELECT @groupColumnIndexCount = COUNT(*) FROM @groupColumnIndexTable");

            sb.AppendLine();

            // Counts the rows of a RIGHT JOIN between the built-in and the passed index tables, to
            // compare with the built-in count.
            sb.AppendLine($"SELECT @groupColumnIndexEqualCount = COUNT(*) FROM @groupColumnIndexTable ORG RIGHT JOIN @groupColumnIndices AS SUB ON ORG.intValue = SUB.intValue");

            sb.AppendLine();

            sb.AppendLine($"DECLARE @valueColumnIndexCount INT");
            sb.AppendLine($"DECLARE @valueColumnIndexEqualCount INT");

            sb.AppendLine();

            sb.AppendLine($"SELECT @valueColumnIndexCount = COUNT(*) FROM @valueColumnIndexTable");

            sb.AppendLine();

            sb.AppendLine($"SELECT @valueColumnIndexEqualCount = COUNT(*) FROM @valueColumnIndexTable ORG RIGHT JOIN @valueColumnIndices AS SUB ON ORG.intValue = SUB.intValue");

            sb.AppendLine();

            // Bit flags: 4 when the group indexes differ, 2 when the value indexes differ, 1 when
            // the key index differs. A result of 6 means the group and value indexes both differ.
            sb.AppendLine($"DECLARE @result AS INT = 0                                    ");
            sb.AppendLine($"                                                              ");
            sb.AppendLine($"IF (@groupColumnIndexCount <> @groupColumnIndexEqualCount)    ");
            sb.AppendLine($"BEGIN                                                         ");
            sb.AppendLine($"    SET @result = @result + 4                                 ");
            sb.AppendLine($"END                                                           ");
            sb.AppendLine($"                                                              ");
            sb.AppendLine($"IF (@valueColumnIndexCount <> @valueColumnIndexEqualCount)    ");
            sb.AppendLine($"BEGIN                                                         ");
            sb.AppendLine($"    SET @result = @result + 2                                 ");
            sb.AppendLine($"END                                                           ");
            sb.AppendLine($"                                                              ");
            sb.AppendLine($"IF (@idxKeyColumn <> @keyColumnIndex)                         ");
            sb.AppendLine($"BEGIN                                                         ");
            sb.AppendLine($"    SET @result = @result + 1                                 ");
            sb.AppendLine($"END                                                           ");
            sb.AppendLine($"                                                              ");
            sb.AppendLine($"SELECT @result                                                ");
            sb.AppendLine();
            // After the check, the grouping part is skipped by jumping to the end.
            sb.AppendLine($"GOTO spEnd");
            sb.AppendLine($"END");
            sb.AppendLine();

            sb.AppendLine($"DECLARE @groupId INT");

            foreach (var groupColumnName in groupColumnNames)
            {
                // One variable per group column, filled by each cursor fetch.
                sb.AppendLine($"DECLARE @{groupColumnName} NVARCHAR(1000)");
            }

            sb.AppendLine("SET NOCOUNT ON");

            sb.AppendLine("DECLARE groupCursor CURSOR FAST_FORWARD READ_ONLY LOCAL FOR");
            sb.AppendLine("SELECT");
            sb.AppendLine(groupColumns);
            sb.AppendLine($"FROM {tableName}");
            // Only member rows (IsGroup = 0) produce group combinations.
            sb.AppendLine("WHERE IsGroup = 0 ");
            sb.AppendLine($"GROUP BY {groupColumns}");

            sb.AppendLine("OPEN groupCursor");
            sb.AppendLine($"FETCH NEXT FROM groupCursor ");
            sb.AppendLine($"INTO {groupCursorParameters}");
            sb.AppendLine("WHILE @@fetch_status = 0");
            sb.AppendLine("BEGIN");
            // Reset before each lookup, so that a combination without a group row is detected.
            sb.AppendLine("SET @groupId = NULL");
            sb.AppendLine("SELECT @groupId = Id");
            sb.AppendLine($"FROM {tableName}");
            sb.AppendLine("WHERE IsGroup = 1");

            foreach (var groupColumnName in groupColumnNames)
            {
                sb.AppendLine($"AND {groupColumnName} = @{groupColumnName}");
            }

            sb.AppendLine("IF (@groupId IS NULL)");
            sb.AppendLine("BEGIN");

            sb.AppendLine();

            sb.AppendLine($"INSERT {tableName} ({groupColumns}, IsGroup)");
            sb.AppendLine($"VALUES ({groupCursorParameters}, 1)");
            // Takes the Id of the group row just inserted.
            sb.AppendLine("SET @groupId = @@identity");
            sb.AppendLine();
            sb.AppendLine("END");

            sb.AppendLine();

            sb.AppendLine($"UPDATE {tableName}");
            sb.AppendLine("SET GroupId = @groupId");
            sb.AppendLine("WHERE IsGroup = 0");
            // Members that already have a GroupId keep it.
            sb.AppendLine("AND GroupId IS NULL");
            foreach (var groupColumnName in groupColumnNames)
            {
                sb.AppendLine($"AND {groupColumnName} = @{groupColumnName}");
            }

            sb.AppendLine();

            // ANSI_WARNINGS is off around the MERGE. It is turned on again after the MERGE and at
            // spEnd.
            sb.AppendLine("SET ANSI_WARNINGS OFF");
            sb.AppendLine($"MERGE {tableName} t USING (SELECT");
            sb.AppendLine($"        part1.GroupId");
            foreach (var valueColumnName in valueColumnNames)
            {
                // The STUFF over FOR XML PATH('') pattern joins the distinct member values. Values
                // A and B give ", A, B", and STUFF removes the first two characters to leave "A,
                // B". The result is cast to NVARCHAR(800).
                sb.AppendLine($"      , CAST( STUFF((SELECT DISTINCT");
                sb.AppendLine($"                ', ' + Part2.{valueColumnName}");
                sb.AppendLine($"            FROM {tableName} Part2");
                sb.AppendLine($"            WHERE part1.GroupId = Part2.GroupId");
                sb.AppendLine($"            FOR XML PATH (''))");
                sb.AppendLine($"        , 1, 2, '')  AS NVARCHAR(800))");
                sb.AppendLine($"        AS {valueColumnName}");
            }

            sb.AppendLine($"    FROM {tableName} Part1");
            sb.AppendLine($"    WHERE Part1.GroupId = @groupId");
            sb.AppendLine($"    AND Part1.IsGroup = 0");
            sb.AppendLine($"    GROUP BY Part1.GroupId) AS s");
            sb.AppendLine($"ON s.GroupId = t.Id");
            sb.AppendLine("WHEN MATCHED");
            sb.AppendLine("    THEN UPDATE");
            sb.AppendLine($"        SET");
            // The group row's key column gets the group Id, matching what CreateGroupedValueList
            // stores.
            sb.AppendLine($"          t.Value{keyColumnIndex} = s.GroupId");

            foreach (var valueColumnName in valueColumnNames)
            {
                sb.AppendLine($"          , t.{valueColumnName} = s.{valueColumnName}");
            }

            sb.AppendLine(";");

            sb.AppendLine();

            sb.AppendLine("-- ATTENTION >> above MERGE statement has to be terminated with semicolon --");

            sb.AppendLine("SET ANSI_WARNINGS ON");
            sb.AppendLine();

            sb.AppendLine($"FETCH NEXT FROM groupCursor ");
            sb.AppendLine($"INTO {groupCursorParameters}");
            sb.AppendLine("END");

            sb.AppendLine();

            sb.AppendLine("CLOSE groupCursor");
            sb.AppendLine("DEALLOCATE groupCursor");

            sb.AppendLine();

            // Deletes group rows that no member row references through GroupId.
            sb.AppendLine($"DELETE {tableName}");
            sb.AppendLine($"FROM {tableName}");
            sb.AppendLine($"LEFT JOIN {tableName} V");
            sb.AppendLine($"ON {tableName}.Id = V.GroupId");
            sb.AppendLine($"WHERE {tableName}.IsGroup = 1");
            sb.AppendLine($"AND V.Id IS NULL");

            sb.AppendLine();

            // Reached both through GOTO from the check and at the end of the grouping.
            sb.AppendLine("spEnd:");
            sb.AppendLine("SET ANSI_WARNINGS ON");

            sb.AppendLine();

            sb.AppendLine("END");

            var result = sb.ToString();
            return result;
        }

        /// <summary>
        /// Removes the grouping from the list through the repository, in one committed unit of
        /// work. Errors are logged and rethrown.
        /// </summary>
        public void RemoveGroupFromValueList(int valueListId)
        {
            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.Update))
                {
                    var valueListRepository = RepositoryFactory.Get<IValueListRepository>(uow);
                    valueListRepository.RemoveGroupFromValueList(valueListId);
                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Gives a real value row the current ColumnDisplaySettings of its list's search cache.
        /// Null rows, dummy rows, unknown list names and lists without a cache are left as they
        /// are.
        /// </summary>
        public void Refresh(ValueRow valueRow)
        {
            if (valueRow != null && !valueRow.IsDummy)
            {
                var valueList = this.GetValueListByName(valueRow.InternalNameOfValueList, true);
                if (valueList != null)
                {
                    var cache = CreateDatabaseSearchCache(valueList);
                    if (cache != null)
                        valueRow.ColumnDisplaySettings = cache.ColumnDisplaySettings;
                }
            }
        }

        /// <summary>
        /// Only internal lists have their indexes reorganized. Database lists are logged and
        /// otherwise skipped.
        /// </summary>
        public void ReorganizeIndices(ValueList list)
        {
            _log.InfoFormat("ReorganizeIndices for Valuelist: {0}", list.Name);
            try
            {
                bool useInternalTable = !IsDatabaseList(list);
                if (useInternalTable)
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.Update))
                    {
                        var valueListRepo = RepositoryFactory.Get<IValueListRepository>(uow);
                        valueListRepo.ReorganizeIndices(list);
                        uow.Commit();
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Rebuilds the shared full-text cache from the value lists used by non-virtual fields of
        /// active profiles. It does nothing within 300 seconds of the last rebuild, or when the
        /// last rebuild is newer than every profile, field and list change. A SQL error on one list
        /// is logged and that list is skipped. Other errors are collected, and the first one is
        /// thrown after the commit, wrapped in OperationCanceledException.
        /// </summary>
        public void InitializeFullTextSearchCache()
        {
            var now = DateTime.Now;
            // After a rebuild at time T, a call at T+200s returns at once, and a call at T+301s
            // goes on to the change check.
            if (FullTextSearchCache.LastInitDateTime.AddSeconds(300) > now)
            {
                return;
            }

            try
            {
                var exceptions = new List<Exception>();
                using (var uow = CreateUnitOfWork(UnitOfWorkType.Update))
                {
                    var valueListById = new Dictionary<int, IValueList>();
                    var profileService = ServiceFactory.Get<IProfileService>(uow);
                    var profiles = profileService.GetAllActiveProfiles();

                    _log.InfoFormatOrConsole("InitializeFullTextSearchCache");
                    var lastChangeOn = DateTime.MinValue;
                    foreach (var profile in profiles)
                    {
                        if (profile.LastChangeOn > lastChangeOn)
                            lastChangeOn = profile.LastChangeOn;

                        var fields = profileService.GetRelevantFieldsAndColumnsForProfile(profile);

                        foreach (var field in fields)
                        {
                            if (field.ValueLists != null && field.ValueLists.Any())
                            {
                                if (!field.IsVirtual)
                                {
                                    foreach (var valueList in field.ValueLists)
                                    {
                                        if (valueList.LastChangeOn > lastChangeOn)
                                            lastChangeOn = valueList.LastChangeOn;

                                        if (valueList.DateOfLocalCache > lastChangeOn)
                                            lastChangeOn = valueList.DateOfLocalCache;

                                        // Each list is loaded once, even when several fields use
                                        // it.
                                        if (!valueListById.ContainsKey(valueList.Id))
                                        {
                                            valueListById.Add(valueList.Id, valueList);
                                        }
                                    }

                                    if (field.LastChangeOn > lastChangeOn)
                                        lastChangeOn = field.LastChangeOn;
                                }
                            }
                        }
                    }

                    // Returns inside the using, so the unit of work is disposed without a commit.
                    // Only reads have been made at this point.
                    if (FullTextSearchCache.LastInitDateTime > lastChangeOn)
                    {
                        return;
                    }

                    var valueListRepo = RepositoryFactory.Get<IValueListRepository>(uow);
                    var stopwatch = Stopwatch.StartNew();

                    // The cache is cleared only once a rebuild has been decided.
                    FullTextSearchCache.Clear();

                    foreach (var valueList in valueListById.Values)
                    {
                        var debugMessage = $"Load {valueList.Name} {valueList.ListType} for FullTextSearchCache";
                        if (Environment.UserInteractive)
                        {
                            debugMessage.WriteLine4Debug(true);
                        }
                        _log.Info(debugMessage);

                        try
                        {
                            var valueListDescription = valueList.ValueListDescription;
                            if (valueListDescription == null)
                            {
                                _log.ErrorFormatOrConsole($"ValueList {valueList.Id}/{valueList.InternalName} has not ValueListDescription");
                                continue;
                            }

                            if (!FullTextSearchCache.CachesForValueLists.ContainsKey(valueList.Id))
                            {
                                FullTextSearchCache.CachesForValueLists.Add(valueList.Id, new TableCache(valueList.Name));
                            }
                            else
                            {
                                _log.InfoFormatOrConsole($"TableCache for {valueList.Id} already exists");
                                continue;
                            }

                            var tableCache = FullTextSearchCache.CachesForValueLists[valueList.Id];

                            // Keeps the cache's columns in line with the description: columns used
                            // for recognition are added, all others are removed.
                            foreach (var columnDescription in valueListDescription.ValueListColumnDescriptions)
                            {
                                var useColumnForRecongnition = columnDescription.UseColumnValueForRecognition(valueList);
                                var cacheHasColumn = tableCache.Columns.ContainsKey(columnDescription.ColumnName);
                                if (useColumnForRecongnition)
                                {
                                    if (!cacheHasColumn)
                                    {
                                        tableCache.Columns.Add(columnDescription.ColumnName, new ColumnCache(columnDescription.ColumnName));
                                    }
                                }
                                else
                                {
                                    if (!useColumnForRecongnition)
                                    {
                                        if (cacheHasColumn)
                                        {
                                            tableCache.Columns.Remove(columnDescription.ColumnName);
                                        }
                                    }
                                }
                            }

                            string tableName;

                            if (valueListDescription.UseDbConnection)
                            {
                                tableName = valueListDescription.DbTableName;
                            }
                            else
                            {
                                tableName = "Value_" + valueList.Id;
                            }

                            var keyColumnName = "";
                            var keyColumnType = "";
                            var selectFieldsAndColumnNames = new Dictionary<string, string>();

                            foreach (var valueListColumnDescription in valueListDescription.ValueListColumnDescriptions)
                            {
                                string tableFieldName;

                                // Internal lists read physical columns such as "Value2". External
                                // lists use the described column name as it is.
                                if (!valueListDescription.UseDbConnection)
                                {
                                    tableFieldName = "Value" + valueList.GetColumnIndex(valueListColumnDescription.ColumnName);
                                }
                                else
                                {
                                    tableFieldName = valueListColumnDescription.ColumnName;
                                }

                                // If several columns are of type Key, the last one wins.
                                // keyColumnType holds the described column name, while
                                // keyColumnName holds the table field.
                                if (valueListColumnDescription.ValueListColumnType == ValueListColumnType.Key)
                                {
                                    keyColumnName = tableFieldName;
                                    keyColumnType = valueListColumnDescription.ColumnName;
                                }

                                if (!valueListColumnDescription.UseColumnValueForRecognition(valueList))
                                    continue;

                                selectFieldsAndColumnNames.Add(valueListColumnDescription.ColumnName, tableFieldName);
                            }

                            // The cache is filled only when there is at least one recognition
                            // column and a key column.
                            if (selectFieldsAndColumnNames.Any())
                            {
                                if (!string.IsNullOrEmpty(keyColumnName))
                                {
                                    valueListRepo.FillFullTextCache(tableName, selectFieldsAndColumnNames, keyColumnName, keyColumnType, tableCache);
                                }
                            }
                        }
                        catch (SqlException sqlException)
                        {
                            var message = $"Error {sqlException.Message} on Load of {valueList.Name} {valueList.ListType} for FullTextSearchCache";
                            _log.Error(message);

                            // Ignore this valuelist and continue with the others
                            // to prevent application crash
                        }
                        catch (Exception e)
                        {
                            var exceptionInfo = e.Message;
                            if (exceptionInfo.Contains("ERROR at SQL"))
                            {
                                _log.Error(exceptionInfo);
                            }
                            else
                            {
                                _log.Error(e);
                                exceptions.Add(e);
                            }
                        }
                    }

                    // Set to the start time, so changes made during this rebuild make the next
                    // check run again.
                    FullTextSearchCache.LastInitDateTime = now;

                    var infoString = $"Loaded InitializeFullTextSearchCache.FullTextSearchCache in " + stopwatch.Elapsed.ConvertToHumanReadableTimeDuration();
                    if (Environment.UserInteractive)
                    {
                        infoString.WriteLine4Debug(true);
                    }
                    _log.Info(infoString);

                    uow.Commit();
                }

                if (exceptions.Any())
                {
                    var errorString = new OperationCanceledException($"Error for InitializeFullTextSearchCache => {exceptions.Count} Exceptions", exceptions.First());
                    throw errorString;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Looks through the lists of all mapped fields for lists with no Key column or with
        /// several. The out list names the affected fields as "DisplayName (InternalName)". The
        /// result is true when no list has a problem.
        /// </summary>
        public bool CheckForKeyColumnsByFields(out List<string> fieldNamesToCheck)
        {
            fieldNamesToCheck = new List<string>();
            var result = new CheckForKeyColumnsByFieldsResults();
            var fieldService = Kernel.Instance.Get<IFieldService>();
            var fields = fieldService.GetFields(InternalNameFieldMapper.GetAllInternalNames());
            foreach (var field in fields)
            {
                if (field == null || field.ValueLists == null || field.ValueLists.Count == 0) continue;
                CheckForKeyColumnsInFieldvalueLists(field, result);
            }

            var wasSuccessful = CreateCheckForKeyColumnsByFieldsResult(fieldNamesToCheck, result);
            return wasSuccessful;
        }

        /// <summary>
        /// Returns false and fills the names when any result exists. On a developer PC the details
        /// are also written to a text file in the app data folder.
        /// </summary>
        private static bool CreateCheckForKeyColumnsByFieldsResult(List<string> fieldNamesToCheck, CheckForKeyColumnsByFieldsResults result)
        {
            var wasSuccessful = true;
            if (result.Count > 0)
            {
                wasSuccessful = false;
                foreach (var checkForKeyColumnsByFieldsResult in result)
                {
                    fieldNamesToCheck.Add(checkForKeyColumnsByFieldsResult.Field.DisplayName + " (" + checkForKeyColumnsByFieldsResult.Field.InternalName + ")");
                }

                if (DebugTools.IsDeveloperPC())
                {
                    var path = Path.Combine(CaptureThisPathHelper.GetAppDataPath(), "ValuelistsWithNoOrMulipleKeyColumns.txt");
                    result.WriteToDisc(path);
                }
            }

            return wasSuccessful;
        }

        private void CheckForKeyColumnsInFieldvalueLists(Field field, CheckForKeyColumnsByFieldsResults result)
        {
            foreach (var valueList in field.ValueLists)
            {
                try
                {
                    // Only the exceptions matter here. A list without a description returns 0
                    // without an exception, so it is not reported.
                    var keyColumns = CheckValueListColumnDescriptionForKeyColumns(valueList.ValueListDescription?.ValueListColumnDescriptions);
                }
                catch (ValueListKeyColumnNotFoundException)
                {
                    result.UpSert(new CheckForKeyColumnsByFieldsResult(field, valueList));
                }
                catch (ValueListMultipleKeyColumnsFoundException multipleKeyColumnsFoundException)
                {
                    result.UpSert(new CheckForKeyColumnsByFieldsResult(field, valueList, multipleKeyColumnsFoundException.KeyColumnDescriptions));
                }
            }
        }


        /// <summary>
        /// Counts description columns of type Key. Null or empty input returns 0 without any check.
        /// With throwException set, zero Key columns throws ValueListKeyColumnNotFoundException,
        /// and two or more throw ValueListMultipleKeyColumnsFoundException listing them. Otherwise
        /// the count is returned.
        /// </summary>
        public int CheckValueListColumnDescriptionForKeyColumns(List<ValueListColumnDescription> valueListColumnDescriptions, bool throwException = true)
        {
            if (valueListColumnDescriptions == null || valueListColumnDescriptions.Count == 0)
            {
                return 0;
            }

            var valueListColumnsWithTypeKey = new List<ValueListColumnDescription>();
            foreach (var valueListColumn in valueListColumnDescriptions)
            {
                if (valueListColumn.ValueListColumnType == ValueListColumnType.Key)
                {
                    valueListColumnsWithTypeKey.Add(valueListColumn);
                }
            }

            Exception exceptionToThrow = null;
            if (valueListColumnsWithTypeKey.Count == 0)
            {
                exceptionToThrow = new ValueListKeyColumnNotFoundException();
            }

            if (valueListColumnsWithTypeKey.Count > 1)
            {
                exceptionToThrow = new ValueListMultipleKeyColumnsFoundException(valueListColumnsWithTypeKey);
            }

            if (throwException && exceptionToThrow != null)
            {
                throw exceptionToThrow;
            }

            return valueListColumnsWithTypeKey.Count;
        }

        /// <summary>
        /// Always ValueListColumnType.Key. The built-in descriptions use it for their key columns.
        /// </summary>
        private ValueListColumnType _valueListColumnTypeKey = ValueListColumnType.Key;

        /// <summary>
        /// Returns the length of a string in bytes.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <param name="encoding">The encoding.</param>
        /// <returns></returns>
        public static int GetByteLength(string input, Encoding encoding = null)
        {
            if (input == null)
            {
                return 0;
            }
            // Defaults to UTF-16, so "abc" counts 6 bytes. Null input returns 0.
            if (encoding == null)
            {
                encoding = Encoding.Unicode;
            }
            return encoding.GetByteCount(input);
        }

        private static readonly ILog _log = LogManager.GetLogger(typeof(ValueListService));

        /// <summary>
        /// Treats rows as equal when every listed column holds the same string, with null treated
        /// as "". The hash is the XOR of those strings' hashes, so equal rows always get equal
        /// hashes, which GroupBy relies on. Two null rows are equal, and a null row never equals a
        /// non-null one.
        /// </summary>
        private class ValueListRowEqualityComparerByColumnValues : IEqualityComparer<ValueListRow>
        {
            private readonly List<int> _columnIndices;

            public ValueListRowEqualityComparerByColumnValues(List<int> columnIndices)
            {
                _columnIndices = columnIndices ?? throw new ArgumentNullException(nameof(columnIndices));
            }

            public bool Equals(ValueListRow x, ValueListRow y)
            {
                if (x == null)
                {
                    return y == null;
                }

                if (y == null)
                {
                    return x == null;
                }

                foreach (var columnIndex in _columnIndices)
                {
                    var xValue = x.Values[columnIndex]?.ToString() ?? "";
                    var yValue = y.Values[columnIndex]?.ToString() ?? "";

                    if (xValue != yValue)
                    {
                        return false;
                    }
                }

                return true;
            }

            public int GetHashCode(ValueListRow obj)
            {
                var result = 0;
                foreach (var columnIndex in _columnIndices)
                {
                    result ^= (obj.Values[columnIndex]?.ToString() ?? "").GetHashCode();
                }

                return result;
            }
        }
    }
}
