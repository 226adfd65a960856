/*
 * Imports master data for one client from a remote object repository into local storage, one data
 * area at a time. Import is the entry point: it resolves text placeholders, reads the profile's
 * null-override setting, writes a start entry to the report, then runs each area whose name
 * appears in dataToSync, in a fixed order because some areas depend on others being loaded first.
 * Each area method reads the last successful run from IDataSyncHistoryService, fetches the rows
 * changed since then, filters them by company organisational units and passes them to a value-list
 * updater together with the client's full key list. After a successful sync it records a new run
 * time. Area methods log their own exceptions and add them to the report, so one failing area does
 * not stop the ones after it.
 */
using System;
using System.Data;
using System.Linq;
using System.Diagnostics;
using Ninject;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.ImportExport.RemoteObjectRepository;
using valreza.ImportExport.Import.ValueListHelper;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;
using valreza.Learning.Core.IServices.ValueLists;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Translation.Service;

namespace valreza.ImportExport.Import
{
    public abstract partial class MasterDataSyncFromDataTableRepositoryBase : MasterDataSyncBase
    {
        private static ValueListRowAdapterList _workflowUserListe;


        /// <summary>
        /// Einen Mandanten anhand der Nummer abrufen oder erstellen.
        /// </summary>
        /// <param name="profile">Quellprofil welches zum Datenimport verwendet wird</param>
        /// <param name="clientService">IClientService</param>
        /// <param name="clientNumber">Mandantennummer</param>
        protected Client GetOrCreateClient(Profile profile, IClientService clientService, ref string clientNumber)
        {
            // The lookup is by external number only. The profile is used only when a new client
            // has to be created.
            var result = clientService.GetByExternalNumber(clientNumber);

            if (result == null)
            {
                // A new client gets a generated name built from its number, for example "12"
                // becomes "M12_TODO_SET_NAME". It is inserted before the method returns, so later
                // import steps can rely on it existing.
                result = new Client
                {
                    ExternalNumber = clientNumber,
                    Name = "M" + clientNumber + "_TODO_SET_NAME",
                    ProfileId = profile.Id,
                    AdditionalInformation = String.Empty
                };

                Log.InfoFormatOrConsole("Create Client: " + result.FullName);
                clientService.Insert(result);
            }

            // Mandantennummer für den weiteren Import ggf. übernehmen
            clientNumber = result.ExternalNumber;

            // Because clientNumber is passed by ref, the caller's variable now holds the number
            // stored on the returned client, and later steps use that same value.
            return result;
        }

        /// <summary>
        /// Import the data tables from data export definition and store them in the central storage.
        /// </summary>
        /// <param name="dataToSync">Liste der gewünschten zu importierenden Datenbereiche</param>
        protected void Import(
            CommonDataExchangeReport report,
            Client client,
            IRemoteObjectRepository remoteObjectRepository,
            Profile profile,
            DataToSyncList dataToSync,
            string companyLevel2Key = null)
        {
            // A null client turns into an empty number. Report entries are then keyed by "", and
            // the translation setup below is skipped.
            string externalNumber = client != null ? client.ExternalNumber : "";
            // Placeholders are resolved once, before any area calls GetData, using the client
            // number and the optional level-2 key.
            RemoteObjectRepositorySolveTextPlaceHolder.SolveTextPlaceHolders(
                remoteObjectRepository, externalNumber, companyLevel2Key);

            // The setting is read per client and falls back to the global value, defaulting to
            // false. Only the supplier, debitor and form imports receive it.
            bool doNotOverrideExistingValuesWithNull =
                profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.MasterDataSync_DoNotOverrideExistingValuesWithNull, false, externalNumber);

            /* für Debug-Zwecke besteht die Möglichkeit, hier die zu importierenden Bereiche
             * explizit vorzugeben. */
            DebugImportOverwrite.DataToSync(ref dataToSync);

            // Timing starts after the setup above. The elapsed time is reported at the very end of
            // the method.
            var durationWatcher = Stopwatch.StartNew();

            // dataToSync is written through its string form, so the start entry shows which areas
            // were requested for this client.
            string currentClientInfo = $@"Import Data for: {externalNumber} ({dataToSync})";
            report.Add(externalNumber,
                currentClientInfo,
                ReportEntryType.Info, null);
            // Console output happens only when the process runs interactively. The log and report
            // entries are written in every case.
            if (Environment.UserInteractive)
            {
                ConsoleTools.FillLineWithChar('#');
                Console.WriteLine(currentClientInfo);
            }
            Log.Info(currentClientInfo);

