/*
 * Pulls one client's master data from a remote repository and writes it into value lists through
 * the value-list updater: cost-object attributes, job references, job positions, jobs, articles
 * and payment conditions. Each import follows the same path. It checks that the field is enabled,
 * reads the last run time from the data sync history, and fetches rows changed since then. It then
 * narrows the rows by the second and third organizational-unit filters, optionally keeps only rows
 * with new keys, syncs, and stores a new run time. The run time is stored only after a sync
 * completes, and errors become report entries instead of being rethrown.
 */
namespace valreza.ImportExport.Import
{
    using valreza.AF.Common.IoC_Kernel;
    using valreza.ImportExport.RemoteObjectRepository;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Domain.Entities.Addresses.Clients;
    using valreza.Learning.Domain.Entities.Profiles;
    using valreza.Learning.Domain.Entities.Recognition.ValueLists;
    using valreza.Learning.Domain.ValueObjects.Addresses;
    using valreza.Learning.Domain.ValueObjects.CommonDataExchange;
    using Ninject;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;
    using Field = valreza.Learning.Domain.Entities.Recognition.Field;
    using ProfileCustomSettingConstants = valreza.CaptureThis.Common.Profiles.ProfileCustomSettingConstants;

    public abstract partial class MasterDataSyncFromDataTableRepositoryBase : MasterDataSyncBase
    {
        // Imports

