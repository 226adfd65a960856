/*
 * Configures the supervisor host service in the given directory so that its config file gets the
 * standard set of sections split out.
 */
namespace valreza.VersionUpdater.ExecutableConfiguration.ConfigConfigurations
{
    public sealed class ConfigConfigurationSupervisorService : BaseConfigConfiguration
    {
        public ConfigConfigurationSupervisorService(string baseDirectory)
        {
            BaseDirectory = baseDirectory;
            ExecutableConfigFileName = "valreza.Workflow.Services.Supervisor.Host.exe.config";

            SetConfigSectionsToSplit();
        }
    }
}
