/*
 * Writes each message to the console, then sends it to a shared log4net logger, printing any
 * exception the logger throws to the console instead of letting it escape. A non-null logger
 * passed to any method replaces the shared one for that call and all later calls.
 */
using System;
using log4net;

namespace valreza.Installer.Logging
{
    public class LoggingInstaller
    {
        /// <summary>
        /// Shared by all four methods; starts as a logger named after this class until a caller
        /// supplies another.
        /// </summary>
        private static ILog _log = LogManager.GetLogger(nameof(LoggingInstaller));

        public static void LogError(Exception e, ILog log = null)
        {
            if (log != null)
            {
                // The replacement is kept, so later calls without a logger also use it.
                _log = log;
            }

            Console.WriteLine(e);

            try
            {
                // The fixed text "Error" goes with the exception, whose details reach the logger
                // separately.
                _log.Error("Error", e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public static void LogError(string msg, ILog log = null)
        {
            if (log != null)
            {
                _log = log;
            }

            Console.WriteLine(msg);

            try
            {
                // Unlike the exception overload, the caller's text itself is the logged message.
                _log.Error(msg);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public static void LogInfo(string infoMsg, ILog log = null)
        {
            if (log != null)
            {
                _log = log;
            }

            Console.WriteLine(infoMsg);

            try
            {
                _log.Info(infoMsg);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public static void LogDebug(string infoMsg, ILog log = null)
        {
            if (log != null)
            {
                _log = log;
            }

            Console.WriteLine(infoMsg);

            try
            {
                // The console line above is written regardless of whether the logger has debug
                // output enabled.
                _log.Debug(infoMsg);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
    }
}
