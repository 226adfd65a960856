/*
 * Reads and writes per-user values in the shared application settings by prefixing each key with
 * the user's id. Both methods fetch the settings through IAppSettingsService, and the setter then
 * hands the changed AppSetting back to InsertOrUpdate. Any exception is logged and rethrown.
 */
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.App;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Core.Services.Authentication;
using System;

namespace valreza.Learning.Core.Services
{
    public class UserSettingService : ServiceBase.ServiceBase, IUserSettingService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UserSettingService));

        public T GetAppSettingValueForUser<T>(Int32 userId, String key)
        {
            try
            {
                IAppSettingsService appSettingsService = ServiceFactory.Get<IAppSettingsService>();
                key = UpdateKey(userId, key);
                AppSettings appSettings = appSettingsService.GetSettings();
                return appSettings.GetAppSettingValue<T>(key);
            }
            catch (Exception tex)
            {
                _log.Error(tex);
                // throw; rethrows the same exception with its original stack trace after logging.
                throw;
            }
        }

        /// <summary>
        /// userId 7 with key "Theme" gives "UID7_Theme"; a key already starting with "UID" is used
        /// unchanged, whatever user id it carries. A null key makes StartsWith throw, which the
        /// caller logs and rethrows.
        /// </summary>
        private static String UpdateKey(Int32 userId, String key)
        {
            if (!key.StartsWith("UID"))
                key = "UID" + userId + "_" + key;
            return key;
        }

        public void SetAppSettingValueForUser<T>(Int32 userId, String key, T value)
        {
            try
            {
                IAppSettingsService appSettingsService = ServiceFactory.Get<IAppSettingsService>();
                key = UpdateKey(userId, key);
                AppSettings appSettings = appSettingsService.GetSettings();
                AppSetting appSetting = appSettings.SetAppSettingValue<T>(key, value);
                // The AppSetting returned by SetAppSettingValue is stored here through the
                // service.
                appSettingsService.InsertOrUpdate(appSetting);
            }
            catch (Exception tex)
            {
                _log.Error(tex);
                throw;
            }
        }
    }
}
