/*
 * Keeps cached user token entities per configuration Guid for mail access through Azure.
 * InsertOrUpdate returns an entity, Get and HasCachedToken read by Guid, ResetCache takes a Guid,
 * and CreatePersistence takes no arguments.
 */
using valreza.AF.Core.Services;
using valreza.Learning.Domain.ValueObjects.Mail;
using System;

namespace valreza.Learning.Core.IServices.Mail
{
    public interface IAzureUserTokenCacheService : IService
    {
        AzureUserTokenCacheEntity InsertOrUpdate(AzureUserTokenCacheEntity azureUserTokenCacheEntity);
        AzureUserTokenCacheEntity Get(Guid configurationGuid);
        bool HasCachedToken(Guid configurationGuid);
        void ResetCache(Guid configurationGuid);
        void CreatePersistence();
    }
}
