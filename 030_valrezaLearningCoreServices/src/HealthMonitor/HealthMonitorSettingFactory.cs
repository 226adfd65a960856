/*
 * Builds a HealthMonitorSettings object from a string-keyed dictionary of profile settings.
 * CreateFromConfiguration checks a fixed sequence of keys and, for each one present, converts the
 * text with GetInt, GetBoolean or ParseTimeSpan, or copies it as is. Those helpers signal bad
 * input by throwing OperationCanceledException. The single try block around the whole sequence
 * logs that error and still returns the partly filled object.
 */
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.ValueObjects.Workflow;
using System;
using System.Collections.Generic;
using valreza.AF.Common.Parser;
using valreza.CaptureThis.Common.Profiles;


namespace valreza.Learning.Core.Services.HealthMonitor
{
    public static class HealthMonitorSettingFactory
    {
        static readonly ILog _log = LogManager.GetLogger(typeof(HealthMonitorSettingFactory));

        public static string Prefix
        {
            get
            {
                return "HealthMonitor_";
            }
        }

        /// <summary>
        /// A missing key leaves its property untouched, so the new object keeps whatever value it
        /// was created with. A null dictionary makes the first ContainsKey call throw inside the
        /// try, so the caller gets the freshly constructed settings object after the error is
        /// logged.
        /// </summary>
        public static HealthMonitorSettings CreateFromConfiguration(Dictionary<string, string> settings)
        {
            var result = new HealthMonitorSettings();

            // One try covers all keys, so processing stops at the first value that fails to parse.
            // If the tolerance parses but MaxTimePerDocument is invalid, that key and every later
            // key in this sequence are skipped.
            try
            {

                if (settings.ContainsKey(ProfileCustomSettingConstants.HealthMonitor_DocumentInWorkflowTolerance))
                {
                    var stringValue = settings[ProfileCustomSettingConstants.HealthMonitor_DocumentInWorkflowTolerance];
                    // Every TimeSpan setting goes through ParseTimeSpan, which rejects both
                    // unparseable text and a zero duration.
                    result.DocumentInWorkflowTolerance = ParseTimeSpan(stringValue);
                }

                if (settings.ContainsKey(ProfileCustomSettingConstants.HealthMonitor_MaxTimePerDocument))
                {
                    var stringValue = settings[ProfileCustomSettingConstants.HealthMonitor_MaxTimePerDocument];
                    result.MaxProcessingTimePerDocument = ParseTimeSpan(stringValue);
                }

                if (settings.ContainsKey(ProfileCustomSettingConstants.HealthMonitor_SendSingleMailForEachClient))
                {
                    var stringValue = settings[ProfileCustomSettingConstants.HealthMonitor_SendSingleMailForEachClient];
                    result.SendSingleMailForEachClient = GetBoolean(stringValue);
                }

                if (settings.ContainsKey(ProfileCustomSettingConstants.HealthMonitor_StationTime))
                {
                    var stringValue = settings[ProfileCustomSettingConstants.HealthMonitor_StationTime];
                    result.StationInactiveTolerance = ParseTimeSpan(stringValue);
                }

                if (settings.ContainsKey(ProfileCustomSettingConstants.HealthMonitor_CheckStationsActive))
                {
                    var stringValue = settings[ProfileCustomSettingConstants.HealthMonitor_CheckStationsActive];
                    result.CheckStationsActive = GetBoolean(stringValue);
                }

                if (settings.ContainsKey(ProfileCustomSettingConstants.HealthMonitor_CheckStationsNotStartedProcessingStepsActive))
                {
                    var stringValue = settings[ProfileCustomSettingConstants.HealthMonitor_CheckStationsNotStartedProcessingStepsActive];
                    result.CheckStationsNotStartedProcessingStepsActive = GetBoolean(stringValue);
                }

                if (settings.ContainsKey(ProfileCustomSettingConstants.HealthMonitor_CheckErrorDocuments))
                {
                    var stringValue = settings[ProfileCustomSettingConstants.HealthMonitor_CheckErrorDocuments];
                    result.CheckErrorDocuments = GetBoolean(stringValue);
                }

                if (settings.ContainsKey(ProfileCustomSettingConstants.HealthMonitor_Check4ToOldDocuments))
                {
                    var stringValue = settings[ProfileCustomSettingConstants.HealthMonitor_Check4ToOldDocuments];
                    result.Check4ToOldDocuments = GetBoolean(stringValue);
                }

                if (settings.ContainsKey(ProfileCustomSettingConstants.HealthMonitor_RetryCount))
                {
                    var stringValue = settings[ProfileCustomSettingConstants.HealthMonitor_RetryCount];
                    // Only the format is checked here, so any text Int32.TryParse accepts passes,
                    // including 0 or -5.
                    result.MaxDocumentRetryCountOnErrors = GetInt(stringValue);
                }

                if (settings.ContainsKey(ProfileCustomSettingConstants.HealthMonitor_CustomErrorTypeName))
                {
                    // This value, SupportPath and SendDocumentErrorsAtTime are stored as raw
                    // strings without parsing, so they can never trigger the early exit.
                    result.CustomErrorHandlerTypeName = settings[ProfileCustomSettingConstants.HealthMonitor_CustomErrorTypeName];
                }

                if (settings.ContainsKey(ProfileCustomSettingConstants.HealthMonitor_SupportPath))
                {
                    result.SupportPath = settings[ProfileCustomSettingConstants.HealthMonitor_SupportPath];
                }

                if (settings.ContainsKey(ProfileCustomSettingConstants.HealthMonitor_CheckSuspended))
                {
                    var stringValue = settings[ProfileCustomSettingConstants.HealthMonitor_CheckSuspended];
                    result.CheckSuspendedDocuments = GetBoolean(stringValue);
                }

                if (settings.ContainsKey(ProfileCustomSettingConstants.HealthMonitor_CheckDiskSpace))
                {
                    var stringValue = settings[ProfileCustomSettingConstants.HealthMonitor_CheckDiskSpace];
                    // CheckDiskSpace is read as an integer through GetInt, unlike the other Check
                    // settings, which are booleans.
                    result.CheckDiskSpace = GetInt(stringValue);
                }

                if (settings.ContainsKey(ProfileCustomSettingConstants.HealthMonitor_ResendSystemErrorsAfter))
                {
                    var stringValue = settings[ProfileCustomSettingConstants.HealthMonitor_ResendSystemErrorsAfter];
                    result.ResendSystemErrorsAfter = ParseTimeSpan(stringValue);
                }

                if (settings.ContainsKey(ProfileCustomSettingConstants.HealthMonitor_ResendDocumentErrorsAfter))
                {
                    var stringValue = settings[ProfileCustomSettingConstants.HealthMonitor_ResendDocumentErrorsAfter];
                    result.ResendDocumentErrorsAfter = ParseTimeSpan(stringValue);
                }

                if (settings.ContainsKey(ProfileCustomSettingConstants.HealthMonitor_SendDocumentErrorsAtTime))
                {
                    var stringValue = settings[ProfileCustomSettingConstants.HealthMonitor_SendDocumentErrorsAtTime];
                    result.SendDocumentErrorsAtTime = stringValue;
                }

                if (settings.ContainsKey(ProfileCustomSettingConstants.HealthMonitor_WaitTillNextRestart))
                {
                    var stringValue = settings[ProfileCustomSettingConstants.HealthMonitor_WaitTillNextRestart];
                    result.WaitTillNextRestart = ParseTimeSpan(stringValue);
                }
            }
            catch (Exception e)
            {
                // The exception is logged and not rethrown, so the return value alone does not
                // show the caller that a setting was rejected.
                _log.Error(e);
            }

            return result;
        }

