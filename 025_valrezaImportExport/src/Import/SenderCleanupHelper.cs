/*
 * Removes sender master data that no longer exists in the accounting source.
 * DeleteNonExistingSuppliers compares one client's address mappings with the sender keys just
 * imported, deletes each unmatched mapping and marks its supplier deleted.
 * CleanupSuppliersByDatabaseFunctions hands cleanup of all suppliers to the supplier service. The
 * obsolete CleanupSuppliers does the same work in memory by looking for suppliers with no sender
 * mapping in any client. Each public method first checks
 * MasterDataSync_DoNotDeleteNonExistingSenders and returns when it is set, resolves its services
 * from the Ninject kernel at call time, and logs exceptions instead of rethrowing them; only
 * argument checks throw.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.ProcessStatus;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Suppliers;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace valreza.ImportExport.Import
{
    public class SenderCleanupHelper
    {
        /// <summary>
        /// Static and shared by all instances; only the obsolete cleanup loop uses it, to report
        /// progress.
        /// </summary>
        static readonly RemainingTimeCalculatorPrinter RemainingTimeCalculatorPrinter = new RemainingTimeCalculatorPrinter();
        static readonly ILog _log = LogManager.GetLogger(typeof(SenderCleanupHelper));

        /// <summary>
        /// The profile's id scopes the mapping and supplier lookups, and its custom settings gate
        /// every cleanup.
        /// </summary>
        readonly Profile _currentProfile;

        public SenderCleanupHelper(Profile profile)
        {
            _currentProfile = profile ?? throw new ArgumentNullException(nameof(profile));
        }


        /// <summary>
        /// existingSenderKeys holds the external numbers still present in the source. A non-blank
        /// prefixFilter limits the comparison to mappings whose external number starts with it, so
        /// this call never deletes mappings outside the prefix.
        /// </summary>
        public void DeleteNonExistingSuppliers(List<string> existingSenderKeys, Client client, AddressType addressType, string prefixFilter)
        {
            if (client == null)
                throw new ArgumentNullException(nameof(client));


            // Read per client with the global value as fallback and false as default, so deletion
            // stays on unless it is configured off.
            var doNotDeleteNonExistingSenders = _currentProfile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.MasterDataSync_DoNotDeleteNonExistingSenders, false, client.ExternalNumber);
            // The setting is echoed to the console only when running interactively.
            if (Environment.UserInteractive)
            {
                // in cmd mode show information
                Console.WriteLine(string.Format("{0}={1}", ProfileCustomSettingConstants.MasterDataSync_DoNotDeleteNonExistingSenders, doNotDeleteNonExistingSenders));
            }
            if (doNotDeleteNonExistingSenders)
                return;

            _log.InfoFormat("DeleteNonExistingSuppliers for {0}", client.ExternalNumber);
            try
            {
                var addressService = IoC_Kernel.Kernel.Instance.Get<IAddressService>();
                var allExistingMapping = addressService.GetAddressMappingsByClientAndType(client.Id, _currentProfile.Id, addressType);

                // An empty key list stops the run before anything is deleted, because otherwise
                // every mapping of the client would count as missing. The mappings are already
                // loaded at this point but are left untouched, and the five-second pause holds the
                // run after the warning.
                if (!existingSenderKeys.Any())
                {
                    _log.Warn("Wenn keine Absender mehr existieren werden aus Sicherheitsgründen in CaptureThis! Die Daten nicht gelöscht! 5 Sekunden PAUSE");
                    Thread.Sleep(5000);
                    return;
                }

                _log.Info($"AddressMappings for Client: {client.ExternalNumber}: {allExistingMapping.Count} Entries");

                if (allExistingMapping.Count > 0)
                {
                    // Array.BinarySearch needs input sorted with the same comparer, so the keys
                    // are copied and sorted here; the caller's list stays unchanged.
                    var sortedSenderKeys = existingSenderKeys.ToArray();
                    Array.Sort(sortedSenderKeys);

                    var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();

                    foreach (var em in allExistingMapping)
                    {
                        if (!string.IsNullOrWhiteSpace(prefixFilter) &&
                            !em.ExternalNumber.StartsWith(prefixFilter))
                            continue;

                        // Each mapping gets its own try, so a failing delete or update is logged
                        // and the loop moves on to the next mapping.
                        try
                        {
                            // A negative index means no match. With keys [A1, B2], a mapping C3
                            // yields a negative index and is deleted, while B2 is found and kept.
                            var index = Array.BinarySearch(sortedSenderKeys, em.ExternalNumber);
                            if (index < 0)
                            {
                                _log.InfoFormat("Delete AddressMapping for non existing Sender: {0}", em.ExternalNumber);
                                // The mapping is deleted before the supplier is looked up, so it
                                // is gone even when the supplier turns out to be a sender group or
                                // the later update fails.
                                addressService.Delete(em);

                                var supplier = supplierService.TryGetSupplier(em.ExternalNumber, _currentProfile.Id, client.Id, addressType);
                                if(supplier != null )
                                {
                                    // A sender group keeps its supplier record; only its mapping
                                    // is removed.
                                    if (supplier.IsSenderGroup)
                                        continue;
                                    else
                                    {
                                        // This is a soft delete: the supplier stays stored,
                                        // flagged deleted and inactive with a comment, and its
                                        // statistic visibility is refreshed after the update.
                                        supplier.Deleted = true;
                                        supplier.Active = false;
                                        supplier.Comment = $"Der Absender ist nicht mehr in der Buchhaltung vorhanden!";
                                        supplierService.UpdateSupplier(supplier);
                                        var _supplierStatisticService = IoC_Kernel.Kernel.Instance.Get<ISupplierStatisticService>();
                                        _supplierStatisticService.UpdateVisibleInSupplierStatisticResult(supplier);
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
            }
            catch (Exception ex)
            {
                // A failure while loading services or mappings ends the run for this client and is
                // only logged.
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Reads the setting globally only, not per client, and then leaves the actual cleanup to
        /// ISupplierService.CleanupSuppliers.
        /// </summary>
        public void CleanupSuppliersByDatabaseFunctions()
        {
            try
            {
                var doNotDeleteNonExistingSenders = _currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.MasterDataSync_DoNotDeleteNonExistingSenders, false);

                if (doNotDeleteNonExistingSenders)
                    return;

                _log.InfoFormat("CleanupSuppliers");

                var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
                supplierService.CleanupSuppliers();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        [Obsolete("Use CleanupSuppliersByDatabaseFunctions")]
        public void CleanupSuppliers()
        {
            try
            {
                var doNotDeleteNonExistingSenders = _currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.MasterDataSync_DoNotDeleteNonExistingSenders, false);

                if (doNotDeleteNonExistingSenders)
                    return;

                _log.InfoFormat("CleanupSuppliers");
                // Collects the ids of suppliers referenced by a sender mapping in any client.
                // Duplicates across clients do no harm to the binary search below.
                var existingSenderIds = GetAllSupplierIdsInAnyAddressMapping().ToArray();
                // If no mapping exists at all, nothing is cleaned up, which mirrors the empty-key
                // guard in DeleteNonExistingSuppliers.
                if (existingSenderIds.Any())
                {
                    Array.Sort(existingSenderIds);
                    _log.InfoFormat("Cleanup old Senders by existing Mappings: {0}", existingSenderIds.Length);
                    var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
                    var allSenders = supplierService.GetSuppliers(true, true);
                    // rtc counts all suppliers, so NewTaskStarted and TaskFinished run for every
                    // one, skipped ones included, to keep the count in step.
                    using (var rtc = new RemainingTimeCalculator(allSenders.Count))
                    {
                        for (int j = 0; j < allSenders.Count; j++)
                        {
                            rtc.NewTaskStarted();
                            var supplier = allSenders[j];
                            // Sender groups are never touched; other suppliers are handled only
                            // when their id has no mapping.
                            if (!supplier.IsSenderGroup && Array.BinarySearch(existingSenderIds, supplier.Id) < 0)
                            {
                                try
                                {
                                    // A supplier outside a sender group is soft-deleted once,
                                    // since already deleted ones are skipped, but one with
                                    // ClientId below 1 is removed outright. A supplier inside a
                                    // sender group is always deleted.
                                    if (!supplier.IsInSenderGroup)
                                    {
                                        if (!supplier.Deleted)
                                        {
                                            _log.InfoFormat("Mark Supplier as deleted! AddressMapping for {0} / ID: {1} does not exist!", supplier.CustomerSupplierNumber, supplier.Id);
                                            supplier.Deleted = true;
                                            supplier.Active = false;
                                            supplier.Comment = $"Der Absender ist nicht mehr in den Importtabellen vorhanden!";
                                            if(!supplier.IsSenderGroup && supplier.ClientId < 1)
                                            {
                                                supplierService.DeleteSupplier(supplier);
                                            }
                                            else
                                            {
                                                supplierService.UpdateSupplier(supplier);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        _log.InfoFormat("Delete Supplier! AddressMapping for {0} / ID: {1} does not exist!", supplier.CustomerSupplierNumber, supplier.Id);
                                        supplierService.DeleteSupplier(supplier);
                                    }

                                }
                                catch (Exception ex)
                                {

                                    _log.Error(ex);
                                }
                            }
                            rtc.TaskFinished();
                            RemainingTimeCalculatorPrinter.WriteIfRequired(rtc, _log, true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }


        /// <summary>
        /// Queries the sender mappings of each client returned by the client service in turn, so
        /// the cost grows with the number of clients.
        /// </summary>
        List<int> GetAllSupplierIdsInAnyAddressMapping()
        {
            var addressService = IoC_Kernel.Kernel.Instance.Get<IAddressService>();
            var clientService = IoC_Kernel.Kernel.Instance.Get<Learning.Core.IServices.Addresses.Clients.IClientService>();
            var availableClients = clientService.GetClients();
            var output = new List<int>();
            foreach (var client in availableClients)
            {
                var allMappingForClient = addressService.GetAddressMappingsByClientAndType(client.Id, _currentProfile.Id, AddressType.Sender);
                output.AddRange(allMappingForClient.Select(x => x.SupplierId));
                _log.InfoFormat("Found {0} SenderIds for Client: {1}", allMappingForClient.Count, client.FullName);
            }

            return output;
        }

    }
}
