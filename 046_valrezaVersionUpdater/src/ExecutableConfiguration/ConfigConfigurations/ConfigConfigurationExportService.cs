/*
 * Configures the export station service in the given directory so that its config file gets the
 * standard set of sections split out.
 */
namespace valreza.VersionUpdater.ExecutableConfiguration.ConfigConfigurations
{
    public sealed class ConfigConfigurationExportService : BaseConfigConfiguration
    {
        public ConfigConfigurationExportService(string baseDirectory)
        {
            BaseDirectory = baseDirectory;
            ExecutableConfigFileName = "valreza.Workflow.Services.Station.Export.exe.config";

            SetConfigSectionsToSplit();
        }
    }
}
