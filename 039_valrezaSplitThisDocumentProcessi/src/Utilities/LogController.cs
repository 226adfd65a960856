using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Layout;
using log4net.Repository;
using log4net.Repository.Hierarchy;

namespace valreza.SplitThis.DocumentProcessing.Utilities
{
    public class LogController
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(LogController));

        private const string TRACE_LOG_PATTERN = "%utcdate{dd MMM yyyy HH:mm:ss,fff} %level [%thread] %logger - %message%newline";

        public static void InitLogger(string log4NetConfigXml = null)
        {
            try
            {

                DeleteOldLogfiles();

                FileInfo configFile = GetFileInfoToUse(log4NetConfigXml);

                if (configFile != null && configFile.Exists)
                {
                    XmlConfigurator.ConfigureAndWatch(configFile);
                }
                else
                {
                    if (Environment.UserInteractive)
                    {
                        var message = "No log4Net Config found use Default Settings!";
                        Console.WriteLine(message);
                    }

                    InitDefaultLogger();
                }

                _log.InfoFormat($"VALREZA SplitThis! {Assembly.GetEntryAssembly().GetName().Version}");
            }
            catch (Exception ex)
            {
                if (Environment.UserInteractive)
                {
                    Console.WriteLine(ex);
                }
            }
        }

        public static void InitDefaultLogger()
        {
            try
            {
                Hierarchy hier = (Hierarchy)LogManager.GetRepository();

                hier.Root.Level = Level.Error;

                PatternLayout patternLayout = new PatternLayout();
                patternLayout.ConversionPattern = TRACE_LOG_PATTERN;
                patternLayout.ActivateOptions();

                if (Environment.UserInteractive)
                {
                    var consoleAppender = new ConsoleAppender();
                    consoleAppender.Name = "Console Appender";
                    consoleAppender.Target = "Console.Out";
                    consoleAppender.Layout = patternLayout;

                    hier.Root.AddAppender(consoleAppender);

                    hier.Root.Level = Level.Info;
                }
                else
                {

                    RollingFileAppender rollingFileAppender = new RollingFileAppender
                    {
                        AppendToFile = false,
                        File = $@"log\Default_{GetProcessNameForFile()}_.log",
                        Layout = patternLayout,
                        MaxSizeRollBackups = 5,
                        MaximumFileSize = "256KB",
                        RollingStyle = RollingFileAppender.RollingMode.Size,
                        StaticLogFileName = true
                    };

                    rollingFileAppender.ActivateOptions();
                    rollingFileAppender.AppendToFile = true;

                    hier.Root.AddAppender(rollingFileAppender);
                }

                hier.Configured = true;
            }
            catch (Exception ex)
            {
                if (Environment.UserInteractive)
                {
                    Console.WriteLine(ex);
                }
            }
        }

        private static string GetProcessNameForFile()
        {
            Process currentProcess = Process.GetCurrentProcess();

            var processName =
                currentProcess.ProcessName.Replace(" ", "")
                              .Replace("!", "")
                              .Replace("Default_JetBrains.ReSharper.TaskRunner.CLR4_", "NUnit");

            return processName;
        }

        private static string GetExecDirectory()
        {
            try
            {
                var currentDirectory = AppDomain.CurrentDomain.BaseDirectory;
                Directory.SetCurrentDirectory(currentDirectory);
                return AppDomain.CurrentDomain.BaseDirectory;
            }
            catch (Exception ex)
            {
                if (Environment.UserInteractive)
                {
                    Console.WriteLine(ex);
                }

                return "";
            }
        }

        private static FileInfo GetFileInfoToUse(string log4NetConfigXml = null)
        {
            string execDirectory = GetExecDirectory();

            if (!string.IsNullOrEmpty(log4NetConfigXml))
            {
                log4NetConfigXml = Path.Combine(execDirectory, log4NetConfigXml);
                var configFile = new FileInfo(log4NetConfigXml);

                //file name provided is not null
                if (configFile.Exists)
                {
                    return configFile;
                }
            }

            var processName = GetProcessNameForFile();

            var file1 = new FileInfo(Path.Combine(execDirectory, $"{processName}.log4net.config.xml"));

            if (file1.Exists)
            {
                return file1;
            }

            var file2 = new FileInfo(Path.Combine(execDirectory, "log4net.config.xml"));

            if (file2.Exists)
            {
                return file2;
            }

            return null;
        }
        /// <summary>
        /// delete old logfiles
        /// </summary>
        /// <param name="numberOfDays">keep files at least for N Days</param>
        private static void DeleteOldLogfiles(string numberOfDays = null)
        {
            try
            {
                var logDirectory = GetLogDirectory();

                if (!Directory.Exists(logDirectory))
                {
                    return;
                }

                int numberOfDaysAsInt = 14;

                if (!string.IsNullOrEmpty(numberOfDays))
                {
                    Int32.TryParse(numberOfDays, out numberOfDaysAsInt);
                }

                if (numberOfDaysAsInt > 0)
                {
                    var searchPatterns = new[] {"*.log", "*.log.*"};

                    foreach (var searchPattern in searchPatterns)
                    {
                        string[] logFiles = Directory.GetFiles(logDirectory, searchPattern);

                        foreach (string logFile in logFiles)
                        {
                            try
                            {
                                var fileInfo = new FileInfo(logFile);
                                if (fileInfo.LastWriteTimeUtc < DateTime.UtcNow.AddDays(-numberOfDaysAsInt))
                                {
                                    if (fileInfo.Exists)
                                    {
                                        fileInfo.Delete();
                                    }
                                }
                            }
                            catch (UnauthorizedAccessException e)
                            {
                                _log.WarnFormat("{0} > {1}", logFile, e.Message);
                                System.Threading.Thread.Sleep(250);
                            }
                            catch (Exception ex)
                            {
                                _log.Warn(ex);
                                System.Threading.Thread.Sleep(500);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
            }
        }

        public static string GetLogDirectory()
        {
            var execDirectory = GetExecDirectory();

            if (string.IsNullOrEmpty(execDirectory))
                return Directory.GetCurrentDirectory();

            var logDirectory = Path.Combine(execDirectory, @"log");

            if (!Directory.Exists(logDirectory))
                Directory.CreateDirectory(logDirectory);

            return logDirectory;

        }
    }
}
