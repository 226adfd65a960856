/*
 * Configures the recognition station service in the given directory so that its config file gets
 * the standard set of sections split out.
 */
namespace valreza.VersionUpdater.ExecutableConfiguration.ConfigConfigurations
{
    public sealed class ConfigConfigurationRecognitionService : BaseConfigConfiguration
    {
        public ConfigConfigurationRecognitionService(string baseDirectory)
        {
            BaseDirectory = baseDirectory;
            ExecutableConfigFileName = "valreza.Workflow.Services.Station.Recognition.exe.config";

            SetConfigSectionsToSplit();
        }
    }
}
