/*
 * Configures the statistic service in the given directory so that its config file gets the
 * standard set of sections split out.
 */
namespace valreza.VersionUpdater.ExecutableConfiguration.ConfigConfigurations
{
    public sealed class ConfigConfigurationStatisticService : BaseConfigConfiguration
    {
        public ConfigConfigurationStatisticService(string baseDirectory)
        {
            BaseDirectory = baseDirectory;
            ExecutableConfigFileName = "valreza.Workflow.Services.Statistic.exe.config";

            SetConfigSectionsToSplit();
        }
    }
}
