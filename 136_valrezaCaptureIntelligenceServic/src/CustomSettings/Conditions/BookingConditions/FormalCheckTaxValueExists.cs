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
    /// Is the formal check to check if the tax value was found on the document
    /// </summary>
    [CustomSettingConditionAttribute("Steuerbetrag vorhanden", "", CustomSettingControlType.None,
                                     "Auf dem Dokument konnte ein Steuerbetrag ausgelesen werden.")]
    public class FormalCheckTaxValueExists : FormalCheckConditionBase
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
            MessagePrefix = TranslationKeys.Steuerbetrag + " vorhanden";
            bool bConditionHolds = false;

            TargetFieldInternalName = "TAX_LAW_VAT_VALUE_OK";
            TargetStatusFieldInternalName = "FormalCheckTaxValueExistsStatus";
            TargetTextFieldInternalName = "FormalCheckTaxValueExistsText";

            // Total VAT and up to three tax amounts in the first group.
            List<string> fieldNamesToCheck = new List<string>() { "VatTotal", "VAT", "VAT2", "VAT3" };
            bConditionHolds = AllFieldsValid(container, fieldNamesToCheck, false);

            if (bConditionHolds == false)
            {
                // The second group is tried on its own first, so it is marked as failed
                // separately; per the note, a failure would otherwise be hidden in the combined
                // OR.
                List<string> fieldNamesToCheck2 = new List<string>() { "SteuerBetragUstg14", "13b_Suchfeld" }; //muss erst ist als fehlgeschlagen markiert sein, sonst gehen diese im aggregierten OR unter

                bConditionHolds = AllFieldsValid(container, fieldNamesToCheck2, false);
                if (bConditionHolds == false)
                {
                    // The final OR check runs over both groups together, six fields in all.
                    fieldNamesToCheck.AddRange(fieldNamesToCheck2);

                    string specialError = TranslationKeys.Steuerbetrag;
                    // Any one of the six tax fields passing is enough for the whole check to pass.
                    bConditionHolds = Check(container, fieldNamesToCheck, specialError, LogicalOperator.Or, true);
                }
            }
            return bConditionHolds;
        }
    }
}
