/*
 * Formal check that asks whether the receiver's name and address can be read from the document. It
 * sets the prefix and the three target names, then calls AllFieldsValid once on the four receiver
 * fields with true. There is no Check fallback, so that single result is the answer.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using valreza.Translation;
using valreza.Workflow.Core;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions.BookingConditions
{
    /// <summary>
    /// Is the formal check to check if the receiver is found on the document
    /// </summary>
    [CustomSettingConditionAttribute("Name und Anschrift Leistungsempfänger vorhanden", "", CustomSettingControlType.None,
                                     "Auf dem Dokument konnten Name und Anschrift des Leistungsempfängers ausgelesen werden.")]
    public class FormalCheckReceiverExists : FormalCheckConditionBase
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
            MessagePrefix = TranslationKeys.Name_Anschrift_Empfaenger + " vorhanden";
            bool bConditionHolds = false;

            TargetFieldInternalName = "TAX_LAW_RECEIVER_OK";
            TargetStatusFieldInternalName = "FormalCheckReceiverExistsStatus";
            TargetTextFieldInternalName = "FormalCheckReceiverExistsText";
            
            // The four names cover company, street, city and zip code, all passed in one call
            // rather than checked one by one.
            List<string> receiverFields = new List<string>() { "RecCompany", "RecStreet", "RecCity", "RecZipCode" };
            bConditionHolds = AllFieldsValid(container, receiverFields, true);
            
            // If AllFieldsValid returns false, false is returned directly, because no Check call
            // with a custom error text follows.
            return bConditionHolds;
        }
    }
}
