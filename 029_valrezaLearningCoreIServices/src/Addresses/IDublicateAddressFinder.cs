using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Addresses;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.ValueObjects.Addresses;
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices.Addresses
{
    /// <summary>
    /// Provides methods for finding duplicates. Via Levenshtein algorithm.
    /// </summary>
    public interface IDublicateAddressFinder : IService
    {
        /// <summary>
        /// Find duplicates in addresses list. Via Levenshtein algorithm.
        /// Performs a database search compares than the similarity to the given dbAddressResult.
        /// </summary>
        /// <param name="externalNumberToCheck">External number of the address to check.</param>
        /// <param name="clientId">Client id of the address to check.</param>
        /// <param name="profileId"></param>
        /// <param name="addressType">AddressType the address to check.</param>
        DuplicateAddressResult FindDuplicates(string externalNumberToCheck, int clientId, int profileId, AddressType addressType);
        /// <summary>
        /// Same duplicate search as the overload above, but starts from an address object instead
        /// of an external number.
        /// </summary>
        DuplicateAddressResult FindDuplicates(Address addressToCheck, int clientId, int profileId, AddressType addressType);
        /// <summary>
        /// Narrows candidate addresses through the given search cache and address config. The
        /// result is keyed by string.
        /// </summary>
        Dictionary<string, Address> FilterAddresses(Address address, int clientId, int profileId, AddressType addressType, IDatabaseSearchCache searchCache,
            AddressConfig addressConfig);
    }
}
