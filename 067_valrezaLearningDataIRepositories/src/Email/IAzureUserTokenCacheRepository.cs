using valreza.Learning.Domain.ValueObjects.Mail;
using System;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories.Email
{
    /// <summary>
    /// Contract of AzureUserTokenCacheSqlRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface IAzureUserTokenCacheRepository : IRepository, IDisposable
    {
        void CreatePersistence();
        AzureUserTokenCacheEntity InsertOrUpdate(AzureUserTokenCacheEntity azureUserTokenCacheEntity);
        AzureUserTokenCacheEntity Get(Guid configurationGuid);
        void Delete(Guid configurationGuid);
    }
}
