/*
 * Declares reading all application settings as one AppSettings object and writing a single
 * AppSetting by insert or update.
 */
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.App;

namespace valreza.Learning.Core.IServices
{
    public interface IAppSettingsService : IService
    {
        AppSettings GetSettings();
        void InsertOrUpdate(AppSetting appSetting);
    }
}
