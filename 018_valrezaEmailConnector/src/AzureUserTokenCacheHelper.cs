/*
 * Persists an MSAL token cache through an injected storage service, keyed by a configuration GUID.
 * EnableSerialization registers two callbacks on an ITokenCache. Before each cache access, the
 * stored MSAL v3 blob is loaded into the cache. After an access that changed the cache, the cache
 * is serialized and written back with InsertOrUpdate. One static lock guards both callbacks across
 * all instances, so helpers with different GUIDs still wait for each other.
 */
using valreza.Learning.Core.IServices.Mail;
using valreza.Learning.Domain.ValueObjects.Mail;
using Microsoft.Identity.Client;
using System;

namespace valreza.EmailConnector
{
    public class AzureUserTokenCacheHelper
    {
        /// <summary>
        /// Static, so it is shared by every instance whatever its ConfigurationGuid.
        /// </summary>
        private static readonly object LockObject = new object();
        private readonly IAzureUserTokenCacheService _azureUserTokenCacheService;

        private Guid ConfigurationGuid { get; }

        public AzureUserTokenCacheHelper(IAzureUserTokenCacheService azureUserTokenCacheService, Guid configurationGuid)
        {
            ConfigurationGuid = configurationGuid;
            _azureUserTokenCacheService = azureUserTokenCacheService;
        }

        private void BeforeAccessNotification(TokenCacheNotificationArgs args)
        {
            lock (LockObject)
            {
                AzureUserTokenCacheEntity cacheEntity = _azureUserTokenCacheService.Get(ConfigurationGuid);
                // A negative Id from Get marks "nothing stored yet"; the cache is then left as it
                // is.
                if (cacheEntity.Id < 0)
                {
                    return;
                }

                // The false argument merges the stored state into the cache rather than clearing
                // it first.
                args.TokenCache.DeserializeMsalV3(cacheEntity.MsalV3State, false);
            }
        }

        private void AfterAccessNotification(TokenCacheNotificationArgs args)
        {
            lock (LockObject)
            {
                // Writes back only when MSAL reports a change, so read-only accesses cause no
                // store call.
                if (args.HasStateChanged)
                {
                    AzureUserTokenCacheEntity cacheEntity = _azureUserTokenCacheService.Get(ConfigurationGuid);
                    if (cacheEntity.Id < 0)
                    {
                        // Builds a new entity for this GUID, using the same -1 marker as "not
                        // stored".
                        cacheEntity = new AzureUserTokenCacheEntity(-1, ConfigurationGuid, null);
                    }

                    cacheEntity.MsalV3State = args.TokenCache.SerializeMsalV3();
                    _azureUserTokenCacheService.InsertOrUpdate(cacheEntity);
                }
            }
        }
        /// <summary>
        /// Must be called on a cache before it is used; otherwise nothing is loaded from or saved
        /// to the store.
        /// </summary>
        internal void EnableSerialization(ITokenCache tokenCache)
        {
            tokenCache.SetBeforeAccess(BeforeAccessNotification);
            tokenCache.SetAfterAccess(AfterAccessNotification);
        }
    }
}
