using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Tools;

namespace valreza.AF.Common.Logging
{
    public static class LogManager
    {
        // ReSharper disable once RedundantDefaultMemberInitializer
        private static readonly bool _versionLogged = false;

        /// <summary>
        /// These logger instances are shared by every MultiLogger built afterwards. Callers add to
        /// them through CustomLoggers, and GetMultiLogger reuses these same instances rather than
        /// creating new ones.
        /// </summary>
        private static readonly List<ILog> _customLoggers = new List<ILog>();
        private static string _archiveId;
        private static string _otherInfo;
        private static Type _typeToLogFor;
        private static MultiLogger _lastMultiLogger = null;
        public static bool Log4NetDisabled { get; set; }

        /// <summary>
        /// This runs once, before the class is first used, and logs the assembly file version
        /// through GetLogger. Outside Visual Studio, that call therefore builds the first
        /// MultiLogger. Any exception is swallowed, so a failing version lookup or logger cannot
        /// break type initialization.
        /// </summary>
        static LogManager()
        {
            if (_versionLogged == false)
            {
                try
                {
                    var fileVersion = CurrentVersion.GetAssemblyFileVersion();
                    var logger = GetLogger(typeof(LogManager));
                    string message = $"Version: {fileVersion}";
                    logger.Info(message);
                }
                catch (Exception)
                {
                    // Logger kann auch null sein...
                }

                _versionLogged = true;
            }
        }

        public static List<ILog> CustomLoggers => _customLoggers;

        /// <summary>
        /// Wird für die Logs aus dem ArchiveProcessor verwendet. Falls dort
        /// dann ein untergeordnetes Programm wie z.B. ein DocumentProcessor
        /// mehrere Dokumente verarbeitet, kann man einer ID verwenden, die
        /// jedem Datensatz zugeordnet wird (ThreadContext).
        /// </summary>
        public static string ArchiveId
        {
            get { return _archiveId; }
            set
            {
                _archiveId = value;
                // The new value goes to the most recent MultiLogger and to each custom logger.
                // MultiLoggers created before that one keep whatever ArchiveId they were given at
                // creation.
                SetArchiveIds(_archiveId);
            }
        }

        public static string OtherInfo
        {
            get { return _otherInfo; }
            set
            {
                _otherInfo = value;
                SetOtherInfo(_otherInfo);
            }
        }

        public static Type TypeToLogFor
        {
            get { return _typeToLogFor; }
            set
            {
                _typeToLogFor = value;
                SetTypeToLogFor(_typeToLogFor);
            }
        }

        public static MultiLogger LastMultiLogger => _lastMultiLogger;

        /// <summary>
        /// This is public, so callers can push an ID without storing it. In that case the ArchiveId
        /// getter still returns the old value, and later GetMultiLogger calls use that old value.
        /// </summary>
        public static void SetArchiveIds(string archiveId)
        {
            if (_lastMultiLogger != null)
            {
                _lastMultiLogger.ArchiveId = archiveId;
            }

            foreach (var customLogger in _customLoggers)
            {
                customLogger.ArchiveId = archiveId;
            }
        }

        private static void SetOtherInfo(string otherInfo)
        {
            if (_lastMultiLogger != null)
            {
                _lastMultiLogger.OtherInfo = otherInfo;
            }

            foreach (var customLogger in _customLoggers)
            {
                customLogger.OtherInfo = otherInfo;
            }
        }

        public static void SetTypeToLogFor(Type typeToLogFor)
        {
            if (_lastMultiLogger != null)
            {
                _lastMultiLogger.TypeToLogFor = typeToLogFor;
            }

            foreach (var customLogger in _customLoggers)
            {
                customLogger.TypeToLogFor = typeToLogFor;
            }
        }

        public static MultiLogger GetLastMultiLogger()
        {
            return _lastMultiLogger;
        }

        public static ILog GetLogger(Type type)
        {
            // When running under Visual Studio, a ConsoleLogger is returned and no MultiLogger is
            // built. LastMultiLogger is then left unchanged, so the property setters reach only
            // the custom loggers.
            if (DebugTools.IsVisualStudio)
            {
                return new ConsoleLogger(type);
            }

            var logger = GetMultiLogger(type);
            return logger;
        }

        public static MultiLogger GetMultiLogger(Type type)
        {
            var loggers = new List<ILog>();
            // If Log4NetDisabled is set and no custom loggers are registered, the MultiLogger is
            // built with an empty list.
            if (!Log4NetDisabled)
            {
                var log4NetLogger = new Log4NetAdapter(type, ArchiveId, null);
                loggers.Add(log4NetLogger);
            }

            if (_customLoggers != null && _customLoggers.Any())
            {
                // Because the custom loggers are shared, each call overwrites their ArchiveId,
                // OtherInfo and TypeToLogFor. For example, after GetMultiLogger(typeof(A)) and
                // then GetMultiLogger(typeof(B)), every custom logger carries B, including the
                // ones inside the first MultiLogger.
                foreach (var customLogger in _customLoggers)
                {
                    customLogger.ArchiveId = ArchiveId;
                    customLogger.OtherInfo = OtherInfo;
                    customLogger.TypeToLogFor = type;
                    loggers.Add(customLogger);
                }
            }

            MultiLogger multiLogger = new MultiLogger(loggers, type)
            {
                ArchiveId = ArchiveId,
                OtherInfo = OtherInfo,
                TypeToLogFor = type
            };
            // Only the latest MultiLogger is tracked, and it is the only one the three property
            // setters update.
            _lastMultiLogger = multiLogger;
            return multiLogger;
        }
    }
}
