using System.Collections.Generic;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Translation;
using valreza.Workflow.Core;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions.BookingConditions
{
    /// <summary>
    /// Is the formal check to check if an vatId or taxNo is found on the document
    /// </summary>
    [CustomSettingConditionAttribute("Umsatzsteuer-Id oder Steuernummer", "", CustomSettingControlType.None, "Auf dem Dokument konnte eine Umsatzsteuer-Id oder Steuernummer des Absenders ausgelesen werden.")]
    public class FormalCheckVatIdOrTaxNoExists : FormalCheckConditionBase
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
            MessagePrefix = TranslationKeys.UmsatzIdOderSteuerNr + " vorhanden";
            bool bConditionHolds = false;

            TargetFieldInternalName = "TAX_LAW_VAT_OR_TAXNO_OK";
            TargetStatusFieldInternalName = "FormalCheckVatIdOrTaxNoExistsStatus";
            TargetTextFieldInternalName = "FormalCheckVatIdOrTaxNoExistsText";

            //check the vat fields from the data base
            List<string> fieldNamesToCheck = new List<string>() { "SenderTaxIdFromDbFoundOnDocument", "SenderVatIdFromDbFoundOnDocument"};//taxId, vatId
            // Tries the tax and VAT numbers that were matched against the database first. The
            // false flag is passed to the first attempt of every two-stage check in this group.
            bConditionHolds = AllFieldsValid(container, fieldNamesToCheck, false);

            //if no data base vatId or taxNo was found, we take the values from the VD extraction
            if (bConditionHolds == false)
            {
                // Fallback uses only the values extracted from the document. Because of the OR
                // operator, either the VAT ID or the tax number is enough.
                fieldNamesToCheck = new List<string>() { "SalesTaxNo", "TaxNo" };//vatId , taxId
                string specialError = TranslationKeys.UmsatzIdOderSteuerNr;
                // Unlike the other fallbacks, this one passes false as its last argument.
                bConditionHolds = Check(container, fieldNamesToCheck, specialError, LogicalOperator.Or, false);
            }

            return bConditionHolds;
        }
    }
}
