/*
 * Formal check that asks whether a service date or service period can be read from the document.
 * It sets the prefix and the three target names, then calls AllFieldsValid on the single field
 * "ServiceDate" with true. If that returns false, Check runs on the same list with
 * LogicalOperator.Or and the translated service-date label, and that result is returned.
 */
using valreza.Learning.Domain.Entities.Profiles;
using System.Collections.Generic;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using valreza.Translation;
using valreza.Workflow.Core;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions.BookingConditions
{
    /// <summary>
    /// Is the formal check to check if the service time or frame was found on the document
    /// </summary>
    [CustomSettingConditionAttribute("Leistungsdatum oder -zeitraum vorhanden", "", CustomSettingControlType.None, "Auf dem Dokument konnte ein Leistungsdatum oder -zeitraum ausgelesen werden.")]
    public class FormalCheckServiceDateExists : FormalCheckConditionBase
    {
        /// <summary>
        /// Checks if the condition is fulfilled
        /// </summary>
        /// <param name="container"></param>
        /// <param name="settings"></param>
        /// <param name="internalResult"></param>
        /// <returns></returns>
        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition settings, InternalCustomSettingsResult internalResult)
        {
            // The prefix and the target names must be assigned before the base helpers run,
            // because they are instance state shared with them and are set again on every call.
            MessagePrefix = TranslationKeys.LeistungsOderZeitraum + " vorhanden";

            bool bConditionHolds = false;

            TargetFieldInternalName = "TAX_LAW_SERVICEDATE_OK";
            TargetStatusFieldInternalName = "FormalCheckServiceDateExistsStatus";
            TargetTextFieldInternalName = "FormalCheckServiceDateExistsText";

            // Only one field name is listed. Both the service date and the service period are
            // looked up under "ServiceDate".
            List<string> fieldNamesToCheck = new List<string>() { "ServiceDate" };
            bConditionHolds = AllFieldsValid(container, fieldNamesToCheck, true);

            if (bConditionHolds == false)
            {
                string specialError = TranslationKeys.LeistungsOderZeitraum;

                // Reached only when AllFieldsValid returns false. The bare label, without "
                // vorhanden", is passed as the error text.
                bConditionHolds = Check(container, fieldNamesToCheck, specialError, LogicalOperator.Or, true);
            }
            return bConditionHolds;
        }
    }
}
