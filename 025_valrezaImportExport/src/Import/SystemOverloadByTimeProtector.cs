/*
 * Keeps the process inside a daily working period taken from the "WorkTime" command-line argument.
 * Until Initialize sets a period, CheckForIdleMode does nothing. Once set, each check, at most one
 * per minute, compares the time of day with the period. Outside it, the process exits with code 0,
 * or, with a debugger attached, sleeps in one-minute steps until the period starts. All state is
 * static and shared by every caller.
 */
using System;
using System.Threading;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;

namespace valreza.ImportExport.Import
{
    public class SystemOverloadByTimeProtector
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(SystemOverloadByTimeProtector));
        /// <summary>
        /// Reset to 1 on every check, so the throttle is always one minute.
        /// </summary>
        private static int _checkInterval;
        private static PeriodOfTimeSpan _period;
        /// <summary>
        /// MinValue lets the first check run right away.
        /// </summary>
        private static DateTime _lastCheck = DateTime.MinValue;

        public static void Initialize()
        {

            var workingPeriodArg = Environment.GetCommandLineArgs().GetValueForArgument("WorkTime");
            Initialize(workingPeriodArg);
        }

        public static void Initialize(string workingPeriod)
        {
            if (string.IsNullOrWhiteSpace(workingPeriod))
            {
                _log.WarnFormat("Can not initialize! WorkingPeriod not specified!");
            }
            else
            {
                _period = PeriodOfTimeSpan.FromString(workingPeriod);
                _log.InfoFormat("Initialzed SystemOverloadByTimeProtector with {0}", _period);
            }
        }

        public static void CheckForIdleMode()
        {
            var now = DateTime.Now;
            CheckForIdleMode(now);
        }

        public static void CheckForIdleMode(DateTime now)
        {
            if (_period == null)
                return;

            _checkInterval = 1;

            // Example: with a last check at 10:00:30 and now 10:01:10, 10:01:30 is later than now,
            // so the check is skipped.
            if (_lastCheck.AddMinutes(_checkInterval) > now)
                return;

            if (_period.IsInRange(now.TimeOfDay) == false)
            {
                var debuggerAttached = System.Diagnostics.Debugger.IsAttached;
                if (debuggerAttached)
                {
                    _log.WarnFormat("Enter Sleep Mode at {0}", now);
                    // Polls once a minute with the current clock until the time of day is back
                    // inside the period.
                    while (_period.IsInRange(now.TimeOfDay) == false)
                    {
                        Thread.Sleep(TimeSpan.FromSeconds(60));
                        now = DateTime.Now;

                        if (Environment.UserInteractive == true)
                            Console.WriteLine("SleepMode from SystemOverloadByTimeProtector");
                    }

                    _log.WarnFormat("Wakeup!");
                }
                else
                {
                    var message = "Exit Application from SystemOverloadByTimeProtector";
                    _log.WarnFormat(message);

                    if (Environment.UserInteractive == true)
                        Console.WriteLine(message);

                    Environment.Exit(0);
                }
            }

            // Only updated when a full check ran. After a sleep it holds the wake-up time.
            _lastCheck = now;

        }
    }
}
