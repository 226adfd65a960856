/*
 * Central contract for value lists. It covers creating, importing and deleting lists, reading them
 * by id or name, keeping a cache, checking and fetching column values per client, building
 * database search caches, and deleting, deduplicating or reorganizing rows and keys. Defaults
 * declared here, such as forceRefresh, tryGet, ignoreCacheReloading, listType and groupLoadType,
 * are the ones applied to calls made through IValueListService, whatever an implementing class
 * declares.
 */
using System;
using System.Collections.Generic;
using System.IO;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Lookup;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Workflow.Core;

namespace valreza.Learning.Core.IServices;

public interface IValueListService : IService
{
    void Insert(IValueList valueList);
    void Update(IValueList valueList);
    bool UpdateValueListDescription(ValueListDescription valueListDescription, int listId);
    void InsertOrUpdate(IValueList valueList);
    /// <summary>
    /// Deletion takes either the list object or only its id.
    /// </summary>
    void DeleteValueList(ValueList list);
    void DeleteValueList(int listId);

    IValueList GetValueList(int listId);
    /// <summary>
    /// Returns the value list from cache. 
    /// If the value list is not available in the cache, it is tried to be loved from the database.
    /// </summary>
    /// <param name="listId">List Id</param>
    /// <param name="tryNotToReloadCache">If True, the value lists are loaded from the database (without reloading the cache)</param>
    /// <param name="doNotLoadRows">Set "True" to not load the rows (Performance optimalization).</param>
    /// <returns></returns>
    IValueList GetValueList(int listId, bool tryNotToReloadCache, bool doNotLoadRows);
    IValueList GetValueListByNameAndType(string name);
    List<IValueList> GetValueLists();
    /// <summary>
    /// The out list carries the field names to check alongside the bool result.
    /// </summary>
    bool CheckForKeyColumnsByFields(out List<string> fieldNamesToCheck);
    void InitCache(bool forceRefresh = false);

    int GetRowCount(IValueList valueList);
    /// <summary>
    /// Import works from a file path or from an already open FileStream, and returns the resulting
    /// ValueList.
    /// </summary>
    ValueList ImportValueList(string filePath);
    ValueList ImportValueList(FileStream fileStream);
    ValueList CreateAccountsValueList();
    /// <summary>
    /// listType is SimpleList when omitted.
    /// </summary>
    ValueList CreateValueListForField(Field field, ValueListType.Value listType = ValueListType.Value.SimpleList);
    ValueList CreateDefaultListFromValueList(Field field, ValueList list);

    /// <summary>
    /// Name lookups come as TryGetValueListByName and as GetValueListByName with tryGet, which
    /// defaults to false.
    /// </summary>
    IValueList TryGetValueListByName(string valueListName);
    IValueList GetValueListByName(string valueListName, bool tryGet = false);
    ValueListDescription GetValueListDescription(IValueList valueList);

    Dictionary<string, string> GetSqlColumnTypes(IValueList valueList);

    /// <summary>
    /// Both overloads report the check as a bool and return values through the out list for one
    /// client; the second one checks two value and column pairs at once.
    /// </summary>
    bool CheckValueList(string checkValue, string columnName, string valueListName, out List<string> values, int clientId);

    bool CheckValueList(string checkValue1,
                        string columnName1,
                        string checkValue2,
                        string columnName2,
                        string valueListName,
                        out List<string> values,
                        int clientId);

    /// <summary>
    /// Returns objects from returnColumn, looked up by one check value and column; the overload
    /// below uses two pairs.
    /// </summary>
    List<object> GetColumnValuesFromValueList(string checkValue, string columnNameToCheck, string valueListName, string returnColumn, int clientId);

    List<object> GetColumnValuesFromValueList(string checkValue1,
                                              string columnNameToCheck1,
                                              string checkValue2,
                                              string columnNameToCheck2,
                                              string valueListName,
                                              string returnColumn,
                                              int clientId);

