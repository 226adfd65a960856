/*
 * Reads and writes per-user app settings by string key, with the value type T chosen by the
 * caller.
 */
using valreza.AF.Core.Services;

namespace valreza.Learning.Core.IServices;

public interface IUserSettingService : IService
{
    T GetAppSettingValueForUser<T>(int userId, string key);

    void SetAppSettingValueForUser<T>(int userId, string key, T value);
}
