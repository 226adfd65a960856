/*
 * Records each application start once per process. LogVersion writes the assembly file version to
 * the log and appends a semicolon-separated line of date, version and application name to a CSV in
 * the log directory. It creates that file with a header row when the file does not exist yet.
 * Writers of the same CSV are serialized through a MutexTaskLock named after the file postfix.
 * _isVersionLogged stops further writes in this process after the first successful one. Failures
 * are logged rather than thrown.
 */
using valreza.AF.Common.Lock;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Extensions;
using System;
using System.IO;

namespace valreza.CaptureThis.Common.Tools
{
    public class StartupLog
    {
        /// <summary>
        /// Set when StartupLog's static fields are initialized, which is not necessarily the moment
        /// the process started.
        /// </summary>
        private static readonly DateTime _applicationStartupDate = DateTime.Now;

        public static DateTime ApplicationStartup
        {
            get { return _applicationStartupDate; }
        }

        private static readonly ILog _log = LogManager.GetLogger(typeof(StartupLog));
        private static bool _isVersionLogged = false;

         public static void LogVersion(string applicationName)
         {
             LogVersion(applicationName, true);
         }

        public static void LogVersion(string applicationName, bool useSingleFile)
        {
            if(_isVersionLogged)
                return;

            try
            {
                String postfix = applicationName;

                if (useSingleFile)
                {
                    // With useSingleFile, all applications share StartupLog_global.csv and one
                    // lock name; otherwise each application gets its own file, such as
                    // StartupLog_MyApp.csv.
                    postfix = "global";
                }

                var mutextName = "LogVersion4" + postfix;
                using (MutexTaskLock mutex = new MutexTaskLock(mutextName))
                {

                    // If the lock is not obtained, the start is not recorded and _isVersionLogged
                    // stays false, so a later call tries again.
                    if (!mutex.TrySetLock(5000, 10, false))
                    {
                        _log.Error("Can not create Mutex for '" + mutextName + "'");
                        return;
                    }

                    String logdirectory = LogHelper.GetLogDirectory();
                    String logfileName = "StartupLog_" + postfix + ".csv";
                    var pathName = Path.Combine(logdirectory, logfileName);


                    try
                    {

                        Version version = VersionHelper.GetAssemblyFileVersion();
                        DateTimeOffset now = DateTimeOffset.Now;
                        _log.Info(string.Format("Start Version: {0} at {1}", version.ToStringByDefaultFormat(), now));
                        string lineString = WriteLine(version, now, applicationName);

                        if (!File.Exists(pathName))
                        {
                            using (StreamWriter sw = File.CreateText(pathName))
                            {
                                sw.WriteLine("Datum;Version;Anwendung");
                                sw.WriteLine(lineString);
                            }
                        }
                        else
                        {

                            using (StreamWriter sw = File.AppendText(pathName))
                            {
                                sw.WriteLine(lineString);
                            }
                        }

                        // Set only after the line is written, so a failed write allows a retry on
                        // the next call.
                        _isVersionLogged = true;

                    }
                    catch (Exception ex)
                    {
                        _log.Error("Probleme bei dem Schreiben des StartupLogs für die Anwendung " + applicationName + " in den Pfad " + pathName);
                        _log.Error(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        private static string WriteLine(Version assemblyFileVersion, DateTimeOffset dateTime, string applicationName)
        {
            // Uses the offset's local clock time in 24-hour format, without the offset itself.
            string time = dateTime.ToString("yyyy-MM-dd HH:mm:ss");
            string versionString = assemblyFileVersion.ToStringByDefaultFormat();
            string retStr = time + ";" + versionString + ";" + applicationName;
            return retStr;
        }
    }
}