            // Initialize translation for logging, the LCID is determined from the profile.
            if (!String.IsNullOrWhiteSpace(externalNumber))
            {
                // A failure to resolve the LCID or to start the translation session is only
                // logged. The import continues with whatever translation state already exists.
                try
                {
                    var helper = IoC_Kernel.Kernel.Instance.Get<Learning.Core.IServices.ISystemLogTranslationHelper>();
                    int lcid = helper.GetLCID(profile, externalNumber);
                    TranslationSession.Instance.Initialize(lcid);
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                }
            }

            // This check is called before most areas, so it runs between the long-running steps
            // and not just once per client.
            SystemOverloadByTimeProtector.CheckForIdleMode();
            // Either name leads to the same UpdateClient call, which receives the already resolved
            // client.
            if (dataToSync.Contains("Clients")
                || dataToSync.Contains("CompanyOrganizationvalreZa3"))
            {
                UpdateClient(report, client, remoteObjectRepository, profile);
            }

            // dient dem Sync des Neuinstallationswizards, es soll die Liste der
            // neu eingelesen Workflow-Leser im Tabellarischen ValueListen-Import
            // verwendet werden.

            SystemOverloadByTimeProtector.CheckForIdleMode();
            // The shared per-sender workflow user list is emptied before the supplier import. The
            // "User" step further down then syncs only entries gathered during this call, not
            // leftovers from an earlier client.
            GetWorkflowUserPerSenderList().Clear();
            if (dataToSync.Contains("Supplier"))
            {
                ImportSuppliers(report, client, remoteObjectRepository,
                    doNotOverrideExistingValuesWithNull, profile, companyLevel2Key);
            }

            SystemOverloadByTimeProtector.CheckForIdleMode();
            if (dataToSync.Contains("Debitor"))
            {
                ImportDebitors(report, client, remoteObjectRepository,
                    doNotOverrideExistingValuesWithNull, profile, companyLevel2Key);
            }

            if (dataToSync.Contains("Formulare"))
            {
                ImportFormulars(report, client, remoteObjectRepository,
                    doNotOverrideExistingValuesWithNull, profile, companyLevel2Key);
            }

            SystemOverloadByTimeProtector.CheckForIdleMode();
            if (dataToSync.Contains("User"))
            {
                // The same list instance that was cleared above is read here, after the supplier,
                // debitor and form areas have run.
                ValueListRowAdapterList liste = GetWorkflowUserPerSenderList();
                // Removal of old values is requested only when the repository is not doing a
                // difference sync, that is, when it delivers the complete data set.
                var removeOldValues = !remoteObjectRepository.EnableDifferenceSync;
                // The key list is built from the collected rows themselves, one KeyValue per row.
                var keys = liste.Data.Select((x => x.KeyValue)).ToList();
                CreateValueListUpdater(profile).SyncRowData(report, liste, "SupplierWorkflowStepUsers", client,
                    liste.Count>0, keys, removeOldValues);
            }

            // Import by order data model
            // order positions are updated / insert the first time
            // order header must be updated / insert the latest for the order object model
            // includes JobNumber
            SystemOverloadByTimeProtector.CheckForIdleMode();
            // Any one of these names starts all three imports, in this order. The full dataToSync
            // is passed on so that each method can decide which subsets it handles.
            if (dataToSync.Contains("JobNumber")
                || dataToSync.Contains("JobNumberPositions")
                || dataToSync.Contains("TransportHilfsmittel")
                || dataToSync.Contains("Auftragsreferenzen")
                || dataToSync.Contains("Auftragsreferenz1")
                || dataToSync.Contains("Auftragsreferenz2")
                || dataToSync.Contains("Auftragsreferenz3")
                || dataToSync.Contains("Hauptauftragsnummer1")
                || dataToSync.Contains("Hauptauftragsnummer2")
                || dataToSync.Contains("Hauptauftragsnummer3")
            )
            {
                ImportAuftragspositionen(report, client, remoteObjectRepository, profile, dataToSync, companyLevel2Key);
                ImportAuftraege(report, client, remoteObjectRepository, profile, dataToSync, companyLevel2Key);
                ImportAuftragsreferenzen(report, client, remoteObjectRepository, profile, dataToSync, companyLevel2Key);
            }

