/*
 * Defines a label-type booking condition whose descriptive attribute string says every amount to
 * be booked has a cost object. Its settings and internalResult arguments go unused, and the result
 * is exactly what the inherited Check returns for the key "CostObject".
 */
using valreza.AF.Common.Logging;
using valreza.CaptureIntelligence.Services.CustomSettings.Conditions.BookingConditions;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Log;
using valreza.Workflow.Core;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    [CustomSettingCondition("Kostenträger vorhanden", "", CustomSettingControlType.Label,
       "Jedem zu buchenden Betrag ist ein Kostenträger zugeordnet")]
    public class CostObjectExists : BookingConditionBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(CostObjectExists));

        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition settings,
            InternalCustomSettingsResult internalResult)
        {
            // The inherited prefix is assigned on each call, ahead of Check, rather than once.
            MessagePrefix = "Kostenträger vorhanden";
            var result = false;
            result = Check(container, "CostObject");
            return result;
        }
    }
}
