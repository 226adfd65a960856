/*
 * Works out, for a fixed hierarchy of six organizational levels, which level fields to set or
 * clear when a value is inserted or deleted. It also builds search-cache filters that narrow a
 * level's candidate rows by the values chosen on other levels. Subclasses supply the mapping
 * between level indices, field names, value list names and key columns through the five abstract
 * methods, and the index-based algorithms walk indices 0 to 5 through them. The key-based
 * overloads first resolve keys to value rows through the field and value list services, then
 * delegate to the row-based versions. Results are field-name-to-key dictionaries, where an empty
 * string means the level is to be cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using ValueRow = valreza.Learning.Domain.ValueObjects.ValueLists.ValueRow;

namespace valreza.Learning.Core.Services.OrganizationLevel
{
    public abstract class OrganizationvalreZaServiceBase : IOrganizationvalreZaServiceBase
    {
        /// <summary>
        /// Used only to warn when an approval workflow filter column is forced to include null
        /// values.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(OrganizationvalreZaServiceBase));

        protected readonly IFieldService _fieldService;
        protected readonly IValueListService _valueListService;

        /// <summary>
        /// These mappings must agree with one another: the field at index i must use the value list
        /// that maps back to i and the key column of index i. Lower indices act as parents of
        /// higher ones in the insertion and filter logic. The receiver subclass returns -1 or
        /// string.Empty for names and indices it does not know.
        /// </summary>
        protected abstract int GetLevelIndexByInternalFieldName(string internalName);
        protected abstract int GetLevelIndexByInternalValueListName(string internalName);
        protected abstract string GetValueListKeyColumnNameByLevelIndex(int index);
        protected abstract string GetInternalFieldNameByLevelIndex(int index);
        protected abstract string GetInternalValueListNameByInternalFieldName(string internalFieldname);

        public OrganizationvalreZaServiceBase(IFieldService fieldService, IValueListService valueListService)
        {
            // Both services are required because the lookup methods dereference them without
            // further checks.
            _fieldService = fieldService ?? throw new ArgumentNullException(nameof(fieldService));
            _valueListService = valueListService ?? throw new ArgumentNullException(nameof(valueListService));
        }

        public Dictionary<string, string> CreateValuesToSetForDeletion(string internalFieldNameToDelete, Dictionary<string, IValueRow> currentValueRowsByFieldName)
        {
            var values = new Dictionary<string, string>();
            // One slot per level index 0..5. Null leaves a level out of the result, and
            // string.Empty marks it for clearing.
            var keys = new List<string>{null, null, null, null, null, null};
            var valueRowsToClear = new List<IValueRow>();

            // Set values of organizational fields that are targeted or located below the hierarchy level of the field to delete
            int index = GetLevelIndexByInternalFieldName(internalFieldNameToDelete);

            // Walks the deleted level and every level after it. A level whose entry holds a null
            // row is cleared outright. A level with a row is only a candidate and is decided below
            // by its parent column. A level with no entry is left alone.
            for (int i = index; i < 6; i++)
            {
                var curInternalFieldName = GetInternalFieldNameByLevelIndex(i);
                IValueRow curvaluerow;
                if (currentValueRowsByFieldName.TryGetValue(curInternalFieldName, out curvaluerow))
                {
                    if (curvaluerow == null)
                    {
                        keys[i] = string.Empty;
                    }
                    else {
                        valueRowsToClear.Add(curvaluerow);        
                    }
                }
            }                      

            //Delete the child organizational levels according to the value list keys of the organizational levels located under the field to delete
            foreach (IValueRow _valueRowToClear in valueRowsToClear)
            {
                // A candidate is cleared only if its row has a non-null value in the deleted
                // level's key column. Example in the receiver subclass: deleting index 1 reads
                // ReceiverOrganizationalUnit3 from each candidate. A level-3 row with a value
                // there is cleared, and one without it keeps its key.
                var keyColumnToDeleteValue = _valueRowToClear.TryGetRowData(GetValueListKeyColumnNameByLevelIndex(index));
                if (keyColumnToDeleteValue == null)
                {
                    continue;
                }
                // The slot is chosen from the row's own value list name, not from the field name
                // the row was stored under.
                var valueListIndex = GetLevelIndexByInternalValueListName(_valueRowToClear.InternalNameOfValueList);
                keys[valueListIndex] = string.Empty;
            }

            // Turns the set slots back into field names in index order. An empty dictionary means
            // nothing has to be cleared.
            for (var level = 0; level < keys.Count; level++)
            {
                var key = keys[level];
                if (key == null)
                {
                    continue;
                }
                var internalFieldname = GetInternalFieldNameByLevelIndex(level);
                values.Add(internalFieldname, key);
            }
            return values;
        }

        /// <summary>
        /// Resolves the current keys to rows for the client, then delegates. GetValueRows omits
        /// keys without a matching row and never stores null rows. On this path levels are
        /// therefore cleared only through the parent-column check, never through the null-row
        /// branch.
        /// </summary>
        public Dictionary<string, string> CreateValuesToSetForDeletion(
            string internalFieldNameToDelete, Dictionary<string, string> currentKeysByFieldName, int clientId)
        {
            var valueRowsByFieldName = GetValueRows(currentKeysByFieldName, clientId);
            var result = CreateValuesToSetForDeletion(internalFieldNameToDelete, valueRowsByFieldName);
            return result;
        }

        /// <summary>
        /// Returns the values to write when a row is inserted: its own key at its level, parent
        /// keys copied from its row data, and empty strings for child levels whose stored parent
        /// differs from the new one.
        /// </summary>
        public Dictionary<string, string> CreateValuesToSetForInsertion(IValueRow valueRowToInsert, Dictionary<string, IValueRow> currentValueRowsByFieldName)
        {
            var values = new Dictionary<string, string>();
            // Same slot scheme as in deletion, except that a slot can also carry a real key to
            // set.
            var keys = new List<string>{null, null,null,null,null,null };

            // Set values of organizational fields that are targeted or located above the hierarchy level of the inserted field
            var index = GetLevelIndexByInternalValueListName(valueRowToInsert.InternalNameOfValueList);

            // A null Key leaves the inserted level's slot unset, so that level gets no entry.
            keys[index] = valueRowToInsert.Key;

            // Parent levels are filled from the inserted row's own data, reading index i from that
            // level's key column. Example: a level-2 row with ReceiverOrganizationalUnit3 = "A1"
            // and a blank ReceiverOrganizationalUnit2 sets slot 1 to "A1" and leaves slot 0 unset.
            for (int i = index - 1; i >= 0; i--)
            {
                var keyColumnName = GetValueListKeyColumnNameByLevelIndex(i);
                if (string.IsNullOrWhiteSpace(keyColumnName))
                {
                    continue;
                }
                // A missing, null or whitespace value produces no entry for that parent level.
                if (!valueRowToInsert.RowData.ContainsKey(keyColumnName) || string.IsNullOrWhiteSpace(valueRowToInsert.RowData[keyColumnName]?.ToString()))
                {
                    continue;
                }
                keys[i] = valueRowToInsert.RowData[keyColumnName].ToString();
            }
            
            // Delete the child organizational levels if the new parent for them does not match their current parentKey
            List<IValueRow> clearList = new List<IValueRow>();
            // Every child level that has an entry with a row is collected. Entries whose row is
            // null are skipped.
            for (int i = index + 1; i < 6; i++)
            {
                var levelInternalname = GetInternalFieldNameByLevelIndex(i);
                if (currentValueRowsByFieldName.ContainsKey(levelInternalname) && currentValueRowsByFieldName[levelInternalname] != null)
                {
                    clearList.Add(currentValueRowsByFieldName[levelInternalname]);
                }
            }

            // Each child is compared on the inserted level's key column: newParent is the inserted
            // row's value there and currentParent is the child's. Example: inserting a level-1 row
            // with Unit3 = "B2" while the level-3 child has Unit3 = "B1" clears slot 3. A child
            // with no value in that column keeps its key.
            foreach (IValueRow valueRowToClear in clearList)
            {
                var newParent = valueRowToInsert.TryGetRowData(GetValueListKeyColumnNameByLevelIndex(index));
                var currentParent = valueRowToClear.TryGetRowData(GetValueListKeyColumnNameByLevelIndex(index));

                if (currentParent == null || currentParent.Equals(newParent))
                {
                    continue;
                }

                var valueListIndex = GetLevelIndexByInternalValueListName(valueRowToClear.InternalNameOfValueList);
                keys[valueListIndex] = string.Empty;
            }

            // values.Add throws on a repeated field name, so the subclass must map the six indices
            // to distinct names.
            for (var level = 0; level < keys.Count; level++)
            {
                if (keys[level] == null)
                {
                    continue;
                }
                var internalFieldname = GetInternalFieldNameByLevelIndex(level);
                values.Add(internalFieldname, keys[level]);
            }

            return values;
        }

        /// <summary>
        /// The client used to resolve the current rows is the inserted row's ClientId.
        /// </summary>
        public Dictionary<string, string> CreateValuesToSetForInsertion(IValueRow valueRowToInsert, Dictionary<string, string> currentKeysByFieldName)
        {
            var valueRowsByFieldName = GetValueRows(currentKeysByFieldName, valueRowToInsert.ClientId);
            return CreateValuesToSetForInsertion(valueRowToInsert, valueRowsByFieldName);
        }

        /// <summary>
        /// Resolves each field-name/key pair to a row from that field's first value list. Fields
        /// without a value list and keys with no matching row are omitted. The result can therefore
        /// be smaller than the input and never holds null rows.
        /// </summary>
        public Dictionary<string, IValueRow> GetValueRows(Dictionary<string, string> keysByFieldName, int clientId)
        {
            Dictionary<string, IValueRow> result = new Dictionary<string, IValueRow>();
            foreach (var curKvp in keysByFieldName)
            {
                Field field = _fieldService.GetFieldByInternalName(curKvp.Key);
                var vl = field.ValueLists.FirstOrDefault();
                if (vl == null)
                {
                    continue;
                }

                var cache = _valueListService.CreateDatabaseSearchCache(vl, ignoreCacheReloading: true);
                // The client filter is skipped when the field requests it or when clientId equals
                // Client.ValbeNorlientId. Otherwise the lookup is limited to clientId.
                bool ignoreClientFilter = field.IgnoreClientFilter || clientId == Client.ValbeNorlientId;
                IValueRow valueRow = cache.GetEntryByKey(curKvp.Value, clientId, null, ignoreClientFilter);
                if (valueRow != null)
                {
                    result.Add(curKvp.Key, valueRow);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns, per field name, the keys of its first value list visible to the client. Field
        /// names must be distinct because Add throws on a duplicate. Fields without a value list or
        /// with a null key list are left out.
        /// </summary>
        public Dictionary<string, IList<string>> GetValueRowKeysForLevel(IList<string> organizationvalreZaFieldName, int clientId)
        {
            Dictionary<string, IList<string>> fieldNameValueKeysMapping = new Dictionary<string, IList<string>>();
            foreach (var levelFieldname in organizationvalreZaFieldName)
            {
                Field field = _fieldService.GetFieldByInternalName(levelFieldname);
                var vl = field.ValueLists.FirstOrDefault();
                if (vl == null)
                {
                    continue;
                }

                var cache = _valueListService.CreateDatabaseSearchCache(vl, ignoreCacheReloading: true);
                // Here the flag is set on the cache itself before reading, while GetValueRows
                // passes it per lookup.
                cache.IgnoreClientFilter = field.IgnoreClientFilter || clientId == Client.ValbeNorlientId;
                var keyVals = cache.GetKeyValues(new List<int>{clientId});
                if (keyVals != null)
                {
                    fieldNameValueKeysMapping.Add(levelFieldname, keyVals);
                }
            }

            return fieldNameValueKeysMapping;
        }

        /// <summary>
        /// Returns every row of the level's value list with the client filter switched off. Returns
        /// null when no value list is found under the mapped name.
        /// </summary>
        public IList<ValueRow> GetValueRowsForLevel(string organizationvalreZaFieldName)
        {
            var valueListInternalname = GetInternalValueListNameByInternalFieldName(organizationvalreZaFieldName);
            var vl = _valueListService.GetValueListByName(valueListInternalname);
            if (vl == null)
            {
                return null;
            }
            var cache = _valueListService.CreateDatabaseSearchCache(vl, ignoreCacheReloading: true);
            cache.IgnoreClientFilter = true;
            var valueRows = cache.GetAllEntries(null, null).GetAllValueRows();
            return valueRows;
        }

        /// <summary>
        /// Builds the candidate filter for the target level. Each ancestor level (index below the
        /// target's) that has a current row adds a column requiring that row's key. Receiver fields
        /// may then get one extra statement, depending on senderNumber and companyKey.
        /// </summary>
        public DatabaseSearchCacheFilter GetFilter(Dictionary<string, IValueRow> currentFieldValues, Field targetOrganizationvalreZa, string senderNumber = null, string companyKey = null)
        {
            var filter = new DatabaseSearchCacheFilter();

            // A target unknown to the mapping gets a negative index, so no ancestor columns are
            // added. Example in the receiver subclass: a target at index 2 filters
            // ReceiverOrganizationalUnit2 on the index-0 row's key and ReceiverOrganizationalUnit3
            // on the index-1 row's key.
            int targetOlnIndex = GetLevelIndexByInternalFieldName(targetOrganizationvalreZa.InternalName);

            // If column has a value we filter for that value
            //...for all levels which are lower than the current target organizational level
            for (int curOlnIndex = 0; curOlnIndex < targetOlnIndex; curOlnIndex++)
            {
                var valueLevelFieldName = GetInternalFieldNameByLevelIndex(curOlnIndex);
                var filterColumnName = GetValueListKeyColumnNameByLevelIndex(curOlnIndex);
                var filterColumn = CreateFilterColumn(valueLevelFieldName, filterColumnName, currentFieldValues);
                if (filterColumn != null)
                {
                    filter.FilterColumns.Add(filterColumn);
                }
            }

            // Substitute for "inclusion of empty addresses flag" as defined in old learning mode
            if (targetOrganizationvalreZa.IsReceiverOrganizationvalreZaField())
            {
                var vl = targetOrganizationvalreZa.ValueLists.FirstOrDefault();
                if (vl != null)
                {
                    // The extra statement addresses the key column by position as "Value" plus its
                    // index, so a key column at index 3 yields Value3.
                    var keyColumName = vl.GetKeyColumnName();
                    var valueKeyColumnIndex = vl.GetColumnIndex(keyColumName, ignoreCase: true);

                    // With a sender number, the sender's address type picks the statement, and a
                    // sender of neither type adds nothing. companyKey is not consulted in this
                    // branch.
                    if (!string.IsNullOrEmpty(senderNumber))
                    {
                        // Prohibit marked addresses which are not connected to the company scope I want to change
                        if (OrganizationvalreZaAddressType.IsClient(senderNumber))
                        {
                            var prohibitItemsOutsideCustomerCompanyStatement = new DatabaseSearchCacheFilterColumn
                            {
                                Statement = OrganizationvalreZaAddressType.GetProhibitInterCompanyStatement($"Value{valueKeyColumnIndex}")
                            };
                            filter.FilterColumns.Add(prohibitItemsOutsideCustomerCompanyStatement);
                        }
                        // Prohibit marked addresses which are connected to the company scope thatI want to change
                        else if (OrganizationvalreZaAddressType.IsCreditorOrDebitorOrForm(senderNumber))
                        {
                            var prohibitItemsOutsideCompanyStatement = new DatabaseSearchCacheFilterColumn
                            {
                                Statement = OrganizationvalreZaAddressType.GetProhibitOuterCompanyStatement($"Value{valueKeyColumnIndex}")
                            };
                            filter.FilterColumns.Add(prohibitItemsOutsideCompanyStatement);
                        }
                    }
                    else
                    {
                        // Allow marked and unmarked addresses if no selection criteria is given
                        IValueRow curFieldvalue;
                        // Also empty column can be added to filter list because no value is requested
                        if (string.IsNullOrEmpty(companyKey) && (!currentFieldValues.TryGetValue(targetOrganizationvalreZa.InternalName, out curFieldvalue) || curFieldvalue == null))
                        {
                            // Reached only when neither sender number nor company key is given and
                            // the target level has no current row, whether its entry is missing or
                            // null.
                            var emptyColumnValueColumn = new DatabaseSearchCacheFilterColumn
                            {
                                Statement = OrganizationvalreZaAddressType.GetAllowedForEmptyAdressesStatement($"Value{valueKeyColumnIndex}")
                            };
                            filter.FilterColumns.Add(emptyColumnValueColumn);
                        }
                    }
                }
            }

            return filter;
        }

        /// <summary>
        /// Company variant: the target's internal name decides which parent levels constrain it.
        /// Level 3 gets no parent filter, and levels 4 to 7 filter on each company level from 3 up
        /// to the one before them. PostingAccount is handled like level 6, ActivityNumber filters
        /// on levels 3 to 7, and any other name filters on level 3 only.
        /// </summary>
        public DatabaseSearchCacheFilter GetFilter(Dictionary<string, Tuple<IValueRow, string>> olnFieldValues, Field targetCompanyOrganizationvalreZa)
        {
            var filter = new DatabaseSearchCacheFilter();

            switch (targetCompanyOrganizationvalreZa.InternalName)
            {
                case "CompanyOrganizationvalreZa3":
                    {
                        break;
                    }
                case "CompanyOrganizationvalreZa4":
                    {
                        filter.FilterColumns.Add(CreateFilterColumn(
                            "CompanyOrganizationvalreZa3", "CompanyOrganizationalUnit3", olnFieldValues, targetCompanyOrganizationvalreZa));
                        break;
                    }
                case "CompanyOrganizationvalreZa5":
                    {
                        filter.FilterColumns.Add(CreateFilterColumn(
                            "CompanyOrganizationvalreZa3", "CompanyOrganizationalUnit3", olnFieldValues, targetCompanyOrganizationvalreZa));
                        filter.FilterColumns.Add(CreateFilterColumn(
                            "CompanyOrganizationvalreZa4", "CompanyOrganizationalUnit4", olnFieldValues, targetCompanyOrganizationvalreZa));
                        break;
                    }
                case "PostingAccount":
                case "CompanyOrganizationvalreZa6":
                    {
                        filter.FilterColumns.Add(CreateFilterColumn(
                            "CompanyOrganizationvalreZa3", "CompanyOrganizationalUnit3", olnFieldValues, targetCompanyOrganizationvalreZa));
                        filter.FilterColumns.Add(CreateFilterColumn(
                            "CompanyOrganizationvalreZa4", "CompanyOrganizationalUnit4", olnFieldValues, targetCompanyOrganizationvalreZa));
                        filter.FilterColumns.Add(CreateFilterColumn(
                            "CompanyOrganizationvalreZa5", "CompanyOrganizationalUnit5", olnFieldValues, targetCompanyOrganizationvalreZa));
                        break;
                    }
                case "CompanyOrganizationvalreZa7":
                    {
                        filter.FilterColumns.Add(CreateFilterColumn(
                            "CompanyOrganizationvalreZa3", "CompanyOrganizationalUnit3", olnFieldValues, targetCompanyOrganizationvalreZa));
                        filter.FilterColumns.Add(CreateFilterColumn(
                            "CompanyOrganizationvalreZa4", "CompanyOrganizationalUnit4", olnFieldValues, targetCompanyOrganizationvalreZa));
                        filter.FilterColumns.Add(CreateFilterColumn(
                            "CompanyOrganizationvalreZa5", "CompanyOrganizationalUnit5", olnFieldValues, targetCompanyOrganizationvalreZa));
                        filter.FilterColumns.Add(CreateFilterColumn(
                            "CompanyOrganizationvalreZa6", "CompanyOrganizationalUnit6", olnFieldValues, targetCompanyOrganizationvalreZa));
                        break;
                    }
                case "ActivityNumber":
                    {
                        filter.FilterColumns.Add(CreateFilterColumn(
                            "CompanyOrganizationvalreZa3", "CompanyOrganizationalUnit3", olnFieldValues, targetCompanyOrganizationvalreZa));
                        filter.FilterColumns.Add(CreateFilterColumn(
                            "CompanyOrganizationvalreZa4", "CompanyOrganizationalUnit4", olnFieldValues, targetCompanyOrganizationvalreZa));
                        filter.FilterColumns.Add(CreateFilterColumn(
                            "CompanyOrganizationvalreZa5", "CompanyOrganizationalUnit5", olnFieldValues, targetCompanyOrganizationvalreZa));
                        filter.FilterColumns.Add(CreateFilterColumn(
                            "CompanyOrganizationvalreZa6", "CompanyOrganizationalUnit6", olnFieldValues, targetCompanyOrganizationvalreZa));
                        filter.FilterColumns.Add(CreateFilterColumn(
                            "CompanyOrganizationvalreZa7", "CompanyOrganizationalUnit7", olnFieldValues, targetCompanyOrganizationvalreZa));
                        break;
                    }
                default:
                    {
                        // Approval workflow fields always include null values in the level-3
                        // column, even when the column description says otherwise, and this
                        // override is logged.
                        if (targetCompanyOrganizationvalreZa.InternalName.IsApprovalWorkflowField())
                        {
                            var filterColumn = CreateFilterColumn(
                                "CompanyOrganizationvalreZa3", "CompanyOrganizationalUnit3", olnFieldValues, targetCompanyOrganizationvalreZa);
                            if (filterColumn != null && !filterColumn.IncludeNullValueInSearch)
                            {
                                filterColumn.IncludeNullValueInSearch = true;
                                _log.Warn($"Updated IncludeNullValueInSearch={filterColumn.IncludeNullValueInSearch} for {targetCompanyOrganizationvalreZa.InternalName}");
                            }
                            filter.FilterColumns.Add(filterColumn);
                        }
                        else
                        {
                            filter.FilterColumns.Add(CreateFilterColumn(
                                "CompanyOrganizationvalreZa3", "CompanyOrganizationalUnit3", olnFieldValues, targetCompanyOrganizationvalreZa));
                        }
                        break;
                    }
            }

            // CreateFilterColumn returns null for levels without a usable value, and those nulls
            // are dropped here so the filter holds only real columns.
            RemoveNullvaluesFromFilter(filter);

            return filter;
        }

        /// <summary>
        /// List.Remove deletes one occurrence per call and returns false once none is left, so the
        /// loop removes every null.
        /// </summary>
        private void RemoveNullvaluesFromFilter(DatabaseSearchCacheFilter filter)
        {
            while (filter.FilterColumns.Remove(null)) { }
        }

        /// <summary>
        /// Receiver variant. It always includes null values, so rows with an empty parent column
        /// still match. It returns null when the field has no entry, or when the entry exists
        /// but holds a null row.
        /// </summary>
        private DatabaseSearchCacheFilterColumn CreateFilterColumn(
            string internalFieldName, string valueListColumnName, Dictionary<string, IValueRow> currentFieldValues)
        {
            IValueRow fieldValue;
            if (!currentFieldValues.TryGetValue(internalFieldName, out fieldValue) || fieldValue == null)
            {
                return null;
            }

            // Build filter 
            var filterColumn = new DatabaseSearchCacheFilterColumn
            {
                ColumnName = valueListColumnName,
                Value = fieldValue.Key,
                IncludeNullValueInSearch = true
            };
            return filterColumn;
        }

        /// <summary>
        /// Company variant: the value comes from the parent row's data column named after the
        /// level, not from its Key. Null inclusion follows the target value list's column
        /// description and defaults to true when no description is found.
        /// </summary>
        private DatabaseSearchCacheFilterColumn CreateFilterColumn(
            string internalFieldName, string valueListColumnName, Dictionary<string, Tuple<IValueRow, string>> organizationvalreZaFieldValues, Field targetCompanyOrganizationvalreZa)
        {
            // Extract value row from existing organizational levels
            IValueRow fieldValue = null;
            if (organizationvalreZaFieldValues.ContainsKey(internalFieldName))
            {
                fieldValue = organizationvalreZaFieldValues[internalFieldName].Item1;
            }

            if (fieldValue != null)
            {
                // Build filter
                var value = fieldValue.TryGetRowData<string>(valueListColumnName);
                bool includeNullValueInSearch = true;

                var valueList = targetCompanyOrganizationvalreZa.ValueLists.FirstOrDefault();
                var columnDescription = valueList?.ValueListDescription.ValueListColumnDescriptions.FirstOrDefault(column => column.ColumnName == valueListColumnName);

                if (columnDescription != null)
                {
                    includeNullValueInSearch = columnDescription.IncludeNullValueInSearch;
                }

                var filterColumn = new DatabaseSearchCacheFilterColumn
                {
                    ColumnName = valueListColumnName,
                    Value = value,
                    IncludeNullValueInSearch = includeNullValueInSearch
                };
                return filterColumn;
            }
            else if (organizationvalreZaFieldValues.Count == 0)
            {
                // Filer for state of existance
                var valueList = targetCompanyOrganizationvalreZa.ValueLists.FirstOrDefault();
                // With no organizational values at all, the column is still added with the fixed
                // value "-99999". In this case null inclusion defaults to false when no column
                // description is found.
                var columnDescription = valueList?.ValueListDescription.ValueListColumnDescriptions.FirstOrDefault(column => column.ColumnName == valueListColumnName);

                // Build filter
                var filterColumn = new DatabaseSearchCacheFilterColumn
                {
                    ColumnName = valueListColumnName,
                    Value = "-99999",
                    IncludeNullValueInSearch = columnDescription != null && columnDescription.IncludeNullValueInSearch
                };
                return filterColumn;
            }

            // Reached when other levels have values but this one has no entry or a null row, and
            // the caller then drops the null.
            return null;
        }
    }
}
