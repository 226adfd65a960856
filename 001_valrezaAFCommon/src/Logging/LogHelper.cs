/*
 * Sets up log4net for the current process. InitLogger first removes stale files from the log
 * folder next to the executable, then picks an XML config in a fixed order: the given name, then a
 * file named after the process, then a generic one. If one is found, log4net is configured from it
 * and the file is watched for changes. Otherwise InitDefaultLogger builds a size-rolling file
 * appender, adds a colored console appender on a developer PC, and sets the root level to Error.
 * Setup failures are caught and printed to the console when the process is interactive, so logging
 * problems never stop the caller.
 */
using System;
using System.Linq;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;

using valreza.AF.Common.Logging;

namespace valreza.AF.Common.Logging
{
    public class LogHelper
    {
        /// <summary>
        /// Shared by every static method here, including the cleanup warnings that are written
        /// before InitLogger has configured anything.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(LogHelper));

        /// <summary>
        /// Config logger
        /// </summary>
        /// <param name="log4NetConfigXml">file name</param>
        public static void InitLogger(string log4NetConfigXml = null)
        {
            // Any exception during setup is swallowed here, so the caller always returns normally
            // even if log4net stays unconfigured.
            try
            {
                string msg;
                // Console output is limited to interactive sessions, so a process running without
                // a desktop, such as a service, writes nothing to a console.
                if (Environment.UserInteractive)
                {
                    msg = "InitLogger!";
                    Console.WriteLine(msg);
                }

                // Delete old log files
                DeleteOldLogfiles();

                // A null result means none of the three candidate config files exists; that leads
                // to the default logger below.
                FileInfo info = GetFileInfoToUse(log4NetConfigXml);
                if (info != null && info.Exists == true)
                {
                    // Config log4net and watch
                    log4net.Config.XmlConfigurator.ConfigureAndWatch(info);                                        
                    msg = string.Format("Use: {0}", info.Name);
                    _log.InfoFormat(msg);
                    if (Environment.UserInteractive)
                    {                        
                        Console.WriteLine(msg);
                    }
                }
                else
                {
                    if (Environment.UserInteractive)
                    {
                        msg = "No log4Net Config found use Default Settings!";
                        Console.WriteLine(msg);
                    }
                    // The built-in settings are used only when no config file was found.
                    InitDefaultLogger();
                }


                // The banner is padded with '#' to 80 characters and logged at Info. Under the
                // default logger the root level is Error, so this line is filtered out there and
                // appears only when a config file enables Info.
                _log.InfoFormat("### InitLogger ###".PadRight(80, '#'));

            }
            catch (Exception ex)
            {
                if (Environment.UserInteractive)
                { 
                    Console.WriteLine(ex);
                }

                // Runs only after an exception, once any console output is done.
                valreza.AF.Common.Tools.DebugTools.BreakIfOnDevelopmentPc();
            }

        }

        
        /// <summary>
        /// Config logger with rolling file appender and active console appender
        /// </summary>
        public static void InitDefaultLogger()
        {
            try
            {
                // The cast assumes the default repository type, which is what lets the root logger
                // be edited directly.
                log4net.Repository.Hierarchy.Hierarchy hierarchyRepository =
                    (log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository();
                
                // Clear default appenders
                try
                {
                    // Clearing is attempted only on a writable collection, and any failure is
                    // ignored, so the file appender below is still added.
                    if (hierarchyRepository.Root.Appenders.IsReadOnly == false)
                    {
                        hierarchyRepository.Root.Appenders.Clear();
                    }
                }
                catch (Exception)
                {
                    // OK - we try it 
                }

                // Add file appender
                log4net.Appender.RollingFileAppender appenderFile = CreateRollingFileAppender();
                // The file appender is added in every default setup; the console appender is added
                // only on a developer PC.
                hierarchyRepository.Root.AddAppender(appenderFile);

                // Add console appender
                if (valreza.AF.Common.Tools.DebugTools.IsDevelperPC() == true)
                {                    
                    log4net.Appender.ColoredConsoleAppender appenderConsole = CreateConsoleAppender();
                    hierarchyRepository.Root.AddAppender(appenderConsole);
                }


                // Config default level and activation 
                hierarchyRepository.Root.Level = log4net.Core.Level.Error;
                // Marks the repository as configured once the programmatic setup is done, which a
                // config file would otherwise do.
                hierarchyRepository.Configured = true;
            }
            catch (Exception ex)
            {
                if (Environment.UserInteractive)
                {
                    Console.WriteLine(ex);
                }
            }
        }

        private static log4net.Appender.RollingFileAppender CreateRollingFileAppender()
        {
            // Create pattern for log file
            log4net.Layout.PatternLayout patternLayout = new log4net.Layout.PatternLayout();
            // Timestamps are written in UTC, not local time, followed by level, thread, logger
            // name and message.
            patternLayout.ConversionPattern = "%utcdate{dd MMM yyyy HH:mm:ss,fff} %level [%thread] %logger - %message%newline";
            // A log4net layout must be activated after its properties are set and before it is
            // used.
            patternLayout.ActivateOptions();

            // Create rolling file appender
            log4net.Appender.RollingFileAppender roller = new log4net.Appender.RollingFileAppender();
            roller.AppendToFile = true;

            // On purpose static file name
            string fileName = GetProcessNameForFile();
            // Trace: a process named "My App!" with id 1234 gives log\Default_MyApp[1234]_.log, so
            // each running process writes its own file.
            string relPath = string.Concat(@"log\Default_", fileName, "_.log");
            roller.File = relPath;

            // Config Pattern for log file
            roller.Layout = patternLayout;

            // Rolling config
            roller.MaxSizeRollBackups = 5;
            // With 5 backups of 256 KB plus the active file, one process keeps at most about 1.5
            // MB of default logs.
            roller.MaximumFileSize = "256KB";
            roller.RollingStyle = log4net.Appender.RollingFileAppender.RollingMode.Size;
            // The active file keeps its fixed name and rolled copies get a numeric suffix, such as
            // .log.1; the "*.log.*" pattern in DeleteOldLogfiles matches these copies.
            roller.StaticLogFileName = true;
            // Applies all the settings above; the appender must not be used before this call.
            roller.ActivateOptions();

            return roller;
        }

        private static log4net.Appender.ColoredConsoleAppender CreateConsoleAppender()
        {
            log4net.Appender.ColoredConsoleAppender appenderConsole = new log4net.Appender.ColoredConsoleAppender();

            // Create layout for colores console output
            log4net.Layout.PatternLayout patternLayout = new log4net.Layout.PatternLayout();
            patternLayout.ConversionPattern = "%utcdate{dd MMM yyyy HH:mm:ss,fff} %level [%thread] %logger - %message%newline";
            patternLayout.ActivateOptions();

            // Use colored console
            appenderConsole.AddMapping(new log4net.Appender.ColoredConsoleAppender.LevelColors
            {
                Level = log4net.Core.Level.Debug,
                ForeColor = log4net.Appender.ColoredConsoleAppender.Colors.White
            });
            // Each level gets its own foreground color; Error and Fatal share red, and only Fatal
            // adds a white background.
            appenderConsole.AddMapping(new log4net.Appender.ColoredConsoleAppender.LevelColors
            {
                Level = log4net.Core.Level.Info,
                ForeColor = log4net.Appender.ColoredConsoleAppender.Colors.Green
            });
            appenderConsole.AddMapping(new log4net.Appender.ColoredConsoleAppender.LevelColors
            {
                Level = log4net.Core.Level.Warn,
                ForeColor = log4net.Appender.ColoredConsoleAppender.Colors.Yellow
            });
            appenderConsole.AddMapping(new log4net.Appender.ColoredConsoleAppender.LevelColors
            {
                Level = log4net.Core.Level.Error,
                ForeColor = log4net.Appender.ColoredConsoleAppender.Colors.Red
            });
            appenderConsole.AddMapping(new log4net.Appender.ColoredConsoleAppender.LevelColors
            {
                Level = log4net.Core.Level.Fatal,
                ForeColor = log4net.Appender.ColoredConsoleAppender.Colors.Red,
                BackColor = log4net.Appender.ColoredConsoleAppender.Colors.White
            });
            // Uses the same pattern as the file appender, so console and file lines look the same.
            appenderConsole.Layout = patternLayout;
            appenderConsole.ActivateOptions();
            return appenderConsole;
        }


        /// <summary>
        /// Create file name (without extension) depend on an running process
        /// </summary>
        /// <param name="withProcessId">Default = true</param>
        /// <returns></returns>
        private static string GetProcessNameForFile(bool withProcessId = true)
        {
            Process proc = Process.GetCurrentProcess();
            // Spaces and '!' are removed from the process name, which has no ".exe" extension.
            string fileName = proc.ProcessName.Replace(" ", "");
            fileName = fileName.Replace("!", "");

            if (withProcessId == true)
            {
                // The id in brackets keeps two instances of the same program from writing to one
                // file.
                fileName = string.Concat(fileName, @"[", proc.Id, @"]");
            }
            return fileName;
        }


        /// <summary>
        /// Get execution path for assembly
        /// </summary>
        /// <returns></returns>
        private static string GetExecDirectory()
        {
            try
            {
                // Side effect: the process-wide current directory is set to the application base
                // directory on every call.
                Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
                return AppDomain.CurrentDomain.BaseDirectory;
            }
            catch (Exception ex)
            {
                if (Environment.UserInteractive)
                { 
                    Console.WriteLine(ex); 
                }
                // An empty result lets callers fall back: GetLogDirectory switches to the current
                // directory, and Path.Combine in GetFileInfoToUse then yields names relative to
                // it.
                return "";
            }
        }


        /// <summary>
        /// Determines which file to be used for logging. 
        /// The usual pattern is to use a log4net.config.xml in the analogue executable directory.
        /// Mostly it would be a good idea to use an appendix for the logging file
        /// to emphasize the log4net.config.xml as a configuration file (example: MyApp.exe.log4net.config).
        /// Additionally, a generic log4net.config.xml in the execution directory will be recognized too.
        /// Lastly a default location could be specified.
        /// </summary>
        /// <param name="log4NetConfigXml">any file, default = null</param>
        /// <returns></returns>
        private static FileInfo GetFileInfoToUse(string log4NetConfigXml = null)
        {
            string execDirectory = GetExecDirectory();

            //
            // First use given name and search in exec directory if defined
            //
            if (string.IsNullOrWhiteSpace(log4NetConfigXml) == false)
            {
                // If the given name is already an absolute path, Path.Combine returns it
                // unchanged, so both absolute and relative names work.
                log4NetConfigXml = Path.Combine(execDirectory, log4NetConfigXml);

                FileInfo info = new FileInfo(log4NetConfigXml);
                if (info.Exists == true) { return info; }
            }

            //
            // Second find config files depending on execution file like AppName.exe.log4net.config
            //
            string fileName = GetProcessNameForFile(false);
            // Example: process MyApp looks for MyApp.log4net.config.xml in the base directory.
            string xml = Path.Combine(execDirectory, fileName + @".log4net.config.xml");
            FileInfo infoProcess = new FileInfo(xml);
            if (infoProcess.Exists == true)
            {                
                return infoProcess;
            }

            //
            // Third find generic config file
            //
            string genericXml = Path.Combine(execDirectory, @"log4net.config.xml");
            FileInfo infoGeneric = new FileInfo(genericXml);
            if (infoGeneric.Exists == true)
            {
                return infoGeneric;
            }

            //
            // Fourth log is default, set NULL to signal it.
            //
            return null;
        }


        /// <summary>
        /// Deletes old log files
        /// Default is 14 days
        /// </summary>
        /// <param name="numberOfDays">Default is 14 days</param>
        private static void DeleteOldLogfiles(string numberOfDays = null)
        {
            try
            {                
                // GetLogDirectory creates the folder if it is missing, so this check only fails
                // when it falls back to a directory that does not exist.
                string logDir = GetLogDirectory();
                if (Directory.Exists(logDir) == false) { return; }


                // Default number of days
                int days = 14;

                // Default on develper PC
                if (valreza.AF.Common.Tools.DebugTools.IsDevelperPC() == true)
                {
                    // Developer PCs keep logs for 3 days instead of 14.
                    days = 3;
                }

                if (string.IsNullOrEmpty(numberOfDays) == false)
                {
                    // An explicit value overrides both defaults. TryParse sets days to 0 on bad
                    // input, so "abc" or "-1" turns deletion off through the check below;
                    // InitLogger passes no value, so the defaults apply.
                    int.TryParse(numberOfDays, out days);
                }

                // Delete if specified
                if (days > 0)
                {
                    // The name is fixed, so every process using this helper shares the same lock
                    // around cleanup. The result of TrySetLock is not checked, so cleanup runs
                    // whether or not the lock was taken.
                    string mtxName = @"valreza.capturethis.logfile.clean.lock";
                    using (valreza.AF.Common.Lock.MutexTaskLock mtxLock = new valreza.AF.Common.Lock.MutexTaskLock(mtxName))
                    {
                        mtxLock.TrySetLock(10000, 10, true);

                        // The first pattern matches the active log files and the second matches
                        // rolled copies such as name.log.3.
                        string[] patterns = { "*.log", "*.log.*" };
                        foreach (var pattern in patterns)
                        {
                            string[] fileEntries = Directory.GetFiles(logDir, pattern);
                            foreach (string fileName in fileEntries)
                            {                            
                                try
                                {
                                    FileInfo info = new FileInfo(fileName);
                                    // With days = 14, a file is deleted only if it was last
                                    // written more than 14 days ago.
                                    if (info.LastWriteTimeUtc < DateTime.UtcNow.AddDays(-days))
                                    {
                                        if (info.Exists == true)
                                        {
                                            info.Delete();
                                        }
                                    }
                                }
                                catch (UnauthorizedAccessException uaex)
                                {
                                    _log.WarnFormat("{0} > {1}", fileName, uaex.Message);
                                    // A file that is locked or protected is skipped after a short
                                    // pause, and the loop moves on to the next file.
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
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
            }
        }


        public static string GetLogDirectory()
        {
            string direcotry = GetExecDirectory();
            // If the base directory could not be read, the current directory is returned as is,
            // without adding a log subfolder.
            if (string.IsNullOrWhiteSpace(direcotry)) { return Directory.GetCurrentDirectory(); }

            // If log folder not exist, then create it.
            string logDir = Path.Combine(direcotry, "log");
            // Creates the folder on first use, so the log directory exists once this returns.
            if (Directory.Exists(logDir) == false) { Directory.CreateDirectory(logDir); }

            return logDir;
        }
    }
}
