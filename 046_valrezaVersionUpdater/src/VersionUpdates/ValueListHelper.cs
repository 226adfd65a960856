using System;
using System.Collections.Generic;
using System.Linq;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Translation.Service;
using valreza.Translation.Domain;

namespace valreza.VersionUpdater.VersionUpdates
{
    public static class ValueListHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ValueListHelper));

        #region Methoden 

        /// <summary>
        /// Sets the use column for value for recognition.
        /// </summary>
        /// <param name="fieldService">The field service.</param>
        /// <param name="internalFieldName">Name of the internal field.</param>
        /// <param name="useForColumnValueForRecognition">if set to <c>true</c> [use for column value for recognition].</param>
        /// <param name="colSelect">The col select.</param>
        public static void SetUseColumnForRecognition(this IFieldService fieldService, string internalFieldName, bool useForColumnValueForRecognition, Func<ValueListColumnDescription, bool> colSelect)
        {
            Field field = fieldService.GetFieldByInternalName(internalFieldName);

            if (field != null)
            {
                SetUseColumnForRecognition(field, useForColumnValueForRecognition, colSelect);
            }
            else
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Feld {0} wurde nicht gefunden!", internalFieldName);
            }
        }

        /// <summary>
        /// Sets the use column for export.
        /// </summary>
        /// <param name="fieldService">The field service.</param>
        /// <param name="internalFieldName">Name of the internal field.</param>
        /// <param name="useColumnForExport">if set to <c>true</c> [use column for export].</param>
        /// <param name="colSelect">The col select.</param>
        public static void SetUseColumnForExport(this IFieldService fieldService, string internalFieldName, bool useColumnForExport, Func<ValueListColumnDescription, bool> colSelect)
        {
            Field field = fieldService.GetFieldByInternalName(internalFieldName);

            if (field != null)
            {
                SetUseColumnForExport(field, useColumnForExport, colSelect);
            }
            else
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Feld {0} wurde nicht gefunden!", internalFieldName);
            }
        }

        /// <summary>
        /// Sets the use for column value for recognition.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <param name="useForColumnValueForRecognition">if set to <c>true</c> [use for column value for recognition].</param>
        /// <param name="colSelect">The col select.</param>
        public static void SetUseColumnForRecognition(Field field, bool useForColumnValueForRecognition, Func<ValueListColumnDescription, bool> colSelect)
        {
            // Every exception, including a null field or a null ValueListDescription, is only
            // logged. The caller cannot see that nothing was saved.
            try
            {
                // Only the first value list of the field is looked at. Any further lists are
                // ignored.
                var valueList = field.ValueLists.FirstOrDefault();

                if (valueList != null)
                {
                    var change = false;

                    var colDesc = valueList.ValueListDescription.ValueListColumnDescriptions.FirstOrDefault(colSelect);

                    if (colDesc != null)
                    {
                        if (colDesc.UseForColumnValueForRecognition != useForColumnValueForRecognition)
                        {
                            colDesc.UseForColumnValueForRecognition = useForColumnValueForRecognition;
                            change = true;
                        }
                    }
                    else
                    {
                        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Spalte {0} für Feld {1} wurde nicht gefunden!", colSelect, field);
                    }

                    // The list is saved only when the flag actually changed, which avoids a write
                    // on repeated upgrade runs.
                    if (change)
                    {
                        var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();

                        valueListService.InsertOrUpdate(valueList);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Sets the use column for export.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <param name="useColumnForExport">if set to <c>true</c> [use column for export].</param>
        /// <param name="colSelect">The col select.</param>
        public static void SetUseColumnForExport(Field field, bool useColumnForExport, Func<ValueListColumnDescription, bool> colSelect)
        {
            // Same pattern as SetUseColumnForRecognition, applied to the export flag.
            try
            {
                var valueList = field.ValueLists.FirstOrDefault();

                if (valueList != null)
                {
                    var change = false;

                    var colDesc = valueList.ValueListDescription.ValueListColumnDescriptions.FirstOrDefault(colSelect);

                    if (colDesc != null)
                    {
                        if (colDesc.WriteToExport != useColumnForExport)
                        {
                            colDesc.WriteToExport = useColumnForExport;
                            change = true;
                        }
                    }
                    else
                    {
                        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Spalte {0} für Feld {1} wurde nicht gefunden!", colSelect, field);                            
                    }

                    if (change)
                    {
                        var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                        valueListService.InsertOrUpdate(valueList);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Adds the or update value list column with translation.
        /// </summary>
        /// <param name="translationService">The translation service.</param>
        /// <param name="valueList">The value list.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="displayName">The display name.</param>
        /// <param name="showValueInText">if set to <c>true</c> [show value in text].</param>
        /// <param name="showInAdminConfig">if set to <c>true</c> [show in admin config].</param>
        /// <param name="displayForSearch">if set to <c>true</c> [display for search].</param>
        /// <param name="valueListColumnType">Type of the value list column.</param>
        /// <param name="fieldTypeId">The field type id.</param>
        /// <param name="includeNullValueInSearch">if set to <c>true</c> [include null value in search].</param>
        /// <param name="useForRecognition">if set to <c>true</c> [use for recognition].</param>
        /// <param name="oldNamesForUpdate">The old names for update.</param>
        public static void AddOrUpdateValueListColumnWithTranslation(ITranslationService translationService, IValueList valueList, string columnName, string displayName,
           bool showValueInText = false, bool showInAdminConfig = true, bool displayForSearch = true, ValueListColumnType valueListColumnType = ValueListColumnType.String, 
           int fieldTypeId = 0, bool includeNullValueInSearch = false, bool? useForRecognition = false, params string[] oldNamesForUpdate)
        {
            var col = AddOrUpdateValueListColumn(valueList, columnName, displayName, showValueInText, showInAdminConfig, displayForSearch, valueListColumnType,
                fieldTypeId, includeNullValueInSearch, useForRecognition, oldNamesForUpdate);

            // 2057 is used both as the target of Translate and as the key for SetText. displayName
            // is passed as the fallback text as well.
            var disname = translationService.Translate(displayName, 2057, displayName);

            col.DisplayNameTranslationContainer.SetText(2057, disname);
        }

        /// <summary>
        /// Adds the or update value list column.
        /// </summary>
        /// <param name="valueList">The value list.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="displayName">The display name.</param>
        /// <param name="showValueInText">if set to <c>true</c> [show value in text].</param>
        /// <param name="showInAdminConfig">if set to <c>true</c> [show in admin config].</param>
        /// <param name="displayForSearch">if set to <c>true</c> [display for search].</param>
        /// <param name="valueListColumnType">Type of the value list column.</param>
        /// <param name="fieldTypeId">The field type id.</param>
        /// <param name="includeNullValueInSearch">if set to <c>true</c> [include null value in search].</param>
        /// <param name="useForRecognition">if set to <c>true</c> [use for recognition].</param>
        /// <param name="oldNamesForUpdate">The old names for update.</param>
        /// <param name="columnType">, <paramref name="type"/>: older names of valueListColumnType; useColumnValueForRecognition: of useForRecognition; languageFieldId: of fieldTypeId.</param>
        /// <param name="controlColumn">, <paramref name="isDefaultColumn"/>: the column whose value the control shows (ShowValueInText).</param>
        /// <param name="isVisible">, <paramref name="searchable"/>: the column is shown in the search (DisplayForSearch).</param>
        /// <param name="exportColumn">the column is written to the export.</param>
        /// <param name="length">, <paramref name="useSynchronization"/>, <paramref name="isActive"/>: no setting of the column description holds them; not used.</param>
        /// <returns></returns>
        public static ValueListColumnDescription AddOrUpdateValueListColumn(IValueList valueList, string columnName, string displayName, bool showValueInText = false, bool showInAdminConfig = true, 
            bool displayForSearch = true, ValueListColumnType valueListColumnType = ValueListColumnType.String, int fieldTypeId = 0, bool includeNullValueInSearch = false, bool? useForRecognition = false, string[] oldNamesForUpdate = null,
            ValueListColumnType? columnType = null, ValueListColumnType? type = null, bool? useColumnValueForRecognition = null, int? languageFieldId = null, bool? controlColumn = null, bool? isDefaultColumn = null,
            bool? isVisible = null, bool? searchable = null, bool? exportColumn = null, int length = 0, bool? useSynchronization = null, bool? isActive = null)
        {
            if (valueList == null)
            {
                throw new ArgumentException("Valuelist cannot be null", "valueList");
            }
            showValueInText = controlColumn ?? isDefaultColumn ?? showValueInText;
            displayForSearch = searchable ?? isVisible ?? displayForSearch;
            valueListColumnType = columnType ?? type ?? valueListColumnType;
            fieldTypeId = languageFieldId ?? fieldTypeId;
            useForRecognition = useColumnValueForRecognition ?? useForRecognition;
            oldNamesForUpdate = oldNamesForUpdate ?? new string[0];

            // The assignments below repeat what the constructor receives, then set every option.
            // The bool arguments are assigned to nullable settings and are never null here, so an
            // existing column has all of these flags overwritten.
            var settings = new AddOrUpdateValueListColumnSettings(valueList, columnName, oldNamesForUpdate);
            settings.ColumnName = columnName;
            settings.DisplayName = displayName;
            settings.ShowValueInText = showValueInText;
            settings.ShowInAdminConfig = showInAdminConfig;
            settings.DisplayForSearch = displayForSearch;
            settings.ValueListColumnType = valueListColumnType;
            settings.FieldTypeId = fieldTypeId;
            settings.IncludeNullValueInSearch = includeNullValueInSearch;
            settings.UseForRecognition = useForRecognition;
            settings.WriteToExport = exportColumn;

            return AddOrUpdateValueListColumn(settings);
        }

        /// <summary>
        /// Adds the value list column if not exists.
        /// </summary>
        /// <param name="valueList">The value list.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="displayName">The display name.</param>
        /// <param name="showValueInText">if set to <c>true</c> [show value in text].</param>
        /// <param name="showInAdminConfig">if set to <c>true</c> [show in admin config].</param>
        /// <param name="displayForSearch">if set to <c>true</c> [display for search].</param>
        /// <param name="valueListColumnType">Type of the value list column.</param>
        /// <param name="fieldTypeId">The field type id.</param>
        /// <param name="includeNullValueInSearch">if set to <c>true</c> [include null value in search].</param>
        /// <param name="useForRecognition">if set to <c>true</c> [use for recognition].</param>
        /// <param name="oldNamesForUpdate">The old names for update.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException">Valuelist cannot be null - valueList</exception>
        public static ValueListColumnDescription AddValueListColumnIfNotExists(IValueList valueList, string columnName, string displayName, bool showValueInText = false, bool showInAdminConfig = true,
            bool displayForSearch = true, ValueListColumnType valueListColumnType = ValueListColumnType.String, int fieldTypeId = 0, bool includeNullValueInSearch = false, bool? useForRecognition = false, params string[] oldNamesForUpdate)
        {
            if (valueList==null)
            {
                throw new ArgumentException("Valuelist cannot be null", "valueList");
            }

            // Returns an existing column unchanged, matched by name ignoring case. Its flags,
            // display name and type are left as they are.
            var col = valueList.ValueListDescription.ValueListColumnDescriptions.FirstOrDefault(column => column.ColumnName.Equals(columnName, StringComparison.OrdinalIgnoreCase));

            if (col != null)
            {
                return col;
            }

            var settings = new AddOrUpdateValueListColumnSettings(valueList, columnName, oldNamesForUpdate);
            settings.ColumnName = columnName;
            settings.DisplayName = displayName;
            settings.ShowValueInText = showValueInText;
            settings.ShowInAdminConfig = showInAdminConfig;
            settings.DisplayForSearch = displayForSearch;
            settings.ValueListColumnType = valueListColumnType;
            settings.FieldTypeId = fieldTypeId;
            settings.IncludeNullValueInSearch = includeNullValueInSearch;
            settings.UseForRecognition = useForRecognition;

            return AddOrUpdateValueListColumn(settings);
        }

        /// <summary>
        /// Adds or updates a %ValueListColumn and adds a corresponding ValueListColumn to the underlying ValueList
        /// </summary>
        /// <param name="columnSettings"></param>
        /// <returns></returns>
        public static ValueListColumnDescription AddOrUpdateValueListColumn(AddOrUpdateValueListColumnSettings columnSettings)
        {
            if (columnSettings == null)
            {
                throw new ArgumentNullException("columnSettings");
            }

            var valueList = columnSettings.ValueList ?? throw new ArgumentNullException("valueList");

            var valueListValueListDescription = valueList.ValueListDescription ?? throw new ArgumentNullException("valueListValueListDescription");

            // Exact, case-sensitive match on the column name. This differs from
            // AddValueListColumnIfNotExists, which compares names ignoring case, so a column that
            // differs only in case is not found here and falls through to the display-name and
            // old-name lookups below.
            var valueListColumnDescription =
                valueListValueListDescription.ValueListColumnDescriptions.FirstOrDefault(x => x.ColumnName == columnSettings.ColumnName);

            var isNew = false;

            var newToOldNameDict = new Dictionary<string, string>();

            if (valueListColumnDescription == null)
            {
                // Second lookup by display name, so a column whose internal name changed but whose
                // display name did not is renamed in place rather than added a second time.
                valueListColumnDescription = valueListValueListDescription.ValueListColumnDescriptions.FirstOrDefault(x => x.Displayname == columnSettings.DisplayName);

                if (valueListColumnDescription == null)
                {
                    // Third lookup by any of the old names, which lets a caller rename a column
                    // whose display name also changed. An empty oldNamesForUpdate array skips this
                    // lookup.
                    if (columnSettings.OldNamesForUpdate.Any())
                    {
                        valueListColumnDescription = valueListValueListDescription.ValueListColumnDescriptions.FirstOrDefault(x => columnSettings.OldNamesForUpdate.Contains(x.ColumnName));
                    }

                    // Only when none of the three lookups matched is a new description created.
                    // isNew then makes the nullable settings below apply their defaults instead of
                    // keeping the stored values.
                    if (valueListColumnDescription == null)
                    {
                        valueListColumnDescription = new ValueListColumnDescription();
                        valueListValueListDescription.ValueListColumnDescriptions.Add(valueListColumnDescription);
                        isNew = true;
                        valueListColumnDescription.UseForColumnValueForRecognition = columnSettings.UseForRecognition;
                    }
                    else
                    {
                        var msg = String.Format("Spalte {0} über alten Namen {1} gefunden...", valueListColumnDescription.ColumnName
                            , String.Join(",", columnSettings.OldNamesForUpdate));

                        _log.Info(msg);
                    }
                }
                else
                {
                    var msg = String.Format("Spalte {0} über Displayname {1} gefunden...", columnSettings.ColumnName, columnSettings.DisplayName);
                    _log.Info(msg);
                }

                // Records newName -> previous name so the column loop below can rename the
                // existing data column instead of adding an empty one. For a new description the
                // previous name is still unset, so that entry finds no data column and a new one
                // is added.
                if (valueListColumnDescription.ColumnName != columnSettings.ColumnName && !newToOldNameDict.ContainsKey(columnSettings.ColumnName))
                {
                    newToOldNameDict.Add(columnSettings.ColumnName, valueListColumnDescription.ColumnName);
                }

                // The rename happens here, after the previous name was captured, so the dictionary
                // entry above holds the name from before this call.
                valueListColumnDescription.ColumnName = columnSettings.ColumnName;
                
            }

            // The display name container is always rebuilt from the settings, so any translations
            // stored on it before are dropped. AddOrUpdateValueListColumnWithTranslation sets the
            // 2057 text again after this call for that reason.
            valueListColumnDescription.DisplayNameTranslationContainer = new DisplayNameTranslationContainer().Init(columnSettings.DisplayName, false);
            
            // For an existing column a null setting keeps the stored value. For a new column a
            // null setting falls back to false here and to true for ShowInAdminConfig and
            // DisplayForSearch.
            if (isNew || columnSettings.ShowValueInText.HasValue)
            {
                valueListColumnDescription.ShowValueInText = columnSettings.ShowValueInText.GetValueOrDefault();
            }

            if (isNew || columnSettings.ShowInAdminConfig.HasValue)
            {
                valueListColumnDescription.ShowInAdminConfig = columnSettings.ShowInAdminConfig ?? true;
            }

            if (isNew || columnSettings.DisplayForSearch.HasValue)
            {
                valueListColumnDescription.DisplayForSearch = columnSettings.DisplayForSearch ?? true;
            }

             // Unlike the flags above, this one is always overwritten, even for an existing column
             // and even when the setting is null.
             valueListColumnDescription.UseForColumnValueForRecognition = columnSettings.UseForRecognition;

            valueListColumnDescription.ValueListColumnType = columnSettings.ValueListColumnType;

            if (isNew || columnSettings.IncludeNullValueInSearch.HasValue)
            {
                valueListColumnDescription.IncludeNullValueInSearch = columnSettings.IncludeNullValueInSearch.GetValueOrDefault();
            }

            // A WriteToExport flag that is already set is never cleared here unless the settings ask
            // for it. Otherwise it is only switched on, and only for Serialized columns.
            if (columnSettings.WriteToExport.HasValue)
            {
                valueListColumnDescription.WriteToExport = columnSettings.WriteToExport.Value;
            }
            else if (!valueListColumnDescription.WriteToExport)
            {
                valueListColumnDescription.WriteToExport = columnSettings.ValueListColumnType == ValueListColumnType.Serialized;
            }

            // A FieldTypeId of 0 or less leaves the list unchanged. A positive id that is not yet
            // present replaces every id in the list, so the column ends up tied to exactly that
            // one type. Example: {3, 5} with FieldTypeId 7 becomes {7}, while FieldTypeId 5 leaves
            // {3, 5} as it is.
            if (columnSettings.FieldTypeId > 0)
            {
                if (!valueListColumnDescription.FieldTypeIds.Contains(columnSettings.FieldTypeId))
                {
                    valueListColumnDescription.FieldTypeIds.Clear();
                    valueListColumnDescription.FieldTypeIds.Add(columnSettings.FieldTypeId);
                }
            }

            // Walks every description, not only the one changed, so any description still lacking
            // a data column in valueList.Columns gets one. The description and data column lists
            // stay in step by name.
            foreach (var columnDescription in valueListValueListDescription.ValueListColumnDescriptions)
            {
                // Ordinal, case-sensitive name comparison, the same as the lookups above.
                if (!valueList.Columns.Any(v => v.ColumnName.Equals(columnDescription.ColumnName)))
                {
                    string oldColumnName;
                    if (newToOldNameDict.TryGetValue(columnDescription.ColumnName, out oldColumnName))
                    {
                        // SingleOrDefault throws if two data columns share the old name.
                        var col = valueList.Columns.SingleOrDefault(x => x.ColumnName == oldColumnName);
                        if (col != null)
                        {
                            DebugCTTools.WriteLine4Debug("Change ColumnName from " + col.ColumnName + " to " + columnDescription.ColumnName + " for " + valueList.Displayname, true);
                            col.ColumnName = columnDescription.ColumnName;
                            col.State = ValueListElementDataState.Modified;
                            // The renamed column now matches its description, so adding a new
                            // column is skipped.
                            continue;
                        }
                    }

                    var newCol = new ValueListColumn
                    {
                        ColumnName = columnDescription.ColumnName
                    };
                    // AddColumn exists only on the concrete ValueList. Any other IValueList
                    // implementation gets no data column, and the description stays without one.
                    var lst = (valueList as ValueList);

                    if (lst != null)
                        lst.AddColumn(newCol);
                    else
                    {
                        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Liste ist nicht korrekt!");
                    }
                }
            }

            return valueListColumnDescription;
        }

        /// <summary>
        /// Form with the older parameter names: columnType is the list type; the list's columns come
        /// from CreateValueListForField, so addDefaultColumns is not used.
        /// </summary>
        public static ValueList GetOrCreateValueList(IFieldService fieldService, Field fieldForValueList, IValueListService valueListService, ValueListType.Value columnType, bool? addDefaultColumns)
        {
            return GetOrCreateValueList(fieldService, fieldForValueList, valueListService, columnType);
        }

        /// <summary>
        /// Gets the or create value list.
        /// </summary>
        /// <param name="fieldService">The field service.</param>
        /// <param name="field">The field.</param>
        /// <param name="valueListService">The value list service.</param>
        /// <param name="valueListType">Type of the value list.</param>
        /// <param name="setFieldValueTypeValueList">if set to <c>true</c> [set field value type value list].</param>
        /// <returns></returns>
        public static ValueList GetOrCreateValueList(IFieldService fieldService, Field field, IValueListService valueListService, ValueListType.Value valueListType, bool setFieldValueTypeValueList = true)
        {
            // The value type is set on the field object only. Nothing in this method saves the
            // field.
            if (setFieldValueTypeValueList)
            {
                field.ValueType = FieldValueType.GetValueType(FieldValueType.Value.ValueList);
            }

            var valueList = field.ValueLists.FirstOrDefault() as ValueList;

            if (valueList == null)
            {
                // A newly created list has its config reset, while an existing list keeps its
                // config.
                valueList = valueListService.CreateValueListForField(field, valueListType);
                valueList.ResetConfig();
            }
            else            
            {
                // Any list except the ATLASFastValueList type is reloaded through a rebuilt cache,
                // and the field's list collection is replaced with the reloaded instance. If
                // GetValueList returns something that is not a ValueList, the result is null.
                if (valueList.ListType != ValueListType.Value.ATLASFastValueList)
                {
                    valueListService.InitCache(true);
                    valueList = valueListService.GetValueList(valueList.Id) as ValueList;
                    field.ValueLists.Clear();
                    field.ValueLists.Add(valueList);
                }
            }

            return valueList;
        }

        /// <summary>
        /// Clears the old value lists and create new, if deleteOldValueList = false, the ValueListDescription will be reused, if present
        /// </summary>
        /// <param name="fieldService">The field service.</param>
        /// <param name="field">The field.</param>
        /// <param name="valueListService">The value list service.</param>
        /// <param name="deleteOldValueList">if set to <c>true</c> [delete old value list].</param>
        /// <returns></returns>
        public static ValueList ClearOldValueListsAndCreateNew(IFieldService fieldService, ref Field field, IValueListService valueListService, ValueListType.Value valueListType = ValueListType.Value.SimpleList, bool deleteOldValueList = true)
        {
            // Lists are deleted through the service first. The field is then reloaded so that its
            // ValueLists reflect the state after the deletions, and the caller's reference is
            // replaced through ref.
            if (deleteOldValueList)
            {
                foreach (ValueList valueList in field.ValueLists)
                {
                    valueListService.DeleteValueList(valueList);
                }
            }

            field = fieldService.GetField(field.Id);
            field.ValueType = FieldValueType.GetValueType(FieldValueType.Value.ValueList);

            ValueList newValueList = null;

            // When deleting, any list still attached after the reload is detached and a fresh one
            // is created. When not deleting, the first existing list, and with it its description,
            // is reused.
            if (deleteOldValueList && field.ValueLists.Any())
            {
                field.ValueListIds.Clear();
                field.ValueLists.Clear();
            }
            else
            {
                newValueList = field.ValueLists.FirstOrDefault() as ValueList;
            }

            if (newValueList == null)
            {
                newValueList = valueListService.CreateValueListForField(field, valueListType);
            }

            // An Id of 0 or less means the list was never saved, so there are no stored rows to
            // remove. Rows are cleared in both modes.
            if (newValueList.Id > 0)
            {
                valueListService.DeleteRowsForValueList(newValueList);
            }

            if (deleteOldValueList)
            {
                newValueList.ResetConfig();
            }

            return newValueList;
        }

        /// <summary>
        /// Adds the row if not exists.
        /// </summary>
        /// <param name="valueList">The value list.</param>
        /// <param name="keyColumnIndex">Index of the key column.</param>
        /// <param name="newValueListRow">The new value list row.</param>
        public static void AddRowIfNotExists(ValueList valueList, int keyColumnIndex, valreza.CaptureThis.Common.Recognition.ValueLists.ValueListRow newValueListRow)
        {
            // An empty or missing key is searched as an empty string, because of the `?? ""` in
            // the overload.
            var dbIds = GetDatabaseIdsForValueListKeys(valueList, keyColumnIndex, newValueListRow);

            bool exists = dbIds.Count > 0;

            // Every id that matches the key and client is visited. Each stored row found takes the
            // new values, so duplicate stored keys all end up with the same values.
            if (exists)
            {
                var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListServiceTemp>();

                foreach (var dbIdStr in dbIds)
                {
                    int dbId;
                    if (int.TryParse(dbIdStr, out dbId))
                    {
                        var row = valueListService.GetValueListRowById(dbId, valueList);

                        // The id came from the search cache but the row could not be loaded, so
                        // the new row is queued as an addition instead.
                        if (row == null)
                        {
                            newValueListRow.State = ValueListElementDataState.Added;

                            // Contains guards against queuing the same row twice when one row is
                            // passed several times or several ids resolve to it.
                            if (!valueList.RowsForDb.Contains(newValueListRow))
                                valueList.RowsForDb.Add(newValueListRow);                            
                        }
                        else
                        {
                            row.Values = newValueListRow.Values;
                            row.State = ValueListElementDataState.Modified;

                            if (!valueList.RowsForDb.Contains(row))
                                valueList.RowsForDb.Add(row);
                        }
                    }
                }
            }
            else
            {
                newValueListRow.State = ValueListElementDataState.Added;

                if (!valueList.RowsForDb.Contains(newValueListRow))
                    valueList.RowsForDb.Add(newValueListRow);
            }
        }

        /// <summary>
        /// Gets the database ids for value list keys.
        /// </summary>
        /// <param name="valueList">The value list.</param>
        /// <param name="keyColumnIndex">Index of the key column.</param>
        /// <param name="newValueListRow">The new value list row.</param>
        /// <returns></returns>
        public static List<string> GetDatabaseIdsForValueListKeys(ValueList valueList, int keyColumnIndex, CaptureThis.Common.Recognition.ValueLists.ValueListRow newValueListRow)
        {
            // Throws KeyNotFoundException when Values has no entry at keyColumnIndex.
            var key = (newValueListRow.Values[keyColumnIndex] ?? "").ToString();
            var clientId = newValueListRow.ClientId;


            var list = GetDatabaseIdsForValueListKeys(valueList, key, clientId);

            return list;
        }

        /// <summary>
        /// Gets the database ids for value list keys.
        /// </summary>
        /// <param name="valueList">The value list.</param>
        /// <param name="key">The key.</param>
        /// <param name="clientId">The client id.</param>
        /// <returns></returns>
        public static List<string> GetDatabaseIdsForValueListKeys(ValueList valueList, string key, int clientId)
        {
            var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();

            // The second argument is passed as false. The search covers only this one key and this
            // one client.
            var cache = valueListService.CreateDatabaseSearchCache(valueList, false);

            var instructions = cache.GetEntriesByKeys(new List<string> { key }, new List<int> { clientId }, null);

            // Ids are turned into strings, with null becoming an empty string. AddRowIfNotExists
            // skips any entry that does not parse as an int.
            var list = instructions[cache.IdColumnName].Select(x => (x ?? "").ToString()).ToList();

            return list;
        }


        /// <summary>
        /// Creates the value list row.
        /// </summary>
        /// <param name="keyColumnIndex">Index of the key column.</param>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentOutOfRangeException">keyColumnIndex </exception>
        /// <exception cref="System.ArgumentNullException">key</exception>
        public static valreza.CaptureThis.Common.Recognition.ValueLists.ValueListRow CreateValueListRow(int keyColumnIndex, string key)
        {
            // A key that is null, empty or only whitespace is rejected here. The check also does
            // not accept a key made only of spaces, which the ArgumentNullException name does not
            // suggest.
            if (keyColumnIndex < 0)
                throw new ArgumentOutOfRangeException("keyColumnIndex");

            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException("key");

            // ClientId is left at its default here, unlike in the other overloads.
            var newValueListRow = new valreza.CaptureThis.Common.Recognition.ValueLists.ValueListRow
            {
                State = ValueListElementDataState.Added,
                Values = new Dictionary<int, object>()
            };

            newValueListRow.Values[keyColumnIndex] = key;
            return newValueListRow;
        }

        /// <summary>
        /// Creates the value list row.
        /// </summary>
        /// <param name="keyColumnIndex">Index of the key column.</param>
        /// <param name="key">The key.</param>
        /// <param name="textColumnIndex">Index of the text column.</param>
        /// <param name="description">The description.</param>
        /// <param name="clientId">The client id.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// keyColumnIndex
        /// or
        /// textColumnIndex
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// key
        /// or
        /// description
        /// </exception>
        public static valreza.CaptureThis.Common.Recognition.ValueLists.ValueListRow CreateValueListRow(int keyColumnIndex, string key, int textColumnIndex, string description, int clientId)
        {
            if (keyColumnIndex < 0)
                throw new ArgumentOutOfRangeException("keyColumnIndex");

            if (textColumnIndex < 0)
                throw new ArgumentOutOfRangeException("textColumnIndex");

            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException("key");

            if (string.IsNullOrWhiteSpace(description))
                throw new ArgumentNullException("description");

            var newValueListRow = CreateValueListRow(clientId);
            newValueListRow.SetCellValue(keyColumnIndex, key);
            newValueListRow.SetCellValue(textColumnIndex, description);
            return newValueListRow;
        }

        /// <summary>
        /// Creates the value list row.
        /// </summary>
        /// <param name="clientId">The client id.</param>
        /// <param name="keyColumnIndex">Index of the key column.</param>
        /// <param name="key">The key.</param>
        /// <param name="textColumnIndex">Index of the text column.</param>
        /// <param name="description">The description.</param>
        /// <param name="synColumnIndex">Index of the syn column.</param>
        /// <param name="syn">The syn.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentOutOfRangeException">keyColumnIndex</exception>
        /// <exception cref="System.ArgumentNullException">key</exception>
        public static valreza.CaptureThis.Common.Recognition.ValueLists.ValueListRow CreateValueListRow(int clientId, int keyColumnIndex, string key, int textColumnIndex, string description, int synColumnIndex, string syn)
        {
            // A negative text or synonym index means that cell is skipped. Only the key is
            // required, and description or syn may be null.
            if (keyColumnIndex < 0)
                throw new ArgumentOutOfRangeException("keyColumnIndex");

            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException("key");

            var newValueListRow = CreateValueListRow(clientId);
            newValueListRow.SetCellValue(keyColumnIndex, key);
            if(textColumnIndex >= 0) newValueListRow.SetCellValue(textColumnIndex, description);
            if(synColumnIndex >= 0) newValueListRow.SetCellValue(synColumnIndex, syn);
            return newValueListRow;
        }

        /// <summary>
        /// Shared base for the public overloads: an empty row marked Added for the given client.
        /// </summary>
        private static valreza.CaptureThis.Common.Recognition.ValueLists.ValueListRow CreateValueListRow(int clientId)
        {
            var newValueListRow = new valreza.CaptureThis.Common.Recognition.ValueLists.ValueListRow
            {
                ClientId = clientId,
                State = ValueListElementDataState.Added,
                Values = new Dictionary<int, object>()
            };
            
            return newValueListRow;
        }

        /// <summary>
        /// Activates or deactivates the caching of the value list data.
        /// </summary>
        /// <param name="fieldService">The field service.</param>
        /// <param name="valueListService">The value list service.</param>
        /// <param name="cacheData">if set to <c>true</c> [cache data].</param>
        /// <param name="checkForCacheUpdate">if set to <c>true</c> [check for cache update].</param>
        /// <param name="internalNames">The internal names.</param>
        public static void ActivateCacheData(IFieldService fieldService, IValueListService valueListService, bool cacheData, bool checkForCacheUpdate, params string[] internalNames)
        {
            // Unknown internal names are skipped silently. Each list is saved only when one of its
            // two flags changed.
            foreach (var internalName in internalNames)
            {
                var field = fieldService.GetFieldByInternalName(internalName);
                if (field != null)
                {
                    foreach (var valueList in field.ValueLists)
                    {
                        var desc = valueList.ValueListDescription;

                        bool doUpdate = false;

                        if (desc.CacheData != cacheData)
                        {
                            desc.CacheData = cacheData;
                            doUpdate = true;
                        }

                        if (desc.CheckForCacheUpdate != checkForCacheUpdate)
                        {
                            desc.CheckForCacheUpdate = checkForCacheUpdate;
                            doUpdate = true;
                        }

                        if (doUpdate)
                        {
                            valueListService.Update(valueList);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Renames the value list column.
        /// </summary>
        /// <param name="valueList">The value list.</param>
        /// <param name="oldName">The old name.</param>
        /// <param name="newName">The new name.</param>
        internal static void RenameValueListColumn(ValueList valueList, string oldName, string newName, IValueListService valueListService = null)
        {
            if (valueList == null)
            {
                return;
            }

            // Does nothing when the new name is already taken, so calling this again after a
            // successful rename has no effect.
            var check = valueList.Columns.Any(c => c.ColumnName == newName);

            if (check)
            {
                return;
            }

            var col = valueList.Columns.FirstOrDefault(c => c.ColumnName == oldName);

            if (col == null)
            {
                return;
            }

            col.ColumnName = newName;
            col.State = ValueListElementDataState.Modified;

            // The description is renamed only when it still carries the old name. A missing
            // description does not undo the data column rename.
            var columnDescription = valueList.ValueListDescription.ValueListColumnDescriptions.FirstOrDefault(c => c.ColumnName == oldName);

            if (columnDescription != null)
            {
                columnDescription.ColumnName = newName;
            }

            // Without a service the changes stay in memory only, and the caller must save them.
            if (valueListService == null)
            {
                return;
            }

            valueListService.Update(valueList);
        }

        /// <summary>
        /// Copies the column values.
        /// </summary>
        /// <param name="valueList">The value list.</param>
        /// <param name="sourceColumn">The source column.</param>
        /// <param name="targetColumn">The target column.</param>
        /// <param name="valueListService">The value list service.</param>
        /// <exception cref="System.ArgumentException">
        /// ValueList nicht gesetzt
        /// or
        /// ValueListService nicht gesetzt
        /// or
        /// SourceColumn nicht vorhanden.
        /// or
        /// TargetColumn nicht vorhanden.
        /// </exception>
        public static void CopyColumnValues(IValueList valueList, string sourceColumn, string targetColumn, IValueListService valueListService)
        {
            if (valueList == null)
                throw new ArgumentException("ValueList nicht gesetzt");

            if (valueListService == null)
                throw new ArgumentException("ValueListService nicht gesetzt");

            // The second argument is passed as true for both lookups. An index of -1 means the
            // column was not found.
            var srcIdx = valueList.GetColumnIndex(sourceColumn, true);
            var tgtIdx = valueList.GetColumnIndex(targetColumn, true);

            if (srcIdx == -1)
                throw new ArgumentException("SourceColumn nicht vorhanden.");

            if (tgtIdx == -1)
                throw new ArgumentException("TargetColumn nicht vorhanden.");

            // Replaces whatever was queued in RowsForDb with every stored row, so pending unsaved
            // rows are dropped.
            valueList.RowsForDb = IoC_Kernel.Kernel.Instance.Get<IValueListServiceTemp>().LoadRows(valueList, ValueListRow.ValueListRowGroupLoadType.All);

            foreach (var row in valueList.RowsForDb)
            {
                var existingVal = row.Values[tgtIdx];
                // Rows whose target already equals the source are not marked Modified, which keeps
                // the update small. A null target is always overwritten, even with null.
                if (existingVal != null && existingVal.Equals(row.Values[srcIdx]))
                {
                    continue;
                }

                row.Values[tgtIdx] = row.Values[srcIdx];

                row.State = ValueListElementDataState.Modified;
            }

            valueListService.Update(valueList);
        }

        #endregion Methoden 
    }
}
