/*
 * Groups several search caches behind one interface, keyed by the internal name of each cache's
 * value list, and passes each query on to them. Collection queries run against every cache. They
 * return either one result per cache or all hits flattened into one list. Single-entry lookups
 * walk the caches and react when a second cache also matches: key and id lookups log a warning,
 * while shortcut and synonym lookups throw. Layout properties are read from the first cache the
 * dictionary enumerates, and setters push a value into every cache currently held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.FormatProvider;
using valreza.Learning.Domain.Entities.QA;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.Learning.Domain.ValueObjects.Addresses
{
    /// <summary>
    /// Static fields such as the logger are not part of serialization; the behaviour field and the
    /// cache dictionary are, so the caches they hold must be serializable too.
    /// </summary>
    [Serializable]
    public class DatabaseSearchCacheList : IDatabaseSearchCacheList, IDatabaseSearchLayout, ICloneable
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DatabaseSearchCacheList));
        private ValueListBehavior _valueListBehavior = ValueListBehavior.None;
        /// <summary>
        /// One cache per value-list name; Add replaces an existing entry with the same name rather
        /// than keeping both.
        /// </summary>
        private readonly Dictionary<string, IDatabaseSearchCache> _databaseSearchCaches = new Dictionary<string, IDatabaseSearchCache>();

        public int MinIdentityKeyLength { get; set; }

        /// <summary>
        /// Each read builds a new list, so adding to or removing from the result does not change
        /// the caches this object holds.
        /// </summary>
        public List<IDatabaseSearchCache> DatabaseSearchCaches => _databaseSearchCaches.Values.ToList();

        public ValueListBehavior ValueListBehavior
        {
            get => _valueListBehavior;
            set => _valueListBehavior = value;
        }

        /// <summary>
        /// Returns this so calls can be chained. Adding two caches whose InternalNameOfValueList is
        /// "X" leaves only the second one.
        /// </summary>
        public IDatabaseSearchCacheList Add(IDatabaseSearchCache databaseSearchCache)
        {
            if (databaseSearchCache == null) throw new ArgumentNullException(nameof(databaseSearchCache));

            // A null name makes the dictionary throw ArgumentNullException.
            var internalNameOfValueList = databaseSearchCache.InternalNameOfValueList;
            if (!_databaseSearchCaches.ContainsKey(internalNameOfValueList))
            {
                _databaseSearchCaches.Add(internalNameOfValueList, databaseSearchCache);
            }
            else
            {
                _databaseSearchCaches[internalNameOfValueList] = databaseSearchCache;
            }

            return this;
        }

        /// <summary>
        /// The result holds one entry per cache, so its length equals NumberOfValueLists, and it is
        /// empty when no cache has been added.
        /// </summary>
        public List<ValuesPerColumnList> GetValues(string searchText, List<string> categories, List<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            return _databaseSearchCaches.Values.Select(cache =>
                cache.GetValues(searchText, categories, clientIds, null, filter)).ToList();
        }

        public List<ValuesPerColumnList> GetValues(string searchText, List<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            return _databaseSearchCaches.Values.Select(cache =>
                cache.GetValues(searchText, clientIds, null, filter)).ToList();
        }

        /// <summary>
        /// Looks up the cache by name. If the name is unknown and exactly one cache is held, that
        /// cache is used instead. With a single cache and an unknown name, the call logs a warning
        /// and still checks that cache.
        /// </summary>
        public bool ContainsKey(string searchCacheKey, string keyValue, int clientId, DatabaseSearchCacheFilter filter = null)
        {
            IDatabaseSearchCache databaseSearchCache = null;
            if (_databaseSearchCaches.ContainsKey(searchCacheKey))
            {
                databaseSearchCache = _databaseSearchCaches[searchCacheKey];
            }
            else
            {
                _log.WarnFormat("SearchCacheKey: {0} does not exist in Searchcache!", searchCacheKey);
                //Wenn der übergebene SearchCacheKey nicht im Cache ist, aber nur eine DB in der Liste ist, dann nehmen wir einfach diese eine DB
                //Bei Hauptstädte wird beim ersten Aufruf drüber geprüft ob ein Wert bereits existiert (beim zweiten Aufruf gibts dann den Fehler)
            }

            if (databaseSearchCache == null)
            {
                // With two or more caches and an unknown name there is no fallback, and the method
                // returns false.
                if (_databaseSearchCaches.Count == 1)
                    databaseSearchCache = _databaseSearchCaches.Values.FirstOrDefault();
            }

            var result = databaseSearchCache != null && databaseSearchCache.ContainsKey(keyValue, clientId, filter);
            return result;
        }

        public int NumberOfValueLists => _databaseSearchCaches.Values.Count;

        public IDatabaseSearchCache GetSingleValueList()
        {
            return _databaseSearchCaches.Values.FirstOrDefault();
        }

        public ValueRow GetEntryByKey(string key, int clientId, DatabaseSearchCacheFilter filter = null)
        {
            //it should only be one (warn if there are more) and one value should be enough for the DataTable
            ValueRow returnValue = null;

            // Only the first hit is returned. The loop stops with a warning when a later list has
            // the key too.
            foreach (var searchCache in _databaseSearchCaches.Keys)
            {
                var internalSearchCache = _databaseSearchCaches[searchCache];
                // IgnoreClientFilter is read from the first cache and passed to every cache
                // queried here.
                var entryByKey = internalSearchCache.GetEntryByKey(key, clientId, filter, IgnoreClientFilter);

                // Because the loop breaks at the second hit, caches after it are not queried at
                // all.
                if (returnValue != null && entryByKey != null)
                {
                    //warn user
                    var logMessage = $"Es sind mehrere Einträge mit dem Key {key} vorhanden!";
                    _log.WarnFormatOrConsole(logMessage);
                    break;
                }

                if (entryByKey != null)
                    returnValue = entryByKey;
            }

            return returnValue;
        }

        /// <summary>
        /// Taken from the first cache only. Each call with no caches returns a new empty
        /// dictionary, so changes to it are not kept.
        /// </summary>
        public Dictionary<string, ColumnDisplaySettings> ColumnDisplaySettings
        {
            get
            {
                //for validation it is ok to use take the first value list...
                var databaseSearchCache = _databaseSearchCaches.Values.FirstOrDefault();
                if (databaseSearchCache != null)
                    return databaseSearchCache.ColumnDisplaySettings;

                //...but for exceptions we have to return an empty dictionary
                return new Dictionary<string, ColumnDisplaySettings>();
            }
        }

        public string KeyColumnName
        {
            get
            {
                //for validation it is ok to use take the first value list...
                var databaseSearchCache = _databaseSearchCaches.Values.FirstOrDefault();
                if (databaseSearchCache != null)
                    return databaseSearchCache.KeyColumnName;

                //...but for exceptions we have to return empty
                return null;
            }
        }

        /// <summary>
        /// The getter gives 0 with no caches. The setter only reaches caches held at that moment,
        /// so caches added later keep their own value.
        /// </summary>
        public int NumberOfMaxValuesToSelect
        {
            get
            {
                //for validation it is ok to use take the first value list...
                var databaseSearchCache = _databaseSearchCaches.Values.FirstOrDefault();
                if (databaseSearchCache != null)
                    return databaseSearchCache.NumberOfMaxValuesToSelect;

                //...but for exceptions we have to return empty
                return 0;
            }
            set
            {
                foreach (IDatabaseSearchCache databaseSearchCache in _databaseSearchCaches.Values)
                {
                    databaseSearchCache.NumberOfMaxValuesToSelect = value;
                }
            }
        }

        public string ClientIdColumnName
        {
            get
            {
                //for validation it is ok to use take the first value list...
                var databaseSearchCache = _databaseSearchCaches.Values.FirstOrDefault();
                if (databaseSearchCache != null)
                    return databaseSearchCache.ClientIdColumnName;

                //...but for exceptions we have to return empty
                return null;
            }
        }

        public string IdColumnName
        {
            get
            {
                //for validation it is ok to use take the first value list...
                var databaseSearchCache = _databaseSearchCaches.Values.FirstOrDefault();
                if (databaseSearchCache != null)
                    return databaseSearchCache.IdColumnName;

                //...but for exceptions we have to return empty
                return null;
            }
        }

        /// <summary>
        /// One result per cache, in dictionary enumeration order.
        /// </summary>
        public List<ValuesPerColumnList> GetEntriesByKeys(List<string> keys, List<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            return _databaseSearchCaches.Values.Select(cache => cache.GetEntriesByKeys(keys, clientIds, filter)).ToList();
        }

        public List<ValuesPerColumnList> GetEntriesByKeyContains(List<string> keys, List<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            return _databaseSearchCaches.Values.Select(cache => cache.GetEntriesByKeyContains(keys, clientIds, filter)).ToList();
        }

        /// <summary>
        /// Any over an empty set is false, so a list with no caches reports that no column exists.
        /// </summary>
        public bool ContainsColumn(string columnName)
        {
            var result = _databaseSearchCaches.Values.Any(cache => cache.ContainsColumn(columnName, null));
            return result;
        }

        /// <summary>
        /// True as soon as one cache reports the column empty, and false when no cache is held.
        /// IsEmpty uses All and gives true for the same empty list.
        /// </summary>
        public bool ColumnIsEmpty(List<int> clientIds, string columnName, DatabaseSearchCacheFilter filter = null)
        {
            var result = _databaseSearchCaches.Values.Any(cache => cache.ColumnIsEmpty(clientIds, columnName, filter));
            return result;
        }

        public List<ValueRow> GetByColumnValue(string columnName, string value, List<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            // Rows from all caches are concatenated; a row found in two caches appears twice.
            return _databaseSearchCaches.Values.SelectMany(cache => cache.GetByColumnValue(columnName, value, clientIds, filter)).ToList();
        }

        /// <summary>
        /// Returns all values that contain the given column values.
        /// </summary>
        public List<ValueRow> GetByColumnValues(IDictionary<string, object> columnValuesPairsToSearch, IList<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            return _databaseSearchCaches.Values.SelectMany(cache => cache.GetByColumnValues(columnValuesPairsToSearch, clientIds, filter)).ToList();
        }

        /// <summary>
        /// Keys from all caches are concatenated without removing duplicates.
        /// </summary>
        public List<string> GetKeyValues(IList<int> clientIds)
        {
            return _databaseSearchCaches.Values.SelectMany(cache => cache.GetKeyValues(clientIds)).ToList();
        }

        public IValueRow[] GetByValueRowSearchContainer(ValueRowSearchContainer columnValuesPairsToSearch, IList<int> clientIds)
        {
            return _databaseSearchCaches.Values.SelectMany(cache => cache.GetByValueRowSearchContainer(columnValuesPairsToSearch, clientIds)).ToArray();
        }

        /// <summary>
        /// All over an empty set is true, so a list with no caches counts as empty. With caches A
        /// (empty) and B (one row), the result is false.
        /// </summary>
        public bool IsEmpty(List<int> clientIds)
        {
            var result = _databaseSearchCaches.Values.All(cache => cache.IsEmpty(clientIds, null));
            return result;
        }

        /// <summary>
        /// Unlike GetEntryByKey, a second hit throws OperationCanceledException
        /// instead of logging. Callers must expect this exception for a shortcut found in more
        /// than one list.
        /// </summary>
        public IValueRow GetEntryByShortCut(string searchText, int clientId, DatabaseSearchCacheFilter filter = null)
        {
            //it should only be one (warn if there are more) and one value should be enough for the DataTable
            ValueRow returnValue = null;

            foreach (var searchCache in _databaseSearchCaches.Keys)
            {
                var internalSearchCache = _databaseSearchCaches[searchCache];
                var valueRow = internalSearchCache.GetEntryByShortCut(searchText, clientId, filter);

                // The first match is kept. A second match throws before any later cache is asked,
                // so no partial result is returned.
                if (returnValue != null && valueRow != null)
                {
                    //throw exception (Ticket 99139)
                    var message = $"Es sind mehrere Einträge mit dem Shortcut {searchText} vorhanden!";
                    throw new OperationCanceledException(message);
                }

                if (valueRow != null)
                    returnValue = valueRow;
            }

            return returnValue;
        }

        /// <summary>
        /// Updates all indices for all searchcaches
        /// </summary>
        public void RefreshIndices()
        {
            foreach (var searchCache in _databaseSearchCaches.Values)
            {
                searchCache.RefreshIndices();
            }
        }

        /// <summary>
        /// The copy gets the same behaviour value and, under the same keys, the objects returned by
        /// each cache's own Clone.
        /// </summary>
        public object Clone()
        {
            var returnValue = new DatabaseSearchCacheList();
            returnValue._valueListBehavior = _valueListBehavior;

            returnValue._databaseSearchCaches.Clear();
            foreach (KeyValuePair<string, IDatabaseSearchCache> pair in _databaseSearchCaches)      
            {
                var databaseSearchCache = (IDatabaseSearchCache)pair.Value.Clone();
                returnValue._databaseSearchCaches.Add(pair.Key, databaseSearchCache);
            }

            return returnValue;
        }

        /// <summary>
        /// Null results from a cache are skipped; the other results are appended in dictionary
        /// enumeration order.
        /// </summary>
        public List<IValueRow> GetShortCutEntries(List<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            var returnValue = new List<IValueRow>();

            foreach (var searchCache in _databaseSearchCaches.Keys)
            {
                var internalSearchCache = _databaseSearchCaches[searchCache];
                var shortCutList = internalSearchCache.GetShortCutEntries(clientIds, filter);

                if (shortCutList != null)
                    returnValue.AddRange(shortCutList);
            }

            return returnValue;
        }

        /// <summary>
        /// Works like GetEntryByShortCut. A second matching cache throws
        /// OperationCanceledException, and no match returns null.
        /// </summary>
        public IValueRow GetEntryBySynonym(string synonym, int clientId, DatabaseSearchCacheFilter filter = null)
        {
            //it should only be one (warn if there are more) and one value should be enough for the DataTable
            ValueRow returnValue = null;

            foreach (var searchCache in _databaseSearchCaches.Keys)
            {
                var internalSearchCache = _databaseSearchCaches[searchCache];
                var valueRow = internalSearchCache.GetEntryBySynonym(synonym, clientId, filter);

                if (returnValue != null && valueRow != null)
                {
                    //throw exception (Ticket 99139)
                    var message = $"Es sind mehrere Einträge mit dem Synonym {synonym} vorhanden!";
                    throw new OperationCanceledException(message);
                }

                if (valueRow != null)
                    returnValue = valueRow;
            }

            return returnValue;
        }

        public List<ValuesPerColumnList> GetEntriesByKeys(List<string> key, List<string> categories, List<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            // NumberOfMaxValuesToSelect is read from the first cache and passed to every cache, so
            // all caches use that limit for this call.
            return _databaseSearchCaches.Values.Select(cache => cache.GetEntriesByKeys(key, categories, clientIds, NumberOfMaxValuesToSelect, filter)).ToList();
        }

        public List<ValuesPerColumnList> GetEntriesByKeys(List<MultipleKey> keys, DatabaseSearchCacheFilter filter = null)
        {
            return _databaseSearchCaches.Values.Select(cache => cache.GetEntriesByKeys(keys, filter)).ToList();
        }

        /// <summary>
        /// Categories from all caches are concatenated; a category present in two caches appears
        /// twice.
        /// </summary>
        public List<string> Categories => _databaseSearchCaches.Values.SelectMany(c => c.Categories).ToList();

        public List<ValueRow> GetEntriesByShortCut(string shortCut, List<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            var shortCutList = new List<ValueRow>();

            foreach (var searchCache in _databaseSearchCaches.Keys)
            {
                var internalSearchCache = _databaseSearchCaches[searchCache];
                var shortCuts = internalSearchCache.GetEntriesByShortCut(shortCut, clientIds, filter);

                // Caches returning null are skipped, so the result is never null.
                if (shortCuts != null)
                    shortCutList.AddRange(shortCuts);
            }

            return shortCutList;
        }

        /// <summary>
        /// Search entry by key in cache and return dummy when not found
        /// 
        /// </summary>
        public ValueRow GetEntryByKeyOrCreateDummy(string key, int clientId, DatabaseSearchCacheFilter filter = null)
        {
            // The fallback row comes only from the first cache. With no caches both steps yield
            // null, so the result can still be null.
            var returnValue = GetEntryByKey(key, clientId, filter);
            if (returnValue == null) returnValue = CreateNonExistingValueRow(key, clientId);
            return returnValue;
        }

        public ValueRow CreateNonExistingValueRow(string key, int clientId)
        {
            ValueRow returnValue = null;
            // The loop exists only to take the first cache; the break stops it after one call, and
            // with no caches the method returns null.
            foreach (var searchCache in _databaseSearchCaches.Keys)
            {
                var internalSearchCache = _databaseSearchCaches[searchCache];
                returnValue = internalSearchCache.CreateNonExistingValueRow(key, clientId);
                break; //take the first
            }

            return returnValue;
        }

        public List<object> GetColumnValues(string columnValue, List<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            return _databaseSearchCaches.Values.SelectMany(c => c.GetColumnValues(columnValue, clientIds, false, filter)).ToList();
        }

        public List<ValuesPerColumnList> GetAllEntries(List<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            return _databaseSearchCaches.Values.Select(cache => cache.GetAllEntries(clientIds, filter)).ToList();
        }

        /// <summary>
        /// Returns the number off all rows.
        /// </summary>
        /// <param name="clientIds"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public int RowCount(List<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            // Row counts are added across caches: 3 rows in one and 5 in another give 8, and no
            // caches give 0.
            return _databaseSearchCaches.Values.Sum(cache => cache.RowCount(clientIds, filter));
        }

        /// <summary>
        /// Like GetEntryByKey, this keeps the first hit and stops with a warning on a second. It
        /// differs in taking a list of client ids and passing no IgnoreClientFilter flag to the
        /// caches.
        /// </summary>
        public ValueRow GetEntryById(string idForCurrentRow, List<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            //it should only be one (warn if there are more) and one value should be enough for the DataTable
            ValueRow returnValue = null;

            foreach (var searchCache in _databaseSearchCaches.Keys)
            {
                var internalSearchCache = _databaseSearchCaches[searchCache];
                var entryByKey = internalSearchCache.GetEntryById(idForCurrentRow, clientIds, filter);

                if (returnValue != null && entryByKey != null)
                {
                    //warn user
                    var logMessage = $"Es sind mehrere Einträge mit der Id {idForCurrentRow} vorhanden!";
                    _log.WarnFormat(logMessage);
                    break;
                }

                if (entryByKey != null)
                    returnValue = entryByKey;
            }

            return returnValue;
        }

        public string TableName
        {
            get
            {
                //for getting the name we just choose the first datasource
                if (_databaseSearchCaches.Count == 0)
                {
                    return String.Empty;
                }

                // Only the first cache's name is used; a null TableName there gives null.
                return _databaseSearchCaches.Values.Select(cache => cache.TableName).FirstOrDefault();
            }
        }

        public bool IgnoreClientFilter
        {
            get
            {
                var databaseSearchCache = _databaseSearchCaches.Values.FirstOrDefault();
                // False when no cache is held.
                return databaseSearchCache != null && databaseSearchCache.IgnoreClientFilter;
            }
            set
            {
                // Only caches held now receive the value; caches added later keep their own
                // setting.
                foreach (IDatabaseSearchCache databaseSearchCache in _databaseSearchCaches.Values)
                {
                    databaseSearchCache.IgnoreClientFilter = value;
                }
            }
        }

        public List<string> ClientExternalNumbers
        {
            get
            {
                var databaseSearchCache = _databaseSearchCaches.Values.FirstOrDefault();
                var clientExternalNumbers = databaseSearchCache?.ClientExternalNumbers;
                // The getter never returns null: with no caches, or a null list in the first
                // cache, it returns a new empty list.
                return clientExternalNumbers ?? new List<string>();
            }
            set
            {
                foreach (IDatabaseSearchCache databaseSearchCache in _databaseSearchCaches.Values)
                {
                    // Every held cache is given the same value object.
                    databaseSearchCache.ClientExternalNumbers = value;
                }
            }
        }
    }
}