            /* eigentlich nicht so gut gelöst, ich habe das so gemacht, um zu überprüfen, ob z.B. quanetro aktiv ist */
            if (ProfileExtension.IsBookingProduct(profile))
            {
                SystemOverloadByTimeProtector.CheckForIdleMode();
                // TaxKeys runs before PaymentCondition further down in this block. The comment
                // there explains why that order is required.
                if (dataToSync.Contains("TaxKeys"))
                    ImportTaxKeys(report, client, remoteObjectRepository, profile, companyLevel2Key);

                SystemOverloadByTimeProtector.CheckForIdleMode();
                if (dataToSync.Contains("HouseholdServiceType"))
                    ImportHouseholdServiceType(report, client, remoteObjectRepository, profile, companyLevel2Key);

                SystemOverloadByTimeProtector.CheckForIdleMode();
                if (dataToSync.Contains("Sachkonten"))
                    ImportSachkonten(report, client, remoteObjectRepository, profile, companyLevel2Key);

                SystemOverloadByTimeProtector.CheckForIdleMode();
                // "CostCentre" and "CostCenter1" are treated as the same request. "CostCenter2"
                // has its own import.
                if (dataToSync.Contains("CostCentre") || dataToSync.Contains("CostCenter1"))
                    ImportCostCenter(report, client, remoteObjectRepository, profile, companyLevel2Key);

                if (dataToSync.Contains("CostCenter2"))
                    ImportCostCenter2(report, client, remoteObjectRepository, profile, companyLevel2Key);

                if (dataToSync.Contains("CostType"))
                    ImportCostType(report, client, remoteObjectRepository, profile, companyLevel2Key);

                if (dataToSync.Contains("ExternalDocuments"))
                    ImportExternalDocumentsForDuplicateCheck(report, client, remoteObjectRepository, profile, companyLevel2Key);

                SystemOverloadByTimeProtector.CheckForIdleMode();
                // can only import after import tax keys (wg. better performance of getting tax key by account number)
                if (dataToSync.Contains("PaymentCondition"))
                    ImportPaymentConditions(report, client, remoteObjectRepository, profile, companyLevel2Key);

                SystemOverloadByTimeProtector.CheckForIdleMode();
                if (dataToSync.Contains("CostObject"))
                    ImportCostObjects(report, client, remoteObjectRepository, profile, companyLevel2Key);

                SystemOverloadByTimeProtector.CheckForIdleMode();
                // Only the three accounting-attribute areas log a message when they are skipped.
                // The other areas are silently left out when they are not requested.
                if (dataToSync.Contains("AccountingAttribute1"))
                {
                    ImportAccountingAttribute1(report, client, remoteObjectRepository, profile, companyLevel2Key);
                }
                else
                {
                    _log.InfoFormat("Kontierungsmerkmal1-Import wird übersprungen");
                }

                SystemOverloadByTimeProtector.CheckForIdleMode();
                if (dataToSync.Contains("AccountingAttribute2"))
                {
                    ImportAccountingAttribute2(report, client, remoteObjectRepository, profile, companyLevel2Key);
                }
                else
                {
                    _log.InfoFormat("Kontierungsmerkmal2-Import wird übersprungen");
                }

                SystemOverloadByTimeProtector.CheckForIdleMode();
                if (dataToSync.Contains("AccountingAttribute3"))
                {
                    ImportAccountingAttribute3(report, client, remoteObjectRepository, profile, companyLevel2Key);
                }
                else
                {
                    _log.InfoFormat("Kontierungsmerkmal3-Import wird übersprungen");
                }

                if (dataToSync.Contains("Project"))
                    ImportProjects(report, client, remoteObjectRepository, profile, companyLevel2Key);

                SystemOverloadByTimeProtector.CheckForIdleMode();
                // the import of product may changes the tax key and project infos
                if (dataToSync.Contains("Article"))
                {
                    ImportArticle(report, client, remoteObjectRepository, profile, companyLevel2Key);
                }
            }

            // Jobnummern vor Auftragspositionen importieren
            // Projekte vor Produkte

            // Import by order data model
            // order positions are updated / insert the first time
            // order header must be updated / insert the latest for the order object model
            SystemOverloadByTimeProtector.CheckForIdleMode();
            if (dataToSync.Contains("OrderPositions"))
            {
                ImportOrderPositions(report, client, remoteObjectRepository, profile, companyLevel2Key);
            }

            // Auftraegeerst nach Auftragspositionen importieren
            SystemOverloadByTimeProtector.CheckForIdleMode();
            if (dataToSync.Contains("Orders"))
            {
                ImportOrders(report, client, remoteObjectRepository, profile, companyLevel2Key);
            }

