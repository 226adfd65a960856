/*
 * Reads typed settings from the appSettings section of the application config. A missing, empty or
 * whitespace value yields the given default; any other value goes through GenericParser with that
 * same default.
 */
using valreza.AF.Common.Parser;
using System.Configuration;

namespace valreza.CaptureThis.Common.Tools
{
  public static class ConfigurationManagerHelper
  {
    public static T GetSettingFromAppConfig<T>(string key, T defaultValue)
    {
      var content = ConfigurationManager.AppSettings[key];
      if (string.IsNullOrWhiteSpace(content)) 
        return defaultValue;
      return GenericParser.InternalValueParser<T>(content, defaultValue);
    }

    public static bool IsShowProfileListTrue()
    {
      return GetSettingFromAppConfig("ShowProfileList", false);
    }
  }
}