        /// <summary>
        /// Parses with Int32.TryParse using the current culture. On failure it throws
        /// OperationCanceledException with a German message asking for a valid number.
        /// </summary>
        static int GetInt(string stringValue)
        {
            int isValid;
            if (!Int32.TryParse(stringValue, out isValid))
            {
                throw new OperationCanceledException("Bitte geben Sie eine gültige Zahl an (1-x)");
            }
            return isValid;
        }
        static bool GetBoolean(string stringValue)
        {
            // The parser is given null as its fallback, so a null result marks text that could not
            // be read as a boolean.
            var value = GenericParser.InternalValueParser<bool?>(stringValue, (bool?)null);
            if (!value.HasValue)
            {
                throw new OperationCanceledException("Bitte geben Sie einen gültigen Boolean Wert an (true/false)");
            }
            return value.Value;
        }

        /// <summary>
        /// Public, so a caller outside this class gets the exception directly on bad input rather
        /// than a logged fallback.
        /// </summary>
        public static TimeSpan ParseTimeSpan(string stringValue)
        {
            // Passes an empty string as the second argument. The error message below names
            // DD.HH:MM or HH:MM:SS as the expected formats.
            var timeSpan = TimeSpanParser.ParseTimeSpan(stringValue, "");

            // A zero result is treated the same as a failed parse, so a value that parses to a
            // zero duration is rejected like unparseable text.
            if (timeSpan == TimeSpan.Zero)
            {
                throw new OperationCanceledException("Bitte geben Sie für die Zeitspanne ein gültiges Format an (DD.HH:MM oder HH:MM:SS)");
            }
            return timeSpan;
        }
    }
}