            // Import by delivery note data model
            SystemOverloadByTimeProtector.CheckForIdleMode();
            // Either name triggers a single call that handles delivery note headers and positions
            // together.
            if (dataToSync.Contains("DeliveryNotes") ||
                dataToSync.Contains("DeliveryNotePositions"))
            {
                ImportDeliveryNotes(report, client, remoteObjectRepository, profile, companyLevel2Key);
            }

            // The property-management areas are also limited to booking-product profiles. "Quanetro"
            // in the list selects all of them at once.
            if (ProfileExtension.IsBookingProduct(profile))
            {
                SystemOverloadByTimeProtector.CheckForIdleMode();
                if (dataToSync.Contains("Quanetro") || dataToSync.Contains("AccountingAreas"))
                {
                    ImportAccountingAreas(report, client, remoteObjectRepository, profile, companyLevel2Key);
                }

                SystemOverloadByTimeProtector.CheckForIdleMode();
                if (dataToSync.Contains("Quanetro") || dataToSync.Contains("AreaCodes"))
                {
                    ImportAreaCodes(report, client, remoteObjectRepository, profile, companyLevel2Key);
                }

                SystemOverloadByTimeProtector.CheckForIdleMode();
                if (dataToSync.Contains("Quanetro") || dataToSync.Contains("ActivityNumber"))
                {
                    ImportActivityNumbers(report, client, remoteObjectRepository, profile, companyLevel2Key);
                }

                SystemOverloadByTimeProtector.CheckForIdleMode();
                if (dataToSync.Contains("Quanetro") || dataToSync.Contains("DefaultActivity"))
                {
                    ImportDefaultActivities(report, client, remoteObjectRepository, profile, companyLevel2Key);
                }

                SystemOverloadByTimeProtector.CheckForIdleMode();
                if (dataToSync.Contains("Quanetro") || dataToSync.Contains("ActivityTitle"))
                {
                    ImportActivityTitle(report, client, remoteObjectRepository, profile, companyLevel2Key);
                }

                SystemOverloadByTimeProtector.CheckForIdleMode();
                if (dataToSync.Contains("Quanetro") || dataToSync.Contains("Objects"))
                {
                    ImportObjects(report, client, remoteObjectRepository, profile, companyLevel2Key);
                }

                SystemOverloadByTimeProtector.CheckForIdleMode();
                if (dataToSync.Contains("Quanetro") || dataToSync.Contains("RentalUnits"))
                {
                    ImportRentalUnits(report, client, remoteObjectRepository, profile, companyLevel2Key);
                }

                SystemOverloadByTimeProtector.CheckForIdleMode();
                if (dataToSync.Contains("Quanetro") || dataToSync.Contains("TenantsAndOwners"))
                {
                    ImportTenantsAndOwners(report, client, remoteObjectRepository, profile, companyLevel2Key);
                }
            }

            SystemOverloadByTimeProtector.CheckForIdleMode();
            // This is a prefix match, so for example "UserDefined1" and "UserDefined2" together
            // still cause only one call. The method gets the whole list so it can pick out the
            // individual entries.
            if (dataToSync.Any(x => x.StartsWith("UserDefined")))
            {
                ImportUserDefined(report, client, remoteObjectRepository, profile, companyLevel2Key, dataToSync);
            }

            SystemOverloadByTimeProtector.CheckForIdleMode();
            if (dataToSync.Contains("CompanyOrganizationvalreZa4"))
            {
                ImportCompanyOrganizationvalreZa4(report, client, remoteObjectRepository, profile, companyLevel2Key);
            }

            SystemOverloadByTimeProtector.CheckForIdleMode();
            if (dataToSync.Contains("CompanyOrganizationvalreZa5")
                || dataToSync.Contains("Departments"))
            {
                // "Departments" is an alias for level 5. If that level's own table returns no
                // data, ImportCompanyOrganizationvalreZa5 falls back to the departments table.
                ImportCompanyOrganizationvalreZa5(report, client, remoteObjectRepository, profile, companyLevel2Key);
            }

            SystemOverloadByTimeProtector.CheckForIdleMode();
            // "User" therefore triggers two things: the workflow user sync above and this level-6
            // import, which falls back to the contact person table.
            if (dataToSync.Contains("CompanyOrganizationvalreZa6")
                || dataToSync.Contains("User"))
            {
                ImportCompanyOrganizationvalreZa6(report, client, remoteObjectRepository, profile, companyLevel2Key);
            }

            SystemOverloadByTimeProtector.CheckForIdleMode();
            if (dataToSync.Contains("CompanyOrganizationvalreZa7"))
            {
                ImportCompanyOrganizationvalreZa7(report, client, remoteObjectRepository, profile, companyLevel2Key);
            }

