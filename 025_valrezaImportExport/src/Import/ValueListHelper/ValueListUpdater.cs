/*
 * Imports value-list rows for a field from a DataTable, an object sequence or a prebuilt
 * ValueListRowAdapterList into every non-database value list linked to that field, then saves the
 * changes through IValueListService. The public SyncRowData overloads build or adjust an adapter
 * list and pass it to a private overload that resolves the field, writes outcomes into the
 * CommonDataExchangeReport and calls the per-list SyncRowData once per value list id. That
 * per-list method matches each incoming row against existing rows through a database lookup, a
 * preloaded cache or RowsForDb, and copies text, value, masterdata group, synonyms and extra
 * columns via AreEqual and SyncData. It marks rows Added or Updated, can delete rows whose keys
 * were not imported, adds tax-rate defaults and then persists. The static UpdatedGlobalValuelists
 * and _valueListToSyncColumnIndex are shared by all instances, while _nonExistingColumnMessages
 * belongs to one instance and collects each warning text once per value list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.ImportExport.Import.ValueListHelper
{
    /// <summary>
    /// Holds the adapter factory and the profile used to build adapter lists; the data services are
    /// resolved from the IoC kernel on each call rather than injected.
    /// </summary>
    public class ValueListUpdater
    {
        /// <summary>
        /// Turns a DataTable or an object sequence into a ValueListRowAdapterList; the overload
        /// that receives a ready adapter list does not use it.
        /// </summary>
        private readonly IValueListRowAdapterFactory _valueListRowAdapterFactory;
        /// <summary>
        /// Passed only to the adapter factory; DataIsGlobal reads the default profile from
        /// IProfileService, not this one.
        /// </summary>
        private readonly Profile _profile;

        /// <summary>
        /// Both arguments are required, and a null for either throws ArgumentNullException right
        /// away.
        /// </summary>
        public ValueListUpdater(
            IValueListRowAdapterFactory valueListRowAdapterFactory,
            Profile profile
            )
        {
            _valueListRowAdapterFactory = valueListRowAdapterFactory
                ?? throw new ArgumentNullException(nameof(valueListRowAdapterFactory));
            _profile = profile ?? throw new ArgumentNullException(nameof(profile));
        }

        /// <summary>
        /// Entry point for an adapter list that is already built. Each ignore flag overwrites the
        /// list's own setting only when a value is given, and a null flag leaves the current
        /// setting as it is. Setting any flag on a null list throws before the shared overload
        /// runs, so the list must be non-null when a flag is passed.
        /// </summary>
        public void SyncRowData(
            CommonDataExchangeReport report,
            ValueListRowAdapterList valueListRowAdapterList,
            string internalNameOfField,
            Client client,
            bool listOfRowsContainsAllEntriesForClient,
            List<string> allKeysForClient,
            bool deleteNonExistingRows = true,
            bool? ignoreText = null,
            bool? ignoreValue = null,
            bool? ignoreSynonyms = null)
        {
            if(ignoreText.HasValue) valueListRowAdapterList.IgnoreText= ignoreText.Value;
            if(ignoreValue.HasValue) valueListRowAdapterList.IgnoreValue= ignoreValue.Value;
            if(ignoreSynonyms.HasValue) valueListRowAdapterList.IgnoreSynonyms= ignoreSynonyms.Value;
            // The private overload takes allKeysForClient and deleteNonExistingRows before the
            // list and the completeness flag, so arguments are reordered here rather than passed
            // in the public order.
            SyncRowData(
                report,
                internalNameOfField,
                client,
                allKeysForClient,
                deleteNonExistingRows,
                valueListRowAdapterList,
                listOfRowsContainsAllEntriesForClient);            
        }

        /// <summary>
        /// A null table returns silently and adds nothing to the report, while a table that yields
        /// no rows gets an Info entry from the shared overload.
        /// </summary>
        public void SyncRowData(
            CommonDataExchangeReport report,
            DataTable dataTable,
            string internalNameOfField,
            Client client,
            bool listOfRowsContainsAllEntriesForClient,
            List<string> allKeysForClient,
            bool deleteNonExistingRows = true,
            bool? ignoreText = null,
            bool? ignoreValue = null,
            bool? ignoreSynonyms = null
            )
        {
            if (dataTable == null) return;

            // The ignore flags go to the factory here, so the list it builds already carries them
            // before the shared sync reads IgnoreText, IgnoreValue and IgnoreSynonyms.
            var valueListRowAdapterList = _valueListRowAdapterFactory.Create(
                client,
                report,
                internalNameOfField,
                dataTable,
                _profile,
                ignoreText,
                ignoreValue,
                ignoreSynonyms
                );
            SyncRowData(
                report,
                internalNameOfField,
                client,
                allKeysForClient,
                deleteNonExistingRows,
                valueListRowAdapterList,
                listOfRowsContainsAllEntriesForClient);
        }

        /// <summary>
        /// Unlike the other overloads, allKeysForClient may be left out. With the default of null,
        /// deletion still happens if both deleteNonExistingRows and
        /// listOfRowsContainsAllEntriesForClient are true, because the per-list sync then starts an
        /// empty key set and fills it with the imported keys.
        /// </summary>
        public void SyncRowData(
            CommonDataExchangeReport report,
            IEnumerable<object> objects,
            string internalNameOfField,
            Client client,
            bool listOfRowsContainsAllEntriesForClient,
            List<string> allKeysForClient = null,
            bool deleteNonExistingRows = true,
            bool? ignoreText = null,
            bool? ignoreValue = null,
            bool? ignoreSynonyms = null
            )
        {
            // A null sequence returns without a report entry, the same as a null DataTable in the
            // overload above.
            if (objects == null) return;

            var valueListRowAdapterList = _valueListRowAdapterFactory.Create(
                client,
                report,
                internalNameOfField,
                objects,
                _profile,
                ignoreText,
                ignoreValue,
                ignoreSynonyms
                );
            SyncRowData(
                report,
                internalNameOfField,
                client,
                allKeysForClient,
                deleteNonExistingRows,
                valueListRowAdapterList,
                listOfRowsContainsAllEntriesForClient);
        }

        /// <summary>
        /// Catches every exception thrown below, including the OperationCanceledException raised
        /// for missing or clashing key columns, logs it and records it as an Exception entry.
        /// Callers therefore never see these exceptions. A failure in one value list also stops the
        /// loop, so the lists after it are not synced.
        /// </summary>
        private void SyncRowData(
            CommonDataExchangeReport report,
            string internalNameOfField,
            Client client,
            List<string> allKeysForClient,
            bool deleteNonExistingRows,
            ValueListRowAdapterList valueListRowAdapterList,
            bool listOfRowsContainsAllEntriesForClient
            )
        {
            // A null client is labelled "Global" in every report entry written from here.
            var clientStr = client != null ? client.ExternalNumber : "Global";

            try
            {
                // The field is looked up by its internal name; every outcome below adds exactly
                // one report entry except the successful path, which adds its summary only after
                // all lists are synced.
                var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                var fieldToSync = fieldService.GetFieldByInternalName(internalNameOfField);

                if ((fieldToSync != null))
                {
                    // Empty input returns before any value list is touched, so no deletion of old
                    // rows happens even when deleteNonExistingRows is true.
                    if (valueListRowAdapterList == null || valueListRowAdapterList.Data == null ||
                        !valueListRowAdapterList.Data.Any())
                    {
                        var reportEntry = new ReportEntry(clientStr,
                            $"Quelle für '{fieldToSync.Name}' enthält keine Werte oder Änderungen!",
                            ReportEntryType.Info);
                        report.ReportEntries.Add(reportEntry);
                        return;
                    }

                    // Only fields linked to at least one value list are synced; the else branch
                    // reports the missing list.
                    if (fieldToSync.ValueListIds.Any())
                    {
                        // Set once on the shared adapter list, so every value list of this field
                        // uses the same key-plus-value matching rule.
                        valueListRowAdapterList.CheckKeyAndValueForSelection =
                            CheckKeyAndValueForSelection(internalNameOfField);

                        // A null client maps to Client.NonClientId, which the per-list sync then
                        // uses for lookups, new rows and deletions.
                        var clientId = client != null ? client.Id : Client.NonClientId;
                        // ToHashSet makes a new set, so the caller's list is not changed. That one
                        // set is passed to every value list in turn, and each per-list sync adds
                        // the keys it imported, so later lists also keep keys added by earlier
                        // ones.
                        var keyValuesForClient =
                            allKeysForClient != null ? allKeysForClient.ToHashSet() : null;
                        {
                            foreach (var valueListId in fieldToSync.ValueListIds)
                            {
                                SyncRowData(
                                    valueListRowAdapterList,
                                    fieldToSync,
                                    keyValuesForClient,
                                    listOfRowsContainsAllEntriesForClient,
                                    valueListId,
                                    clientId,
                                    deleteNonExistingRows);
                            }

                            // The count is the number of incoming source rows, not the number
                            // actually inserted or changed. For 1500 rows it reads "1,500" or
                            // "1.500" depending on the current culture, because of the n0 format.
                            if (valueListRowAdapterList.Data != null)
                            {
                                var reportEntry = new ReportEntry(clientStr,
                                    $"Es wurden {valueListRowAdapterList.Data.Count:n0} Datensaetze des Feldes {fieldToSync.DisplayName} ({internalNameOfField} - ValueListId: {string.Join(",", fieldToSync.ValueListIds)}) für den Mandanten {clientStr} abgeglichen",
                                    ReportEntryType.Warning);
                                report.ReportEntries.Add(reportEntry);
                            }
                        }
                    }
                    else
                    {
                        // A field without a value list is only informational unless the caller
                        // supplied at least one key, which marks the entry as an Exception because
                        // data for it was expected.
                        var reportEntryType = ReportEntryType.Info;

                        if (allKeysForClient != null && allKeysForClient.Count > 0)
                        {
                            reportEntryType = ReportEntryType.Exception;
                        }

                        var reportEntry = new ReportEntry(clientStr,
                            $"Feld '{fieldToSync.Name}/{fieldToSync.DisplayName}' enthält keine Werteliste!",
                            reportEntryType);
                        report.ReportEntries.Add(reportEntry);
                    }
                }
                else
                {
                    // An unknown internal name is reported as Info only, so the import goes on
                    // with other fields.
                    var reportEntry = new ReportEntry(clientStr,
                        $"Feld zu dem internen Namen '{internalNameOfField}' konnte nicht gefunden werden!",
                        ReportEntryType.Info);

                    report.ReportEntries.Add(reportEntry);
                }
            }
            catch (Exception exception)
            {
                // The exception text goes into the report, and the full exception object is both
                // logged and attached to the entry.
                var exceptionMessage =
                    $"Import der Werteliste {internalNameOfField} fehlgeschlagen! ERR: {exception.Message}";

                Log.Error(exception);
                var reportEntry = new ReportEntry(clientStr, exceptionMessage, ReportEntryType.Exception, exception);
                report.ReportEntries.Add(reportEntry);
            }
        }

        /// <summary>
        /// Only the field named "SenderGLN" switches on key-plus-value matching. With it, rows with
        /// the same key but different values count as different rows in both the database lookup
        /// and the cache key.
        /// </summary>
        private static bool CheckKeyAndValueForSelection(string internalNameOfField)
        {
            return internalNameOfField == "SenderGLN";
        }
        
        /// <summary>
        /// Collects warning and error texts so that each is logged only once per value list. In
        /// user-interactive runs they are printed to the console before being cleared after the
        /// save step.
        /// </summary>
        private readonly List<string> _nonExistingColumnMessages = new List<string>();


        /// <summary>
        /// Keyed by "fieldInternalName;valueListId". Nothing in this class removes entries, so
        /// within one process a global list is imported only by the first call for that key.
        /// </summary>
        public static readonly Dictionary<string, DateTime> UpdatedGlobalValuelists  = new Dictionary<string, DateTime>();

        #region Import

        private static readonly ILog Log = LogManager.GetLogger(typeof(ValueListUpdater));

        /// <summary>
        /// Syncs one value list from the adapter rows. It checks the column layout, picks the
        /// client, loads a lookup cache if needed, matches or creates each row and queues changed
        /// rows in RowsForDb. It then deletes keys that were not imported, adds defaults and saves.
        /// field must be non-null and valueListId positive, otherwise it throws; keyValuesForClient
        /// may be null, which turns deletion off unless full-list mode creates a set.
        /// </summary>
        private void SyncRowData(ValueListRowAdapterList listOfRowsToImport, Field field,ISet<string> keyValuesForClient, bool listOfRowsContainsAllEntriesForClient, int valueListId, int clientId, bool deleteNonExistingRows = true)
        {
            if (field == null) throw new ArgumentNullException("field");
            if (valueListId <= 0) throw new ArgumentNullException("valueListId");
            
            var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
            // The result is cast to the concrete ValueList because RowsForDb, Columns and the
            // column helpers are used below.
            var valueListToSync = (ValueList) valueListService.GetValueList(valueListId);

            // A missing list is only logged, with no report entry and no exception, so the caller
            // still writes its success summary.
            if (valueListToSync == null)
            {
                var msg = $"Die Werteliste '{valueListId}' konnte nicht gefunden werden";
                Log.Warn(msg);
            }
            else
            {
                // Lists of the database type are read-only here and are skipped with an error log.
                if (valueListToSync.ListType == ValueListType.Value.Database)
                {
                    var msg =
                        $"Die Werteliste '{valueListId}' ist eine Datenbankliste und kann nicht aktualisiert werden";
                    Log.Error(msg);
                }
                else
                {
                    Log.InfoFormat("Update {0} for {1} Elements", valueListToSync.Name, listOfRowsToImport.Data.Count);

                    // Grouped lists load only rows of the default group, both for the cache and
                    // for the database lookups and key queries below.
                    var valueListRowGroupLoadType = ValueListRow.ValueListRowGroupLoadType.NoGroup;

                    if (valueListToSync.IsGroupedValueList)
                    {
                        valueListRowGroupLoadType = ValueListRow.ValueListRowGroupLoadType.DefaultOnly;
                    }

                    // Each index is -1 when the list has no such column. Text, value and synonyms
                    // are also forced to -1 when the adapter list says to ignore them, so later
                    // checks on "< 0" cover both cases.
                    var keyColumnIndex = valueListToSync.GetColumnIndex(ValueListColumnType.Key);
                    var textColumnIndex =listOfRowsToImport.IgnoreText? -1: GetTextColumnIndex(valueListToSync);
                    var valueColumnIndex = listOfRowsToImport.IgnoreValue?-1:  valueListToSync.GetColumnIndex(ValueListColumnType.Value);
                    var masterdataGroupColumnIndex =valueListToSync.GetColumnIndex(ValueListColumnType.MasterdataGroup);
                    var synonymsColumnIndex = listOfRowsToImport.IgnoreSynonyms?-1 :valueListToSync.GetColumnIndex(ValueListColumnType.Synonyms);

                    // A key column is required for matching and deletion. The exception leaves
                    // this method and is turned into a report entry by the calling overload.
                    if (keyColumnIndex < 0)
                    {
                        var exceptionText = "Key Spalte für " + valueListToSync.Name + " wurde nicht gefunden!";
                        Log.Error(exceptionText);
                        throw new OperationCanceledException(exceptionText);
                    }

                    if (textColumnIndex < 0 && valueColumnIndex < 0 && listOfRowsToImport.Data.Count==0)
                    {
                        Log.Warn("Value & Text Spalte für " + valueListToSync.Name + " wurden nicht gefunden!");
                    }

                    // The key index is known to be 0 or more here, so a -1 value or text index
                    // cannot match it. These checks only fire when two roles resolve to the same
                    // real column.
                    if (keyColumnIndex == valueColumnIndex)
                    {
                        throw new OperationCanceledException("Conflict between Key and Value Column");
                    }

                    if (keyColumnIndex == textColumnIndex)
                    {
                        throw new OperationCanceledException("Conflict between Key and Text Column");
                    }

                    // Text and value can both be -1 when they are missing or ignored, so equality
                    // counts as a clash only when the value index is real. For example, text and
                    // value both at 2 throw, while both at -1 go on.
                    if (valueColumnIndex > -1 && valueColumnIndex == textColumnIndex)
                    {
                        throw new OperationCanceledException("Conflict between Value and Text Column");
                    }

                    // The internal names are what the database row lookup and the key-based
                    // deletion filter on.
                    var valueColumnName = valueListToSync.GetInternalColumnName(valueColumnIndex);
                    var masterdataGroupColumnName = valueListToSync.GetInternalColumnName(masterdataGroupColumnIndex);
                    var keyColumnName = valueListToSync.GetInternalColumnName(keyColumnIndex);
                    var rowsAddedOrChanged = false;

                    // Full-list mode: when rows should be deleted and the source holds every entry
                    // for the client but no key list was given, an empty set is started. It is
                    // filled with each imported key below, so every database key missing from this
                    // import is later deleted.
                    if (deleteNonExistingRows & listOfRowsContainsAllEntriesForClient &&
                        keyValuesForClient == null)
                    {
                        keyValuesForClient = new HashSet<string>();
                    }

                    if (keyValuesForClient == null || keyValuesForClient.Count == 0)
                    {
                        Log.Warn("No Keys for Import are set for " + valueListToSync.Name);
                    }
                    else if (keyValuesForClient.Count < listOfRowsToImport.Data.Count)
                    {
                        // This is logged only. The set grows with every imported key in the row
                        // loop, so processing goes on.
                        Log.Error(
                            $"There are only {keyValuesForClient.Count} Keys selected but {listOfRowsToImport.Data.Count} DataRows in the source");
                    }

                    var fieldInternalName = field.InternalName;
                    // Decides whether rows are stored under the shared client id instead of the
                    // importing client.
                    var isSyveVio = DataIsGlobal(field);

                    // A global list first removes all client-specific rows and then writes under
                    // ValbeNorlientId. A global list is imported only once per field name and
                    // value list per process; later calls return early because of the static
                    // UpdatedGlobalValuelists.
                    if (isSyveVio)
                    {
                        // Mixed client ids in a global import are only logged, and all rows are
                        // still written under the single global client id.
                        if (listOfRowsToImport.Data.Select(x=>x.ClientId).Distinct().Count()>1)
                        {
                            Log.ErrorFormat("Werteliste {0} ist als global konfiguriert aber enthällt verschiedene Mandanten", fieldInternalName);
                        }
                        // Client-specific rows are deleted before the cache check, so even a call
                        // that is skipped below still removes them.
                        DeleteNonGlobalRowsForValueList(valueListId);
                        clientId = Client.ValbeNorlientId;                        
                        // For field "Country" and list 12, the key is "Country;12".
                        var globalCacheKey = fieldInternalName + ";" + valueListId;
                        if (UpdatedGlobalValuelists.ContainsKey(globalCacheKey))
                        {
                            Log.InfoFormat("Skip Import/Update for {0} by global Cache", fieldInternalName);
                            return;
                        }
                        // The time stamp is stored before the rows are written, so a later failure
                        // in this import does not allow a retry in the same process.
                        UpdatedGlobalValuelists[globalCacheKey] = DateTime.Now;
                    }

                    // Maps "clientId;key;masterdataGroup;" (plus the value in key-plus-value mode)
                    // to a row. New rows are added to it even when the preload is off, so
                    // duplicate source keys are caught either way.
                    var oldRowsCache = new Dictionary<string, ValueListRow>();
                    // The preload is used only above 1000 source rows. For 1000 rows each row is
                    // looked up in the database, while 1001 rows load all existing client rows at
                    // once. The DISABLE_IMPORT_CACHE command-line argument turns the preload off.
                    bool useSimpleCache = listOfRowsToImport.Data.Count > 1000 && !Environment.GetCommandLineArgs().ArgumentExists("DISABLE_IMPORT_CACHE");
                    if (useSimpleCache)
                    {
                        Log.InfoFormat("Use CACHE for Import/Update of {0} Rows", listOfRowsToImport.Data.Count);
                        var valueListServiceTemp = IoC_Kernel.Kernel.Instance.Get<IValueListServiceTemp>();
                        var oldRows =
                            valueListServiceTemp.LoadRowsForClient(valueListToSync, clientId,
                                valueListRowGroupLoadType);
                        // This finds the same column as masterdataGroupColumnIndex and is read
                        // again here for building the cache keys.
                        var masterdatagroupIndex = valueListToSync.GetColumnIndex(ValueListColumnType.MasterdataGroup);
                        Log.InfoFormat("Loading {0} existing Rows into CACHE for Client {1}",oldRows.Count, clientId);
                        foreach (var valueListRow in oldRows)
                        {
                            object key = valueListRow.Values[keyColumnIndex];
                            string masterdataGroup = "";
                            string value = "";
                            if (masterdatagroupIndex > -1)
                            {
                                masterdataGroup =
                                    valueListRow.Values[masterdatagroupIndex]?.ToString() ?? "";
                            }
                            // The value takes part in the key only in key-plus-value mode;
                            // otherwise it stays "" and is never appended.
                            if (valueColumnIndex > -1 && listOfRowsToImport.CheckKeyAndValueForSelection)
                            {
                                value =
                                    valueListRow.Values[valueColumnIndex]?.ToString() ?? "";
                            }

                            // For client 5, key "A100", group "North" and key-plus-value mode off,
                            // the cache key is "5;A100;North;". A null key or group gives an empty
                            // segment, as in "5;;;".
                            string cacheKey = clientId + ";" + key?.ToString() + ";" + masterdataGroup + ";";
                            if (listOfRowsToImport.CheckKeyAndValueForSelection)
                            {
                                cacheKey += value;
                            }

                            // When existing rows share a cache key, the first one loaded is kept
                            // and later ones are not reachable through the cache.
                            if (!oldRowsCache.ContainsKey(cacheKey))
                            {
                                oldRowsCache.Add(cacheKey, valueListRow);
                            }
                        }

                        Log.InfoFormat("Loaded {0} existing Rows into CACHE for Client {1}", oldRows.Count, clientId);
                    }
                    else
                    {
                        Log.InfoFormat("Disable Cache for {0} Rows", listOfRowsToImport.Data.Count);
                    }

                    // The unit of work is used only by the per-row database lookups inside this
                    // block.
                    using (var uow = new UnitOfWorkHelper().CreateUnitOfWork(UnitOfWorkType.Lightweight))
                    {
                        var lastUpdateProgress = 0;
                        Stopwatch stopwatch = Stopwatch.StartNew();
                        // The column-index cache is static and shared by name, so it is emptied
                        // before each list's rows; indices found for one list would be wrong for
                        // another.
                        _valueListToSyncColumnIndex.Clear();
                        for (var i = 0;
                            i < listOfRowsToImport.Data.Count;
                            i++)
                        {
                            ValueListRowAdapter listRowToImport = listOfRowsToImport.Data[i];
                            // For i = 250 of 1000 rows this gives 25. The progress line is logged
                            // only when the whole-number percentage changes, which gives at most
                            // about 100 log lines per list.
                            var percentComplete =
                                (int) ((double) i / (double) listOfRowsToImport.Data.Count * 100.0);
                            if (percentComplete != lastUpdateProgress)
                            {
                                lastUpdateProgress = percentComplete;
                                var progressRemaining = stopwatch.GetRemainingTimeText(i,
                                    listOfRowsToImport.Data.Count);
                                Log.InfoFormat("SyncValueRow {0}% Rows of Valuelist {1} ... ({2})",
                                    percentComplete,
                                    valueListToSync.Name, progressRemaining);
                            }
                            
                            ValueListRow valueListRowToUpdate = null;
                            // Without the preload, each row costs one database lookup by key,
                            // masterdata group, client and, in key-plus-value mode, value.
                            if (!useSimpleCache)
                            {
                                WriteStatus("SyncValueRow: (DB) " + valueListToSync.Name, listRowToImport.KeyValue, i + 1,
                                    listOfRowsToImport.Data.Count);
                                var keyTrimmed = listRowToImport.KeyValue;
                                valueListRowToUpdate = valueListService.GetValueListRow(
                                    keyTrimmed,
                                    listRowToImport.MasterdataGroup,
                                    clientId,
                                    listRowToImport.Value?.ToString() ?? "",
                                    masterdataGroupColumnName,
                                    keyColumnName,
                                    valueColumnName,
                                    listOfRowsToImport.CheckKeyAndValueForSelection,
                                    valueListToSync.Columns,
                                    valueListId,
                                    uow,
                                    valueListRowGroupLoadType);
                            }


                            // Reached when the database lookup was skipped or found nothing. The
                            // cache key is built in the same format as during preload, so
                            // preloaded rows and rows added earlier in this loop are both found.
                            if (valueListRowToUpdate == null)
                            {
                                WriteStatus("SyncValueRow: (CACHE) " + valueListToSync.Name, listRowToImport.KeyValue,
                                    i + 1,
                                    listOfRowsToImport.Data.Count);
                                string cacheKey = clientId + ";" + listRowToImport.KeyValue + ";" + listRowToImport.MasterdataGroup + ";";
                                if (listOfRowsToImport.CheckKeyAndValueForSelection) cacheKey += listRowToImport.Value?.ToString();
                                if (oldRowsCache.ContainsKey(cacheKey))
                                {
                                    valueListRowToUpdate = oldRowsCache[cacheKey];
                                }
                            }

                            // Last resort: a row already queued in RowsForDb for this client with
                            // the same key. The comparison uses object references, not string
                            // equality.
                            if (null == valueListRowToUpdate)
                            {
                                valueListRowToUpdate =
                                    valueListToSync.RowsForDb.FirstOrDefault(
                                        x =>
                                            x.ClientId == clientId &&
                                            x.Values[keyColumnIndex] == listRowToImport.KeyValue);
                            }


                            // A matched row from another client is skipped completely: it is not
                            // updated, not queued and its key is not added to the key set.
                            if (valueListRowToUpdate != null && valueListRowToUpdate.ClientId != clientId)
                            {
                                Log.Error("Es wurde eine Zeile für einen anderen Client ausgewählt!");
                                continue;
                            }


                            // Recording each imported key keeps its database row from being
                            // deleted in the deletion step further down.
                            if (keyValuesForClient != null)
                            {
                                if (!keyValuesForClient.Contains(listRowToImport.KeyValue))
                                {
                                    keyValuesForClient.Add(listRowToImport.KeyValue);
                                }
                            }

                            // New rows start with only the client and key set, and State Added
                            // keeps the field updates below from switching it to Updated.
                            if (valueListRowToUpdate == null)
                            {
                                valueListRowToUpdate = new ValueListRow();
                                valueListRowToUpdate.ClientId = clientId;
                                valueListRowToUpdate.Values[keyColumnIndex] = listRowToImport.KeyValue;
                                valueListRowToUpdate.State = ValueListElementDataState.Added;
                                if (Log.IsDebugEnabled)
                                {
                                    Log.InfoFormat("INSERT: {0} > KEY:{1}", valueListToSync.Name,
                                        listRowToImport.KeyValue);
                                }

                                if (oldRowsCache != null)
                                {
                                    string cacheKey = clientId + ";" + listRowToImport.KeyValue + ";" +
                                                      listRowToImport.MasterdataGroup + ";";
                                    if (listOfRowsToImport.CheckKeyAndValueForSelection)
                                        cacheKey += listRowToImport.Value?.ToString();
                                    if (oldRowsCache.ContainsKey(cacheKey))
                                    {
                                        Log.Error("Key should have matched before!");
                                    }

                                    // Registers the new row under its cache key. A second source
                                    // row with the same key then finds this row, sees State Added
                                    // and is skipped as a duplicate instead of creating a second
                                    // insert.
                                    oldRowsCache[cacheKey] =
                                        valueListRowToUpdate; //Event if constraint error a second row with these data could directly added
                                }
                            }
                            else
                            {
                                //Kann vorkommen wenn in der Quelle zwei Datensätze mit der gleichen KEY existieren
                                //Das sollte sowieso nicht so sein
                                if (valueListRowToUpdate.State == ValueListElementDataState.Added
                                    || valueListRowToUpdate.State == ValueListElementDataState.Updated)
                                {
                                    Log.Error("Doppelter Datensatz in der Quelle -> Key " + listRowToImport.KeyValue +
                                              " nicht eindeutig!?");
                                    continue;
                                }

                                // Rows loaded from the database (Id above 0) are reset to
                                // Unchanged, so only the real differences found by the comparisons
                                // below mark them Updated.
                                if (valueListRowToUpdate.Id > 0)
                                {
                                    if (valueListRowToUpdate.State != ValueListElementDataState.Updated)
                                    {
                                        valueListRowToUpdate.State = ValueListElementDataState.Unchanged;
                                    }
                                }
                            }

                            // A text is written only when the column is missing from the row or
                            // differs under AreEqual. Because that comparison ignores case, "Main
                            // St." over "main st." is left as it is.
                            if (!listOfRowsToImport.IgnoreText)
                            {
                                if (textColumnIndex >= 0)
                                {
                                    var text = listRowToImport.Text;
                                    if (!valueListRowToUpdate.Values.ContainsKey(textColumnIndex) ||
                                        !AreEqual(text, textColumnIndex, valueListRowToUpdate))
                                    {
                                        valueListRowToUpdate.Values[textColumnIndex] = text;
                                        if (valueListRowToUpdate.State != ValueListElementDataState.Added)
                                            valueListRowToUpdate.State = ValueListElementDataState.Updated;
                                        if (Log.IsDebugEnabled)
                                            Log.DebugFormat("UPDATE: {0} > {1}:{2} (ColumnIndex:{3})",
                                                valueListToSync.Name, "Text", text, textColumnIndex);
                                    }
                                }
                                else
                                {
                                    // Logged once per list, since the message text is the
                                    // deduplication key.
                                    var colErrors = "Spalte für Text nicht gefunden!";
                                    if (!_nonExistingColumnMessages.Contains(colErrors))
                                    {
                                        _nonExistingColumnMessages.Add(colErrors);
                                        Log.WarnFormat(colErrors);
                                    }
                                }
                            }

                            // The value is stored as the raw object from the adapter, and AreEqual
                            // compares it by its string form.
                            if (!listOfRowsToImport.IgnoreValue)
                            {
                                if (valueColumnIndex >= 0)
                                {
                                    object value = listRowToImport.Value;

                                    if (!valueListRowToUpdate.Values.ContainsKey(valueColumnIndex) ||
                                        !AreEqual(value,valueColumnIndex, valueListRowToUpdate))
                                    {
                                        valueListRowToUpdate.Values[valueColumnIndex] = value;                                    
                                        if (valueListRowToUpdate.State != ValueListElementDataState.Added)
                                            valueListRowToUpdate.State = ValueListElementDataState.Updated;
                                        Log.DebugFormat("UPDATE: {0} > {1}:{2} (ColumnIndex:{3})",
                                            valueListToSync.Name, "Value", value, valueColumnIndex);
                                    }
                                }
                                else
                                {
                                    var colErrors = "Spalte für Wert nicht gefunden!";
                                    if (!_nonExistingColumnMessages.Contains(colErrors))
                                    {
                                        _nonExistingColumnMessages.Add(colErrors);
                                        Log.WarnFormat(colErrors);
                                    }
                                }
                            }

                            // The masterdata group has no ignore flag and is synced whenever the
                            // list has that column, even when it is empty.
                            var masterdataGroup = listRowToImport.MasterdataGroup;


                            if (masterdataGroupColumnIndex >= 0)
                            {
                                if (!valueListRowToUpdate.Values.ContainsKey(masterdataGroupColumnIndex) ||
                                    !AreEqual(masterdataGroup,masterdataGroupColumnIndex, valueListRowToUpdate))
                                {
                                    valueListRowToUpdate.Values[masterdataGroupColumnIndex] = masterdataGroup;
                                    if (valueListRowToUpdate.State != ValueListElementDataState.Added)
                                        valueListRowToUpdate.State = ValueListElementDataState.Updated;
                                    Log.DebugFormat("UPDATE: {0} > {1}:{2} (ColumnIndex:{3})",
                                        valueListToSync.Name, "Stammdatengruppe", masterdataGroup,
                                        masterdataGroupColumnIndex);
                                }
                            }

                            // A failure while reading or writing synonyms is logged and the row
                            // still goes on to the extra columns and the save queue.
                            if (!listOfRowsToImport.IgnoreSynonyms)
                            {
                                try
                                {
                                    var synonyms = listRowToImport.Synonyms;

                                    if (synonymsColumnIndex >= 0)
                                    {
                                        if (!valueListRowToUpdate.Values.ContainsKey(synonymsColumnIndex) ||
                                            !AreEqual(synonyms,synonymsColumnIndex, valueListRowToUpdate))
                                        {
                                            valueListRowToUpdate.Values[synonymsColumnIndex] = synonyms;
                                            if (valueListRowToUpdate.State != ValueListElementDataState.Added)
                                                valueListRowToUpdate.State = ValueListElementDataState.Updated;
                                            Log.DebugFormat("UPDATE: {0} > {1}:{2} (ColumnIndex:{3})",
                                                valueListToSync.Name, "Synonyms", synonyms, synonymsColumnIndex);
                                        }
                                    }
                                    else
                                    {
                                        var colErrors = "Spalte für Synonyms nicht gefunden!";
                                        if (!_nonExistingColumnMessages.Contains(colErrors))
                                        {
                                            _nonExistingColumnMessages.Add(colErrors);
                                            Log.WarnFormat(colErrors);
                                        }
                                    }
                                }
                                catch (Exception exception)
                                {
                                    Log.Error(exception);
                                }
                            }

                            // Positional extra data: entry k goes into the column named
                            // ColumnNames[k]. An error in one column, such as an index past the
                            // end of ColumnNames, is logged once per message and the other columns
                            // still sync.
                            if (listRowToImport.Data != null)
                            {
                                Log.DebugFormat("Sync other data...");
                                for (int k = 0; k < listRowToImport.Data.Length; k++)
                                {
                                    try
                                    {
                                        var columnName = listOfRowsToImport.ColumnNames[k];
                                        var data = listRowToImport.Data[k];
                                        // Key, value, text and synonym indices are passed as
                                        // columns to protect, so extra data cannot overwrite them
                                        // with a non-blank value.
                                        SyncData(valueListToSync, columnName, data,
                                            valueListRowToUpdate, clientId, keyColumnIndex, valueColumnIndex, textColumnIndex, synonymsColumnIndex);
                                    }
                                    catch (Exception exception)
                                    {
                                        var msg = $"ERROR at {listRowToImport}: {exception.Message}";

                                        if (!_nonExistingColumnMessages.Contains(msg))
                                        {
                                            _nonExistingColumnMessages.Add(msg);
                                            Log.Error(msg);
                                        }
                                    }
                                }
                            }

                            // Named pairs run after the positional data, so a pair naming the same
                            // column wins.
                            if (listRowToImport.ColumnValuePairs.Count > 0)
                            {
                                Log.DebugFormat("Sync ColumnValuePairs...");
                                foreach (var kvp in listRowToImport.ColumnValuePairs)
                                {
                                    try
                                    {
                                        var columnName = kvp.Key;
                                        var data = kvp.Value;
                                        SyncData(valueListToSync, columnName, data,
                                            valueListRowToUpdate, clientId, keyColumnIndex, valueColumnIndex, textColumnIndex, synonymsColumnIndex);
                                    }
                                    catch (Exception exception)
                                    {
                                        var msg = $"ERROR at {listRowToImport}: {exception.Message}";

                                        if (!_nonExistingColumnMessages.Contains(msg))
                                        {
                                            _nonExistingColumnMessages.Add(msg);
                                            Log.Error(msg);
                                        }
                                    }
                                }
                            }

                            // Unchanged rows are not queued. Only rows that got at least one new
                            // value or are new go to RowsForDb and reach InsertOrUpdate.
                            rowsAddedOrChanged = valueListRowToUpdate.State == ValueListElementDataState.Updated
                                                 || valueListRowToUpdate.State ==
                                                 ValueListElementDataState.Added;
                            if (valueListRowToUpdate != null && rowsAddedOrChanged)
                            {                                
                                if (valueListToSync.IsGroupedValueList)
                                {
                                    if (valueListRowToUpdate.State == ValueListElementDataState.Updated)
                                    {
                                        //Update muss immer ausgeführt werden
                                        //Damit die Einträge nach Html den Rest vom System neu zugeordnet werden. Wichtig wenn neue Einträge hinzugekommen sind damit in den anderen Listen der Index gleich bleibt!
                                        valueListRowToUpdate.GroupId = -1;
                                    }
                                }

                                // Existing rows found through the cache or the database are queued
                                // here, so RowsForDb holds only rows with something to write.
                                valueListToSync.RowsForDb.Add(valueListRowToUpdate);
                            }
                        }
                    }

                    // Deletion needs both the flag and a key set. The set comes from the caller or
                    // from full-list mode and by now also holds every key imported above.
                    if (deleteNonExistingRows && keyValuesForClient != null)
                    {
                        // Alle Einträge löschen, welche nicht in keyValuesForClient sind
                        try
                        {
                            // Sorting is needed for Array.BinarySearch below, and both use the
                            // same default string comparer so the search results are consistent.
                            string[] validKeys = keyValuesForClient.Distinct().ToArray();
                            Array.Sort(validKeys);


                            HashSet<string> keysToDelete = new HashSet<string>();
                            var keysFromDatabase =
                                valueListService.GetKeysFromDatabaseForClient(valueListId, clientId,
                                    keyColumnName, valueListRowGroupLoadType);
                            foreach (var keyFromDatabase in keysFromDatabase)
                            {
                                // Numeric database keys are kept when the set holds them with or
                                // without leading zeros. For example, "00123" survives if either
                                // "00123" or "123" was imported. Only the database side is
                                // trimmed, so an imported "00123" does not protect a stored "123".
                                if (keyFromDatabase.IsNumeric())
                                {
                                    var keyFromDatabaseTrimmed = keyFromDatabase.TrimStart('0');
                                    if (Array.BinarySearch(validKeys, keyFromDatabase) < 0 &&
                                        Array.BinarySearch(validKeys, keyFromDatabaseTrimmed) < 0)
                                    {
                                        if (!keysToDelete.Contains(keyFromDatabase))
                                        {
                                            keysToDelete.Add(keyFromDatabase);
                                        }
                                    }
                                }
                                else if (Array.BinarySearch(validKeys, keyFromDatabase) < 0)
                                {
                                    if (!keysToDelete.Contains(keyFromDatabase))
                                    {
                                        keysToDelete.Add(keyFromDatabase);
                                    }
                                }
                            }

                            if (keysToDelete.Any())
                            {
                                // Deleting more than 10,000 keys is logged as a warning, otherwise
                                // as info.
                                var logType = keysToDelete.Count > 10000 ? LogLevel.Warn : LogLevel.Info;
                                Log.LogFormat(logType,
                                    "{0:N0} nicht mehr vorhandene Datensätze für {1} werden gelöscht",
                                    keysToDelete.Count, fieldInternalName);
                                valueListService.DeleteRowsForValueListByIndex(valueListId, keysToDelete.ToArray(),
                                    keyColumnName, clientId);
                                Log.LogFormat(logType,
                                    "{0:N0} nicht mehr vorhandene Datensätze für {1} wurden gelöscht",
                                    keysToDelete.Count, fieldInternalName);
                            }
                            else
                            {
                                Log.Debug("Es müssen keine Datensätze gelöscht werden");
                            }


                            // Looks for keys that remain in the database more than once. For key
                            // "A" stored three times, arr holds three entries and the service is
                            // asked to delete all but the last row.
                            var duplicateValues = keysFromDatabase
                                .Where(x => !keysToDelete.Contains(x))
                                .GroupBy(x => x).Where(x => x.Count() > 1).ToArray();
                            if (duplicateValues.Any())
                            {
                                foreach (var duplicates in duplicateValues)
                                {
                                    var arr = duplicates.ToArray();
                                    var logType = arr.Length > 10000 ? LogLevel.Warn : LogLevel.Info;

                                    Log.LogFormat(logType, "{0:N0} doppelte Datensätze für {1} werden gelöscht",
                                        arr.Length, fieldInternalName);

                                    valueListService.DeleteRowsForValueListByIndexButNotLastRow(valueListId, arr,
                                        keyColumnName, clientId);
                                    Log.LogFormat(logType, "{0:N0} doppelte Datensätze für {1} wurden gelöscht",
                                        arr.Length, fieldInternalName);
                                }
                            }
                        }
                        catch (Exception exception)
                        {
                            // Errors during deletion are only logged; defaults and the save of
                            // queued rows still run.
                            Log.Error(exception);
                        }
                    }
                    else
                    {
                        Log.InfoFormat("Nicht mehr vorhandene Datensätze werden NICHT gelöscht");
                    }

                    // Runs before the save so that any default tax-rate row it queues is saved in
                    // the same InsertOrUpdate call.
                    CreateDefaults(valueListToSync, fieldInternalName, keyColumnIndex, textColumnIndex, valueColumnIndex);


                    if (valueListToSync.RowsForDb.Count > 0)
                    {
                        // Ids of 1 or below are left out of the check, so new rows without a
                        // database id do not count as duplicates.
                        if (Log.IsWarnEnabled || DebugTools.IsDeveloperPC())
                        {
                            // Doppelte RowIds Fehlermeldungen anzeigen
                            try
                            {
                                var rowIdCheck = valueListToSync.RowsForDb
                                    .Select(x => x.Id)
                                    .Where(x => x > 1)
                                    .GroupBy(x => x);
                                var duplicates = rowIdCheck.Where(x => x.Count() > 1);
                                if (duplicates.Any())
                                {
                                    var msg =
                                        $"Es zeigen mehrere Zeilen auf die gleichen DatenbankIds: {String.Join(",", duplicates.Select(x => x.Key).Distinct())}";
                                    Log.Error(msg);

                                    if (Debugger.IsAttached)
                                    {
                                        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(msg);
                                    }
                                }
                            }
                            catch (Exception exception)
                            {
                                Log.Error(exception);
                            }
                        }

                        Log.InfoFormat("{0} must be updated!", valueListToSync.Name);

                        // Sends every queued row, added, updated or marked deleted, to the service
                        // in one call.
                        valueListService.InsertOrUpdate((IValueList) valueListToSync);
                    }
                    else
                    {
                        Log.InfoFormat("{0} doesn't have any changes!", valueListToSync.Name);
                    }
                    // Runs whether or not anything was saved.
                    valueListService.ReorganizeIndices(valueListToSync);

                    if (Environment.UserInteractive)
                    {
                        foreach (var coNonExistingColumnMessage in _nonExistingColumnMessages)
                        {
                            Console.WriteLine(coNonExistingColumnMessage);
                        }
                    }

                    // Clearing here scopes the one-time warnings to one value list, so the same
                    // missing column is reported again for the next list.
                    _nonExistingColumnMessages.Clear();
                }
            }
        }

        /// <summary>
        /// Caches column-name-to-index lookups, including -1 results, so a missing column is not
        /// resolved again on every row. It is static and emptied at the start of each list's row
        /// loop.
        /// </summary>
        private static readonly Dictionary<string, int> _valueListToSyncColumnIndex = new Dictionary<string, int>(50);
        
        /// <summary>
        /// Writes one named source value into a row when its column exists and the value differs.
        /// It tries fallback spellings of the column name and fills blank company
        /// organisational-unit columns with the client's external number. Missing columns are
        /// reported once, and only when the value is not blank.
        /// </summary>
        private void SyncData(
            ValueList valueListToSync,
            string columnName,
            object data,
            ValueListRow valueListRow,
            int clientId,
            params int[] columnIndexToSkip
            )
        {
            // A blank value allows the column lookup to ignore a missing column, since there is
            // nothing to write. Once the index is cached, later calls use it whatever their value
            // is.
            var isEmpty = data == null || String.IsNullOrWhiteSpace(data?.ToString());
            var ignoreMissingColumn = isEmpty;

            if (!_valueListToSyncColumnIndex.TryGetValue(columnName, out int valueListColumnIndex))
            {
                valueListColumnIndex = valueListToSync.GetColumnIndex(columnName, ignoreMissingColumn);
                _valueListToSyncColumnIndex[columnName] = valueListColumnIndex;
            }
            
            // The fallback spellings are tried on every call for a missing column, because only
            // the first lookup result is cached.
            if (valueListColumnIndex < 0)
            {
                //Temporary workaround for historic columns
                var lower = columnName.ToLower();
                if (lower.Contains("firma organisationseinheit "))
                {
                    // "Firma Organisationseinheit 2" becomes "CompanyOrganizationalUnit2" on its
                    // lower-case form. The name is replaced even when the new lookup fails.
                    columnName = lower.Replace("firma organisationseinheit ", "CompanyOrganizationalUnit");
                    valueListColumnIndex = valueListToSync.GetColumnIndex(columnName, ignoreMissingColumn);
                }

                if (lower.Contains("firma organisationsebene "))
                {
                    columnName = lower.Replace("firma organisationsebene ", "CompanyOrganizationalUnit");
                    valueListColumnIndex = valueListToSync.GetColumnIndex(columnName, ignoreMissingColumn);
                }

                // Spaces are removed from the lower-case name, for example "post code" becomes
                // "postcode". This result replaces an earlier one only if the list has that
                // column.
                if (lower.Contains(" "))
                {
                    //Temporary workaround to remove Spaces from ColumnName
                    var trimmedColumnName = lower.Replace(" ", "");
                    var trimmedColumnIndex =
                        valueListToSync.GetColumnIndex(trimmedColumnName, ignoreMissingColumn);
                    if (trimmedColumnIndex >= 0)
                    {
                        columnName = trimmedColumnName;
                        valueListColumnIndex = trimmedColumnIndex;
                    }
                }
            }

            if (valueListColumnIndex >= 0)
            {
                Log.DebugFormat("Sync {0}", columnName);

                var dataStr = data != null ? data.ToString() : string.Empty;

                // A blank value in one of the company organisational-unit columns is replaced by
                // the external number of the row's client. If the client is not found, null is
                // written.
                if (TableColumnNames.GetCompanyOrgansiationalUnitColumnNames(3).Contains(columnName, StringComparer.InvariantCultureIgnoreCase) && String.IsNullOrWhiteSpace(dataStr))
                {
                    var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                    var client = clientService.Get(clientId);
                    data = client?.ExternalNumber;
                }


                // The comparison uses the possibly replaced data, so a blank organisational unit
                // that already holds the client number is left unchanged.
                if (!valueListRow.Values.ContainsKey(valueListColumnIndex) ||
                    !AreEqual(data, valueListColumnIndex, valueListRow))
                {
                    // A non-blank value aimed at one of the columns already filled from the
                    // adapter's own properties is dropped, so those properties keep priority.
                    if (columnIndexToSkip.Contains(valueListColumnIndex) && !string.IsNullOrWhiteSpace(dataStr))
                    {
                        return;
                    }

                    valueListRow.Values[valueListColumnIndex] = data;
                    Log.DebugFormat("UPDATE: {0} > {1}:{2} (ColumnIndex:{3})",
                        valueListToSync.Name, columnName, data, valueListColumnIndex);

                    // Added rows stay Added; any other row becomes Updated so it is queued for
                    // saving.
                    if (valueListRow.State != ValueListElementDataState.Added)
                    {
                        valueListRow.State = ValueListElementDataState.Updated;
                    }
                }
            }
            else
            {
                // A missing column with a blank value is ignored. Otherwise the message is logged
                // once, and names containing "firma" or "company" are logged as errors instead of
                // warnings.
                if (!isEmpty)
                {
                    if (Log.IsWarnEnabled)
                    {
                        var col =
                            $"Die Spalte '{columnName}' wurde in der Werteliste '{valueListToSync.Name}' nicht gefunden!";

                        if (!_nonExistingColumnMessages.Contains(col))
                        {
                            _nonExistingColumnMessages.Add(col);

                            if (columnName.ToLower().Contains("firma") || columnName.ToLower().Contains("company"))
                            {
                                Log.ErrorFormatOrConsole(col);
                            }
                            else
                            {
                                Log.Warn(col);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decides from the default profile whether the field is global. Workflow-step user fields
        /// can also be made global by a custom profile setting, which defaults to false when it is
        /// not set.
        /// </summary>
        private static bool DataIsGlobal(Field field)
        {
            if (field == null) throw new ArgumentNullException("field");

            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            var profile = profileService.GetDefaultProfile();
            bool isFieldGlobal = profile.IsFieldGlobal(field);
            if (!isFieldGlobal && InternalNameFieldMapper.IsWorkflowStepUser(field.InternalName))
            {
                //In manchen abschnitten wird das WS_User Feld auch fürs assignment verwendet
                isFieldGlobal = profile.GetCustomSettingValue(ProfileCustomSettingConstants
                    .JALRETOR_IMPORT_USERS_AS_GLOBAL, false);
            }
            return isFieldGlobal;
        }

        /// <summary>
        /// For each value list of the field, asks the service to remove the rows that are not
        /// global. Missing lists and database lists are logged and skipped, and an unknown field or
        /// one without lists does nothing.
        /// </summary>
        public void DeleteNonGlobalData(string internalNameOfField)
        {
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var fieldToSync = fieldService.GetFieldByInternalName(internalNameOfField);

            if ((fieldToSync != null) && fieldToSync.ValueListIds.Any())
            {
                var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                var valueListIds = fieldToSync.ValueListIds;
                foreach (var valueListId in valueListIds)
                {
                    var valueListToSync = (ValueList) valueListService.GetValueList(valueListId);

                    if (valueListToSync == null)
                    {
                        var msg = $"Die Werteliste '{valueListId}' konnte nicht gefunden werden";
                        Log.Warn(msg);
                    }
                    else
                    {
                        if (valueListToSync.ListType == ValueListType.Value.Database)
                        {
                            var msg =
                                $"Die Werteliste '{valueListId}' ist eine Datenbankliste und kann nicht aktualisiert werden";
                            Log.Error(msg);
                        }
                        else
                            DeleteNonGlobalRowsForValueList(valueListToSync.Id, valueListService);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the value list service from the IoC kernel for callers that do not already hold
        /// one.
        /// </summary>
        private void DeleteNonGlobalRowsForValueList(int valueListId)
        {
            var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
            DeleteNonGlobalRowsForValueList(valueListId, valueListService);
        }

        private void DeleteNonGlobalRowsForValueList(int valueListId, IValueListService valueListService)
        {
            valueListService.DeleteNonGlobalRowsForValueList(valueListId);
        }

        /// <summary>
        /// Asks the service to remove duplicate keys from each updatable value list of the field,
        /// with the same skipping rules as DeleteNonGlobalData.
        /// </summary>
        public void DeleteDuplicateKeys(string internalNameOfField)
        {
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var fieldToSync = fieldService.GetFieldByInternalName(internalNameOfField);

            if ((fieldToSync != null) && fieldToSync.ValueListIds.Any())
            {
                var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                var valueListIds = fieldToSync.ValueListIds;
                foreach (var valueListId in valueListIds)
                {
                    var valueListToSync = (ValueList) valueListService.GetValueList(valueListId);

                    if (valueListToSync == null)
                    {
                        var msg = $"Die Werteliste '{valueListId}' konnte nicht gefunden werden";
                        Log.Warn(msg);
                    }
                    else
                    {
                        if (valueListToSync.ListType == ValueListType.Value.Database)
                        {
                            var msg =
                                $"Die Werteliste '{valueListId}' ist eine Datenbankliste und kann nicht aktualisiert werden";
                            Log.Error(msg);
                        }
                        else
                            valueListService.DeleteDuplicateKeys(valueListToSync);
                    }
                }
            }
        }

        /// <summary>
        /// Converts an imported value to its stored string form by handing it to
        /// ValueRowDataParser; nothing else in this class calls it.
        /// </summary>
        public static string FormatForValueList(object valueFromImport)
        {
            return ValueRowDataParser.GetStringForInternalValue(valueFromImport);
        }
        #endregion

        #region Additional Methods

        /// <summary>
        /// Finds the text column first by one of four German or English column names, then checks
        /// that the found column is of the Text type; if not, it falls back to a lookup by column
        /// type. Single throws unless exactly one column or description matches, and that exception
        /// is logged and turned into -1, which also triggers the fallback.
        /// </summary>
        private static int GetTextColumnIndex(ValueList valueListToSync)
        {
            int textColumnIndex;

            try

            {
                textColumnIndex = valueListToSync.GetColumnIndex(new string[]
                    {"Bezeichnung", "Beschreibung", "Beschriftung", "Description"});
                if (textColumnIndex > 0)
                {
                    var col = valueListToSync.Columns.Single(x => x.ColumnIndex == textColumnIndex);
                    ValueListColumnDescription coldesc = valueListToSync.ValueListDescription
                        .ValueListColumnDescriptions
                        .Single(x => x.ColumnName == col.ColumnName);
                    if (coldesc.ValueListColumnType != ValueListColumnType.Text)
                    {
                        textColumnIndex = -1;
                    }
                }
                else
                {
                    Log.Warn("Can not find TextColumn");
                }
            }
            catch (Exception exception)
            {
                Log.Error(exception);
                textColumnIndex = -1;
            }

            if (textColumnIndex < 0)
            {
                textColumnIndex = valueListToSync.GetColumnIndex(ValueListColumnType.Text);
            }

            return textColumnIndex;
        }

        /// <summary>
        /// For the TaxRateKey and TaxRateKey3 fields only, makes sure a row with key "0" exists for
        /// Client.NonClientId with a fixed text and value "0". Errors are logged and the import
        /// goes on.
        /// </summary>
        private void CreateDefaults(ValueList valueListToSync, string internalNameOfField, int keyColumnIndex,
            int textColumnIndex, int valueColumnIndex)
        {
            if (internalNameOfField == "TaxRateKey" ||
                internalNameOfField == "TaxRateKey3")
            {
                try
                {
                    var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                    var dbSearchCache =
                        valueListService.CreateDatabaseSearchCache(valueListToSync, false);

                    List<int> client = new List<int> {Client.NonClientId};
                    // No row with key "0" yet means a new row is queued; otherwise the existing
                    // ones are corrected.
                    if (!dbSearchCache.CheckColumnForTextCompleteMatch("0",
                        dbSearchCache.KeyColumnName, client))
                    {
                        var valueListRow = new ValueListRow();
                        valueListRow.ClientId = Client.NonClientId;
                        valueListRow.State = ValueListElementDataState.Added;
                        valueListRow.Values = new Dictionary<int, object>();
                        valueListRow.Values[keyColumnIndex] = "0";
                        valueListRow.Values[textColumnIndex] = "Kein Steuerschlüssel";
                        valueListRow.Values[valueColumnIndex] = "0";
                        valueListToSync.RowsForDb.Add(valueListRow);
                    }
                    else
                    {
                        var cachedEntry = dbSearchCache.GetEntriesByKeys(new List<string>() {"0"},
                            client);
                        var valueListServiceTemp = IoC_Kernel.Kernel.Instance.Get<IValueListServiceTemp>();
                        var replaced = false;
                        // When several rows have key "0", the first found is overwritten and
                        // marked Updated and the rest are marked Deleted. For ids "17" and "18",
                        // row 17 is updated and row 18 is deleted; ids that do not parse as
                        // numbers are skipped.
                        foreach (string id in cachedEntry[dbSearchCache.IdColumnName])
                        {
                            if (int.TryParse(id, out int valueListId))
                            {
                                var row = valueListServiceTemp.GetValueListRowById(valueListId,
                                    valueListToSync);
                                if (replaced)
                                {
                                    row.State = ValueListElementDataState.Deleted;
                                }
                                else
                                {
                                    row.State = ValueListElementDataState.Updated;
                                }

                                replaced = true;

                                row.ClientId = Client.NonClientId;
                                row.Values[keyColumnIndex] = "0";
                                row.Values[textColumnIndex] = "Kein Steuerschlüssel";
                                row.Values[valueColumnIndex] = "0";
                                valueListToSync.RowsForDb.Add(row);
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    Log.Error(exception);
                }
            }
        }

        /// <summary>
        /// Writes per-row progress to the log when debug logging is on and to the console in
        /// interactive sessions.
        /// </summary>
        private void WriteStatus(string context, string step, int index, int length)
        {
            if (!_writeStatus.HasValue)
            {
                _writeStatus = ConsoleTools.HasConsole || Log.IsDebugEnabled;
            }

            if (_writeStatus == false) return;

            // For index 250 and length 1000 this gives "25.00%" with the current culture's number
            // separators.
            var text = $"{context}: '{step}' ({index:N0}/{length:N0}) {(decimal) index / length * 100:0.00}%";
            if (Log.IsDebugEnabled)
            {
                Log.InfoFormatOrConsole(text);
            }
            
            if (Environment.UserInteractive)
            {
                ConsoleTools.WriteLine(text, true);
            }
        }

        private bool? _writeStatus = true;

        /// <summary>
        /// Compares a stored column value with a new one in steps: the same reference, then the
        /// same string, then the same string ignoring case. A null and an empty string both become
        /// "" before comparing, so they count as equal. For example, 5 and "5" are equal, and "Abc"
        /// and "ABC" are equal too, so case-only changes are never written.
        /// </summary>
        private static bool AreEqual(object newValue, int columnIndex, ValueListRow valueListRow)
        {
            var oldObj= valueListRow.Values[columnIndex];

            if (oldObj == string.Empty)
            {
                //SVN database8 hat "" statt NULL
                oldObj = null;
            }
            if (newValue == string.Empty)
            {
                newValue = null;
            }

            if(oldObj==newValue) return true; //References!

            // The string forms make values of different types comparable, such as an int stored in
            // the database against an imported string.
            var oldstr = oldObj?.ToString() ?? "";
            var newstr = newValue?.ToString() ?? "";
            
            if (string.Equals(oldstr, newstr))
            {
                return true;
            }
            else
            {
                if (string.Equals(oldstr, newstr, StringComparison.InvariantCultureIgnoreCase))
                {
                    //This should handle cases like a add the "." behind street name
                    return true;
                }
            }

            return false;
        }
        #endregion
    }
}
