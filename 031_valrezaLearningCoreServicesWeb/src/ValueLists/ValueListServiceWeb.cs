/*
 * Stores, caches and searches value lists (tables of named columns and rows) and keeps their
 * database records, value tables and two shared caches in step. Insert and Update write the list,
 * its column headers and its rows through one repository inside a transactional unit of work. They
 * act on each column or row according to its New, Modified or Deleted state, and lists backed by
 * an external database connection skip the value table. Reads go through InitCache, which reloads
 * every list when the cache decides the stored change time requires it, and GetValueListInternal,
 * which loads a missing list and then refreshes its search cache. The search cache is keyed by
 * client and list id, built by a web proxy, and rebuilt only after a cooldown and a repository
 * change check. Name-based lookups, tab-separated import, default lists for fields and swapping
 * value-row keys into exported field text all build on these paths.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using Ninject;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Data.IRepositories;
using valreza.Workflow.Core;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Data.IRepositories.CaptureCore;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.Learning.Domain.ValueObjects.Addresses.Interfaces;
using valreza.AF.Common.Configuration;
using valreza.Learning.Domain.ValueObjects.Clients;
using valreza.Learning.Domain.ValueObjects.Documents.Recognition;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.CaptureCore.ValueObjects;
using valreza.CaptureThis.Common.Recognition.LineItems;

namespace valreza.Learning.Core.Services.Web.ValueLists
{
    /// <summary>
    /// Every public read goes through the shared EntityCache, so any instance of this service sees
    /// the lists and search caches filled by the others; writes update that cache directly instead
    /// of waiting for a reload.
    /// </summary>
    public class ValueListServiceWeb : ServiceBase.ServiceBase, IValueListService
    {
        /// <summary>
        /// One logger for all instances; most catch blocks log the exception and rethrow it
        /// unchanged with throw, which keeps the stack trace. ImportValueList instead logs and
        /// returns null.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ValueListServiceWeb));

        /// <summary>
        /// Only lists that have not been stored yet are accepted; a positive Id is rejected with
        /// InvalidOperationException before any database work starts.
        /// </summary>
        public void Insert(IValueList list)
        {
            if (list == null) throw new ArgumentNullException("list");
            if (list.Id > 0) throw new InvalidOperationException("Diese Liste existiert bereits");
            try
            {
                // Decided before the unit of work opens: a database list keeps its rows in an
                // external database reached through its description, so no value table or column
                // headers are created here.
                bool isDatabaseList = IsDatabaseList((ValueList)list);

                // The transactional unit of work groups the list record, the headers, the value
                // table and the rows; Commit is reached only after all of them succeeded.
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.TransactionServiceCaptureCore))
                {
                    var valueListRepository = RepositoryFactory.Get<IValueListRepository>(uow);
                    // Inserted first because CreateTableForValueList passes list.Id to every
                    // column insert and uses it as the cache key.
                    valueListRepository.InsertValueList((ValueList)list);

                    if (!isDatabaseList)
                    {
                        // Besides creating the table, this drops columns and rows marked Deleted
                        // from the in-memory list and puts the list into the shared cache.
                        CreateTableForValueList((ValueList)list, uow, valueListRepository);
                    }

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                // Logged here and rethrown unchanged, so callers still receive the original
                // exception.
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Erstellt die Wertelistetabelle und den Header in der Datenbank
        /// </summary>
        private void CreateTableForValueList(ValueList list, IUnitOfWork uow, IValueListRepository valueListRepository)
        {
            // Positions of Deleted columns, and later of Deleted rows, are gathered first and
            // removed after each loop, so removals do not shift the positions the for loops are
            // still walking.
            List<int> indexesToDelete = new List<int>();

            //Header anlegen
            for (int i = 0; i < list.Columns.Count; i++)
            {
                // Deleted columns never reach the database; every other column gets a header
                // record and is set to Normal, so a later Update does not insert it again.
                if (list.Columns[i].State != ValueListElementDataState.Deleted)
                {
                    valueListRepository.InsertListColumn(list.Id, list.Columns[i]);
                    list.Columns[i].State = ValueListElementDataState.Normal;
                }
                else
                    indexesToDelete.Add(i);
            }

            //Die als Löschen markierten Spalten löschen
            indexesToDelete.Reverse();
            // Removed highest position first after the Reverse. With deleted columns at 1 and 3,
            // removing 3 and then 1 hits both; removing 1 first would move the old column 3 to
            // position 2 and RemoveAt(3) would take the wrong one.
            foreach (int index in indexesToDelete)
            {
                list.Columns.RemoveAt(index);
            }

            //Wertelistentabelle anlegen
            valueListRepository.CreateValueTable(list);

            //Liste der zu löschenden Indizes leeren
            indexesToDelete.Clear();

            // A list without rows gets only its headers and an empty table; the row loop and its
            // cleanup are skipped.
            if (list.Rows != null)
            {
                // A second repository from the same unit of work, so the row inserts join the same
                // transaction as the headers.
                IValueListRepository valueListRepo = RepositoryFactory.Get<IValueListRepository>(uow);

                for (int i = 0; i < list.Rows.Count; i++)
                {
                    if (list.Rows[i].State != ValueListElementDataState.Deleted)
                    {
                        // Unlike the columns, the row is set to Normal before it is inserted, so
                        // the stored row already carries the Normal state.
                        list.Rows[i].State = ValueListElementDataState.Normal;
                        valueListRepo.InsertListValue(list.Rows[i], list);
                    }
                    else
                        indexesToDelete.Add(i);
                }

                //Die als Löschen markierten Zeilen löschen
                indexesToDelete.Reverse();
                foreach (int index in indexesToDelete)
                {
                    list.Rows.RemoveAt(index);
                }
            }

            // AddOrReplace keys the list by its id, so a list created again under the same id
            // replaces the older cache entry.
            EntityCache.ValueLists.AddOrReplace(list.Id, list);

            indexesToDelete.Clear();
        }

        /// <summary>
        /// Applies the in-memory change states of the list to the database. It needs a positive Id,
        /// and it leaves every surviving column and row in the Normal state.
        /// </summary>
        public void Update(IValueList list)
        {
            if (list == null) throw new ArgumentNullException("list");
            // A list without a positive Id has no record to update; InsertOrUpdate sends such
            // lists to Insert.
            if (list.Id <= 0) throw new InvalidOperationException("Die Liste existiert nicht");
            try
            {
                ValueList tmp = (ValueList)list;
                bool isDatabaseList = IsDatabaseList(tmp);

                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.TransactionServiceCaptureCore))
                {
                    var valueListRepository = RepositoryFactory.Get<IValueListRepository>(uow);

                    // Database lists have no local headers or value table, so only their list
                    // record is updated at the end.
                    if (!isDatabaseList)
                    {
                        // A stored list whose value table is missing gets one now.
                        // CreateTableForValueList inserts its non-deleted columns and rows and
                        // sets them to Normal, so the loops below skip them.
                        if (!valueListRepository.ValueTableExists((ValueList)list))
                        {
                            CreateTableForValueList((ValueList)list, uow, valueListRepository);
                        }

                        //Alle Header bearbeiten/hinzufügen/löschen
                        if (tmp.Rows == null)
                        {
                            // Empty collections stand in for null ones, so the loops below simply
                            // run zero times.
                            tmp.Rows = new List<ValueListRow>();
                        }

                        if (list.Columns == null)
                        {
                            list.Columns = new List<ValueListColumn>();
                        }

                        // Deleted columns are gathered and removed only after both loops, so the
                        // for loop positions stay valid while it walks the list.
                        List<ValueListColumn> columnsToDelete = new List<ValueListColumn>();

                        for (int i = 0; i < list.Columns.Count; i++)
                        {
                            ValueListColumn column = list.Columns[i];

                            // A negative ColumnIndex means the column has no index yet. It must
                            // get one before a New column is added to the value table, which uses
                            // the index.
                            if (column.ColumnIndex < 0)
                            {
                                // The new index is one above the highest index in the list, and
                                // never below 0. Indexes 0, 1 and -1 give 2; a list whose only
                                // index is -1 gives 0. Each assignment is seen by the next
                                // unindexed column.
                                column.ColIndex = Math.Max(list.Columns.Max(x => x.ColumnIndex) + 1, 0);
                            }

                            // A New column needs both a header record and a physical column in the
                            // value table at its index; only then is it set to Normal.
                            if (column.State == ValueListElementDataState.New)
                            {
                                valueListRepository.InsertListColumn(list.Id, column);
                                valueListRepository.AddValueColumn(tmp, column.ColumnIndex);
                                column.State = ValueListElementDataState.Normal;
                            }
                            else if (column.State == ValueListElementDataState.Modified)
                            {
                                valueListRepository.UpdateListColumn(column);
                                column.State = ValueListElementDataState.Normal;
                            }
                            else if (column.State == ValueListElementDataState.Deleted)
                            {
                                // The header record and the table column are deleted now, while
                                // the object leaves the in-memory list only after the row loop.
                                columnsToDelete.Add(column);
                                valueListRepository.DeleteListColumn(column);
                                valueListRepository.DeleteValueColumn((ValueList)list, column.ColumnIndex);
                            }
                        }

                        //Alle Zeilen bearbeiten/hinzufügen/löschen
                        List<ValueListRow> rowsToDelete = new List<ValueListRow>();
                        for (int i = 0; i < ((ValueList)list).Rows.Count; i++)
                        {
                            ValueListRow row = ((ValueList)list).Rows[i];

                            // A row with Id -1 is inserted whatever its state says.
                            if (row.State == ValueListElementDataState.New || row.Id == -1)
                            {
                                valueListRepository.InsertListValue(row, (ValueList)list);
                                row.State = ValueListElementDataState.Normal;
                            }
                            else if (row.State == ValueListElementDataState.Modified)
                            {
                                valueListRepository.UpdateListValue(row, (ValueList)list);
                                row.State = ValueListElementDataState.Normal;
                            }
                            else if (row.State == ValueListElementDataState.Deleted)
                            {
                                // The database row is deleted now, and the in-memory row is
                                // removed after the loop.
                                valueListRepository.DeleteListValue(row, (ValueList)list);
                                rowsToDelete.Add(row);
                            }
                        }

                        // Removal is by object reference, so the rows collected above leave the
                        // list whatever their position.
                        foreach (ValueListRow rowToDelete in rowsToDelete)
                        {
                            ((ValueList)list).Rows.Remove(rowToDelete);
                        }

                        foreach (ValueListColumn columnToDelete in columnsToDelete)
                        {
                            list.Columns.Remove(columnToDelete);
                        }

                        columnsToDelete.Clear();
                        rowsToDelete.Clear();
                    }

                    // Runs for every list type, including database lists, after the headers and
                    // rows were written.
                    valueListRepository.UpateValueList((ValueList)list);
                    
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
        /// True only for a non-null list of type DatabaseTable whose description is set and has
        /// UseDbConnection; a missing description counts as a local list.
        /// </summary>
        private bool IsDatabaseList(ValueList list)
        {
            return (list != null && (list.ListType == ValueListType.Value.DatabaseTable && list.ValueListDescription != null && list.ValueListDescription.UseDbConnection));
        }

        /// <summary>
        /// Returns a list with non-null Columns and CachedRows, taking it from the shared cache
        /// when possible. Only when it loads from the repository does it refresh the search cache
        /// for the given client.
        /// </summary>
        private IValueList GetValueListInternal(int listId, int clientId = -1, bool ignoreCacheReloading = false)
        {
            if (listId <= 0) throw new ArgumentOutOfRangeException("listId", listId, "must be greater than 0");
            // Any client id below 1 becomes -1, the key used for the client-independent search
            // cache.
            if (clientId < 1) clientId = -1;

            IValueList list = null;
            bool loadList = false;

            // Loading happens when the id is not cached, or when the cached entry has no columns.
            if (!EntityCache.ValueLists.ContainsKey(listId))
            {
                loadList = true;
            }
            else
            {
                // The cached entry is cast to ValueList, so the cache is expected to hold only
                // ValueList objects.
                list = (ValueList)EntityCache.ValueLists[listId];
            }

            if (loadList || list.Columns == null)
            {
                try
                {
                    // A non-transactional unit of work is enough here, because this path only
                    // reads.
                    using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.ServiceCaptureCore))
                    {
                        var valueListRepository = RepositoryFactory.Get<IValueListRepository>(uow);
                        list = valueListRepository.GetValueList(listId);

                        if (list == null)
                        {
                            // A missing list ends in EntityNotFoundException, which the catch
                            // below logs and rethrows.
                            throw new EntityNotFoundException(string.Format("ValueList with Id: {0}", listId));
                        }

                        // The list is cached before the search cache is initialized, and
                        // InitSearchCache works on this same object.
                        EntityCache.ValueLists.AddOrReplace(listId, list);

                        // Reached only on a load, so a list that is already cached with columns
                        // keeps its search cache until some other path refreshes it.
                        InitSearchCache(list, clientId);

                        uow.Commit();
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    throw;
                }
            }

            // Callers and the cache get empty collections instead of null, even for a list that
            // was cached without them.
            if (list.Columns == null)
            {
                list.Columns = new List<ValueListColumn>();
            }

            if (list.CachedRows == null)
            {
                list.CachedRows = new List<ValueListRow>();
            }

            return list;
        }

        /// <summary>
        /// Compares the database state of a list with the cached search data for one client. The
        /// row count of the existing cache, or -1 when none is stored, goes to the repository
        /// together with the list's LastChangeOn and description.
        /// </summary>
        private bool MustReloadSearchCache(int listId, int clientId, IValueListRepository vauleListRepository, ValueList valueList)
        {
            bool mustReload;

            // -1 is passed when no search cache exists for this client and list, so no cached row
            // count is available.
            int rowCountToCheck = -1;

            ValueListClientKeyPair pair = new ValueListClientKeyPair(clientId, listId);
            if (EntityCache.ValueListSearchCache.ContainsKey(pair))
            {
                IDatabaseSearchCache cache = EntityCache.ValueListSearchCache[pair];
                rowCountToCheck = cache.RowCount;
            }

            mustReload = AnyChanges4ValueListToReload(clientId, rowCountToCheck, vauleListRepository, valueList);

            return mustReload;
        }

        /// <summary>
        /// Returns the repository's MustReloadValueList answer unchanged.
        /// </summary>
        private static bool AnyChanges4ValueListToReload(int clientId, int rowCountToCheck, IValueListRepository valueListRepository, ValueList valueList)
        {
            bool result = false;

            if (valueListRepository.MustReloadValueList(valueList.LastChangeOn, valueList.Id, valueList.ValueListDescription, rowCountToCheck, clientId))
            {
                result = true; // no need to check further
            }

            return result;
        }

        public List<IValueList> GetValueListsByClientId(int clientId)
        {
            // Client ids of 0 or below are rejected before the cache is touched.
            if (clientId <= 0)
            {
                throw new ArgumentNullException("clientId");
            }

            // Refreshes the cache when needed, so the filter runs over current lists.
            InitCache();

            // A new List is returned, so callers can add or remove entries without changing the
            // cache's collection.
            return new List<IValueList>(EntityCache.ValueLists.Values.Where(v => (v.ClientId == clientId)));
        }

        public IValueList GetValueListByClientIdAndType(int clientId, string type)
        {
            if (clientId <= 0)
            {
                throw new ArgumentNullException("clientId");
            }
            if (string.IsNullOrEmpty(type))
            {
                throw new ArgumentException("type");
            }

            InitCache();

            // Returns the first cached list of that client whose Type equals type, or null when
            // there is none.
            return EntityCache.ValueLists.Values.FirstOrDefault(v => v.ClientId == clientId && v.Type.Equals(type));
        }

        public IValueList GetValueListByNameAndType(string name, string type)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            if (string.IsNullOrEmpty(type))
            {
                throw new ArgumentException("type");
            }

            InitCache();

            // Name and type are compared with the string == operator, which is case-sensitive;
            // null is returned when no cached list matches.
            return EntityCache.ValueLists.Values.FirstOrDefault(v => v.Name == name && v.Type == type);
        }

        /// <summary>
        /// Initialisiert den Cache
        /// </summary>
        /// <param name="forceRefresh">Erzwingt das Neuladen des Caches</param>
        public void InitCache(bool forceRefresh = false)
        {
            // GetMaxLastChangeOnInDB is passed as a method, so reading the stored change time is
            // left to ShouldReloadCache. forceRefresh reloads everything in any case.
            if (forceRefresh || EntityCache.ValueLists.ShouldReloadCache(GetMaxLastChangeOnInDB))
            {
                LoadListsIntoCache();
            }
        }

        /// <summary>
        /// Decides whether the search cache of one list and client must be rebuilt. It reloads when
        /// no entry exists or the entry was never dated. It skips the database while the cooldown
        /// is running, and otherwise asks the repository for changes.
        /// </summary>
        private void InitSearchCache(IValueList valueList, int clientId)
        {
            ValueListClientKeyPair pair = new ValueListClientKeyPair(clientId, valueList.Id);

            var pSearchCache = EntityCache.ValueListSearchCache.TryGetValue(pair);
            bool reload;

            if (pSearchCache == null)
            {
                reload = true;
            }
            else
            {
                // DateOfCache at DateTime.MinValue means the cache was never filled, so it is
                // rebuilt without any change check.
                if (pSearchCache.DateOfCache == DateTime.MinValue)
                {
                    reload = true;
                }
                else
                {
                    if (!pSearchCache.IsDbCheckCooldDownExpired)
                    {
                        //Do not perform a Dbcheck at all
                        reload = false;
                    }
                    else
                    {
                        // With DateOfCache 10:00:00 and a cooldown of 60 seconds, no database
                        // check runs before 10:01:00; after that, MustReloadSearchCache decides.
                        if (pSearchCache.DateOfCache.AddSeconds(pSearchCache.DbCheckCoolDownInSeconds) > DateTime.Now)
                        {
                            //Do not perform a Dbcheck at all
                            reload = false;
                        }
                        else
                        { // check for changes
                            if (MustReloadSearchCache((ValueList)valueList, clientId))
                            {
                                reload = true;
                            }
                            else
                            {
                                reload = false;
                                // With no changes found, only the time of the last check moves
                                // forward and the cached data stays as it is.
                                pSearchCache.LastDBCacheCheck = DateTime.Now;
                            }
                        }
                    }
                }
            }

            if (reload)
            {
                // LoadList stores a new cache under the same key. It returns null for a
                // database-connection list that does not cache data; then nothing is stored and
                // the old entry, if any, stays.
                pSearchCache = LoadList((ValueList)valueList, pair.ClientId);
                if (pSearchCache != null)
                    pSearchCache.LastDBCacheCheck = DateTime.Now;
            }
        }

        /// <summary>
        /// Opens its own non-transactional unit of work for the change check and commits it after
        /// the check.
        /// </summary>
        private bool MustReloadSearchCache(ValueList valueList, int clientId)
        {
            bool result;
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ServiceCaptureCore))
            {
                var valueListRepository = RepositoryFactory.Get<IValueListRepository>(unitOfWork);
                result = MustReloadSearchCache(valueList.Id, clientId, valueListRepository, valueList);
                unitOfWork.Commit();
            }
            return result;
        }

        private DateTime GetMaxLastChangeOnInDB()
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.ServiceCaptureCore))
                {
                    var lastChangeOnRepository = RepositoryFactory.Get<ILastChangeOnRepository>(uow);

                    // Reads the stored last change time under the "ValueLists" name; the value is
                    // returned from inside the using block, after Commit.
                    DateTime dt = lastChangeOnRepository.GetLastChangeOn("ValueLists");

                    uow.Commit();

                    return dt;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public List<IValueList> GetValueLists()
        {
            InitCache();

            // A copy of the cached lists after a possible reload; changes to the returned list do
            // not reach the cache.
            return new List<IValueList>(EntityCache.ValueLists.Values);
        }

        /// <summary>
        /// Lädt die Wertelisten in den Cache
        /// </summary>
        private void LoadListsIntoCache()
        {
            // Rebuilds the whole list cache: it reads every list, loads each one through
            // GetValueListInternal, and then fills the cache with the list read here.
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.TransactionServiceCaptureCore))
                {
                    var valueListRepository = RepositoryFactory.Get<IValueListRepository>(uow);

                    // Taken before the read and handed to Fill as the time the cache was filled.
                    DateTime startTime = DateTime.Now;
                    List<IValueList> valueLists = valueListRepository.GetValueLists();

                    foreach (IValueList valueList in valueLists)
                    {
                        // Loads every list that is missing or lacks columns and builds its
                        // client-independent search cache (client -1); the returned object is
                        // discarded.
                        this.GetValueListInternal(valueList.Id, -1);
                    }

                    // The objects read above, not those returned by GetValueListInternal, are what
                    // Fill receives.
                    EntityCache.ValueLists.Fill(valueLists, startTime);

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public ValueList ImportValueList(string filePath)
        {
            // FileMode.Open needs an existing file. The stream is disposed after the import, and
            // ImportValueList(FileStream) also inserts the list.
            using (FileStream stream = new FileStream(filePath, FileMode.Open))
            {
                return ImportValueList(stream);
            }
        }

        /// <summary>
        /// Builds a new list from tab-separated text, one row per line, and inserts it; it returns
        /// null when reading fails.
        /// </summary>
        public ValueList ImportValueList(FileStream fileStream)
        {
            if (fileStream == null) throw new ArgumentNullException("fileStream");

            ValueList list = null;
            string line = null;
            list = new ValueList { Columns = new List<ValueListColumn>() };

            int rowLength = 0;

            //Tabulatorgetrennte Zeilen einlesen
            try
            {
                // The true flag lets StreamReader detect the encoding from a byte order mark.
                using (TextReader reader = new StreamReader(fileStream, true))
                {
                    while ((line = reader.ReadLine()) != null)
                    {
                        string[] values = line.Split(new char[] { '\t' });

                        // One column per tab-separated field, "Column1" to "Column<n>", is added
                        // on the first line. The values of each line are stored under the column
                        // indexes 0..n-1, one per tab-separated field.
                        if (rowLength <= 0)
                        {
                            // Only the first line sets the column count. For "a\tb\tc" the columns
                            // Column1 to Column3 are added and its values go under indexes 0, 1
                            // and 2; later lines with more fields add values with no matching
                            // column.
                            rowLength = values.Length;
                            for (int c = 1; c <= rowLength; c++)
                            {
                                list.AddColumn("Column" + c);
                            }
                        }

                        ValueListRow listRow = new ValueListRow();

                        for (int i = 0; i < values.Length; i++)
                        {
                            // Indexes are unique within one line, so each Add gets a new key.
                            listRow.Values.Add(i, values[i]);
                        }

                        list.AddValue(listRow);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                // Read errors return null and nothing is inserted; errors from Insert below are
                // not caught here and reach the caller.
                return null;
            }

            // Runs only after the whole file was read. An empty file still gives a stored list
            // with no columns and no rows.
            Insert(list);

            return list;
        }

        /// <summary>
        /// Builds an unsaved list for a field. Name and Type are the field name and InternalName
        /// gets the "_ValueList" suffix; the columns follow the description computed for it.
        /// </summary>
        public ValueList CreateValueListForField(string fieldName)
        {
            if (string.IsNullOrWhiteSpace(fieldName)) throw new ArgumentNullException("fieldName");

            ValueList valueList = new ValueList 
            { 
                Name = fieldName, 
                InternalName = fieldName + "_ValueList", 
                Type = fieldName, 
                CacheData = true, 
                Columns = new List<ValueListColumn>()
            };

            // The description is computed from the new list, so it must exist before the columns
            // are added.
            valueList.ValueListDescription = GetValueListDescription(valueList);

            ValueListColumn column;
            // One column per column description, in the description's order, is added through
            // AddColumn.
            foreach (var columnDescription in valueList.ValueListDescription.ValueListColumnDescriptions)
            {
                column = new ValueListColumn { ColumnName = columnDescription.ColumnName };
                valueList.AddColumn(column);
            }

            // Rows is set to an empty list, so CreateTableForValueList finds rows to walk but
            // inserts none.
            valueList.Rows = new List<ValueListRow>();

            return valueList;
        }

        private bool IsConfiguredByCode(string internalNameOfField)
        {
            bool result = false;
            // True only for these exact internal names, compared case-sensitively; every other
            // name gives false.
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
            }
            return result;
        }

        /// <summary>
        /// Berechnet die Kennznahlen der Wertelisten anhand des Feldes, dem die Werteliste zugeordnet werden soll
        /// </summary>
        /// <param name="valueList">Die Werteliste</param>
        public ValueListDescription GetValueListDescription(IValueList valueList)
        {
            // Each call creates a new ValueListService and hands the work to it.
            return new ValueListService().GetValueListDescription(valueList);
        }

        public ValueListDescription GetValueListDescriptionForStandardTypes(ValueListType.Value valueType)
        {
            return new ValueListService().GetValueListDescriptionForStandardTypes(valueType);
        }

        /// <summary>
        /// Clears the three display flags of a column description, so the column is hidden in admin
        /// configuration, value text and search display.
        /// </summary>
        private static void SetInvisible(ValueListColumnDescription columnDescription)
        {
            columnDescription.ShowInAdminConfig = false;
            columnDescription.ShowValueInText = false;
            columnDescription.DisplayForSearch = false;
        }

        /// <summary>
        /// Erstellt eine neue Werteliste für das Feld Kontonummer mit den richtigen Spaltenbeschreibungen
        /// </summary>
        /// <returns>Die neue Werteliste</returns>
        public ValueList CreateAccountsValueList()
        {
            // The field service is resolved from the IoC kernel at each call, not injected.
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            Field postingAccountField = fieldService.GetFieldByInternalName("PostingAccount");

            // A missing "PostingAccount" field cancels the call with OperationCanceledException.
            if (postingAccountField == null) throw new OperationCanceledException("Can not find Field with InternalName: PostingAccount");

            // The field's Name, not its internal name, becomes the list's name and type.
            return CreateValueListForField(postingAccountField.Name);
        }

        public IDatabaseSearchCache CreateDatabaseSearchCache(int valueListId, int clientId, bool ignoreCacheReloading = false)
        {
            // Loads the list first, which may read it from the repository and build its search
            // cache, then hands the cache lookup to the IValueList overload.
            IValueList valueListRoot = GetValueListInternal(valueListId, clientId, ignoreCacheReloading);
            return CreateDatabaseSearchCache(valueListRoot, clientId, false);
        }

        public IDatabaseSearchCache CreateDatabaseSearchCache(IValueList valueList, int clientId, bool ignoreCacheReloading = false)
        {
            if (valueList == null) throw new ArgumentNullException("valueList");

            ValueListClientKeyPair pair = new ValueListClientKeyPair(clientId, valueList.Id);

            // Refreshes the entry first, so the lookup below sees the newest cache or finds none.
            InitSearchCache(valueList, pair.ClientId);

            if (EntityCache.ValueListSearchCache.ContainsKey(pair))
            {
                return EntityCache.ValueListSearchCache[pair];
            }
            else
            {
                // Null when no entry is stored, for example for a database-connection list that
                // does not cache data.
                return null;
            }
        }

        public IDatabaseSearchCacheList CreateDatabaseSearchCache(ICollection<IValueList> valueLists, int clientId, bool ignoreCacheReloading = false)
        {
            if (valueLists == null) throw new ArgumentNullException("valueLists");

            // Lists without a search cache are skipped, so the result can hold fewer caches than
            // lists were given.
            var caches = new DatabaseSearchCacheList();
            foreach (IValueList valueList in valueLists)
            {
                var cache = CreateDatabaseSearchCache(valueList, clientId, ignoreCacheReloading);
                if (cache != null)
                    caches.Add(cache);
            }

            return caches;
        }

        /// <summary>
        /// Finds out wether to insert or update the given entity
        /// </summary>
        /// <param name="valueList">Valuelist-entity</param>
        public void InsertOrUpdate(IValueList valueList)
        {
            //Determine action by id
            if (valueList.Id <= 0)
            {
                // Lists with an Id of 0 or below are new, so Insert runs; all others go to Update.
                Insert(valueList);
            }
            else
            {
                Update(valueList);
            }
        }

        /// <summary>
        /// Lädt die Werteliste in den Suchcache
        /// </summary>
        private IDatabaseSearchCache LoadList(ValueList valueList, int clientId)
        {
            // Both the search cache lookup and the description check below need the list object.
            if (valueList == null) throw new ArgumentNullException("valueList");

            //Die VL-Beschreibung ist nur notwendig, um zu prüfen ob es sich um eine DB-Cache handelt und um Felder wie "LastChangeOn" abzufragen
            valueList.ValueListDescription = GetValueListDescription(valueList);

            // The description is computed again and written into the list before the cache is
            // built, so it overwrites any older description on that object.
            return InitializeDatabaseCache(valueList, valueList.ValueListDescription, clientId);
        }

        private IDatabaseSearchCache InitializeDatabaseCache(ValueList valueList, ValueListDescription desc, int clientId)
        {
            // A database-connection list with CacheData off gets no search cache; null is returned
            // and nothing is stored.
            if (desc.DBConnection != null && desc.UseDbConnection && desc.CacheData == false)
            {
                return null;
            }

            ValueListClientKeyPair pair = new ValueListClientKeyPair(clientId, valueList.Id);
            IDatabaseSearchCache cache = CreateDatabaseSearchCache(valueList, desc, pair.ClientId);
            // The new cache replaces any older one for the same client and list pair.
            EntityCache.ValueListSearchCache.AddOrReplace(pair, cache);

            return cache;
        }

        /// <summary>
        /// Builds a search cache through the web proxy from only the list id and client id; the
        /// description is checked for null only.
        /// </summary>
        public IDatabaseSearchCache CreateDatabaseSearchCache(IValueList valueList, ValueListDescription valueListDescription, int clientId)
        {
            if (valueList == null) throw new ArgumentNullException("valueList");
            if (valueListDescription == null) throw new ArgumentNullException("valueListDescription");
            // Same rule as in GetValueListInternal: client ids below 1 become -1.
            if (clientId < 1) clientId = -1;

            IDatabaseSearchCache cache = Data.IRepositories.WebConnection.Proxy.CreateDatabaseSearchCacheForWeb(valueList.Id, clientId);
            // Marked as checked now, so the cooldown in InitSearchCache counts from its creation.
            cache.LastDBCacheCheck = DateTime.Now;
            return cache;
        }

        /// <summary>
        /// Sucht die Werteliste anhand ihres Namens; gibt null zurück, wenn keine existiert
        /// </summary>
        public IValueList TryGetValueListByName(string valueListName, int clientId)
        {
            // Same as GetValueListByName with tryGet set, so a missing name gives null instead of
            // an exception.
            return GetValueListByName(valueListName, clientId, true);
        }

        /// <summary>
        /// The name lookup ignores clientId and takes the first cached list with that exact name;
        /// clientId is used only for the GetValueList call.
        /// </summary>
        public IValueList GetValueListByName(string valueListName, int clientId, bool tryGet = false)
        {
            if (string.IsNullOrWhiteSpace(valueListName)) throw new ArgumentNullException("valueListName");
            
            InitCache();
            IValueList list = EntityCache.ValueLists.Values.FirstOrDefault(c => c.Name == valueListName);

            if (list == null)
            {
                if (tryGet)
                    return null;

                // Without tryGet, a missing name ends in ArgumentException.
                throw new ArgumentException("Eine Werteliste mit dem Namen '" + valueListName + "' existiert nicht");
            }

            // Fetched again by id, which returns the cached entry and loads it only when the entry
            // has no columns.
            list = GetValueList(list.Id, clientId);

            return list;
        }

        /// <summary>
        /// Looks for rows whose column columnName fully matches checkValue and returns their key
        /// column values in keys; it returns true only when at least one row matched.
        /// </summary>
        public bool CheckValueList(string checkValue, string columnName, string valueListName, out List<string> keys, int clientId)
        {
            // keys is always assigned, and stays empty when the result is false.
            keys = new List<string>();

            // tryGet false makes an unknown list name throw instead of returning false.
            IValueList vl = GetValueListByName(valueListName, clientId, tryGet: false);

            IDatabaseSearchCache cache = CreateDatabaseSearchCache(vl, clientId, false);

            if (cache != null)
            {
                List<int> indexesToCheck;
                
                if (cache.CheckColumnForTextCompleteMatch(checkValue, columnName, out indexesToCheck))
                {
                    if (indexesToCheck.Count > 0)
                    {
                        string keyValue;
                        foreach (int index in indexesToCheck)
                        {
                            // The key value is read at the matching row index from the cache's
                            // KeyColumnName column.
                            keyValue = cache.GetValue(cache.KeyColumnName, index);
                            keys.Add(keyValue);
                        }
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Works like the single-column overload but passes two value and column pairs to the cache
        /// in one match call.
        /// </summary>
        public bool CheckValueList(string checkValue1, string columnName1, string checkValue2, string columnName2, string valueListName, out List<string> keys, int clientId)
        {
            keys = new List<string>();

            IValueList vl = GetValueListByName(valueListName, clientId, tryGet: false);

            IDatabaseSearchCache cache = CreateDatabaseSearchCache(vl, clientId, false);

            if (cache != null)
            {
                List<int> indexesToCheck;

                if (cache.CheckColumnForTextCompleteMatch(checkValue1, columnName1, checkValue2, columnName2, out indexesToCheck))
                {
                    if (indexesToCheck.Count > 0)
                    {
                        foreach (int index in indexesToCheck)
                        {
                            keys.Add(cache.GetValue(cache.KeyColumnName, index));
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the values of returnColumn for every row whose column columnNameToCheck fully
        /// matches checkValue; the list is empty when there is no cache or no match.
        /// </summary>
        public List<string> GetColumnValuesFromValueList(string checkValue, string columnNameToCheck, string valueListName, string returnColumn, int clientId)
        {
            List<string> listToReturn = new List<string>();

            IValueList vl = GetValueListByName(valueListName, clientId, tryGet: false);
            IDatabaseSearchCache cache = CreateDatabaseSearchCache(vl, clientId, false);

            if (cache != null)
            {
                List<int> indexesToCheck;
                if (cache.CheckColumnForTextCompleteMatch(checkValue, columnNameToCheck, out indexesToCheck))
                {
                    if (indexesToCheck.Count > 0)
                    {
                        foreach (int index in indexesToCheck)
                        {
                            // The whole return column is read as a list and then indexed at the
                            // matching row position.
                            List<string> columnValues = cache.GetValuesAsList(returnColumn);
                            string value = columnValues[index];
                            listToReturn.Add(value);
                        }
                    }
                }
            }

            return listToReturn;
        }

        /// <summary>
        /// Works like the single-column overload with two value and column pairs, but reads each
        /// value through GetValue.
        /// </summary>
        public List<string> GetColumnValuesFromValueList(string checkValue1, string columnNameToCheck1, string checkValue2, string columnNameToCheck2, string valueListName, string returnColumn, int clientId)
        {
            List<string> listToReturn = new List<string>();

            IValueList vl = GetValueListByName(valueListName, clientId, tryGet: false);
            IDatabaseSearchCache cache = CreateDatabaseSearchCache(vl, clientId, false);

            if (cache != null)
            {
                List<int> indexesToCheck;
                if (cache.CheckColumnForTextCompleteMatch(checkValue1, columnNameToCheck1, checkValue2, columnNameToCheck2, out indexesToCheck))
                {
                    if (indexesToCheck.Count > 0)
                    {
                        foreach (int index in indexesToCheck)
                        {
                            listToReturn.Add(cache.GetValue(returnColumn, index));
                        }
                    }
                }
            }

            return listToReturn;
        }

        /// <summary>
        /// Creates a new valuelist for the field and copies the data from the given list
        /// </summary>
        /// <param name="list">The valuelist to copy the data from</param>
        /// <returns>The new valuelist</returns>
        public ValueList CreateDefaultListFromValueList(Field field, ValueList list)
        {
            // Builds an unsaved list for the field and fills it from the given list; the caller
            // still has to insert it.
            if (field == null) throw new ArgumentNullException("field");
            if (list == null) throw new ArgumentNullException("list");

            // Starts from the field's default list, whose columns come from the field's
            // description, and names it "<field> - <list>".
            ValueList stateList = CreateValueListForField(field.Name);
            stateList.Name = field.Name + " - " + list.Name;

            //Copy the columns from the old list and add them to the new one
            foreach (ValueListColumn valueListColumn in list.Columns)
            {
                // Source columns are added only when the new list has no column of the same name,
                // and they are cloned, so the source list's column objects are not shared.
                if (stateList.Columns.Any(v => v.ColumnName.Equals(valueListColumn.ColumnName)) == false)
                {
                    stateList.Columns.Add((ValueListColumn)valueListColumn.Clone());
                }
            }

            //Add rows
            foreach (var row in list.Rows)
            {
                // Every single value of every source row becomes its own new row, so a source row
                // with three values yields three rows.
                foreach (var rowValue in row.Values)
                {
                    //Get the column of this value
                    ValueListColumn column = list.Columns.First(v => v.ColumnIndex == rowValue.Key);

                    //Get the index of this column name in the new created data
                    int columnIndex = stateList.GetColumnIndex(column.ColumnName);

                    ValueListRow stateRow = new ValueListRow();
                    stateRow.State = ValueListElementDataState.New;
                    //Copy actual data
                    stateRow.Values.Add(columnIndex, rowValue.Value);

                    //Set the boolean values to true
                    foreach (var vlDesc in stateList.ValueListDescription.ValueListColumnDescriptions)
                    {
                        // Every other described column is filled: boolean columns get "True", the
                        // rest get "". With described columns Key (text) and Active (boolean) and
                        // a value copied into Key, the row becomes Key = value, Active = "True".
                        int vlDescColumnIndex = stateList.GetColumnIndex(vlDesc.ColumnName);
                        if (vlDescColumnIndex != columnIndex)
                        {
                            stateRow.Values.Add(vlDescColumnIndex, (vlDesc.ValueListColumnType == ValueListColumnType.Boolean) ? "True" : "");
                        }
                    }
                    stateList.Rows.Add(stateRow);
                }
            }

            //Add the link from the new list to the old list
            stateList.RelatedValueListId = list.Id;

            return stateList;
        }

        public void DeleteValueList(int listId)
        {
            // Loads the list first, so an unknown id ends in EntityNotFoundException before
            // anything is deleted.
            var list = GetValueListInternal(listId);

            DeleteValueList((ValueList)list);
        }

        public void DeleteValueList(ValueList list)
        {
            // ValueListDescription must be set on the list, since it is read below without a null
            // check.
            if (list == null) throw new ArgumentNullException("list");
            if (list.Id <= 0) throw new ArgumentOutOfRangeException("listId", list.Id, "must be greater than 0");

            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.TransactionServiceCaptureCore))
                {
                    var valueListRepository = RepositoryFactory.Get<IValueListRepository>(uow);

                    // For local lists, each row's matches are deleted before the row itself;
                    // database lists keep their external rows.
                    if (!list.ValueListDescription.UseDbConnection && list.Rows != null)
                    {
                        //Alle Spalten und Werte loeschen, wenn der Konfigurationstyp nicht Datenbank ist
                        foreach (var value in list.Rows)
                        {
                            foreach (var valueMatch in value.Matches.Values)
                            {
                                valueListRepository.DeleteValueMatch(valueMatch, list.Id);
                            }
                            valueListRepository.DeleteListValue(value, list);
                        }
                    }

                    //Alle Column (Headers) Einträge mit für diese Wertelisten löschen
                    if (list.Columns != null)
                    {
                        foreach (var column in list.Columns)
                        {
                            // Only columns with a stored Id have a header record to delete.
                            if (column.Id > 0) valueListRepository.DeleteListColumn(column);
                        }
                    }
                    
                    //Tabelle mit den Werten löschen, wenn der Konfigurationstyp nicht Datenbank ist
                    if (!list.ValueListDescription.UseDbConnection)
                    {
                        // The value table exists only for local lists, so only they drop it.
                        valueListRepository.DropValueTable(list);
                    }

                    //Werteliste zuletzt löschen
                    valueListRepository.DeleteValueList(list);

                    // The passed object loses its columns and rows, so callers should not use it
                    // afterwards.
                    list.Columns = null;
                    list.Rows = null;

                    // Removed from the cache inside the unit of work, before Commit.
                    EntityCache.ValueLists.Remove(list.Id);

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
        /// Makes the columns of a stored list match the column descriptions of its description,
        /// adding missing columns and marking surplus ones Deleted, and calls Update when anything
        /// changed. Lists without a positive Id are ignored.
        /// </summary>
        public void SyncColumnsAndValueListDescription(IValueList valueList)
        {
            if (valueList.Id <= 0) return;

            bool itemsAdded = false;

            // The first pass adds a New column for every described name that no column has yet.
            foreach (var columnDesc in ((ValueList)valueList).ValueListDescription.ValueListColumnDescriptions)
            {
                var curColumnDesc = columnDesc;
                bool columnAlreadyExists = false;

                foreach (var column in valueList.Columns)
                {
                    var curColumn = column;
                    if (curColumn.ColumnName == curColumnDesc.ColumnName)
                    {
                        columnAlreadyExists = true;
                        break;
                    }
                }
                if (!columnAlreadyExists)
                {
                    var newColumn = new ValueListColumn { ColumnName = curColumnDesc.ColumnName };
                    newColumn.State = ValueListElementDataState.New;
                    valueList.Columns.Add(newColumn);
                    itemsAdded = true;
                }
            }

            // The second pass marks every column whose name is not in the description as Deleted.
            // The flag is true when the name was found, so columns added in the first pass keep
            // their New state.
            foreach (var column in valueList.Columns)
            {
                var curColumn = column;
                bool columnDeprecated = false;

                foreach (var columnDesc in ((ValueList)valueList).ValueListDescription.ValueListColumnDescriptions)
                {
                    var curColumnDesc = columnDesc;
                    if (curColumn.ColumnName == curColumnDesc.ColumnName)
                    {
                        columnDeprecated = true;
                        break;
                    }
                }
                if (!columnDeprecated)
                {
                    curColumn.State = ValueListElementDataState.Deleted;
                    itemsAdded = true;
                }
            }


            // The flag is set by additions and by deletions; Update then inserts the New columns,
            // adds them to the value table and deletes the marked ones.
            if (itemsAdded) Update(valueList);
        }

        /// <summary>
        /// Für Web Only!
        /// Diese Methode tauscht beim Wertelisteneintrag das Feld "internalValue" gegen den Text aus.
        /// </summary>
        /// <param name="container">Container</param>
        public void SetTextValuesInRecognitionContainerBeforeExport(DocumentContainer container)
        {
            //Einzelwerte durchgehen
            if (container != null && container.FieldCollection != null)
            {
                // A null container does nothing. The single fields come first and then every cell
                // of every line-item table; only an IValueRow InternalValue causes the Text to be
                // replaced.
                object internalValueAsObject;
                string keysArrayInString;

                //Alle Key-WertePaare durchgehen
                foreach (var documentContainerField in container.FieldCollection)
                {
                    //Prüfen ob der Wert nicht Null ist
                    if (documentContainerField.Value == null) continue;

                    //Prüfen ob der interne Wert nicht Null ist
                    if (documentContainerField.Value.InternalValue == null) continue;

                    //Einzelfeld ist vom Typ ValueRow wenn der Wert nicht Null ist
                    internalValueAsObject = documentContainerField.Value.InternalValue;

                    //Prüfen ob es sich um ein Wertelistenfeld handelt
                    if (internalValueAsObject is IValueRow)
                    {
                        //Schlüssel/Wert aus der ValueRow holen
                        keysArrayInString = GetTextFromValueRow(internalValueAsObject);

                        //Wenn es etwas zu tauschen gibt...
                        if (!string.IsNullOrEmpty(keysArrayInString))
                        {
                            //Externenwert mit der internen Wertliste tauschen
                            documentContainerField.Value.Text = keysArrayInString;
                        }
                    }
                }
            }

            //Zeilen durchgehen
            if (container != null && container.LineItemData != null)
            {
                // Same rule for line-item cells: null tables, rows and cells are skipped, and a
                // cell keeps its text when the value row gives no text.
                object internalValueAsObject;
                string keysArrayInString;

                //Alle Key-WertePaare durchgehen
                foreach (var documentTablesKeyValuePair in container.LineItemData)
                {
                    //Prüfen ob die Tabelle nicht Null ist
                    if (documentTablesKeyValuePair.Value == null) continue;

                    //Alle Reihen in der DataTable durchgehen
                    foreach (LineItemDataRow variableTableRow in documentTablesKeyValuePair.Value.Rows)
                    {
                        //Prüfen ob die Zeile nicht Null ist
                        if (variableTableRow == null) continue;

                        //Alle Zellen durchgehen
                        foreach (var variableTableRowField in variableTableRow.LinkedDataCells)
                        {
                            //Prüfen ob die Zelle nicht Null ist
                            if (variableTableRowField == null) continue;

                            //Prüfen ob der interne Wert nicht Null ist
                            if (variableTableRowField.InternalValue == null) continue;

                            //Einzelfeld ist vom Typ ValueRow wenn der Wert nicht Null ist
                            internalValueAsObject = variableTableRowField.InternalValue;

                            //Prüfen ob es sich um ein Wertelistenfeld handelt
                            if (internalValueAsObject is IValueRow)
                            {
                                //Schlüssel/Wert aus der ValueRow holen
                                keysArrayInString = GetTextFromValueRow(internalValueAsObject);

                                //Wenn es etwas zu tauschen gibt...
                                if (string.IsNullOrEmpty(keysArrayInString) == false)
                                {
                                    //Externenwert mit der internen Wertliste tauschen
                                    variableTableRowField.Text = keysArrayInString;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the row's key when it is not empty, otherwise its value, and null when both are
        /// empty or the object is not an IValueRow. Key "19" with value "19 %" gives "19".
        /// </summary>
        private static string GetTextFromValueRow(object internalValue)
        {
            string keysArrayInString = null;
            IValueRow valueRow = internalValue as IValueRow;

            if (valueRow != null)
            {
                //Schlüssel/Wert aus der ValueRow holen
                if (!string.IsNullOrEmpty(valueRow.Key))
                {
                    keysArrayInString = valueRow.Key;
                }
                else if (!string.IsNullOrEmpty(valueRow.Value))
                {
                    keysArrayInString = valueRow.Value;
                }
            }

            return keysArrayInString;
        }

        public IValueList GetValueList(int listId, int clientId)
        {
            // Same as GetValueListInternal with reloading on: a cached list is returned, and the
            // repository is read only on a miss.
            return GetValueListInternal(listId, clientId);
        }

        public CaptureThis.Common.Recognition.IValueRow GetDefaultTaxRateKey(Profile profile, decimal taxRate, Field taxKeyField, int clientId)
        {
            // A client id below 1 is allowed only when the profile's
            // CanUseCaptureThisWithoutClients setting is true; otherwise the call is cancelled.
            if (clientId < 1)
            {
                if (!profile.GetCustomSettingValue(ProfileCustomSettingConstants.CanUseCaptureThisWithoutClients, false))
                {
                    throw new OperationCanceledException("Client is null");
                }
            }

            string keyToUse = null;

            if (taxKeyField == null) return null;
            if (profile == null) return null;

            //Steuersatz auf die Client-Datensatz-spezifische TaxRateKeys prüfen
            if (profile.CustomSettings != null)
            {
                // LCID 1031 is German (Germany), so "n" gives a comma decimal with two places: 19
                // becomes "19,00" and 1234.5 becomes "1.234,50".
                string taxRateString = taxRate.ToString("n", new CultureInfo(1031));
                // The client-specific setting name is Default_TaxKey, the client id and the
                // formatted rate joined by "_"; client 5 and rate 19 give
                // "<Default_TaxKey>_5_19,00".
                string nameOfCustomSetting = ProfileCustomSettingConstants.Default_TaxKey + "_"
                    + clientId + "_" + taxRateString;
                profile.CustomSettings.TryGetValue(nameOfCustomSetting, out keyToUse);

                //Prüfen ob ein mandantenunabhängiger Schlüssel konfiguriert ist
                if (string.IsNullOrEmpty(keyToUse))
                {
                    // Without a client-specific entry, the name without the client id is tried,
                    // for example "<Default_TaxKey>_19,00".
                    nameOfCustomSetting = ProfileCustomSettingConstants.Default_TaxKey + "_" + taxRateString;
                    profile.CustomSettings.TryGetValue(nameOfCustomSetting, out keyToUse);
                }
            }

            if (string.IsNullOrEmpty(keyToUse) == false)
            {
                // Search caches for all value lists of the tax key field, for this client, are
                // searched together; lists without a cache are left out.
                IDatabaseSearchCacheList valueLists = CreateDatabaseSearchCache(taxKeyField.ValueLists, clientId, true);

                // GetEntryByKey returns null when no cached list holds the configured key.
                ValueRow taxRateKey = valueLists.GetEntryByKey(keyToUse);

                if (taxRateKey != null)
                {
                    _log.DebugFormat("Use {0} as Default TaxRateKey for ClientId: {1}", taxRateKey, clientId);

                    return taxRateKey;
                }
            }
            else
            {
                _log.DebugFormat("No Default TaxRateKey for ClientId: {0}", clientId);
            }

            // Null when no setting is configured or its key is not found in any list.
            return null;
        }

        /// <summary>
        /// Gibt den Standartwert für den Feldtyp zurück
        /// </summary>
        /// <param name="internalNameOfFieldtype">Interner Feldtypname</param>
        /// <param name="fieldname">Feldname</param>
        /// <returns>Der Standartwert</returns>
        public string GetDefaultKeyForFieldType(string internalNameOfFieldtype, string fieldname)
        {
            string result;

            // Only "CurrencyUnit" gives a value, "EUR"; "TaxRateKey" and every other type name
            // give "".
            switch (internalNameOfFieldtype)
            {
                case "TaxRateKey":
                    result = "";
                    break;
                case "CurrencyUnit":
                    result = "EUR";
                    break;

                default:
                    result = "";
                    break;
            }

            return result;
        }

        public IValueList GetValueList(int listId, int clientId, bool tryNotToReloadCache, bool doNotLoadRows)
        {
            // Passes only listId and clientId on, so the result equals that of
            // GetValueList(listId, clientId).
            return GetValueListInternal(listId, clientId);
        }

        public ValueList CreateValueListForField(Field field, ValueListType.Value listType = ValueListType.Value.Text)
        {
            // Always throws NotSupportedException; lists for a field are created through
            // CreateValueListForField(string).
            throw new NotSupportedException("CreateValueListForField(Field, ValueListType.Value) is not supported by the web value list service");
        }

        public List<string> GetAllActiveValuesForValueListByClient(IValueList valueList, int clientId)
        {
            // Always throws NotSupportedException.
            throw new NotSupportedException("GetAllActiveValuesForValueListByClient is not supported by the web value list service");
        }

        private ValueListColumnType _valueListColumnTypeKey = ValueListColumnType.Value;
    }
}
