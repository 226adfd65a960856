/*
 * Disposable repository contract to read the AppSettings aggregate, read one AppSetting by string
 * key, or insert-or-update one.
 */
using System;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.App;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories {
    public interface IAppSettingsRepository : IRepository, IDisposable {
        AppSettings GetSettings();
        AppSetting GetSetting(string key);
        void InsertOrUpdate(AppSetting appSetting);
    }
}
