using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.Learning.Domain.ValueObjects.Addresses
{
    public interface IDatabaseSearchCacheList
    {
        int MinIdentityKeyLength { get; set; }

        List<IDatabaseSearchCache> DatabaseSearchCaches { get; }

        valreza.Learning.Domain.Entities.QA.ValueListBehavior ValueListBehavior { get; set; }

        bool IgnoreClientFilter { get; set; }

        List<string> ClientExternalNumbers { get; set; }

        IDatabaseSearchCacheList Add(IDatabaseSearchCache databaseSearchCache);

        ValueRow GetEntryByKey(string key, int clientId, DatabaseSearchCacheFilter filter = null);

        ValueRow GetEntryByKeyOrCreateDummy(string key, int clientId, DatabaseSearchCacheFilter filter = null);

        bool IsEmpty(List<int> clientIds);

        List<string> GetKeyValues(IList<int> clientIds);

        IDatabaseSearchCache GetSingleValueList();

        ValueRow GetEntryById(string idForCurrentRow, List<int> clientIds, DatabaseSearchCacheFilter filter = null);

        IValueRow[] GetByValueRowSearchContainer(ValueRowSearchContainer columnValuesPairsToSearch, IList<int> clientIds);

        // used by the Quanetro scripts (099): every entry of each value list
        List<ValuesPerColumnList> GetAllEntries(List<int> clientIds, DatabaseSearchCacheFilter filter = null);

        // used by the data-source dialogs (032): the entries of the given keys, one result per value list (DatabaseSearchCacheList holds it)
        List<ValuesPerColumnList> GetEntriesByKeys(List<string> keys, List<int> clientIds, DatabaseSearchCacheFilter filter = null);

        // members of DatabaseSearchCacheList that the completion search forms (130) use
        string TableName { get; }
        string KeyColumnName { get; }
        string IdColumnName { get; }
        string ClientIdColumnName { get; }
        // used by the document monitor (116): whether any value list has the column
        bool ContainsColumn(string columnName);
        Dictionary<string, ColumnDisplaySettings> ColumnDisplaySettings { get; }
        void RefreshIndices();
        object Clone();
    }
}
