/*
 * Runs the guard as a Windows service or from a console: start builds a configuration from
 * command-line arguments with app settings as fallback, creates a ServiceGuard and runs it, and
 * stop disposes that guard. Errors on start and stop are logged and swallowed, so the host sees no
 * failure.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.ServiceGuard.Properties;
using System;
using System.ComponentModel;
using System.Configuration;
using System.ServiceProcess;
using System.Timers;

namespace valreza.ServiceGuard
{
    public class ServiceGuardService : ServiceBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ServiceGuardService));
        private ServiceGuard _serviceGuard;
        private IContainer components = null;

        public ServiceGuardService()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Console hosts call this and StopFromConsole in that order, since OnStart and OnStop are
        /// protected.
        /// </summary>
        public void StartAsConsole(string[] args)
        {
            OnStart(args);
        }

        protected override void OnStart(string[] args)
        {
            try
            {
                var serviceGuardConfig = CreateServiceGuardConfig(args);
                _serviceGuard = new ServiceGuard();
                _serviceGuard.Run(serviceGuardConfig);
            }
            catch (Exception ex)
            {
                // Log the exception into som eLogging framework.
                if (_log.IsErrorEnabled) _log.Error("'ServiceGuardService' konnte nicht erzeugt werden.", ex);
            }
        }

        /// <summary>
        /// Each setting is read from the arguments, then from AppSettings; a time value that is
        /// missing or not an integer keeps the default (60 s interval, 90 s not-started limit), and
        /// parsed values pass through the setter's millisecond normalization.
        /// </summary>
        private static ServiceGuardConfig CreateServiceGuardConfig(string[] args)
        {
            if (args.Length == 0)
            {
                // A service start often passes no arguments, so the process command line is used
                // instead; its first entry is the executable path.
                args = Environment.GetCommandLineArgs();
            }

            ServiceGuardConfig serviceGuardConfig = ServiceGuardConfig.Default;

            serviceGuardConfig.ServicesToCheck = GetConfig(args, "ServicesToCheck");

            var notStartedTimeargument = GetConfig(args, "Checkinterval");


            if (!string.IsNullOrWhiteSpace(notStartedTimeargument) && int.TryParse(notStartedTimeargument, out int notStartedTimeInMinutes))
            {
                serviceGuardConfig.CheckIntervallInSeconds = notStartedTimeInMinutes;
            }

            var responsetimeArgument = GetConfig(args, "MaxNotResponseTime");

            if (!string.IsNullOrWhiteSpace(responsetimeArgument) && int.TryParse(responsetimeArgument, out int responsetimeInMinutes))
            {
                serviceGuardConfig.MaxNotStartedTimeInSeconds = responsetimeInMinutes;
            }

            return serviceGuardConfig;
        }

        /// <summary>
        /// A null or whitespace value from the arguments counts as absent, so the app setting of
        /// the same name is returned, which may itself be null.
        /// </summary>
        private static string GetConfig(string[] args, string configName)
        {
            var value = args.GetValueForArgument(configName);

            if (String.IsNullOrWhiteSpace(value))
            {
                value = ConfigurationManager.AppSettings[configName];
            }

            return value;
        }
        protected override void OnStop()
        {
            try
            {
                // Null if start failed before the guard was created or was never called.
                if (_serviceGuard != null) _serviceGuard.Dispose();
            }
            catch (Exception ex)
            {
                // Log the exception into som eLogging framework.
                if (_log.IsErrorEnabled) _log.Error("'ServiceGuardService' konnte nicht beendet werden.", ex);
            }
        }

        public void StopFromConsole()
        {
            OnStop();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.ServiceName = "ValrezaServiceGuardService";
        }


        #endregion
    }
}
