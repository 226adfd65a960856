/*
 * Lets a user change document fields from the document monitor grid. When a search dialog closes
 * with OK, its handler routes the chosen value by field kind to setters. The setters write the
 * value to each selected or checked row's archived document and refresh grid cells. They then
 * re-run the active completion-area lookup tables, save the document and may move finished
 * documents to recognition. The company/organization filter is built from the first selected row's
 * cells to narrow a field's search. All of these share the profile, the grid column names, the
 * cached lookup tables and the move flags.
 */
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.SplashScreen;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.Completion.Converter;
using valreza.Completion.DocumentMonitor.Forms;
using valreza.CompletionV2.WinForm.Controls;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Lookup;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Support;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.Learning.Core.Services;
using valreza.Translation;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Domain;
using valreza.Workflow.Core.Exceptions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.Logging;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Presentation.Forms;
using valreza.Recognition;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common;
using Ninject;
using valreza.Learning.Core.IServices.ValueLists;
using DatabaseSearchCacheHelper = valreza.CompletionV2.Services.DatabaseSearchCacheHelper;

namespace valreza.Completion.DocumentMonitor.Controls
{
    public sealed partial class DocumentMonitorAdminControl : ControlBaseWithServices, IDocumentMonitorForm
    {
        #region Members
        /// <summary>
        /// Builds a search filter from the first selected row. Each mapped column (key is the grid
        /// column, value is a field internal name) has its cell text resolved to a value-list row
        /// through that field's search cache. The rows are collected, at most one per field name,
        /// and handed to the company/organization service. With no selected row an empty filter is
        /// returned. clientIds is passed on by reference to the cache helper.
        /// </summary>
        private DatabaseSearchCacheFilter GetCompanyOrganizationvalreZaFilter(Field field, IDatabaseSearchCacheList databaseSearchCache,
            DatabaseSearchCacheHelper databaseSearchCacheHelper, ref List<int> clientIds)
        {
            var filters = new Dictionary<string, IValueRow>();
            // Only the first selected row feeds the filter, even when several rows are selected.
            var dataGridViewRow = GetSelectedRows().FirstOrDefault();
            if (dataGridViewRow == null)
                return new DatabaseSearchCacheFilter();
            foreach (var companyOrganizationvalreZaColumnName in _companyOrganizationvalreZaColumns)
            {
                var fieldInternalName = companyOrganizationvalreZaColumnName.Value;
                var cell = dataGridViewRow.Cells[companyOrganizationvalreZaColumnName.Key];
                // A cell holding a non-string value yields null here and ends up at the "no value"
                // warning below.
                string cellValueString = cell.Value as string;
                if (!string.IsNullOrEmpty(cellValueString))
                {
                    // TryGetValue leaves field1 null for an unknown internal name, which the next
                    // check logs and skips.
                    _companyOrganizationvalreZaFields.TryGetValue(fieldInternalName, out Field field1);

                    if (field1 == null)
                    {
                        _log.Warn(fieldInternalName + " not found in " + string.Join(",", _companyOrganizationvalreZaFields.Keys));
                        continue;
                    }

                    // A field is used when the cache has either its own column or the same name
                    // with "OrganizationvalreZa" replaced by "OrganizationalUnit".
                    if (!databaseSearchCache.ContainsColumn(field1.Name))
                    {
                        var cnmodvagsname = field1.Name.Replace("OrganizationvalreZa", "OrganizationalUnit");
                        if (!databaseSearchCache.ContainsColumn(cnmodvagsname))
                            continue;
                    }

                    // Filters are keyed by field name, so the first column mapped to a name wins
                    // and later columns for the same name are only logged.
                    if (filters.ContainsKey(field1.Name))
                    {
                        var firstKeyInName = filters[field1.Name].Key;
                        _log.WarnFormat("Für {0} ist bereits ein Filter auf {1} vorhanden", fieldInternalName, firstKeyInName);
                        continue;
                    }

                    var dbCache = databaseSearchCacheHelper.GetDatabaseSearchCache(field1, ref clientIds, _profile.Id);
                    // The cache is told to ignore its own client filter before the key lookup, and
                    // the row's client id is passed explicitly instead.
                    dbCache.IgnoreClientFilter = true;
                    // Null means the cell key has no value-list entry; that field is then left out
                    // of the filter.
                    IValueRow entryByKey = dbCache.GetEntryByKey(cellValueString, GetClientId(dataGridViewRow));
                    if (entryByKey != null)
                    {
                        filters.Add(field1.Name, entryByKey);
                        continue;
                    }

                    _log.WarnFormat("Für {0} {1} ist kein Wertelisteneintrag vorhanden", fieldInternalName, cellValueString);
                    continue;
                }
                // Reached only for an empty or non-string cell, because every other path above
                // ends in continue.
                _log.WarnFormat("{0} hat keinen Wert zugewiesen", fieldInternalName);
            }

            // The service is resolved from the kernel on each call; the two trailing arguments are
            // passed as null.
            var companyOrganizationvalreZaService = Kernel.Instance.Get<ICompanyOrganizationvalreZaService>();
            var companyOrgLevelFilter = companyOrganizationvalreZaService.GetFilter(filters, field, null, null);
            return companyOrgLevelFilter;
        }
        /// <summary>
        /// Acts only when the sender is a grid search form closed with OK and carrying a field. It
        /// first opens each selected document and checks whether the field's current result came
        /// from the input screen. On the first such hit the user is asked once whether to
        /// overwrite. No or Cancel aborts the whole change; Yes breaks the scan. The value is then
        /// dispatched by the field's internal name.
        /// </summary>
        private void searchForm_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (sender is DatabaseSearchFormWithGrid searchForm)
                {
                    if (searchForm.DialogResult == DialogResult.OK)
                    {
                        if (searchForm.Field != null)
                        {
                            var selectedRows = GetSelectedRows();
                            foreach (DataGridViewRow rowToProcess in selectedRows)
                            {
                                // The archive id cell is expected to hold a value; ToString on a
                                // null value would throw into the catch below.
                                var archiveId = rowToProcess.Cells[_archiveIdColumnName].Value.ToString();
                                var logService = Kernel.Instance.Get<ILogService>();
                                // The revision label is set before each document is opened for the
                                // conflict check.
                                logService.SetNextRevision(archiveId, "Nacherfassung");
                                var response = CreateDocumentContainerForLookups(archiveId);
                                var openResult = WorkflowSession.Instance.WorkflowDocumentManager.OpenDocument(response, null);
                                var dc = openResult.LinkedDocument;
                                var result = dc.GetResult(searchForm.Field.Id);
                                if (result != null && result.RecognitionSource == RecognitionSource.InputScreen)
                                {
                                    string caption = TranslationService.Translate(TranslationKeys.Konflikt);
                                    // The plural text is chosen by selected row count, not by how
                                    // many rows conflict. For example, three selected rows with
                                    // one conflict still get the plural message.
                                    var messageKey = selectedRows.Count > 1 ? TranslationKeys.Geschaeftsregelwert_Ueberschreiben_Plural : TranslationKeys.Geschaeftsregelwert_Ueberschreiben_Singular;
                                    string message = TranslationService.Translate(messageKey);
                                    DialogResult userResult = MessageBoxAdapter.Show(message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                                    if (userResult == DialogResult.No || userResult == DialogResult.Cancel)
                                        return;
                                    break;
                                }
                            }
                            // Company/organization fields pass the whole chosen value-list row, so
                            // key and display value are set together.
                            if (_companyOrganizationvalreZaFields != null
                                && _companyOrganizationvalreZaFields.ContainsKey(searchForm.Field.InternalName))
                            {
                                IValueRow valueRow = searchForm.ValueListItem;
                                SetCompanyOrganizationvalreZaToSelectedRows(valueRow);
                            }
                            else if (searchForm.Field.InternalName == _documentInputTypeColumnName)
                            {
                                // A null key becomes an empty string before parsing into a
                                // DocumentInputType.
                                string key = searchForm.Key ?? string.Empty;
                                DocumentInputType documentInputType = DocumentInputTypeExtension.FromString(key);
                                SetDocumentInputType(documentInputType);
                                //Liefert der Beleg kein Personalkonto (Postbank Eingabetyp), muss man eigenes leeren
                                //Formulare könnten sonst zusammen mit Postbank verarbeitet werden
                                SetPersonalAccountToSelectedRows(null);
                            }
                            else if (searchForm.Field.InternalName == _personalAccountColumnName)
                            {
                                // A personal account also drives the company: the client's
                                // external number is looked up and used to find and set the
                                // matching company row.
                                SetPersonalAccountToSelectedRows(searchForm.ValueListItem);
                                var clientService = Kernel.Instance.Get<IClientService>();
                                // ValueListItem is dereferenced here and below, so this branch
                                // relies on the form providing a row.
                                var client = clientService.Get(searchForm.ValueListItem.ClientId);
                                var clientNo = client?.ExternalNumber;
                                if (!string.IsNullOrEmpty(clientNo))
                                {
                                    _log.Info("Change PersonalAccount to ClientNo " + clientNo);
                                    var companyValueRow = FindCompanyValueRow(searchForm.ValueListItem.ClientId, clientNo);
                                    SetCompanyOrganizationvalreZaToSelectedRows(companyValueRow);
                                }
                                else
                                {
                                    // Without a client number the account is still set but the
                                    // company stays unchanged.
                                    _log.Error("Can not Change PersonalAccount - ClientNo not set");
                                }
                            }
                            else if (searchForm.Field.InternalName == _assignedUserColumnName)
                            {
                            	string key = searchForm.Key ?? string.Empty;
                                // The assigned user goes through SetColumnValue. It uses the
                                // checked rows when the search came from the drop-down and the
                                // selected rows otherwise.
                                SetColumnValue(_assignedUserColumnName, key, searchForm.SourceOfSearch == "DropDown");
                            }
                            else
                            {
                                // Every other field goes through the generic document update,
                                // which also refreshes custom info columns.
                                SetValueToSelectedRows(searchForm);
                            }
                        }
                    }
                    // Focus returns to this control after OK or a cancelled dialog. It is not
                    // reached when the user declines an overwrite or when an exception is thrown.
                    Focus();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are handed to HandleException with false, so the dialog close itself
                // is not blocked.
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Forwards the field's internal name, the key and the string form of InternalValue as the
        /// text shown in the grid.
        /// </summary>
        private void SetValueToSelectedRows(DatabaseSearchFormWithGrid databaseSearchFormWithGrid)
        {
            if (databaseSearchFormWithGrid?.Field == null)
                return;

            SetValueToSelectedRows(databaseSearchFormWithGrid.Field.InternalName, databaseSearchFormWithGrid.Key, databaseSearchFormWithGrid.InternalValue?.ToString());
        }

        /// <summary>
        /// For each selected row this sets the revision label and writes the key to the document.
        /// It copies the update result into the grid row, fills a matching custom info column, runs
        /// lookups and collects rows that are ready for recognition. The collected documents are
        /// moved in one batch at the end. An empty internal name does nothing.
        /// </summary>
        private void SetValueToSelectedRows(string fieldInternalName, string key, string displayValue)
        {
            if (string.IsNullOrEmpty(fieldInternalName))
                return;

            var archiveIdsReadyForPreCompletion = new List<string>();

            var selectedRows = GetSelectedRows();
            var rowCount = selectedRows.Count;
            // The splash appears only above the threshold. With a threshold of 10, eleven rows
            // show it and exactly ten do not.
            var showSplashScreen = rowCount > _showSplashScreenThreshold;
            if (showSplashScreen)
            {
                LoadingSplashScreen.ShowSplashScreen();
            }
            try
            {
                foreach (var rowToProcess in selectedRows)
                {
                    var archiveId = rowToProcess.Cells[_archiveIdColumnName].Value.ToString();
                    _log.InfoFormatOrConsole("SetValueToSelectedRows for " + archiveId + " in Document-Monitor");
                    var logService = Kernel.Instance.Get<ILogService>();
                    logService.SetNextRevision(archiveId, "Nacherfassung");
                    var documentManager = WorkflowSession.Instance.WorkflowDocumentManager;
                    var updateResult = documentManager.SetValueToDocument(archiveId, fieldInternalName, key);
                    if (!updateResult.Success)
                    {
                        // A failed update stops the method. Later rows are skipped and already
                        // collected documents are not moved, although the finally block still
                        // closes the splash.
                        return;
                    }

                    SetResultToGridRow(rowToProcess, updateResult);

                    // A column name exists only for fields configured as one of the profile's
                    // custom info fields; other fields are shown through SetResultToGridRow.
                    var columnName = GetColumnNameForField(fieldInternalName);
                    if (!string.IsNullOrWhiteSpace(columnName))
                    {
                        rowToProcess.Cells[columnName].Value = displayValue;
                    }
                    RunLookups(rowToProcess, archiveId);
                    // The completeness check runs only when moving after completion is enabled and
                    // the user may move documents or change stations.
                    if (_moveToRecognitionAfterCompletion && (_canMoveDocToRec || _canChangeStation))
                    {
                        if (CheckRowFieldsToComplete(rowToProcess))
                        {
                            archiveIdsReadyForPreCompletion.Add(archiveId);
                        }
                    }
                }
            }
            finally
            {
                if (showSplashScreen)
                {
                    LoadingSplashScreen.CloseForm(true);
                }
            }
            // The move happens once for all collected ids, after the splash has closed.
            if (_moveToRecognitionAfterCompletion && archiveIdsReadyForPreCompletion.Count > 0 && (_canChangeStation || _canMoveDocToRec))
            {
                MoveDocumentsWithDisplayRefresh(archiveIdsReadyForPreCompletion, ProcessingStepConstants.Recognition);
            }
        }

        /// <summary>
        /// Compares the internal name against the ten custom info field settings in order 1 to 10
        /// and returns the column of the first match. If two settings hold the same name, the lower
        /// number wins. An unset setting defaults to an empty string and so matches only an empty
        /// name. Callers guard against that before reaching here. The comparison is case-sensitive.
        /// Null means no custom column shows this field.
        /// </summary>
        private string GetColumnNameForField(string fieldInternalName)
        {
            var customInfoField1InternalName = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD1_INTERNALNAME, "");
            if (customInfoField1InternalName.Equals(fieldInternalName))
            {
                return "CustomInfoField1";
            }

            customInfoField1InternalName = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD2_INTERNALNAME, "");
            if (customInfoField1InternalName.Equals(fieldInternalName))
            {
                return "CustomInfoField2";
            }

            customInfoField1InternalName = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD3_INTERNALNAME, "");
            if (customInfoField1InternalName.Equals(fieldInternalName))
            {
                return "CustomInfoField3";
            }

