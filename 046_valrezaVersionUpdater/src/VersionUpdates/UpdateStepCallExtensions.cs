using System;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.SQL;
using valreza.Learning.Core.IServices;
using valreza.Translation.Domain;

namespace valreza.VersionUpdater.VersionUpdates
{
    /// <summary>
    /// The forms in which the update steps call the runner and the services, with parameter names that their own
    /// overloads don't have. Those overloads keep their positional meaning; a call naming one of these comes here.
    /// </summary>
    public static class UpdateStepCallExtensions
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateStepCallExtensions));

        /// <summary>
        /// With handleExceptionsAsWarning, ignoreErrors, suppressExceptions or ignoreScriptExceptions a failing script is
        /// logged as a warning and -1 returned, so the step goes on; else the error is thrown. The runner has no switch for
        /// ignoreAlreadyExists, runSilent, outputHandling or showProgress: it throws every error, logs every statement and
        /// reports its progress, which is what the steps ask for with false (showProgress: nothing listens to it).
        /// </summary>
        public static int RunScriptFile(this ISqlScriptRunner sqlScriptRunner, string fileContent, bool handleExceptionsAsWarning = false,
            bool ignoreErrors = false, bool ignoreAlreadyExists = false, bool runSilent = false, bool suppressExceptions = false,
            bool outputHandling = false, bool ignoreScriptExceptions = false, bool showProgress = true)
        {
            try
            {
                return sqlScriptRunner.RunScriptFile(fileContent);
            }
            catch (Exception ex) when (handleExceptionsAsWarning || ignoreErrors || suppressExceptions || ignoreScriptExceptions)
            {
                _log.Warn(ex);
                return -1;
            }
        }

        /// <summary>
        /// force is an older name of forceRefresh.
        /// </summary>
        public static void LoadLineItemTypesIntoCache(this ILineItemTypeService lineItemTypeService, bool force)
        {
            lineItemTypeService.LoadLineItemTypesIntoCache(forceRefresh: force);
        }

        /// <summary>
        /// de and en are older names of textDe and textEn.
        /// </summary>
        public static DisplayNameTranslationContainer SetTexts(this DisplayNameTranslationContainer container, string de = null, string en = null)
        {
            return container.SetTexts(textDe: de, textEn: en);
        }
    }
}
