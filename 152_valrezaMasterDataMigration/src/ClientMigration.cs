/*
 * Renames client numbers throughout the system from a list of old-to-new entries, each step read
 * against the data before or after earlier steps in a fixed order. MigrateAsync checks the
 * workflow connection and then runs the steps one after another: it records each entry's old
 * number, rewrites global value lists, renames or merges clients, renames profile settings and
 * barcode configs, reassigns stored documents, and rewrites recognition results, lookups, dark
 * processing rules and the Documents table. The entry list is shared by every step. UpdateClients
 * also hands a list of merged client ids to the final step, which deletes their remaining data.
 * Each step resolves its services from Kernel.Instance and reports progress through the IProgress
 * callback, and several loops skip reporting while the main form is minimized.
 */
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Barcode;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Recognition;
using valreza.Workflow.Core;
using Ninject;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;

namespace valreza.MasterDataMigration
{
    /// <summary>
    /// Migration of client numbers, driven entirely by MigrateAsync; the private steps keep no
    /// state of their own between calls beyond what they pass as arguments or out parameters.
    /// </summary>
    public class ClientMigration : MigrationBase
    {
        /// <summary>
        /// Shared class logger used for the Documents queries, merge warnings and failed deletions.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ClientMigration));

        #region Public Methods

        /// <summary>
        /// Runs synchronously and returns only after every step has finished, with Elapsed measured
        /// over all of them. If the workflow connection check fails it throws
        /// OperationCanceledException before any data is touched. An exception from a later step
        /// ends the run, and the steps already finished stay applied.
        /// </summary>
        public override MigrationReport MigrateAsync(List<MigrationEntry> migrationEntries, IProgress<ProgressReport> progress)
        {
            // Read once here; only the SkipStorage switch is consulted.
            string[] arguments = Environment.GetCommandLineArgs();
            var workflowDocumentManager = WorkflowSession.Instance.WorkflowDocumentManager;
            if (!workflowDocumentManager.CheckConnection())
                throw new OperationCanceledException("Connection to Supervisor failed!");

            var result = new MigrationReport();
            result.Context = "MandantenMigration";

            var sw = new Stopwatch();
            sw.Start();

            // Must run first: it copies each entry's OldValue into ExternalClientNumber before any
            // other step works on the entries.
            PrepareMigrationEntries(migrationEntries, progress);
            MigrateValueLists(migrationEntries, progress);

            List<int> oldClientIdsToDelete;
            // Merged clients have their documents and recognition results moved inside this call,
            // and their ids are collected for deletion at the very end. This step also has to
            // finish before MigrateStorage, which looks clients up by their new number.
            UpdateClients(migrationEntries, progress, out oldClientIdsToDelete);
            UpdateProfile(migrationEntries, progress);

            MigrateBarcodes(migrationEntries, progress);

            // With the SkipStorage argument the storage step is replaced by a single report at 100
            // percent, and the later steps still run.
            if (!arguments.ArgumentExists("SkipStorage"))
            {
                MigrateStorage(migrationEntries, progress);
            }
            else
            {
                progress.Report(new ProgressReport { Text = "Skip Storage by Argument", PercentComplete = 100 });
            }

            MigrateOldRecognitionResults(migrationEntries, progress);
            MigrateLookups(migrationEntries, progress);
            MigrateDarkProcessingRules(migrationEntries, progress);

            UpdateDocumentstable(migrationEntries);

            // Runs last, after ChangeClientIds has already moved the Documents and
            // RecognitionResults rows of each merged client to its target client.
            DeleteOldClientData(oldClientIdsToDelete, progress);

            sw.Stop();
            result.Elapsed = sw.Elapsed;
            return result;
        }