            // The duration entry is written even when areas failed, because the area methods catch
            // their own exceptions and return normally.
            durationWatcher.Stop();
            string spanText = HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(durationWatcher);
            report.Add(externalNumber, $"Dauer für den Mandanten {externalNumber}: {spanText}",
                ReportEntryType.Info, null);
        }

        /// <summary>
        /// Syncs external documents, used for duplicate checks, as the "DocumentRecord" value list.
        /// Unlike the organisation-level imports, it advances the sync history only when at least
        /// one row was imported.
        /// </summary>
        private void ImportExternalDocumentsForDuplicateCheck(
            CommonDataExchangeReport report,
            Client client,
            IRemoteObjectRepository remoteObjectRepository,
            Profile profile,
            string coe2Key)
        {
            try
            {
                CheckCoe2GlobalField(
                    "DocumentRecord",
                    profile,
                    out var isCoe2Relevant,
                    out var checkExportRelevant);

                // If the area is not export-relevant for the profile, the method returns without a
                // report entry and leaves the sync history untouched.
                if (!checkExportRelevant)
                    return;

                var dataSyncHistoryService = IoC_Kernel.Kernel.Instance.Get<IDataSyncHistoryService>();
                // The last run is stored per client under the key "ExternalDocuments". The same
                // key is written back by SetSuccessfulRun below.
                DateTime lastRun = dataSyncHistoryService.GetLastRun(client.Id, "ExternalDocuments");
                // The run time is taken before the fetch, so rows that change while the data is
                // being read fall after the recorded time and are picked up again next time.
                DateTime syncDateTime = DateTime.Now;

                // The last argument passes false here, while the organisation-level imports pass
                // their own area-relevance flag.
                var dataSet = remoteObjectRepository.GetData(TableViewOrFileNames.EXTERNEDOKUMENTE,
                    client.ExternalNumber, lastRun, false);

                dataSet = FilterByCompanyOrganizationalUnit2(coe2Key, dataSet, isCoe2Relevant);
                // The level-3 filter is called with false, while the organisation-level imports
                // pass isBereicheRelevant.
                dataSet = FilterByCompanyOrganizationalUnit3(client, dataSet, false);

                // When nothing changed since the last run, no sync is done, no success entry is
                // written and the stored run time stays where it was.
                if (dataSet != null && dataSet.Rows.Count > 0)
                {
                    // The run time can only move back, to the newest "Änderungsdatum" found in the
                    // fetched rows. This keeps the value passed to SetSuccessfulRun from running
                    // ahead of the data actually seen.
                    syncDateTime = GetMaxLastChangeOnFromDataTable(dataSet,
                        syncDateTime, profile);

                    var nkAttributeName = "Schlüssel";

                    // GetKeysForClient takes no last-run date, so it returns the client's complete
                    // key set for this table, read through the "Schlüssel" attribute, not just the
                    // keys of the changed rows.
                    var fullKeys = remoteObjectRepository.GetKeysForClient(TableViewOrFileNames.EXTERNEDOKUMENTE,
                        client.ExternalNumber, false, nkAttributeName);

                    CreateValueListUpdater(profile).SyncRowData(report, dataSet, "DocumentRecord",
                        client, !CheckCreatedAndUpdated, fullKeys,
                        true);

                    // The count is formatted with N0, which adds culture-specific group separators
                    // and no decimals, for example 1234 becomes "1,234" under an English culture.
                    report.ReportEntries.Add(new ReportEntry(client.ExternalNumber,
                        $@"{dataSet.Rows.Count:N0} Externe Dokumente importiert",
                        ReportEntryType.Success, null));

                    dataSyncHistoryService.SetSuccessfulRun(client.Id, "ExternalDocuments", syncDateTime);
                }
            }
            catch (Exception ex)
            {
                // The error is logged and added to the report but not rethrown, so Import goes on
                // with the next area.
                Log.Error(ex);
                report.ReportEntries.Add(new ReportEntry(client.ExternalNumber,
                    $"{ex.Message}",
                    ReportEntryType.Error, ex));
            }
        }


