using System;
using System.IO;
using System.Linq;
using valreza.AF.Common.Logging;

namespace valreza.CaptureThis.Common.Tools
{
    /// <summary>
    /// Provides methods for the unit test base (fastprofi) and also for everyday and every pojects
    /// </summary>
    public static class UnitTestHelper
    {
        #region >>> test path relevant methods <<<

        /// <summary>
        /// Get the Temp folder of the system
        /// </summary>
        /// <returns></returns>
        public static string GetTestPath()
        {
            return Path.GetTempPath();
        }

        /// <summary>
        /// Get the Temp folder of the system and combine it with the given file name
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetTestPath(string fileName)
        {
            string path = GetTestPath();
            return Path.Combine(path, fileName);
        }

        #endregion

        #region >>> logging relevant methods <<<

        /// <summary>
        /// Provides a ConsoleLogger object with initialized LogManager instance.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static ILog GetLogger(Type type)
        {
            InitializeLogger4UnitTests();
            return LogManager.GetLogger(type);
        }

        /// <summary>
        /// Initialized the logger with specific settings and
        /// logger for unit tests that are using for example FastProfi.
        /// </summary>
        public static void InitializeLogger4UnitTests()
        {
            // log4net output is switched off so that tests write only through the custom loggers.
            LogManager.Log4NetDisabled = true;

            //
            // override logger
            //
            if (LogManager.CustomLoggers.Any(x => x is ConsoleLogger) == false)
            {
                // The logger list is shared static state, so this setup affects all later loggers
                // in the test process.
                ConsoleLogger consol = new ConsoleLogger();
                LogManager.CustomLoggers.Add(consol);
            }
        }

        #endregion
    }
}