        /// <summary>
        /// Rewrites the company column of the Documents table from each entry's old key to its new
        /// key, along with the matching display text. The display text comes from the company value
        /// list cache, or is the new key itself when the cache has no row for it.
        /// </summary>
        private static void UpdateDocumentstable(List<MigrationEntry> migrationEntries)
        {
            var databaseNonQueryService = Kernel.Instance.Get<IDatabaseNonQueryService>();

            var valueListService = Kernel.Instance.Get<IValueListService>();
            var valueList = valueListService.GetValueListByName("CompanyOrganizationvalreZa3_ValueList");
            // The cache is built once and used for every entry.
            var dbCache = valueListService.CreateDatabaseSearchCache(valueList);

            // An entry runs before the entry whose new value is its old value, so chained renames
            // such as A to B and B to C do not turn A into C.
            var pending = migrationEntries.ToList();
            var ordered = new List<MigrationEntry>();
            while (pending.Count > 0)
            {
                // A cycle such as A to B and B to A leaves no entry that qualifies, so the first
                // pending entry in list order is taken and the search repeats over the rest. Each
                // round removes exactly one entry, so the loop ends after as many rounds as there
                // are entries.
                var next = pending.FirstOrDefault(e => !pending.Any(o => o != e && o.OldValue == e.NewValue)) ?? pending[0];
                ordered.Add(next);
                pending.Remove(next);
            }

            foreach (var migrationEntry in ordered)
            {
                var dbEntry = dbCache.GetEntryByKey(migrationEntry.NewValue);
                // Example: an entry mapping "100" to "200" with no cache row for "200" writes
                // "200" into both columns.
                var newDisplayValue = dbEntry?.DisplayValue ?? migrationEntry.NewValue;
                // Single quotes in all three values are doubled to stay inside the SQL string
                // literals. A null value leaves an empty literal.
                var query = $"UPDATE [Documents] SET [CompanyOrganizationvalreZa3] = '{migrationEntry.NewValue?.Replace("'", "''")}', [CompanyOrganizationvalreZa3Text] = '{newDisplayValue?.Replace("'", "''")}' WHERE [CompanyOrganizationvalreZa3] = '{migrationEntry.OldValue?.Replace("'", "''")}'";
                // The full statement is logged before it runs.
                _log.InfoFormat(query);
                databaseNonQueryService.ExecuteNonQueryWithRetry(query);
            }
        }

        /// <summary>
        /// Copies the new number into every barcode config whose ExternalClientNumber equals an
        /// entry's old value. Only changed configs are written back.
        /// </summary>
        private void MigrateBarcodes(List<MigrationEntry> migrationEntries, IProgress<ProgressReport> progress)
        {
            var barcodeService = Kernel.Instance.Get<IBarcodeService>();
            var configs = barcodeService.GetAll();
            for (int i = 0; i < configs.Count; i++)
            {
                BarcodeConfig config = configs[i];
                // Only the first entry with a matching old value is used. Each config is compared
                // once against its stored number, so chained entries never apply twice to one
                // config.
                var migrationEntry = migrationEntries.FirstOrDefault(x => x.OldValue == config.ExternalClientNumber);
                var updated = false;
                if (migrationEntry != null)
                {
                    config.ExternalClientNumber = migrationEntry.NewValue;
                    updated = true;
                }

                ProgressReport rep = new ProgressReport();
                if (updated)
                {
                    barcodeService.Update(config);
                    rep.Text = $"BarcodeConfig with Client #{config.ExternalClientNumber} from {migrationEntry.OldValue} changed";
                }
                else
                {
                    rep.Text = $"BarcodeConfig with Client #{config.ExternalClientNumber} not changed";
                }

                // While the main form is minimized the update above still happens, and only the
                // progress report is skipped.
                if (FormTools.IsMainFormMinimized())
                {
                    continue;
                }

                // Integer percentage, for example 3 configs give 33, 66 and 100.
                rep.PercentComplete = (i + 1) * 100 / configs.Count;
                progress.Report(rep);
            }
        }

