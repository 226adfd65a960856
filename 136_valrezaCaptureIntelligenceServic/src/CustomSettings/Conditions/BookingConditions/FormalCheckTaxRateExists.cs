/*
 * Formal check that asks whether a tax rate can be read from the document. It tries up to three
 * calls in order: AllFieldsValid on six numbered rate and key fields, then AllFieldsValid on three
 * alternate fields, both with false. If both fail, the alternate names are appended to the first
 * list, and Check runs once over all nine names with LogicalOperator.Or and true. The first
 * successful step ends the check, and the last call made decides the result.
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
    /// Is the formal check to check if the tax rate was found on the document
    /// </summary>
    [CustomSettingConditionAttribute("Steuersatz vorhanden", "", CustomSettingControlType.None, "Auf dem Dokument konnte ein Steuersatz ausgelesen werden.")]
    public class FormalCheckTaxRateExists : FormalCheckConditionBase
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
            MessagePrefix = TranslationKeys.Steuersatz + " vorhanden";

            bool bConditionHolds = false;

            TargetFieldInternalName = "TAX_LAW_TAXRATE_OK";
            TargetStatusFieldInternalName = "FormalCheckTaxRateExistsStatus";
            TargetTextFieldInternalName = "FormalCheckTaxRateExistsText";

            // Three numbered tax rates and three numbered rate keys are checked in a single call.
            List<string> fieldNamesToCheck = new List<string>() { "TaxRate1", "TaxRate2", "TaxRate3", "TaxRateKey1", "TaxRateKey2", "TaxRateKey3" };
            bConditionHolds = AllFieldsValid(container, fieldNamesToCheck, false);

            if (bConditionHolds == false)
            {
                // This second list is consulted only when the numbered fields fail. It holds the
                // unnumbered rate key, the rate, and the USTG 14 field.
                List<string> fieldNamesToCheck2 = new List<string>() { "TaxRateKey", "SteuerSatzUstg14", "TaxRate" };

                bConditionHolds = AllFieldsValid(container, fieldNamesToCheck2, false);
                if (bConditionHolds == false)
                {
                    // AddRange changes the first list in place, so it grows from six to nine
                    // names: TaxRate1 to TaxRateKey3, then TaxRateKey, SteuerSatzUstg14 and
                    // TaxRate.
                    fieldNamesToCheck.AddRange(fieldNamesToCheck2);

                    string specialError = TranslationKeys.Steuersatz;

                    // Unlike the two AllFieldsValid calls above, this Check passes true as its
                    // last argument. Its result is the final answer.
                    bConditionHolds = Check(container, fieldNamesToCheck, specialError, LogicalOperator.Or, true);
                }
            }
            return bConditionHolds;
        }
    }
}
