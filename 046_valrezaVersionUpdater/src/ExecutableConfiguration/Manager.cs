/*
 * Runs config file maintenance for a set of client and server executables. The constructor builds
 * the Client and Server folders below the root directory and lets ManagerDeveloperHelper replace
 * missing ones on developer machines. It reports folders that are still missing through both the
 * supplied WriteLog delegate and the logger, without stopping. SplitConfigFiles and
 * UpdateConfigFiles each take an optional list of configurations and build the default list of
 * eight when none is given. They then pass every entry, in list order, to AppConfigSectionSplitter
 * or AppConfigUnZipper.
 */
using System.Collections.Generic;
using System.IO;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.VersionUpdater.ExecutableConfiguration.ConfigConfigurations;
using valreza.VersionUpdater.Interfaces;

namespace valreza.VersionUpdater.ExecutableConfiguration
{
    public class Manager
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Manager));
        /// <summary>
        /// Must be non-null whenever a base directory may be missing, since the constructor invokes
        /// it without a check.
        /// </summary>
        private WriteLog _writeLog;
        private readonly string _baseDirectoryClient;
        private readonly string _baseDirectoryServer;

        public Manager(WriteLog writeLog)
        {
            _writeLog = writeLog;

            var rootDir = CaptureThisPathHelper.GetRootDir();

            _baseDirectoryServer = Path.Combine(rootDir, "Server");
            _baseDirectoryClient = Path.Combine(rootDir, "Client");

            // The fallback runs before the existence checks, so the warnings below report the
            // final paths.
            ManagerDeveloperHelper.BaseDirectoryFallback(ref _baseDirectoryClient, ref _baseDirectoryServer);

            // Prüfung vorhandener Verzeichnisse
            if (!Directory.Exists(_baseDirectoryClient))
            {
                _writeLog.Invoke("Client-Verzeichnis nicht gefunden: " + _baseDirectoryClient);
                _log.Warn("Client-Verzeichnis nicht gefunden: " + _baseDirectoryClient);
            }

            if (!Directory.Exists(_baseDirectoryServer))
            {
                _writeLog.Invoke("Server-Verzeichnis nicht gefunden: " + _baseDirectoryServer);
                _log.Warn("Server-Verzeichnis nicht gefunden: " + _baseDirectoryServer);
            }
        }

        /// <summary>
        /// A passed list is used as it is; otherwise a fresh default list is built on each call.
        /// Split catches its own errors, so one failing executable does not stop the loop over the
        /// rest.
        /// </summary>
        public void SplitConfigFiles(List<BaseConfigConfiguration> executableConfigConfigurations = null)
        {
            if (executableConfigConfigurations == null)
            {
                executableConfigConfigurations = new List<BaseConfigConfiguration>();

                FillDefaultSplitConfigurations(
                    executableSplitConfigurations: executableConfigConfigurations,
                    baseDirectoryClient: _baseDirectoryClient,
                    baseDirectoryServer: _baseDirectoryServer);
            }

            foreach (BaseConfigConfiguration executableConfigConfiguration in executableConfigConfigurations)
            {
                AppConfigSectionSplitter.Split(configConfiguration: executableConfigConfiguration);
            }
        }

        /// <summary>
        /// Unpacks each configuration's archive. A missing archive is only logged at debug level,
        /// so executables without one are passed over quietly.
        /// </summary>
        public void UpdateConfigFiles(List<BaseConfigConfiguration> executableConfigConfigurations = null)
        {
            if (executableConfigConfigurations == null)
            {
                executableConfigConfigurations = new List<BaseConfigConfiguration>();

                FillDefaultSplitConfigurations(
                    executableSplitConfigurations: executableConfigConfigurations,
                    baseDirectoryClient: _baseDirectoryClient,
                    baseDirectoryServer: _baseDirectoryServer);
            }

            foreach (BaseConfigConfiguration executableConfigConfiguration in executableConfigConfigurations)
            {
                AppConfigUnZipper.UnZip(configConfiguration: executableConfigConfiguration);
            }
        }

        /// <summary>
        /// Adds the learning tool with the client directory and seven services with the server
        /// directory. A null list makes the method return without adding anything.
        /// </summary>
        private static void FillDefaultSplitConfigurations(List<BaseConfigConfiguration> executableSplitConfigurations, string baseDirectoryClient, string baseDirectoryServer)
        {
            if (executableSplitConfigurations == null)
            {
                return;
            }

            executableSplitConfigurations.Add(new ConfigConfigurationLearningTool(baseDirectory: baseDirectoryClient));
            executableSplitConfigurations.Add(new ConfigConfigurationOcrService(baseDirectory: baseDirectoryServer));
            executableSplitConfigurations.Add(new ConfigConfigurationInputService(baseDirectory: baseDirectoryServer));
            executableSplitConfigurations.Add(new ConfigConfigurationExportService(baseDirectory: baseDirectoryServer));
            executableSplitConfigurations.Add(new ConfigConfigurationRecognitionService(baseDirectory: baseDirectoryServer));
            executableSplitConfigurations.Add(new ConfigConfigurationSupervisorService(baseDirectory: baseDirectoryServer));
            executableSplitConfigurations.Add(new ConfigConfigurationObservationService(baseDirectory: baseDirectoryServer));
            executableSplitConfigurations.Add(new ConfigConfigurationStatisticService(baseDirectory: baseDirectoryServer));
        }
    }

    internal static class ManagerDeveloperHelper
    {
        /// <summary>
        /// Acts only when DebugTools reports a developer PC, and only on a directory that does not
        /// exist, so existing directories keep their paths. Readonly fields may be passed by ref
        /// from a constructor, which lets this method replace the Manager's fields.
        /// </summary>
        public static void BaseDirectoryFallback(ref string baseDirectoryClient, ref string baseDirectoryServer)
        {
            if (DebugTools.IsDeveloperPC())
            {
                // Lowercasing makes the machine-name comparison below case-insensitive.
                string machineName = EnvironmentTools.MachineName.ToLower();

                if (!Directory.Exists(baseDirectoryClient))
                {
                    // On the one machine named in the case, the missing client path is left as it
                    // is. Every other developer machine gets the fixed local Debug output folder.
                    switch (machineName)
                    {
                        case "devhost.example":
                            break;

                        default:
                            baseDirectoryClient = @"C:\Sourcen\CaptureThis\output\CaptureThis\Debug\";
                            break;
                    }
                }

                if (!Directory.Exists(baseDirectoryServer))
                {
                    switch (machineName)
                    {
                        case "devhost.example":
                            break;

                        default:
                            baseDirectoryServer = @"C:\Sourcen\CaptureThis\output\CaptureThis\Debug\";
                            break;
                    }

                    baseDirectoryServer = @"C:\Sourcen\CaptureThis\output\CaptureThis\Debug\";
                }
            }
        }
    }
}