        /// <summary>
        /// Renames each client that matches an entry. When the new number already belongs to
        /// another client, the matching client is merged into that one instead of being renamed.
        /// The out list is always created, and it stays empty when no merge happens.
        /// </summary>
        private void UpdateClients(List<MigrationEntry> migrationEntries, IProgress<ProgressReport> progress, out List<int> oldClientIdsToDelete)
        {
            oldClientIdsToDelete = new List<int>();
            var clientService = Kernel.Instance.Get<IClientService>();
            var clients = clientService.GetClients();
            for (int i = 0; i < clients.Count; i++)
            {
                Client client = clients[i];
                // The first entry whose old value equals the client's current number is used, and
                // later duplicates are ignored.
                var migrationEntry = migrationEntries.FirstOrDefault(x => x.OldValue == client.ExternalNumber);
                var updated = false;
                if (migrationEntry != null)
                {
                    // The search runs over the list loaded before the loop, so a client renamed
                    // earlier in this loop is found here with its new number. Two entries mapping
                    // to the same new number therefore merge the second client into the first. A
                    // client not yet reached that gives up its number to an entry of its own is no
                    // target: swaps and chains such as A to B and B to C rename A to B.
                    var existingClient = clients.Where((x, j) => x.ExternalNumber == migrationEntry.NewValue
                        && (j < i || !migrationEntries.Any(e => e.OldValue == x.ExternalNumber))).FirstOrDefault();
                    if (existingClient != null)
                    {
                        _log.Warn($"Mandant mit der Nummer {migrationEntry.NewValue} ist bereits für die ClientId ({existingClient.Id}) vorhanden. {client.ExternalNumber} (ClientId {client.Id}) wird nicht 1:1 umbenannt");
                        // The merged client keeps a distinct number made of the new number and its
                        // own id. Example: new number "1000" and client id 7 give "1000(7)". Later
                        // searches for "1000" therefore do not find it again.
                        client.ExternalNumber = migrationEntry.NewValue + $"({client.Id})";
                        // Moves this client's documents and recognition results to the existing
                        // client before this client is flagged deleted and saved.
                        ChangeClientIds(client.Id, existingClient.Id);
                        // Collected here and deleted at the end of MigrateAsync, after every other
                        // step has run.
                        oldClientIdsToDelete.Add(client.Id);
                        client.IsDeleted = true;
                    }
                    else
                    {
                        client.ExternalNumber = migrationEntry.NewValue;
                    }

                    updated = true;
                }

                ProgressReport rep = new ProgressReport();
                if (updated)
                {
                    // Saves both plain renames and merged clients, which at this point carry
                    // IsDeleted and the suffixed number.
                    clientService.Update(client);
                    rep.Text = $"Client #{client.ExternalNumber} from {migrationEntry.OldValue} changed.";
                }
                else
                {
                    rep.Text = $"Client #{client.ExternalNumber} not changed.";
                }

                if (FormTools.IsMainFormMinimized())
                {
                    continue;
                }

                // Percentage over all loaded clients, so unchanged clients also advance the bar.
                rep.PercentComplete = (i + 1) * 100 / clients.Count;
                progress.Report(rep);
            }
        }

        /// <summary>
        /// Replaces old client values in the "CompanyOrganizationalUnit3" column of every global
        /// value list. A list is saved only when at least one of its rows changed.
        /// </summary>
        private void MigrateValueLists(List<MigrationEntry> migrationEntries, IProgress<ProgressReport> progress)
        {
            var valueListService = Kernel.Instance.Get<IValueListService>();
            var valueListServiceTemp = Kernel.Instance.Get<IValueListServiceTemp>();
            var globalProgressCounter = 0;
            var valueLists = valueListService.GetValueLists().Where(x => x.ListType == ValueListType.Global).ToArray();
            foreach (var valueList in valueLists)
            {
                var saveValueList = false;
                var index = valueList.GetColumnIndex("CompanyOrganizationalUnit3", true);
                // Lists without that column are reported as unchanged.
                if (index > -1)
                {
                    foreach (var migrationEntry in migrationEntries)
                    {
                        // Rows are loaded again for every entry, so each entry is compared against
                        // the rows as the service returns them.
                        var rows = valueListServiceTemp.LoadRows(valueList, ValueListRow.ValueListRowGroupLoadType.None);
                        foreach (var row in rows)
                        {
                            // A null cell compares as empty text, so it never matches a non-empty
                            // old value.
                            var oldValue = row.Values[index]?.ToString() ?? "";
                            if (oldValue == migrationEntry.OldValue)
                            {
                                row.Values[index] = migrationEntry.NewValue;
                                row.State = ValueListElementDataState.Update;
                                // Changed rows are queued on RowsForDb, and InsertOrUpdate below
                                // writes them for the whole list at once.
                                valueList.RowsForDb.Add(row);

                                // In the company value list the Number column is also renamed, but
                                // only in a row whose Number equals the same old value.
                                if (valueList.InternalName == "CompanyOrganizationvalreZa3_ValueList")
                                {
                                    var columnIndex = valueList.GetColumnIndex("Number", true);
                                    if (columnIndex > -1)
                                    {
                                        var numberValue = row.Values[columnIndex]?.ToString() ?? "";
                                        if (numberValue == migrationEntry.OldValue)
                                        {
                                            row.Values[columnIndex] = migrationEntry.NewValue;
                                        }
                                    }
                                }

                                saveValueList = true;
                            }
                        }
                    }
                }

                ProgressReport rep = new ProgressReport();
                if (saveValueList)
                {
                    // One save per list, after all entries have been applied to its rows.
                    valueListService.InsertOrUpdate(valueList);
                    rep.Text = $"ValueList {valueList.InternalName} updateted.";
                }
                else
                {
                    rep.Text = $"ValueList {valueList.InternalName} not changed.";
                }

                if (FormTools.IsMainFormMinimized())
                {
                    continue;
                }

                // The counter is incremented only when a report is actually sent.
                rep.PercentComplete = (++globalProgressCounter) * 100 / valueLists.Length;
                progress.Report(rep);
            }
        }

