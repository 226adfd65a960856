/*
 * Deletes a supplier learned for a client and profile. All sender rules for it are removed, and
 * the supplier is marked deleted and inactive; for a sender group, its members are detached first.
 * Every address mapping with the given customer supplier number is removed, together with its
 * supplier, the sender numbers in documents and the training statistics. The entry taking a
 * StatisticMonitorResult unpacks it, runs the deletion and then refreshes that statistic. The
 * training overload runs the deletion once for fax input and once for email input. Services are
 * resolved from the Ninject kernel on each call.
 */
using System;
using System.Linq;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.Suppliers;
using Ninject;
using valreza.AF.Common;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.CaptureThis.Common.Doctypes;

namespace valreza.Learning.Core.Services
{
    public class DeleteSupplierHelper
    {
        /// <summary>
        /// Throws ArgumentNullException on null input; the statistic refresh runs only after the
        /// whole deletion has finished.
        /// </summary>
        public void Run(StatisticMonitorResult statisticMonitorResult)
        {
            if (statisticMonitorResult == null)
                throw new ArgumentNullException("statisticMonitorResult");

            Run(statisticMonitorResult.Supplier, statisticMonitorResult.ClientId, statisticMonitorResult.ProfileId, statisticMonitorResult.Number, statisticMonitorResult.SupplierId, statisticMonitorResult.DocumentInputType, statisticMonitorResult.AddressType);
            var supplierStatisticService = IoC_Kernel.Kernel.Instance.Get<ISupplierStatisticService>();
            supplierStatisticService.Refresh(statisticMonitorResult);
        }

        /// <summary>
        /// Only for Training, not for Productionmode!!!
        /// </summary>
        public void Run(Supplier supplier, int clientId, int profileId, string customerSupplierNumber, int supplierId, AddressType addressType)
        {

            // Runs the full deletion twice with the same arguments, first for fax input and then
            // for email input, so sender rules for both channels are removed.
            Run(supplier, clientId, profileId, customerSupplierNumber, supplierId, DocumentInputType.Fax, addressType);
            Run(supplier, clientId, profileId, customerSupplierNumber, supplierId, DocumentInputType.Email, addressType);
            
        }

        public void Run(Supplier supplier, int clientId, int profileId, string customerSupplierNumber, int supplierId, DocumentInputType documentInputType, AddressType addressType)
        {
            new RuleDeleteHelper().DeleteAllRulesForSender(supplier, clientId, profileId, documentInputType, addressType);

            var addressService = IoC_Kernel.Kernel.Instance.Get<IAddressService>();
            var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
            var supplierStatisticService = IoC_Kernel.Kernel.Instance.Get<ISupplierStatisticService>();
            var documentService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();

            
            addressType = AddressType.Email;

            var addressMappings = addressService.GetAddressMappingsByClientAndType(clientId, profileId, addressType).Where(x => x.ExternalNumber == customerSupplierNumber);



            // A dummy supplier is replaced by the stored supplier loaded by supplierId; if that
            // lookup yields null, no supplier is marked deleted, but the mappings below are still
            // processed.
            if (supplier.IsDummy)
            {
                supplier = supplierService.GetSupplier(supplierId, true);
            }

            if (supplier != null)
            {
                if (supplier.IsSenderGroup)
                {
                    // Each member has its ParentSendergroupId set to 0 and is saved before the
                    // group itself is marked deleted.
                    var suppliers = supplierService.GetSuppliersInGroup(supplier.Id);
                    foreach (var s in suppliers)
                    {
                        s.ParentSendergroupId = 0;
                        supplierService.UpdateSupplier(s);
                    }
                }

                supplier.Deleted = true;
                supplier.Active = false;
                supplierService.UpdateSupplier(supplier);

            }

            // For each mapping with this number, any supplier found by that number is marked
            // deleted and inactive under this client. Then the mapping, its sender number in
            // documents and its training statistic are removed.
            foreach (var addressMapping in addressMappings)
            {
                var supplier2 = supplierService.TryGetSupplier(addressMapping.ExternalNumber, profileId, clientId, addressType);
                if (supplier2 != null)
                {
                    supplier2.Deleted = true;
                    supplier2.Active = false;
                    supplier2.ClientId = clientId;
                    supplierService.UpdateSupplier(supplier2);
                }



                addressService.Delete(addressMapping);
                documentService.RemoveSenderNumber(addressMapping.ExternalNumber, clientId, addressType, profileId);
                supplierStatisticService.DeleteTrainingMonitorStatistic(addressMapping.ExternalNumber, clientId, addressType, profileId);
            }

        }

    }
}
