/*
 * Configures the learning tool in the given directory with the standard split sections. It also
 * lists its own main config file name as allowed to overwrite.
 */
namespace valreza.VersionUpdater.ExecutableConfiguration.ConfigConfigurations
{
    public sealed class ConfigConfigurationLearningTool : BaseConfigConfiguration
    {
        public ConfigConfigurationLearningTool(string baseDirectory)
        {
            BaseDirectory = baseDirectory;
            ExecutableConfigFileName = "LearningTool.exe.config";

            SetConfigSectionsToSplit();
            SetConfigFileNamesAllowedToOverwrite();
        }

        private void SetConfigFileNamesAllowedToOverwrite()
        {
            ConfigFileNamesAllowedToOverwrite.Add(ExecutableConfigFileName);
        }
    }
}