    /// <summary>
    /// Four overloads build a search cache from a list with its description, from a list, from a
    /// list id, or from a collection of lists; the collection form returns
    /// IDatabaseSearchCacheList.
    /// </summary>
    IDatabaseSearchCache CreateDatabaseSearchCache(IValueList valueList, ValueListDescription valueListDescription);
    IDatabaseSearchCache CreateDatabaseSearchCache(IValueList valueList, bool ignoreCacheReloading = false);
    IDatabaseSearchCache CreateDatabaseSearchCache(int valueListId, bool ignoreCacheReloading = false);
    IDatabaseSearchCacheList CreateDatabaseSearchCache(ICollection<IValueList> valueLists, bool ignoreCacheReloading = false);
    void SyncColumnsAndValueListDescriptionAndUpdateIfChanged(IValueList currentList);

    void SetTextValuesInRecognitionContainerBeforeExport(DocumentContainer container);
    string GetDefaultKeyForFieldType(string internalNameOfFieldtype, string fieldname);
    /// <summary>
    /// Returns an IValueRow for a decimal tax rate, using the tax key field, the profile and the
    /// client.
    /// </summary>
    IValueRow GetDefaultTaxRateKey(Profile profile, decimal taxRate, Field taxKeyField, int clientId);
    /// <summary>
    /// Row deletion for a list; the second overload adds a clientId.
    /// </summary>
    void DeleteRowsForValueList(IValueList list);
    void DeleteRowsForValueList(IValueList list, int clientId);
    /// <summary>
    /// Reads one row for a key and value using explicit column names, a master data group and a
    /// column list; uow is typed as object, and groupLoadType defaults to LoadAll.
    /// </summary>
    ValueListRow GetValueListRow(string key,
                                 string masterDataGroup,
                                 int clientId,
                                 string value,
                                 string masterDataColumnName,
                                 string keyColumnName,
                                 string valueColumnName,
                                 bool checkKeyAndValueForSelection,
                                 List<ValueListColumn> columns,
                                 int listId,
                                 object uow,
                                 ValueListRow.ValueListRowGroupLoadType groupLoadType = ValueListRow.ValueListRowGroupLoadType.LoadAll);

    List<string> GetKeysFromDatabaseForClient(int valueListId, int clientId, string keyColumnName, ValueListRow.ValueListRowGroupLoadType groupLoadType = ValueListRow.ValueListRowGroupLoadType.LoadAll);

    /// <summary>
    /// Deletes rows by an array of keys in keyColumnName for one client; the ButNotLastRow variant
    /// below takes the same arguments.
    /// </summary>
    void DeleteRowsForValueListByIndex(int valueListId, string[] keysToDelete, string keyColumnName, int clientId);
    void InitializeFullTextSearchCache();

    void DeleteRowsForValueListByIndexButNotLastRow(int valueListId, string[] toDelete, string keyColumn, int clientId);

    /// <summary>
    /// Deletes all non global rows for the valuelist and returns the new keycount
    /// </summary>
    /// <param name="valueListId"></param>
    /// <returns></returns>
    int DeleteNonGlobalRowsForValueList(int valueListId);

    int DeleteDuplicateKeys(ValueList valueListToSync);

    [Obsolete("Diese Methode ist nur noch zum Aufräumen alter Stored Procedures gedacht.")]
    void DropCreateValueListGroupStoredProcedure(int valueListId);
    void CreateGroupedValueList(IValueList valueList);
    void RemoveGroupFromValueList(int valueListId);
    void Refresh(ValueRow valueRow);
    void ReorganizeIndices(ValueList valueListToSync);
    /// <summary>
    /// throwException defaults to true, so callers going through this interface get that behavior
    /// unless they pass false.
    /// </summary>
    int CheckValueListColumnDescriptionForKeyColumns(List<ValueListColumnDescription> valueListColumnDescriptions, bool throwException = true);
}
