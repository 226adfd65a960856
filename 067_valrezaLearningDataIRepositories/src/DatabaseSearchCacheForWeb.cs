/*
 * Implements IDatabaseSearchCache without holding any rows. Each supported lookup reduces the
 * caller's client ids to one id, then calls a WebConnection.Proxy method chosen by AddressMode. In
 * address mode it sends the address configuration, type and profile; otherwise it sends only
 * ValueListId. Answers are returned as the service sends them, and list results are recast to the
 * object-based shapes the interface expects. Counts and emptiness come from the stored RowCount
 * with no service call. No filter argument is ever sent. Members with no matching service call
 * throw NotSupportedException, so code written against the full interface can fail at run time
 * when given this cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.Learning.Data.IRepositories
{
    /// <summary>
    /// The layout of a value list or address cache that the WebConnection service hands to a client in web mode.
    /// It holds no rows: each search goes back to the service through <see cref="WebConnection.Proxy"/>,
    /// by value list (ValueListId) or, in AddressMode, by address configuration.
    /// </summary>
    [Serializable]
    public class DatabaseSearchCacheForWeb : IDatabaseSearchCache
    {
        /// <summary>
        /// Used only when AddressMode is false; in address mode AddressConfigId, AddressType and
        /// ProfileId are sent instead.
        /// </summary>
        public int ValueListId { get; set; }
        public bool AddressMode { get; set; }
        public int AddressConfigId { get; set; }
        public AddressType AddressType { get; set; }
        public int ProfileId { get; set; }
        /// <summary>
        /// Fallback for ClientIdOf when a caller passes no client ids.
        /// </summary>
        public List<int> ClientIds { get; set; }
        public bool AreAllValuesBooleanLike { get; set; }
        public bool AllowNonListValues { get; set; }
        public DateTime LastChangeOn { get; set; }
        public int MaxColumnWidth { get; set; }
        public int NumberOfValues { get; set; }
        /// <summary>
        /// Set by whoever builds the instance; the RowCount method and IsEmpty return it whatever
        /// client ids or filter they get.
        /// </summary>
        public int RowCount { get; set; }

        public Dictionary<string, ColumnDisplaySettings> ColumnDisplaySettings { get; set; }
        public string KeyColumnName { get; set; }
        public string ClientIdColumnName { get; set; }
        public string IdColumnName { get; set; }
        public int NumberOfMaxValuesToSelect { get; set; }
        public bool IgnoreClientFilter { get; set; }
        public string InternalNameOfValueList { get; set; }
        public string TableName { get; set; }
        public List<string> Categories { get; set; }
        public List<string> ClientExternalNumbers { get; set; }
        public DateTime DateOfCache { get; set; }
        public int DbCheckCoolDownInSeconds { get; set; }
        public bool CheckedForUpdateFromRecognition { get; set; }
        public valreza.CaptureThis.Common.Recognition.ValueLists.ValueListRow.ValueListRowGroupLoadType ValueListRowGroupLoadType { get; set; }

        /// <summary>
        /// Reduces a client id list to one id: the first passed id, else the first of ClientIds,
        /// else 0. Example: passing {7, 9} gives 7 and drops 9. Passing null or an empty list with
        /// ClientIds {3} gives 3, and with both empty 0 is sent. Every multi-client method
        /// therefore searches a single client.
        /// </summary>
        private int ClientIdOf(IEnumerable<int> clientIds)
        {
            if (clientIds != null && clientIds.Any())
                return clientIds.First();
            return ClientIds != null && ClientIds.Count > 0 ? ClientIds[0] : 0;
        }

        /// <summary>
        /// Read on every call, so lookups use whatever proxy WebConnection holds at that moment;
        /// being static, it is not part of the instance state that is serialized or cloned.
        /// </summary>
        private static IWebConnection Proxy => WebConnection.Proxy;

        /// <summary>
        /// Explicit implementation, so the interface's RowCount method can sit beside the RowCount
        /// property of the same name; both arguments are ignored.
        /// </summary>
        int IDatabaseSearchCache.RowCount(List<int> clientIds, DatabaseSearchCacheFilter filter) => RowCount;

        /// <summary>
        /// Answers from the stored RowCount alone, so no service call is made.
        /// </summary>
        public bool IsEmpty(List<int> clientIds, DatabaseSearchCacheFilter filter = null) => RowCount == 0;

        /// <summary>
        /// searchColumn and filter are not sent, so the service receives only the search text and
        /// one client id.
        /// </summary>
        public ValuesPerColumnList GetValues(string searchText, List<int> clientIds, string searchColumn = null, DatabaseSearchCacheFilter filter = null)
        {
            int clientId = ClientIdOf(clientIds);
            return AddressMode
                ? Proxy.GetValuesFromAddresses(AddressConfigId, AddressType, ProfileId, clientId, searchText)
                : Proxy.GetValuesFromValueList(ValueListId, clientId, searchText);
        }

        public ValuesPerColumnList GetAllEntries(List<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            int clientId = ClientIdOf(clientIds);
            return AddressMode
                ? Proxy.GetAllEntriesFromAddresses(AddressConfigId, AddressType, ProfileId, clientId)
                : Proxy.GetAllEntriesFromValueList(ValueListId, clientId);
        }

        public ValuesPerColumnList GetEntriesByKeys(List<string> keys, List<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            int clientId = ClientIdOf(clientIds);
            return AddressMode
                ? Proxy.GetEntriesByKeysFromAddresses(AddressConfigId, AddressType, ProfileId, clientId, keys)
                : Proxy.GetEntriesByKeysFromValueList(ValueListId, clientId, keys);
        }

        /// <summary>
        /// Takes one clientId directly, bypassing ClientIdOf; filter and ignoreClientFilter are not
        /// sent.
        /// </summary>
        public ValueRow GetEntryByKey(string key, int clientId, DatabaseSearchCacheFilter filter = null, bool ignoreClientFilter = false)
        {
            return AddressMode
                ? Proxy.GetEntryByKeyFromAddresses(AddressConfigId, AddressType, ProfileId, clientId, key)
                : Proxy.GetEntryByKeyFromValueList(ValueListId, clientId, key);
        }

        /// <summary>
        /// Uses ClientIdOf(null), which means the first entry of ClientIds or 0.
        /// </summary>
        public ValueRow GetEntryByKey(string key) => GetEntryByKey(key, ClientIdOf(null));

        public bool ContainsKey(string key, int clientId, DatabaseSearchCacheFilter filter = null)
        {
            return AddressMode
                ? Proxy.ContainsKeyFromAddresses(AddressConfigId, AddressType, ProfileId, clientId, key)
                : Proxy.ContainsKeyFromValueList(ValueListId, clientId, key);
        }

        /// <summary>
        /// Reduces the list to one client and delegates to the single-id overload above.
        /// </summary>
        public bool ContainsKey(string key, List<int> clientIds, DatabaseSearchCacheFilter filter = null) => ContainsKey(key, ClientIdOf(clientIds), filter);

        /// <summary>
        /// useCache and filter are ignored. indices is always assigned, possibly null from the
        /// service, and the result is true only for a non-null, non-empty list.
        /// </summary>
        public bool CheckColumnForContainingWord(string word, string column, List<int> clientIds, out List<int> indices, bool useCache, DatabaseSearchCacheFilter filter = null)
        {
            int clientId = ClientIdOf(clientIds);
            indices = AddressMode
                ? Proxy.CheckColumnForContainingWordFromAddresses(AddressConfigId, AddressType, ProfileId, clientId, word, column)
                : Proxy.CheckColumnForContainingWordFromValueList(ValueListId, clientId, word, column);
            return indices != null && indices.Count > 0;
        }

        /// <summary>
        /// Same decision rule as the method above, but the indices are dropped and only the yes/no
        /// answer is returned.
        /// </summary>
        public bool CheckColumnForTextCompleteMatch(string word, string column, List<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            int clientId = ClientIdOf(clientIds);
            List<int> indices = AddressMode
                ? Proxy.CheckColumnForTextCompleteMatchFromAddresses(AddressConfigId, AddressType, ProfileId, clientId, word, column)
                : Proxy.CheckColumnForTextCompleteMatchFromValueList(ValueListId, clientId, word, column);
            return indices != null && indices.Count > 0;
        }

        public List<string> GetValuesAsList(string column, int clientId, DatabaseSearchCacheFilter filter = null)
        {
            return AddressMode
                ? Proxy.GetValuesAsListFromAddresses(AddressConfigId, AddressType, ProfileId, clientId, column)
                : Proxy.GetValuesAsListFromValueList(ValueListId, clientId, column);
        }

        /// <summary>
        /// cacheResults and filter are ignored. The service's strings are recast into a new object
        /// list, and a null answer stays null rather than becoming an empty list.
        /// </summary>
        public List<object> GetColumnValues(string columnName, IList<int> clientIds, bool cacheResults = false, DatabaseSearchCacheFilter filter = null)
        {
            int clientId = ClientIdOf(clientIds);
            List<string> values = AddressMode
                ? Proxy.GetColumnValuesFromAddresses(AddressConfigId, AddressType, ProfileId, clientId, columnName)
                : Proxy.GetColumnValuesFromValueList(ValueListId, clientId, columnName);
            return values == null ? null : values.Cast<object>().ToList();
        }

        /// <summary>
        /// Reads the KeyColumnName column through GetColumnValues and turns each object back into a
        /// string with as; a null answer from the service stays null.
        /// </summary>
        public List<string> GetKeyValues(IList<int> clientIds)
        {
            List<object> values = GetColumnValues(KeyColumnName, clientIds);
            return values == null ? null : values.Select(v => v as string).ToList();
        }

        /// <summary>
        /// Rebuilds the service's map with each string list recast to objects. ToDictionary gets no
        /// comparer, so the new map uses default key equality whatever comparer the service's map
        /// had, and a null inner list would make Cast throw.
        /// </summary>
        public Dictionary<string, List<object>> GetValuesByKeys(List<string> keys, List<int> clientIds, DatabaseSearchCacheFilter filter = null)
        {
            int clientId = ClientIdOf(clientIds);
            Dictionary<string, List<string>> values = AddressMode
                ? Proxy.GetValuesByKeysFromAddresses(AddressConfigId, AddressType, ProfileId, clientId, keys)
                : Proxy.GetValuesByKeysFromValueList(ValueListId, clientId, keys);
            return values == null ? null : values.ToDictionary(p => p.Key, p => p.Value.Cast<object>().ToList());
        }

        /// <summary>
        /// MemberwiseClone is shallow: the clone shares ClientIds, ColumnDisplaySettings,
        /// Categories and ClientExternalNumbers with this instance, so changing one list also
        /// changes it for the other.
        /// </summary>
        public object Clone() => MemberwiseClone();

        // The service offers no call for the members below; a web client does not search this way.
        public ValueRow GetValueRowIfUnique(int clientId, DatabaseSearchCacheFilter filter = null, bool ignoreClientId = false) => throw new NotSupportedException();
        public void RefreshIndices() => throw new NotSupportedException();
        public int GetFirstIdValue(DatabaseSearchCacheFilter filter = null) => throw new NotSupportedException();
        public bool ColumnIsEmpty(List<int> clientIds, string columnName, DatabaseSearchCacheFilter filter = null) => throw new NotSupportedException();
        public bool ContainsColumn(string columnName, List<int> clientIds) => throw new NotSupportedException();
        /// <summary>
        /// Only the overload with categories throws; the one without categories goes to the
        /// service.
        /// </summary>
        public ValuesPerColumnList GetValues(string searchText, List<string> categories, List<int> clientIds, string searchColumn = null, DatabaseSearchCacheFilter filter = null) => throw new NotSupportedException();
        public ValuesPerColumnList GetEntriesByKeys(List<MultipleKey> keys, DatabaseSearchCacheFilter filter = null) => throw new NotSupportedException();
        /// <summary>
        /// The overload taking categories and maxRows throws, while the List&lt;string&gt; overload
        /// with client ids alone is served.
        /// </summary>
        public ValuesPerColumnList GetEntriesByKeys(List<string> keys, List<string> categories, List<int> clientIds, int maxRows = 0, DatabaseSearchCacheFilter filter = null) => throw new NotSupportedException();
        public ValuesPerColumnList GetEntriesByKeyContains(List<string> keys, List<int> clientIds, DatabaseSearchCacheFilter filter = null) => throw new NotSupportedException();
        public ValueRow GetEntryById(string idForCurrentRow, List<int> clientIds, DatabaseSearchCacheFilter filter = null) => throw new NotSupportedException();
        public List<string> GetKeysForTextCompleteMatch(string checkValue1, string columnName1, string checkValue2, string columnName2, List<int> clientIds, DatabaseSearchCacheFilter filter = null) => throw new NotSupportedException();
        /// <summary>
        /// This single-clientId overload throws, while the List&lt;int&gt; overload above is
        /// served, so which overload a call resolves to decides whether it works.
        /// </summary>
        public Dictionary<string, IValueRow> GetValuesByKeys(List<string> keys, int clientId, DatabaseSearchCacheFilter filter = null) => throw new NotSupportedException();
        public bool TryMatchTextToColumnValues(string textToSearchIn, string column, List<int> clientIds, out List<int> indices, out List<string> matchingWords, DatabaseSearchCacheFilter filter = null, bool allowMatchOnStartOrEnd = false) => throw new NotSupportedException();
        public ValueRow GetEntryBySynonym(string synonym, int clientId, DatabaseSearchCacheFilter filter = null) => throw new NotSupportedException();
        public ValueRow GetEntryByShortCut(string shortCut, int clientId, DatabaseSearchCacheFilter filter = null) => throw new NotSupportedException();
        public List<ValueRow> GetEntriesByShortCut(string shortCut, List<int> clientIds, DatabaseSearchCacheFilter filter = null) => throw new NotSupportedException();
        public List<IValueRow> GetShortCutEntries(List<int> clientIds, DatabaseSearchCacheFilter filter = null) => throw new NotSupportedException();
        public List<ValueRow> GetByColumnValue(string column, string value, IList<int> clientIds, DatabaseSearchCacheFilter filter = null) => throw new NotSupportedException();
        public List<ValueRow> GetByColumnValues(IDictionary<string, object> columnValuesPairsToSearch, IList<int> clientIds, DatabaseSearchCacheFilter filter = null) => throw new NotSupportedException();
        public IValueRow[] GetByValueRowSearchContainer(ValueRowSearchContainer valueRowSearchContainer, ICollection<int> clientIds) => throw new NotSupportedException();
        public List<object> GetColumnValuesForTextCompleteMatch(string checkValue, string columnNameToCheck, string returnColumn, List<int> clientIds, DatabaseSearchCacheFilter filter = null) => throw new NotSupportedException();
        public List<object> GetColumnValuesForTextCompleteMatch(IDictionary<string, object> columnWordPair, string returnColumnName, List<int> clientIds, DatabaseSearchCacheFilter filter = null) => throw new NotSupportedException();
        public List<object> GetColumnValuesForTextCompleteMatch(string checkValue1, string columnNameToCheck1, string checkValue2, string columnNameToCheck2, string returnColumn, List<int> clientIds, DatabaseSearchCacheFilter filter = null) => throw new NotSupportedException();
        public ValueRow CreateNonExistingValueRow(string key, int clientId) => throw new NotSupportedException();
    }
}
