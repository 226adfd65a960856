/*
 * Reports whether the database version is up to date, either with one check or by retrying with
 * growing pauses until a time limit passes. IsDatabaseVersionOK resolves the version service from
 * the shared IoC kernel on every call and asks a new DatabaseVersionUpdater for a check result.
 * IsDatabaseVersionOKWithTimeoutInSeconds calls it repeatedly and blocks the calling thread
 * between attempts.
 */
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices.Version;
using valreza.Learning.VersionManagement;
using Ninject;
using System;
using System.Diagnostics;
using System.Threading;
namespace valreza.VersionUpdater
{
    public static class DatabaseVersionHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DatabaseVersionHelper));

        /// <summary>
        /// Returns true when the result reports up to date; otherwise it logs the whole result at
        /// warn level and returns false.
        /// </summary>
        public static bool IsDatabaseVersionOK()
        {
            var versionService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IVersionService>();
            DatabaseVersionUpdater databaseVersionUpdater = new DatabaseVersionUpdater(versionService);

            UpdateCheckResult result = databaseVersionUpdater.CheckForUpdate(false);

            if (result.IsUpToDate)
            {
                return true;
            }
            else
            {
                if (_log.IsWarnEnabled)
                    _log.WarnFormat("Database Version not correct: {0}", result);

                return false;
            }
        }

        /// <summary>
        /// Example with a limit of 10: it checks at about 0 s and sleeps 1 s, checks at 1 s and
        /// sleeps 4 s, checks at 5 s and sleeps 9 s, then stops at about 14 s and returns false.
        /// </summary>
        public static bool IsDatabaseVersionOKWithTimeoutInSeconds(int maxTimeOutInSeconds = 0)
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            int secondsToWait;
            int attempt = 0;
            TimeSpan elapsedTime;
            do
            {
                if (IsDatabaseVersionOK())
                    return true;
                // The wait grows with the attempt: 1, 4, 9, ... seconds, capped at 60.
                secondsToWait = Math.Min((attempt + 1) * (attempt + 1), 60);
                attempt++;
                if (_log.IsWarnEnabled)
                    _log.WarnFormat("Retry #{0} in {1} Seconds", attempt, secondsToWait);
                Thread.Sleep(TimeSpan.FromSeconds(secondsToWait));
                elapsedTime = stopwatch.Elapsed;
            } while (elapsedTime.TotalSeconds <= maxTimeOutInSeconds);
            return false;
        }
    }
}
