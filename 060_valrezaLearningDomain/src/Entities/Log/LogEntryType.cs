/*
 * Names the five log-type strings and relates them in two ways. One is an ordered hierarchy from
 * Error down to Debug, which expands a chosen level into it and every entry above it. The other is
 * a mapping onto the logging library's LogLevel. The hierarchy list is built on first use and then
 * shared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Logging;

namespace valreza.Learning.Domain.Entities.Log
{
    public static class LogEntryType
    {
        public const string Error = "Error";

        public const string Success = "Success";

        public const string Warning = "Warning";

        public const string Info = "Info";

        public const string Debug = "Debug";

        /// <summary>
        /// Filled by GetLogLevelsSortedByHierarchy, which returns this same instance, so a caller
        /// that changes the returned list changes it for all later calls.
        /// </summary>
        private static readonly List<string> _allLoglevels = new List<string>();

        public static List<string> GetLogLevelsSortedByHierarchy()
        {
            if (_allLoglevels.Count == 0)
            {
                _allLoglevels.Add(Error);
                _allLoglevels.Add(Success);
                _allLoglevels.Add(Warning);
                _allLoglevels.Add(Info);
                _allLoglevels.Add(Debug);
            }
            return _allLoglevels;
        }

        /// <summary>
        /// Walks the hierarchy from Debug back to Error and, once the given level is found
        /// (ignoring case), takes it and everything after it in the walk. "Info" gives Info,
        /// Warning, Success, Error; "Error" gives only Error. An unknown or null level matches
        /// nothing and yields just Error.
        /// </summary>
        public static List<string> GetLogLevelsByLevel(string level)
        {
            var logLevels = new List<string>();
            var allLogLevels = GetLogLevelsSortedByHierarchy();

            bool isLevelEnabled = false;

            // Schleife von hinten => Debug, Info, ... Error
            for (int levelIndex = allLogLevels.Count - 1; levelIndex >= 0; levelIndex--)
            {
                string logLevel = allLogLevels[levelIndex];
                if (isLevelEnabled || String.Equals(logLevel, level, StringComparison.InvariantCultureIgnoreCase))
                {
                    logLevels.Add(logLevel);
                    isLevelEnabled = true;
                }
            }
            
            if (!logLevels.Any())
            {
                logLevels.Add(Error);
            }

            return logLevels;
        }

        public static LogLevel GetLogLevelForLogType(this LogEntry logEntry)
        {
            var logType = logEntry.LogType;
            return GetLogLevelForLogType(logType);
        }

        /// <summary>
        /// Success maps to Info, and any unrecognised or null type falls back to Warn. Comparison
        /// here is exact and case-sensitive, unlike GetLogLevelsByLevel.
        /// </summary>
        public static LogLevel ToLogLevel(this string logEntryType)
        {
            if (logEntryType == Error)
                return LogLevel.Error;
            if (logEntryType == Success)
                return LogLevel.Info;
            if (logEntryType == Warning)
                return LogLevel.Warn;
            if (logEntryType == Info)
                return LogLevel.Info;
            if (logEntryType == Debug)
                return LogLevel.Debug;

            return LogLevel.Warn;
        }

        public static LogLevel GetLogLevelForLogType(string logEntryLogType)
        {
            return ToLogLevel(logEntryLogType);
        }
    }
}