        private void ImportAccountingAttribute(CommonDataExchangeReport report, Client client, IRemoteObjectRepository remoteObjectRepository, Profile profile, string coe2Key, string internalNameOfField, string dataSourceName, string dataToSync)
        {
            // Any failure in here, including the required-column check, becomes an error entry in
            // the report, and the sync history keeps its old last run.
            try
            {
                // Both the second-level (CO2) and the field-level (CO1) settings for "CostObject"
                // must be enabled; if either is off, the import ends without any report entry.
                CheckCoe2GlobalField("CostObject", profile, out var isCoe2Global, out var isCoe2Enabled); //CO2
                if (!isCoe2Enabled)
                {
                    return;
                }
                // isGlobal from this check drives the fetch, the key lookup and the third-unit
                // filter, while isCoe2Global is used only for the second-unit filter.
                CheckGlobalField("CostObject", profile, out var isGlobal, out var isFieldEnabled); //CO1
                if (!isFieldEnabled)
                {
                    return;
                }
                var dataSyncHistoryService = IoC_Kernel.Kernel.Instance.Get<IDataSyncHistoryService>();

                // Import new Costing data
                var lastRun = dataSyncHistoryService.GetLastRun(client.Id, dataToSync);
                // Taken before the fetch and, unlike the other imports here, never replaced by a
                // change time from the table, so this moment is what SetSuccessfulRun stores
                // below.
                var lastSuccessfulRun = System.DateTime.Now;
                // A null table, whether returned here or left by the filters, skips the sync, the
                // report entry and the history update, so the next run starts from the same
                // lastRun.
                var costingDataTable = remoteObjectRepository.GetData(dataSourceName, client.ExternalNumber, lastRun, isGlobal);
                costingDataTable = FilterByCompanyOrganizationalUnit2(coe2Key, costingDataTable, isCoe2Global);
                costingDataTable = FilterByCompanyOrganizationalUnit3(client, costingDataTable, isGlobal);

                if (costingDataTable != null)
                {
                    // The same column name feeds the required-column check and the existing-key
                    // lookup, so both refer to one key column.
                    const string keyColumnPostfixKuerzel = "Schlüssel";
                    DataTableColumnCheck.CheckForRequiredColumns(costingDataTable, new[] { keyColumnPostfixKuerzel });

                    var costingDataExistingKeys = remoteObjectRepository.GetKeysForClient(dataSourceName, client.ExternalNumber, isGlobal, keyColumnPostfixKuerzel);

                    // Unlike the job imports, no delete flag and no new-entry filter are used
                    // here; the full filtered table is synced.
                    CreateValueListUpdater(profile).SyncRowData(report, costingDataTable, internalNameOfField, client, !CheckCreatedAndUpdated, costingDataExistingKeys);
                    // The count is taken after both unit filters; with the N0 format, 1234 rows
                    // print as "1,234" under an English culture.
                    report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, string.Format("{0:N0} Kontierungsmerkmale ({1}) importiert", costingDataTable.Rows.Count, internalNameOfField), ReportEntryType.Info));

                    // Reached only after the sync and the report entry succeed; an exception
                    // earlier leaves the previous last run in place.
                    dataSyncHistoryService.SetSuccessfulRun(client.Id, dataToSync, lastSuccessfulRun);
                }
            }
            catch (Exception e)
            {
                Log.ErrorFormat($"Error at Import of {dataSourceName}: {e}");
                report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, e.Message, ReportEntryType.Error, e));
            }
        }

        /// <summary>
        /// Import data from the Auftragsreferenzen related data tables. Data is written into user defined database columns with the names:
        /// </summary>
        /// <remarks>
        /// - Auftragsreferenz 1
        /// - Auftragsreferenz 2
        /// - Auftragsreferenz 3 
        /// - Hauptauftragsnummer 1 
        /// - Hauptauftragsnummer 2 
        /// - Hauptauftragsnummer 3
        /// </remarks>
        private void ImportAuftragsreferenzen(CommonDataExchangeReport report, Client client, IRemoteObjectRepository remoteObjectRepository,
            Profile profile, DataToSyncList dataToSync, string col2Key)
        {
            var dataSyncHistoryService = IoC_Kernel.Kernel.Instance.Get<IDataSyncHistoryService>();
            // "Auftragsreferenzen" in the sync list selects all six reference fields; otherwise
            // only the individually named ones are imported.
            var importAllReferences = dataToSync.Contains("Auftragsreferenzen");

            // If none of the seven names is requested, the method does nothing and adds no report
            // entry.
            if (importAllReferences || dataToSync.Contains("Auftragsreferenz1") || dataToSync.Contains("Auftragsreferenz2") || dataToSync.Contains("Auftragsreferenz3") || dataToSync.Contains("Hauptauftragsnummer1") || dataToSync.Contains("Hauptauftragsnummer2") || dataToSync.Contains("Hauptauftragsnummer3"))
            {
                try
                {
                    // Maps internal field names to the display names that serve as source column
                    // names, e.g. "JobReference1" to "Auftragsreferenz 1".
                    var referencesToSync = GetReferencesToSync(dataToSync, importAllReferences);
                    var valueListUpdater = CreateValueListUpdater(profile);
                    // Set once any single reference has synced, so the summary entry appears even
                    // if other references failed.
                    var successfullyUpdated = false;

                    // The setting means "do not delete" and defaults to false, so by default the
                    // updater is told to delete missing rows; a client-specific value can override
                    // the global one.
                    var deleteNonExistent = !profile.GetCustomSettingValueByArgumentOrForClientOrGlobal(ProfileCustomSettingConstants.MasterDataSync_DoNotDeleteNonExistingJobData, false, client.ExternalNumber);
                    // Defaults to true when the profile has no value for this setting.
                    var useJobNumberIfReferenceIsMissing = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.MasterDataSync_UseJobNumberIfJobReferencesAreMissing, true);

                    foreach (var referenceNo in referencesToSync)
                    {
                        var referenceNoInternalName = referenceNo.Key;
                        var referenceNoDisplayName = referenceNo.Value;

                        // Each reference has its own enabled and global flags and its own history
                        // entry, so a disabled reference is skipped without affecting the others.
                        CheckGlobalField(referenceNoInternalName, profile, out var isReferenceGlobal, out var isReferenceEnabled);
                        if (!isReferenceEnabled)
                        {
                            continue;
                        }

                        var lastRun = dataSyncHistoryService.GetLastRun(client.Id, referenceNoInternalName);
                        var lastSuccessfulRun = DateTime.Now;
                        DateTime? maxLastChangedTime = null;
                        var jobReferencesSource = TableViewOrFileNames.AUFTRAGSREFERENZEN;

                        // If the reference table yields null and the fallback is on, the job table
                        // is read instead; jobReferencesSource records which one was used so the
                        // key lookup below reads the same source.
                        var jobReferences = remoteObjectRepository.GetData(TableViewOrFileNames.AUFTRAGSREFERENZEN, client.ExternalNumber, lastRun, isReferenceGlobal, ref maxLastChangedTime);
                        if (useJobNumberIfReferenceIsMissing && jobReferences == null)
                        {
                            // Checks if the jobData contains reference data and ignores the normal reference table
                            jobReferences = remoteObjectRepository.GetData(TableViewOrFileNames.AUFTRÄGE, client.ExternalNumber, lastRun, isReferenceGlobal, ref maxLastChangedTime);
                            jobReferencesSource = TableViewOrFileNames.AUFTRÄGE;
                        }

                        jobReferences = FilterByCompanyOrganizationalUnit2(col2Key, jobReferences, isReferenceGlobal);
                        jobReferences = FilterByCompanyOrganizationalUnit3(client, jobReferences, isReferenceGlobal);

                        if (jobReferences != null)
                        {
                            // An empty table, for example when nothing changed since lastRun, only
                            // adds a warning and leaves the history untouched for this reference.
                            if (jobReferences.Rows.Count == 0)
                            {
                                report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, "Quelle für '" + jobReferences.TableName + "' enthält keine Werte oder Änderungen für " + referenceNoInternalName + "!", ReportEntryType.Warning));
                            }
                            else
                            {
                                report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, $"Import {jobReferences.Rows.Count:N0} Rows for {jobReferences.TableName}", ReportEntryType.Info));
                                // The pre-fetch timestamp is passed in together with the table and
                                // profile; whatever comes back is the value stored as the
                                // successful run below.
                                lastSuccessfulRun = GetMaxLastChangeOnFromDataTable(jobReferences, lastSuccessfulRun, profile);

                                // Failures in this block are caught per reference, so the loop
                                // moves on to the next reference and successfullyUpdated is not
                                // set for this one.
                                try
                                {
                                    // Keys are composite, made of the reference column plus the
                                    // job number, so the same reference on two jobs yields two
                                    // distinct keys.
                                    var fields = new[] { referenceNoDisplayName, "Auftragsnummer" };

                                    var existingKeys = remoteObjectRepository.GetKeysForClient(jobReferencesSource, client.ExternalNumber, isReferenceGlobal, fields);
                                    // With denyEmptyKeyColumns true, an empty reference value is
                                    // left out of the composite key, so that row's key holds only
                                    // its job number.
                                    jobReferences = CheckForNewEntryImport(client, profile, referenceNoInternalName, existingKeys, jobReferences, true, fields);
                                    // The possibly reduced table is synced, while existingKeys is
                                    // still the full key list read from the source, passed along
                                    // with the delete flag.
                                    valueListUpdater.SyncRowData(report, jobReferences, referenceNoInternalName, client, !CheckCreatedAndUpdated, existingKeys, deleteNonExistent);
                                    // The success time is stored under this reference's own
                                    // internal name, so each reference advances independently.
                                    dataSyncHistoryService.SetSuccessfulRun(client.Id, referenceNoInternalName, lastSuccessfulRun);
                                    successfullyUpdated = true;
                                }
                                catch (SqlException sqlex)
                                {
                                    // SQL and invalid-operation errors log only the message; the
                                    // general catch below logs the full exception.
                                    _log.ErrorFormat("Error at Import of {0}: {1}", referenceNoInternalName, sqlex.Message);
                                    report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, sqlex.Message, ReportEntryType.Error, sqlex));
                                }
                                catch (InvalidOperationException ioex)
                                {
                                    _log.ErrorFormat("Error at Import of {0}: {1}", referenceNoInternalName, ioex.Message);
                                    report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, ioex.Message, ReportEntryType.Error, ioex));
                                }
                                catch (Exception e)
                                {
                                    _log.ErrorFormat("Error at Import of {0}: {1}", referenceNoInternalName, e);
                                    report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, e.Message, ReportEntryType.Error, e));
                                }
                            }
                        }
                    }

                    if (successfullyUpdated)
                    {
                        report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, "Auftragsreferenzen importiert", ReportEntryType.Info));
                    }
                }
                catch (Exception e)
                {
                    // Reached only by failures outside the per-reference block, such as reading
                    // settings or fetching data; these stop the remaining references.
                    _log.ErrorFormat("Error at Import of Jobsreferences: {0}", e);
                    report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, e.Message, ReportEntryType.Error, e));
                }
            }
        }
        /// <summary>
        /// Imports job positions keyed by "Eindeutige Auftragspositionsnummer"; "JobPositionData"
        /// is the field name for the enabled check, the new-entry filter and the sync, while
        /// history is stored under "JobNumberPositions".
        /// </summary>
        private void ImportAuftragspositionen(CommonDataExchangeReport report, Client client, IRemoteObjectRepository remoteObjectRepository, Profile profile, DataToSyncList dataToSync, string col2Key)
        {
            // The enabled check runs before the sync list is consulted, so a disabled field
            // returns even when positions were requested.
            CheckGlobalField("JobPositionData", profile, out var isGlobal, out var isEnabled);
            if (!isEnabled)
            {
                return;
            }

            // Same "do not delete" setting as the job references, with default false meaning
            // missing rows are deleted, but read through GetCustomSettingValueForClientOrGlobal.
            var deleteNonExistentJobpositions = !profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.MasterDataSync_DoNotDeleteNonExistingJobData, false, client.ExternalNumber);
            var dataSyncHistoryService = IoC_Kernel.Kernel.Instance.Get<IDataSyncHistoryService>();

            if (dataToSync.Contains("JobNumberPositions"))
            {
                try
                {
                    var lastRun = dataSyncHistoryService.GetLastRun(client.Id, "JobNumberPositions");
                    var lastSuccessfulRun = System.DateTime.Now;


                    var jobPositionData = remoteObjectRepository.GetData(TableViewOrFileNames.AUFTRAGSPOSITIONEN, client.ExternalNumber, lastRun, isGlobal);
                    jobPositionData = FilterByCompanyOrganizationalUnit2(col2Key, jobPositionData, isGlobal);
                    jobPositionData = FilterByCompanyOrganizationalUnit3(client, jobPositionData, isGlobal);

                    if (jobPositionData != null)
                    {
                        // The returned time replaces the pre-fetch timestamp and is stored only if
                        // the sync below completes.
                        lastSuccessfulRun = GetMaxLastChangeOnFromDataTable(jobPositionData, lastSuccessfulRun, profile);

                        var existingKeys = remoteObjectRepository.GetKeysForClient(TableViewOrFileNames.AUFTRAGSPOSITIONEN, client.ExternalNumber, isGlobal, "Eindeutige Auftragspositionsnummer");
                        // With ImportOnlyNewEntries on, only rows whose position number is not yet
                        // in the value list remain.
                        jobPositionData = CheckForNewEntryImport(client, profile, "JobPositionData", existingKeys, jobPositionData, true, "Eindeutige Auftragspositionsnummer");
                        CreateValueListUpdater(profile).SyncRowData(report, jobPositionData, "JobPositionData", client, !CheckCreatedAndUpdated, existingKeys, deleteNonExistentJobpositions);
                        // The count is taken after the new-entry filter, so with that setting on
                        // it reports only new rows.
                        report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, string.Format("{0:N0} Auftragspositionen importiert", jobPositionData.Rows.Count), ReportEntryType.Info));
                        dataSyncHistoryService.SetSuccessfulRun(client.Id, "JobNumberPositions", lastSuccessfulRun);
                    }
                }
                catch (Exception e)
                {
                    _log.ErrorFormat("Error at Import of Jobpositions: {0}", e);
                    report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, e.Message, ReportEntryType.Error, e));
                }
            }
        }
        /// <summary>
        /// Imports jobs keyed by "Auftragsnummer", using "JobNumber" both as the field name and as
        /// the history key.
        /// </summary>
        private void ImportAuftraege(CommonDataExchangeReport report, Client client, IRemoteObjectRepository remoteObjectRepository, Profile profile, DataToSyncList dataToSync, string col2Key)
        {
            // A disabled "JobNumber" field returns before the sync list or the delete setting is
            // read.
            CheckGlobalField("JobNumber", profile, out var isGlobal, out var isEnabled);
            if (!isEnabled)
            {
                return;
            }

            var deleteNonExistentJobNumbers = !profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.MasterDataSync_DoNotDeleteNonExistingJobData, false, client.ExternalNumber);
            var dataSyncHistoryService = IoC_Kernel.Kernel.Instance.Get<IDataSyncHistoryService>();

            if (dataToSync.Contains("JobNumber"))
            {
                try
                {
                    var lastRun = dataSyncHistoryService.GetLastRun(client.Id, "JobNumber");
                    var lastSuccessfulRun = System.DateTime.Now;
                    var jobNumberData = remoteObjectRepository.GetData(TableViewOrFileNames.AUFTRÄGE, client.ExternalNumber, lastRun, isGlobal);
                    jobNumberData = FilterByCompanyOrganizationalUnit2(col2Key, jobNumberData, isGlobal);
                    jobNumberData = FilterByCompanyOrganizationalUnit3(client, jobNumberData, isGlobal);

                    if (jobNumberData != null)
                    {
                        lastSuccessfulRun = GetMaxLastChangeOnFromDataTable(jobNumberData, lastSuccessfulRun, profile);

                        var existingKeys = remoteObjectRepository.GetKeysForClient(TableViewOrFileNames.AUFTRÄGE, client.ExternalNumber, isGlobal, "Auftragsnummer");
                        // Single-column key, so the new-entry filter matches each row's trimmed
                        // job number directly against the new keys.
                        jobNumberData = CheckForNewEntryImport(client, profile, "JobNumber", existingKeys, jobNumberData, true, "Auftragsnummer");

                        CreateValueListUpdater(profile).SyncRowData(report, jobNumberData, "JobNumber", client, !CheckCreatedAndUpdated, existingKeys, deleteNonExistentJobNumbers);
                        report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, string.Format("{0:N0} Aufträge importiert", jobNumberData.Rows.Count), ReportEntryType.Info));
                        dataSyncHistoryService.SetSuccessfulRun(client.Id, "JobNumber", lastSuccessfulRun);
                    }
                }
                catch (Exception e)
                {
                    _log.ErrorFormat("Error at Import of Jobs: {0}", e);
                    report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, e.Message, ReportEntryType.Error, e));
                }
            }
        }

        /// <summary>
        /// Returns the table unchanged unless ImportOnlyNewEntries is on; otherwise it returns a
        /// copy holding only rows whose key is in keysForClient but not yet in the field's value
        /// list.
        /// </summary>
        private DataTable CheckForNewEntryImport(Client client, Profile profile, string internalNameOfField, List<string> keysForClient, DataTable dataTable, bool denyEmptyKeyColumns, params string[] keyColumns)
        {
            if (profile.GetCustomSettingValueByArgumentOrForClientOrGlobal(ProfileCustomSettingConstants.MasterDataSync_ImportOnlyNewEntries, false, client.ExternalNumber))
            {
                _log.Info("Check for new Rows for Import to " + internalNameOfField + " by Key");
                var sw = new System.Diagnostics.Stopwatch();
                sw.Start();

                // Nulls are dropped and duplicates collapsed, then the array is sorted; both
                // arrays use the default string comparer, which BinarySearch also uses, so lookups
                // stay consistent.
                var newKeysFromRepository = keysForClient.Where(x => x != null).Distinct().ToArray();
                System.Array.Sort(newKeysFromRepository);
                var existingKeysInValueList = GetKeysFromValueList(internalNameOfField, client.Id);
                var existingKeysInValueListDistinct = existingKeysInValueList.Where(x => x != null).Distinct().ToArray();
                System.Array.Sort(existingKeysInValueListDistinct);

                // A negative BinarySearch result means the key is not in the value list; e.g.
                // repository keys {"A","B","C"} with value-list keys {"B"} give newKeys {"A","C"}.
                var newKeys = new List<string>();
                foreach (var key in newKeysFromRepository)
                {
                    var index = System.Array.BinarySearch(existingKeysInValueListDistinct, key);
                    if (index < 0)
                    {
                        newKeys.Add(key);
                    }
                }

                // Clone copies only the schema, so the matching rows are copied in with ImportRow
                // below.
                var filteredDataTable = dataTable.Clone();
                var newDataRows = new List<DataRow>();
                if (keyColumns.Length == 1)
                {
                    // Key from one Column
                    var keyColumnToCheck = keyColumns[0];
                    // newKeys is built from a sorted array and is already in order; sorting it
                    // again keeps the binary search valid regardless.
                    var newKeysArray = newKeys.ToArray();
                    System.Array.Sort(newKeysArray);
                    for (var i = 0; i < dataTable.Rows.Count; i++)
                    {
                        var dataRow = dataTable.Rows[i];
                        // Cell values are trimmed and a null becomes ""; e.g. " A " matches key
                        // "A", while a DBNull cell gives "" and matches only if "" is a new key.
                        var currentKey = (dataRow[keyColumnToCheck]?.ToString() ?? "").Trim();
                        var index = System.Array.BinarySearch(newKeysArray, currentKey);
                        if (index >= 0)
                        {
                            newDataRows.Add(dataRow);
                        }
                    }
                }
                else if (keyColumns.Length > 1)
                {
                    var newKeysArray = newKeys.ToArray();
                    System.Array.Sort(newKeysArray);
                    // Key from a List of columns
                    for (var i = 0; i < dataTable.Rows.Count; i++)
                    {
                        var dataRow = dataTable.Rows[i];
                        // Each column's trimmed value is set under its column name and the whole
                        // key is serialized with WriteToString; a row matches only when
                        // keysForClient holds keys in that same serialized form.
                        var key = new valreza.CaptureThis.Common.MultipleKey();

                        foreach (var keyColumn in keyColumns)
                        {
                            var currentKey = (dataRow[keyColumn]?.ToString() ?? "").Trim();
                            // With denyEmptyKeyColumns, a blank column is left out instead of
                            // stored as "", so a row with an empty reference gets a key built from
                            // the other columns only.
                            if (denyEmptyKeyColumns && string.IsNullOrWhiteSpace(currentKey))
                            {
                                continue;
                            }

                            key.SetKeyValue(keyColumn, currentKey);
                        }

                        var writeToString = key.WriteToString();
                        var index = System.Array.BinarySearch(newKeysArray, writeToString);
                        if (index >= 0)
                        {
                            newDataRows.Add(dataRow);
                        }
                    }
                }
                else
                {
                    // An empty keyColumns array is rejected, but only while the setting is on;
                    // with it off the table is returned before keyColumns is read.
                    throw new ArgumentOutOfRangeException(nameof(keyColumns));
                }

                foreach (var dataRow in newDataRows)
                {
                    filteredDataTable.ImportRow(dataRow);
                }

                sw.Stop();
                // Logs kept versus total rows and the elapsed filtering time, e.g. "Found 12/5,000
                // new Rows by Key".
                _log.Info($"Found {filteredDataTable.Rows.Count:N0}/{dataTable.Rows.Count:N0} new Rows by Key in {valreza.AF.Common.Tools.HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed)}");

                // Console output is written only in an interactive session, such as a console run,
                // and never when running non-interactively.
                if (Environment.UserInteractive)
                {
                    if (filteredDataTable.Rows.Count > 0)
                    {
                        Console.WriteLine($"{filteredDataTable.Rows.Count:N0} neue Zeilen für {internalNameOfField} vorhanden");
                    }
                    else
                    {
                        Console.WriteLine("Keine neuen Daten für " + internalNameOfField + " vorhanden");
                    }
                }

                return filteredDataTable;
            }
            else
            {
                return dataTable;
            }
        }

        /// <summary>
        /// Reads the keys already stored for one client in the field's first value list; a field
        /// with no value lists yields an empty list, so every repository key then counts as new.
        /// </summary>
        public List<string> GetKeysFromValueList(string internalNameOfField, int clientId)
        {
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var field = fieldService.GetFieldByInternalName(internalNameOfField);
            if (field.ValueLists.Any())
            {
                var valueList = field.ValueLists.First();
                var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();

                var databaseSearchCache = valueListService.CreateDatabaseSearchCache(valueList, false);

                // The search cache takes a list of client ids; a single id limits the keys to this
                // client.
                IList<int> clientIds = new List<int> { clientId };

                var existingKeys = databaseSearchCache.GetKeyValues(clientIds);
                return existingKeys;
            }
            return new List<string>();
        }

        /// <summary>
        /// Builds pairs of internal name and display name; the internal name serves as field and
        /// history key, the display name as the source column read in the key lookup.
        /// </summary>
        private static Dictionary<string, string> GetReferencesToSync(DataToSyncList dataToSync, bool syncAllReferences)
        {
            var referencesToSync = new Dictionary<string, string>();

            // Each entry is added when all references are requested or its own name is in the sync
            // list, so requesting only "Hauptauftragsnummer2" yields just the "MainJobNumber2"
            // pair.
            if (syncAllReferences || dataToSync.Contains("Auftragsreferenz1"))
            {
                referencesToSync["JobReference1"] = "Auftragsreferenz 1";
            }

            if (syncAllReferences || dataToSync.Contains("Auftragsreferenz2"))
            {
                referencesToSync["JobReference2"] = "Auftragsreferenz 2";
            }

            if (syncAllReferences || dataToSync.Contains("Auftragsreferenz3"))
            {
                referencesToSync["JobReference3"] = "Auftragsreferenz 3";
            }

            if (syncAllReferences || dataToSync.Contains("Hauptauftragsnummer1"))
            {
                referencesToSync["MainJobNumber1"] = "Hauptauftragsnummer 1";
            }

            if (syncAllReferences || dataToSync.Contains("Hauptauftragsnummer2"))
            {
                referencesToSync["MainJobNumber2"] = "Hauptauftragsnummer 2";
            }

            if (syncAllReferences || dataToSync.Contains("Hauptauftragsnummer3"))
            {
                referencesToSync["MainJobNumber3"] = "Hauptauftragsnummer 3";
            }

            return referencesToSync;
        }

        /// <summary>
        /// Imports articles keyed by "Schlüssel" into field "ArticleReferenceData" with history key
        /// "Article"; it neither filters for new entries nor passes a delete flag.
        /// </summary>
        private void ImportArticle(CommonDataExchangeReport report, Client client, IRemoteObjectRepository remoteObjectRepository, Profile profile, string coe2Key)
        {
            try
            {
                // Both the CO2 and CO1 settings of "ArticleReferenceData" must be enabled,
                // otherwise the method returns without a report entry.
                CheckCoe2GlobalField("ArticleReferenceData", profile, out var isCoe2Global, out var isCoe2Enabled); //CO2
                if (!isCoe2Enabled)
                {
                    return;
                }
                CheckGlobalField("ArticleReferenceData", profile, out var isGlobal, out var isFieldEnabled); //CO1
                if (!isFieldEnabled)
                {
                    return;
                }
                var dataSyncHistoryService = IoC_Kernel.Kernel.Instance.Get<IDataSyncHistoryService>();

                var lastRun = dataSyncHistoryService.GetLastRun(client.Id, "Article");
                var lastSuccessfulRun = System.DateTime.Now;


                var articleData = remoteObjectRepository.GetData(TableViewOrFileNames.ARTIKEL, client.ExternalNumber, lastRun, isGlobal);
                // The second-unit filter uses the CO2 global flag while the third-unit filter and
                // the fetch use the field's own flag.
                articleData = FilterByCompanyOrganizationalUnit2(coe2Key, articleData, isCoe2Global);
                articleData = FilterByCompanyOrganizationalUnit3(client, articleData, isGlobal);

                // Called before the null check, so it also receives the table when fetching or
                // filtering left it null.
                lastSuccessfulRun = GetMaxLastChangeOnFromDataTable(articleData, lastSuccessfulRun, profile);

                if (articleData != null)
                {
                    var existingKeys = remoteObjectRepository.GetKeysForClient(TableViewOrFileNames.ARTIKEL, client.ExternalNumber, isGlobal, "Schlüssel");

                    CreateValueListUpdater(profile).SyncRowData(report, articleData, "ArticleReferenceData", client, !CheckCreatedAndUpdated, existingKeys);
                    // Unlike the other imports, this entry carries no row count.
                    report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, "Artikel importiert", ReportEntryType.Info));
                    // Stored only after the sync completes; a null table or an exception keeps the
                    // previous last run.
                    dataSyncHistoryService.SetSuccessfulRun(client.Id, "Article", lastSuccessfulRun);
                }
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Error at Import of Article: {0}", e);
                report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, e.Message, ReportEntryType.Error, e));
            }
        }

        /// <summary>
        /// Imports payment conditions keyed by "Nummer" into field "PaymentConditionDocument" with
        /// history key "PaymentCondition", following the same CO2-then-CO1 gating as articles.
        /// </summary>
        private void ImportPaymentConditions(CommonDataExchangeReport report, Client client, IRemoteObjectRepository remoteObjectRepository, Profile profile, string coe2Key)
        {
            try
            {
                CheckCoe2GlobalField("PaymentConditionDocument", profile, out var isCoe2Global, out var isCoe2Enabled); //CO2
                if (!isCoe2Enabled)
                {
                    return;
                }
                CheckGlobalField("PaymentConditionDocument", profile, out var isGlobal, out var isFieldEnabled); //CO1
                if (!isFieldEnabled)
                {
                    return;
                }

                var dataSyncHistoryService = IoC_Kernel.Kernel.Instance.Get<IDataSyncHistoryService>();
                var lastRun = dataSyncHistoryService.GetLastRun(client.Id, "PaymentCondition");
                var lastSuccessfulRun = System.DateTime.Now;

                var paymentConditionsTable = remoteObjectRepository.GetData(TableViewOrFileNames.ZAHLUNGSKONDITIONEN, client.ExternalNumber, lastRun, isGlobal);
                paymentConditionsTable = FilterByCompanyOrganizationalUnit2(coe2Key, paymentConditionsTable, isCoe2Global);
                paymentConditionsTable = FilterByCompanyOrganizationalUnit3(client, paymentConditionsTable, isGlobal);

                // As with articles, this runs before the null check and may receive a null table.
                lastSuccessfulRun = GetMaxLastChangeOnFromDataTable(paymentConditionsTable, lastSuccessfulRun, profile);

                if (paymentConditionsTable != null)
                {
                    var existingKeys = remoteObjectRepository.GetKeysForClient(TableViewOrFileNames.ZAHLUNGSKONDITIONEN, client.ExternalNumber, isGlobal, "Nummer");

                    // No new-entry filter or delete flag is passed, so the whole filtered table is
                    // synced with the client's existing keys.
                    CreateValueListUpdater(profile).SyncRowData(report, paymentConditionsTable, "PaymentConditionDocument", client, !CheckCreatedAndUpdated, existingKeys);
                    report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, string.Format("{0:N0} Zahlungskonditionen importiert", paymentConditionsTable.Rows.Count), ReportEntryType.Info));
                    // Reached only after the sync and the report entry, so any exception keeps the
                    // previous last run for the next attempt.
                    dataSyncHistoryService.SetSuccessfulRun(client.Id, "PaymentCondition", lastSuccessfulRun);
                }
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Error at Import of PaymentConditions: {0}", e);
                report.ReportEntries.Add(new ReportEntry(client.ExternalNumber, e.Message, ReportEntryType.Error, e));
            }
        }
    }
}