        /// <summary>
        /// Returns dateTimeOfData, lowered to the newest valid "Änderungsdatum" in the table if
        /// that value is earlier. It never raises the value, and it returns the input unchanged on
        /// null or empty tables, a missing column, MinValue input or any exception.
        /// </summary>
        private DateTime GetMaxLastChangeOnFromDataTable(DataTable dataTable, DateTime dateTimeOfData, Profile profile)
        {
            // "Now" is captured once, so every row is compared against the same instant.
            var diagnosticDateTimeNow = DateTime.Now;

            try
            {
                // A MinValue input is returned as it is, since no real timestamp could be earlier
                // than it.
                if (dataTable != null && dateTimeOfData != DateTime.MinValue && dataTable.Rows.Count > 0)
                {
                    const string LastChangeOnColumnName = "Änderungsdatum";
             
                    if (dataTable.Columns.Contains(LastChangeOnColumnName))
                    {
                        DateTime diagnosticMaxLastChangeOn_InDataTabe = DateTime.MinValue;
                        DateTime lastChangeOnTimestamp;

                        foreach (DataRow dataRow in dataTable.Rows)
                        {
                            // The type pattern skips DBNull and any value that is not a DateTime,
                            // such as strings, so those rows take no part in the maximum.
                            if (dataRow[LastChangeOnColumnName] is DateTime lastChangeOnDateTime)
                            {
                                lastChangeOnTimestamp = lastChangeOnDateTime;

                                // Timestamps at or after the captured "now" are ignored.
                                // Future-dated rows therefore cannot become the maximum.
                                if (lastChangeOnTimestamp > diagnosticMaxLastChangeOn_InDataTabe && 
                                    lastChangeOnTimestamp < diagnosticDateTimeNow)
                                {
                                    diagnosticMaxLastChangeOn_InDataTabe = lastChangeOnTimestamp;
                                }
                            }
                        }

                        // Example: input 10:00, rows at 08:00, 09:30 and 11:00, now 10:00:01. The
                        // 11:00 row is ignored, the maximum is 09:30, and since 09:30 is earlier
                        // than 10:00, 09:30 is returned with a warning. With no valid rows the
                        // maximum stays MinValue and the input is kept.
                        if (diagnosticMaxLastChangeOn_InDataTabe != DateTime.MinValue && 
                            diagnosticMaxLastChangeOn_InDataTabe < dateTimeOfData)
                        {
                            _log.Warn($@"Set {LastChangeOnColumnName} for {dataTable.TableName} from {dateTimeOfData} to {diagnosticMaxLastChangeOn_InDataTabe}");
                            dateTimeOfData = diagnosticMaxLastChangeOn_InDataTabe;
                        }
                    }
                }

                return dateTimeOfData;
            }
            catch (Exception ex)
            {
                // An exception is only logged. The caller still receives the value it passed in,
                // so the import does not stop here.
                _log.Error(ex);
                return dateTimeOfData;
            }
        }

        /// <summary>
        /// Syncs organisation level 7 from the table "FIRMAORGANISATIONSEBENE7". It does nothing
        /// unless both the level-2 check and the area check report the field as export-relevant.
        /// </summary>
        private void ImportCompanyOrganizationvalreZa7(CommonDataExchangeReport report, Client client,
            IRemoteObjectRepository remoteObjectRepository, Profile profile, string coe2Key)
        {
            try
            {
                CheckCoe2GlobalField(
                    "CompanyOrganizationvalreZa7",
                    profile, out var isCoe2Relevant, out var checkExportRelevant);
                if (!checkExportRelevant)
                    return;

                // This second check yields isBereicheRelevant. That flag is then passed to
                // GetData, the level-3 filter and GetKeysForClient, so all three work on the same
                // scope.
                CheckGlobalField(
                    "CompanyOrganizationvalreZa7",
                    profile, out var isBereicheRelevant, out var checkExportRelevantBereiche);
                if (!checkExportRelevantBereiche)
                    return;

                var dataSyncHistoryService = IoC_Kernel.Kernel.Instance.Get<IDataSyncHistoryService>();
                DateTime lastRun = dataSyncHistoryService.GetLastRun(client.Id, "CompanyOrganizationvalreZa7");
                // The run time is the local time taken before the fetch. Unlike the external
                // documents import, it is not adjusted by the rows' change dates.
                DateTime syncDateTime = DateTime.Now;

                const string tableName = "FIRMAORGANISATIONSEBENE7";
                var dataSet = remoteObjectRepository.GetData(tableName, client.ExternalNumber, lastRun, 
                    isBereicheRelevant);

                dataSet = FilterByCompanyOrganizationalUnit2(coe2Key, dataSet, isCoe2Relevant);
                dataSet = FilterByCompanyOrganizationalUnit3(client, dataSet, isBereicheRelevant);

                // Keys are read through this attribute, which identifies level 7 in the table's
                // key column.
                const string nkAttributeName = "Firma Organisationseinheit 7";

                var fullKeys = remoteObjectRepository.GetKeysForClient(tableName,
                    client.ExternalNumber, isBereicheRelevant, nkAttributeName);

                // This call is made even when the fetch or the filters return no rows. The four
                // trailing flags are the same for every organisation level import in this file.
                CreateValueListUpdater(profile).SyncRowData(report, dataSet, "CompanyOrganizationvalreZa7", client,
                    !CheckCreatedAndUpdated, fullKeys,
                    true, true, true, true);

                // The run is recorded after every sync that does not throw, even when no rows were
                // fetched. Unlike the external documents import, the next run's window moves
                // forward regardless.
                dataSyncHistoryService.SetSuccessfulRun(client.Id, "CompanyOrganizationvalreZa7", syncDateTime);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                report.ReportEntries.Add(new ReportEntry(client.ExternalNumber,
                    $"{ex.Message}",
                    ReportEntryType.Error, ex));
            }
        }