        /// <summary>
        /// Moves all Documents and RecognitionResults rows from one client id to another. Both ids
        /// are integers, so the statements contain only numbers. It is called once for each merge
        /// in UpdateClients.
        /// </summary>
        private void ChangeClientIds(int sourceClientId, int targetClientId)
        {
            var databaseNonQueryService = Kernel.Instance.Get<IDatabaseNonQueryService>();
            var queryDocuments = $@"UPDATE Documents SET [ClientId] = {targetClientId} " +
                $@"WHERE [ClientId] = {sourceClientId}";

            databaseNonQueryService.ExecuteNonQueryWithRetry(queryDocuments);

            var queryRecognitionResults = $@"UPDATE RecognitionResults SET [ClientId] = {targetClientId} " +
                $@"WHERE [ClientId] = {sourceClientId}";

            databaseNonQueryService.ExecuteNonQueryWithRetry(queryRecognitionResults);
        }

        /// <summary>
        /// Removes the remaining rows of each merged client from nine tables, one statement per
        /// table in the order listed.
        /// </summary>
        private void DeleteOldClientData(List<int> oldClientIdsToDelete, IProgress<ProgressReport> progress)
        {
            var databaseNonQueryService = Kernel.Instance.Get<IDatabaseNonQueryService>();
            foreach (var clientId in oldClientIdsToDelete)
            {
                // The try block wraps all nine statements for one client. The first failure is
                // logged and skips the remaining deletes for that client, and the loop goes on
                // with the next id.
                try
                {
                    var queryStatisticServiceQueue = $@"DELETE FROM StatisticServiceQueue " +
                    $@"WHERE [ClientId] = {clientId}";
                    databaseNonQueryService.ExecuteNonQueryWithRetry(queryStatisticServiceQueue);
                    var queryTrainingMonitorStatistics = $@"DELETE FROM TrainingMonitorStatistics " +
                    $@"WHERE [ClientId] = {clientId}";
                    databaseNonQueryService.ExecuteNonQueryWithRetry(queryTrainingMonitorStatistics);
                    var queryTrainingMonitorStatisticsHistory = $@"DELETE FROM TrainingMonitorStatistics_History " +
                    $@"WHERE [ClientId] = {clientId}";
                    databaseNonQueryService.ExecuteNonQueryWithRetry(queryTrainingMonitorStatisticsHistory);
                    var queryUserPermissions = $@"DELETE FROM UserPermissions " +
                    $@"WHERE [ClientId] = {clientId}";
                    databaseNonQueryService.ExecuteNonQueryWithRetry(queryUserPermissions);
                    var queryGroupPermissions = $@"DELETE FROM GroupPermissions " +
                    $@"WHERE [ClientId] = {clientId}";
                    databaseNonQueryService.ExecuteNonQueryWithRetry(queryGroupPermissions);
                    var querySuppliers = $@"DELETE FROM Suppliers " +
                    $@"WHERE [ClientId] = {clientId}";
                    databaseNonQueryService.ExecuteNonQueryWithRetry(querySuppliers);
                    var queryAddressMappings = $@"DELETE FROM AddressMappings " +
                    $@"WHERE [ClientId] = {clientId}";
                    databaseNonQueryService.ExecuteNonQueryWithRetry(queryAddressMappings);
                    var queryAddressConfigMappings = $@"DELETE FROM AddressConfigMappings " +
                    $@"WHERE [ClientId] = {clientId}";
                    databaseNonQueryService.ExecuteNonQueryWithRetry(queryAddressConfigMappings);
                    var queryDataSyncHistory = $@"DELETE FROM DataSyncHistory " +
                    $@"WHERE [ClientId] = {clientId}";
                    databaseNonQueryService.ExecuteNonQueryWithRetry(queryDataSyncHistory);
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }

            }
        }

