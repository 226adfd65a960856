/*
 * Describes one executable's configuration for the splitter and the unzipper: the base directory,
 * the main config file name within it, and a map from target file name to the XPath of each
 * section to move out. Subclass constructors set BaseDirectory and ExecutableConfigFileName before
 * calling SetConfigSectionsToSplit, because the target names are built from the file name at that
 * moment.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace valreza.VersionUpdater.ExecutableConfiguration.ConfigConfigurations
{
    public abstract class BaseConfigConfiguration
    {
        /// <summary>
        /// Keyed by target file name, so Dictionary.Add throws when the same name is added twice.
        /// For the same reason, calling SetConfigSectionsToSplit twice on one instance throws.
        /// </summary>
        public Dictionary<string, string> ConfigSectionsToSplit { get; } = new Dictionary<string, string>();

        public List<string> ConfigFileNamesAllowedToOverwrite { get; } = new List<string>();

        public string BaseDirectory { get; set; }

        /// <summary>
        /// Paths are relative to BaseDirectory
        /// </summary>
        public string ExecutableConfigFileName { get; set; }

        protected IEnumerable<string> GetFileNames()
        {
            // Yields the split target names followed by the main config name.
            var fileNames = ConfigSectionsToSplit.Select(item => item.Key).ToList();
            fileNames.Add(ExecutableConfigFileName);
            return fileNames;
        }

        public string GetFullMainConfigFileName()
        {
            return Path.Combine(
                path1: BaseDirectory,
                path2: ExecutableConfigFileName);
        }

        protected virtual void SetConfigSectionsToSplit()
        {
            string executableConfigFileNameWithoutExtension = GetExecutableConfigFileNameWithoutConfigExtension();

            // The two Settings XPaths name one specific settings class. In a config without that
            // class the splitter finds nothing there and skips the pair.
            ConfigSectionsToSplit.Add(executableConfigFileNameWithoutExtension + ".DatabaseConnections.config", "/configuration/connectionStrings");
            ConfigSectionsToSplit.Add(executableConfigFileNameWithoutExtension + ".AppProperties.config", "/configuration/applicationSettings/valreza.LearningTool.Properties.Settings");
            ConfigSectionsToSplit.Add(executableConfigFileNameWithoutExtension + ".UserSettings.config", "/configuration/userSettings/valreza.LearningTool.Properties.Settings");
            ConfigSectionsToSplit.Add(executableConfigFileNameWithoutExtension + ".AppSettings.config", "/configuration/appSettings");
            ConfigSectionsToSplit.Add(executableConfigFileNameWithoutExtension + ".Wcf.services.config", "/configuration/system.serviceModel/services");
            ConfigSectionsToSplit.Add(executableConfigFileNameWithoutExtension + ".Wcf.behaviors.config", "/configuration/system.serviceModel/behaviors");
            ConfigSectionsToSplit.Add(executableConfigFileNameWithoutExtension + ".Wcf.bindings.config", "/configuration/system.serviceModel/bindings");
            ConfigSectionsToSplit.Add(executableConfigFileNameWithoutExtension + ".Wcf.client.config", "/configuration/system.serviceModel/client");
            ConfigSectionsToSplit.Add(executableConfigFileNameWithoutExtension + ".Wcf.diagnostics.config", "/configuration/system.serviceModel/diagnostics");
        }

        public string GetFullZipFileName()
        {
            // The archive name is the full config name plus ".zip", e.g.
            // "LearningTool.exe.config.zip".
            return Path.Combine(BaseDirectory, ExecutableConfigFileName + ".zip");
        }

        private string GetExecutableConfigFileNameWithoutConfigExtension()
        {
            // Strips only a trailing ".config", so "LearningTool.exe.config" becomes
            // "LearningTool.exe" and a target becomes "LearningTool.exe.AppSettings.config". Any
            // other extension keeps the whole name.
            return Path.GetExtension(ExecutableConfigFileName) == ".config" ? Path.GetFileNameWithoutExtension(ExecutableConfigFileName) : ExecutableConfigFileName;
        }
    }
}
