/*
 * Answers value-list lookups against one database table by building SQL text on each call and
 * turning the reader rows into ValuesPerColumnList results. Initialize must run first. It supplies
 * the table name, the connection that every query clones, the column display settings that map
 * external column names to table columns, and the EmptyCopy template whose columns decide what is
 * read and returned. Most public lookups funnel into a few GetRows overloads. These compose a
 * WHERE clause from client, search, category, filter and group-type parts, read rows into a
 * dictionary keyed by table column, then translate the keys back to external names. Row counts,
 * column values and per-column word indexes are kept in in-memory dictionaries keyed by client ids
 * and filter text for the life of the instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Text;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.Data;
using valreza.Learning.Domain.ValueObjects.Cache;
using valreza.Learning.Domain.ValueObjects.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Translation.Domain;
using Client = valreza.Learning.Domain.Entities.Addresses.Clients.Client;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using ValueListRowGroupLoadType = valreza.CaptureThis.Common.Recognition.ValueLists.ValueListRow.ValueListRowGroupLoadType;

namespace valreza.Learning.Domain.ValueObjects.Addresses
{
    /// <summary>
    /// Fields marked NonSerialized come back at their defaults after deserialization.
    /// _valueRowCache is then null, which is why GetEntryByKey checks it before every use.
    /// _NumberOfMaxValuesToSelect is then 0, which the NumberOfMaxValuesToSelect getter raises to
    /// 50.
    /// </summary>
    [Serializable]
    public class DatabaseSearchCache : DatabaseSearchCacheBase, IDatabaseSearchCache, IDatabaseSearchLayout, ICloneable, IValueListSearch
    {
        /// <summary>
        /// Handed to CheckColumnForTextCompleteMatch2 by the single-column
        /// CheckColumnForTextCompleteMatch overload.
        /// </summary>
        private readonly TextNormalizer _normalizer = new TextNormalizer();

        /// <summary>
        /// Value-list name used in log messages, in ToString and as the name given to clones;
        /// assigned once, by the public constructor.
        /// </summary>
        private readonly string _internalNameOfValueList;
        private DateTime _dateOfCache;

        /// <summary>
        /// False while Initialize runs and stays false if it throws. Clone copies it last, so a
        /// clone only reports ready once its other fields are in place.
        /// </summary>
        private bool _initalized;
        /// <summary>
        /// Stamped with the local time at the end of each successful Initialize.
        /// </summary>
        private DateTime _lastChangeOn;


        /// <summary>
        /// Upper row limit for key and free-text searches. It is read only through
        /// NumberOfMaxValuesToSelect, which never returns less than 50.
        /// </summary>
        [NonSerialized] private int _NumberOfMaxValuesToSelect = 50;
        private int _revision;

        [NonSerialized] private readonly DateTime _createdOn;
        [NonSerialized] private readonly Guid _id;
        /// <summary>
        /// Per-instance cache of rows found by GetEntryByKey, keyed by key, client id and filter.
        /// </summary>
        [NonSerialized] private ValueRowCache _valueRowCache;
        private string _clientIdColumnName;
        private bool _allowNonListValues;
        /// <summary>
        /// Written verbatim after FROM in every query. When it contains 'Value_', it also enables
        /// ORDER BY Id in AppendOrderBy and the mapping log messages in GetInternalColumnName.
        /// </summary>
        private string _tableName;
        /// <summary>
        /// Template connection. Each query clones it, then opens and disposes the clone locally, so
        /// this instance's own connection object is only ever cloned here.
        /// </summary>
        private IDBConnection _dbConnection;
        /// <summary>
        /// Chooses full-text CONTAINS over LIKE in GetValues and BuildQueryWith_Contains_and_Equal.
        /// Within this class only Initialize assigns it, and it assigns false.
        /// </summary>
        private bool _hasFullTextIndex;

        /// <summary>
        /// External column name → settings. ColumnNameInValueListTable gives the real table column,
        /// LinkedInternalNameOfField gives an alternate lookup name, and ColumnType gives the
        /// matching behaviour. Initialize replaces it as a whole, and clones share it by reference.
        /// </summary>
        private Dictionary<string, ColumnDisplaySettings> _columnDisplaySettings = new Dictionary<string, ColumnDisplaySettings>();
        /// <summary>
        /// Word index for CheckColumnForContainingWord, nested as: client-ids-plus-filter key →
        /// column → normalized word → row positions in the loaded column.
        /// </summary>
        private Dictionary<string, Dictionary<string, Dictionary<string, List<int>>>> _splittedColumnValuesByClientidCache = new Dictionary<string, Dictionary<string, Dictionary<string, List<int>>>>();
        /// <summary>
        /// Raw column values for GetColumnValues with cacheResults, nested as: sorted, comma-joined
        /// client ids → column → values in Id order.
        /// </summary>
        private Dictionary<string, Dictionary<string, List<object>>> _columnValuesByClientIdCache = new Dictionary<string, Dictionary<string, List<object>>>();

        /// <summary>
        /// Null means not set; it is passed on as false wherever results are merged.
        /// </summary>
        private bool? _groupResultByKey = null;

        private List<string> _categories = new List<string>();

        // cache fields
        private readonly Dictionary<string, int> _rowCountCache = new Dictionary<string, int>();
        /// <summary>
        /// Value index for TryMatchTextToColumnValues, nested as: client-ids-plus-filter key →
        /// column → trimmed value or synonym → row positions. Nothing in this class removes entries
        /// from these caches.
        /// </summary>
        private Dictionary<string, Dictionary<string, Dictionary<string, List<int>>>> _columnValuesByClientidCache = new Dictionary<string, Dictionary<string, Dictionary<string, List<int>>>>();

        #region Constructor + Initialize

        /// <summary>
        /// Used by the public constructor through this(). It gives each instance its own id,
        /// creation time and row cache. Deserialization does not run constructors, so those
        /// NonSerialized fields stay at their defaults.
        /// </summary>
        private DatabaseSearchCache()
        {
            _createdOn = DateTime.Now;
            _id = Guid.NewGuid();

            _valueRowCache = new ValueRowCache(_internalNameOfValueList);
        }

        public DatabaseSearchCache(string internalNameOfValueList) : this()
        {
            _internalNameOfValueList = internalNameOfValueList;
            DebugCTTools.WriteLine4Debug("Create new DatabaseSearchCache for " + _internalNameOfValueList, true);
        }

        public bool Initalized => _initalized;

        public Dictionary<string, ColumnDisplaySettings> ColumnDisplaySettings => _columnDisplaySettings;

        public string InternalNameOfValueList => _internalNameOfValueList;

        public DateTime DateOfCache { get => _dateOfCache; set => _dateOfCache = value; }

        /// <summary>
        /// Key, Id and client id column names are read from the EmptyCopy template. Reading them
        /// before Initialize has set EmptyCopy therefore throws a NullReferenceException.
        /// </summary>
        public string KeyColumnName => EmptyCopy.KeyColumnName;

        public string IdColumnName => EmptyCopy.IdColumnName;

        public string ClientIdColumnName => EmptyCopy.ClientIdColumnName;

        #endregion

        #region Properties

        public DateTime LastDBCacheCheck { get; set; }

        public DateTime LastChangeOn => _lastChangeOn;

        private int _dbCheckCoolDownInSeconds;

        /// <summary>
        /// Values of zero or below, including the default 0 after construction, are replaced by 15
        /// on the first read and stored. For example, setting -5 reads back as 15, while setting 30
        /// reads back as 30.
        /// </summary>
        public int DbCheckCoolDownInSeconds
        {
            get
            {
                if (_dbCheckCoolDownInSeconds <= 0)
                    _dbCheckCoolDownInSeconds = 15;
                return _dbCheckCoolDownInSeconds;
            }
            set => _dbCheckCoolDownInSeconds = value;
        }

        /// <summary>
        /// True once more than DbCheckCoolDownInSeconds have passed since LastDBCacheCheck. With
        /// the 15-second default and a check at time t, it turns true just after t+15s. If
        /// LastDBCacheCheck was never set it is DateTime.MinValue, so the result is true.
        /// </summary>
        public bool IsDbCheckCooldDownExpired => LastDBCacheCheck.AddSeconds(DbCheckCoolDownInSeconds) < DateTime.Now;

        public int Revision
        {
            get => _revision;
            set => _revision = value;
        }

        /// <summary>
        /// Column template set by Initialize. Its keys are the external column names returned by
        /// every search, and CreateEmptyCopy gives each search a fresh result of the same shape to
        /// fill.
        /// </summary>
        public ValuesPerColumnList EmptyCopy { get; set; }
        public List<string> Categories { get => _categories; set => _categories = value; }
        /// <summary>
        /// Compared verbatim with table column keys in IsMultiColumn. BuildCategoryQuerypart finds
        /// its column through GetCategoryColumnName instead.
        /// </summary>
        public string CategoryColumnName { get; set; }

        #endregion

        #region SQL-Queries

        #region Searches

        public ValuesPerColumnList GetValues(string searchText, List<int> clientIds, string searchColumn = null, DatabaseSearchCacheFilter filter = null)
        {
            return this.GetValues(searchText, null, clientIds, searchColumn, filter);
        }

        /// <summary>
        /// Free-text search. It first tries the whole text as a key, then searches every mapped
        /// column word by word. Key hits and text hits are returned in one list, key hits first.
        /// </summary>
        public ValuesPerColumnList GetValues(string searchText, List<string> categories, List<int> clientIds, string searchColumn = null, DatabaseSearchCacheFilter filter = null)
        {
            // Without an explicit search column, input such as 'Col=abc' is reduced to 'abc'. Text
            // with more than one '=' is kept whole.
            if (String.IsNullOrWhiteSpace(searchColumn) && searchText.Contains("="))
            {
                string[] parts = searchText.Split('=');
                if (parts.Length == 2)
                {
                    searchText = parts[1];
                }
            }
            bool returnKeyMatchOnly = false;
            ValuesPerColumnList keyMatches = null;
            if (!string.IsNullOrEmpty(this.KeyColumnName))
            {
                // The key lookup runs first with the lower-cased text and, only if that finds
                // nothing, with the text as typed. For example, 'AB12' is tried as 'ab12', then as
                // 'AB12'.
                var keyToLower = searchText;
                keyToLower = searchText.ToLower();
                keyMatches = this.GetEntriesByKeys(new List<string>() { keyToLower }, categories, clientIds, NumberOfMaxValuesToSelect, filter);
                if (keyMatches == null || keyMatches.Count <= 0 || keyMatches.First().Value.Count <= 0)
                {
                    keyMatches = this.GetEntriesByKeys(new List<string>() { searchText }, categories, clientIds, NumberOfMaxValuesToSelect, filter);
                }
                // An empty key result becomes null, so only real key hits are merged in below.
                if (keyMatches == null || keyMatches.Count <= 0 || keyMatches.First().Value.Count <= 0)
                {
                    keyMatches = null;
                }
                else if (returnKeyMatchOnly)
                {
                    return keyMatches;
                }
            }

            if (!String.IsNullOrEmpty(searchText))
            {
                // Conjunction words and '+' first become ' & ' and then single spaces. For
                // example, 'A + B und C' becomes 'A & B & C', then 'A B C', and the split gives
                // the words A, B and C, each of which must match.
                searchText = searchText
                    .Replace("+", @"&")
                    .Replace(" und ", @" & ")
                    .Replace(" UND ", @" & ")
                    .Replace(" Und ", @" & ")
                    .Replace(" and ", @" & ")
                    .Replace(" AND ", @" & ")
                    .Replace(" And ", @" & ")
                    .Replace(" u. ", @" & ")
                    .Replace("  ", @" ");
                searchText = searchText.Replace(" & ", @" ");
            }
            else
            {
                searchText = string.Empty;
            }
            // Empty text gives no words. The text condition is then left out, and up to
            // NumberOfMaxValuesToSelect rows come back, restricted only by client, category,
            // filter and group type.
            string[] strArray = searchText.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            Stopwatch stp = new Stopwatch();
            stp.Start();

            string columnsForSearch;
            List<string> columnNamesForSearch;
            // The search columns are the template columns that have settings. The comma string
            // feeds the CONTAINS query and the list feeds the per-column LIKE query.
            ColumnsForSearch(out columnsForSearch, out columnNamesForSearch);

            var returnColumns = GetColumnNames();

            ValuesPerColumnList results;
            // LIKE path: every word must appear in at least one search column. CONTAINS path:
            // every word must match as a prefix term in the full-text columns.
            // NumberOfMaxValuesToSelect is at least 50, so both queries always carry a TOP.
            if (!_hasFullTextIndex)
            {
                results = GetRows_With_Like(columnNamesForSearch, strArray, returnColumns, clientIds, categories, NumberOfMaxValuesToSelect, filter);
            }
            else
            {
                results = GetRows_With_Contains(columnsForSearch, strArray, returnColumns, clientIds, categories, NumberOfMaxValuesToSelect, filter);
            }
            stp.Stop();
            if (DebugTools.IsDeveloperPC())
            {
                _log.InfoFormat("GetRows by '{0}' for {1} in {2}ms", searchText, _tableName, stp.ElapsedMilliseconds);
            }

            // Key hits are added before text hits. Whether rows with equal keys are grouped
            // follows GroupResultByKey, which is treated as false when unset.
            ValuesPerColumnList ret = EmptyCopy.CreateEmptyCopy();

            if (keyMatches != null)
            {
                ret.Add(keyMatches, _groupResultByKey ?? false);
            }
            ret.Add(results, _groupResultByKey ?? false);
            return ret;
        }

        /// <summary>
        /// Returns the same table columns twice: as one comma-separated string such as 'Name,City',
        /// and as the list ['Name','City'].
        /// </summary>
        private void ColumnsForSearch(out string columnsForSearch, out List<string> columnNamesForSearch)
        {
            columnsForSearch = "";
            columnNamesForSearch = new List<string>();
            foreach (var item in GetInternalColumnNamesForFullTextSearch())
            {
                if (!string.IsNullOrEmpty(columnsForSearch)) columnsForSearch += ",";
                columnsForSearch += item;
                columnNamesForSearch.Add(item);
            }
        }


        /// <summary>
        /// True when at least one row within the client ids and filter matches the word in the
        /// column. The column must be a key of the passed settings dictionary; otherwise an error
        /// is logged and false is returned without any query. FillColumnValuePairs decides the
        /// comparison by column type: equality for plain columns, contains matching for search-text
        /// columns, and quoted-list patterns for synonym columns.
        /// </summary>
        public bool CheckColumnForTextCompleteMatch2(string word, string column, Dictionary<string, ColumnDisplaySettings> columnDisplaySettings,
        TextNormalizer normalizer, List<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            if (columnDisplaySettings.ContainsKey(column))
            {
                Dictionary<string, object> dict = new Dictionary<string, object>();
                dict.Add(column, word);

                return HasRows(dict, clientIds, false, filter);
            }
            else
            {
                _log.ErrorFormat("Die Spalte {0} existiert nicht im Index für {1}", column, this._internalNameOfValueList);
                return false;
            }
        }

        /// <summary>
        /// Runs a count(*) version of the dictionary-based GetRows query. It uses the same split
        /// into like, synonym and equal conditions and the same client, filter and group-type
        /// parts, but has no ORDER BY. The scalar is cast straight to int, and database errors are
        /// not caught here.
        /// </summary>
        private int GetRowCount(Dictionary<string, object> columnValuesPairs, List<int> clientIds, bool isLikeSearch = false, DatabaseSearchCacheFilter filter = null)
        {
            Dictionary<string, object> columnValuesPairsForLike = new Dictionary<string, object>();
            Dictionary<string, object> columnValuesPairsForSynonyms = new Dictionary<string, object>();
            Dictionary<string, object> columnValuesPairsForEqual = new Dictionary<string, object>();
            this.FillColumnValuePairs(columnValuesPairs, columnValuesPairsForLike, columnValuesPairsForEqual, columnValuesPairsForSynonyms, isLikeSearch);
            var query = BuildQueryWith_Contains_and_Equal(columnValuesPairsForEqual, columnValuesPairsForLike, columnValuesPairsForSynonyms, _tableName, true, null, clientIds, "", filter);
            using (IDBConnection dbConn = (IDBConnection)_dbConnection.Clone())
            {
                dbConn.Open();
                using (new SQLQueryPerformanceStopwatch(query, _log, 1000))
                {
                    using (IDbCommand command = valreza.Data.Statics.GetCommand(query, dbConn))
                    {
                        object rowCount = command.ExecuteScalar();
                        dbConn.Dispose();
                        return (int)rowCount;
                    }
                }
            }
        }

        private bool HasRows(Dictionary<string, object> columnValuesPairs, List<int> clientIds, bool isLikeSearch = false, DatabaseSearchCacheFilter filter = null)
        {
            int rows = this.GetRowCount(columnValuesPairs, clientIds, isLikeSearch, filter);
            return (rows > 0);
        }

        /// <summary>
        /// True only for exactly one matching row; no rows or two or more give false. With null
        /// pairs no column condition is added, so only client, filter and group type restrict the
        /// count, which is how GetValueRowIfUnique uses it.
        /// </summary>
        private bool IsUnique(Dictionary<string, object> columnValuesPairs, List<int> clientIds, bool isLikeSearch = false, DatabaseSearchCacheFilter filter = null)
        {
            int rows = this.GetRowCount(columnValuesPairs, clientIds, isLikeSearch, filter);
            return (rows == 1);
        }

        /// <summary>
        /// Executes the word-by-word LIKE search over several columns. A SqlException is logged
        /// together with its query and then rethrown, so GetValues fails rather than returning a
        /// partial list.
        /// </summary>
        private ValuesPerColumnList GetRows_With_Like(List<string> columnNamesForSearch, IEnumerable<string> valuesForSearch, List<string> returnColumns, List<int> clientIds, List<string> categories, int maxRows = 0, DatabaseSearchCacheFilter filter = null)
        {
            ValuesPerColumnList ret = EmptyCopy.CreateEmptyCopy();
            var internalReturnColumns = this.TranslateColumnNamesToInternalNames(returnColumns);

            string query = this.BuildQueryWith_LIKE_Search(valuesForSearch, columnNamesForSearch, this._tableName, internalReturnColumns, clientIds, categories, maxRows, false, filter);

            Dictionary<string, List<string>> retInternal = this.CreateDictionaryForInternalColumns();

            using (IDBConnection dbConn = (IDBConnection)_dbConnection.Clone())
            {
                dbConn.Open();
                try
                {
                    using (new SQLQueryPerformanceStopwatch(query, _log, 1000))
                    {
                        using (IDbCommand command = valreza.Data.Statics.GetCommand(query, dbConn))
                        {
                            // CommandTimeout is in seconds, so this query may run for up to 45
                            // seconds.
                            command.CommandTimeout = 45;
                            using (IDataReader dataReader = command.ExecuteReader())
                            {
                                while (dataReader.Read())
                                {
                                    // Each row appends one value to every return column's list.
                                    // All lists therefore stay the same length, and position i
                                    // across them forms row i.
                                    AddRowToValuesPerColumnList(dataReader, retInternal, internalReturnColumns);
                                }
                            }
                        }
                    }
                }
                catch (System.Data.SqlClient.SqlException)
                {
                    _log.Error(query);
                    throw;
                }
                dbConn.Dispose();
            }

            this.TranslateInternalDictionaryToExternal(retInternal, ret);
            return ret;
        }

        /// <summary>
        /// Full-text variant of the search. The comma string of search columns goes through
        /// GetInternalColumnName as a single name, and any database error propagates to the caller.
        /// </summary>
        private ValuesPerColumnList GetRows_With_Contains(string columnNameForSelect, IEnumerable<string> valuesForSearch, List<string> returnColumns, List<int> clientIds, List<string> categories, int maxRows = 0, DatabaseSearchCacheFilter filter = null)
        {
            ValuesPerColumnList ret = EmptyCopy.CreateEmptyCopy();
            var internalReturnColumns = this.TranslateColumnNamesToInternalNames(returnColumns);

            string internalColumnNameForSelect = this.GetInternalColumnName(columnNameForSelect);
            string query = this.BuildQueryWith_CONTAINS_Search(valuesForSearch, internalColumnNameForSelect, this._tableName, internalReturnColumns, clientIds, categories, maxRows, false, filter);

            Dictionary<string, List<string>> retInternal = this.CreateDictionaryForInternalColumns();

            using (IDBConnection dbConn = (IDBConnection)_dbConnection.Clone())
            {
                dbConn.Open();
                using (new SQLQueryPerformanceStopwatch(query, _log, 1000))
                {
                    using (IDbCommand command = valreza.Data.Statics.GetCommand(query, dbConn))
                    {
                        using (IDataReader dataReader = command.ExecuteReader())
                        {
                            while (dataReader.Read())
                            {
                                AddRowToValuesPerColumnList(dataReader, retInternal, internalReturnColumns);
                            }
                        }
                    }
                }
                dbConn.Dispose();
            }

            this.TranslateInternalDictionaryToExternal(retInternal, ret);
            return ret;
        }

        /// <summary>
        /// Goes through RowCount, whose result is cached per client ids and filter for as long as
        /// this instance lives.
        /// </summary>
        public bool IsEmpty(List<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            int count = this.RowCount(clientIds, filter);
            return (count == 0);
        }

        /// <summary>
        /// Counts, and caches, only rows where the column is neither NULL nor ''.
        /// </summary>
        public bool ColumnIsEmpty(List<int> clientIds, string columnName, DatabaseSearchCacheFilter filter = null)
        {
            int count = this.RowCountForColumn(clientIds, columnName, filter);
            return (count == 0);
        }

        /// <summary>
        /// Parameterized search over all template columns. Errors inside GetRows are logged and
        /// yield whatever rows were read before the failure, often none.
        /// </summary>
        public IValueRow[] GetByValueRowSearchContainer(ValueRowSearchContainer valueRowSearchContainer, ICollection<int> clientIds)
        {
            List<string> returnColumns = this.GetColumnNames();
            ValuesPerColumnList valuesByColumn = this.GetRows(valueRowSearchContainer, returnColumns, clientIds);
            var valueRows = valuesByColumn.GetAllValueRows();
            return valueRows.Cast<IValueRow>().ToArray();
        }

        /// <summary>
        /// Builds a parameterized query: column names and operators are written into the SQL text,
        /// and values are passed as parameters. The first search field that resolves to no settings
        /// entry, neither by key nor by LinkedInternalNameOfField, ends the search with an empty
        /// result.
        /// </summary>
        private ValuesPerColumnList GetRows(ValueRowSearchContainer columnValuesPairsToSearch, List<string> returnColumns, ICollection<int> clientIds)
        {
            var internalReturnColumns = this.TranslateColumnNamesToInternalNames(returnColumns);
            string columns = ConnectColumns(internalReturnColumns) ?? "";
            string searchPart = "";
            IDictionary<string, object> parameters = new Dictionary<string, object>(columnValuesPairsToSearch.Query.Count);
            if (columnValuesPairsToSearch.Query.Count == 0)
            {
                _log.Warn("GetRows without any Query-Parameters");
            }

            foreach (ValueRowSearch search in columnValuesPairsToSearch.Query)
            {
                string columnName = search.FieldName;
                string searchOperator = search.Operator;
                object value = search.Value;

                ColumnDisplaySettings settings;
                if (!_columnDisplaySettings.TryGetValue(columnName, out settings))
                {
                    settings = _columnDisplaySettings.Values.FirstOrDefault(x => x.LinkedInternalNameOfField == columnName);
                }

                if (settings == null)
                {
                    string message = "ColumnName=" + columnName + " is not supported for " + InternalNameOfValueList;
                    _log.Warn(message);
                    return EmptyCopy.CreateEmptyCopy();
                }

                string internalColumnName = !string.IsNullOrWhiteSpace(settings.ColumnNameInValueListTable) ? settings.ColumnNameInValueListTable : columnName;
                // Parameter names carry the count of parameters added so far. Searches on Amount
                // then Date become @Amount_0 and @Date_1. An IValueRow value instead adds
                // Amount_0K and Amount_0D, so the next field gets the suffix 2.
                string parameterName = columnName + "_" + parameters.Count;
                string condition;
                // A row value matches when either its key or its display value satisfies the same
                // operator.
                if (value is IValueRow valueRow)
                {
                    parameters.Add(parameterName + "K", valueRow.Key);
                    parameters.Add(parameterName + "D", valueRow.DisplayValue);
                    condition = " (" + internalColumnName + " " + searchOperator + " @" + parameterName + "K OR " + internalColumnName + " " + searchOperator + " @" + parameterName + "D)";
                }
                else
                {
                    condition = " " + internalColumnName + " " + searchOperator + " @" + parameterName;
                    parameters.Add(parameterName, value);
                }

                if (!string.IsNullOrEmpty(searchPart))
                {
                    searchPart += " AND ";
                }
                searchPart += condition;
            }

            string whereClause = "";
            // IgnoreClientFilter leaves out the client condition entirely, so rows of every client
            // are searched.
            if (!IgnoreClientFilter)
            {
                string clientIdPart = BuildClientIdQuerypart(clientIds);
                whereClause = AddToWhereClause(clientIdPart, whereClause);
            }
            whereClause = AddToWhereClause(searchPart, whereClause);
            whereClause = AddToWhereClause(BuildValueListGroupTypeQuerypart(ValueListRowGroupLoadType), whereClause);

            string top = "";
            // TOP n is written only when LimitResultsTo is positive; 0 or less reads every
            // matching row.
            if (columnValuesPairsToSearch.LimitResultsTo > 0)
            {
                top = string.Format(" TOP {0}", columnValuesPairsToSearch.LimitResultsTo);
            }

            string query;
            if (!string.IsNullOrEmpty(whereClause))
            {
                query = "SELECT" + top + " " + columns + " FROM " + _tableName + " WITH (nolock) WHERE " + whereClause;
            }
            else
            {
                query = "SELECT" + top + " " + columns + " FROM " + _tableName + " WITH (nolock)";
            }
            query = AppendOrderBy(columnValuesPairsToSearch, query);

            Dictionary<string, List<string>> retInternal = this.CreateDictionaryForInternalColumns();

            try
            {
                using (IDBConnection dbConn = (IDBConnection)_dbConnection.Clone())
                {
                    dbConn.Open();
                    using (new SQLQueryPerformanceStopwatch(query, _log, 1000))
                    {
                        using (IDbCommand command = valreza.Data.Statics.GetCommand(query, dbConn))
                        {
                            // Values of type decimal, double or DateTime keep their type as
                            // parameters, so the database compares them as numbers or dates. Every
                            // other value, including ints and bools, is sent as its ToString()
                            // text, and null is passed as null.
                            foreach (var parameter in parameters)
                            {
                                DbParameter dbParameter = null;
                                if (parameter.Value != null)
                                {
                                    Type valueType = parameter.Value.GetType();
                                    if (valueType == typeof(decimal) || valueType == typeof(double) || valueType == typeof(DateTime)
                                        || valueType == typeof(decimal?) || valueType == typeof(double?) || valueType == typeof(DateTime?))
                                    {
                                        dbParameter = valreza.Data.Database.GetDbParameter(parameter.Key, parameter.Value, dbConn.Connection);
                                    }
                                }
                                if (dbParameter == null)
                                {
                                    dbParameter = valreza.Data.Database.GetDbParameter(parameter.Key, parameter.Value?.ToString(), dbConn.Connection);
                                }
                                command.Parameters.Add(dbParameter);
                            }

                            using (IDataReader dataReader = command.ExecuteReader())
                            {
                                while (dataReader.Read())
                                {
                                    AddRowToValuesPerColumnList(dataReader, retInternal, internalReturnColumns);
                                }
                            }
                        }
                    }
                    dbConn.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a KeyNotFoundException for a return column missing from
                // the internal dictionary, is logged with the last SQL text and not rethrown. The
                // result then holds only the rows read before the failure.
                _log.Error("Error " + ex.Message + " for DatabaseSearchCache.GetRows() in " + valreza.Data.Statics.LastSqlQuery);
            }

            ValuesPerColumnList ret = EmptyCopy.CreateEmptyCopy();
            // The row count is taken from the first column's list, because all lists grow
            // together.
            int rowCount = retInternal.FirstOrDefault().Value?.Count ?? 0;
            // Without a limit, more than 100 rows only logs a warning. With a limit, reaching it
            // logs an error, or a fatal entry on a developer PC, and breaks into an attached
            // debugger, because the TOP may have left out further matches.
            if (columnValuesPairsToSearch.LimitResultsTo <= 0 && rowCount > 100)
            {
                _log.Warn(string.Format("Found {0} Entries for '{1}'", rowCount, query));
            }
            else if (columnValuesPairsToSearch.LimitResultsTo > 0 && rowCount >= columnValuesPairsToSearch.LimitResultsTo)
            {
                string message = string.Format("Found {0} Entries and Limited by TOP {1} for '{2}' ", rowCount, columnValuesPairsToSearch.LimitResultsTo, query);
                if (DebugTools.IsDeveloperPC())
                {
                    _log.Fatal(message);
                }
                else
                {
                    _log.Error(message);
                }
                DebugTools.BreakIfDebuggerIsAttached(message);
            }

            this.TranslateInternalDictionaryToExternal(retInternal, ret);
            return ret;
        }

        /// <summary>
        /// Resolves OrderByColumn to a table column and writes the result back into the container,
        /// so the caller afterwards sees the resolved or cleared value. An empty value defaults to
        /// the first column whose linked field name contains 'ServiceDate'. A given value is
        /// matched against table column, linked field and display name, in that order, and a value
        /// that matches none becomes null.
        /// </summary>
        private string AppendOrderBy(ValueRowSearchContainer columnValuesPairsToSearch, string query)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(columnValuesPairsToSearch.OrderByColumn))
                {
                    columnValuesPairsToSearch.OrderByColumn = this.ColumnDisplaySettings.Values
                        .FirstOrDefault(x => x.LinkedInternalNameOfField != null && x.LinkedInternalNameOfField.Contains("ServiceDate"))?.ColumnNameInValueListTable;
                }
                else
                {
                    var orderBySettings = this.ColumnDisplaySettings.Values.FirstOrDefault(x => x.ColumnNameInValueListTable == columnValuesPairsToSearch.OrderByColumn);
                    if (orderBySettings == null)
                    {
                        orderBySettings = this.ColumnDisplaySettings.Values.FirstOrDefault(x => x.LinkedInternalNameOfField == columnValuesPairsToSearch.OrderByColumn);
                    }
                    if (orderBySettings == null)
                    {
                        orderBySettings = this.ColumnDisplaySettings.Values.FirstOrDefault(x => x.ColumnName == columnValuesPairsToSearch.OrderByColumn);
                    }
                    columnValuesPairsToSearch.OrderByColumn = orderBySettings?.ColumnNameInValueListTable;
                }

                // Without an order column, tables whose name contains 'Value_' are ordered by Id,
                // and other tables keep the database's own order. An exception is logged and the
                // query is returned as built so far.
                if (!string.IsNullOrWhiteSpace(columnValuesPairsToSearch.OrderByColumn))
                {
                    query += " ORDER BY " + columnValuesPairsToSearch.OrderByColumn + ";";
                }
                else if (_tableName.Contains("Value_"))
                {
                    query += " ORDER BY Id;";
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            return query;
        }

        /// <summary>
        /// Core lookup behind most public methods. The pairs are split into like, synonym and equal
        /// conditions by column type, combined with client, filter and group-type parts, and read
        /// in IdColumnName order. selectModificator is written directly after SELECT, for example
        /// 'Top(1) '. Errors are logged, not thrown, so a failed query looks like an empty result;
        /// zero rows also logs a warning with the last SQL text.
        /// </summary>
        private ValuesPerColumnList GetRows(IDictionary<string, object> columnValuesPairsToSearch, List<string> returnColumns, IList<int> clientIds, bool isLikeSearch = false, string selectModificator = "", DatabaseSearchCacheFilter filter = null, bool ignoreClientId = false)
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            Dictionary<string, object> columnValuesPairsForLike = new Dictionary<string, object>();
            Dictionary<string, object> columnValuesPairsForSynonyms = new Dictionary<string, object>();
            Dictionary<string, object> columnValuesPairsForEqual = new Dictionary<string, object>();
            this.FillColumnValuePairs(columnValuesPairsToSearch, columnValuesPairsForLike, columnValuesPairsForEqual, columnValuesPairsForSynonyms, isLikeSearch);

            var internalReturnColumns = this.TranslateColumnNamesToInternalNames(returnColumns);
            string query = BuildQueryWith_Contains_and_Equal(columnValuesPairsForEqual, columnValuesPairsForLike, columnValuesPairsForSynonyms, _tableName, false, internalReturnColumns, clientIds, selectModificator, filter, ignoreClientId);

            Dictionary<string, List<string>> retInternal = this.CreateDictionaryForInternalColumns();

            try
            {
                using (IDBConnection dbConn = (IDBConnection)_dbConnection.Clone())
                {
                    dbConn.Open();
                    using (new SQLQueryPerformanceStopwatch(query, _log, 1000))
                    {
                        using (IDbCommand command = valreza.Data.Statics.GetCommand(query, dbConn))
                        {
                            using (IDataReader dataReader = command.ExecuteReader())
                            {
                                while (dataReader.Read())
                                {
                                    AddRowToValuesPerColumnList(dataReader, retInternal, internalReturnColumns);
                                }
                            }
                        }
                    }
                    dbConn.Dispose();
                }
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                _log.Error(ex.Message + " at " + query);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            stopwatch.Stop();

            int rowCount = retInternal.FirstOrDefault().Value?.Count ?? 0;
            DebugCTTools.WriteLine4Debug(string.Format("Found {0} Rows for {1} in {2}ms", rowCount, _tableName, stopwatch.ElapsedMilliseconds), true);
            if (rowCount == 0)
            {
                _log.Warn("No Results for " + valreza.Data.Statics.LastSqlQuery);
            }

            ValuesPerColumnList ret = EmptyCopy.CreateEmptyCopy();
            this.TranslateInternalDictionaryToExternal(retInternal, ret);
            return ret;
        }

        /// <summary>
        /// Moves each table column's values into the result under its external name. It then
        /// replaces translation CSV cells with their current-culture text.
        /// </summary>
        private void TranslateInternalDictionaryToExternal(Dictionary<string, List<string>> internalDict, ValuesPerColumnList ret)
        {
            foreach (var pair in internalDict)
            {
                string externalColumnName = GetExternalColumnName(pair.Key);
                ret[externalColumnName].AddRange(pair.Value);
            }
            TranslateCSVColumns(ret);
        }

        /// <summary>
        /// Only columns typed TranslationCSV are changed, and they are changed in place; a null
        /// cell is parsed as ''. A parse failure is logged, and every cell not yet converted stays
        /// raw CSV.
        /// </summary>
        private void TranslateCSVColumns(ValuesPerColumnList valuesPerColumnList)
        {
            List<ColumnDisplaySettings> csvColumns = this.ColumnDisplaySettings.Values.Where(x => x.ColumnType == ValueListColumnType.TranslationCSV).ToList();
            if (!csvColumns.Any())
            {
                return;
            }

            try
            {
                var converter = new DisplayNameTranslationContainerCSVConverter();
                foreach (var csvColumn in csvColumns)
                {
                    if (!valuesPerColumnList.ContainsKey(csvColumn.ColumnName))
                    {
                        continue;
                    }

                    List<object> values = valuesPerColumnList[csvColumn.ColumnName];
                    for (int i = 0; i < values.Count; i++)
                    {
                        string csv = values[i]?.ToString() ?? "";
                        DisplayNameTranslationContainer container = converter.FromCSV(csv);
                        values[i] = container.TextForCurrentCulture;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Creates one empty list per template column, keyed by table column name.
        /// AddRowToValuesPerColumnList indexes this dictionary by each return column, so a return
        /// column that is not among these keys throws a KeyNotFoundException. Two template columns
        /// that map to the same table column make Add throw an ArgumentException.
        /// </summary>
        private Dictionary<string, List<string>> CreateDictionaryForInternalColumns()
        {
            Dictionary<string, List<string>> ret = new Dictionary<string, List<string>>();
            foreach (var dataPair in this.EmptyCopy)
            {
                string internalColumnName = GetInternalColumnName(dataPair.Key);
                ret.Add(internalColumnName, new List<string>());
            }
            return ret;
        }

        private void AddRowToValuesPerColumnList(IDataReader reader, Dictionary<string, List<string>> ret, List<string> returnColumns)
        {
            foreach (string column in returnColumns)
            {
                string value = reader.GetFromReader<string>(column);
                List<string> values = ret[column];
                values.Add(value);
            }
        }

        /// <summary>
        /// Sorts search pairs, keyed by table column, by how they must be matched. A column
        /// resolves by settings key first, then by LinkedInternalNameOfField. A LIKE search, the
        /// SearchWords and Suchtexte columns and SearchText-typed columns go to the like bucket;
        /// Synonyms-typed columns go to the synonym bucket; everything else, plus IdColumnName
        /// without settings, goes to equality. Unknown columns are dropped with a warning, so the
        /// query simply runs without that condition. Null input leaves all buckets empty.
        /// </summary>
        private void FillColumnValuePairs(IDictionary<string, object> columnValuesPairs, Dictionary<string, object> columnValuesPairsForLike, Dictionary<string, object> columnValuesPairsForEqual, Dictionary<string, object> columnValuesPairsForSynonyms, bool isLikeSearch = false)
        {
            if (columnValuesPairs == null)
            {
                return;
            }

            foreach (var pair in columnValuesPairs)
            {
                string columnName = pair.Key;
                object value = pair.Value;

                ColumnDisplaySettings settings;
                if (_columnDisplaySettings.ContainsKey(columnName))
                {
                    settings = _columnDisplaySettings[columnName];
                }
                else
                {
                    settings = _columnDisplaySettings.Values.FirstOrDefault(x => x.LinkedInternalNameOfField == columnName);
                }

                if (settings != null)
                {
                    ValueListColumnType columnType = settings.ColumnType;
                    string internalColumnName = !string.IsNullOrWhiteSpace(settings.ColumnNameInValueListTable) ? settings.ColumnNameInValueListTable : columnName;
                    if (isLikeSearch || IsSearchColumn(columnName) || columnType == ValueListColumnType.SearchText)
                    {
                        columnValuesPairsForLike.Add(internalColumnName, value);
                    }
                    else if (columnType == ValueListColumnType.Synonyms)
                    {
                        columnValuesPairsForSynonyms.Add(internalColumnName, value);
                    }
                    else
                    {
                        columnValuesPairsForEqual.Add(internalColumnName, value);
                    }
                }
                else if (columnName == IdColumnName)
                {
                    columnValuesPairsForEqual.Add(columnName, value);
                }
                else
                {
                    string message = "ColumnName=" + columnName + " is not supported for " + InternalNameOfValueList;
                    _log.Warn(message);
                }
            }
        }

        /// <summary>
        /// Writes every value into the SQL text, with single quotes doubled by SqlEscape. forCount
        /// replaces the column list with count(*) and drops the ORDER BY. ignoreClientId or
        /// IgnoreClientFilter drops the client part.
        /// </summary>
        private string BuildQueryWith_Contains_and_Equal(Dictionary<string, object> columnValuesPairsForEqual, Dictionary<string, object> columnValuesPairsForLike, Dictionary<string, object> columnValuesPairsForSynonyms, string tableName, bool forCount, List<string> returnColumns, IList<int> clientIds, string selectModificator = "", DatabaseSearchCacheFilter filter = null, bool ignoreClientId = false)
        {
            string columns;
            if (forCount)
            {
                columns = "count(*)";
            }
            else
            {
                columns = ConnectColumns(returnColumns) ?? "";
            }

            string searchPart = "";
            foreach (var pair in columnValuesPairsForLike)
            {
                if (!string.IsNullOrEmpty(searchPart)) searchPart += " AND ";
                string value = pair.Value?.ToString() ?? "";
                // Multi-value columns use the equals-or-contains match. Other columns use LIKE
                // '%v%' when there is no full-text index, and a CONTAINS prefix term when there is
                // one.
                if (IsMultiColumn(pair.Key))
                {
                    searchPart += BuildQueryForMultiColumn(new List<string>() { value }, pair.Key);
                }
                else if (!_hasFullTextIndex)
                {
                    searchPart += " " + pair.Key + " LIKE '%" + SqlEscape(value) + "%'";
                }
                else if (value.Contains(".") && !value.EndsWith("."))
                {
                    string switchedValue = SwitchCaseAfterPoint(value);
                    searchPart += "( CONTAINS((" + pair.Key + "), '\"" + SqlEscape(value) + "*\"') OR CONTAINS((" + pair.Key + "), '\"" + SqlEscape(switchedValue) + "*\"') )";
                }
                else
                {
                    searchPart += " CONTAINS((" + pair.Key + "), '\"" + SqlEscape(value) + "*\"')";
                }
            }

            // Matches the value wrapped in single or double quotes inside the stored text. For
            // 'car', a cell holding 'car','auto' matches the first pattern and one holding "car"
            // matches the second, while 'carpet' matches neither.
            foreach (var pair in columnValuesPairsForSynonyms)
            {
                if (!string.IsNullOrEmpty(searchPart)) searchPart += " AND ";
                string value = SqlEscape(pair.Value?.ToString() ?? "");
                searchPart += " (" + pair.Key + " LIKE '%''" + value + "''%' OR " + pair.Key + " LIKE '%\"" + value + "\"%')";
            }

            foreach (var pair in columnValuesPairsForEqual)
            {
                string condition;
                // decimal and int values are written unquoted, with ',' turned into '.', so a
                // decimal formatted as 12,5 under a comma culture is written as 12.5.
                if (pair.Value is decimal || pair.Value is int)
                {
                    condition = " " + pair.Key + " = " + pair.Value.ToString().Replace(",", ".");
                }
                else if (pair.Value == null)
                {
                    condition = "(" + pair.Key + " IS NULL)";
                }
                else
                {
                    string value = SqlEscape(pair.Value?.ToString() ?? "");
                    // A numeric string on the Id column is compared unquoted, as in Id = 42; other
                    // strings are quoted. A blank string also matches NULL, giving (Col = '' OR
                    // Col IS NULL).
                    if (pair.Key == IdColumnName && long.TryParse(value, out _))
                    {
                        condition = " " + pair.Key + " = " + value;
                    }
                    else
                    {
                        condition = " " + pair.Key + " = '" + value + "'";
                    }
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        condition = "(" + condition + " OR " + pair.Key + " IS NULL)";
                    }
                }

                if (!string.IsNullOrEmpty(searchPart)) searchPart += " AND ";
                searchPart += condition;
            }

            string whereClause = "";
            if (!ignoreClientId && !IgnoreClientFilter)
            {
                string clientIdPart = BuildClientIdQuerypart(clientIds);
                whereClause = AddToWhereClause(clientIdPart, whereClause);
            }
            whereClause = AddToWhereClause(searchPart, whereClause);
            whereClause = AddToWhereClause(BuildFilterQuerypart(filter), whereClause);
            whereClause = AddToWhereClause(BuildValueListGroupTypeQuerypart(ValueListRowGroupLoadType), whereClause);

            string query;
            if (!string.IsNullOrEmpty(whereClause))
            {
                query = "SELECT " + selectModificator + columns + " FROM " + tableName + " WITH (nolock) WHERE " + whereClause;
            }
            else
            {
                query = "SELECT " + selectModificator + columns + " FROM " + tableName + " WITH (nolock)";
            }

            if (!string.IsNullOrEmpty(IdColumnName) && !forCount)
            {
                query += " ORDER BY " + IdColumnName;
            }
            return query;
        }

        /// <summary>
        /// True for the search-text column, the category column, and any table column typed
        /// SearchText, Category or Synonyms. Such columns get the equals-or-contains match built by
        /// BuildQueryForMultiColumn.
        /// </summary>
        private bool IsMultiColumn(string key)
        {
            string searchTextColumnName = GetSearchTextColumnName();
            if (!string.IsNullOrEmpty(searchTextColumnName) && key == GetInternalColumnName(GetSearchTextColumnName()))
            {
                return true;
            }
            if (key == CategoryColumnName)
            {
                return true;
            }

            foreach (var setting in _columnDisplaySettings)
            {
                if (setting.Value.ColumnNameInValueListTable == key)
                {
                    if (setting.Value.ColumnType == ValueListColumnType.SearchText
                        || setting.Value.ColumnType == ValueListColumnType.Category
                        || setting.Value.ColumnType == ValueListColumnType.Synonyms)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Joins columns with commas, bracketing names that contain spaces; for example
        /// ['Id','First Name'] gives 'Id,[First Name]'.
        /// </summary>
        private static string ConnectColumns(List<string> returnColumns)
        {
            string columns = "";
            foreach (string returnColumn in returnColumns)
            {
                if (!string.IsNullOrEmpty(columns)) columns += ",";
                columns += EscapeColumnName(returnColumn);
            }
            return columns;
        }

        private static string EscapeColumnName(string returnColumn)
        {
            string columnName = returnColumn;
            if (columnName.Contains(" ") && !columnName.Contains("["))
            {
                columnName = "[" + columnName + "]";
            }
            return columnName;
        }

        /// <summary>
        /// Wraps each non-empty part in parentheses and joins the parts with AND.
        /// AddToWhereClause("a=1", "") gives "(a=1)"; adding "b=2" then gives "(a=1) AND (b=2)".
        /// Null or empty parts are skipped.
        /// </summary>
        private static string AddToWhereClause(string equalPart, string whereClause)
        {
            if (!string.IsNullOrEmpty(equalPart))
            {
                if (!string.IsNullOrEmpty(whereClause))
                {
                    whereClause += " AND ";
                }
                whereClause += "(" + equalPart + ")";
            }
            return whereClause;
        }

        /// <summary>
        /// TOP is written only for maxRows above 1, so 0, 1 and -1 all read every match.
        /// GetRows_With_Contains passes withOrder false, so its query has no ORDER BY.
        /// </summary>
        private string BuildQueryWith_CONTAINS_Search(IEnumerable<string> valuesForContainsPart, string columnName, string tableName, List<string> returnColumns, List<int> clientIds, List<string> categories, int maxRows, bool withOrder, DatabaseSearchCacheFilter filter)
        {
            string columns = ConnectColumns(returnColumns);
            string containsPart = ConnectColumnsAndValuesWithContains(valuesForContainsPart, columnName);
            string clientIdPart = BuildClientIdQuerypart(clientIds);
            string whereClause = "";
            if (!IgnoreClientFilter)
            {
                whereClause = AddToWhereClause(clientIdPart, whereClause);
            }
            whereClause = AddToWhereClause(containsPart, whereClause);
            whereClause = AddToWhereClause(BuildCategoryQuerypart(categories), whereClause);
            whereClause = AddToWhereClause(BuildFilterQuerypart(filter), whereClause);
            whereClause = AddToWhereClause(BuildValueListGroupTypeQuerypart(ValueListRowGroupLoadType), whereClause);

            string top = "";
            if (maxRows > 1)
            {
                top = string.Format(" TOP ({0}) ", maxRows);
            }

            string query = "SELECT " + top + columns + " FROM " + tableName + " WITH (nolock)";
            if (!string.IsNullOrEmpty(whereClause))
            {
                query += " WHERE " + whereClause;
            }
            if (!string.IsNullOrEmpty(IdColumnName) && withOrder)
            {
                query += " ORDER BY " + IdColumnName;
            }
            return query;
        }

        /// <summary>
        /// Same WHERE structure as the CONTAINS query, but each word is matched with LIKE in every
        /// search column. As there, TOP appears only for maxRows above 1.
        /// </summary>
        private string BuildQueryWith_LIKE_Search(IEnumerable<string> valuesForContainsPart, List<string> searchColumnNames, string tableName, List<string> returnColumns, List<int> clientIds, List<string> categories, int maxRows, bool withOrder, DatabaseSearchCacheFilter filter)
        {
            string columns = ConnectColumns(returnColumns);
            string likePart = ConnectColumnsAndValuesWithLike(valuesForContainsPart, searchColumnNames);
            string whereClause = "";
            if (!IgnoreClientFilter)
            {
                whereClause = AddToWhereClause(BuildClientIdQuerypart(clientIds), whereClause);
            }
            whereClause = AddToWhereClause(likePart, whereClause);
            whereClause = AddToWhereClause(BuildCategoryQuerypart(categories), whereClause);
            whereClause = AddToWhereClause(BuildFilterQuerypart(filter), whereClause);
            whereClause = AddToWhereClause(BuildValueListGroupTypeQuerypart(ValueListRowGroupLoadType), whereClause);

            string top = "";
            if (maxRows > 1)
            {
                top = string.Format(" TOP ({0}) ", maxRows);
            }

            string query = "SELECT " + top + columns + " FROM " + tableName + " WITH (nolock)";
            if (!string.IsNullOrEmpty(whereClause))
            {
                query += " WHERE " + whereClause;
            }
            if (!string.IsNullOrEmpty(IdColumnName) && withOrder)
            {
                query += " ORDER BY " + IdColumnName;
            }
            return query;
        }

        /// <summary>
        /// Each word becomes a quoted prefix term 'word*', and all terms are joined with AND. A
        /// word with an inner dot also accepts its case-switched form, as in 'x.Yz*' OR 'x.yz*'.
        /// </summary>
        private static string ConnectColumnsAndValuesWithContains(IEnumerable<string> valuesForContainsPart, string columnName)
        {
            string containsPart = "";
            foreach (string value in valuesForContainsPart)
            {
                if (!string.IsNullOrEmpty(containsPart)) containsPart += " AND ";
                if (value.Contains(".") && !value.EndsWith("."))
                {
                    string switchedValue = SwitchCaseAfterPoint(value);
                    containsPart += "( CONTAINS((" + columnName + "), '\"" + SqlEscape(value) + "*\"') OR CONTAINS((" + columnName + "), '\"" + SqlEscape(switchedValue) + "*\"') )";
                }
                else
                {
                    containsPart += " CONTAINS((" + columnName + "), '\"" + SqlEscape(value) + "*\"')";
                }
            }
            return containsPart;
        }

        /// <summary>
        /// Keeps the first segment unchanged and flips the case of the first letter of every later
        /// segment; 'ab.Cd.ef' becomes 'ab.cd.Ef'. Callers pass only values that contain a dot and
        /// do not end with one.
        /// </summary>
        private static string SwitchCaseAfterPoint(string val)
        {
            string[] parts = val.Split('.');
            string ret = "";
            int index = 0;
            foreach (string part in parts)
            {
                if (index == 0)
                {
                    ret += part;
                }
                else if (char.IsUpper(part[0]))
                {
                    ret += ".";
                    if (part.Length > 1)
                    {
                        ret += part[0].ToString().ToLower() + part.Substring(1);
                    }
                    else
                    {
                        ret += part[0].ToString().ToLower();
                    }
                }
                else
                {
                    ret += ".";
                    if (part.Length > 1)
                    {
                        ret += part[0].ToString().ToUpper() + part.Substring(1);
                    }
                    else
                    {
                        ret += part[0].ToString().ToUpper();
                    }
                }
                index++;
            }
            return ret;
        }

        /// <summary>
        /// Each word must occur in at least one column. Words ['ab','cd'] over [Name, City] give
        /// (Name LIKE '%ab%' OR City LIKE '%ab%') AND (Name LIKE '%cd%' OR City LIKE '%cd%').
        /// </summary>
        private static string ConnectColumnsAndValuesWithLike(IEnumerable<string> valuesForContainsPart, List<string> columnNames)
        {
            string likePart = "";
            foreach (string value in valuesForContainsPart)
            {
                string columnsPart = "";
                foreach (string columnName in columnNames)
                {
                    if (!string.IsNullOrEmpty(columnsPart))
                    {
                        columnsPart += " OR ";
                    }
                    columnsPart += EscapeColumnName(columnName) + " LIKE '%" + SqlEscape(value) + "%'";
                }
                if (!string.IsNullOrEmpty(likePart)) likePart += " AND ";
                likePart += "(" + columnsPart + ")";
            }
            return likePart;
        }

        /// <summary>
        /// Selects rows whose column is neither '' nor NULL, ordered by Id when an Id column
        /// exists. There is no TOP, so every such row is read, and the WHERE clause is never empty.
        /// </summary>
        private string BuildQueryWith_FOR_EMPTY_Column(string columnName, string tableName, List<string> returnColumns, List<string> categories, List<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            string columns = ConnectColumns(returnColumns);
            string notEmptyPart = columnName + " <> '' and " + columnName + " is not null";
            string whereClause = "";
            if (!IgnoreClientFilter)
            {
                whereClause = AddToWhereClause(BuildClientIdQuerypart(clientIds), whereClause);
            }
            whereClause = AddToWhereClause(notEmptyPart, whereClause);
            whereClause = AddToWhereClause(BuildCategoryQuerypart(categories), whereClause);
            whereClause = AddToWhereClause(BuildFilterQuerypart(filter), whereClause);
            whereClause = AddToWhereClause(BuildValueListGroupTypeQuerypart(ValueListRowGroupLoadType), whereClause);

            string query = "SELECT " + columns + " FROM " + tableName + " WITH (nolock) WHERE " + whereClause;
            if (!string.IsNullOrEmpty(IdColumnName))
            {
                query += " ORDER BY " + IdColumnName;
            }
            return query;
        }

        /// <summary>
        /// Blank values are skipped; numeric values on the Id column go unquoted and all others are
        /// quoted, so ['7',' ','x'] on Id gives Id in (7,'x'). When no value remains, no IN
        /// condition is written and every row passing the client, category, filter and group parts
        /// is returned. CheckColumnForContainingWord and TryMatchTextToColumnValues rely on this to
        /// load a whole column.
        /// </summary>
        private string BuildQueryWith_IN_Search(List<string> valuesForEqualSearch, string columnName, string tableName, List<string> returnColumns, List<string> categories, List<int> clientIds, int maxRows, DatabaseSearchCacheFilter filter = null)
        {
            string columns = ConnectColumns(returnColumns);
            string values = "";
            foreach (string value in valuesForEqualSearch)
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    continue;
                }
                if (!string.IsNullOrEmpty(values))
                {
                    values += ",";
                }
                if (columnName == IdColumnName && long.TryParse(value, out _))
                {
                    values += SqlEscape(value);
                }
                else
                {
                    values += "'" + SqlEscape(value) + "'";
                }
            }

            string inPart = "";
            if (!string.IsNullOrEmpty(columnName) && !string.IsNullOrWhiteSpace(values))
            {
                inPart = EscapeColumnName(columnName) + " in (" + values + ")";
            }

            string whereClause = "";
            if (!IgnoreClientFilter)
            {
                whereClause = AddToWhereClause(BuildClientIdQuerypart(clientIds), whereClause);
            }
            whereClause = AddToWhereClause(inPart, whereClause);
            whereClause = AddToWhereClause(BuildCategoryQuerypart(categories), whereClause);
            whereClause = AddToWhereClause(BuildFilterQuerypart(filter), whereClause);
            whereClause = AddToWhereClause(BuildValueListGroupTypeQuerypart(ValueListRowGroupLoadType), whereClause);

            string top = "";
            if (maxRows > 1)
            {
                top = string.Format(" TOP ({0}) ", maxRows);
            }

            string query;
            if (string.IsNullOrEmpty(whereClause))
            {
                query = "SELECT " + top + columns + " FROM " + tableName + " WITH (nolock)";
            }
            else
            {
                query = "SELECT " + top + columns + " FROM " + tableName + " WITH (nolock) WHERE " + whereClause;
            }
            if (!string.IsNullOrEmpty(IdColumnName))
            {
                query += " ORDER BY " + IdColumnName;
            }
            return query;
        }

        /// <summary>
        /// Doubles single quotes so a value stays inside its SQL literal: it's becomes it''s. Null
        /// is returned as null.
        /// </summary>
        private static string SqlEscape(string val)
        {
            if (val == null)
                return val;
            return val.Replace("'", "''");
        }

        /// <summary>
        /// Values are OR-ed, so any one value contained in the column selects the row. This query
        /// carries no WITH (nolock) hint, unlike the other SELECTs here.
        /// </summary>
        private string BuildQueryWith_LIKE_Search(List<string> valuesForEqualSearch, string columnName, string tableName, List<string> returnColumns, List<string> categories, List<int> clientIds, int maxRows, DatabaseSearchCacheFilter filter = null)
        {
            string columns = ConnectColumns(returnColumns);
            string likePart = "";
            foreach (string value in valuesForEqualSearch)
            {
                if (!string.IsNullOrEmpty(likePart))
                {
                    likePart += " OR ";
                }
                likePart += columnName + " like '%" + SqlEscape(value) + "%'";
            }

            string whereClause = "";
            if (!IgnoreClientFilter)
            {
                whereClause = AddToWhereClause(BuildClientIdQuerypart(clientIds), whereClause);
            }
            whereClause = AddToWhereClause(likePart, whereClause);
            whereClause = AddToWhereClause(BuildCategoryQuerypart(categories), whereClause);
            whereClause = AddToWhereClause(BuildFilterQuerypart(filter), whereClause);
            whereClause = AddToWhereClause(BuildValueListGroupTypeQuerypart(ValueListRowGroupLoadType), whereClause);

            string top = "";
            if (maxRows > 1)
            {
                top = string.Format(" Top ({0}) ", maxRows);
            }

            string query = "SELECT " + top + columns + " FROM " + tableName + " WHERE " + whereClause;
            if (!string.IsNullOrEmpty(IdColumnName))
            {
                query += " ORDER BY " + IdColumnName;
            }
            return query;
        }

        /// <summary>
        /// Returns null when there are no categories or no category column; AddToWhereClause then
        /// skips the part.
        /// </summary>
        private string BuildCategoryQuerypart(List<string> categories)
        {
            if (categories == null || categories.Count == 0)
                return null;

            string categoryColumnName = GetCategoryColumnName();
            if (string.IsNullOrEmpty(categoryColumnName))
                return null;

            return BuildQueryForMultiColumn(categories, categoryColumnName);
        }

        /// <summary>
        /// Each value matches by equality or by substring. ['A','B'] on Cat gives Cat = 'A' OR Cat
        /// LIKE '%A%' OR Cat = 'B' OR Cat LIKE '%B%'.
        /// </summary>
        private static string BuildQueryForMultiColumn(List<string> values, string column)
        {
            string query = "";
            foreach (string value in values)
            {
                if (!string.IsNullOrEmpty(query))
                {
                    query += " OR ";
                }
                query += column + " = '" + SqlEscape(value) + "' OR " + column + " LIKE '%" + SqlEscape(value) + "%'";
            }
            return query;
        }

        #region Convert To Internal Names

        private List<string> TranslateColumnNamesToInternalNames(List<string> returnColumns)
        {
            List<string> internalColumns = new List<string>();

            foreach (string externColumnName in returnColumns)
            {
                string internalColumnName = this.GetInternalColumnName(externColumnName);
                internalColumns.Add(internalColumnName);
            }
            return internalColumns;
        }

        #endregion

        /// <summary>
        /// The column passed in is already a table column name and goes through
        /// GetInternalColumnName again; it comes back unchanged unless it is also a settings key. A
        /// SqlException is logged with its query and rethrown.
        /// </summary>
        private ValuesPerColumnList GetNotEmptyRowsByColumnname(string columnNameForSelect, List<string> returnColumns, List<string> categories, List<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            ValuesPerColumnList ret = EmptyCopy.CreateEmptyCopy();

            var internalReturnColumns = this.TranslateColumnNamesToInternalNames(returnColumns);

            string query;
            string internalColumnNameForSelect = this.GetInternalColumnName(columnNameForSelect);
            query = this.BuildQueryWith_FOR_EMPTY_Column(internalColumnNameForSelect, this._tableName, internalReturnColumns, categories, clientIds, filter);

            Dictionary<string, List<string>> retInternal = this.CreateDictionaryForInternalColumns();

            try
            {
                using (IDBConnection dbConn = (IDBConnection)_dbConnection.Clone())
                {
                    dbConn.Open();
                    using (new SQLQueryPerformanceStopwatch(query, _log, 1000))
                    {
                        using (IDbCommand command = valreza.Data.Statics.GetCommand(query, dbConn))
                        {
                            using (IDataReader dataReader = command.ExecuteReader())
                            {
                                while (dataReader.Read())
                                {
                                    AddRowToValuesPerColumnList(dataReader, retInternal, internalReturnColumns);
                                }
                            }
                        }
                    }
                    dbConn.Dispose();
                }
            }
            catch (System.Data.SqlClient.SqlException)
            {
                _log.Error(query);
                throw;
            }

            this.TranslateInternalDictionaryToExternal(retInternal, ret);
            return ret;
        }

        /// <summary>
        /// isLikeSearch chooses an OR-ed LIKE on the column; otherwise an IN list is used. maxRows
        /// above 1 adds TOP. Unlike the dictionary-based GetRows, a SqlException here is logged
        /// with its query and rethrown.
        /// </summary>
        private ValuesPerColumnList GetRows(string columnNameForSelect, List<string> valuesForSearch, List<string> returnColumns, List<string> categories, List<int> clientIds, bool isLikeSearch, int maxRows, DatabaseSearchCacheFilter filter = null)
        {
            ValuesPerColumnList ret = EmptyCopy.CreateEmptyCopy();
            var internalReturnColumns = this.TranslateColumnNamesToInternalNames(returnColumns);

            string query;
            string internalColumnNameForSelect = this.GetInternalColumnName(columnNameForSelect);
            if (isLikeSearch)
            {
                query = this.BuildQueryWith_LIKE_Search(valuesForSearch, internalColumnNameForSelect, this._tableName, internalReturnColumns, categories, clientIds, maxRows, filter);
            }
            else
            {
                query = this.BuildQueryWith_IN_Search(valuesForSearch, internalColumnNameForSelect, this._tableName, internalReturnColumns, categories, clientIds, maxRows, filter);
            }

            Dictionary<string, List<string>> retInternal = this.CreateDictionaryForInternalColumns();

            try
            {
                using (IDBConnection dbConn = (IDBConnection)_dbConnection.Clone())
                {
                    dbConn.Open();
                    using (new SQLQueryPerformanceStopwatch(query, _log, 1000))
                    {
                        using (IDbCommand command = valreza.Data.Statics.GetCommand(query, dbConn))
                        {
                            using (IDataReader dataReader = command.ExecuteReader())
                            {
                                while (dataReader.Read())
                                {
                                    AddRowToValuesPerColumnList(dataReader, retInternal, internalReturnColumns);
                                }
                            }
                        }
                    }
                    dbConn.Dispose();
                }
            }
            catch (System.Data.SqlClient.SqlException)
            {
                _log.Error(query);
                throw;
            }

            this.TranslateInternalDictionaryToExternal(retInternal, ret);
            return ret;
        }

        public bool CheckColumnForTextCompleteMatch(string word, string column, List<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            return this.CheckColumnForTextCompleteMatch2(
                    word,
                    column,
                    this._columnDisplaySettings, this._normalizer, clientIds, filter);
        }

        /// <summary>
        /// Only the first column is checked against the settings. An unknown second column is
        /// dropped by FillColumnValuePairs with a warning, and then only the first condition
        /// applies.
        /// </summary>
        public bool CheckColumnForTextCompleteMatch(string word, string column, string word2, string column2, List<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            if (_columnDisplaySettings.ContainsKey(column))
            {
                Dictionary<string, object> dict = new Dictionary<string, object>();
                dict.Add(column, word);
                dict.Add(column2, word2);
                return HasRows(dict, clientIds, false, filter);
            }
            else
            {
                _log.ErrorFormat("Die Spalte {0} existiert nicht im Index für {1}", column, this._internalNameOfValueList);
                return false;
            }
        }

        public bool CheckColumnForTextCompleteMatch(Dictionary<string, object> columnWordPairDictionary, List<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            return HasRows(columnWordPairDictionary, clientIds, false, filter);
        }

        /// <summary>
        /// Keys are queried in chunks of 400 so that each IN list stays bounded; 1000 keys run
        /// three queries of 400, 400 and 200 keys. Column lists from all chunks are appended in
        /// chunk order, so positions still line up across columns. No TOP is applied, because
        /// maxRows is 0.
        /// </summary>
        public Dictionary<string, List<object>> GetValuesByKeys(List<string> keys, List<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            if (keys == null)
                throw new ArgumentNullException("keys");

            Dictionary<string,List<object>> values = new Dictionary<string, List<object>>();

            var chunks = keys.Chunk(400).ToList();
            foreach (var chunk in chunks)
            {
                ValuesPerColumnList keyMatches = GetRows(this.KeyColumnName, chunk.ToList(), this.GetColumnNames(), null, clientIds, false, 0, filter);
                foreach (var keyMatch in keyMatches)
                {
                    if (!values.ContainsKey(keyMatch.Key))
                        values.Add(keyMatch.Key, new List<object>());
                    values[keyMatch.Key].AddRange(keyMatch.Value);
                }
            }
            return values;
        }

        /// <summary>
        /// Exact match on the key column through HasRows, for that one client plus rows with no
        /// client.
        /// </summary>
        public bool ContainsKey(string key, int clientId, DatabaseSearchCacheFilter filter = null)
        {
            return this.CheckColumnForTextCompleteMatch(key, this.KeyColumnName, new List<int> { clientId }, filter: filter);
        }

        public bool ContainsKey(string key, List<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            return this.CheckColumnForTextCompleteMatch(key, this.KeyColumnName, clientIds, filter: filter);
        }


        /// <summary>
        /// With useCache, the first call per client set, filter and column loads the whole column
        /// and builds a word index; later calls are dictionary lookups. Without useCache, a
        /// contains count query runs on every call, and only for columns that have settings; other
        /// columns give false.
        /// </summary>
        public bool CheckColumnForContainingWord(string word, string column, List<int> clientIds, out List<int> indices, bool useCache, DatabaseSearchCacheFilter filter = null)
        {
            indices = new List<int>();

            if (useCache)
            {
                string clientidConncted = "";
                if (clientIds != null)
                {
                    // Client ids are sorted and joined with commas, then the filter text is
                    // appended; [7,3] with no filter gives '3,7_Filter=empty'. Duplicate ids are
                    // kept in the key.
                    clientidConncted = string.Join(",", clientIds.Select(c => c).OrderBy(c => c).ToArray());
                }

                clientidConncted += FilterToKeyForCache(filter);
                //Erstelle cache für clientid-konnektierten word-Index, falls nicht existent
                if (!_splittedColumnValuesByClientidCache.ContainsKey(clientidConncted))
                {
                    _splittedColumnValuesByClientidCache.Add(clientidConncted, new Dictionary<string, Dictionary<string, List<int>>>());
                }

                //Spezifische Spalte für Clientid-Konnektion
                Dictionary<string, Dictionary<string, List<int>>> splittedValuesCacheByClientid = _splittedColumnValuesByClientidCache[clientidConncted];
                if (!splittedValuesCacheByClientid.ContainsKey(column))
                {

                    Dictionary<string, List<int>> idsByWords = new Dictionary<string, List<int>>();
                    // An empty value list and an empty column name produce no IN condition and no
                    // TOP (-1). Every value of the column for these clients and this filter is
                    // therefore read.
                    ValuesPerColumnList valuesByColumn = GetRows("", new List<string>(), new List<string> { column }, null, clientIds, false, -1, filter);
                    List<object> cachevalues = valuesByColumn[column];

                    // In completion or training executables, values and split words shorter than 3
                    // characters are not indexed; otherwise any non-empty value is indexed.
                    int minincrement = 1;
                    if (ApplicationExecutableHelper.IsCompletionOrTraining)
                    {
                        minincrement = 3;
                    }
                    // i is the row position in the loaded column. Non-string cells are skipped but
                    // still use up a position, so indices stay aligned with the column order.
                    for (int i = 0; i < cachevalues.Count; i++)
                    {
                        if (!(cachevalues[i] is string val))
                            continue;
                        val = val.ToLower().ReplaceUmlaut();
                        if (val.Length < minincrement)
                            continue;

                        // Each value is indexed both whole with its spaces removed, so 'main
                        // street' is found as 'mainstreet', and under each word returned by
                        // SplitForFullTextSearch.
                        var splitted = val.SplitForFullTextSearch();
                        val = val.Replace(" ", "");
                        if (!idsByWords.ContainsKey(val))
                        {
                            idsByWords.Add(val, new List<int>());
                        }
                        idsByWords[val].Add(i);

                        foreach (var splittedWord in splitted)
                        {
                            if (splittedWord.Length < minincrement)
                                continue;
                            if (!idsByWords.ContainsKey(splittedWord))
                            {
                                idsByWords.Add(splittedWord, new List<int>());
                            }
                            idsByWords[splittedWord].Add(i);
                        }
                    }
                    splittedValuesCacheByClientid[column] = idsByWords;
                }

                //vorhandenen Index abgleichen
                if (splittedValuesCacheByClientid.ContainsKey(column))
                {
                    Dictionary<string, List<int>> valuesById = splittedValuesCacheByClientid[column];

                    //normalisieren
                    var containedValue = word.ToLower().ReplaceUmlaut().Replace(" ", "");
                    // The word is normalized like the index keys (lower case, umlauts replaced,
                    // spaces removed) and must equal a key exactly. The returned indices are
                    // distinct. A miss sets indices to null rather than to an empty list.
                    if (valuesById.ContainsKey(containedValue))
                    {
                        indices = valuesById[containedValue].Distinct().ToList();
                        return true;
                    }
                    else
                    {
                        indices = null;
                        return false;
                    }
                }
                else
                    return false;
            }
            else
            {
                if (_columnDisplaySettings.ContainsKey(column))
                {
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    dict.Add(column, word);
                    return HasRows(dict, clientIds, true, filter);
                }
                else
                    return false;
            }
        }

        #endregion

        #region WithoutSearchText

        /// <summary>
        /// All key values for the clients with no filter applied; null cells become ''.
        /// </summary>
        public List<string> GetKeyValues(IList<int> clientIds)
        {
            return GetColumnValues(this.KeyColumnName, clientIds).Select(x => x?.ToString() ?? "").ToList();
        }

        /// <summary>
        /// Reads one column for the clients, in Id order and without TOP. With cacheResults, the
        /// list is stored under the sorted client ids and column, and later cached calls return
        /// that same list object, so changes a caller makes to it show up in the cache. Calls
        /// without cacheResults always query and leave the cache untouched.
        /// </summary>
        public List<object> GetColumnValues(string columnName, IList<int> clientIds, bool cacheResults = false, DatabaseSearchCacheFilter filter = null)
        {
            string clientidConncted = "";
            if (clientIds != null)
            {
                clientidConncted = string.Join(",", clientIds.Select(c => c).OrderBy(c => c).ToArray());
            }

            if (cacheResults)
            {
                var containsClientAndColumn = CheckIfCacheContainsClientAndColumn(columnName, clientidConncted);
                if (containsClientAndColumn)
                {
                    return _columnValuesByClientIdCache[clientidConncted][columnName];
                }
            }

            string internalColumnName = columnName;
            internalColumnName = this.GetInternalColumnName(internalColumnName);

            var query = "SELECT " + internalColumnName + " FROM " + this._tableName;
            var query2 = "";

            // The view V_AddressesClient and IgnoreClientFilter get no client condition; the
            // filter part still applies to them.
            if (String.Equals(_tableName, "V_AddressesClient", StringComparison.InvariantCultureIgnoreCase) || IgnoreClientFilter)
            {
                //Wird eh nicht verwendet
            }
            else
            {
                query2 = AddToWhereClause(this.BuildClientIdQuerypart(clientIds), query2);
            }
            query2 = AddToWhereClause(this.BuildFilterQuerypart(filter), query2);
            if (!string.IsNullOrEmpty(query2))
            {
                query += " WHERE " + query2;
            }
            if (!string.IsNullOrEmpty(this.IdColumnName))
            {
                query += " ORDER BY " + this.IdColumnName;
            }

            var ret = new List<object>();
            using (IDBConnection dbConn = (IDBConnection)_dbConnection.Clone())
            {
                dbConn.Open();

                {
                    using (IDbCommand command = valreza.Data.Statics.GetCommand(query, dbConn))
                    {
                        using (IDataReader dataReader = command.ExecuteReader())
                        {
                            while (dataReader.Read())
                            {
                                // Values are read raw by column name, so database NULLs arrive as
                                // DBNull.Value rather than null.
                                var code = dataReader[internalColumnName];
                                ret.Add(code);
                            }
                        }
                    }
                }
                dbConn.Dispose();
            }

            if (cacheResults)
            {
                if (!_columnValuesByClientIdCache.ContainsKey(clientidConncted))
                {
                    _columnValuesByClientIdCache.Add(clientidConncted, new Dictionary<string, List<object>>());
                }

                //Spezifische Spalte für Clientid-Konnektion
                Dictionary<string, List<object>> ClientIdCache = _columnValuesByClientIdCache[clientidConncted];
                if (!ClientIdCache.ContainsKey(columnName))
                {
                    ClientIdCache.Add(columnName, ret);
                }
                else
                {
                    ClientIdCache[columnName] = ret;
                }
            }

            return ret;
        }

        private bool CheckIfCacheContainsClientAndColumn(string columnName, string clientIds)
        {
            if (!_columnValuesByClientIdCache.ContainsKey(clientIds))
            {
                return false;
            }
            if (!_columnValuesByClientIdCache[clientIds].ContainsKey(columnName))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// None adds no condition; the two other named values restrict on IsGroup. Any other enum
        /// value throws an ArgumentOutOfRangeException, which stops the query from being built.
        /// </summary>
        private string BuildValueListGroupTypeQuerypart(ValueListRowGroupLoadType groupLoadType)
        {
            switch (groupLoadType)
            {
                case ValueListRowGroupLoadType.None:
                    {
                        return string.Empty;
                    }
                case ValueListRowGroupLoadType.OnlyGroups:
                    {
                        return "IsGroup = 1";
                    }
                case ValueListRowGroupLoadType.OnlyItems:
                    {
                        return "IsGroup = 0";
                    }
            }

            throw new ArgumentOutOfRangeException(nameof(groupLoadType), groupLoadType, null);
        }

        /// <summary>
        /// Builds the client restriction. With a client column, rows whose client is NULL count as
        /// global and are always included, and real ids widen that set. For example, [NonClientId,
        /// 5, 7, 5] on ClientId gives ((ClientId IS NULL) OR ClientId IN (5,7)). A null or empty
        /// list, or one holding only NonClientId, gives just ClientId IS NULL.
        /// </summary>
        private string BuildClientIdQuerypart(ICollection<int> clientIds)
        {
            var clientIdPart = "";
            var customerOUPart = "";
            var clientColumnName = this.ClientIdColumnName;

            // Applies only when the table has no client column, CanFilterByClientId is explicitly
            // false and ClientExternalNumbers has entries. Rows are then limited by the settings
            // key of the first CompanyOrganizationalUnit3 column, as in (Col IN ('10','20')), and
            // blank numbers are left out.
            if (string.IsNullOrWhiteSpace(clientColumnName) && (CanFilterByClientId.HasValue && !CanFilterByClientId.Value && this.ClientExternalNumbers != null && this.ClientExternalNumbers.Any()))
            {
                var customerColumn = ColumnDisplaySettings.FirstOrDefault(dis => dis.Value.ColumnType == ValueListColumnType.CompanyOrganizationalUnit3);
                if (!string.IsNullOrWhiteSpace(customerColumn.Key))
                {
                    List<string> quotedNunmbers = new List<string>();
                    this.ClientExternalNumbers.Where(number => !string.IsNullOrWhiteSpace(number)).ToList().ForEach(number => quotedNunmbers.Add(number.SurroundWith(valreza.CaptureThis.Common.Enums.SurroundStringWith.SingleQuotes)));

                    if (quotedNunmbers.Any())
                    {
                        customerOUPart = (customerColumn.Key + " IN " + string.Join(",", quotedNunmbers).SurroundWith(valreza.CaptureThis.Common.Enums.SurroundStringWith.Parens)).SurroundWith(valreza.CaptureThis.Common.Enums.SurroundStringWith.Parens);
                    }
                }
            }

            if (!String.IsNullOrEmpty(clientColumnName))
            {
                var clientIdQueryPart = clientColumnName + " IS NULL";

                if (clientIds is null || !clientIds.Any() || clientIds.All(c => c == Client.NonClientId))
                {
                    //Nur Globale Datensätze
                    clientIdPart += clientIdQueryPart;
                }
                else
                {
                    //Globale Datensätze und Clientdatensätze
                    string IdPart = "";
                    // NonClientId entries and duplicates are dropped from the IN list. If nothing
                    // remains, the part is just the NULL check in parentheses.
                    foreach (var id in clientIds.Distinct())
                    {
                        if (id == Client.NonClientId)
                            continue;
                        if (!String.IsNullOrEmpty(IdPart)) IdPart += ",";
                        IdPart += $"{id}";
                    }

                    if (!String.IsNullOrWhiteSpace(IdPart))
                    {
                        clientIdPart += "((" + clientIdQueryPart + ") OR " + (clientColumnName + " IN (" + IdPart + ")") + ")";
                    }
                    else
                    {
                        clientIdPart += "(" + clientIdQueryPart + ")";
                    }
                }
            }

            // When both parts exist they are joined with AND; when only one exists it is returned
            // alone; when neither exists the result is ''.
            return string.IsNullOrEmpty(clientIdPart) && string.IsNullOrEmpty(customerOUPart) ? string.Empty : !string.IsNullOrEmpty(clientIdPart) && string.IsNullOrEmpty(customerOUPart) ? clientIdPart : (string.IsNullOrEmpty(clientIdPart) && !string.IsNullOrEmpty(customerOUPart)) ? customerOUPart : (!string.IsNullOrEmpty(clientIdPart) && !string.IsNullOrEmpty(customerOUPart)) ? clientIdPart + " AND " + customerOUPart : string.Empty;
        }

        /// <summary>
        /// Turns filter columns into AND-ed conditions. Null entries are skipped, as are the
        /// CompanyOrganizationalUnit3 column under IgnoreClientFilter and columns whose ColumnName
        /// matches no display setting's ColumnName. A Statement is inserted as given; otherwise the
        /// value is compared by equality, optionally OR-ed with IS NULL.
        /// </summary>
        private string BuildFilterQuerypart(DatabaseSearchCacheFilter filter)
        {
            if (filter == null || !filter.FilterColumns.Any())
            {
                return string.Empty;
            }

            StringBuilder builder = new StringBuilder();
            foreach (var column in filter.FilterColumns)
            {
                if(column == null) continue;
                if (IgnoreClientFilter && column.ColumnName.Equals(@"CompanyOrganizationalUnit3"))
                {
                    continue;
                }
                if (column?.ColumnName != null && _columnDisplaySettings.All(columnDisplaySetting => columnDisplaySetting.Value.ColumnName != column.ColumnName))
                {
                    continue;
                }

                if (builder.Length > 0)
                {
                    builder.Append(" AND ");
                }

                if (!String.IsNullOrEmpty(column.Statement))
                {
                    builder.Append(column.Statement);
                }
                else if (column.IncludeNullValueInSearch && column.Value == null)
                {
                    builder.Append(@" " + GetInternalColumnName(column.ColumnName) + @" IS NULL ");
                }
                else if (valreza.CaptureThis.Common.Recognition.ValueLists.InternalNameValueListColumnMapper.IsCompanyOrganizationalUnitColumn(column.ColumnName) && column.Value.IsNumeric())
                {
                    // Numeric organizational-unit values match with or without leading zeros.
                    // '0042' matches '0042' directly, and the SUBSTRING/PATINDEX expression strips
                    // the cell's leading zeros to compare it with '42'. Appending '1' keeps
                    // PATINDEX from returning 0 on an all-zero cell, so a cell '000' strips to ''
                    // and matches the value '0'.
                    string internalColumnName = GetInternalColumnName(column.ColumnName);
                    string valueWithLeadingZero = SqlEscape(column.Value);
                    string valueWithoutLeadingZero = valueWithLeadingZero.TrimStart('0');
                    builder.Append(@"( ");
                    builder.Append(internalColumnName + @" = '" + valueWithLeadingZero + @"' ");
                    builder.Append(@"OR ");
                    builder.Append(@"SUBSTRING(" + internalColumnName + ", PATINDEX('%[^0]%', " + internalColumnName + " + '1'), LEN(" + internalColumnName + ")) = '" + valueWithoutLeadingZero + @"' ");
                    if(column.IncludeNullValueInSearch)
                    {
                        builder.Append(@"OR " + internalColumnName + @" IS NULL ");
                    }
                    builder.Append(@") ");
                }
                else
                {
                    builder.Append(@"( " + GetInternalColumnName(column.ColumnName) + @" = '" + SqlEscape(column.Value) + @"' ");
                    if (column.IncludeNullValueInSearch)
                    {
                        builder.Append(@"OR " + GetInternalColumnName(column.ColumnName) + @" IS NULL ");
                    }
                    builder.Append(@")");
                }
            }

            return builder.ToString();
        }

        #endregion

        #region GetEntryByKey + Id

        /// <summary>
        /// The entry with the key, whatever client it belongs to.
        /// </summary>
        public ValueRow GetEntryByKey(string key)
        {
            // Passes ValbeNorlientId with ignoreClientId set, so GetRows adds no client condition
            // at all.
            return GetEntryByKey(key, Client.ValbeNorlientId, null, true);
        }

        /// <summary>
        /// Checks the row cache first, then queries by exact key for that client plus rows with no
        /// client; the first row in Id order wins. With AllowNonListValues, a missing key yields a
        /// dummy row. The result is handed to the cache whether or not a row was found, and
        /// ClearByAge(15) runs on every cache miss.
        /// </summary>
        public ValueRow GetEntryByKey(string key, int clientId, DatabaseSearchCacheFilter filter = null, bool ignoreClientId = false)
        {
            if (this._valueRowCache != null)
            {
                var ret = this._valueRowCache.TryGet(key, clientId, filter);
                if (ret != null)
                    return ret;
            }

            Dictionary<string, object> keyValuePairs = new Dictionary<string, object>();
            keyValuePairs.Add(this.KeyColumnName, key);

            var returnColumns = this.GetColumnNames();
            var clientIds = new List<int> { clientId };

            ValuesPerColumnList columnsAndValues = this.GetRows(keyValuePairs, returnColumns, clientIds, false, "", filter, ignoreClientId: ignoreClientId);

            List<ValueRow> valueRows = columnsAndValues.GetAllValueRows();
            ValueRow valueRow = valueRows.FirstOrDefault();

            if (valueRow == null && AllowNonListValues)
            {
                valueRow = ValueRow.CreateDummy(key);
            }

            if (this._valueRowCache != null)
            {
                this._valueRowCache.Add(valueRow, key, clientId, filter);
                this._valueRowCache.ClearByAge(15);
            }

            return valueRow;
        }

        /// <summary>
        /// Maps an external name to its table column through ColumnNameInValueListTable. Names
        /// without settings, or with a blank mapping, come back unchanged. For tables whose name
        /// contains 'Value_', a missing mapping is logged, except for the names Id and ClientId.
        /// </summary>
        private string GetInternalColumnName(string columnName)
        {
            if (_columnDisplaySettings.TryGetValue(columnName, out var settings))
            {
                var ret = settings.ColumnNameInValueListTable;
                if (!string.IsNullOrWhiteSpace(ret))
                {
                    return ret;
                }
                if (TableName.Contains("Value_"))
                {
                    _log.ErrorFormatOrConsole("No ColumnNameInValueListTable for ColumnName:" + columnName + " in " + TableName);
                }
            }
            else
            {
                if (columnName != "Id" && columnName != "ClientId")
                {
                    if(TableName.Contains("Value_"))
                    {
                        _log.WarnFormatOrConsole("No ColumnDisplaySetting for ColumnName:" + columnName + " in " + TableName);
                    }
                }
            }

            return columnName;
        }

        /// <summary>
        /// Reverse mapping by linear scan: the first settings entry whose table column equals the
        /// name supplies its key. Otherwise the name is returned unchanged, which keeps columns
        /// without settings, such as Id, under their own name.
        /// </summary>
        private string GetExternalColumnName(string columnName)
        {
            foreach (KeyValuePair<string, ColumnDisplaySettings> pair in _columnDisplaySettings)
            {
                if (pair.Value.ColumnNameInValueListTable == columnName)
                {
                    return pair.Key;
                }
            }
            return columnName;
        }

        /// <summary>
        /// External column names of the template, in key order; used as the default return columns
        /// of most searches.
        /// </summary>
        private List<string> GetColumnNames()
        {
            return this.EmptyCopy.Keys.ToList<string>();
        }

        // ReSharper disable once UnusedMember.Local
        private List<string> GetInternalColumnNames()
        {
            List<string> ret = new List<string>();
            foreach (var dataPair in this.EmptyCopy)
            {
                if (this._columnDisplaySettings.ContainsKey(dataPair.Key)
                    && !string.IsNullOrEmpty(this._columnDisplaySettings[dataPair.Key].ColumnNameInValueListTable))
                {
                    ret.Add(this._columnDisplaySettings[dataPair.Key].ColumnNameInValueListTable);
                }
                else
                {
                    ret.Add(dataPair.Key);
                }
            }
            return ret;
        }

        /// <summary>
        /// Only template columns with settings contribute, by table column or else by display
        /// column name. Template columns without settings are not searched by GetValues.
        /// </summary>
        private List<string> GetInternalColumnNamesForFullTextSearch()
        {
            List<string> ret = new List<string>();
            foreach (var dataPair in this.EmptyCopy)
            {
                bool hasColumnSettings = this._columnDisplaySettings.ContainsKey(dataPair.Key);
                if (hasColumnSettings)
                {
                    var columnSettings = this._columnDisplaySettings[dataPair.Key];
                    if (!string.IsNullOrEmpty(columnSettings.ColumnNameInValueListTable))
                    {
                        ret.Add(columnSettings.ColumnNameInValueListTable);
                    }
                    else if (!string.IsNullOrEmpty(columnSettings.ColumnName))
                    {
                        ret.Add(columnSettings.ColumnName);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Equality on IdColumnName, unquoted when the id is numeric; returns the first row or
        /// null.
        /// </summary>
        public ValueRow GetEntryById(string idForCurrentRow, List<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            var keyValuePairs = new Dictionary<string, object>();
            keyValuePairs.Add(this.IdColumnName, idForCurrentRow);

            var returnColumns = this.GetColumnNames();

            var columnsAndValues = this.GetRows(keyValuePairs, returnColumns, clientIds, filter: filter);

            var valueRows = columnsAndValues.GetAllValueRows();

            var valueRow = valueRows.FirstOrDefault();
            return valueRow;
        }

        public List<ValueRow> GetByColumnValue(string column, string value, IList<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            var columnValuesPairsToSearch = new Dictionary<string, object>();
            columnValuesPairsToSearch.Add(column, value);

            return this.GetByColumnValues(columnValuesPairsToSearch, clientIds, filter: filter);
        }

        /// <summary>
        /// Returns all rows matching every pair. A pair with an unknown column is dropped, which
        /// widens the result rather than failing the call.
        /// </summary>
        public List<ValueRow> GetByColumnValues(IDictionary<string, object> columnValuesPairsToSearch, IList<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            var returnColumns = this.GetColumnNames();

            var columnsAndValues = this.GetRows(columnValuesPairsToSearch, returnColumns, clientIds, filter: filter);

            var valueRows = columnsAndValues.GetAllValueRows();
            return valueRows;
        }

        /// <summary>
        /// Requires allEntries with a key column name that is also one of its columns; otherwise it
        /// throws before any state changes. The settings dictionary is stored by reference, and
        /// EmptyCopy is built from allEntries and points back to this instance. Any later failure
        /// leaves Initalized false and rethrows.
        /// </summary>
        public IDatabaseSearchCache Initialize(ValuesPerColumnList allEntries, Dictionary<string, ColumnDisplaySettings> columnDisplaySettings,
        IDBConnection dbConnection, string tableName, bool? canFilterByClientId)
        {
            if (allEntries == null)
                throw new ArgumentNullException("allEntries");
            if (string.IsNullOrEmpty(allEntries.KeyColumnName))
                throw new ArgumentNullException("allEntries.KeyColumnName");

            if (!allEntries.ContainsKey(allEntries.KeyColumnName))
                throw new ArgumentException("Dictionary allEntries should contain keyColumn key (" + tableName + " / " + this._internalNameOfValueList + ")");

            try
            {
                CanFilterByClientId = canFilterByClientId;
                _initalized = false;
                this._tableName = tableName;
                this._dbConnection = dbConnection;
                this._columnDisplaySettings = columnDisplaySettings;

                this.EmptyCopy = allEntries.CreateEmptyCopy();
                this.EmptyCopy.SearchCache = this;

                this._initalized = true;
                _hasFullTextIndex = false;
                this._lastChangeOn = DateTime.Now;
            }
            catch (Exception)
            {
                _initalized = false;
                throw;
            }

            return this;
        }
        /// <summary>
        /// Null means unknown. Only an explicit false enables the external-number condition in
        /// BuildClientIdQuerypart.
        /// </summary>
        public bool? CanFilterByClientId { get; set; }

        /// <summary>
        /// Recognizes the two fixed search-text column names, which FillColumnValuePairs always
        /// routes to contains matching.
        /// </summary>
        private bool IsSearchColumn(string name)
        {
            if (name == "SearchWords" || name=="Suchtexte")
                return true;
            return false;
        }

        public override string ToString()
        {
            return $"InternalNameOfValueList: {this._internalNameOfValueList}";
        }


        #endregion

        #endregion

        #region IDatabaseSearchCache Members

        public bool? GroupResultByKey
        {
            get => this._groupResultByKey;
            set => this._groupResultByKey = value;
        }

        /// <summary>
        /// Lets GetEntryByKey return a dummy row for unknown keys and lets
        /// CreateNonExistingValueRow build one.
        /// </summary>
        public bool AllowNonListValues { get => _allowNonListValues; set => _allowNonListValues = value; }

        /// <summary>
        /// Groups keys by client, then runs one key query per client. For example, (A, client 3),
        /// (B, client 3), (A, client 3) and (C, no client) become {3: [A,B,A], ValbeNorlientId:
        /// [C]}, and the queries then run on [A,B] and [C].
        /// </summary>
        public ValuesPerColumnList GetEntriesByKeys(List<MultipleKey> keys, DatabaseSearchCacheFilter filter = null)
        {
            ValuesPerColumnList ret = this.EmptyCopy.CreateEmptyCopy();

            Dictionary<int, List<string>> keysByClientIds = new Dictionary<int, List<string>>();
            foreach (var key in keys)
            {
                string keyValue = null;
                if (!String.IsNullOrWhiteSpace(KeyColumnName))
                {
                    // The key value comes from KeyColumnName and falls back to the entry named
                    // 'Key' when that is blank.
                    keyValue = key.GetKeyValue(KeyColumnName);
                }
                if (String.IsNullOrWhiteSpace(keyValue))
                {
                    keyValue = key.GetKeyValue("Key");
                }
                // Keys without a parsable client id, read from the client id column or else from
                // 'ClientId', fall back to ValbeNorlientId.
                int cid = Client.ValbeNorlientId;
                if (!String.IsNullOrEmpty(ClientIdColumnName))
                {
                    var cidS = key.GetKeyValue(ClientIdColumnName);
                    int r;
                    if (!string.IsNullOrEmpty(cidS) && Int32.TryParse(cidS, out r))
                    {
                        cid = r;
                    }
                }
                else
                {
                    var cidS = key.GetKeyValue("ClientId");
                    int r;
                    if (!string.IsNullOrEmpty(cidS) && Int32.TryParse(cidS, out r))
                    {
                        cid = r;
                    }
                }

                if (!keysByClientIds.ContainsKey(cid))
                {
                    keysByClientIds.Add(cid, new List<string>());
                }
                keysByClientIds[cid].Add(keyValue);
            }

            foreach (var keyByClient in keysByClientIds)
            {
                List<int> cids = new List<int>();
                cids.Add(keyByClient.Key);
                // Each client group is queried separately with its distinct keys and that single
                // client id, capped at NumberOfMaxValuesToSelect rows.
                ValuesPerColumnList searchResults = this.GetEntriesByKeys(keyByClient.Value.Distinct().ToList(), cids, filter);
                ret.Add(searchResults, _groupResultByKey.GetValueOrDefault() );                
            }
            return ret;
        }

        public ValuesPerColumnList GetEntriesByKeys(List<string> keys, List<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            return this.GetEntriesByKeys(keys, null, clientIds, NumberOfMaxValuesToSelect, filter);
        }

        /// <summary>
        /// Exact IN match on the key column. maxRows above 1 adds TOP, and 0 reads every match.
        /// </summary>
        public ValuesPerColumnList GetEntriesByKeys(List<string> keys, List<string> categories, List<int> clientIds, int maxRows = 0, DatabaseSearchCacheFilter filter = null)
        {
            var returnColumns = this.GetColumnNames();
            ValuesPerColumnList valuesPerColumnList = this.GetRows(this.KeyColumnName, keys, returnColumns, categories, clientIds, false, maxRows, filter);
            return valuesPerColumnList;
        }

        /// <summary>
        /// Rows whose key contains any of the given strings, via an OR-ed LIKE, capped at
        /// NumberOfMaxValuesToSelect.
        /// </summary>
        public ValuesPerColumnList GetEntriesByKeyContains(List<string> keys, List<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            var returnColumns = this.GetColumnNames();
            ValuesPerColumnList valuesPerColumnList = this.GetRows(this.KeyColumnName, keys, returnColumns, null, clientIds, true, NumberOfMaxValuesToSelect, filter);
            return valuesPerColumnList;
        }

        /// <summary>
        /// Runs one query per word on the search-text column and appends the results, grouping by
        /// key when GroupResultByKey is true. A list with no search-text column gives an empty
        /// result.
        /// </summary>
        public ValuesPerColumnList GetEntriesBySearchWords(List<string> searchWords, List<string> categories, List<int> clientIds, int maxRows = 0, DatabaseSearchCacheFilter filter = null)
        {
            ValuesPerColumnList ret = this.EmptyCopy.CreateEmptyCopy();
            string searchColumn = GetSearchTextColumnName();
            if (String.IsNullOrEmpty(searchColumn))
            {
                return ret;
            }

            foreach (var searchWord in searchWords)
            {
                Dictionary<string, object> dict = new Dictionary<string, object>();
                dict.Add(searchColumn, searchWord);

                var returnColumns = this.GetColumnNames();

                ValuesPerColumnList columnsAndValues = this.GetRows(dict, returnColumns, clientIds, filter: filter);

                ret.Add(columnsAndValues, _groupResultByKey.GetValueOrDefault());
            }

            return ret;
        }

        public bool AreAllValuesBooleanLike { get; set; }

        #endregion

        #region IDatabaseSearchLayout Members

        /// <summary>
        /// True for settings keys and for the key, Id and client id column names; null or empty
        /// names give false.
        /// </summary>
        public bool ContainsColumn(string columnName, List<int> clientIds)
        {
            if (String.IsNullOrEmpty(columnName))
            {
                return false;
            }
            bool ret = _columnDisplaySettings!=null && _columnDisplaySettings.ContainsKey(columnName);
            if (ret) return true;
            if (columnName == this.KeyColumnName || columnName == this.IdColumnName || columnName == this.ClientIdColumnName)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The fixed names SearchWords and Suchtexte win. Otherwise the first setting, in
        /// dictionary order, typed SearchText is used; null when there is none.
        /// </summary>
        public string GetSearchTextColumnName()
        {
            if (_columnDisplaySettings.ContainsKey("SearchWords"))
            {
                return "SearchWords";
            }
            else if (_columnDisplaySettings.ContainsKey("Suchtexte"))
            {
                return "Suchtexte";
            }

            foreach (var setting in _columnDisplaySettings)
            {
                if (setting.Value.ColumnType == ValueListColumnType.SearchText)
                {
                    return setting.Key;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the table column, not the settings key: the first setting in dictionary order
        /// that is named Kategorie, Category or Categories, or is typed Category. A null
        /// ColumnNameInValueListTable falls back to the key.
        /// </summary>
        public string GetCategoryColumnName()
        {
            foreach (var setting in _columnDisplaySettings)
            {
                var internalColumnName = setting.Value.ColumnNameInValueListTable ?? setting.Key;
                if (setting.Key == "Kategorie")
                {
                    return internalColumnName;
                }
                if (setting.Key == "Category")
                {
                    return internalColumnName;
                }
                if (setting.Key == "Categories")
                {
                    return internalColumnName;
                }
                if (setting.Value.ColumnType == ValueListColumnType.Category)
                {
                    return internalColumnName;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the name only if it is a settings key, and null otherwise.
        /// </summary>
        public string GetSearchColumnName(string value)
        {
            if (_columnDisplaySettings.ContainsKey(value))
            {
                return value;                
            }
            else if (_columnDisplaySettings.ContainsKey(value)) // "Suchtexte" as alternate field is obsolete
            {
                return value;
            }

            return null;
        }

        /// <summary>
        /// Looks the shortcut up in the search-text column, whose type sends it down the
        /// equals-or-contains path. The first row in Id order for the client plus rows with no
        /// client is returned.
        /// </summary>
        public ValueRow GetEntryByShortCut(string shortCut, int clientId, DatabaseSearchCacheFilter filter = null)
        {
            string searchColumn = GetSearchTextColumnName();
            if (String.IsNullOrEmpty(searchColumn))
            {
                return null;
            }

            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add(searchColumn, shortCut);

            var returnColumns = this.GetColumnNames();

            var clientids = new List<int> { clientId };
            ValuesPerColumnList columnsAndValues = this.GetRows(dict, returnColumns, clientids, filter: filter);

            var valueRows = columnsAndValues.GetAllValueRows();
            var valueRow = valueRows.FirstOrDefault();
            return valueRow;
        }

        /// <summary>
        /// Creates a new instance for the same value list. It shares the settings dictionary and
        /// template connection by reference and gets its own EmptyCopy, which points back to the
        /// clone. Caches start empty. Categories, IgnoreClientFilter, ValueListRowGroupLoadType,
        /// ClientExternalNumbers and the row limit are not copied and keep their defaults.
        /// </summary>
        public object Clone()
        {
            var clone = new DatabaseSearchCache(InternalNameOfValueList);

            clone._initalized = false;
            clone.AllowNonListValues = this.AllowNonListValues;
            clone.AreAllValuesBooleanLike = this.AreAllValuesBooleanLike;
            clone.DateOfCache = this.DateOfCache;
            clone.GroupResultByKey = this.GroupResultByKey;
            clone._columnDisplaySettings = _columnDisplaySettings;
            clone._tableName = this._tableName;
            clone._dbConnection = this._dbConnection;
            clone.CanFilterByClientId = this.CanFilterByClientId;
            if (this.EmptyCopy != null)
            {
                clone.EmptyCopy = this.EmptyCopy.CreateEmptyCopy();
                clone.EmptyCopy.SearchCache = clone;
            }
            clone.DbCheckCoolDownInSeconds = this.DbCheckCoolDownInSeconds;
            clone.Revision = this.Revision;
            // Copied last, after every other field has been set.
            clone._initalized = this.Initalized;

            return clone;
        }

        /// <summary>
        /// All rows whose search-text cell is neither NULL nor '', for the clients and filter.
        /// </summary>
        public List<IValueRow> GetShortCutEntries(List<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            string searchColumn = GetSearchTextColumnName();
            var searchColumnInternal = GetInternalColumnName(searchColumn);
            if (String.IsNullOrEmpty(searchColumnInternal))
                return null;

            List<string> returnColumns = this.GetColumnNames();

            ValuesPerColumnList valuesPerColumnList = this.GetNotEmptyRowsByColumnname(searchColumnInternal, returnColumns, null, clientIds, filter);
            return valuesPerColumnList.GetAllValueRows().Cast<IValueRow>().ToList();
        }

        /// <summary>
        /// Only the two fixed names are recognized; a column typed Synonyms under any other name is
        /// not returned here.
        /// </summary>
        private string GetSynonymColumnName()
        {
            if (_columnDisplaySettings.ContainsKey("Synonyme"))
            {
                return "Synonyme";
            }
            else if (_columnDisplaySettings.ContainsKey("Synonyms"))
            {
                return "Synonyms";
            }
            return null;
        }

        /// <summary>
        /// How the synonym is matched depends on that column's type in FillColumnValuePairs: the
        /// quoted-list match for the Synonyms type, and equality otherwise. Returns the first row
        /// in Id order, or null.
        /// </summary>
        public ValueRow GetEntryBySynonym(string synonym, int clientId, DatabaseSearchCacheFilter filter = null)
        {
            string column = GetSynonymColumnName();
            if (String.IsNullOrEmpty(column))
                return null;

            string searchColumn = GetSynonymColumnName();
            if (String.IsNullOrEmpty(searchColumn))
            {
                return null;
            }

            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add(searchColumn, synonym);

            var returnColumns = this.GetColumnNames();

            var clientids = new List<int> { clientId };
            ValuesPerColumnList columnsAndValues = this.GetRows(dict, returnColumns, clientids, filter: filter);

            var valueRows = columnsAndValues.GetAllValueRows();
            var valueRow = valueRows.FirstOrDefault();

            return valueRow;
        }

        /// <summary>
        /// Same lookup as GetEntryByShortCut but for several clients, returning every match. The
        /// result is null, not empty, when there is no search-text column.
        /// </summary>
        public List<ValueRow> GetEntriesByShortCut(string shortCut, List<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            string searchColumn = GetSearchTextColumnName();
            if (String.IsNullOrEmpty(searchColumn))
            {
                return null;
            }

            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add(searchColumn, shortCut);

            var returnColumns = this.GetColumnNames();

            ValuesPerColumnList columnsAndValues = this.GetRows(dict, returnColumns, clientIds, filter: filter);

            return columnsAndValues.GetAllValueRows();
        }

        /// <summary>
        /// Returns every value of one column for the client plus rows with no client, with nulls as
        /// ''. Throws an OperationCanceledException when the result lacks the column.
        /// </summary>
        public List<string> GetValuesAsList(string column, int clientId, DatabaseSearchCacheFilter filter = null)
        {
            var columnValuesPairsToSearch = new Dictionary<string, object>();

            var returnColumns = new List<string>{column};

            var clientIds = new List<int> { clientId };

            var columnsAndValues = this.GetRows(columnValuesPairsToSearch, returnColumns, clientIds, filter: filter);
            if (!columnsAndValues.TryGetValue(column, out var valueColumn))
            {
                throw new OperationCanceledException("Column:" + column + " is missing in " + columnsAndValues.InternalNameOfValueList + " (" + string.Join(",", columnsAndValues.GetColumnNames()) + ")" );
            }
            return valueColumn.Select(x => x?.ToString() ?? "").ToList();
        }

        [Obsolete("Funktion ohne Inhalt")]
        public void RefreshIndices()
        {
        }

        #endregion

        #region IDatabaseSearchCache Members

        /// <summary>
        /// Values of returnColumn from the rows where the check column matches, in Id order and
        /// with duplicates kept.
        /// </summary>
        public List<object> GetColumnValuesForTextCompleteMatch(string checkValue, string columnNameToCheck, string returnColumn, List<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            var columnValuesPairsToSearch = new Dictionary<string, object>();
            columnValuesPairsToSearch.Add(columnNameToCheck, checkValue);
            var returnColumns = new List<string> { returnColumn };

            var columnsAndValues = this.GetRows(columnValuesPairsToSearch, returnColumns, clientIds, filter: filter);
            if (!columnsAndValues.TryGetValue(returnColumn, out var retList))
            {
                throw new OperationCanceledException("Column:" + returnColumn + " is missing in " + columnsAndValues.InternalNameOfValueList + " (" + string.Join(",", columnsAndValues.GetColumnNames()) + ")");
            }
            return retList;
        }

        /// <summary>
        /// The whole method runs under a lock on _rowCountCache, so concurrent callers are
        /// serialized and each key is counted only once. The key is the sorted, distinct client ids
        /// joined by '_' plus the filter text. The query is retried through IDbCommandRetryHelper.
        /// A non-int scalar returns 0 without caching it, and a SqlException is logged and
        /// rethrown.
        /// </summary>
        public int RowCount(List<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            lock (_rowCountCache)
            {
                string clientIdsForCache = ConnectClientIdsForCache(clientIds);
                string cacheKey = clientIdsForCache + FilterToKeyForCache(filter);
                if (_rowCountCache.TryGetValue(cacheKey, out int rowCount))
                {
                    _log.InfoFormatOrConsole(string.Format("Read {0} for {1}", rowCount, cacheKey));
                    return rowCount;
                }

                using (IDBConnection dbConn = (IDBConnection)_dbConnection.Clone())
                {
                    dbConn.Open();
                    string whereClause = "";
                    if (!IgnoreClientFilter)
                    {
                        whereClause = AddToWhereClause(BuildClientIdQuerypart(clientIds), whereClause);
                    }
                    if (filter != null)
                    {
                        whereClause = AddToWhereClause(BuildFilterQuerypart(filter), whereClause);
                    }
                    whereClause = AddToWhereClause(BuildValueListGroupTypeQuerypart(ValueListRowGroupLoadType), whereClause);

                    string query;
                    if (!string.IsNullOrEmpty(whereClause))
                    {
                        query = "SELECT Count(*) FROM " + _tableName + " WITH (nolock) WHERE " + whereClause;
                    }
                    else
                    {
                        query = "SELECT Count(*) FROM " + _tableName + " WITH (nolock)";
                    }

                    try
                    {
                        using (IDbCommand command = valreza.Data.Statics.GetCommand(query, dbConn))
                        {
                            object result = IDbCommandRetryHelper.ExecuteScalarWithRetry(command, null);
                            if (result is int count)
                            {
                                rowCount = count;
                                _log.InfoFormatOrConsole(string.Format("RowCount: Found {0} Rows in {1}", rowCount, _tableName));
                                if (rowCount == 0 && (DebugTools.IsDeveloperPC() || ConsoleTools.HasConsole))
                                {
                                    _log.InfoFormatOrConsole("Result for '" + query + "' is empty");
                                }
                                _rowCountCache[cacheKey] = rowCount;
                            }
                        }
                    }
                    catch (System.Data.SqlClient.SqlException ex)
                    {
                        _log.Error("ERROR at " + query + " -> " + ex.Message);
                        throw;
                    }
                }
                return rowCount;
            }
        }

        /// <summary>
        /// Produces '_Filter=empty' for no filter. Otherwise it appends 'Name Statement Value
        /// IncludeNullValueInSearch=True/False' for each column with no separator between columns,
        /// so column order changes the key.
        /// </summary>
        private string FilterToKeyForCache(DatabaseSearchCacheFilter filter)
        {
            if (filter == null || !filter.FilterColumns.Any())
            {
                return "_Filter=empty";
            }

            StringBuilder builder = new StringBuilder();
            builder.Append("_Filter=");
            try
            {
                foreach (var column in filter.FilterColumns)
                {
                    builder.Append(string.Format("{0} {1} {2} IncludeNullValueInSearch={3}", column.ColumnName, column.Statement, column.Value, column.IncludeNullValueInSearch));
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Counts rows where the column is neither NULL nor ''. Unlike RowCount it adds no
        /// group-type condition and does not retry. Add cannot collide, because the key was just
        /// missed under the same lock.
        /// </summary>
        public int RowCountForColumn(List<int> clientIds, string columnToCheck, DatabaseSearchCacheFilter filter = null)
        {
            lock (_rowCountCache)
            {
                string clientIdsForCache = ConnectClientIdsForCache(clientIds);
                columnToCheck = GetInternalColumnName(columnToCheck);
                string cacheKey = clientIdsForCache + "Column=" + columnToCheck + FilterToKeyForCache(filter);
                if (_rowCountCache.TryGetValue(cacheKey, out int rowCount))
                {
                    _log.InfoFormatOrConsole(string.Format("Read {0} for {1}", rowCount, cacheKey));
                    return rowCount;
                }

                using (IDBConnection dbConn = (IDBConnection)_dbConnection.Clone())
                {
                    dbConn.Open();
                    string whereClause = "";
                    whereClause = AddToWhereClause(columnToCheck + " IS NOT null", whereClause);
                    whereClause = AddToWhereClause(columnToCheck + " != ''", whereClause);
                    if (!IgnoreClientFilter)
                    {
                        whereClause = AddToWhereClause(BuildClientIdQuerypart(clientIds), whereClause);
                    }
                    if (filter != null && filter.FilterColumns.Any())
                    {
                        whereClause = AddToWhereClause(BuildFilterQuerypart(filter), whereClause);
                    }

                    string query = "SELECT Count(*) FROM " + _tableName + " WITH (nolock) WHERE " + whereClause;
                    using (IDbCommand command = valreza.Data.Statics.GetCommand(query, dbConn))
                    {
                        object result = command.ExecuteScalar();
                        if (result is int count)
                        {
                            rowCount = count;
                            _rowCountCache.Add(cacheKey, rowCount);
                            _log.InfoFormatOrConsole(string.Format("RowCountForColumn: Found {0} Rows in {1}", rowCount, _tableName));
                            if (rowCount == 0 && (DebugTools.IsDeveloperPC() || ConsoleTools.HasConsole))
                            {
                                _log.InfoFormatOrConsole("Result for '" + query + "' is empty");
                            }
                        }
                    }
                    dbConn.Dispose();
                }
                return rowCount;
            }
        }

        /// <summary>
        /// Returns distinct ids in ascending order joined by '_', so [7,3,7] gives '3_7'; a null or
        /// empty list gives ''.
        /// </summary>
        private string ConnectClientIdsForCache(List<int> clientIds)
        {
            if (clientIds == null || clientIds.Count == 0)
            {
                return "";
            }

            string ret = "";
            foreach (int clientId in clientIds.Distinct().OrderBy(c => c))
            {
                if (!string.IsNullOrEmpty(ret)) ret += "_";
                ret += clientId.ToString();
            }
            return ret;
        }

        public List<object> GetColumnValuesForTextCompleteMatch(IDictionary<string, object> columnWordPair, string returnColumnName, List<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            var returnColumns = new List<string> { returnColumnName };

            var columnsAndValues = this.GetRows(columnWordPair, returnColumns, clientIds, filter: filter);
            if (!columnsAndValues.TryGetValue(returnColumnName, out var retList))
            {
                throw new OperationCanceledException("Column:" + returnColumnName + " is missing in " + columnsAndValues.InternalNameOfValueList + " (" + string.Join(",", columnsAndValues.GetColumnNames()) + ")");
            }
            return retList;
        }

        /// <summary>
        /// Key values of rows matching both pairs, with nulls as ''; an unknown column drops its
        /// condition.
        /// </summary>
        public List<string> GetKeysForTextCompleteMatch(string checkValue1, string columnName1, string checkValue2, string columnName2, List<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            var columnValuesPairsToSearch = new Dictionary<string, object>();
            columnValuesPairsToSearch.Add(columnName1, checkValue1);
            columnValuesPairsToSearch.Add(columnName2, checkValue2);

            var returnColumns = new List<string> { this.KeyColumnName };

            var columnsAndValues = this.GetRows(columnValuesPairsToSearch, returnColumns, clientIds, filter: filter);
            if (!columnsAndValues.TryGetValue(this.KeyColumnName, out var retList))
            {
                throw new OperationCanceledException("KeyColumn:" + this.KeyColumnName + " is missing in " + columnsAndValues.InternalNameOfValueList + " (" + string.Join(",", columnsAndValues.GetColumnNames()) + ")");
            }
            return retList.Select(x => x?.ToString() ?? "").ToList();
        }

        public List<object> GetColumnValuesForTextCompleteMatch(string checkValue1, string columnNameToCheck1, string checkValue2, string columnNameToCheck2, string returnColumn, List<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            var columnValuesPairsToSearch = new Dictionary<string, object>();
            columnValuesPairsToSearch.Add(columnNameToCheck1, checkValue1);
            columnValuesPairsToSearch.Add(columnNameToCheck2, checkValue2);
            var returnColumns = new List<string> { returnColumn };

            var columnsAndValues = this.GetRows(columnValuesPairsToSearch, returnColumns, clientIds, filter: filter);
            if (!columnsAndValues.TryGetValue(returnColumn, out var retList))
            {
                throw new OperationCanceledException("Column:" + returnColumn + " is missing in " + columnsAndValues.InternalNameOfValueList + " (" + string.Join(",", columnsAndValues.GetColumnNames()) + ")");
            }
            return retList;
        }

        #region IDatabaseSearchCache Members

        /// <summary>
        /// Returns null unless AllowNonListValues is set; otherwise returns a row built from the
        /// template with the client id set.
        /// </summary>
        public ValueRow CreateNonExistingValueRow(string key, int clientId)
        {
            if (!AllowNonListValues)
                return null;

            var newVr = this.EmptyCopy.CreateNonExistingValueRow(key, clientId);
            newVr.ClientId = clientId;
            return newVr;
        }

        /// <summary>
        /// Returns null when the key is not found and non-list values are not allowed.
        /// </summary>
        public ValueRow GetEntryByKeyOrCreateDummy(string key, int clientId, DatabaseSearchCacheFilter filter = null)
        {
            var entryByKey = this.GetEntryByKey(key, clientId, filter: filter);
            if (entryByKey == null)
                entryByKey = this.CreateNonExistingValueRow(key, clientId);

            return entryByKey;
        }

        /// <summary>
        /// Reads the first row (TOP(1), Id order) for the client plus rows with no client, and
        /// returns its key as text, or '' when there is no row.
        /// </summary>
        public string GetFirstKeyValue(int clientId, DatabaseSearchCacheFilter filter = null)
        {
            var returnColumns = new List<string>();
            returnColumns.Add(this.GetInternalColumnName(this.KeyColumnName));
            if (!string.IsNullOrEmpty(this.ClientIdColumnName))
            {
                returnColumns.Add(this.ClientIdColumnName);
            }
            Dictionary<string, object> dict = new Dictionary<string, object>();

            var columnsAndValues = this.GetRows(dict, returnColumns, new List<int> { clientId }, false, "Top(1) ", filter);
            var offset = 0;

            if (!columnsAndValues.TryGetValue(this.KeyColumnName, out var single))
            {
                    throw new OperationCanceledException("KeyColumn:" + this.KeyColumnName + " is missing in " + columnsAndValues.InternalNameOfValueList + " (" + string.Join(",", columnsAndValues.GetColumnNames()) + ")");
            }

            return single.Count > offset ? single[offset]?.ToString() ?? "" : "";
        }

        /// <summary>
        /// An empty client list makes BuildClientIdQuerypart keep only rows with no client. Returns
        /// the first Id in Id order, or -1 when there is no row or the Id is not an integer.
        /// </summary>
        public int GetFirstIdValue(DatabaseSearchCacheFilter filter = null)
        {
            var returnColumns = new List<string>();
            returnColumns.Add(this.GetInternalColumnName(this.IdColumnName));
            if (!string.IsNullOrEmpty(this.ClientIdColumnName))
            {
                returnColumns.Add(this.ClientIdColumnName);
            }
            Dictionary<string, object> dict = new Dictionary<string, object>();

            var columnsAndValues = this.GetRows(dict, returnColumns, new List<int>(), false, "Top(1) ", filter);
            var offset = 0;

            if (!columnsAndValues.TryGetValue(this.IdColumnName, out var single))
            {
                throw new OperationCanceledException("IdColumn:" + this.IdColumnName + " is missing in " + columnsAndValues.InternalNameOfValueList + " (" + string.Join(",", columnsAndValues.GetColumnNames()) + ")");
            }

            string stringKey = single.Count > offset ? single[offset]?.ToString() ?? "" : "";
            if (int.TryParse(stringKey, out int idKey))
            {
                return idKey;
            }

            return -1;
        }

        /// <summary>
        /// All rows for the clients and filter, with no TOP.
        /// </summary>
        public ValuesPerColumnList GetAllEntries(List<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            List<string> returnColumns = this.GetColumnNames();

            Dictionary<string, object> dict = new Dictionary<string, object>();

            ValuesPerColumnList columnsAndValues = this.GetRows(dict, returnColumns, clientIds, filter: filter);

            return columnsAndValues;
        }

        #endregion

        #endregion

        #region IValueListSearch Members

        /// <summary>
        /// Queries 400 keys at a time and merges the rows without grouping. The first row per key
        /// wins, in Id order within its chunk. Keys with no row are absent from the dictionary.
        /// </summary>
        public Dictionary<string, IValueRow> GetValuesByKeys(List<string> keys, int clientId, DatabaseSearchCacheFilter filter = null)
        {
            if (keys == null)
                throw new ArgumentNullException("keys");

            Dictionary<string, IValueRow> retVal = new Dictionary<string, IValueRow>();

            ValuesPerColumnList allKeyMatches = this.EmptyCopy.CreateEmptyCopy();
            var chunks = keys.Chunk(400).ToList();
            foreach (var chunk in chunks)
            {
                ValuesPerColumnList keyMatches = GetRows(this.KeyColumnName, chunk.ToList(), this.GetColumnNames(), null, new List<int>() { clientId }, false, 0, filter);
                allKeyMatches.Add(keyMatches, false);
            }

            List<ValueRow> rows = allKeyMatches.GetAllValueRows();
            foreach (var row in rows)
            {
                if (!retVal.ContainsKey(row.Key))
                    retVal.Add(row.Key, row);
            }

            return retVal;
        }

        /// <summary>
        /// Finds which stored values of a column occur in a text. The first call per client set,
        /// filter and column loads the whole column and indexes each trimmed value, or for the
        /// synonym column each synonym, to its row positions; later calls reuse that index.
        /// </summary>
        public bool TryMatchTextToColumnValues(string textToSearchIn, string column, List<int> clientIds, out List<int> indices, out List<string> matchingWords, DatabaseSearchCacheFilter filter = null, bool allowMatchOnStartOrEnd = false)
        {
            indices = new List<int>();
            matchingWords = new List<string>();

            string clientidConncted = "";
            if (clientIds != null)
            {
                clientidConncted = string.Join(",", clientIds.Select(c => c).OrderBy(c => c).ToArray());
            }

            clientidConncted += FilterToKeyForCache(filter);
            //Erstelle cache für clientid-konnektierten word-Index, falls nicht existent
            if (!_columnValuesByClientidCache.ContainsKey(clientidConncted))
            {
                _columnValuesByClientidCache.Add(clientidConncted, new Dictionary<string, Dictionary<string, List<int>>>());
            }

            //Spezifische Spalte für Clientid-Konnektion
            if (!_columnValuesByClientidCache[clientidConncted].ContainsKey(column))
            {

                _columnValuesByClientidCache[clientidConncted].Add(column, new Dictionary<string, List<int>>());

                var idsByWords = _columnValuesByClientidCache[clientidConncted][column];
                ValuesPerColumnList valuesByColumn = GetRows("", new List<string>(), new List<string>() { column }, null, clientIds, false, -1, filter);
                List<object> cachevalues = valuesByColumn[column];
                bool isSynonymColumn = column == GetSynonymColumnName();
                int i = 0;
                foreach (var current in cachevalues)
                {
                    if (current == null)
                    {
                        i++; //Die Indizes müssen synchron zum ValueIndex in valustPerColumnList zu bleiben
                        continue;
                    }

                    var raw = current?.ToString() ?? "";
                    //bei mehreren Synonymen in einem Feld werden die Synonymliste gebildet(diese Regel wird allerdings nur mit der Synonymliste angewandt)
                    var listeOfValues = new List<string> { raw };
                    // Only the synonym column is split into several entries; every other column
                    // indexes the whole cell.
                    if (isSynonymColumn)
                    {
                        listeOfValues = raw.GetSynonyms();
                    }

                    foreach (var val in listeOfValues)
                    {
                        // Values are trimmed but not lower-cased, so every later match is
                        // case-sensitive.
                        var splitValue = val.Trim();
                        if (!idsByWords.ContainsKey(splitValue))
                        {
                            idsByWords.Add(splitValue, new List<int>());
                        }

                        idsByWords[splitValue].Add(i);
                    }
                    i++;
                }
            }

            //vorhandenen Index abgleichen
            if (_columnValuesByClientidCache.ContainsKey(clientidConncted) && _columnValuesByClientidCache[clientidConncted].ContainsKey(column))
            {
                var idsByWords = _columnValuesByClientidCache[clientidConncted][column];

                var removeSpecialChars = textToSearchIn.RemoveSpecialChars(true);
                foreach (KeyValuePair<string, List<int>> keyValuePair in idsByWords)
                {
                    var valueWord = keyValuePair.Key;
                    if (string.IsNullOrEmpty(valueWord))
                    {
                        continue;
                    }

                    var foundMatch = textToSearchIn == valueWord;//Auf exakte Übereinstimmung prüfen, um Kosten zu teilen
                    if (foundMatch == false)
                    {
                        // Words of 3 or more characters match as substrings: first of the raw
                        // text, then of both texts with special characters removed, so 'ABC'
                        // matches 'XABCY'. Shorter words must stand alone between spaces, so 'AB'
                        // matches 'x AB y' but not 'xAB'.
                        if (valueWord.Length >= 3)
                        {
                            foundMatch = textToSearchIn.Contains(valueWord);
                            if (!foundMatch)
                            {
                                var preparedValueWord = valueWord.RemoveSpecialChars(true);
                                if (!string.IsNullOrWhiteSpace(preparedValueWord))
                                {
                                    foundMatch = removeSpecialChars.Contains(preparedValueWord);
                                }
                            }
                        }
                        else
                        {
                            foundMatch = (" " + textToSearchIn + " ").Contains(" " + valueWord + " ");
                            // With allowMatchOnStartOrEnd and a numeric text, a short word may
                            // also sit at either end, so '12' matches both '1234' and '3412'.
                            if (foundMatch == false & allowMatchOnStartOrEnd & removeSpecialChars.IsNumeric())
                            {
                                foundMatch = textToSearchIn.StartsWith(valueWord) || textToSearchIn.EndsWith(valueWord);
                            }
                        }
                    }

                    if (foundMatch)
                    {
                        //per Element wird auch vermerkt welches Wort zum Treffer geführt hat
                        indices.AddRange(keyValuePair.Value);
                        // matchingWords receives one entry per index, so indices[k] was found by
                        // matchingWords[k].
                        for (var i = 0; i < keyValuePair.Value.Count; i++)
                        {
                            matchingWords.Add(valueWord);
                        }
                    }
                }

                // Any hit returns true. No hit sets indices to null while matchingWords stays an
                // empty list.
                if (indices.Any())
                {
                    return true;
                }

                indices = null;
                return false;
            }
            else
                return false;
        }

        #endregion

        #region IDatabaseSearchLayout Members


        public string TableName
        {
            get
            {
                return this._tableName;
            }
        }

        #endregion

        #region IDatabaseSearchLayout Members


        public bool CheckedForUpdateFromRecognition { get; set; }
        /// <summary>
        /// Adds IsGroup = 1 or IsGroup = 0 to most queries through
        /// BuildValueListGroupTypeQuerypart.
        /// </summary>
        public ValueListRowGroupLoadType ValueListRowGroupLoadType { get; set; }
        public bool IsGroupedValueList { get; set; }

        #endregion

        #region IDatabaseSearchLayout Members


        /// <summary>
        /// When true, client conditions are left out of the queries, and a filter column named
        /// CompanyOrganizationalUnit3 is skipped.
        /// </summary>
        public bool IgnoreClientFilter { get; set; }

        #endregion

        #region IDatabaseSearchCache Members

        /// <summary>
        /// The getter and setter both raise values below 50 to 50: setting 10 reads back as 50,
        /// while setting 200 reads back as 200.
        /// </summary>
        public int NumberOfMaxValuesToSelect
        {
            get
            {
                if (_NumberOfMaxValuesToSelect < 50)
                    this._NumberOfMaxValuesToSelect = 50;

                return this._NumberOfMaxValuesToSelect;
            }
            set
            {
                this._NumberOfMaxValuesToSelect = value;
                if (_NumberOfMaxValuesToSelect < 50)
                    this._NumberOfMaxValuesToSelect = 50;
            }
        }

        /// <summary>
        /// External numbers used by BuildClientIdQuerypart when the table has no client column and
        /// CanFilterByClientId is false.
        /// </summary>
        public List<string> ClientExternalNumbers { get; set; }

        #endregion

        #region IDatabaseSearchCache Members


        /// <summary>
        /// Normally a count query must find exactly one row for the client before that row is read.
        /// With ignoreClientId the count is skipped: rows are read without any client condition
        /// under TOP(2), and one is returned only if exactly one came back.
        /// </summary>
        public ValueRow GetValueRowIfUnique(int clientId, DatabaseSearchCacheFilter filter = null, bool ignoreClientId = false)
        {
            var returnColumns = this.GetColumnNames();

            var clientIds = new List<int> { clientId };
            var isUnique = ignoreClientId || IsUnique(null, clientIds, false, filter);
            if (!isUnique)
                return null;

            ValuesPerColumnList columnsAndValues = this.GetRows((Dictionary<string, object>)null, returnColumns, clientIds, selectModificator: "Top(2) ", filter: filter, ignoreClientId: ignoreClientId);

            var valueRows = columnsAndValues.GetAllValueRows();
            if (ignoreClientId && valueRows.Count != 1)
                return null;
            var first = valueRows.FirstOrDefault();
            return first;
        }

        #region IDatabaseSearchCache Members

        /// <summary>
        /// One logger shared by every instance, used for SQL errors, warnings and timings.
        /// </summary>
        [NonSerialized]
        private static readonly ILog _log = LogManager.GetLogger(typeof(DatabaseSearchCache));


        #endregion

        #endregion
    }
}
