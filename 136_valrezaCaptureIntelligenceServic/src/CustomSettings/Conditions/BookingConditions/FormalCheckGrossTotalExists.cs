/*
 * Formal check that asks whether a gross total can be read from the document. It first assigns the
 * message prefix and the three target field names held by the base class, then calls
 * AllFieldsValid on the single field "Gross" with true as the third argument. Only if that returns
 * false does it call Check with LogicalOperator.Or and the translated gross-total label as the
 * error text, and that second result becomes the answer. The settings and internalResult
 * parameters are not read.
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
    /// Is the formal check to check if the gross total was found on the document
    /// </summary>
    [CustomSettingConditionAttribute("Gesamtbetrag vorhanden", "", CustomSettingControlType.None, "Auf dem Dokument konnte ein Gesamtbetrag ausgelesen werden.")]
    public class FormalCheckGrossTotalExists : FormalCheckConditionBase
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
            // The prefix and the target names are instance state that is set again on every call,
            // before any base helper runs, so those helpers see this check's values.
            MessagePrefix = TranslationKeys.Gesamtbetrag + " vorhanden";
            bool bConditionHolds = false;

            TargetFieldInternalName = "TAX_LAW_TOTAL_AMOUNT_OK";
            TargetStatusFieldInternalName = "FormalCheckGrossTotalExistsStatus";
            TargetTextFieldInternalName = "FormalCheckGrossTotalExistsText";

            List<string> fieldNamesToCheck = new List<string>() { "Gross" };
            bConditionHolds = AllFieldsValid(container, fieldNamesToCheck, true);

            if (bConditionHolds == false)
            {
                // Passes the bare label as the error text, without the " vorhanden" suffix used in
                // the prefix.
                string specialError = TranslationKeys.Gesamtbetrag;

                bConditionHolds = Check(container, fieldNamesToCheck, specialError, LogicalOperator.Or, true);
            }
            return bConditionHolds;
        }
    }
}
