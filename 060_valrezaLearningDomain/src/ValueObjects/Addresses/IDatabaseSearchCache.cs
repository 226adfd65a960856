/*
 * Declares the query surface of an in-memory search over the rows of one value list or address
 * table. Nearly every lookup takes either one client id or a list of client ids, plus an optional
 * DatabaseSearchCacheFilter that defaults to null. Lookups return ValueRow or IValueRow objects,
 * ValuesPerColumnList results or plain lists. Implementations must also provide
 * IDatabaseSearchLayout and ICloneable, so a cache can be copied through Clone.
 */
using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.Learning.Domain.ValueObjects.Addresses
{
    /// <summary>
    /// In-memory search over the rows of one value list or address table.
    /// </summary>
    public interface IDatabaseSearchCache : IDatabaseSearchLayout, ICloneable
    {
        /// <summary>
        /// This property is read-only; through this interface only Categories,
        /// ClientExternalNumbers and the properties with setters below can be changed.
        /// </summary>
        string InternalNameOfValueList { get; }

        string TableName { get; }

        List<string> Categories { get; set; }

        List<string> ClientExternalNumbers { get; set; }

        /// <summary>
        /// DateOfCache and LastChangeOn are read-only timestamps, so callers can read them but
        /// can't reset them through this interface.
        /// </summary>
        DateTime DateOfCache { get; }

        DateTime LastChangeOn { get; }

        bool AreAllValuesBooleanLike { get; }

        bool AllowNonListValues { get; set; }

        int DbCheckCoolDownInSeconds { get; set; }

        bool CheckedForUpdateFromRecognition { get; set; }

        /// <summary>
        /// Uses the enum nested in the common ValueListRow class, written with its fully qualified
        /// name.
        /// </summary>
        valreza.CaptureThis.Common.Recognition.ValueLists.ValueListRow.ValueListRowGroupLoadType ValueListRowGroupLoadType { get; set; }

        /// <summary>
        /// Takes a single client id; ignoreClientId defaults to false, so the client id applies
        /// unless the caller passes true.
        /// </summary>
        ValueRow GetValueRowIfUnique(int clientId, DatabaseSearchCacheFilter filter = null, bool ignoreClientId = false);

        void RefreshIndices();

        int GetFirstIdValue(DatabaseSearchCacheFilter filter = null);

        /// <summary>
        /// RowCount, IsEmpty and ColumnIsEmpty take a list of client ids rather than a single id.
        /// </summary>
        int RowCount(List<int> clientIds, DatabaseSearchCacheFilter filter = null);

        bool IsEmpty(List<int> clientIds, DatabaseSearchCacheFilter filter = null);

        bool ColumnIsEmpty(List<int> clientIds, string columnName, DatabaseSearchCacheFilter filter = null);

        bool ContainsColumn(string columnName, List<int> clientIds);

        /// <summary>
        /// ContainsKey is overloaded for one client id or for a list of client ids, and both forms
        /// take the optional filter.
        /// </summary>
        bool ContainsKey(string key, int clientId, DatabaseSearchCacheFilter filter = null);

        bool ContainsKey(string key, List<int> clientIds, DatabaseSearchCacheFilter filter = null);

        ValuesPerColumnList GetValues(string searchText, List<int> clientIds, string searchColumn = null, DatabaseSearchCacheFilter filter = null);

        /// <summary>
        /// This overload adds a list of categories before the client ids; searchColumn defaults to
        /// null in both GetValues forms.
        /// </summary>
        ValuesPerColumnList GetValues(string searchText, List<string> categories, List<int> clientIds, string searchColumn = null, DatabaseSearchCacheFilter filter = null);

        ValuesPerColumnList GetAllEntries(List<int> clientIds, DatabaseSearchCacheFilter filter = null);

        /// <summary>
        /// GetEntriesByKeys has three forms: MultipleKey values without client ids, string keys
        /// with client ids, and string keys with categories, client ids and a maxRows that defaults
        /// to 0.
        /// </summary>
        ValuesPerColumnList GetEntriesByKeys(List<MultipleKey> keys, DatabaseSearchCacheFilter filter = null);

        ValuesPerColumnList GetEntriesByKeys(List<string> keys, List<int> clientIds, DatabaseSearchCacheFilter filter = null);

        ValuesPerColumnList GetEntriesByKeys(List<string> keys, List<string> categories, List<int> clientIds, int maxRows = 0, DatabaseSearchCacheFilter filter = null);

        ValuesPerColumnList GetEntriesByKeyContains(List<string> keys, List<int> clientIds, DatabaseSearchCacheFilter filter = null);

        /// <summary>
        /// The row id is passed as a string.
        /// </summary>
        ValueRow GetEntryById(string idForCurrentRow, List<int> clientIds, DatabaseSearchCacheFilter filter = null);

        ValueRow GetEntryByKey(string key, int clientId, DatabaseSearchCacheFilter filter = null, bool ignoreClientFilter = false);

        /// <summary>
        /// This overload takes only a key, with no client id and no filter; the overload above has
        /// ignoreClientFilter defaulting to false.
        /// </summary>
        ValueRow GetEntryByKey(string key);

        /// <summary>
        /// Returns a bool and hands a list of ints back through indices; useCache has no default
        /// and must always be passed.
        /// </summary>
        bool CheckColumnForContainingWord(string word, string column, List<int> clientIds, out List<int> indices, bool useCache, DatabaseSearchCacheFilter filter = null);

        List<string> GetValuesAsList(string column, int clientId, DatabaseSearchCacheFilter filter = null);

        List<string> GetKeysForTextCompleteMatch(string checkValue1, string columnName1, string checkValue2, string columnName2, List<int> clientIds, DatabaseSearchCacheFilter filter = null);

        /// <summary>
        /// The two GetValuesByKeys overloads differ in taking a list of client ids or one client
        /// id, and they return different types: a list of objects per key, or one IValueRow per
        /// key.
        /// </summary>
        Dictionary<string, List<object>> GetValuesByKeys(List<string> keys, List<int> clientIds, DatabaseSearchCacheFilter filter = null);

        Dictionary<string, IValueRow> GetValuesByKeys(List<string> keys, int clientId, DatabaseSearchCacheFilter filter = null);

        /// <summary>
        /// Returns a bool and fills two out lists, indices and matchingWords;
        /// allowMatchOnStartOrEnd defaults to false.
        /// </summary>
        bool TryMatchTextToColumnValues(string textToSearchIn, string column, List<int> clientIds, out List<int> indices, out List<string> matchingWords, DatabaseSearchCacheFilter filter = null, bool allowMatchOnStartOrEnd = false);

        bool CheckColumnForTextCompleteMatch(string word, string column, List<int> clientIds, DatabaseSearchCacheFilter filter = null);

        ValueRow GetEntryBySynonym(string synonym, int clientId, DatabaseSearchCacheFilter filter = null);

        ValueRow GetEntryByShortCut(string shortCut, int clientId, DatabaseSearchCacheFilter filter = null);

        List<ValueRow> GetEntriesByShortCut(string shortCut, List<int> clientIds, DatabaseSearchCacheFilter filter = null);

        List<IValueRow> GetShortCutEntries(List<int> clientIds, DatabaseSearchCacheFilter filter = null);

        /// <summary>
        /// GetByColumnValue and GetByColumnValues take client ids as IList&lt;int&gt;; the second
        /// searches several column-value pairs in one call.
        /// </summary>
        List<ValueRow> GetByColumnValue(string column, string value, IList<int> clientIds, DatabaseSearchCacheFilter filter = null);

        List<ValueRow> GetByColumnValues(IDictionary<string, object> columnValuesPairsToSearch, IList<int> clientIds, DatabaseSearchCacheFilter filter = null);

        /// <summary>
        /// This is the only query here that returns an array, takes client ids as
        /// ICollection&lt;int&gt; and has no filter parameter.
        /// </summary>
        IValueRow[] GetByValueRowSearchContainer(ValueRowSearchContainer valueRowSearchContainer, ICollection<int> clientIds);

        List<string> GetKeyValues(IList<int> clientIds);

        /// <summary>
        /// cacheResults defaults to false.
        /// </summary>
        List<object> GetColumnValues(string columnName, IList<int> clientIds, bool cacheResults = false, DatabaseSearchCacheFilter filter = null);

        /// <summary>
        /// The three GetColumnValuesForTextCompleteMatch overloads check one column, a dictionary
        /// of column-value pairs, or two columns, and each returns the values of the named return
        /// column.
        /// </summary>
        List<object> GetColumnValuesForTextCompleteMatch(string checkValue, string columnNameToCheck, string returnColumn, List<int> clientIds, DatabaseSearchCacheFilter filter = null);

        List<object> GetColumnValuesForTextCompleteMatch(IDictionary<string, object> columnWordPair, string returnColumnName, List<int> clientIds, DatabaseSearchCacheFilter filter = null);

        List<object> GetColumnValuesForTextCompleteMatch(string checkValue1, string columnNameToCheck1, string checkValue2, string columnNameToCheck2, string returnColumn, List<int> clientIds, DatabaseSearchCacheFilter filter = null);

        /// <summary>
        /// Takes a key and a single client id and returns a ValueRow; no filter and no list of
        /// client ids apply.
        /// </summary>
        ValueRow CreateNonExistingValueRow(string key, int clientId);
    }
}
