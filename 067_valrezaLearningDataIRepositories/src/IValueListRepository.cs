/*
 * Declares a disposable repository contract for value lists: list records with descriptions and
 * columns, plus a value table and a value match table per list that callers create, check and
 * drop. Rows are inserted, updated, deleted and queried, optionally limited to a client or a group
 * load type. Further members decide whether to reload cached lists, fill a full-text cache, and
 * run a per-list stored procedure for groups. Others remove duplicate keys, non-global rows and
 * empty groups.
 */
using System.Collections.Generic;
using valreza.AF.Data.Repositories;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Cache;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.Learning.Data.IRepositories
{
    public interface IValueListRepository : IRepository, System.IDisposable
    {
        void InsertValueList(ValueList list);
        void UpateValueList(ValueList list);
        bool UpdateValueListDescription(ValueListDescription valueListDescription, int listId);
        void DeleteValueList(ValueList list);
        IValueList GetValueList(int valueListId);
        List<IValueList> GetValueLists();

        void InsertListColumn(int valueListId, ValueListColumn column);
        void UpdateListColumn(IValueList valueList, ValueListColumn column);
        void DeleteListColumn(ValueListColumn column);
        List<ValueListColumn> GetListColumns(int listId);

        /// <summary>
        /// ValueTableExists has overloads taking the list object or just its id, so existence can
        /// be checked before creating the table.
        /// </summary>
        void CreateValueTable(IValueList valueList);
        bool ValueTableExists(IValueList list);
        /// <summary>
        /// Maps one column description to a SQL column type as a string; GetSqlColumnTypes returns
        /// such types for a whole list in a string-to-string dictionary.
        /// </summary>
        string GetSqlColumnTypeByFieldType(ValueListColumnDescription valueListColumnDescription);
        Dictionary<string, string> GetSqlColumnTypes(IValueList valueList);

        void InsertListValue(ValueListRow valueListRow, IValueList valueList);
        void UpdateListValue(ValueListRow valueListRow, IValueList valueList);
        void DeleteListValue(ValueListRow val, IValueList list);
        void DropValueTable(ValueList list);
        /// <summary>
        /// groupLoadType defaults to AllGroups and maxRowCount to -1; the overload below adds a
        /// clientId filter and keeps the same defaults.
        /// </summary>
        List<ValueListRow> GetListValues(ValueList list, ValueListRow.ValueListRowGroupLoadType groupLoadType = ValueListRow.ValueListRowGroupLoadType.AllGroups, int maxRowCount = -1);
        List<ValueListRow> GetListValues(ValueList list, int clientId, ValueListRow.ValueListRowGroupLoadType groupLoadType = ValueListRow.ValueListRowGroupLoadType.AllGroups, int maxRowCount = -1);

        void CreateValueMatchTable(ValueList list);
        void DropValueMatchTable(ValueList list);
        bool ValueMatchTableExists(ValueList list);
        void InsertValueMatch(ValueListValueMatch match, int listId, int valueId);
        void UpdateValueMatch(ValueListValueMatch match, int listId, int valueId);
        void DeleteValueMatch(ValueListValueMatch match, int listId);
        /// <summary>
        /// Returns the matches for one list and value id in a dictionary keyed by int.
        /// </summary>
        Dictionary<int, ValueListValueMatch> GetValueMatches(int listId, int valueId);

        void DeleteValueColumn(IValueList list, int columnIndex);
        void AddValueColumn(IValueList valueList, ValueListColumn valueListColumn);
        void DeleteValueListByName(string name);
        /// <summary>
        /// Receives the caller's last change time and row count along with the list id and
        /// description, and answers with a bool on whether to reload.
        /// </summary>
        bool MustReloadValueList(System.DateTime lastChangeOn, int valueListId, ValueListDescription description, int rowCount);
        /// <summary>
        /// clientId defaults to -1 and groupLoadType to AllGroups.
        /// </summary>
        List<ValueListRow> GetListValuesFromDatabase(ValueList valueList, ValueListDescription valueListDescription, ValueListRow.ValueListRowGroupLoadType groupLoadType = ValueListRow.ValueListRowGroupLoadType.AllGroups, string clientExternalNumber = "", int clientId = -1);
        /// <summary>
        /// Returns a bool and also hands back a list of strings through the out parameter; column
        /// names the column to look in.
        /// </summary>
        bool ValueListContainsValueInDatabase(string toCheck, ValueListDescription valueListDescription, string column, out List<string> values);
        bool ValueTableExists(int listId);
        List<ValueListRow> GetListValues(int listId, List<ValueListColumn> columns);
        void DeleteListValuesForClient(int valueListId, int clientId);
        void DeleteListValues(IValueList list);
        void DeleteListValuesForClient(IValueList list, int clientId);
        ValueListRow GetListValue(int listId, int id, List<ValueListColumn> columns);
        ValueListRow GetValueListRow(string key, string masterDataGroup, int clientId, string value, string masterDataColumnName, string keyColumnName, string valueColumnName, bool checkKeyAndValueForSelection, List<ValueListColumn> columns, int listId, ValueListRow.ValueListRowGroupLoadType groupLoadType = ValueListRow.ValueListRowGroupLoadType.AllGroups);
        /// <summary>
        /// idsToDelete holds key values matched in keyColumnName for one client; butNotLastRow
        /// defaults to false.
        /// </summary>
        void DeleteRowsForValueListByKeysAndClientId(int valueListId, string[] idsToDelete, string keyColumnName, int clientId, bool butNotLastRow = false);
        List<string> GetIdsFromDatabaseForClient(int valueListId, int clientId, string keyColumnName, ValueListRow.ValueListRowGroupLoadType groupLoadType = ValueListRow.ValueListRowGroupLoadType.AllGroups);
        /// <summary>
        /// Returns nothing and fills the TableCache passed in; it gets separate key column names
        /// for the database and for the cache.
        /// </summary>
        void FillFullTextCache(string tableName, System.Collections.Generic.Dictionary<string, string> databaseColumnsByColumnName, string keycolumnNameInDatabase,
            string keyColumnNameForCache, TableCache tableCache);
        /// <summary>
        /// force defaults to false, so callers opt in explicitly.
        /// </summary>
        int GetRowCount(ValueListDescription description, int valueListId, bool force = false);

        /// <summary>
        /// Returns an int, as does DeleteDuplicateKeys.
        /// </summary>
        int DeleteNonGlobalRowsForValueList(int valueListId);
        int DeleteDuplicateKeys(ValueList valueListToSync);
        bool ListExists(IValueList list);
        /// <summary>
        /// The group stored procedure members form a lifecycle per list id: create it from command
        /// text, check that it exists, compare its group, value and key column indices through
        /// CreateGroupSpProofResult, execute it, and drop it.
        /// </summary>
        void CreateValueListGroupStoredProcedure(string commandText);
        bool DoesExistCreateValueListGroupStoredProcedure(int valueListId);
        CreateGroupSpProofResult ColumnIdxEqualInCreateValueListGroupStoredProcedure(int valueListId, List<int> groupColumnIndices, List<int> valueColumnIndices, int keyColumnIndex);
        void ExecuteCreateValueListGroupStoredProcedure(int valueListId);
        void DropCreateValueListGroupStoredProcedure(int valueListId);
        void RemoveGroupFromValueList(int valueListId);
        void DropValueListGroups(int valueListId);
        void DeleteIndexForColumn(IValueList list, int columnIndex);
        void UpdateValueColumn(IValueList valueList, ValueListColumn listColumn);
        void ReorganizeIndices(ValueList list);
        /// <summary>
        /// groupColumnValues is keyed by int with object values, tied to the given group id.
        /// </summary>
        void SetGroupId(IValueList valueList, int groupId, Dictionary<int, object> groupColumnValues);
        void DeleteEmptyGroups(IValueList valueList);
    }
}
