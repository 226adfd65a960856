/*
 * Creates supplier records flagged as sender groups and keeps a matching statistic monitor entry
 * for each, resolving its services from the Ninject kernel on every call. CreateSenderGroup
 * inserts the group, sets its customer number to its Id and then ensures a statistic entry exists.
 * UpdateStatistic and CreateOrUpdateStatisticEntryForSenderGroup look up or create that entry, and
 * CreateStatisticQueueEntry queues an Edit action for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using Ninject;

namespace valreza.Learning.Core.Services.Suppliers
{
    public class SenderGroupFactory : ISenderGroupFactory
    {
        #region methods

        public Supplier CreateSenderGroup(string nameForSendergroup, int profileId)
        {
            // Every group created here belongs to this fixed client, whatever the caller's
            // context.
            int clientId = Client.ValbeNorlientId;

            ISupplierService supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
            Supplier senderGroup = new Supplier();
            senderGroup.Active = true;
            senderGroup.Name = nameForSendergroup;
            senderGroup.IsSenderGroup = true;
            senderGroup.ClientId = clientId;

            // The returned instance replaces the local one, so the Id used below comes from the
            // service.
            senderGroup = supplierService.InsertWithExistenceCheck(senderGroup, profileId, senderGroup.ClientId, AddressType.SenderGroup);

            // The customer supplier number is forced to match the Id, e.g. Id 42 gives "42"; the
            // statistic lookup later searches by this number.
            if (senderGroup.CustomerSupplierNumber != senderGroup.Id.ToString())
            {
                senderGroup.CustomerSupplierNumber = senderGroup.Id.ToString();
            }

            // Runs even when the number already matched.
            supplierService.UpdateSupplier(senderGroup);

            // A queue entry is written only if no statistic entry existed yet.
            StatisticMonitorResult senderGroupStatisticResult = CreateOrUpdateStatisticEntryForSenderGroup(senderGroup, profileId, clientId);
            return senderGroup;
        }

        public void UpdateStatistic(Supplier senderGroup, int profileId)
        {
            // The Id must be positive; 0 or negative values throw before any statistic work.
            if (senderGroup.Id <= 0) throw new ArgumentOutOfRangeException("senderGroup.Id", senderGroup.Id, "Id must be set!");
            StatisticMonitorResult senderGroupStatisticResult = CreateOrUpdateStatisticEntryForSenderGroup(senderGroup, profileId, senderGroup.ClientId);
            // This queues whether or not the entry already existed, so a newly created entry is
            // queued once inside the call above and once here.
            CreateStatisticQueueEntry(senderGroupStatisticResult);
        }

        /// <summary>
        /// Looks up the entry by supplier Id first, then by profile, customer number and client,
        /// and only creates one when both lookups return null.
        /// </summary>
        public StatisticMonitorResult CreateOrUpdateStatisticEntryForSenderGroup(Supplier senderGroup, int profileId, int clientId)
        {
            ISupplierStatisticService supplierStatisticService = IoC_Kernel.Kernel.Instance.Get<ISupplierStatisticService>();
            StatisticMonitorResult senderGroupStatisticResult = supplierStatisticService.GetSupplierMonitorResultBySupplierId(senderGroup.Id);

            if (senderGroupStatisticResult == null)
            {
                senderGroupStatisticResult = supplierStatisticService.GetSupplierMonitorResult(profileId, senderGroup.CustomerSupplierNumber, clientId);
            }

            if (senderGroupStatisticResult == null)
            {
                // The new entry copies the group's current customer number, so that number must be
                // set before this runs.
                senderGroupStatisticResult = new StatisticMonitorResult(AddressType.SenderGroup);
                senderGroupStatisticResult.Supplier = senderGroup;
                senderGroupStatisticResult.Number = senderGroup.CustomerSupplierNumber;
                senderGroupStatisticResult.ProfileId = profileId;
                senderGroupStatisticResult.ClientId = clientId;

                supplierStatisticService.InsertOrUpdateSupplierMonitorResult(senderGroupStatisticResult, false);

                CreateStatisticQueueEntry(senderGroupStatisticResult);
            }
            return senderGroupStatisticResult;
        }

        public void CreateStatisticQueueEntry(StatisticMonitorResult statisticMonitorResult)
        {
            IStatisticService statisticService = IoC_Kernel.Kernel.Instance.Get<IStatisticService>();

            // The entry is keyed by number, client and profile, always with ActionType.Edit.
            statisticService.InsertStatisticServiceQueueForSupplierStatistic(statisticMonitorResult.Number, statisticMonitorResult.ClientId, statisticMonitorResult.ProfileId, ActionType.Edit);
        }
        //Wird meines Wissens nach nicht mehr verwendet
        private void CreateOrUpdateStatisticEntryForSenderGroups()
        {
            ISupplierService supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
            List<Supplier> suppliers = supplierService.GetSuppliers(true, true);

            IEnumerable<Supplier> senderGroups = suppliers.Where(x => x.IsSenderGroup);

            IProfileService profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            Profile defaultProfile = profileService.GetDefaultProfile();

            foreach (var senderGroup in senderGroups)
            {
                // Every sender group is processed under the default profile's Id, not a per-group
                // profile.
                StatisticMonitorResult senderGroupStatisticResult = CreateOrUpdateStatisticEntryForSenderGroup(senderGroup, defaultProfile.Id, senderGroup.ClientId);
            }
        }

        #endregion methods
    }
}
