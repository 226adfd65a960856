/*
 * Builds sender groups for a profile, where suppliers of several clients that share one external
 * sender number are joined under one group supplier. RunWithStoredProcedure hands the work to a
 * fixed sequence of ISupplierService calls. The obsolete Run does the work in process: it warms
 * the address caches, loads all suppliers and the sender address mappings of each client, and
 * groups the mappings by external number. It passes each group to CreateSenderGroupForExternalNo,
 * in parallel when enough cores exist. That method finds or creates the member suppliers, gets or
 * creates the group through GetOrCreateSenderGroup and CreateGroupname, and links members to it,
 * while failures inside the work are logged and written to the CommonDataExchangeReport.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.ProcessStatus;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;

namespace valreza.ImportExport.Import
{
    public class AutomaticSenderGroupCreator
    {
        /// <summary>
        /// Static, so one logger is shared by every instance and by all worker threads of the
        /// parallel loop.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(AutomaticSenderGroupCreator));

        /// <summary>
        /// One printer shared across instances and threads; CreateSenderGroupForExternalNo passes
        /// it the calculator after each finished group while info logging is enabled.
        /// </summary>
        private static readonly RemainingTimeCalculatorPrinter RemainingTimeCalculatorPrinter = new RemainingTimeCalculatorPrinter();

        /// <summary>
        /// Does nothing but a debug log unless Training_CanUseSenderGroups is true (default false).
        /// Group creation, moving trained rules to the groups and merging duplicates run in that
        /// order and need MASTERDATA_CREATE_AUTOMATIC_SENDERGROUP (default true) and
        /// MASTERDATA_SENDERNO_GLOBAL (default false); deleting empty groups follows whenever the
        /// outer setting is on.
        /// </summary>
        public void RunWithStoredProcedure(Profile profile, CommonDataExchangeReport report)
        {
            if (profile.GetCustomSettingValue(
                ProfileCustomSettingConstants.Training_CanUseSenderGroups,
                false))
            {
                // The stopwatch spans the whole run including failures, because the elapsed time
                // is reported after the catch.
                var sw = new Stopwatch();
                sw.Start();

                try
                {
                    // Resolved from the Ninject kernel on each call rather than injected into the
                    // class.
                    var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();

                    if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.MASTERDATA_CREATE_AUTOMATIC_SENDERGROUP, true))
                    {
                        if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.MASTERDATA_SENDERNO_GLOBAL, false))
                        {
                            _log.InfoFormat("Create Sendergroups by global Senderdata");

                            supplierService.CreateSenderGroups(profile.Id);

                            var enableDetailLog = false;
                            _log.InfoFormat("Move trained rules to sendergroups");

                            supplierService.MoveRulesFromGroupMembersToSendergroup();

                            _log.InfoFormat("Merge Sendergroups");

                            supplierService.MergeDuplicateSendergroups();

                            // Gives SystemOverloadByTimeProtector a chance to switch to idle mode
                            // after the heavy service calls; Run makes the same check between its
                            // phases.
                            SystemOverloadByTimeProtector.CheckForIdleMode();
                        }
                    }
                    else
                    {
                        _log.InfoFormat("Erstellen von Absendergruppen ist deaktiviert");
                    }

                    // Runs also when creation is disabled or the global setting is off, but is
                    // skipped when an earlier call threw.
                    supplierService.DeleteEmptySendergroups();
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    // An exception ends the remaining steps; its message becomes an error entry in
                    // the report, and the timing entry below is still added.
                    report.ReportEntries.Add(new ReportEntry("", ex.Message, ReportEntryType.Error, ex));
                }

                sw.Stop();
                // Added on success and on failure, so every run with sender groups enabled leaves
                // one information entry with its duration.
                report.ReportEntries.Add(new ReportEntry("", $"AutomaticSenderGroupCreator run in {HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed)}", ReportEntryType.Information));
            }
            else
            {
                _log.DebugFormat("Absendergruppen sind deaktiviert");
            }
        }

        /// <summary>
        /// In-process variant; it checks the same three settings as RunWithStoredProcedure before
        /// doing any work.
        /// </summary>
        [Obsolete("Use RunWithStoredProcedure")]
        public void Run(Profile profile, DataToSyncList dataToSync, CommonDataExchangeReport report)
        {
            if (profile.GetCustomSettingValue(
                ProfileCustomSettingConstants.Training_CanUseSenderGroups,
                false))
            {
                if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.MASTERDATA_CREATE_AUTOMATIC_SENDERGROUP, true))
                {
                    if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.MASTERDATA_SENDERNO_GLOBAL, false))
                    {
                        // Timing starts only after all three settings pass, so the disabled paths
                        // add no report entry.
                        var sw = new Stopwatch();
                        sw.Start();
                        _log.InfoFormat("Create Sendergroups by global Senderdata");

                        try
                        {
                            var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                            var addressService = IoC_Kernel.Kernel.Instance.Get<IAddressService>();
                            var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();

                            // The client list drives both the mapping load and the per-client
                            // supplier dictionaries; a duplicate client Id would make
                            // Dictionary.Add below throw inside the try.
                            var clients = clientService.GetClientsByProfile(profile.Id);
                            var cache = IoC_Kernel.Kernel.Instance.Get<IEntityCache>();

                            _log.InfoFormat("Init Caches!");

                            // The caches are loaded in full (true, -1) and then put into update
                            // mode. They leave update mode in a finally block, also when an
                            // exception is thrown.
                            addressService.InitAddressMappingCache(true, -1);
                            addressService.InitAddressConfigMappingCache(true);
                            addressService.InitAddressCache(true, -1);
                            
                            cache.IgnoredFieldsForStatistic.BeginUpdate();
                            cache.AddressMapping.BeginUpdate();
                            cache.Address.BeginUpdate();
                            try
                            {
                            
                            _log.InfoFormat("Load Senders");

                            // A null result gets one retry; a second null raises
                            // OperationCanceledException, which the outer catch turns into a
                            // report error while the finally still ends the cache updates.
                            var allSuppliers = supplierService.GetSuppliers(false, true);
                            if (allSuppliers == null)
                            {
                                allSuppliers = supplierService.GetSuppliers(false, true);
                                if (allSuppliers == null)
                                {
                                    throw new OperationCanceledException("Can not load Senders!");
                                }
                            }

                            _log.InfoFormat("Loaded {0} Senders", allSuppliers.Count);

                            var allAddressMappings = new List<AddressMapping>();
                            for (var i = 0; i < clients.Count; i++)
                            {
                                var client = clients[i];
                                _log.InfoFormat("Load AddressMappings for Client {0} ({1}/{2})", client.ExternalNumber, i + 1, clients.Count);
                                var am = addressService.GetAddressMappingsByClientAndType(client.Id, profile.Id, AddressType.Sender);
                                if (am.Any())
                                {
                                    // Mappings whose ExternalNumber begins with M are left out and
                                    // so never join a group; a client without sender mappings only
                                    // produces a warning.
                                    allAddressMappings.AddRange(am.Where(x => !x.ExternalNumber.StartsWith("M")));
                                }
                                else
                                {
                                    _log.WarnFormat("No Addressmappings for {0}", client.FullName);
                                }
                            }

                            SystemOverloadByTimeProtector.CheckForIdleMode();

                            // Sorting before grouping matters because GroupBy keeps source order
                            // inside each group, so the members of a group, and the first one
                            // GetOrCreateSenderGroup inspects, come in SupplierId order. Groups
                            // are then ordered by their string key, so keys 200 and 1000 come out
                            // as 1000, 200.
                            allAddressMappings = allAddressMappings.OrderBy(x => x.SupplierId).ToList();

                            var addressMappingsGroupedPerExternalNumber = allAddressMappings
                                .GroupBy(x => x.ExternalNumber)
                                .OrderBy(x => x.Key)
                                .ToList();

                            _log.InfoFormat("Loaded {0} AddressMappings", allAddressMappings.Count);

                            // Existing group suppliers are excluded, so only plain senders can be
                            // matched as group members.
                            var allSendersWithoutSenderGroups = allSuppliers.Where(x => !x.IsSenderGroup).ToList();

                            // Maps client Id to a dictionary of CustomerSupplierNumber to
                            // supplier; when two senders of one client share a number, the later
                            // one in allSuppliers wins. Workers only read it, and suppliers
                            // created during processing are not added to it.
                            var existingSuppliersPerClientAndKey = new Dictionary<int, Dictionary<string, Supplier>>();
                            for (var i = 0; i < clients.Count; i++)
                            {
                                var client = clients[i];
                                _log.InfoFormat("Create Sender-Dictionary for Client {0} ({1}/{2})", client.ExternalNumber, i + 1, clients.Count);

                                var clientDictionary = new Dictionary<string, Supplier>();
                                existingSuppliersPerClientAndKey.Add(client.Id, clientDictionary);
                                var sendersForClient = allSendersWithoutSenderGroups.Where(x => x.ClientId == client.Id);
                                foreach (var supplier in sendersForClient)
                                {
                                    clientDictionary[supplier.CustomerSupplierNumber] = supplier;
                                }
                            }

                            SystemOverloadByTimeProtector.CheckForIdleMode();
                            // Passed to every worker; while false the per-member info messages are
                            // suppressed and only the summary logging remains.
                            var enableDetailLog = false;

                            var senderGroupFactory = IoC_Kernel.Kernel.Instance.Get<ISenderGroupFactory>();
                            // Sized to the number of external-number groups, one task per group;
                            // each worker starts and finishes one task on it, and it is disposed
                            // once the loop ends.
                            using (var remainingTimeCalculator = new RemainingTimeCalculator(addressMappingsGroupedPerExternalNumber.Count))
                            {
                                // Leaves two cores free with a floor of one: 8 cores give 6
                                // workers, while 1 to 3 cores give 1 and take the sequential loop
                                // below.
                                var numberOfCPUThreads = Math.Max(1, Environment.ProcessorCount - 2);
                                if (numberOfCPUThreads > 1)
                                {
                                    var parallelOptions = new ParallelOptions();
                                    parallelOptions.MaxDegreeOfParallelism = numberOfCPUThreads;

                                    _log.InfoFormat("Start with {0} cores!", parallelOptions.MaxDegreeOfParallelism);

                                    // Workers share allSuppliers, which they lock for adding and
                                    // searching, and the read-only supplier dictionaries; an
                                    // exception inside one group is caught in the worker and does
                                    // not stop the others.
                                    Parallel.ForEach(
                                        addressMappingsGroupedPerExternalNumber,
                                        parallelOptions,
                                        addressMappings =>
                                        {
                                            CreateSenderGroupForExternalNo(
                                                profile,
                                                report,
                                                remainingTimeCalculator,
                                                addressMappings,
                                                sw,
                                                enableDetailLog,
                                                existingSuppliersPerClientAndKey,
                                                supplierService,
                                                allSuppliers,
                                                senderGroupFactory);
                                        });
                                }
                                else
                                {
                                    _log.InfoFormat("Start with single core!");

                                    foreach (var addressMappings in addressMappingsGroupedPerExternalNumber)
                                    {
                                        CreateSenderGroupForExternalNo(
                                            profile,
                                            report,
                                            remainingTimeCalculator,
                                            addressMappings,
                                            sw,
                                            enableDetailLog,
                                            existingSuppliersPerClientAndKey,
                                            supplierService,
                                            allSuppliers,
                                            senderGroupFactory);
                                    }
                                }
                            }

                            }
                            finally
                            {
                                // Ends the three updates begun above and then all others, whether
                                // processing finished or threw.
                                cache.AddressMapping.EndUpdate();
                                cache.IgnoredFieldsForStatistic.EndUpdate();
                                cache.Address.EndUpdate();
                                cache.EndAllUpdates();
                            }
                            // Reached only when loading and processing completed without an
                            // uncaught exception; a failure skips it through the catch.
                            supplierService.DeleteEmptySendergroups();
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                            report.ReportEntries.Add(new ReportEntry("", ex.Message, ReportEntryType.Error, ex));
                        }

                        sw.Stop();
                        // Added for every run that passed the three settings, whether it succeeded
                        // or not.
                        report.ReportEntries.Add(new ReportEntry("", $"Create Sendergroups by global Senderdata in {HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed)}", ReportEntryType.Information));
                    }
                    else if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.MASTERDATA_GROUP_BY_SENDERNO2, false))
                    {
                    }
                }
                else
                {
                    _log.InfoFormat("Erstellen von Absendergruppen ist deaktiviert");
                }
            }
            else
            {
                _log.DebugFormat("Absendergruppen sind deaktiviert");
            }
        }

        /// <summary>
        /// Handles one group of mappings sharing an external number: resolves each mapping to a
        /// supplier of its client, creating or reactivating it as needed, links members without a
        /// group to the group from GetOrCreateSenderGroup, and refreshes that group's statistics
        /// once if any link changed. Errors are logged and reported, and the progress calculator is
        /// advanced afterwards.
        /// </summary>
        private static void CreateSenderGroupForExternalNo(Profile profile, CommonDataExchangeReport report, RemainingTimeCalculator remainingTimeCalculator,
                                                           IGrouping<string, AddressMapping> addressMappings, Stopwatch sw, bool enableDetailLog, Dictionary<int, Dictionary<string, Supplier>> existingSuppliersPerClientAndKey,
                                                           ISupplierService supplierService, List<Supplier> allSuppliers, ISenderGroupFactory senderGroupFactory)
        {
            remainingTimeCalculator.NewTaskStarted();

            // The decimal cast avoids integer division: task 25 of 200 gives 25 / 200 * 100 =
            // 12.50, where int arithmetic would give 0.
            var percent = (decimal) remainingTimeCalculator.CurrentTaskIndex / remainingTimeCalculator.CountOfTasks * 100;
            _log.InfoFormat(
                "Verarbeite Mapping: {0} {1}/{2} {3:0.00}% (Running: {4})",
                addressMappings.Key,
                remainingTimeCalculator.CurrentTaskIndex,
                remainingTimeCalculator.CountOfTasks,
                percent,
                HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed));

            try
            {
                if (addressMappings.Any())
                {
                    // A blank external number cannot name a group, so the group is skipped; the
                    // debugger break fires at most once.
                    if (string.IsNullOrWhiteSpace(addressMappings.Key))
                    {
                        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Kein Key für Absendergruppe angegeben.");
                        return;
                    }

                    // createSenderGroup
                    var createMessage = $"Create Sendergroup for {addressMappings.Key}";

                    if (enableDetailLog)
                    {
                        _log.InfoFormat(createMessage);
                    }

                    // Every processed group adds an information entry to the report, independent
                    // of enableDetailLog.
                    report.ReportEntries.Add(new ReportEntry("", createMessage, ReportEntryType.Information));

                    var groupMembers = new List<Supplier>();
                    foreach (var addressMapping in addressMappings)
                    {
                        Supplier supplier;
                        // Looks up by the mapping's own ClientId; an id with no dictionary entry
                        // throws KeyNotFoundException, caught below, which abandons the whole
                        // group.
                        var supplierDictionary = existingSuppliersPerClientAndKey[addressMapping.ClientId];
                        supplierDictionary.TryGetValue(addressMapping.ExternalNumber, out supplier);

                        if (supplier == null)
                        {
                            // Anlegen in Datenbank
                            supplier = supplierService.GetOrCreateSupplier(addressMapping.ExternalNumber, profile.Id, addressMapping.ClientId, AddressType.Sender);

                            if (supplier != null)
                            {
                                if (enableDetailLog) _log.InfoFormat("Created Supplier {0} for ClientId {1}", addressMapping.ExternalNumber, addressMapping.ClientId);

                                // The lock is needed because other workers search this list in
                                // GetOrCreateSenderGroup while new suppliers are added.
                                lock (allSuppliers)
                                {
                                    allSuppliers.Add(supplier);
                                }
                            }
                            else
                            {
                                _log.ErrorFormat("Create of Supplier {0} for ClientId {1} failed!", addressMapping.ExternalNumber, addressMapping.ClientId);
                            }
                        }

                        if (supplier != null)
                        {
                            // A deleted member is undeleted, set active and saved before it joins
                            // the group.
                            if (supplier.Deleted)
                            {
                                supplier.Deleted = false;
                                supplier.Active = true;
                                supplierService.UpdateSupplier(supplier);
                            }

                            lock (groupMembers)
                            {
                                groupMembers.Add(supplier);
                            }
                        }
                        else
                        {
                            _log.WarnFormat("Absender {0} ist nicht in CaptureThis! bei ClientId {1} vorhanden!", addressMapping.ExternalNumber, addressMapping.ClientId);
                        }
                    }

                    // With no resolvable members, no group is created or renamed for this external
                    // number.
                    if (groupMembers.Any())
                    {
                        var senderGroup = GetOrCreateSenderGroup(profile, groupMembers, addressMappings, senderGroupFactory, allSuppliers);

                        var relationChanged = false;
                        // Statistik updaten
                        foreach (var groupMember in groupMembers)
                        {
                            // Members already under this group are left alone. A member under a
                            // different group only triggers a warning and keeps its parent, so no
                            // supplier moves between groups here. A member with a parent id of 0
                            // or below is linked and the link is saved.
                            if (groupMember.ParentSendergroupId != senderGroup.Id)
                            {
                                if (groupMember.ParentSendergroupId > 0)
                                {
                                    _log.WarnFormat("Absender {0} ist bereits in einer anderen Gruppe (PID:{1} vs GID:{2})", groupMember.FullName, groupMember.ParentSendergroupId, senderGroup.Id);
                                }
                                else
                                {
                                    relationChanged = true;
                                    groupMember.ParentSendergroupId = senderGroup.Id;
                                    if (enableDetailLog) _log.InfoFormat("Update GroupMember {0}", groupMember.FullName);
                                    supplierService.SetParentSendergroupId(groupMember.Id, groupMember.ParentSendergroupId);
                                }
                            }
                        }

                        // The statistic refresh runs once per group and only when at least one new
                        // link was saved.
                        if (relationChanged)
                        {
                            if (enableDetailLog) _log.InfoFormat("UpdateStatistic for Sendergroup: {0}", senderGroup.FullName);
                            senderGroupFactory.UpdateStatistic(senderGroup, profile.Id);
                        }
                    }
                }
                else
                {
                    _log.DebugFormat("Kein Eintrag für {0} vorhanden! -> Keine Absendergruppe anlegen", addressMappings.Key);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                report.ReportEntries.Add(new ReportEntry("", ex.Message, ReportEntryType.Error, ex));
            }

            // Runs after success or a caught error, so progress keeps advancing for the remaining
            // groups.
            remainingTimeCalculator.TaskFinished();
            if (_log.IsInfoEnabled)
            {
                RemainingTimeCalculatorPrinter.WriteIfRequired(remainingTimeCalculator, _log, true);
            }

            SystemOverloadByTimeProtector.CheckForIdleMode();
        }

        /// <summary>
        /// Reuses the group of the first member that already has a parent, otherwise creates a new
        /// group. Single throws if that parent id is missing from allSuppliers or appears more than
        /// once. An existing group is renamed, saved and has its statistics refreshed whenever a
        /// non-empty derived name differs.
        /// </summary>
        private static Supplier GetOrCreateSenderGroup(Profile profile, List<Supplier> groupMembers, IGrouping<string, AddressMapping> addressMappings,
                                                       ISenderGroupFactory senderGroupFactory, IList<Supplier> allSuppliers)
        {
            Supplier senderGroup = null;
            // Members keep the mapping order set by the OrderBy on SupplierId, so when members sit
            // in different groups, the group of the earliest one is used.
            var alreadyInSendergroup = groupMembers.Where(x => x.ParentSendergroupId > 0).ToList();
            if (alreadyInSendergroup.Any())
            {
                var memberInSendergroup = alreadyInSendergroup.First();
                lock (allSuppliers)
                {
                    // Searched under the lock because workers add to the list concurrently.
                    senderGroup = allSuppliers.Single(x => x.Id == memberInSendergroup.ParentSendergroupId);
                }
            }

            // Derived on both paths: a new group needs a name, and an existing one may be renamed
            // with it.
            var newGroupName = CreateGroupname(profile, groupMembers);
            if (senderGroup == null)
            {
                if (string.IsNullOrWhiteSpace(newGroupName))
                {
                    // Fallback for a blank derived name, so key 4711 gives Absendergruppe 4711; an
                    // existing group keeps its current name instead.
                    newGroupName = "Absendergruppe " + addressMappings.Key;
                }

                // The returned group's Id is what the caller writes into each unlinked member as
                // its parent.
                senderGroup = senderGroupFactory.CreateSenderGroup(newGroupName, profile.Id);
                _log.InfoFormat("Created Sendergroup: {0}", senderGroup.FullName);
            }
            else
            {
                // nur aktualisieren wenn neuer Name gefunden worden ist
                if (!string.IsNullOrWhiteSpace(newGroupName) && senderGroup.Name != newGroupName)
                {
                    senderGroup.Name = newGroupName;

                    _log.InfoFormat("Update Sendergroup: {0}", senderGroup.FullName);
                    var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
                    // Saved through a freshly resolved service because this method receives no
                    // ISupplierService.
                    supplierService.UpdateSupplier(senderGroup);

                    senderGroupFactory.UpdateStatistic(senderGroup, profile.Id);
                }
            }

            return senderGroup;
        }

        /// <summary>
        /// Returns the Name of the first member whose Name is not blank. Otherwise it takes the
        /// member with the longest Name and uses the sender name IStatisticService finds for that
        /// member's CustomerSupplierNumber and ClientId. An empty list yields an empty string.
        /// After an exception is logged, whatever name was set so far is returned.
        /// </summary>
        private static string CreateGroupname(Profile profile, List<Supplier> groupMembers)
        {
            var groupName = "";
            try
            {
                var member = groupMembers.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x.Name));
                if (member == null)
                {
                    // Reached only when all names are null or whitespace; null counts as length 0,
                    // so between a null name and two spaces the two-space member is chosen, and
                    // ties keep list order.
                    member = groupMembers.OrderByDescending(x => (x.Name ?? "").Length).FirstOrDefault();
                }

                if (member != null)
                {
                    groupName = member.Name;
                    if (string.IsNullOrWhiteSpace(groupName))
                    {
                        var statisticService = IoC_Kernel.Kernel.Instance.Get<IStatisticService>();
                        // The lookup result may also be blank, in which case the caller falls back
                        // to the key-based name or skips the rename.
                        groupName = statisticService.GetSenderName(member.CustomerSupplierNumber, member.ClientId, DocumentInputType.Unknown, profile.Id);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            return groupName;
        }
    }
}
