/*
 * Configures the OCR station service in the given directory so that its config file gets the
 * standard set of sections split out.
 */
namespace valreza.VersionUpdater.ExecutableConfiguration.ConfigConfigurations
{
    public sealed class ConfigConfigurationOcrService : BaseConfigConfiguration
    {
        public ConfigConfigurationOcrService(string baseDirectory)
        {
            BaseDirectory = baseDirectory;
            ExecutableConfigFileName = "valreza.Workflow.Services.Station.Ocr.exe.config";

            SetConfigSectionsToSplit();
        }
    }
}
