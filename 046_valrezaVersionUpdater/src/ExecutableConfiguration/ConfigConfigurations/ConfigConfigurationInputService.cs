/*
 * Configures the input station service in the given directory so that its config file gets the
 * standard set of sections split out.
 */
namespace valreza.VersionUpdater.ExecutableConfiguration.ConfigConfigurations
{
    public sealed class ConfigConfigurationInputService : BaseConfigConfiguration
    {
        public ConfigConfigurationInputService(string baseDirectory)
        {
            BaseDirectory = baseDirectory;
            ExecutableConfigFileName = "valreza.Workflow.Services.Station.Input.exe.config";

            SetConfigSectionsToSplit();
        }
    }
}
