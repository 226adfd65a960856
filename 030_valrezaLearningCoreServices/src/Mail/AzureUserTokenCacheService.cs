/*
 * Thin service over the token cache repository, keyed by a configuration Guid. Each public method
 * opens its own unit of work, gets the repository for it, makes one repository call and disposes
 * the unit of work, so no state is kept between calls. HasCachedToken builds on Get rather than
 * querying itself.
 */
using valreza.AF.Core.Services;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.IServices.Mail;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories.Email;
using valreza.Learning.Domain.ValueObjects.Mail;
using System;

namespace valreza.Learning.Core.Services.Mail
{
	public class AzureUserTokenCacheService : ServiceBase.ServiceBase, IAzureUserTokenCacheService, IService
	{
		public AzureUserTokenCacheEntity InsertOrUpdate(AzureUserTokenCacheEntity azureUserTokenCacheEntity)
		{
			using (IUnitOfWork unitOfWork = CreateUnitOfWork())
			{
				IAzureUserTokenCacheRepository azureUserTokenCacheRepository = base.RepositoryFactory.Get<IAzureUserTokenCacheRepository>(unitOfWork);
				return azureUserTokenCacheRepository.InsertOrUpdate(azureUserTokenCacheEntity);
			}
		}

		public AzureUserTokenCacheEntity Get(Guid configurationGuid)
		{
			using (IUnitOfWork unitOfWork = CreateUnitOfWork())
			{
				IAzureUserTokenCacheRepository azureUserTokenCacheRepository = base.RepositoryFactory.Get<IAzureUserTokenCacheRepository>(unitOfWork);
				return azureUserTokenCacheRepository.Get(configurationGuid);
			}
		}

		/// <summary>
		/// Relies on Get returning an entity, not null: an absent entry is reported as false only
		/// when the returned entity carries a negative Id, while any Id of zero or more counts as
		/// cached.
		/// </summary>
		public bool HasCachedToken(Guid configurationGuid)
		{
			if (Get(configurationGuid).Id >= 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Removes the cached entry for this configuration through the repository; the unit of work
		/// lasts only for this call.
		/// </summary>
		public void ResetCache(Guid configurationGuid)
		{
			using (IUnitOfWork unitOfWork = CreateUnitOfWork())
			{
				IAzureUserTokenCacheRepository azureUserTokenCacheRepository = base.RepositoryFactory.Get<IAzureUserTokenCacheRepository>(unitOfWork);
				azureUserTokenCacheRepository.Delete(configurationGuid);
			}
		}

		/// <summary>
		/// Hands the creation of the cache's storage to the repository, inside a unit of work of
		/// its own.
		/// </summary>
		public void CreatePersistence()
		{
			using (IUnitOfWork unitOfWork = CreateUnitOfWork())
			{
				IAzureUserTokenCacheRepository azureUserTokenCacheRepository = base.RepositoryFactory.Get<IAzureUserTokenCacheRepository>(unitOfWork);
				azureUserTokenCacheRepository.CreatePersistence();
			}
		}
	}
}
