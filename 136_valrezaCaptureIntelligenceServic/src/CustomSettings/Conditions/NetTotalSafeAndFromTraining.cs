/*
 * Condition that passes only when the recognized document type validates and the NetTotal amount
 * field is judged safe, with its recognition source checked unless IgnoreRecognitionSource is set.
 * Both validations always run, so each failure gets its own log entry, and a closing message then
 * reports overall success or failure. Exceptions are written to the class logger only and make the
 * check fail.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Workflow.Core;
using valreza.CaptureThis.Common.Recognition;
using System;
using System.Collections.Generic;



using valreza.Translation;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    [CustomSettingCondition("Nettogesamt sicher und aus Training", "", CustomSettingControlType.None, "Nettogesamt sicher erkannt und aus Erkennungsquelle Training")]
    public class NetTotalSafeAndFromTraining : BookingConditionBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(NetTotalSafeAndFromTraining));
        private bool _ignoreNetAndTaxCheck;

        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition settings, InternalCustomSettingsResult internalResult)
        {
            try
            {
                MessagePrefix = "Nettogesamt sicher und aus Training: ";
                // Document validation
                Doctype recognizedDoctype = null;
                ValidityContainer validity4doctype = null;

                return RunValidations(out recognizedDoctype, out validity4doctype);
            }
            catch (Exception exc)
            {
                _log.Error(exc);
            }
            return false;
        }

        private bool RunValidations(out Doctype recognizedDoctype, out ValidityContainer validity4doctype)
        {
            var valid = true;

            // The third argument is passed as true; a rejected doctype does not stop the amount
            // check that follows.
            var doctypeAllowed = ValidateDoctype(out recognizedDoctype, out validity4doctype, true);
            // valid starts true and is combined with each result, so a single failed validation
            // makes the whole run fail.
            valid = doctypeAllowed && valid;
            if (!doctypeAllowed)
            {
                WriteLog(TranslationKeys.p0_nicht_validiert, new[] { "Doctype" }, "Warning");
            }

            var netTotalValid = CheckNetTotal();
            valid = netTotalValid && valid;
            if (!netTotalValid)
            {
                WriteLog(TranslationKeys.Fehler_Betragsvalidierung, "Error");
            }

            if (valid)
            {
                WriteLog("Die Nettogesamt ist ok.", "Success");
                    return true;
            }

            // Reached when at least one of the two validations failed, after its specific message
            // was already logged.
            WriteLog("Dokument konnte nicht vollständig validiert werden, da nicht alle Bedingungen erfüllt sind.", "Error");
            return false;
        }

        private bool CheckNetTotal()
        {
            var fieldsToCheck = new System.Collections.Generic.List<string>();
            fieldsToCheck.Add("NetTotal");
            // The second argument asks for a recognition source check unless
            // IgnoreRecognitionSource is set; for example, with IgnoreRecognitionSource false it
            // is passed as true.
            var amountsValid = AllAmountFieldsSafe(fieldsToCheck, !IgnoreRecognitionSource);
            if (!amountsValid)
            {
                WriteLog("{0} ist nicht sicher oder aus der falschen Quelle", new[] { "NetTotal" }, "Error");
            }

            return amountsValid;
        }
    }
}