            customInfoField1InternalName = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD4_INTERNALNAME, "");
            if (customInfoField1InternalName.Equals(fieldInternalName))
            {
                return "CustomInfoField4";
            }

            customInfoField1InternalName = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD5_INTERNALNAME, "");
            if (customInfoField1InternalName.Equals(fieldInternalName))
            {
                return "CustomInfoField5";
            }

            customInfoField1InternalName = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD6_INTERNALNAME, "");
            if (customInfoField1InternalName.Equals(fieldInternalName))
            {
                return "CustomInfoField6";
            }

            customInfoField1InternalName = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD7_INTERNALNAME, "");
            if (customInfoField1InternalName.Equals(fieldInternalName))
            {
                return "CustomInfoField7";
            }

            customInfoField1InternalName = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD8_INTERNALNAME, "");
            if (customInfoField1InternalName.Equals(fieldInternalName))
            {
                return "CustomInfoField8";
            }

            customInfoField1InternalName = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD9_INTERNALNAME, "");
            if (customInfoField1InternalName.Equals(fieldInternalName))
            {
                return "CustomInfoField9";
            }

            customInfoField1InternalName = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD10_INTERNALNAME, "");
            if (customInfoField1InternalName.Equals(fieldInternalName))
            {
                return "CustomInfoField10";
            }

            return null;
        }

        /// <summary>
        /// Marks the select cell of each grid row whose archive id is in the list, the inverse of
        /// GetCheckedArchiveIds. An empty list does nothing. The inner break stops after the first
        /// matching row, so a duplicate archive id in the grid gets only its first row checked.
        /// Errors on a row are logged and the scan goes on.
        /// </summary>
        private void SetCheckedArchiveIds(List<string> checkedArchiveIds )
        {
            if (checkedArchiveIds.Count > 0)
            {
                foreach (var checkedArchiveId in checkedArchiveIds)
                {
                    foreach (DataGridViewRow row in dgFiles.Rows)
                    {
                        try
                        {
                            // A null archive id value makes ToString throw; the catch logs it and
                            // moves on to the next row.
                            var archiveId = row?.Cells[_archiveIdColumnName].Value.ToString();
                            if (checkedArchiveId == archiveId)
                            {
                                var selectCell = row?.Cells[_documentSelectColumnName];
                                if (selectCell != null)
                                {
                                    selectCell.Value = true;
                                    break;
                                }
                            }
                        }
                        catch (Exception exception)
                        {
                            _log.Error(exception);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns archive ids of rows whose select cell holds true, in grid order. A row that
        /// throws is logged and skipped.
        /// </summary>
        private List<string> GetCheckedArchiveIds()
        {
            var selectedArchiveIds = new List<string>();
            foreach (DataGridViewRow row in dgFiles.Rows)
            {
                try
                {
                    var cell = row.Cells[_documentSelectColumnName];
                    // A null or non-boolean cell value counts as unchecked.
                    if (cell.Value is bool b && b)
                    {
                        var archiveId = row.Cells[_archiveIdColumnName].Value.ToString();
                        selectedArchiveIds.Add(archiveId);
                    }
                }
                catch (Exception exception)
                {
                    _log.Error(exception);
                }
            }
            return selectedArchiveIds;
        }
        
        /// <summary>
        /// Runs only when the lookup feature setting (default true) is on and at least one lookup
        /// table exists. The document is opened and converted to a recognition document in
        /// completion mode, with fields set by a user or by completion excluded. Each table runs in
        /// turn and their changes are merged. The grid is updated and placeholders may be resolved.
        /// The document is then converted back, its properties synced and saved. Errors are handled
        /// here without rethrowing, so the calling loop continues with the next row.
        /// </summary>
        private void RunLookups(DataGridViewRow rowToProcess, string selectedArchiveId)
        {
            try
            {
                if (_profile.GetCustomSettingValue(ProfileCustomSettingConstants.EnableLookupFeature, true))
                {
                    IList<LookupTable> lookupTables = GetLookupTables();
                    if (lookupTables.Any())
                    {
                        var response = CreateDocumentContainerForLookups(selectedArchiveId);
                        var openResult = WorkflowSession.Instance.WorkflowDocumentManager.OpenDocument(response, null);
                        var recognitionDocument = new RecognitionDocument();
                        var recognitionDocumentConverter = new RecognitionDocumentConverter();
                        recognitionDocumentConverter.Convert(recognitionDocument, openResult.LinkedDocument);
                        recognitionDocument.ProfileId = _profile.Id;
                        recognitionDocument.Mode = ManagerMode.Completion;
                        var recognitionSettings = LookupRecognitionSettings.CreateDefault();
                        recognitionSettings.ExecutionArea = ExecutionArea.Completion;
                        // Felder die bereits von nachgeschalteten Workflowstationen gesetzt wurden, sollen nicht mehr überschrieben werden 
                        foreach (var result in recognitionDocument.Results.Values)
                        {
                            if (result.Validity.IsUserOrCompletion())
                            {
                                recognitionSettings.FieldIdsToIgnore.Add(result.FieldId);
                            }
                        }
                        var fieldNameMapping = new Dictionary<string, string>();
                        var stopwatch = new Stopwatch();
                        stopwatch.Start();
                        foreach (LookupTable lookup in lookupTables)
                        {
                            _log.InfoFormatOrConsole("Run Lookups for " + lookup.DisplayName + " in Document-Monitor");
                            var lookupRecognitionService = Kernel.Instance.Get<ILookupRecognitionService>();
                            RecognizeLookupRulesResult recognitionResult = lookupRecognitionService.RecognizeLookupRules(recognitionDocument, lookup,null,recognitionSettings);
                            if (recognitionResult.Changes.Count > 0)
                            {
                                foreach (var kv in recognitionResult.Changes)
                                {
                                    // A later table overwrites an earlier one for the same key. If
                                    // table A maps a field to 1 and table B maps it to 2, the grid
                                    // shows 2.
                                    fieldNameMapping[kv.Key] = kv.Value;
                                }
                            }
                        }
                        stopwatch.Start();
                        _log.InfoFormatOrConsole("Run Lookups in Document-Monitor in " + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(stopwatch.Elapsed));
                        // Grid cells are updated from the merged changes before the document is
                        // saved.
                        SetChangedValuesToGridRow(fieldNameMapping, rowToProcess);
                        if (_profile.GetCustomSettingValue(ProfileCustomSettingConstants.RECOGNITION_SOLVE_TEXT_PLACEHOLDERS, true))
                        {
                            var fieldTextBuilder = new FieldTextBuilder();
                            fieldTextBuilder.SolveTextForPlaceholders(recognitionDocument);
                        }
                        // Converting back into the linked document is what carries lookup results
                        // into the save below.
                        recognitionDocumentConverter.Convert(openResult.LinkedDocument, recognitionDocument);
                        // Properties are synced after the conversion so they reflect the final
                        // field values.
                        UpdatePropertyCollection(openResult.LinkedDocument);
                        SaveDocument(openResult.LinkedDocument);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Mirrors input-screen field values into document properties. SupplierRefId is copied to
        /// the sender number property. Each company/organization field gets two properties, its own
        /// name holding the key and name plus "Text" holding the display value. For example, field
        /// X with row key 10 and display "Sales" gives X = 10 and XText = Sales. A value that is
        /// not a row clears both to empty strings.
        /// </summary>
        private void UpdatePropertyCollection(DocumentContainer documentContainer)
        {
            foreach (var documentFieldKeyValuePair in documentContainer.FieldCollection)
            {
                if (documentFieldKeyValuePair.Value.RecognitionSource == RecognitionSource.InputScreen)
                {
                    if (documentFieldKeyValuePair.Key == "SupplierRefId")
                    {
                        documentContainer.PropertyCollection[_senderNumberColumnName] = new DocumentProperty(_senderNumberColumnName, documentFieldKeyValuePair.Value.InternalValue, false);
                        continue;
                    }

                    if (!InternalNameFieldMapper.IsCompanyOrganizationvalreZaField(documentFieldKeyValuePair.Key)) continue;
                    var internalValueName = documentFieldKeyValuePair.Key + "Text";
                    if (documentFieldKeyValuePair.Value.InternalValue is IValueRow valueRow)
                    {
                        documentContainer.PropertyCollection[documentFieldKeyValuePair.Key] =
                            new DocumentProperty(documentFieldKeyValuePair.Key, valueRow.Key, false);
                        documentContainer.PropertyCollection[internalValueName] =
                            new DocumentProperty(internalValueName, valueRow.DisplayValue, false);
                    }
                    else
                    {
                        documentContainer.PropertyCollection[documentFieldKeyValuePair.Key] =
                            new DocumentProperty(documentFieldKeyValuePair.Key, string.Empty, false);
                        documentContainer.PropertyCollection[internalValueName] =
                            new DocumentProperty(internalValueName, string.Empty, false);
                    }
                }
            }
        }

        /// <summary>
        /// Loads active tables for the completion execution area once and caches them in
        /// _lookupTables. An empty result is cached too, because the list is not null, so the
        /// service is not queried again.
        /// </summary>
        private IList<LookupTable> GetLookupTables()
        {
            if (_lookupTables == null)
            {
                var lookupTableService = Kernel.Instance.Get<ILookupTableService>();
                _lookupTables = lookupTableService.GetLookupTables()
                    .Where(x => x.ExecutionAreas.Contains(ExecutionArea.Completion) && x.IsActive)
                    .ToList();
            }
            return _lookupTables;
        }
        /// <summary>
        /// Reloads the stored document by header id to take its next processing step. It then saves
        /// through the workflow manager using a workstation config built here. A failed save throws
        /// DocumentException; when called from RunLookups, that is caught there.
        /// </summary>
        private void SaveDocument(DocumentContainer documentContainer)
        {
            var docId = documentContainer.Header.DocumentId.ToString();
            var document = _documentService.GetById(docId);
            var workflowConfigData = new WorkstationConfigData()
            {
                StationType = "I",
                Type = StationType2.Undefined,
                Name = "LookupsByDocumentMonitor",
                WorkflowId = "1",
                Id = "-1",
                ProcessingStep = document.NextStep
            };

            var result = WorkflowSession.Instance.WorkflowDocumentManager.SaveDocument(documentContainer, workflowConfigData);
            if (!result.Success)
            {
                throw new DocumentException(result.Message);
            }
        }
        /// <summary>
        /// Writes a value straight into a grid column and its stored document column for the
        /// selected rows, or for the checked rows when requested. The internal value is stored if
        /// given, otherwise the value itself. Lookups and the readiness check run on every
        /// processed row even when nothing changed. Unlike SetValueToSelectedRows, no splash is
        /// shown and nothing stops early.
        /// </summary>
        private void SetColumnValue(string columnName, string value, bool useCheckedRowsInsteadOfSelected = false, string internalValue = null)
        {
            var archiveIdsReadyForPreCompletion = new List<string>();

            var selectedRows = GetSelectedRows(useCheckedRowsInsteadOfSelected);
            foreach (var rowToProcess in selectedRows)
            {
                // Rows with a negative index are skipped, since they have no archive id to
                // process.
                if (rowToProcess.Index < 0)
                    continue;
                var archiveId = rowToProcess.Cells[_archiveIdColumnName].Value.ToString();
                _log.InfoFormatOrConsole("SetColumnValue for " + archiveId + " in Document-Monitor");
                var logService = Kernel.Instance.Get<ILogService>();
                logService.SetNextRevision(archiveId, "Nacherfassung");

                string oldDisplayValue = "";
                if (rowToProcess.Cells[columnName].Value != null)
                {
                    oldDisplayValue = rowToProcess.Cells[columnName].Value.ToString();
                }

                // The update is skipped when the shown text already equals the new value. A null
                // value still differs from an empty cell's empty string and is therefore written.
                if (oldDisplayValue != value)
                {
                    _documentService.UpdateColumnValue(archiveId, columnName, internalValue ?? value);
                    rowToProcess.Cells[columnName].Value = value;
                }
                RunLookups(rowToProcess, archiveId);
                if (_moveToRecognitionAfterCompletion && (_canMoveDocToRec || _canChangeStation))
                {
                    if (CheckRowFieldsToComplete(rowToProcess))
                    {
                        archiveIdsReadyForPreCompletion.Add(archiveId);
                    }
                }
            }

            if (_moveToRecognitionAfterCompletion && archiveIdsReadyForPreCompletion.Count > 0 && (_canChangeStation || _canMoveDocToRec))
            {
                MoveDocumentsWithDisplayRefresh(archiveIdsReadyForPreCompletion, ProcessingStepConstants.Recognition);
            }
        }

        /// <summary>
        /// Writes the input type's string form to each selected document and copies the update
        /// result into the grid row. It runs no lookups, does not stop on failure and moves no
        /// documents.
        /// </summary>
        private void SetDocumentInputType(DocumentInputType documentInputType)
        {
            var selectedRows = GetSelectedRows();
            foreach (var rowToProcess in selectedRows)
            {
                var archiveId = rowToProcess.Cells[_archiveIdColumnName].Value.ToString();
                var documentManager = WorkflowSession.Instance.WorkflowDocumentManager;
                var updateResult = documentManager.SetDocumentInputTypeToDocument(archiveId, documentInputType.ToString());
                SetResultToGridRow(rowToProcess, updateResult);
            }
        }
        #endregion
    }
}
