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
}
