using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.CI;

namespace valreza.Learning.Core.IServices
{
    /// <summary>
    /// The forms in which callers use the services with parameter names that the service interfaces don't have.
    /// Positional calls keep binding to the services themselves.
    /// </summary>
    public static class ServiceCallExtensions
    {
        /// <summary>
        /// refresh is another name of forceReload.
        /// </summary>
        public static void InitAddressMappingCache(this IAddressService addressService, bool refresh, int clientId = -1)
        {
            addressService.InitAddressMappingCache(forceReload: refresh, clientId: clientId);
        }

        /// <summary>
        /// refresh is another name of forceReload.
        /// </summary>
        public static void InitAddressConfigMappingCache(this IAddressService addressService, bool refresh)
        {
            addressService.InitAddressConfigMappingCache(forceReload: refresh);
        }

        /// <summary>
        /// refresh is another name of forceReload.
        /// </summary>
        public static void InitAddressCache(this IAddressService addressService, bool refresh, int clientId = -1)
        {
            addressService.InitAddressCache(forceReload: refresh, clientId: clientId);
        }

        /// <summary>
        /// With senderIsSenderGroupForFilesIfAvailable the supplier comes back only when it is a sender group, which then
        /// stands as sender for the files; else null.
        /// </summary>
        public static Supplier GetSupplier(this ISupplierService supplierService, int id, bool senderIsSenderGroupForFilesIfAvailable)
        {
            var supplier = supplierService.GetSupplier(id);
            if (senderIsSenderGroupForFilesIfAvailable && supplier != null && !supplier.IsSenderGroup)
                return null;

            return supplier;
        }

        /// <summary>
        /// forValue is another name of searchExact: with false the criteria that are not set are not compared.
        /// </summary>
        public static void DeleteCiObjects(this ICIService ciService, CiDbContentContainer ci, bool forValue)
        {
            ciService.DeleteCiObjects(ci, searchExact: forValue);
        }
    }
}
