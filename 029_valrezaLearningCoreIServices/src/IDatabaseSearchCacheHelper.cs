using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Addresses;

namespace valreza.Learning.Core.IServices
{
    /// <summary>
    /// Provides functionality to initialize the search caches.
    /// </summary>
    public interface IDatabaseSearchCacheHelper
    {
        /// <summary>
        /// Gets the cache <see cref="IDatabaseSearchCache"/> that contains all search entries <see cref="IDatabaseSearchCacheLine"/> for the address type used by the given field.
        /// </summary>
        /// <param name="field">Indicates the field for which to get the cache.</param>
        /// <param name="clientIds">The list of client IDs to load the cache for.</param>
        /// <param name="profileId">Id of the profile for which the cache should be loaded.</param>
        /// <returns>Returns the cache with all search entries.</returns>
        IDatabaseSearchCacheList GetDatabaseSearchCache(Field field, ref List<int> clientIds, int profileId = 0);

        /// <summary>
        /// Gets all address caches of an address type.
        /// </summary>
        /// <param name="clientIds">The list of client IDs to load the cache for.</param>
        /// <param name="profileId">The ID of the associated profile.</param>
        /// <param name="addressType">The address type.</param>
        /// <returns>An <see cref="IDatabaseSearchCacheList"/> containing all matching caches.</returns>
        IDatabaseSearchCacheList GetDatabaseSearchCacheForAddressType(ref List<int> clientIds, int profileId, AddressType addressType);

        /// <summary>
        /// Gets the cache <see cref="IDatabaseSearchCache" /> that contains all search entries <see cref="IDatabaseSearchCacheLine" /> for the given address type.
        /// </summary>
        /// <param name="profileId">Id of the profile for which the cache should be loaded.</param>
        /// <param name="addressType">Indicates the address type for which to get the cache.</param>
        /// <param name="clientIds">The list of client IDs to load the cache for.</param>
        /// <returns>Returns the cache with all search entries.</returns>
        IDatabaseSearchCacheList GetDatabaseSearchCache(int profileId, AddressType addressType, ref List<int> clientIds);

        /// <summary>
        /// Reloads the cache for a single client, profile and address type. Unlike the getters, it
        /// takes one client id by value rather than a list by ref, and it returns nothing. A caller
        /// that needs the cache list afterwards has to call one of the getters again.
        /// </summary>
        void ReloadSearchCache(int clientId, int profileId, AddressType addressType);
    }
}
