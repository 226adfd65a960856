/*
 * Configures the observation host service in the given directory so that its config file gets the
 * standard set of sections split out.
 */
namespace valreza.VersionUpdater.ExecutableConfiguration.ConfigConfigurations
{
    public sealed class ConfigConfigurationObservationService : BaseConfigConfiguration
    {
        public ConfigConfigurationObservationService(string baseDirectory)
        {
            BaseDirectory = baseDirectory;
            ExecutableConfigFileName = "valreza.Workflow.Services.Observation.Host.exe.config";

            SetConfigSectionsToSplit();
        }
    }
}