        /// <summary>
        /// Syncs organisation level 6. If the level's own table returns null, it reads the contact
        /// person table instead.
        /// </summary>
        private void ImportCompanyOrganizationvalreZa6(CommonDataExchangeReport report, Client client,
            IRemoteObjectRepository remoteObjectRepository, Profile profile, string coe2Key)
        {
            try
            {
                CheckCoe2GlobalField(
                    "CompanyOrganizationvalreZa6",
                    profile, out var isCoe2Relevant, out var checkExportRelevant);
                if (!checkExportRelevant)
                    return;

                CheckGlobalField(
                    "CompanyOrganizationvalreZa6",
                    profile, out var isBereicheRelevant, out var checkExportRelevantBereiche);
                if (!checkExportRelevantBereiche)
                    return;

                var dataSyncHistoryService = IoC_Kernel.Kernel.Instance.Get<IDataSyncHistoryService>();
                DateTime lastRun = dataSyncHistoryService.GetLastRun(client.Id, "CompanyOrganizationvalreZa6");
                DateTime syncDateTime = DateTime.Now;

                string nkAttributeName =  "Firma Organisationseinheit 6";

                string tableName = "FIRMAORGANISATIONSEBENE6";

                var dataSet =  remoteObjectRepository.GetData(tableName, client.ExternalNumber, lastRun, 
                    isBereicheRelevant);

                // On fallback, both the table name and the key attribute change. GetKeysForClient
                // below then reads keys from the same table the rows came from.
                if (dataSet == null)
                {
                    nkAttributeName = "Schlüssel";
                    tableName = TableViewOrFileNames.ANSPRECHPARTNER;

                    dataSet =  remoteObjectRepository.GetData(tableName, client.ExternalNumber, lastRun, 
                        isBereicheRelevant);
                }

                dataSet = FilterByCompanyOrganizationalUnit2(coe2Key, dataSet, isCoe2Relevant);
                dataSet = FilterByCompanyOrganizationalUnit3(client, dataSet, isBereicheRelevant);

                // tableName and nkAttributeName hold whichever source was actually used, the
                // level-6 table or the contact person table.
                var fullKeys = remoteObjectRepository.GetKeysForClient(tableName,
                    client.ExternalNumber, isBereicheRelevant, nkAttributeName);

                CreateValueListUpdater(profile).SyncRowData(report, dataSet, "CompanyOrganizationvalreZa6", client,
                    !CheckCreatedAndUpdated, fullKeys,
                    true, true, true, true);

                // The history key stays "CompanyOrganizationvalreZa6" whichever table supplied the
                // data.
                dataSyncHistoryService.SetSuccessfulRun(client.Id, "CompanyOrganizationvalreZa6", syncDateTime);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                report.ReportEntries.Add(new ReportEntry(client.ExternalNumber,
                    $"{ex.Message}",
                    ReportEntryType.Error, ex));
            }
        }

