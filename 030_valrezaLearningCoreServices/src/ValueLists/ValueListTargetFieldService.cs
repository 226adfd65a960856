/*
 * Copies values between fields by way of value lists (lookup tables whose rows carry a key and
 * further columns). It works in two directions. In the source direction, a key column that names a
 * source field looks up a row by that field's text and sets the list's own field. In the target
 * direction, a field or line-item cell that holds a value row pushes that row's columns into the
 * fields or columns they name. The two GetFieldData methods only build results for a caller to
 * apply, while the SetFields and SetRow methods write into the recognition document directly. The
 * document pass records a timestamp in _lastSetFieldsByValueListsRun, and later passes skip
 * results and cells recognized before it until ResetCheckDate clears it. Profile settings decide
 * the recognition source that is stamped on new values and whether existing values may be
 * overwritten.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.ValueLists;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.CaptureIntelligence.Services.Normalizations;
using Ninject;
// ReSharper disable PossibleNullReferenceException

namespace valreza.Learning.Core.Services.ValueLists
{
    /// <summary>
    /// Each constructor argument is required, and the one mutable field is the run timestamp.
    /// Because of that field, the outcome of a document pass on an instance depends on when the
    /// previous pass on the same instance finished.
    /// </summary>
    public class ValueListTargetFieldService : IValueListTargetFieldService
    {
        private readonly IFieldService _fieldService;
        private readonly IFieldFormatParser _fieldFormatParser;
        private readonly ILineItemService _lineItemService;
        private readonly IProfileService _profileService;
        private readonly IValueListService _valueListService;
        private readonly ILogService _logService;
        private readonly IClientService _clientService;
        private readonly ILog _log = LogManager.GetLogger(typeof(ValueListTargetFieldService));
        /// <summary>
        /// Starts at MinValue, so the first pass treats every result as new. It is set to local
        /// DateTime.Now at the end of every document pass, even when that pass logged an exception.
        /// Results and line-item cells with an earlier RecognitionDate are then skipped by later
        /// passes.
        /// </summary>
        private DateTime _lastSetFieldsByValueListsRun = DateTime.MinValue;

        /// <summary>
        /// A null argument throws ArgumentNullException with the parameter's name. _clientService
        /// is read only by SolveConflict. Client lookups for recognition sources go through
        /// GetExternalNumberFromClientId, which resolves IClientService from the global kernel
        /// instead.
        /// </summary>
        public ValueListTargetFieldService(IFieldService fieldService, IFieldFormatParser fieldFormatParser, ILineItemService lineItemService,
            IProfileService profileService, IValueListService valueListService, ILogService logService, IClientService clientService)
        {
            _fieldService = fieldService ?? throw new ArgumentNullException("fieldService");
            _fieldFormatParser = fieldFormatParser ?? throw new ArgumentNullException("fieldFormatParser");
            _lineItemService = lineItemService ?? throw new ArgumentNullException("lineItemService");
            _profileService = profileService ?? throw new ArgumentNullException("profileService");
            _valueListService = valueListService ?? throw new ArgumentNullException("valueListService");
            _logService = logService ?? throw new ArgumentNullException("logService");
            _clientService = clientService ?? throw new ArgumentNullException("clientService");
        }

        #region Helper-Methods

        /// <summary>
        /// Returns the first entry, in list order, whose InternalFieldName or FieldName equals the
        /// one given name, or null when none matches. GetFieldDataByTargetField uses it with the
        /// internal name taken from a display column.
        /// </summary>
        private static ISetFieldByValueListData GetFirstSetFieldByValueListData(List<ISetFieldByValueListData> setFieldByValueListDataList, string targetFieldName)
        {
            var fieldData = setFieldByValueListDataList.FirstOrDefault(x =>x.InternalFieldName == targetFieldName || x.FieldName == targetFieldName);
            return fieldData;
        }

        /// <summary>
        /// Compares the internal name against InternalFieldName and the display name against
        /// FieldName. The first entry in list order that satisfies either test wins, even if a
        /// later entry matches on the internal name.
        /// </summary>
        private static ISetFieldByValueListData GetFirstSetFieldByValueListData(List<ISetFieldByValueListData> setFieldByValueListDataList, string targetFieldName, string targetInternalFieldName)
        {
            var fieldData = setFieldByValueListDataList.FirstOrDefault(x =>x.InternalFieldName == targetInternalFieldName || x.FieldName == targetFieldName);
            return fieldData;
        }

        /// <summary>
        /// Keeps the columns whose ReferenceSourceFieldName is not blank, whatever their column
        /// type. Callers then keep only Key columns, because only a key can locate a row.
        /// </summary>
        private List<ValueListColumnDescription> GetColumnsWithSourceField(IValueList valueList)
        {
            var columnsWithValueReference = valueList.ValueListDescription.ValueListColumnDescriptions.Where
                                                        (x => !string.IsNullOrWhiteSpace(x.ReferenceSourceFieldName)).ToList();
            return columnsWithValueReference;
        }

        /// <summary>
        /// Works on the caller's display settings rather than on the value list description, so
        /// GetFieldDataByTargetField honours whatever columns the caller passes in.
        /// </summary>
        private List<ColumnDisplaySettings> GetColumnsWithTargetField(List<ColumnDisplaySettings> displaySettings)
        {
            var columnsWithValueReference = displaySettings.Where(x => !string.IsNullOrWhiteSpace(x.ReferenceTargetFieldName)).ToList();
            return columnsWithValueReference;
        }

        /// <summary>
        /// Keeps the value list columns that name a target field, meaning the columns whose cell
        /// values are copied from a selected row into another field or line-item column.
        /// </summary>
        private List<ValueListColumnDescription> GetColumnsWithTargetField(IValueList valueList)
        {
            var columnsWithValueReference = valueList.ValueListDescription.ValueListColumnDescriptions.Where
                                                        (x => !string.IsNullOrWhiteSpace(x.ReferenceTargetFieldName)).ToList();
            return columnsWithValueReference;
        }

        /// <summary>
        /// Reads CanUpdatePositionsFromERPByBusinessRules for the client, falling back to the
        /// global setting, with false as the default. True gives AddressDB and false gives
        /// Add_AddressDBAsynchronous. The external client number may be null when no client was
        /// found.
        /// </summary>
        public RecognitionSource GetRecognitionSourceToSet(Profile profile, string externalClientNumber)
        {
            bool posIsFromErp = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.CanUpdatePositionsFromERPByBusinessRules, false, externalClientNumber);
            if (posIsFromErp)
            {
                return RecognitionSource.AddressDB;
            }
            return RecognitionSource.Add_AddressDBAsynchronous;
        }

        /// <summary>
        /// Returns false at once when Completion_Override_UserResultsByDatabase is true (default
        /// false). This read is not client-specific. Otherwise it protects values that came from
        /// the input screen, values that a user validated, and values whose ValidityContainer
        /// reports user or completion origin.
        /// </summary>
        private bool IsOverwriteProhibited(ISetFieldByValueListData setFieldByValueListData, Profile profile)
        {
            bool overrideUserResults = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Completion_Override_UserResultsByDatabase, false);
            if (overrideUserResults)
            {
                return false;
            }
            if (setFieldByValueListData.RecognitionSource == RecognitionSource.InputScreen ||
                setFieldByValueListData.RecognitionSource == RecognitionSource.UserValidated ||
                setFieldByValueListData.ValidityContainer.IsUserOrCompletion())
            {
                return true;
            }
            return false;
        }
        #endregion



        #region Business methods

        /// <summary>
        /// This is an iterator, so nothing runs, including the profile null check, until the caller
        /// starts enumerating. Each matching key column of each value-list field yields at most one
        /// result. Nothing is written, and exceptions such as those from Single reach the
        /// enumerating caller.
        /// </summary>
        public IEnumerable<ISetFieldByValueListResult> GetFieldDataBySourceField(Field sourceField, 
                                                                                 string sourceFieldResultText, 
                                                                                 object internalValue, 
                                                                                 List<ISetFieldByValueListData> setFieldByValueListDataList, 
                                                                                 Profile profile,
                                                                                 int clientId)
        {
            if(profile == null) throw new ArgumentNullException("profile");

            // A missing source field or blank source text yields an empty sequence rather than an
            // error.
            if (sourceField == null || string.IsNullOrWhiteSpace(sourceFieldResultText)) yield break;

            // Every relevant field of the profile is a candidate target, and the client is
            // resolved once per enumeration.
            List<Field> targetFields = _profileService.GetRelevantFieldsForProfile(profile);

            string externalClientNumber = GetExternalNumberFromClientId(clientId)?.ExternalNumber;

            foreach (var targetField in targetFields)
            {
                if (!targetField.IsValueList) continue;

                if (!targetField.ValueLists.Any())
                {
                    _log.Error(targetField.InternalName + " has no ValueList");
                    continue;
                }

                // Single throws when a field has more than one value list. There is no catch here,
                // so the exception ends the enumeration.
                var valueList = targetField.ValueLists.Single();
                var columnsWithSourceField = GetColumnsWithSourceField(valueList);

                if (!columnsWithSourceField.Any()) continue;

                foreach (var columnDescription in columnsWithSourceField)
                {
                    // A column qualifies only if it is a Key column and names this source field's
                    // internal name. If two key columns of one list both name it, the same target
                    // can be yielded twice.
                    if (columnDescription.ValueListColumnType != ValueListColumnType.Key) continue;

                    bool fieldIsUsableInValueList = sourceField.InternalName == columnDescription.ReferenceSourceFieldName;
                    if (!fieldIsUsableInValueList) continue;

                    var setFieldByValueListData = GetFirstSetFieldByValueListData(setFieldByValueListDataList, targetField.Name, targetField.InternalName);
                    // A search cache is built for each qualifying column, from all of the target
                    // field's value lists.
                    IDatabaseSearchCacheList databaseSearchCacheList = _valueListService.CreateDatabaseSearchCache(targetField.ValueLists, false);

                    // The lookup key is the displayed text unless the internal value is a
                    // ValueRow, whose Key then takes over. For example, text "Main Street Branch"
                    // with a row whose key is "17" looks up "17".
                    var key = sourceFieldResultText;
                    if (internalValue is ValueRow valueRow) key = valueRow.Key;

                    // No row for the key means this column contributes nothing. The existing data
                    // entry is only consulted after a row was found.
                    var targetValueRow = databaseSearchCacheList.GetEntryByKey(key, clientId, null);
                    if (targetValueRow == null) continue;

                    // When the caller has an entry for the target, the result is meant for the
                    // control, and a non-blank entry is first checked for protection. With no
                    // entry, the result is meant for the document container, and no protection
                    // check applies.
                    var result = new SetFieldByValueListResult();
                    if (setFieldByValueListData != null)
                    {
                        var existingText = setFieldByValueListData.Text;
                        if (!string.IsNullOrWhiteSpace(existingText))
                        {
                            // A protected value is logged and no result is yielded for it, as in
                            // GetFieldDataByTargetField.
                            bool isOverwriteProhibited = IsOverwriteProhibited(setFieldByValueListData, profile);
                            if (isOverwriteProhibited)
                            {
                                _log.InfoFormat("Vorhandener Wert {0} wird nicht überschrieben!", existingText);
                                continue;
                            }
                        }


                        result.WriteDataToControl = true;
                    }
                    else
                    {
                        result.WriteDataToDocumentContainer = true;
                    }
                    // The text is the row's DisplayValue and the internal value is the row itself,
                    // so whoever applies the result can chain further value-list lookups from it.
                    result.Text = targetValueRow.DisplayValue;
                    result.Internalvalue = targetValueRow;
                    result.RecognitionSource = GetRecognitionSourceToSet(profile, externalClientNumber);
                    result.TargetField = targetField;
                    yield return result;
                }
            }
        }

        /// <summary>
        /// Also an iterator, so the two argument null checks and the client lookup only run on the
        /// first MoveNext. Each display column that names a target field and has a non-blank cell
        /// in the row can yield one result.
        /// </summary>
        public IEnumerable<ISetFieldByValueListResult> GetFieldDataByTargetField(IValueRow valueRow, List<ColumnDisplaySettings> displaySettings, List<ISetFieldByValueListData> setFieldByValueListDataList, int clientId, Profile profile)
        {
            if (displaySettings == null) throw new ArgumentNullException("displaySettings");

            if (setFieldByValueListDataList == null) throw new ArgumentNullException("setFieldByValueListDataList");
            string externalClientNumber = GetExternalNumberFromClientId(clientId)?.ExternalNumber;

            var columnsWithTargetField = GetColumnsWithTargetField(displaySettings);

            foreach (var columnForFilter in columnsWithTargetField)
            {
                string valueReferenceTargetFieldName = columnForFilter.ReferenceTargetFieldName;
                if (string.IsNullOrWhiteSpace(valueReferenceTargetFieldName)) continue;

                // A column missing from the row's data, or a cell whose ToString is null or blank,
                // is skipped.
                if (!valueRow.RowData.ContainsKey(columnForFilter.ColumnName)) continue;

                var valueToSet = valueRow.RowData[columnForFilter.ColumnName]?.ToString() ?? "";
                if (string.IsNullOrWhiteSpace(valueToSet)) continue;

                // The target is looked up by internal name among all fields known to the field
                // service, not only among the profile's relevant fields.
                Field targetField = _fieldService.GetFieldByInternalName(valueReferenceTargetFieldName);
                if (targetField == null)
                {
                    _log.Error("Can not find " + valueReferenceTargetFieldName);
                    continue;
                }

                // The raw cell text is converted to the target field's format for this client. An
                // unmatched parse logs a warning, and a matched parse with blank text is also
                // skipped.
                ParseResult parseResult = _fieldFormatParser.Parse(targetField, valueToSet, clientId);
                if (!parseResult.Matched)
                {
                    _log.WarnFormat("{0} konnte nicht für {1}({2}) umgewandelt werden!", valueToSet, targetField.DisplayName, targetField.InternalName);
                    continue;
                }
                if (string.IsNullOrWhiteSpace(parseResult.ParsedText)) continue;

                // Matches with the single-name overload, so the referenced name is tested against
                // both InternalFieldName and FieldName.
                var setFieldByValueListData = GetFirstSetFieldByValueListData(setFieldByValueListDataList, valueReferenceTargetFieldName);
                
                // Computed before the override checks because the priority comparison below needs
                // the source the new value would carry.
                var recognitionSource = GetRecognitionSourceToSet(profile, externalClientNumber);
                var result = new SetFieldByValueListResult();
                if (setFieldByValueListData != null)
                {
                    if (!string.IsNullOrWhiteSpace(setFieldByValueListData.Text)) 
                    {
                        // A non-blank existing value must pass two gates: IsOverwriteProhibited,
                        // and then the profile's priority list of recognition sources.
                        bool isOverwriteProhibited = IsOverwriteProhibited(setFieldByValueListData, profile);
                        if (isOverwriteProhibited)
                        {
                            _log.InfoFormat("Vorhandener Wert {0} wird nicht überschrieben!",setFieldByValueListData.Text);
                            continue;
                        }

                        // The setting defaults to an empty array. GetSources turns it into
                        // recognition sources ordered from high to low. CanOverrideValue compares
                        // the existing source with the new one.
                        var sourceInPriorityOrder = profile.GetCustomSettingValues("Completion_Override_Priority_HighToLow", new string[] { });
                        //Rangfolge aus den CustomSetting abfragen
                        RecognitionSource[] list = sourceInPriorityOrder.GetSources();

                        bool? overrideValue = list.CanOverrideValue(setFieldByValueListData.RecognitionSource, recognitionSource);
                        // Only an explicit false keeps the existing value. True and null both let
                        // the result be yielded.
                        if (overrideValue == false)
                        {
                            _log.InfoFormat("Vorhandener Wert {0} wird nicht überschrieben!", setFieldByValueListData.Text);
                            continue;
                        }
                    }

                    result.WriteDataToControl = true;
                }
                else
                {
                    result.WriteDataToDocumentContainer = true;
                }
                // The result carries the parsed text and parsed value, not the raw row cell.
                result.Text = parseResult.ParsedText;
                result.Internalvalue = parseResult.ParsedValue;
                result.RecognitionSource = recognitionSource;
                result.TargetField = targetField;
                yield return result;
            }
        }

        #region Funktions for Python lineItem columns

        /// <summary>
        /// Extension for Python
        /// </summary>
        public bool SetRowByValueLists(LineItemDataRow lineItemDataRow, Field columnField, RecognitionSource recognitionSourceForNewValues, int clientId)
        {
            // Fills the other cells of one row from the value row held in columnField's cell, and
            // returns true if at least one cell was set. Only empty target cells are filled. The
            // caller's recognition source is stamped on them. No document log entry is written and
            // no timestamp filter applies. A format conflict is not resolved, so it counts as a
            // parse failure.
            var lineItemDataTable = lineItemDataRow.DataTable;
            if (lineItemDataTable.TableId <= 0) return false;

            // GetTable runs outside the try blocks, so its exceptions reach the caller. Exceptions
            // after this point are logged and the method returns false.
            var table = _lineItemService.GetTable(lineItemDataTable.TableId);
            try
            {
                // Targets must be among this table's own columns, matched by internal name.
                var fields = table.GetColumns();
                if (!columnField.IsValueList) return false;

                // Single throws when the field has no value list or more than one. The outer catch
                // logs this and the method returns false.
                var valueList = columnField.ValueLists.Single();
                var columnsToFillFields1 = GetColumnsWithTargetField(valueList);
                if (!columnsToFillFields1.Any()) return false;

                try
                {
                    var fieldId = columnField.Id;
                    var cell = lineItemDataRow.GetCellByFieldId(fieldId);
                    // The source cell must exist, have text and carry an internal value. Otherwise
                    // there is nothing to copy from.
                    if (cell == null || string.IsNullOrWhiteSpace(cell.Text) || null == cell.InternalValue) return false;

                    bool somethingChanged = false;

                    foreach (var valueListColumnDescription in columnsToFillFields1)
                    {
                        // Each target column gets its own try, so a failure in one column is
                        // logged and the remaining columns are still processed.
                        try
                        {
                            string valueReferenceTargetFieldName = valueListColumnDescription.ReferenceTargetFieldName;
                            if (string.IsNullOrWhiteSpace(valueReferenceTargetFieldName)) continue;

                            var targetField = fields.FirstOrDefault(x => x.InternalName == valueReferenceTargetFieldName);
                            if (targetField == null) continue;

                            // The column is matched by internal name or name. GetOrCreateCell adds
                            // the cell to the row when it does not exist yet.
                            var targetColumn = lineItemDataTable.GetColumnByInternalNameOrName(valueReferenceTargetFieldName);
                            if (targetColumn != null)
                            {
                                var cellToChange = lineItemDataRow.GetOrCreateCell(targetColumn);
                                var valueRow = cell.InternalValue as IValueRow;
                                // A cell that already has text is never changed by this overload.
                                if (string.IsNullOrWhiteSpace(cellToChange.Text))
                                {
                                    if (!valueRow.RowData.ContainsKey(valueListColumnDescription.ColumnName)) continue;

                                    var valueToSet = valueRow.RowData[valueListColumnDescription.ColumnName]?.ToString() ?? "";
                                    if (!string.IsNullOrWhiteSpace(valueToSet))
                                    {
                                        ParseResult parseResult = _fieldFormatParser.Parse(targetField, valueToSet, clientId);
                                        if (!parseResult.Matched)
                                        {
                                            _log.WarnFormat("{0} konnte nicht für {1} umgewandelt werden!", valueToSet, targetField.DisplayName);
                                            continue;
                                        }
                                        if (string.IsNullOrWhiteSpace(parseResult.ParsedText)) continue;
                                        // Page and region are copied from the source cell, so the
                                        // filled cell points at the same document location as the
                                        // value that produced it.
                                        cellToChange.Set(parseResult.ParsedText, parseResult.ParsedValue);
                                        cellToChange.Page = cell.Page;
                                        cellToChange.Region = cell.Region;

                                        _log.InfoFormat("{0} wurde für {1} gesetzt!", parseResult.ParsedText, targetField.DisplayName);
                                        cellToChange.RecognitionSource = recognitionSourceForNewValues;
                                        // When the parsed value is itself a value row, the filled
                                        // cell becomes a source in turn. A fills B, and then B's
                                        // row fills its own referenced columns C. The nested
                                        // call's return value is ignored, but somethingChanged is
                                        // already true at this point.
                                        if (parseResult.ParsedValue is IValueRow) SetRowByValueLists(lineItemDataRow, targetField, recognitionSourceForNewValues, clientId);
                                        somethingChanged = true;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                        }
                    }

                    return somethingChanged;
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Runs the source-key pass before the document pass, which works on results and line-item
        /// cells. The null check runs immediately because this method is not an iterator.
        /// </summary>
        public void SetFieldsByValueLists(RecognitionContainer recognitionContainer)
        {
            if (recognitionContainer == null) throw new ArgumentNullException("recognitionContainer");
            //Zuerst values from source setzen ineventuell werden dadurch ValueLists mit anderen Feldern gefüllt werden.
            SetFieldValuesBySourceFields(recognitionContainer);
            SetFieldsByValueLists(recognitionContainer.RecognitionDocument);
        }
        

        /// <summary>
    /// Sets other fields by the results (ValueLists) on the items of the key list or line items
    /// if there are new ones or if the active field is the column
    /// field for line items or the key field for keys
    /// </summary>
    public void SetFieldsByValueLists(RecognitionDocument recognitionDocument)
    {
        if (recognitionDocument == null) throw new ArgumentNullException("recognitionDocument");

        // Elapsed time is logged after the try, so it is reported whether or not the pass failed.
        var sw = Stopwatch.StartNew();
        try
        {
            Profile profile = _profileService.GetById(recognitionDocument.ProfileId);

            // Iterates over a snapshot of the results, so results created by the nested calls are
            // not visited in this loop.
            var finalKeyResultsCopy = recognitionDocument.Results.Values.ToList();
            for (int i = 0; i < finalKeyResultsCopy.Count; i++)
            {
                RecognitionResult recognitionResult = finalKeyResultsCopy[i];
                // Skips results recognized before the previous pass ended. After construction or
                // ResetCheckDate every result qualifies, because the timestamp is MinValue.
                if (recognitionResult.RecognitionDate < _lastSetFieldsByValueListsRun)
                    continue;

                SetFieldsByValueLists(recognitionResult, _fieldService, recognitionDocument, profile);
            }

            // Line-item tables with a non-positive TableId are not configured tables and are
            // skipped.
            foreach (LineItemDataTable dataTable in recognitionDocument.DataTables)
            {
            
                if (dataTable.TableId <= 0) continue;

                var table = _lineItemService.GetTable(dataTable.TableId);
                // One try per table, so an exception in one table's columns or rows is logged and
                // the next table is still processed.
                try
                {
                    var fields = table.GetColumns();
                    foreach (var field in fields)
                    {
                        if (!field.IsValueList) continue;

                        if (!field.ValueLists.Any())
                        {
                            _log.ErrorFormat("ValueList for {0} is not configured!", field.AdminDisplayName);
                            continue;
                        }

                        // Single throws for a column with more than one value list. That exception
                        // aborts the rest of this table, including its later columns.
                        var valueList = field.ValueLists.Single();
                        var columnsToFillFields1 = GetColumnsWithTargetField(valueList);
                        if (columnsToFillFields1.Any())
                        {
                            // Every row is visited. The private overload skips any row whose
                            // source cell was recognized before the last pass.
                            foreach (var row in dataTable.Rows)
                            {
                                SetRowByValueLists(row, field, columnsToFillFields1, fields, dataTable, recognitionDocument, profile);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }
        }
        catch (Exception ex)
        {
            _log.Error(ex);
        }
        
        sw.Stop();
        _log.InfoFormat("SetFieldsByValueLists in {0}ms ", sw.ElapsedMilliseconds);

        // Set after the whole pass, including passes where exceptions were logged. Anything
        // recognized while the pass was running, before this line, is skipped by the next pass.
        _lastSetFieldsByValueListsRun = DateTime.Now;
    }

        /// <summary>
        /// Makes the next document pass process every result and line-item cell again, whatever
        /// their recognition date.
        /// </summary>
        public void ResetCheckDate()
        {
            _lastSetFieldsByValueListsRun = DateTime.MinValue;
        }

        #endregion

        #region Logic for Source Field

        /// <summary>
    /// Setzt über die ValueListen welchen von einem Datafield anhand des Schlüssels (ValueListColumnType.Key) einen
    /// referenzierten Wert.
    /// Prüft zuerst ob die CustomProfileSettings SyncSetValuesBySourceKeys = true ist.
    /// Sucht zuerst nach allen Felder aus dem Profile die eine ValueList dazugehörig haben muss.
    /// Anschließend wird im RecognitionContainer nach den ReferencedFields (ReferenceSourceFieldName) gesucht.
    /// Wenn es vorhanden ist, wird der referencierte Wert gesetzt.
    /// </summary>
    /// <param name="recognitionContainer"></param>
    private void SetFieldValuesBySourceFields(RecognitionContainer recognitionContainer)
    {
        // The whole pass is off unless SET_VALUES_BY_SOURCE_KEYS is true, with false as the
        // default. This is a global setting, not a client-specific one.
        Profile profile = recognitionContainer.Profile;
        bool setValuesByKeys = profile.GetCustomSettingValue(ProfileCustomSettingConstants.SET_VALUES_BY_SOURCE_KEYS, false);
        if (setValuesByKeys)
        {
            // The client and the recognition source are resolved once and used for every value
            // this pass sets.
            var externalNumber = GetExternalNumberOfClient(recognitionContainer);
            var recognitionSourceToSet = GetRecognitionSourceToSet(profile, externalNumber);
            try
            {
                // The outer try covers fetching the relevant fields. The inner try isolates each
                // target field, so one bad field does not stop the others.
                var relevantFields = _profileService.GetRelevantFieldsForProfile(profile);
                foreach (Field targetField in relevantFields)
                {
                    if (!targetField.IsValueList) continue;

                    try
                    {
                        // No value list logs an error and skips the field. More than one value
                        // list throws, and the per-field catch logs it.
                        IValueList valueList = targetField.ValueLists.SingleOrDefault();
                        if (valueList == null)
                        {
                            _log.ErrorFormat("Keine Werteliste hinter dem Feld {0} ({1}) hinterlegt.", targetField.DisplayName, targetField.InternalName);
                            continue;
                        }

                        var columnsWithValueReference = GetColumnsWithSourceField(valueList);

                        foreach (var columnDescription in columnsWithValueReference)
                        {
                            if (columnDescription.ValueListColumnType != ValueListColumnType.Key) continue;

                            // The referenced source field is searched only among the profile's
                            // relevant fields.
                            Field sourceField = relevantFields.FirstOrDefault(x => x.InternalName == columnDescription.ReferenceSourceFieldName);
                            // GetOrCreateFinalResult may add results for the source and target
                            // fields to the document. An empty source ends work on this column.
                            RecognitionResult sourceResult = recognitionContainer.RecognitionDocument.GetOrCreateFinalResult(sourceField);
                            if (sourceResult == null || sourceResult.IsEmpty) continue;

                            // The target is only filled while empty, so this pass never replaces
                            // an existing value.
                            RecognitionResult targetResult = recognitionContainer.RecognitionDocument.GetOrCreateFinalResult(targetField);
                            //Do not set the value if an user has set a value in the meantime, during auto completion is running
                            if (!targetResult.IsEmpty) continue;

                            IDatabaseSearchCacheList databaseSearchCacheList = _valueListService.CreateDatabaseSearchCache(targetField.ValueLists, false);
                            // Uses the same key rule as GetFieldDataBySourceField: the text,
                            // unless an internal value row supplies its Key.
                            var key = sourceResult.Text;
                            if (sourceResult.InternalValueRow != null) key = sourceResult.InternalValueRow.Key;

                            var valueRow = databaseSearchCacheList.GetEntryByKey(key, recognitionContainer.ClientId, null);

                            if (valueRow == null) continue;

                            // The row is stored directly with Set, without going through the field
                            // format parser that the target-field logic uses.
                            targetResult.Set(valueRow);
                            targetResult.RecognitionSource = recognitionSourceToSet;
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                   }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }
    }

        /// <summary>
        /// Returns null when no client exists for the container's ClientId.
        /// </summary>
        private static string GetExternalNumberOfClient(RecognitionContainer recognitionContainer)
        {
            int clientId = recognitionContainer.ClientId;
            var client = GetExternalNumberFromClientId(clientId);
            var externalNumber = client?.ExternalNumber;
            return externalNumber;
        }

        /// <summary>
        /// Resolves IClientService from the global kernel on every call rather than using the
        /// injected one. Callers read ExternalNumber with ?. so a missing client gives a null
        /// number.
        /// </summary>
        private static Client GetExternalNumberFromClientId(int clientId)
        {
            IClientService service = IoC_Kernel.Kernel.Instance.Get<IClientService>();
            Client client = service.Get(clientId);
            return client;
        }

        #endregion

        #region Logic for  Target Field

        /// <summary>
        /// Hier wird abgesichert, dass wenn sich ein Feld ändert, dass was von einer ValueList in einem anderen Feld hineinschreibt sich nur ändert
        /// wenn der Inhalt auch noch leer ist.
        /// Wenn der Profilsetting TargetFieldLogicCanOverwriteValues auf true ist können auch vorhandene Daten des targets überschrieben werden.
        /// </summary>
        /// <param name="recognitionResult"></param>
        /// <param name="fieldService"></param>
        /// <param name="recognitionDocument"></param>
        /// <param name="profile"></param>
        private void SetFieldsByValueLists(RecognitionResult recognitionResult, IFieldService fieldService, RecognitionDocument recognitionDocument, Profile profile)
    {
        try
        {
            // Only a result whose internal value is a non-dummy IValueRow and whose FieldId is
            // positive can drive other fields. All other results return at once.
            var valueRow = recognitionResult.InternalValue as IValueRow;
            if (valueRow == null || valueRow.IsDummy || recognitionResult.FieldId <= 0) return;

            Field sourceField = fieldService.GetField(recognitionResult.FieldId);
            if (!sourceField.IsValueList) return;

            // Single throws unless exactly one value list exists, and the outer catch logs it. The
            // whole result is then skipped.
            var valueList = sourceField.ValueLists.Single();
            var columnsWithTargetField = GetColumnsWithTargetField(valueList);

            // TargetFieldLogicCanOverwriteValues, default false, allows non-blank targets to be
            // replaced. IsOverwriteProhibited and the priority list are not consulted in this
            // path.
            bool valueListScriptReplacesValues = profile.GetCustomSettingValue(ProfileCustomSettingConstants.TargetFieldLogicCanOverwriteValues, false);
            var externalClientNumber = GetExternalNumberFromClientId(recognitionDocument.ClientId)?.ExternalNumber;

            foreach (var columnValueListColumnDescription in columnsWithTargetField)
            {
                try
                {
                    var valueReferenceTargetFieldName = columnValueListColumnDescription.ReferenceTargetFieldName;

                    if (string.IsNullOrWhiteSpace(valueReferenceTargetFieldName)) continue;

                    _log.InfoFormat("Set {0} by {1} of {2}!", valueReferenceTargetFieldName, valueRow, recognitionResult.FieldName);

                    // The first document result whose field internal name or field name matches is
                    // taken as the target.
                    RecognitionResult targetField = recognitionDocument.Results.Values.FirstOrDefault(x =>
                    {
                        return x.InternalNameOfField == valueReferenceTargetFieldName ||
                               x.FieldName == valueReferenceTargetFieldName;
                    });

                    // Resolution order is the field of the found result's FieldId, then
                    // TryGetField by name, then GetFieldByInternalName. If all three fail, an
                    // error is logged and the column is skipped.
                    Field fieldToSet = null;
                    if (targetField != null && targetField.FieldId > 0)
                    {
                        fieldToSet = fieldService.GetField(targetField.FieldId);
                    }

                    if (fieldToSet == null)
                    {
                        fieldToSet = fieldService.TryGetField(valueReferenceTargetFieldName) ?? fieldService.GetFieldByInternalName(valueReferenceTargetFieldName);
                    }

                    if (fieldToSet == null)
                    {
                        _log.ErrorFormatOrConsole("SetFieldsByValueLists> Can not find TargetField: {0} for Changed Field: {1} / FieldId: {2}",
                            valueReferenceTargetFieldName, sourceField.InternalName, sourceField.Id);
                        continue;
                    }

                    // With no existing result, one is created in the document for the resolved
                    // field.
                    if (targetField == null)
                    {
                        targetField = recognitionDocument.GetOrCreateFinalResult(fieldToSet);
                    }

                    if (targetField != null)
                    {
                        // A blank target is always written. A filled one is written only when the
                        // overwrite setting is true.
                        if (string.IsNullOrWhiteSpace(targetField.Text) || valueListScriptReplacesValues)
                        {
                            string valueToSet;
                            if (valueRow.RowData.ContainsKey(columnValueListColumnDescription.ColumnName))
                            {
                                valueToSet = valueRow.RowData[columnValueListColumnDescription.ColumnName]?.ToString() ?? "";
                                if (!string.IsNullOrWhiteSpace(valueToSet))
                                {
                                    int clientId = recognitionDocument.ClientId;
                                    // When the parse is ambiguous, SolveConflict may change
                                    // parseResult in place to Matched, which is why Matched is
                                    // tested a second time.
                                    ParseResult parseResult = _fieldFormatParser.Parse(fieldToSet, valueToSet, clientId);
                                    if (!parseResult.Matched)
                                    {
                                        if (parseResult.HasFormatConflict)
                                        {
                                            SolveConflict(clientId, parseResult, fieldToSet, valueToSet, profile);
                                        }
                                        // A parse that is still unmatched is written to the
                                        // document log with a hint about the import data or field
                                        // type. It is also logged as an error, and the column is
                                        // skipped.
                                        if (!parseResult.Matched)
                                        {
                                            const string Test = "Entweder sind die Importdaten falsch oder der Feldtyp muss angepasst werden";
                                            var log = string.Format("{0} konnte nicht für {1} umgewandelt werden!", valueToSet, fieldToSet.DisplayName);
                                            IoC_Kernel.Kernel.Instance.Get<ILogService>().WriteLog(recognitionDocument, Test + Environment.NewLine + log, "Error");
                                            _log.Error(log);
                                            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(Test);
                                            continue;
                                        }
                                    }

                                    if (string.IsNullOrWhiteSpace(parseResult.ParsedText)) continue;
                                    // Captured before Set so the document log can show the
                                    // replaced text. That text is blank for a newly filled target.
                                    var oldValue = targetField.Text;
                                    targetField.Set(parseResult.ParsedText, parseResult.ParsedValue);
                                    // Page and region come from the source result, so the target
                                    // points at the location of the value that produced it.
                                    targetField.Page = recognitionResult.Page;
                                    targetField.Region = recognitionResult.Region;

                                    string message = "Durch das Feld " + sourceField.DisplayName + " mit dem Wert '" + recognitionResult.Text +
                                        "' wurde in dem Feld " + fieldToSet.DisplayName + " der Wert '" + oldValue + "' ersetzt durch '" + parseResult.ParsedText + "'";
                                    this._logService.WriteLog(recognitionDocument, message);

                                   // Source, client id and profile id are stamped so the target
                                   // reads as set by this client and profile with the
                                   // profile-chosen recognition source.
                                   targetField.RecognitionSource = GetRecognitionSourceToSet(profile, externalClientNumber);
                                   targetField.ClientId = clientId;
                                   targetField.ProfileId = recognitionDocument.ProfileId;

                                    // A parsed value that is a value row makes the target a new
                                    // source and recurses within the same document and profile.
                                    // The recursion does not apply the timestamp filter to the
                                    // target.
                                    if (parseResult.ParsedValue is IValueRow)
                                        SetFieldsByValueLists(targetField, fieldService, recognitionDocument, profile);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }
        }
        catch (Exception ex)
        {
            _log.Error(ex);
        }

    }

    /// <summary>
    /// Resolves an ambiguous parse only for date fields, by choosing the successful format whose
    /// day-month-year order matches the configured default. It changes parseResult in place. In any
    /// other case it leaves parseResult untouched, and the caller then treats the value as
    /// unmatched.
    /// </summary>
    private void SolveConflict(int clientId, ParseResult parseResult, Field field, string textToParse, Profile profile)
    {
        if (!parseResult.HasFormatConflict) return;

        if (field.IsDateType())
        {
            // Stays empty when clientId is not positive or no client is found. The setting lookup
            // below then uses that empty client number.
            string externalClientNumber = string.Empty;
            if (clientId > 0)
            {
                var client = _clientService.Get(clientId);
                if (client != null) externalClientNumber = client.ExternalNumber;
            }

            //Hole den Wert zu dem Feld DATETIMEFORMAT_DEFAULT_ORDER (sowie auch Client- auch Globalsettings)
            var defaultValue = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.DateTimeFormat_DEFAULT_ORDER, "dMy", externalClientNumber);
            //Checkt, welches Datumsformat ausgewählt ist
            if (!string.IsNullOrWhiteSpace(defaultValue))
            {
                //Checkt ob das Datumsformat dem FormatProvider vorhanden ist wenn ja mach nix wenn nein suche nach der genutzten übereinstimmung
                var defaultDmy = FormatStringExtractor.GetDMYFromFormatString(defaultValue);

                //Stimmt die DMY Datensätze überein, kann ausgesucht werden.
                if (!string.IsNullOrWhiteSpace(defaultDmy) && defaultDmy.Length == 3)
                {
                    // Takes the first successful format result in FormatResults order whose
                    // DateTimeFormatProvider format string gives the same order as the default.
                    // For example, if both a day-first and a month-first format succeed for
                    // "03/04/2021" and the default is "dMy", the one whose order equals that of
                    // "dMy" is selected.
                    FormatResult selectFormatResult = null;
                    foreach (var formatResult in parseResult.FormatResults)
                    {

                        if (formatResult.Success)
                        {
                            if (formatResult.Format.FormatProvider is
                                valreza.CaptureIntelligence.Services.FormatProvider.DateTimeFormatProvider provider)
                            {
                                var dmy =
                                    FormatStringExtractor.GetDMYFromFormatString(provider.FormatString);
                                if (dmy == defaultDmy)
                                {
                                    selectFormatResult = formatResult;
                                    break;
                                }
                            }
                        }
                    }

                    if (selectFormatResult != null)
                    {
                        _log.InfoFormat("{0} selected for {1}", selectFormatResult, textToParse);
                        // Rewriting the result clears the conflict, stores the chosen value and
                        // marks it Matched, so the caller's second Matched check passes.
                        parseResult.HasFormatConflict = false;
                        parseResult.ParsedValue = selectFormatResult.InternalResult;
                        // DateTime values are formatted with ToShortDateString, which follows the
                        // current culture. Other values use ToString, with "" for null.
                        if (selectFormatResult.InternalResult is DateTime value)
                            parseResult.ParsedText = value.ToShortDateString();
                        else
                            parseResult.ParsedText = parseResult.ParsedValue?.ToString() ?? "";
                        parseResult.Matched = true;
                        parseResult.Message = string.Empty;
                    }
                }
                else
                {
                    // Reached when the extracted order is blank or not three characters long. The
                    // parse result stays unmatched.
                    _log.ErrorFormat("{0} ist keine gültige Datumreihenfolge! (e.g. 'dMy')", defaultValue);
                }
            }
        }
    }

        /// <summary>
        /// Ändert / Setzt die Spalten eines LineItemDataRow,so dass auch von einer Werteliste aus eine
        /// andere Spalte mit Daten gefüllt werden kann.
        /// </summary>
        /// <param name="lineItemDataRow"></param>
        /// <param name="changedColumn"></param>
        /// <param name="columsToFillFields"></param>
        /// <param name="fields"></param>
        /// <param name="lineItemDataTable"></param>
        /// <param name="recognitionDocument"></param>
        /// <param name="profile"></param>
        private void SetRowByValueLists(LineItemDataRow lineItemDataRow, Field changedColumn,
        List<ValueListColumnDescription> columsToFillFields, List<Field> fields, LineItemDataTable lineItemDataTable,
        RecognitionDocument recognitionDocument, Profile profile)
    {
        try
        {
            // Returns without doing anything when the cell is missing, there are no columns, the
            // text is blank, there is no internal value, or the cell's result was recognized
            // before the last pass. A cell with no RecognitionResult passes, because the lifted
            // comparison with null is false.
            LineItemDataCell cell = lineItemDataRow.GetCellByFieldId(changedColumn.Id);
            if (cell == null || columsToFillFields.Count == 0 || string.IsNullOrWhiteSpace(cell.Text) || null == cell.InternalValue ||
                cell.RecognitionResult?.RecognitionDate < _lastSetFieldsByValueListsRun)
                return;

            // The client is resolved once per row and changed column, for the recognition source
            // stamped on every cell written below.
            var externalClientNumber = GetExternalNumberFromClientId(recognitionDocument.ClientId)?.ExternalNumber;

            foreach (var valueListColumnDescription in columsToFillFields)
            {
                try
                {
                    var valueReferenceTargetFieldName = valueListColumnDescription.ReferenceTargetFieldName;
                    if (string.IsNullOrWhiteSpace(valueReferenceTargetFieldName)) continue;

                    // Targets must be columns of the same table. A missing one logs a warning
                    // naming the table and skips the column.
                    var targetField = fields.FirstOrDefault(x => x.InternalName == valueReferenceTargetFieldName);
                    if (targetField == null)
                    {
                        _log.WarnFormatOrConsole("SetRowByValueLists> Can not find TargetField: {0} for Changed Column: {1} / FieldId: {2} on Table {3}",
                            valueReferenceTargetFieldName, changedColumn.InternalName, changedColumn.Id, lineItemDataTable.InternalName);
                        continue;
                    }

                    // GetOrCreateCell runs before the row checks, so a target cell may be added to
                    // the row even when no value is then written into it.
                    var targetColumn = lineItemDataTable.GetColumnByInternalNameOrName(valueReferenceTargetFieldName);
                    if (targetColumn != null)
                    {
                        var cellToChange = lineItemDataRow.GetOrCreateCell(targetColumn);
                        var valueRow = cell.InternalValue as IValueRow;
                        if (valueRow == null || !valueRow.RowData.ContainsKey(valueListColumnDescription.ColumnName)) continue;

                        var valueToSet = valueRow.RowData[valueListColumnDescription.ColumnName]?.ToString() ?? "";
                        var currentText = cellToChange.Text;

                        // Writes when the cell is empty or when its current value row's Key
                        // differs from the new value, using a case-sensitive Equals. For example,
                        // current key "100" and new value "100" leaves the cell alone, while new
                        // value "200" replaces it. A filled cell without a value row has key "",
                        // so it is replaced by any non-blank value.
                        bool cellIsEmpty = string.IsNullOrWhiteSpace(currentText);
                        var currentValueRow = (cellIsEmpty ? null : (cellToChange.InternalValue as IValueRow));
                        var currentkey = currentValueRow == null ? "" : currentValueRow.Key;
                        if ((cellIsEmpty || !currentkey.Equals(valueToSet)) &&
                            !string.IsNullOrWhiteSpace(valueToSet))
                        {
                            int clientId = recognitionDocument.ClientId;
                            ParseResult parseResult = _fieldFormatParser.Parse(targetField, valueToSet, clientId);
                            if (!parseResult.Matched)
                            {
                                if(parseResult.HasFormatConflict)
                                {
                                    SolveConflict(clientId, parseResult, targetField, valueToSet, profile);
                                }
                                if (!parseResult.Matched)
                                {
                                    _log.WarnFormat("{0} konnte nicht für {1} umgewandelt werden!", valueToSet, targetField.DisplayName);
                                    continue;
                                }
                            }
                            if (string.IsNullOrWhiteSpace(parseResult.ParsedText)) continue;

                            // Page and region follow the source cell, as in the public overload.
                            cellToChange.Set(parseResult.ParsedText, parseResult.ParsedValue);

                            cellToChange.Page = cell.Page;
                            cellToChange.Region = cell.Region;

                            // The document log records the changed column, its text, the target
                            // column, the old text and the new text.
                            string message = "Durch die Spalte " + changedColumn.DisplayName + " mit dem Wert '" + cell.Text +
                                                    "' wurde in der Spalte " + targetField.DisplayName + " der Wert '" + currentText + "' ersetzt durch '" + parseResult.ParsedText + "'";
                            this._logService.WriteLog(recognitionDocument, message);

                            // Unlike the public overload, the recognition source comes from the
                            // profile setting, not from the caller.
                            cellToChange.RecognitionSource = GetRecognitionSourceToSet(profile, externalClientNumber);
                            // A value-row result chains into the target column's own value list.
                            // Single throws when that column has no list or more than one, and the
                            // per-column catch logs it.
                            if (parseResult.ParsedValue is IValueRow)
                            {
                                if (targetField.IsValueList)
                                {
                                    var newValueList = targetField.ValueLists.Single();
                                    var columnsToFillFields1 = GetColumnsWithTargetField(newValueList);

                                    if (columsToFillFields.Any())
                                        SetRowByValueLists(lineItemDataRow, targetField, columnsToFillFields1, fields, lineItemDataTable,recognitionDocument, profile);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }


        }
        catch (Exception ex)
        {
            _log.Error(ex);
        }
    }

    #endregion



    
}
}
