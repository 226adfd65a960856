/*
 * Defines a booking condition whose result is the inherited Check applied to the TaxRateKey field,
 * after setting the message prefix.
 */
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using valreza.Workflow.Core;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    [CustomSettingCondition("Steuerschlüssel vorhanden", "", CustomSettingControlType.None,
    "Jedem zu buchenden Betrag ist ein Steuerschlüssel zugeordnet")]
    public class TaxRateKeyExists : BookingConditionBase
    {
        /// <summary>
        /// The settings and internalResult arguments are ignored, and exceptions from Check are not
        /// caught here, unlike ServicecodeExistForLineItems.
        /// </summary>
        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition settings, InternalCustomSettingsResult internalResult)
        {
            MessagePrefix = "Steuerschlüssel vorhanden";
            var result = false;
            result = Check(container, "TaxRateKey");
            return result;
        }

        private static readonly ILog _log = LogManager.GetLogger(typeof(TaxRateKeyExists));
    }
}