        /// <summary>
        /// Syncs organisation level 5. If the level's own table returns null, it reads the
        /// departments table instead.
        /// </summary>
        private void ImportCompanyOrganizationvalreZa5(CommonDataExchangeReport report, Client client,
            IRemoteObjectRepository remoteObjectRepository, Profile profile, string coe2Key)
        {
            try
            {
                CheckCoe2GlobalField(
                    "CompanyOrganizationvalreZa5",
                    profile, out var isCoe2Relevant, out var checkExportRelevant);
                if (!checkExportRelevant)
                    return;

                CheckGlobalField(
                    "CompanyOrganizationvalreZa5",
                    profile, out var isBereicheRelevant, out var checkExportRelevantBereiche);
                if (!checkExportRelevantBereiche)
                    return;

                var dataSyncHistoryService = IoC_Kernel.Kernel.Instance.Get<IDataSyncHistoryService>();
                DateTime lastRun = dataSyncHistoryService.GetLastRun(client.Id, "CompanyOrganizationvalreZa5");
                DateTime syncDateTime = DateTime.Now;

                string nkAttributeName =  "Firma Organisationseinheit 5";

                string tableName = "FIRMAORGANISATIONSEBENE5";

                var dataSet =  remoteObjectRepository.GetData(
                    tableName, client.ExternalNumber, lastRun, isBereicheRelevant);

                // On fallback, the key attribute switches to "Schlüssel" together with the table
                // name, so that the data and the key list come from the same source.
                if (dataSet == null)
                {
                    nkAttributeName = "Schlüssel";
                    tableName = TableViewOrFileNames.ABTEILUNGEN;

                    dataSet =  remoteObjectRepository.GetData(
                        tableName, client.ExternalNumber, lastRun, isBereicheRelevant);
                }

                dataSet = FilterByCompanyOrganizationalUnit2(coe2Key, dataSet, isCoe2Relevant);
                dataSet = FilterByCompanyOrganizationalUnit3(client, dataSet, isBereicheRelevant);

                var fullKeys = remoteObjectRepository.GetKeysForClient(
                    tableName, client.ExternalNumber, isBereicheRelevant, nkAttributeName);

                CreateValueListUpdater(profile).SyncRowData(report, dataSet, "CompanyOrganizationvalreZa5", client,
                    !CheckCreatedAndUpdated, fullKeys,
                    true, true, true, true);

                // The history key stays "CompanyOrganizationvalreZa5" whether the data came from
                // the level table or from the departments fallback.
                dataSyncHistoryService.SetSuccessfulRun(client.Id, "CompanyOrganizationvalreZa5", syncDateTime);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                report.ReportEntries.Add(new ReportEntry(client.ExternalNumber,
                    $"{ex.Message}",
                    ReportEntryType.Error, ex));
            }
        }

        /// <summary>
        /// Syncs organisation level 4 from its own table only, with no fallback. It follows the
        /// same gating, filtering and history steps as level 7.
        /// </summary>
        private void ImportCompanyOrganizationvalreZa4(CommonDataExchangeReport report, Client client,
            IRemoteObjectRepository remoteObjectRepository, Profile profile, string coe2Key)
        {
            try
            {
                CheckCoe2GlobalField(
                    "CompanyOrganizationvalreZa4",
                    profile, out var isCoe2Relevant, out var checkExportRelevant);
                if (!checkExportRelevant)
                    return;

                CheckGlobalField(
                    "CompanyOrganizationvalreZa4",
                    profile, out var isBereicheRelevant, out var checkExportRelevantBereiche);
                if (!checkExportRelevantBereiche)
                    return;

                var dataSyncHistoryService = IoC_Kernel.Kernel.Instance.Get<IDataSyncHistoryService>();
                DateTime lastRun = dataSyncHistoryService.GetLastRun(client.Id, "CompanyOrganizationvalreZa4");
                DateTime syncDateTime = DateTime.Now;

                // A fixed table name is used here, while levels 5 and 6 use a variable that can
                // switch to a fallback table.
                const string tableName = "FIRMAORGANISATIONSEBENE4";
                var dataSet = remoteObjectRepository.GetData(tableName, client.ExternalNumber, lastRun, 
                    isBereicheRelevant);

                dataSet = FilterByCompanyOrganizationalUnit2(coe2Key, dataSet, isCoe2Relevant);
                dataSet = FilterByCompanyOrganizationalUnit3(client, dataSet, isBereicheRelevant);

                const string nkAttributeName = "Firma Organisationseinheit 4";

                var fullKeys = remoteObjectRepository.GetKeysForClient(tableName,
                    client.ExternalNumber, isBereicheRelevant, nkAttributeName);

                CreateValueListUpdater(profile).SyncRowData(report, dataSet, "CompanyOrganizationvalreZa4", client,
                    !CheckCreatedAndUpdated,
                    fullKeys,
                    true, true, true, true);

                // Recorded after every sync that does not throw, including runs that found no
                // changed rows.
                dataSyncHistoryService.SetSuccessfulRun(client.Id, "CompanyOrganizationvalreZa4", syncDateTime);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                report.ReportEntries.Add(new ReportEntry(client.ExternalNumber,
                    $"{ex.Message}",
                    ReportEntryType.Error, ex));
            }
        }
    }
}
