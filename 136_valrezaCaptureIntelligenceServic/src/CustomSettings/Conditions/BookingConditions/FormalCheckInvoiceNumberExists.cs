/*
 * Formal check that asks whether an invoice number can be read from the document. It follows the
 * same pattern as the gross-total check: it sets the prefix and the target names, calls
 * AllFieldsValid on "InvoiceNumber" with true, and calls Check with LogicalOperator.Or only when
 * the first call returns false. The result of the last call made is returned.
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
    /// Is the formal check to check if the invoice number was found on the document
    /// </summary>
    [CustomSettingConditionAttribute("Rechnungsnummer vorhanden", "", CustomSettingControlType.None, "Auf dem Dokument konnte eine Rechnungsnummer ausgelesen werden.")]
    public class FormalCheckInvoiceNumberExists : FormalCheckConditionBase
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
            MessagePrefix = TranslationKeys.Rechnungsnummer + " vorhanden";
            bool bConditionHolds = false;

            TargetFieldInternalName = "TAX_LAW_INVOICENO_OK";
            TargetStatusFieldInternalName = "FormalCheckInvoiceNumberExistsStatus";
            TargetTextFieldInternalName = "FormalCheckInvoiceNumberExistsText";

            List<string> fieldNamesToCheck = new List<string>() { "InvoiceNumber" };
            // The error label is prepared before the first call, but it is used only by the Check
            // fallback below.
            string specialError = TranslationKeys.Rechnungsnummer;

            bConditionHolds = AllFieldsValid(container, fieldNamesToCheck, true);

            if (bConditionHolds == false)
            {
                // Runs only when the first call fails, with the same one-field list, so
                // LogicalOperator.Or has a single name to combine.
                bConditionHolds = Check(container, fieldNamesToCheck, specialError, LogicalOperator.Or, true);
            }


            return bConditionHolds;
        }
    }
}
