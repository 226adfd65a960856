/*
 * Restarts automatic Windows services that stay stopped. Run starts a timer whose ticks call
 * Check. Check remembers for each service when it was first found stopped, forgets that once the
 * service runs or is not automatic, and starts it when the wait has lasted long enough. An error
 * with one service is logged, and the other services are still checked.
 */
using valreza.AF.Common.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;
using System.Timers;

namespace valreza.ServiceGuard
{
    /// <summary>
    /// Checks the configured services every CheckIntervallInSeconds and starts each automatic
    /// service again that has not been running for longer than MaxNotStartedTimeInSeconds
    /// (e.g. a service that ended itself by memory usage and waits for its restart).
    /// </summary>
    public class ServiceGuard : IDisposable
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ServiceGuard));
        /// <summary>
        /// Maps a service name to the time it was first found stopped; names are compared ignoring
        /// case.
        /// </summary>
        private readonly Dictionary<string, DateTime> _notRunningSince = new Dictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);
        private ServiceGuardConfig _config;
        private Timer _timer;

        public void Run(ServiceGuardConfig config)
        {
            _config = config;
            // Intervals below one second become one second: a setting of 0 gives a tick every 1000
            // ms.
            _timer = new Timer(Math.Max(1, config.CheckIntervallInSeconds) * 1000d);
            _timer.Elapsed += (sender, e) => Check(DateTime.Now);
            _timer.Start();
        }

        public void Check(DateTime now)
        {
            // Timer ticks run on pool threads and can overlap when a check is slow; the lock lets
            // only one check run at a time.
            lock (_notRunningSince)
            {
                // Names may be separated by semicolons or commas and are trimmed; an unset list
                // checks nothing.
                foreach (var serviceName in (_config.ServicesToCheck ?? string.Empty).Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()))
                {
                    try
                    {
                        if (IsRunning(serviceName) || !IsAutoStart(serviceName, false))
                        {
                            _notRunningSince.Remove(serviceName);
                        }
                        else if (!_notRunningSince.TryGetValue(serviceName, out DateTime since))
                        {
                            _notRunningSince[serviceName] = now;
                        }
                        else if ((now - since).TotalSeconds >= _config.MaxNotStartedTimeInSeconds && IsAutoStart(serviceName, true))
                        {
                            _log.Warn($"Dienst '{serviceName}' läuft seit {since} nicht und wird gestartet.");
                            // The entry is removed before the start, so if starting fails the wait
                            // begins anew.
                            _notRunningSince.Remove(serviceName);
                            StartService(serviceName);
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error($"Dienst '{serviceName}' konnte nicht geprüft oder gestartet werden.", ex);
                    }
                }
            }
        }

        private bool IsAutoStart(string serviceName, bool ignoreCache)
        {
            return string.Equals(GetStartMode(serviceName, ignoreCache), "Auto", StringComparison.OrdinalIgnoreCase);
        }

        protected virtual string GetStartMode(string serviceName, bool ignoreCache)
        {
            return Win32ServiceHelper.GetStartMode(serviceName, ignoreCache);
        }

        protected virtual bool IsRunning(string serviceName)
        {
            using (var controller = new ServiceController(serviceName))
            {
                return controller.Status == ServiceControllerStatus.Running;
            }
        }

        protected virtual void StartService(string serviceName)
        {
            using (var controller = new ServiceController(serviceName))
            {
                controller.Start();
            }
        }

        public void Dispose()
        {
            _timer?.Dispose();
        }
    }
}
