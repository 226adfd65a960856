/*
 * Sets up log4net for the process. At start it prunes old files in the log folder beside the
 * executable. It then loads the first XML configuration it finds and watches it for changes, or
 * builds a default setup in code when none exists. In an interactive session, progress and errors
 * go to the console; otherwise setup errors are swallowed. GetExecDirectory also makes the
 * executable folder the current directory, which the relative default log path relies on.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using log4net.Repository.Hierarchy;

namespace valreza.BarcodeRecognition
{
    public class LogHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(LogHelper));

        /// <summary>
        /// The optional argument names a config file relative to the executable folder. On any
        /// exception the method returns without rethrowing.
        /// </summary>
        public static void InitLogger(string log4NetConfigXml = null)
        {
            try
            {
                if (Environment.UserInteractive)
                {
                    String output = "InitLogger!";
                    Console.WriteLine(output);
                }

                // Pruning runs before any configuration is loaded and uses the 14-day default,
                // because no day count is passed.
                DeleteOldLogfiles();

                FileInfo fileInfoToUse = GetFileInfoToUse(log4NetConfigXml);
                if (fileInfoToUse != null && fileInfoToUse.Exists)
                {
                    // ConfigureAndWatch reads the file again whenever it changes, so later edits
                    // take effect without a restart.
                    XmlConfigurator.ConfigureAndWatch(fileInfoToUse);

                    var text = string.Format("Use: {0}", fileInfoToUse.Name);
                    _log.InfoFormat(text);
                    if (Environment.UserInteractive)
                    {
                        Console.WriteLine(text);
                    }
                }
                else
                {
                    if (Environment.UserInteractive)
                    {
                        String output = "No log4Net Config found use Default Settings!";
                        Console.WriteLine(output);
                    }
                    InitDefaultLogger();
                }

                // PadRight fills the marker with # up to 80 characters.
                _log.InfoFormat("### InitLogger ###".PadRight(80, '#'));
            }
            catch (Exception ex)
            {
                if (Environment.UserInteractive)
                {
                    Console.WriteLine(ex);
                }
            }
        }

        /// <summary>
        /// Builds a one-appender setup in code. Service runs get root level Error with a rolling
        /// file appender; interactive runs get level Info with a console appender. Appenders are
        /// added to the existing root, so calling this twice adds a second appender.
        /// </summary>
        public static void InitDefaultLogger()
        {
            try
            {
                var hierarchy = (Hierarchy)LogManager.GetRepository();

                hierarchy.Root.Level = log4net.Core.Level.Error;

                var patternLayout = new PatternLayout();
                //http://logging.apache.org/log4net/release/sdk/log4net.Layout.PatternLayout.html
                patternLayout.ConversionPattern = "%utcdate{dd MMM yyyy HH:mm:ss,fff} %level [%thread] %logger - %message%newline";
                // ActivateOptions runs after the pattern is set, because the layout reads the
                // pattern at activation.
                patternLayout.ActivateOptions();

                if (Environment.UserInteractive)
                {
                    var consoleAppender = new ConsoleAppender();
                    consoleAppender.Name = "Console Appender";
                    consoleAppender.Target = "Console.Out";
                    consoleAppender.Layout = patternLayout;

                    hierarchy.Root.AddAppender(consoleAppender);
                    // Interactive runs log Info and above, while the non-interactive branch keeps
                    // Error only.
                    hierarchy.Root.Level = log4net.Core.Level.Info;
                }
                else
                {
                    var fileAppender = new RollingFileAppender();
                    fileAppender.AppendToFile = false;
                    string processString = GetProcessNameForFile();
                    // This is a relative path. After InitLogger has run, it resolves under the
                    // executable folder, because GetExecDirectory set that folder as current
                    // directory. Example: process MyApp gives log\Default_MyApp_.log.
                    string filePath = @"log\Default_" + processString + "_" + ".log";
                    fileAppender.File = filePath;
                    fileAppender.Layout = patternLayout;

                    // Size rolling keeps at most five 256 KB backups beside the current file,
                    // whose name stays fixed because StaticLogFileName is true.
                    fileAppender.MaxSizeRollBackups = 5;
                    fileAppender.MaximumFileSize = "256KB";
                    fileAppender.RollingStyle = RollingFileAppender.RollingMode.Size;
                    fileAppender.StaticLogFileName = true;

                    // The file is opened here while AppendToFile is still false, so an existing
                    // default log is replaced at start. The true value is set only after the file
                    // was opened.
                    fileAppender.ActivateOptions();
                    fileAppender.AppendToFile = true;
                    hierarchy.Root.AddAppender(fileAppender);
                }
                // Marks the repository as configured, so log4net uses the appenders added above.
                hierarchy.Configured = true;
            }
            catch (Exception ex)
            {
                if (Environment.UserInteractive)
                {
                    Console.WriteLine(ex);
                }
            }
        }

        /// <summary>
        /// Strips spaces and exclamation marks from the process name and replaces one fixed prefix
        /// with NUnit. Example: "My App!" becomes "MyApp".
        /// </summary>
        private static string GetProcessNameForFile()
        {
            Process currentProcess = Process.GetCurrentProcess();
            string processString = currentProcess.ProcessName.Replace(" ", "");
            processString = processString.Replace("!", "");
            processString = processString.Replace("Default_JetBrains.ReSharper.TaskRunner.CLR4_", "NUnit");
            return processString;
        }

        /// <summary>
        /// Side effect: sets the current directory to the application base folder, so relative
        /// paths used later resolve there. Returns an empty string on failure, which
        /// GetLogDirectory treats as a cue to use the current directory.
        /// </summary>
        private static string GetExecDirectory()
        {
            try
            {
                Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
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

        /// <summary>
        /// Search order: the given name, then &lt;process&gt;.log4net.config.xml, then
        /// log4net.config.xml, all in the executable folder. Returns null when none exists.
        /// Path.Combine returns a rooted second argument unchanged, so an absolute config path is
        /// used as given.
        /// </summary>
        private static FileInfo GetFileInfoToUse(string log4NetConfigXml = null)
        {
            string execDirectory = GetExecDirectory();

            if (!string.IsNullOrEmpty(log4NetConfigXml))
            {
                log4NetConfigXml = Path.Combine(execDirectory, log4NetConfigXml);

                FileInfo log4netconfigxmlfile = new FileInfo(log4NetConfigXml);
                if (log4netconfigxmlfile.Exists)
                {
                    return log4netconfigxmlfile;
                }
            }

            string processString = GetProcessNameForFile();
            var fileName = processString + ".log4net.config.xml";
            FileInfo processNameBaseLog4NetConfigXmlFilePath = new FileInfo(Path.Combine(execDirectory, fileName));
            if (processNameBaseLog4NetConfigXmlFilePath.Exists)
            {
                return processNameBaseLog4NetConfigXmlFilePath;
            }
            FileInfo log4NetConfigXmlFilePath = new FileInfo(Path.Combine(execDirectory, "log4net.config.xml"));
            if (log4NetConfigXmlFilePath.Exists)
            {
                return log4NetConfigXmlFilePath;
            }

            return null;
        }

        /// <summary>
        /// Deletes *.log and *.log.* files in the log folder whose last write is older than the
        /// limit. A per-file error is logged and followed by a short pause before the next file,
        /// and the method as a whole never throws.
        /// </summary>
        private static void DeleteOldLogfiles(string numberOfDays = null)
        {
            try
            {
                string logDirectory = GetLogDirectory();

                if (!Directory.Exists(logDirectory))
                {
                    return;
                }
                // The default is 14 days. If the argument fails to parse, TryParse sets 0 and
                // nothing is deleted; the same holds for negative values.
                int daysToDelete = 14;

                if (!string.IsNullOrEmpty(numberOfDays))
                {
                    int.TryParse(numberOfDays, out daysToDelete);
                }

                if (daysToDelete > 0)
                {
                    foreach (string searchPattern in new[] { "*.log", "*.log.*" })
                    {
                        string[] logFiles = Directory.GetFiles(logDirectory, searchPattern);
                        foreach (var logfile in logFiles)
                        {
                            try
                            {
                                FileInfo info = new FileInfo(logfile);
                                // Example: with 14 days, a file last written 15 days ago is
                                // deleted and one written 13 days ago stays.
                                if (info.LastWriteTimeUtc < DateTime.UtcNow.AddDays(-1 * daysToDelete))
                                {
                                    if (info.Exists)
                                    {
                                        info.Delete();
                                    }
                                }
                            }
                            catch (UnauthorizedAccessException logUnauthorizedAccessException)
                            {
                                _log.WarnFormat("{0} > {1}", logfile, logUnauthorizedAccessException.Message);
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

        /// <summary>
        /// Gibt das Log-Verzeichnis
        /// und legt es an, falls es noch nicht da ist
        /// </summary>
        /// <returns></returns>
        public static string GetLogDirectory()
        {
            // Falls back to the current directory itself, without a log subfolder, when the
            // executable folder cannot be read.
            string execDirectory = GetExecDirectory();
            if (string.IsNullOrEmpty(execDirectory))
                return Directory.GetCurrentDirectory();

            string logDirectory = Path.Combine(execDirectory, "log");

            // Creating the folder on demand means callers always get a folder that exists.
            if (!Directory.Exists(logDirectory))
                Directory.CreateDirectory(logDirectory);

            return logDirectory;
        }
    }
}
