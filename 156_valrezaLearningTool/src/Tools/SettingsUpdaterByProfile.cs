using System;
using System.ComponentModel;
using System.Configuration;
using valreza.AF.Common.Logging;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.LearningTool.Properties;

namespace valreza.LearningTool.Tools
{
    /// <summary>
    /// Brings the program's user settings (Properties.Settings) in line with the chosen profile: a custom setting
    /// of the profile that carries the name of a user setting overrides its value for this session.
    /// </summary>
    public static class SettingsUpdaterByProfile
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(SettingsUpdaterByProfile));

        public static void RunUpdatesByProfile(Profile profile)
        {
            if (profile == null) throw new ArgumentNullException(nameof(profile));

            foreach (SettingsProperty property in Settings.Default.Properties)
            {
                string value;
                if (!profile.CustomSettings.TryGetValue(property.Name, out value) || value == null)
                    continue;

                try
                {
                    var converter = TypeDescriptor.GetConverter(property.PropertyType);
                    Settings.Default[property.Name] = converter.ConvertFromInvariantString(value);
                    _log.Info($"Setting {property.Name} = {value} by profile {profile.Name}");
                }
                catch (Exception ex)
                {
                    _log.Error($"Setting {property.Name} of profile {profile.Name} has an invalid value: {value}", ex);
                }
            }
        }
    }
}
