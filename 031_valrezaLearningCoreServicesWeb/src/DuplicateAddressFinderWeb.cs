/*
 * Finds candidate duplicate addresses by passing the address and its client, profile and type
 * context to WebConnection.Proxy.
 */
using valreza.Learning.Core.Services.Addresses;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.ValueObjects.Addresses;
using System.Collections.Generic;

namespace valreza.Learning.Core.Services.Web
{
    public class DuplicateAddressFinderWeb : DublicateAddressFinder
    {
        public override Dictionary<string, Address> FilterAddresses(Address address, int clientId, int profileId, AddressType addressType, IDatabaseSearchCache searchCache, AddressConfig addressConfig)
        {
            // Only the config's Id is passed on, so addressConfig must be non-null or reading Id
            // throws a NullReferenceException. The dictionary comes straight from the proxy.
            return WebConnection.Proxy.FilterAddresses(address, clientId, profileId, addressType, addressConfig.Id);
        }
    }
}