        /// <summary>
        /// Rewrites stored recognition data for every archived document in two passes. The first
        /// pass replaces text properties of the client number field. The second pass replaces
        /// company field values with the matching row from the company value list.
        /// </summary>
        private void MigrateOldRecognitionResults(List<MigrationEntry> migrationEntries, IProgress<ProgressReport> progress)
        {
            var fieldService = Kernel.Instance.Get<IFieldService>();
            var resultService = Kernel.Instance.Get<IResultService>();
            var documentService = Kernel.Instance.Get<IDocumentService>();

            Field clientField = fieldService.GetFieldByInternalName("ExternalClientNumber");

            Field companyField = fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa3");

            var databaseLookupService = Kernel.Instance.Get<IValueListService>();
            // The company field must have at least one value list, because First throws on an
            // empty sequence.
            var companyDbCache = databaseLookupService.CreateDatabaseSearchCache(companyField.ValueLists.First());

            var uidIds = documentService.GetAllArchiveIds();

            var documentCounter = 0;
            foreach (var uidId in uidIds)
            {
                var changed = false;

                // The final result for the field; the second call below loads the per-field
                // results and picks the one for the same field id.
                var fieldResult = resultService.GetRecognitionResult(uidId, string.Empty, clientField.Id);

                var fieldResults = resultService.GetRecognitionFieldResults(uidId);
                var oldFieldResult = fieldResults.FirstOrDefault(x => x.FieldId == clientField.Id);

                // Values as read, so a property already rewritten by one entry is not matched by
                // a later entry.
                var resultText = fieldResult?.Text;
                var resultCompletionText = fieldResult?.CompletionText;
                var resultOriginalText = fieldResult?.OriginalText;
                var resultLearningValue = fieldResult?.LearningValue;
                var resultFreeformValue = fieldResult?.FreeformValue;
                var oldResultText = oldFieldResult?.Text;
                var oldResultCompletionText = oldFieldResult?.CompletionText;
                var oldResultOriginalText = oldFieldResult?.OriginalText;

                foreach (var migrationEntry in migrationEntries)
                {
                    if (fieldResult != null)
                    {
                        // The second condition keeps chained entries from applying twice. Example:
                        // with entries A to B and B to C and Text "A", the first entry sets "B".
                        // The second entry then sees Text "B", which equals its old value but not
                        // the snapshot "A", so Text stays "B".
                        if (migrationEntry.OldValue == fieldResult.Text && fieldResult.Text == resultText)
                        {
                            // Set is used for Text instead of a plain assignment, and it receives
                            // the new value.
                            fieldResult.Set(migrationEntry.NewValue);
                            changed = true;
                        }

                        if (migrationEntry.OldValue == fieldResult.CompletionText && fieldResult.CompletionText == resultCompletionText)
                        {
                            fieldResult.CompletionText = migrationEntry.NewValue;
                            // The completion value is kept in step with the completion text.
                            fieldResult.CompletionInternalValue = migrationEntry.NewValue;
                            changed = true;
                        }

                        if (migrationEntry.OldValue == fieldResult.OriginalText && fieldResult.OriginalText == resultOriginalText)
                        {
                            fieldResult.OriginalText = migrationEntry.NewValue;
                            changed = true;
                        }

                        if (migrationEntry.OldValue == fieldResult.LearningValue && fieldResult.LearningValue == resultLearningValue)
                        {
                            fieldResult.LearningValue = migrationEntry.NewValue;
                            changed = true;
                        }

                        if (migrationEntry.OldValue == fieldResult.FreeformValue && fieldResult.FreeformValue == resultFreeformValue)
                        {
                            fieldResult.FreeformValue = migrationEntry.NewValue;
                            changed = true;
                        }
                    }

                    if (oldFieldResult != null)
                    {
                        if (migrationEntry.OldValue == oldFieldResult.Text && oldFieldResult.Text == oldResultText)
                        {
                            oldFieldResult.Set(migrationEntry.NewValue);
                            changed = true;
                        }

                        if (migrationEntry.OldValue == oldFieldResult.CompletionText && oldFieldResult.CompletionText == oldResultCompletionText)
                        {
                            oldFieldResult.CompletionText = migrationEntry.NewValue;
                            oldFieldResult.CompletionInternalValue = migrationEntry.NewValue;
                            changed = true;
                        }

                        if (migrationEntry.OldValue == oldFieldResult.OriginalText && oldFieldResult.OriginalText == oldResultOriginalText)
                        {
                            oldFieldResult.OriginalText = migrationEntry.NewValue;
                            changed = true;
                        }
                    }
                }

                // Each result is saved only when at least one entry matched, through the update
                // call that fits its kind.
                if (changed)
                {
                    if (fieldResult != null)
                    {
                        resultService.UpdateFinalResult(fieldResult);
                    }
                    if (oldFieldResult != null)
                    {
                        resultService.UpdateFieldResultById(oldFieldResult);
                    }
                }

                // Reset so the company pass decides on its own whether to save.
                changed = false;

                // Both results are loaded again for the company field, which makes them separate
                // objects from the client field results above.
                fieldResult = resultService.GetRecognitionResult(uidId, string.Empty, companyField.Id);

                fieldResults = resultService.GetRecognitionFieldResults(uidId);
                oldFieldResult = fieldResults.FirstOrDefault(x => x.FieldId == companyField.Id);

                foreach (var migrationEntry in migrationEntries)
                {
                    var dbEntry = companyDbCache.GetEntryByKey(migrationEntry.NewValue);
                    // An entry whose new key has no row in the company list is skipped in this
                    // pass, and its old company values stay as they are.
                    if (dbEntry == null)
                    {
                        continue;
                    }

                    if (fieldResult != null)
                    {
                        // The stored value may be a value list row or a plain string. Either way
                        // its key is compared with the old value, and anything else gives null and
                        // never matches.
                        var resultKey = (fieldResult.InternalValue as IValueRow)?.Key ??
                            fieldResult.InternalValue as string;
                        if (migrationEntry.OldValue == resultKey)
                        {
                            // The whole row is stored, not just its key.
                            fieldResult.Set(dbEntry);
                            changed = true;
                        }

                        var resultCompletionKey = (fieldResult.CompletionInternalValue as IValueRow)?.Key ??
                            fieldResult.CompletionInternalValue as string;
                        if (migrationEntry.OldValue == resultCompletionKey)
                        {
                            fieldResult.CompletionText = dbEntry.DisplayValue;
                            // The completion side stores the row's display text and the row
                            // itself.
                            fieldResult.CompletionInternalValue = dbEntry;

                            changed = true;
                        }
                    }

                    if (oldFieldResult != null)
                    {
                        var resultKey = (oldFieldResult.InternalValue as IValueRow)?.Key ??
                            oldFieldResult.InternalValue as string;
                        if (migrationEntry.OldValue == resultKey)
                        {
                            oldFieldResult.Set(dbEntry);
                            changed = true;
                        }

                        var resultCompletionKey = (oldFieldResult.CompletionInternalValue as IValueRow)?.Key ??
                            oldFieldResult.CompletionInternalValue as string;
                        if (migrationEntry.OldValue == resultCompletionKey)
                        {
                            oldFieldResult.CompletionText = dbEntry.DisplayValue;
                            oldFieldResult.CompletionInternalValue = dbEntry;

                            changed = true;
                        }
                    }
                }

                if (changed)
                {
                    if (fieldResult != null)
                    {
                        resultService.UpdateFinalResult(fieldResult);
                    }
                    if (oldFieldResult != null)
                    {
                        resultService.UpdateFieldResultById(oldFieldResult);
                    }
                }

                ProgressReport rep = new ProgressReport();
                rep.Text = "Recognition(Field)Results for Document '" + uidId + "' migrated.";
                // Reported for every document, even while the main form is minimized. The count is
                // never zero here, because the loop only runs when there are archive ids.
                rep.PercentComplete = (++documentCounter) * 100 / uidIds.Count;
                progress.Report(rep);
            }
        }

