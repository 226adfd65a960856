/*
 * Gives read access to value lists over a web connection. The metadata, column, row and
 * table-existence queries each hand their arguments unchanged to WebConnection.Proxy and return
 * its answer. The only logic of its own is in the five-argument MustReloadValueList. It settles
 * the reload question locally from the cache flags of the ValueListDescription and the cached row
 * count, and only then asks the proxy, stamping the description with the time of that check. Every
 * other member, including the write, delete and schema operations and the further overloads of the
 * same queries, throws NotImplementedException.
 */
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Cache;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.Learning.Data.Repositories.Web
    {
    public partial class ValueListRepositoryWeb : RepositoryBase, IValueListRepository
        {
        private string nvarcharLength = "1000";

        #region Constructor

        /// <summary>
        /// Passes the unit of work to RepositoryBase and adds no setup of its own.
        /// </summary>
        public ValueListRepositoryWeb(valreza.AF.Data.UnitOfWork.IUnitOfWork unitOfWork)
            : base(unitOfWork)
            {
            }

        #endregion

        #region Metadata IValueListRepository Members

        /// <summary>
        /// Forwards the id unchanged with no local check, so an unknown id yields whatever the
        /// proxy returns or throws.
        /// </summary>
        public IValueList GetValueList(int valueListId)
            {
            return WebConnection.Proxy.GetValueList(valueListId);
            }

        public List<IValueList> GetValueLists()
            {
            return WebConnection.Proxy.GetValueLists();
            }

        /// <summary>
        /// Nothing is cached in this class, so each call for the same list id goes to the proxy
        /// again.
        /// </summary>
        public List<ValueListColumn> GetListColumns(int listId)
            {
            return WebConnection.Proxy.GetListColumns(listId);
            }

        #endregion

        #region IValueListRepository Members

        /// <summary>
        /// A call whose argument is statically typed as this concrete ValueList binds here rather
        /// than to the IValueList or int overloads further down, which throw.
        /// </summary>
        public bool ValueTableExists(valreza.Learning.Domain.Entities.Recognition.ValueLists.ValueList list)
            {
            return WebConnection.Proxy.ValueTableExists(list);
            }

        /// <summary>
        /// This is the only working GetListValues overload. The variants taking a group load type,
        /// a client id or a column list throw, so callers needing those filters get an exception
        /// rather than a narrower result.
        /// </summary>
        public List<ValueListRow> GetListValues(valreza.Learning.Domain.Entities.Recognition.ValueLists.ValueList list)
            {
            return WebConnection.Proxy.GetListValues(list);
            }

        /// <summary>
        /// Decides whether a cached value list is stale, checking in order the cache opt-out flags,
        /// then a negative row count, then the proxy. Example: with CacheData true and
        /// CheckForCacheUpdate false it returns false at once, without calling the proxy and
        /// without touching LastCacheCheckRun.
        /// </summary>
        public bool MustReloadValueList(DateTime lastChangeOn, int valueListId, ValueListDescription description, int rowsInCache, int clientId)
            {
            Boolean result = false;

            // A null description skips the flag checks entirely, so the decision falls through to
            // the row count and the proxy.
            if (description != null)
                {
                // The opt-outs below apply only when CacheData is true; with CacheData false both
                // flags are ignored.
                if (description.CacheData)
                    {
                    // A list that is cached without update checks is never reported as needing a
                    // reload by this method.
                    if (!description.CheckForCacheUpdate)
                        {
                        return false;
                        }

                    // When no cache check is required, the cached rows are treated as current and
                    // the proxy is not consulted.
                    if (!description.IsCacheCheckRequired)
                        {
                        return false;
                        }
                    }
                }

            // Any negative count, for example -1, returns true with no proxy call. Zero is not
            // negative, so an empty cache still goes to the proxy.
            if (rowsInCache < 0)
                {
                // Forces to load the valuelist
                return true;
                }

            // Reached only when no local rule decided. An exception from the proxy propagates and
            // leaves LastCacheCheckRun unchanged.
            result = WebConnection.Proxy.MustReloadValueList(lastChangeOn, valueListId, description, rowsInCache, clientId);

            if (description != null)
                {
                // Stamped in local time only after the proxy has answered, so the early returns
                // above never update it.
                description.LastCacheCheckRun = DateTime.Now;
                }

            return result;
            }

        /// <summary>
        /// The two-argument form is the working one; the longer overload with group load type,
        /// client number and client id throws.
        /// </summary>
        public List<ValueListRow> GetListValuesFromDatabase(valreza.Learning.Domain.Entities.Recognition.ValueLists.ValueList valueList, ValueListDescription valueListDescription)
            {
            return WebConnection.Proxy.GetListValuesFromDatabase(valueList, valueListDescription);
            }

        private static readonly ILog _log = LogManager.GetLogger(typeof(ValueListRepositoryWeb));

        #endregion

        /// <summary>
        /// Each member from here to the end of the class throws NotImplementedException on any
        /// call, whatever the arguments. Every insert, update, delete, drop and create operation is
        /// among them, so this repository cannot change value lists, their columns or their tables.
        /// </summary>
        public void AddValueColumn(IValueList valueList, ValueListColumn valueListColumn)
        {
            throw new NotImplementedException();
        }

        public CreateGroupSpProofResult ColumnIdxEqualInCreateValueListGroupStoredProcedure(int valueListId, List<int> groupColumnIndices, List<int> valueColumnIndices, int keyColumnIndex)
        {
            throw new NotImplementedException();
        }

        public void CreateValueListGroupStoredProcedure(string commandText)
        {
            throw new NotImplementedException();
        }

        public void CreateValueMatchTable(ValueList list)
        {
            throw new NotImplementedException();
        }

        public void CreateValueTable(IValueList valueList)
        {
            throw new NotImplementedException();
        }

        public int DeleteDuplicateKeys(ValueList valueListToSync)
        {
            throw new NotImplementedException();
        }

        public void DeleteEmptyGroups(IValueList valueList)
        {
            throw new NotImplementedException();
        }

        public void DeleteIndexForColumn(IValueList list, int columnIndex)
        {
            throw new NotImplementedException();
        }

        public void DeleteListColumn(ValueListColumn column)
        {
            throw new NotImplementedException();
        }

        public void DeleteListValue(ValueListRow val, IValueList list)
        {
            throw new NotImplementedException();
        }

        public void DeleteListValues(IValueList list)
        {
            throw new NotImplementedException();
        }

        public void DeleteListValuesForClient(IValueList list, int clientId)
        {
            throw new NotImplementedException();
        }

        public void DeleteListValuesForClient(int valueListId, int clientId)
        {
            throw new NotImplementedException();
        }

        public int DeleteNonGlobalRowsForValueList(int valueListId)
        {
            throw new NotImplementedException();
        }

        public void DeleteRowsForValueListByKeysAndClientId(int valueListId, string[] idsToDelete, string keyColumnName, int clientId, bool butNotLastRow = false)
        {
            throw new NotImplementedException();
        }

        public void DeleteValueColumn(IValueList list, int columnIndex)
        {
            throw new NotImplementedException();
        }

        public void DeleteValueList(ValueList list)
        {
            throw new NotImplementedException();
        }

        public void DeleteValueListByName(string name)
        {
            throw new NotImplementedException();
        }

        public void DeleteValueMatch(ValueListValueMatch match, int listId)
        {
            throw new NotImplementedException();
        }

        public bool DoesExistCreateValueListGroupStoredProcedure(int valueListId)
        {
            throw new NotImplementedException();
        }

        public void DropCreateValueListGroupStoredProcedure(int valueListId)
        {
            throw new NotImplementedException();
        }

        public void DropValueListGroups(int valueListId)
        {
            throw new NotImplementedException();
        }

        public void DropValueMatchTable(ValueList list)
        {
            throw new NotImplementedException();
        }

        public void DropValueTable(ValueList list)
        {
            throw new NotImplementedException();
        }

        public void ExecuteCreateValueListGroupStoredProcedure(int valueListId)
        {
            throw new NotImplementedException();
        }

        public void FillFullTextCache(string tableName, System.Collections.Generic.Dictionary<string, string> databaseColumnsByColumnName, string keycolumnNameInDatabase, string keyColumnNameForCache, TableCache tableCache)
        {
            throw new NotImplementedException();
        }

        public List<string> GetIdsFromDatabaseForClient(int valueListId, int clientId, string keyColumnName, ValueListRow.ValueListRowGroupLoadType groupLoadType = ValueListRow.ValueListRowGroupLoadType.AllGroups)
        {
            throw new NotImplementedException();
        }

        public ValueListRow GetListValue(int listId, int id, List<ValueListColumn> columns)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Despite their optional parameters, this overload and the two after it throw. A
        /// one-argument call with a list may still bind to the forwarding overload above: it needs
        /// no default arguments, so it wins overload resolution when both apply.
        /// </summary>
        public List<ValueListRow> GetListValues(ValueList list, ValueListRow.ValueListRowGroupLoadType groupLoadType = ValueListRow.ValueListRowGroupLoadType.AllGroups, int maxRowCount = -1)
        {
            throw new NotImplementedException();
        }

        public List<ValueListRow> GetListValues(ValueList list, int clientId, ValueListRow.ValueListRowGroupLoadType groupLoadType = ValueListRow.ValueListRowGroupLoadType.AllGroups, int maxRowCount = -1)
        {
            throw new NotImplementedException();
        }

        public List<ValueListRow> GetListValues(int listId, List<ValueListColumn> columns)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Any call that supplies a group load type or client filters lands here and throws;
        /// omitting them selects the two-parameter overload that forwards.
        /// </summary>
        public List<ValueListRow> GetListValuesFromDatabase(ValueList valueList, ValueListDescription valueListDescription, ValueListRow.ValueListRowGroupLoadType groupLoadType = ValueListRow.ValueListRowGroupLoadType.AllGroups, string clientExternalNumber = "", int clientId = -1)
        {
            throw new NotImplementedException();
        }

        public int GetRowCount(ValueListDescription description, int valueListId, bool force = false)
        {
            throw new NotImplementedException();
        }

        public string GetSqlColumnTypeByFieldType(ValueListColumnDescription valueListColumnDescription)
        {
            throw new NotImplementedException();
        }

        public Dictionary<string, string> GetSqlColumnTypes(IValueList valueList)
        {
            throw new NotImplementedException();
        }

        public ValueListRow GetValueListRow(string key, string masterDataGroup, int clientId, string value, string masterDataColumnName, string keyColumnName, string valueColumnName, bool checkKeyAndValueForSelection, List<ValueListColumn> columns, int listId, ValueListRow.ValueListRowGroupLoadType groupLoadType = ValueListRow.ValueListRowGroupLoadType.AllGroups)
        {
            throw new NotImplementedException();
        }

        public Dictionary<int, ValueListValueMatch> GetValueMatches(int listId, int valueId)
        {
            throw new NotImplementedException();
        }

        public void InsertListColumn(int valueListId, ValueListColumn column)
        {
            throw new NotImplementedException();
        }

        public void InsertListValue(ValueListRow valueListRow, IValueList valueList)
        {
            throw new NotImplementedException();
        }

        public void InsertValueList(ValueList list)
        {
            throw new NotImplementedException();
        }

        public void InsertValueMatch(ValueListValueMatch match, int listId, int valueId)
        {
            throw new NotImplementedException();
        }

        public bool ListExists(IValueList list)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The four-argument form throws. Only the version taking a client id applies the cache
        /// rules and consults the proxy.
        /// </summary>
        public bool MustReloadValueList(System.DateTime lastChangeOn, int valueListId, ValueListDescription description, int rowCount)
        {
            throw new NotImplementedException();
        }

        public void RemoveGroupFromValueList(int valueListId)
        {
            throw new NotImplementedException();
        }

        public void ReorganizeIndices(ValueList list)
        {
            throw new NotImplementedException();
        }

        public void SetGroupId(IValueList valueList, int groupId, Dictionary<int, object> groupColumnValues)
        {
            throw new NotImplementedException();
        }

        public void UpateValueList(ValueList list)
        {
            throw new NotImplementedException();
        }

        public void UpdateListColumn(IValueList valueList, ValueListColumn column)
        {
            throw new NotImplementedException();
        }

        public void UpdateListValue(ValueListRow valueListRow, IValueList valueList)
        {
            throw new NotImplementedException();
        }

        public void UpdateValueColumn(IValueList valueList, ValueListColumn listColumn)
        {
            throw new NotImplementedException();
        }

        public bool UpdateValueListDescription(ValueListDescription valueListDescription, int listId)
        {
            throw new NotImplementedException();
        }

        public void UpdateValueMatch(ValueListValueMatch match, int listId, int valueId)
        {
            throw new NotImplementedException();
        }

        public bool ValueMatchTableExists(ValueList list)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// ValueTableExists by IValueList or by id throws; only the overload taking the concrete
        /// ValueList reaches the proxy.
        /// </summary>
        public bool ValueTableExists(IValueList list)
        {
            throw new NotImplementedException();
        }

        public bool ValueTableExists(int listId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Because the body throws, values is never assigned and nothing is returned; the caller
        /// sees only the exception.
        /// </summary>
        public bool ValueListContainsValueInDatabase(string toCheck, ValueListDescription valueListDescription, string column, out List<string> values)
        {
            throw new NotImplementedException();
        }
        }
    }
