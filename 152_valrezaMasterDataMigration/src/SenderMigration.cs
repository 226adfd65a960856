/*
 * Renames sender numbers across stored data from a list of old-to-new mapping entries, each either
 * tied to one external client number or, when that number is blank, applied to every client of the
 * default profile. MigrateAsync first requires an online connection. It then prefixes and
 * validates the entries in memory before any write, and only then updates the profile setting,
 * three database tables, supplier training records, archived documents, lookups and dark
 * processing rules, in a fixed order. Steps run one after another on the calling thread, so an
 * exception in one step skips all later steps. Progress is reported per item but suppressed while
 * the main form is minimized.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Recognition;
using Ninject;

namespace valreza.MasterDataMigration
{
    /// <summary>
    /// Base for sender migrations. A subclass only supplies the sender prefix; every migration step
    /// and the order they run in are fixed here.
    /// </summary>
    public abstract class SenderMigration : MigrationBase
    {
        /// <summary>
        /// Shared by all instances and subclasses. The static MigrateSupplierTraining also writes
        /// to it.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(SenderMigration));

        /// <summary>
        /// PrepareMigrationEntries puts this prefix in front of each old and new value that lacks
        /// it. With prefix "K", "1000" becomes "K1000" and "K1000" stays as it is. The prefix must
        /// not be null, because string.StartsWith throws on a null argument.
        /// </summary>
        protected abstract string GetSenderPrefixToMigrate();

        /// <summary>
        /// Runs every step synchronously despite its name. The returned report carries only the
        /// context text and the elapsed time. It throws OperationCanceledException when the
        /// connection check fails or when CheckMapping finds conflicts.
        /// </summary>
        public override MigrationReport MigrateAsync(List<MigrationEntry> migrationEntries, IProgress<ProgressReport> progress)
        {
            var documentManager = WorkflowSession.Instance.WorkflowDocumentManager;
            // The connection is checked before anything is prepared or written, so an offline run
            // leaves the data untouched.
            var isOnline = documentManager.CheckConnection();
            if (!isOnline)
            {
                throw new OperationCanceledException("Connection to Supervisor failed!");
            }

            // The context text is the same for every subclass, whatever prefix it uses.
            var result = new MigrationReport{Context = "KreditorenMigration"};

            var sw = new Stopwatch();
            sw.Start();

            // Order matters here. Prefixing must come first because CheckMapping and every later
            // comparison work on the prefixed values. CheckMapping must come before the first
            // write, so that a rejected mapping aborts the run while only the in-memory entries
            // have changed.
            PrepareMigrationEntries(migrationEntries, progress);
            CheckMapping(migrationEntries, progress);
            UpdateProfile(migrationEntries, progress);
            
            // Each of the following steps loops over the entries on its own and writes as it goes.
            // Nothing here rolls back earlier steps if a later one throws.
            MigrateAddressMappings(migrationEntries, progress);
            MigrateTraining(migrationEntries, progress);
            MigrateStorage(migrationEntries, progress);
            MigrateExporthistory(migrationEntries, progress);
            MigrateTrainingMonitorStatistics(migrationEntries, progress);
            MigrateOldRecognitionResults(migrationEntries, progress);
            MigrateLookups(migrationEntries, progress);
            MigrateDarkProcessingRules(migrationEntries, progress);

            // The stopwatch covers preparation, validation and every migration step, but not the
            // initial connection check.
            sw.Stop();
            result.Elapsed = sw.Elapsed;

            // The closing report at 100 percent asks the user to run a master data reconciliation
            // next.
            progress.Report(new ProgressReport() { Text = "Bitte Stammdatenabgleich durchführen", PercentComplete = 100 });

            return result;
        }

        /// <summary>
        /// Groups entries by client key and rejects two kinds of conflict inside each group. It
        /// collects all conflicts into one text before throwing, so the user sees every problem at
        /// once rather than only the first.
        /// </summary>
        private void CheckMapping(List<MigrationEntry> migrationEntries, IProgress<ProgressReport> progress)
        {
            // The key is the external client number. All blank-client entries share the
            // empty-string key and are compared only with each other, never with client-specific
            // entries.
            var newMappingsPerNumber = new Dictionary<string, List<MigrationEntry>>();
            var sb = new StringBuilder();

            int lastProgress = -1;
            for (var i = 0; i < migrationEntries.Count; i++)
            {
                var migrationEntry = migrationEntries[i];
                // A null client number falls into the same group as the empty string. A
                // whitespace-only number forms its own group, although the later steps treat it as
                // blank too.
                var clientKey = migrationEntry.ExternalClientNumber ?? string.Empty;
                if (!newMappingsPerNumber.ContainsKey(clientKey))
                {
                    newMappingsPerNumber[clientKey] = new List<MigrationEntry>();
                }
                newMappingsPerNumber[clientKey].Add(migrationEntry);

                // Only the progress report is skipped here. The entry has already been added to
                // its group above.
                if (FormTools.IsMainFormMinimized())
                {
                    continue;
                }

                // Integer division gives whole percentages. With 3 entries the values are 33, 66
                // and 100. Reporting only on change limits a 10,000-entry run to at most 100
                // reports. An empty list never enters the loop, so there is no division by zero.
                var progressPercent = (i + 1) * 100 / migrationEntries.Count;
                if (progressPercent != lastProgress)
                {
                    progress.Report(new ProgressReport() { Context = "CheckMapping", PercentComplete = progressPercent });
                    lastProgress = progressPercent;
                }
            }

            var countError1 = 0;
            foreach (var pair in newMappingsPerNumber)
            {
                // A duplicate means two different old values map to the same new value within one
                // client key. Those senders would end up merged under one number.
                var duplicates = pair.Value.GroupBy(x => x.NewValue);
                foreach (var grouping in duplicates)
                {
                    var hasDuplicate = grouping.Count() > 1;
                    if (hasDuplicate)
                    {
                        // The header is added once, just before the first duplicate.
                        if (countError1 == 0)
                        {
                            sb.AppendLine("Found Duplicate New-Values:");
                        }
                        countError1++;
                        var externalClientNumber = pair.Key;
                        var newValue = grouping.Key;
                        var oldValue = string.Join(",", grouping.Select(x => x.OldValue));
                        // With client "7" and entries A→X and B→X, this writes "#0001 MX"-style
                        // lines such as "#0001 M7 New:X Old:A,B". The counter is zero-padded to
                        // four digits.
                        sb.AppendLine($"#{countError1:0000} M{externalClientNumber} New:{newValue} Old:{oldValue} ");
                    }
                }
            }

            // The second check flags any value that is both an old and a new value within the same
            // client key. Examples are chains like A→B plus B→C, swaps, or a self-mapping A→A.
            // Because the per-entry updates run one after another, rows renamed by one entry could
            // then be picked up again by the next.
            var countError2 = 0;
            foreach (var pair in newMappingsPerNumber)
            {
                // Hash sets drop repeated values, so each overlapping value is reported once per
                // client key, however many entries contain it.
                var oldHashSet = pair.Value.Select(x => x.OldValue).ToHashSet();
                var newHashSet = pair.Value.Select(x => x.NewValue).ToHashSet();

                foreach (string newValue in newHashSet)
                {
                    if (oldHashSet.Contains(newValue))
                    {
                        if (countError2 == 0)
                        {
                            sb.AppendLine("Found Overlapping Old/New-Values:");
                        }
                        countError2++;
                        var externalClientNumber = pair.Key;
                        sb.AppendLine($"#{countError2:0000} M{externalClientNumber} Old|New:{newValue} ");
                    }
                }
            }

            // Any conflict logs the full text as fatal, shows it as the report context at 100
            // percent, and cancels the run. At that point only the prefixing of the in-memory
            // entries has happened.
            if (countError1 > 0 || countError2 > 0)
            {
                var text = sb.ToString();
                _log.Fatal(text);
                ProgressReport report = new ProgressReport { Context = text, PercentComplete = 100};
                progress.Report(report);
                throw new OperationCanceledException(text);
            }
        }

        private void MigrateOldRecognitionResults(List<MigrationEntry> migrationEntries, IProgress<ProgressReport> progress)
        {
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            Field supplier = fieldService.GetFieldByInternalName("SupplierRefId");
            int field = supplier.Id;
            var db = IoC_Kernel.Kernel.Instance.Get<IDatabaseNonQueryService>();
            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();

            var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
            var profile = profileService.GetDefaultProfile();
        }

        /// <summary>
        /// Rewrites the Number column of TrainingMonitorStatistics from old to new value, scoped by
        /// client id.
        /// </summary>
        private void MigrateTrainingMonitorStatistics(List<MigrationEntry> migrationEntries, IProgress<ProgressReport> progress)
        {
            var db = IoC_Kernel.Kernel.Instance.Get<IDatabaseNonQueryService>();
            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
            var profile = profileService.GetDefaultProfile();

            for (int i = 0; i < migrationEntries.Count; i++)
            {
                var migrationEntry = migrationEntries[i];
                // A blank client number fans the update out to every client of the default
                // profile. The client list is fetched again for each such entry.
                if (string.IsNullOrWhiteSpace(migrationEntry.ExternalClientNumber))
                {
                    var clients = clientService.GetClientsByProfile(profile.Id);
                    foreach (var client in clients)
                    {
                        // EscapeSql doubles single quotes so each value stays inside its string
                        // literal. The client id is an integer and is inserted without quotes.
                        db.ExecuteNonQueryWithRetry($"UPDATE [dbo].[TrainingMonitorStatistics] SET [Number] = '{EscapeSql(migrationEntry.NewValue)}' WHERE [ClientId] = {client.Id} AND [Number] = '{EscapeSql(migrationEntry.OldValue)}'");
                    }
                }
                else
                {
                    // For a client-specific entry, the client is looked up by its external number
                    // and exactly one update runs.
                    var client = clientService.GetByExternalNumber(migrationEntry.ExternalClientNumber);
                    db.ExecuteNonQueryWithRetry($"UPDATE [dbo].[TrainingMonitorStatistics] SET [Number] = '{EscapeSql(migrationEntry.NewValue)}' WHERE [ClientId] = {client.Id} AND [Number] = '{EscapeSql(migrationEntry.OldValue)}'");
                }

                // The update for this entry has already run. Minimizing the main form only
                // suppresses the report.
                if (FormTools.IsMainFormMinimized())
                {
                    continue;
                }

                var report = new ProgressReport { Text = $"MigrateTrainingMonitorStatistics: {migrationEntry.OldValue} to {migrationEntry.NewValue}" };
                // Unlike CheckMapping, this reports after every entry, even when the percentage
                // has not changed.
                report.PercentComplete = (i + 1) * 100 / migrationEntries.Count;
                progress.Report(report);
            }
        }

        /// <summary>
        /// Same per-entry fan-out as the statistics step, applied to the ExternalNumber column of
        /// AddressMappings.
        /// </summary>
        private void MigrateAddressMappings(List<MigrationEntry> migrationEntries, IProgress<ProgressReport> progress)
        {
            var db = IoC_Kernel.Kernel.Instance.Get<IDatabaseNonQueryService>();
            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
            var profile = profileService.GetDefaultProfile();

            for (int i = 0; i < migrationEntries.Count; i++)
            {
                var migrationEntry = migrationEntries[i];
                if (string.IsNullOrWhiteSpace(migrationEntry.ExternalClientNumber))
                {
                    var clients = clientService.GetClientsByProfile(profile.Id);
                    foreach (var client in clients)
                    {
                        db.ExecuteNonQueryWithRetry($"UPDATE [dbo].[AddressMappings] SET [ExternalNumber] = '{EscapeSql(migrationEntry.NewValue)}' WHERE [ClientId] = {client.Id} AND [ExternalNumber] = '{EscapeSql(migrationEntry.OldValue)}'");
                    }
                }
                else
                {
                    var client = clientService.GetByExternalNumber(migrationEntry.ExternalClientNumber);
                    db.ExecuteNonQueryWithRetry($"UPDATE [dbo].[AddressMappings] SET [ExternalNumber] = '{EscapeSql(migrationEntry.NewValue)}' WHERE [ClientId] = {client.Id} AND [ExternalNumber] = '{EscapeSql(migrationEntry.OldValue)}'");
                }

                if (FormTools.IsMainFormMinimized())
                {
                    continue;
                }

                var report = new ProgressReport { Text = $"MigrateAddressMappings: {migrationEntry.OldValue} to {migrationEntry.NewValue}" };
                report.PercentComplete = (i + 1) * 100 / migrationEntries.Count;
                progress.Report(report);
            }
        }

        /// <summary>
        /// Same fan-out pattern for FileCountHistory. The update is additionally restricted to the
        /// default profile's id, so rows of other profiles keep the old number.
        /// </summary>
        private static void MigrateExporthistory(List<MigrationEntry> migrationEntries, IProgress<ProgressReport> progress)
        {
            var db = IoC_Kernel.Kernel.Instance.Get<IDatabaseNonQueryService>();
            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
            var profile = profileService.GetDefaultProfile();

            for (int i = 0; i < migrationEntries.Count; i++)
            {
                var migrationEntry = migrationEntries[i];
                if (string.IsNullOrWhiteSpace(migrationEntry.ExternalClientNumber))
                {
                    var clients = clientService.GetClientsByProfile(profile.Id);
                    foreach (var client in clients)
                    {
                        db.ExecuteNonQueryWithRetry($"UPDATE [dbo].[FileCountHistory] SET [ExternalNumber] = '{EscapeSql(migrationEntry.NewValue)}' " +
                                                    $" WHERE [ClientId] = {client.Id} AND [ProfileId] = {profile.Id} AND [ExternalNumber] = '{EscapeSql(migrationEntry.OldValue)}'");
                    }
                }
                else
                {
                    var client = clientService.GetByExternalNumber(migrationEntry.ExternalClientNumber);
                    db.ExecuteNonQueryWithRetry($"UPDATE [dbo].[FileCountHistory] SET [ExternalNumber] = '{EscapeSql(migrationEntry.NewValue)}' " +
                                                $" WHERE [ClientId] = {client.Id} AND [ProfileId] = {profile.Id} AND [ExternalNumber] = '{EscapeSql(migrationEntry.OldValue)}'");
                }

                if (FormTools.IsMainFormMinimized())
                {
                    continue;
                }

                var report = new ProgressReport { Text = $"MigrateExporthistory: {migrationEntry.OldValue} to {migrationEntry.NewValue}" };
                report.PercentComplete = (i + 1) * 100 / migrationEntries.Count;
                progress.Report(report);
            }
        }

        /// <summary>
        /// Resolves the supplier and external-client-number fields by internal name and passes
        /// them, with the entries, to the overload that takes both fields.
        /// </summary>
        private void MigrateDarkProcessingRules(List<MigrationEntry> migrationEntries, IProgress<ProgressReport> progress)
        {
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var supplier = fieldService.GetFieldByInternalName("SupplierRefId");
            var extClientNo = fieldService.GetFieldByInternalName("ExternalClientNumber");
            MigrateDarkProcessingRules(migrationEntries, progress, supplier, extClientNo);
        }

        /// <summary>
        /// Resolves the same two fields as the dark-processing step and hands them to the lookup
        /// overload.
        /// </summary>
        private void MigrateLookups(List<MigrationEntry> migrationEntries, IProgress<ProgressReport> progress)
        {
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var supplier = fieldService.GetFieldByInternalName("SupplierRefId");
            var extClientNo = fieldService.GetFieldByInternalName("ExternalClientNumber");
            MigrateLookups(migrationEntries, progress, supplier, extClientNo);
        }

        /// <summary>
        /// Applies MigrateSupplierTraining to each entry, once per affected client. Blank client
        /// numbers expand to every client of the default profile, as in the SQL steps.
        /// </summary>
        private static void MigrateTraining(List<MigrationEntry> migrationEntries, IProgress<ProgressReport> progress)
        {
            var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
            var profile = profileService.GetDefaultProfile();

            for (var i = 0; i < migrationEntries.Count; i++)
            {
                var migrationEntry = migrationEntries[i];
                if (string.IsNullOrWhiteSpace(migrationEntry.ExternalClientNumber))
                {
                    var clients = clientService.GetClientsByProfile(profile.Id);
                    foreach (var client in clients)
                    {
                        MigrateSupplierTraining(supplierService, migrationEntry, profile, client, progress);
                    }
                }
                else
                {
                    var client = clientService.GetByExternalNumber(migrationEntry.ExternalClientNumber);
                    MigrateSupplierTraining(supplierService, migrationEntry, profile, client, progress);
                }

                if (FormTools.IsMainFormMinimized())
                {
                    continue;
                }

                var report = new ProgressReport { Text = $"MigrateTraining: {migrationEntry.OldValue} to {migrationEntry.NewValue}" };
                report.PercentComplete = (i + 1) * 100 / migrationEntries.Count;
                progress.Report(report);
            }
        }

        /// <summary>
        /// Moves one sender number for one client while keeping a single supplier record under the
        /// new number. When suppliers already exist under both numbers, the one with more trained
        /// field rules survives. Otherwise the old supplier is simply renamed.
        /// </summary>
        private static void MigrateSupplierTraining(
            ISupplierService supplierService,
            MigrationEntry migrationEntry,
            Profile profile,
            Learning.Domain.Entities.Addresses.Clients.Client client,
            IProgress<ProgressReport> progress)
        {
            // If no supplier has the old number for this client, nothing is changed for it.
            var supplierOld = supplierService.TryGetSupplier(migrationEntry.OldValue, profile.Id, client.Id, AddressType.Jalretor, false);
            if (supplierOld != null)
            {
                // A supplier found with the same id as the old one is treated like "no new
                // supplier" and falls through to the plain rename below.
                var supplierNew = supplierService.TryGetSupplier(migrationEntry.NewValue, profile.Id, client.Id, AddressType.Jalretor, false);

                //WICHTIG!! supplier.Id und supplier.CustomerSupplierNumber sind primary keys. deshalb kann beim
                //Träning nicht einfach die CustomerSupplierNumber geändert bzw die SuppplierId beim Field upgedated werden!
                if(supplierNew != null && supplierNew.Id != supplierOld.Id)
                {
                    // Keeps the supplier with more trained field rules. With 12 rules on the new
                    // supplier and 5 on the old, the old one is deleted. With 5 and 5, or 3 and 8,
                    // the new one is deleted and the old one takes over its number.
                    var s = IoC_Kernel.Kernel.Instance.Get<IStatisticService>();
                    var countNew = s.GetNumberOfTrainedFieldsRules(supplierNew.Id);
                    var countOld = s.GetNumberOfTrainedFieldsRules(supplierOld.Id);

                    bool deleteOld;
                    if(countNew > countOld)
                    {
                        deleteOld = true;
                    }
                    else if(countNew < countOld)
                    {
                        deleteOld = false;
                    }
                    else
                    {
                        deleteOld = false; // sonst könnten wir bei vollständiger Migration gleiche Absender gegenseitig löschen bzw umbenennen?
                    }

                    // The old supplier is flagged Deleted and saved before DeleteSupplier runs.
                    // The existing supplier under the new number stays unchanged.
                    if (deleteOld)
                    {
                        var report = new ProgressReport();
                        report.Text = $"MigrateTraining: Delete/Override {supplierOld.CustomerSupplierNumber} ({countOld} Rules) by {supplierNew.CustomerSupplierNumber} ({countNew} Rules)";
                        _log.Warn(report.Text);
                        report.PercentComplete = default;
                        progress.Report(report);

                        // gelöschte sollen nicht mehr zuweisbar sein
                        supplierOld.Deleted = true;
                        supplierService.UpdateSupplier(supplierOld);
                        // bisherigen absender löschen, da auf diese nummer migriert wird.
                        supplierService.DeleteSupplier(supplierOld);
                    }
                    else
                    {
                        // In this branch the new supplier's record is discarded, so the old one,
                        // with at least as many rules, inherits the new number.
                        var report = new ProgressReport();
                        report.Text = $"MigrateTraining: Delete/Override {supplierNew.CustomerSupplierNumber} ({countNew} Rules) by {supplierOld.CustomerSupplierNumber} ({countOld} Rules)";
                        _log.Warn(report.Text);
                        report.PercentComplete = default;
                        progress.Report(report);

                        // gelöschte sollen nicht mehr zuweisbar sein
                        supplierNew.Deleted = true;
                        supplierNew.CustomerSupplierNumber += "_DELETED"; //constraint verwendet niemand mehr, soll aber trotzdem unique bleiben
                        // This save must happen before the old supplier takes the new number
                        // further down. Until then the new number is still held by this record,
                        // and the uniqueness constraint would reject the rename.
                        supplierService.UpdateSupplier(supplierNew);

                        // Absender rekuperieren NACHDEM der alte user entsprechend umbenannt wurde.
                        if (supplierOld.Deleted)
                        {
                            supplierOld.Deleted = false;
                            // The old number is read into the comment here, before the next
                            // assignment overwrites it. For example, "…Alte Nummer: K1000" is
                            // recorded before the supplier becomes K2000.
                            supplierOld.Comment = "Absender " + migrationEntry.NewValue + " durch MigrationsTool aktiviert. Alte Nummer: " + supplierOld.CustomerSupplierNumber;
                            supplierOld.Active = true;
                        }

                        //rename old top new, weil constraint des users sonst probleme macht
                        supplierOld.CustomerSupplierNumber = migrationEntry.NewValue;
                        supplierService.UpdateSupplier(supplierOld);

                        // bisherigen absender löschen, da auf diese nummer migriert wurde (constraint).
                        supplierService.DeleteSupplier(supplierNew);
                    }
                }
                else//gab noch keinen absender mit neuer nummer
                {
                    // No other supplier holds the new number yet. The old supplier is reactivated
                    // if it was deleted, then renamed in place.
                    if (supplierOld.Deleted)
                    {
                        supplierOld.Deleted = false;
                        supplierOld.Comment = "Absender " + migrationEntry.NewValue + " durch MigrationsTool aktiviert. Alte Nummer: " + supplierOld.CustomerSupplierNumber;
                        supplierOld.Active = true;
                    }

                    supplierOld.CustomerSupplierNumber = migrationEntry.NewValue;
                    supplierService.UpdateSupplier(supplierOld);
                }
            }
        }

        /// <summary>
        /// Reassigns the supplier on archived documents. This step iterates all archive ids rather
        /// than the entries, so its progress is based on the number of documents.
        /// </summary>
        private void MigrateStorage(List<MigrationEntry> migrationEntries, IProgress<ProgressReport> progress)
        {
            var documentService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();
            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
            var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
            var profile = profileService.GetDefaultProfile();

            // The ids are fetched before the second connection check. The check is repeated
            // because this step writes through the workflow document manager, and earlier steps
            // may have taken a long time.
            var ids = documentService.GetAllArchiveIds();
            var documentManager = WorkflowSession.Instance.WorkflowDocumentManager;
            var isOnline = documentManager.CheckConnection();
            if (!isOnline)
            {
                throw new OperationCanceledException("Connection to Supervisor failed!");
            }

            for (int i = 0; i < ids.Count; i++)
            {
                var progressReport = new ProgressReport();
                var id = ids[i];
                // Each document has its own try/catch. Unlike the other steps, a failure here is
                // logged and reported, and the loop moves on to the next document.
                try
                {
                    var clientId = documentService.GetClientIdByArchiveId(id, profile.Id);
                    if (clientId > 0)
                    {
                        var senderNumberOld = documentService.GetSenderNumber(id);
                        if (!string.IsNullOrWhiteSpace(senderNumberOld))
                        {
                            var client = clientService.Get(clientId);
                            
                            // The first entry in list order wins. It must either match the
                            // client's external number or be blank, and it must match the stored
                            // sender number. A blank entry listed before a client-specific one for
                            // the same old value therefore takes precedence.
                            var data = migrationEntries.FirstOrDefault(x => (x.ExternalClientNumber == client.ExternalNumber || string.IsNullOrWhiteSpace(x.ExternalClientNumber)) && x.OldValue == senderNumberOld);
                            if (data != null)
                            {
                                // Because MigrateTraining runs earlier, a supplier may already
                                // carry the new number. If none does, the supplier with the old
                                // number is renamed in place and used.
                                var supplierNew = supplierService.TryGetSupplier(data.NewValue, profile.Id,
                                    client.Id, AddressType.Jalretor, false);
                                //NUR DAMIT DIE BEZEICHNUNG IM DATENBLATT DEM NEUEN LIEFERANTEN ENTSPRICHT, WENN DER NEUE LIEFERANT NICHT REVERTIERT WIRD
                                if (supplierNew == null)
                                {
                                    var supplierOld = supplierService.TryGetSupplier(data.OldValue, profile.Id, client.Id,
                                        AddressType.Jalretor, false);
                                    if (supplierOld != null)
                                    {
                                        supplierOld.CustomerSupplierNumber = data.NewValue;
                                        supplierService.UpdateSupplier(supplierOld);
                                        supplierNew = supplierOld;
                                    }
                                }

                                if (supplierNew != null)
                                {
                                    // The document is pointed at the supplier id, not the number,
                                    // so it follows whichever record holds the new number.
                                    documentManager.SetSupplierToDocument(id, supplierNew.Id);
                                    progressReport.Text = $"Document {id} updated (Set {senderNumberOld} to {data.NewValue})";
                                }
                                else
                                {
                                    progressReport.Text = $"Document {id} not updated (No Sender for {data.NewValue}/{data.OldValue} and {client.ExternalNumber})";
                                }
                            }
                            else
                            {
                                progressReport.Text = $"Document {id} not updated (No Mapping for {senderNumberOld} and {client.ExternalNumber})";
                            }
                        }
                        else
                        {
                            progressReport.Text = $"Document {id} not updated (sender not set)";
                        }
                    }
                    else
                    {
                        progressReport.Text = $"Document {id} not updated (Client not recognized)";
                    }
                }
                catch (Exception e)
                {
                    _log.Error(e);
                    progressReport.Text = $"Document {id} can not be updated: {e.Message}";
                }

                // The document has already been processed. Minimizing the main form only skips the
                // report.
                if (FormTools.IsMainFormMinimized())
                {
                    continue;
                }

                // An empty id list never enters the loop, so ids.Count is never zero here.
                var report = (i + 1) * 100 / ids.Count;
                progressReport.PercentComplete = report;
                progress.Report(progressReport);
            }
        }

        /// <summary>
        /// Changes the entries in place, so every later step and the caller see the prefixed
        /// values. A null old or new value throws on StartsWith.
        /// </summary>
        private void PrepareMigrationEntries(List<MigrationEntry> migrationEntries, IProgress<ProgressReport> progress)
        {
            var prefix = GetSenderPrefixToMigrate();
            int lastProgress = -1;
            for (var i = 0; i < migrationEntries.Count; i++)
            {
                var migrationEntry = migrationEntries[i];
                // The old and new values are checked independently. An entry "K1000"→"2000" with
                // prefix "K" becomes "K1000"→"K2000".
                if (!migrationEntry.OldValue.StartsWith(prefix))
                    migrationEntry.OldValue = prefix + migrationEntry.OldValue;
                if (!migrationEntry.NewValue.StartsWith(prefix))
                    migrationEntry.NewValue = prefix + migrationEntry.NewValue;

                if (FormTools.IsMainFormMinimized())
                {
                    continue;
                }

                // Same rounding and change-only reporting as in CheckMapping.
                var progressPercent = (i + 1) * 100 / migrationEntries.Count;
                if (progressPercent != lastProgress)
                {
                    progress.Report(new ProgressReport() { Context = "PrepareMigrationEntries", PercentComplete = progressPercent });
                    lastProgress = progressPercent;
                }
            }
        }

        /// <summary>
        /// Updates the Jalretor_Unknown_PersAccount setting of the default profile. For each
        /// client, it reads the value (client-level, else global) and, when that value equals an
        /// entry's old value, writes the new value under the client's external number.
        /// </summary>
        private static void UpdateProfile(List<MigrationEntry> migrationEntries, IProgress<ProgressReport> progress)
        {
            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            var profile = profileService.GetDefaultProfile();

            var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();

            var modified = false;
            foreach(var client in clientService.GetClientsByProfile(profile.Id))
            {
                string postingAccount = profile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.Jalretor_Unknown_PersAccount, string.Empty, client.ExternalNumber);
                if (!string.IsNullOrWhiteSpace(postingAccount))
                {
                    // Blank-client and client-specific entries are matched alike. The first match
                    // in list order is used.
                    var data = migrationEntries.FirstOrDefault(x => (string.IsNullOrWhiteSpace(x.ExternalClientNumber) 
                        || x.ExternalClientNumber == client.ExternalNumber) 
                            && postingAccount == x.OldValue);
                    if (data != null)
                    {
                        // The value is written with the client's external number, so a matched
                        // global value such as K9999 gets the new value per client, and each
                        // matching client gets its own write.
                        var valueNew = profile.SetCustomSettingValueForClient(ProfileCustomSettingConstants.Jalretor_Unknown_PersAccount, data.NewValue, client.ExternalNumber);
                        modified = true;
                    }
                }
            }

            // The profile is saved once, and only if at least one client's value changed.
            if(modified)
            {
                profileService.Update(profile);
            }
        }

        /// <summary>
        /// Doubles single quotes, so A'B becomes A''B inside a SQL literal. A null value stays
        /// null, and string interpolation renders it as empty text.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value?.Replace("'", "''");
        }
    }
}
