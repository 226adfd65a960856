/*
 * Builds the database search cache for addresses through WebConnection.Proxy, sending either a
 * whole address configuration or only a configuration id.
 */
using valreza.Learning.Core.Services.Addresses;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;

namespace valreza.Learning.Core.Services.Web
{
    /// <summary>
    /// Serviceklasse für ein Address
    /// </summary>
    public class AddressServiceWeb : AddressService
    {
        public override IDatabaseSearchCache GetDatabaseSearchCacheForAddressConfig(
            int addressConfigId, AddressType addressType, int clientId, bool splitColumnValues, AddressConfig addressConfig, int profileId)
        {
            // A non-null config with an Id below 1, for example 0, is sent as an object. A null
            // config, or one with Id 1 or more, falls through, and then only addressConfigId is
            // sent.
            if (addressConfig != null && addressConfig.Id < 1)
                return WebConnection.Proxy.CreateDatabaseSearchCacheForAddresses(addressType, clientId, splitColumnValues, profileId, addressConfig);

            return WebConnection.Proxy.CreateDatabaseSearchCacheForAddresses(addressConfigId, addressType, clientId, splitColumnValues, profileId);
        }
    }
}
