/*
 * Serves application settings from a process-wide cache and writes single settings through to the
 * repository. GetSettings loads from the repository inside a unit of work only when the cache
 * yields nothing, then stores the result under key 0 and marks the cache refreshed. InsertOrUpdate
 * persists first and then applies the same setting to the object GetSettings returns, so readers
 * of that object see the change without a reload.
 */
using valreza.AF.Common.Cache;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.App;
using valreza.Data;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories;

using System;

using IService = valreza.Learning.Core.IServices.IAppSettingsService;

namespace valreza.Learning.Core.Services
{
    public class AppSettingsService : ServiceBase.ServiceBase, IService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(AppSettingsService));
        /// <summary>
        /// Static, so every service instance shares one cached settings object, always stored under
        /// key 0.
        /// </summary>
        private static readonly SimpleCache<int, AppSettings> _cache = new SimpleCache<int, AppSettings>();

        public AppSettings GetSettings()
        {
            return GetSettings(false);
        }
        public AppSettings GetSettings(bool force)
        {
            try
            {
                AppSettings result = null;

                if (!force)
                {
                    if (!_cache.MustBeRefreshed)
                        result = _cache.Get(0);
                }

                // When this global flag is set, the cached object is taken even for a forced call;
                // a reload then happens only if the cache returns null.
                if (valreza.AF.Core.Services.ServiceBase.DisableOftenUsedCompletionCacheReloading)
                {
                    result = _cache.Get(0);
                }

                if (result == null)
                {
                    using (IUnitOfWork uow = CreateUnitOfWork())
                    {
                        IAppSettingsRepository repository = RepositoryFactory.Get<IAppSettingsRepository>(uow);
                        result = repository.GetSettings();
                        uow.Commit();
                    }

                    _cache.Add(0, result);
                    _cache.Refreshed(); // wenn die Werte aus Rom/Database gelesen werden immer den Cache auf refreshed setzen
                }

                return result;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }


        public void InsertOrUpdate(AppSetting appSetting)
        {
            using (IUnitOfWork uow = CreateUnitOfWork())
            {
                var appSettingsRepository = RepositoryFactory.Get<IAppSettingsRepository>(uow);
                appSettingsRepository.InsertOrUpdate(appSetting);

                uow.Commit();
            }
            var appSettings = GetSettings();

            appSettings.InsertOrUpdate(appSetting);
        }
    }
}
