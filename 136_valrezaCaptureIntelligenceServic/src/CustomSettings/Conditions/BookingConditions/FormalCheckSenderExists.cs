/*
 * Formal check that asks whether the issuing company's name and address can be read from the
 * document. It mirrors the receiver check, but uses the Bill fields and its own target names: one
 * AllFieldsValid call with true on four fields. There is no fallback.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using valreza.Translation;
using valreza.Workflow.Core;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions.BookingConditions
{
   
    /// <summary>
    /// Is the formal check to check if the sender is found on the document
    /// </summary>
    [CustomSettingConditionAttribute("Name und Anschrift leistendes Unternehmen vorhanden", "", CustomSettingControlType.None,
                                     "Auf dem Dokument konnten Name und Anschrift des leistenden Unternehmens ausgelesen werden.")]
    public class FormalCheckSenderExists : FormalCheckConditionBase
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
            MessagePrefix = TranslationKeys.Name_Anschrift_Unternehmen + " vorhanden";
            bool bConditionHolds = false;

            TargetFieldInternalName = "TAX_LAW_SENDER_OK";
            TargetStatusFieldInternalName = "FormalCheckSenderExistsStatus";
            TargetTextFieldInternalName = "FormalCheckSenderExistsText";

            // The four billing fields cover company, street, city and zip code. They are passed
            // together, so a single boolean covers all four.
            List<string> senderFields = new List<string>() { "BillCompany", "BillStreet", "BillCity", "BillZipCode" };
            bConditionHolds = AllFieldsValid(container, senderFields, true);
            
            // Returns the result of that one call unchanged. Unlike the date and amount checks, it
            // makes no Check call.
            return bConditionHolds;
        }
    }
}