        /// <summary>
        /// Reassigns the client of stored documents through the workflow document manager. The
        /// profile setting chooses whether every archived document is scanned or only the documents
        /// of each renamed client.
        /// </summary>
        private void MigrateStorage(List<MigrationEntry> migrationEntries, IProgress<ProgressReport> progress)
        {
            var documentService = Kernel.Instance.Get<IDocumentService>();
            var profileService = Kernel.Instance.Get<IProfileService>();
            var clientService = Kernel.Instance.Get<IClientService>();

            var defaultProfile = profileService.GetDefaultProfile();

            var workflowDocumentManager = WorkflowSession.Instance.WorkflowDocumentManager;
            // Checked again because this step may run long after the check in MigrateAsync.
            if (!workflowDocumentManager.CheckConnection())
                throw new OperationCanceledException("Connection to Supervisor failed!");

            // Defaults to false when the setting is absent.
            if (defaultProfile.GetCustomSettingValue<bool>("MigrateClientInStorageForAllDocuments",
                false))
            {
                var uidIds = documentService.GetAllArchiveIds();
                for (var i = 0; i < uidIds.Count; i++)
                {
                    var uidId = uidIds[i];
                    var clientId = documentService.GetClientIdByArchiveId(uidId, defaultProfile.Id);

                    // Documents without a positive client id are skipped.
                    if (clientId <= 0)
                    {
                        continue;
                    }

                    var client = clientService.Get(clientId);

                    // Only clients whose current number equals an entry's old or new number are
                    // reassigned; any other document is left alone.
                    if (!migrationEntries.Any(x => x.NewValue == client.ExternalNumber ||
                        x.OldValue == client.ExternalNumber))
                    {
                        continue;
                    }

                    workflowDocumentManager.SetClientToDocument(uidId, client.Id);

                    // The reassignment has already happened by this point, and only the report is
                    // skipped.
                    if (FormTools.IsMainFormMinimized())
                    {
                        continue;
                    }

                    ProgressReport progressReport = new ProgressReport();
                    progressReport.Text = "Document " + uidId + " updated for " + client.FullName;
                    // Percentage over all archive ids, so skipped documents still advance it.
                    progressReport.PercentComplete = (i + 1) * 100 / uidIds.Count;
                    progress.Report(progressReport);
                }
            }
            else
            {
                foreach (var migrationEntry in migrationEntries)
                {
                    // Looked up by the new number, which UpdateClients has already written. For a
                    // merged entry this finds the client that kept the number.
                    var client = clientService.GetByExternalNumber(migrationEntry.NewValue);
                    var documentUidIds = documentService.GetArchiveIdsByClientId(client.Id);
                    for (int i = 0; i < documentUidIds.Count; i++)
                    {
                        var uidId = documentUidIds[i];
                        workflowDocumentManager.SetClientToDocument(uidId, client.Id);

                        if (FormTools.IsMainFormMinimized())
                        {
                            continue;
                        }

                        ProgressReport progressReport = new ProgressReport();
                        progressReport.Text = "Document " + uidId + " updated for " + client.FullName;
                        // The percentage restarts at zero for each entry, because it counts only
                        // that client's documents.
                        progressReport.PercentComplete = (i + 1) * 100 / documentUidIds.Count;
                        progress.Report(progressReport);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the default profile in two ways: it renames custom setting keys that end in an
        /// underscore followed by an old value, and it replaces old values inside five list-type
        /// settings. The profile is saved once, and only if something changed.
        /// </summary>
        private void UpdateProfile(List<MigrationEntry> migrationEntries, IProgress<ProgressReport> progress)
        {
            var profileService = Kernel.Instance.Get<IProfileService>();
            var profile = profileService.GetDefaultProfile();

            var hasUpdates = false;

            // The keys are copied first because the loop adds and removes dictionary entries. A
            // renamed key is therefore never visited again in this loop.
            var allCustomSettingKeys = profile.CustomSettings.Keys.ToList();
            foreach (var key in allCustomSettingKeys)
            {
                foreach (var migrationEntry in migrationEntries)
                {
                    if (!key.EndsWith($"_{migrationEntry.OldValue}"))
                    {
                        continue;
                    }

                    var val = profile.CustomSettings[key];
                    // Example: key "Filter_100" with entry "100" to "200" moves its value to
                    // "Filter_200", and the old key is then removed.
                    profile.CustomSettings[key.Replace(migrationEntry.OldValue, migrationEntry.NewValue)] = val;
                    profile.CustomSettings.Remove(key);
                    hasUpdates = true;
                    // A key is renamed by at most one entry, the first one that matches its
                    // suffix.
                    break;
                }
            }

            foreach (var migrationEntry in migrationEntries)
            {
                // The same five settings are checked for every entry, and |= records any change
                // without stopping the remaining calls.
                hasUpdates |= ReplaceProfileValue(profile, ProfileCustomSettingConstants.Jalretor_MasterData_FilterSenderByCollectionAccount, migrationEntry);
                hasUpdates |= ReplaceProfileValue(profile, ProfileCustomSettingConstants.Jalretor_MasterData_FilterSenderByPrefix, migrationEntry);
                hasUpdates |= ReplaceProfileValue(profile, ProfileCustomSettingConstants.JalretorClientNumbersToSyncConfigurationKeyName, migrationEntry);
                hasUpdates |= ReplaceProfileValue(profile, ProfileCustomSettingConstants.docuware_client_numbers, migrationEntry);
                hasUpdates |= ReplaceProfileValue(profile, ProfileCustomSettingConstants.Recognition_SenderRecognition_FilterByLocation, migrationEntry);
            }

            if (hasUpdates)
            {
                profileService.Update(profile);
            }
        }

        /// <summary>
        /// Replaces every trimmed line of a multi-value setting that equals the entry's old value
        /// and keeps the other lines in their original order. It returns whether anything matched.
        /// </summary>
        private bool ReplaceProfileValue(Profile profile, string key, MigrationEntry migrationEntry)
        {
            var hasUpdates = false;
            // The comparison uses trimmed values, and the values written back are trimmed as well.
            var strings = profile.GetCustomSettingValues(key, "").Select(x => x.Trim());
            var numbers = new List<string>();
            foreach (var line in strings)
            {
                if (line == migrationEntry.OldValue)
                {
                    numbers.Add(migrationEntry.NewValue);
                    hasUpdates = true;
                }
                else
                {
                    numbers.Add(line);
                }
            }

            // Writes back only when a line matched, so a setting with no match keeps its stored
            // form exactly.
            if (hasUpdates)
            {
                profile.SetCustomSettingValues(key, numbers);
            }

            return hasUpdates;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Stores each entry's old value in its ExternalClientNumber. Because this runs before any
        /// other step, that property keeps the original number no matter what the later steps
        /// change.
        /// </summary>
        private void PrepareMigrationEntries(List<MigrationEntry> migrationEntries, IProgress<ProgressReport> progress)
        {
            for (var i = 0; i < migrationEntries.Count; i++)
            {
                var migrationEntry = migrationEntries[i];
                migrationEntry.ExternalClientNumber = migrationEntry.OldValue;

                if (FormTools.IsMainFormMinimized())
                {
                    continue;
                }

                // These reports carry a Context and a percentage but no text.
                var progressReport = new ProgressReport
                {
                    Context = "PrepareMigrationEntries",
                    PercentComplete = (i + 1) * 100 / migrationEntries.Count
                };
                progress.Report(progressReport);
            }
        }

        /// <summary>
        /// Calls the four-argument overload twice: first with the client number field as both field
        /// arguments, then with the company field and the client number field.
        /// </summary>
        private void MigrateLookups(List<MigrationEntry> migrationEntries, IProgress<ProgressReport> progress)
        {
            var fieldService = Kernel.Instance.Get<IFieldService>();
            Field clientField = fieldService.GetFieldByInternalName("ExternalClientNumber");
            MigrateLookups(migrationEntries, progress, clientField, clientField);

            Field companyField = fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa3");
            MigrateLookups(migrationEntries, progress, companyField, clientField);
        }

        /// <summary>
        /// Calls the four-argument overload in the same pattern as MigrateLookups: the client
        /// number field twice, then the company field together with the client number field.
        /// </summary>
        private void MigrateDarkProcessingRules(List<MigrationEntry> migrationEntries, IProgress<ProgressReport> progress)
        {
            var fieldService = Kernel.Instance.Get<IFieldService>();
            Field clientField = fieldService.GetFieldByInternalName("ExternalClientNumber");
            MigrateDarkProcessingRules(migrationEntries, progress, clientField, clientField);

            Field companyField = fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa3");
            MigrateDarkProcessingRules(migrationEntries, progress, companyField, clientField);
        }
        #endregion Private Methods
    }
}
