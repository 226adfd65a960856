/*
 * Formal check that asks whether an invoice date can be read from the document. It sets the prefix
 * and the three target names, then calls AllFieldsValid on "InvoiceDate". Unlike the gross-total
 * and service-date checks, it passes false as the third argument. When that call returns false,
 * Check runs on the same list with LogicalOperator.Or, and its result is returned.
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
    /// Is the formal check to check if the invoice date was found on the document
    /// </summary>
    [CustomSettingConditionAttribute("Rechnungsdatum vorhanden", "", CustomSettingControlType.None, "Auf dem Dokument konnte ein Rechnungsdatum ausgelesen werden.")]
    public class FormalCheckInvoiceDateExists : FormalCheckConditionBase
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
            MessagePrefix = TranslationKeys.Rechnungsdatum + " vorhanden";
            bool bConditionHolds = false;

            TargetFieldInternalName = "TAX_LAW_INVOICEDATE_OK";
            TargetStatusFieldInternalName = "FormalCheckInvoiceDateExistsStatus";
            TargetTextFieldInternalName = "FormalCheckInvoiceDateExistsText";

            List<string> fieldNamesToCheck = new List<string>() { "InvoiceDate" };
            // This is the only call in this group on a single field that passes false here. The
            // gross-total, invoice-number and service-date checks pass true.
            bConditionHolds = AllFieldsValid(container, fieldNamesToCheck, false);

            if (bConditionHolds == false)
            {
                // Passes MessagePrefix itself as the error text, so that text ends in "
                // vorhanden". The other fallbacks pass only the translated label.
                bConditionHolds = Check(container, fieldNamesToCheck, MessagePrefix, LogicalOperator.Or, true);
            }

            
            return bConditionHolds;
        }
    }
}
