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
    }
}
