/*
 * Builds SystemLogEntry records and fills missing fields from the process and environment. It
 * writes each message to the application log and stores it through a repository only when a
 * profile setting allows it. Every Insert overload funnels into Insert(SystemLogEntry), which
 * applies defaults, then system data, then the virtual InsertCore, so a subclass can defer the
 * final step. The enable flag and its last-check time are static, so all instances share them.
 */
using System;
using System.Diagnostics;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Core.Services;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories.Log;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Login;
using Ninject;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.Core.Services.Log
{
    public class SystemLogService : ServiceBase.ServiceBase, ISystemLogService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof (SystemLogService));

        // ReSharper disable InconsistentNaming
        public static bool SYSTEM_LOGENTRIES_ENABLED = false;

        // ReSharper restore InconsistentNaming

        private static DateTime _lastProfileCheck = DateTime.MinValue;
        private readonly IProfileService _profileService;


        /// <summary>
        /// Only stores the profile service; CheckProfileSettings reads it on the first insert that
        /// has a non-blank message.
        /// </summary>
        [Inject]
        public SystemLogService(IProfileService profileService)
        {
            _profileService = profileService;
        }


        public void Insert(string message, string logEntryType = LogEntryType.Info)
        {
            Insert(null, message, logEntryType);
        }

        public void Insert(string messagePrefix, string message, string logEntryType = LogEntryType.Info)
        {
            Insert(messagePrefix, message, new string[0], logEntryType);
        }

        public void Insert(string messagePrefix, string message, string[] messageParameter, string logEntryType = LogEntryType.Info)
        {
            var logEntry = new SystemLogEntry();
            logEntry.MessagePrefix = messagePrefix;
            logEntry.Message = message;
            // Parameters are joined with semicolons, so {"a","b"} becomes "a;b". Both null and the
            // empty array from the shorter overloads give an empty string.
            logEntry.MessageParameter = messageParameter != null ? String.Join(";", messageParameter) : "";
            logEntry.LogType = logEntryType;

            Insert(logEntry);
        }

        /// <summary>
        /// Reads the enable flag from the default profile at most once every five minutes. The
        /// last-check time starts at DateTime.MinValue, so the first call always reads.
        /// DebugTools.IsValrezaPC() is passed to GetCustomSettingValue along with the setting key.
        /// A failure turns storage off until the next check.
        /// </summary>
        private void CheckProfileSettings()
        {
            DateTime now = DateTime.Now;
            if (_lastProfileCheck.AddMinutes(5) < now)
            {
                try
                {
                    Profile defaultProfile = _profileService.GetDefaultProfile();

                    SYSTEM_LOGENTRIES_ENABLED = defaultProfile.GetCustomSettingValue(ProfileCustomSettingConstants.SYSTEM_LOGENTRIES_ENABLED,
                        DebugTools.IsValrezaPC()
                        );
                    _log.InfoFormatOrConsole("SYSTEM_LOGENTRIES_ENABLED={0}", SYSTEM_LOGENTRIES_ENABLED);
                }
                catch (Exception exc)
                {
                    _log.Error(exc);
                    SYSTEM_LOGENTRIES_ENABLED = false;
                }
                _lastProfileCheck = now; // auch im aException-Fall
            }
        }

        /// <summary>
        /// Fills only blank fields, so values set by the caller win. Any exception is logged and
        /// swallowed, leaving the fields after the failing step unchanged.
        /// </summary>
        private static void UpdateBySystemData(SystemLogEntry systemLogEntry)
        {
            try
            {
                if (String.IsNullOrWhiteSpace(systemLogEntry.MessagePrefix))
                {
                    systemLogEntry.MessagePrefix = "Global";
                }
                if (String.IsNullOrWhiteSpace(systemLogEntry.MachineName))
                {
                    systemLogEntry.MachineName = Environment.MachineName;
                }
                if (String.IsNullOrWhiteSpace(systemLogEntry.WindowsUser))
                {
                    systemLogEntry.WindowsUser = EnvironmentTools.FullUserName;
                }
                if (String.IsNullOrWhiteSpace(systemLogEntry.Application))
                {
                    systemLogEntry.Application = ApplicationExecutableHelper.ExecutableFileName;
                }
                if (String.IsNullOrWhiteSpace(systemLogEntry.Username))
                {
                    systemLogEntry.Username = CurrentUserHelper.GetCurrentUserName(false);
                }

                // A process id of zero or below is treated as unset.
                if (systemLogEntry.ProcessId <= 0)
                {
                    systemLogEntry.ProcessId = Process.GetCurrentProcess().Id;
                }
            }
            catch (Exception exc)
            {
                _log.Error(exc);
            }
        }

        /// <summary>
        /// DateTime.MinValue marks an unset timestamp. A blank type becomes Debug; this matters
        /// only for direct Insert(SystemLogEntry) calls, since the other overloads default to Info.
        /// </summary>
        private static void SetDefaultsIfNotSet(SystemLogEntry systemLogEntry)
        {
            // ReSharper disable LocalizableElement

            if (systemLogEntry.TimeStamp == DateTime.MinValue)
            {
                systemLogEntry.TimeStamp = DateTime.Now;
            }

            if (String.IsNullOrWhiteSpace(systemLogEntry.LogType))
            {
                systemLogEntry.LogType = LogEntryType.Debug;
            }

            // ReSharper restore LocalizableElement
        }

        /// <summary>
        /// Defaults and system data are applied on the caller's thread before InsertCore. A
        /// subclass that defers InsertCore therefore still records the caller's process and user
        /// values.
        /// </summary>
        public void Insert(SystemLogEntry logEntry)
        {
            SetDefaultsIfNotSet(logEntry);
            UpdateBySystemData(logEntry);

            InsertCore(logEntry);
        }

        protected virtual void InsertCore(SystemLogEntry logEntry)
        {
            // A blank message is dropped completely: it is neither logged nor stored.
            if (String.IsNullOrWhiteSpace(logEntry.Message)) return;

            LogLevel logLevel = LogEntryType.ToLogLevel(logEntry.LogType);
            _log.LogFormatOrConsole(logLevel, logEntry.MessageWithFilledParameter);

            // The profile check comes after the application-log write, so every non-blank message
            // reaches the log even when storage is off.
            CheckProfileSettings();
            if (!SYSTEM_LOGENTRIES_ENABLED) return;

            // Each stored entry gets its own unit of work, which is committed right away.
            using (IUnitOfWork unitOfWork = CreateUnitOfWork())
            {
                ISystemLogRepository systemLogRepository = RepositoryFactory.Get<ISystemLogRepository>(unitOfWork);
                systemLogRepository.Insert(logEntry);

                unitOfWork.Commit();
            }
        }
    }
}
