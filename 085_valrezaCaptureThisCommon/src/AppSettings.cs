using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common.App;

namespace valreza.CaptureThis.Common
{
    /// <summary>
    /// Die Anwendungseinstellungen (Tabelle AppSettings) als Liste von Schlüssel und Wert.
    /// </summary>
    [Serializable]
    public class AppSettings
    {
        public List<AppSetting> AppSettingsList { get; set; } = new List<AppSetting>();

        /// <summary>
        /// The setting with the key, or null when there is none.
        /// </summary>
        public AppSetting this[string key]
        {
            get { return AppSettingsList.Find(s => s.Key == key); }
        }

        /// <summary>
        /// The setting's value converted to T; the default when the setting is missing or its value does not convert.
        /// </summary>
        public T GetAppSettingValue<T>(string key)
        {
            return GetAppSettingValue(key, default(T));
        }

        /// <summary>
        /// Puts the setting in place of the one with the same key, or adds it when there is none.
        /// </summary>
        public void InsertOrUpdate(AppSetting appSetting)
        {
            AppSettingsList.RemoveAll(s => s.Key == appSetting.Key);
            AppSettingsList.Add(appSetting);
        }

        public T GetAppSettingValue<T>(string key, T defaultValue)
        {
            var setting = this[key];
            if (setting == null || setting.Value == null)
            {
                return defaultValue;
            }
            try
            {
                return (T)Convert.ChangeType(setting.Value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                return defaultValue;
            }
        }
    }

    public static class AppSettingsExtension
    {
        /// <summary>
        /// Sets the value (as invariant text) of the setting with the key, adding the setting when there is none,
        /// and returns that setting for saving.
        /// </summary>
        public static AppSetting SetAppSettingValue<T>(this AppSettings appSettings, string key, T value)
        {
            var setting = appSettings[key];
            if (setting == null)
            {
                setting = new AppSetting(key, null);
                appSettings.AppSettingsList.Add(setting);
            }
            setting.Value = value == null ? null : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            return setting;
        }
    }
}
