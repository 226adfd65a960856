/*
 * Defines a label-type booking condition whose descriptive attribute string says every amount to
 * be booked has a cost centre. CheckCondition ignores its settings and internalResult arguments
 * and returns whatever the inherited Check reports for the key "CostCentre".
 */
using valreza.AF.Common.Logging;
using valreza.CaptureIntelligence.Services.CustomSettings.Conditions.BookingConditions;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Log;
using valreza.Workflow.Core;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    [CustomSettingCondition("Kostenstellen vorhanden", "", CustomSettingControlType.Label,
         "Jedem zu buchenden Betrag ist eine Kostenstelle zugeordnet")]
    public class CostCentresExists : BookingConditionBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(CostCentresExists));

        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition settings,
            InternalCustomSettingsResult internalResult)
        {
            // MessagePrefix is inherited state, so it is set again on every call before Check
            // runs.
            MessagePrefix = "Kostenstellen vorhanden";
            var result = false;
            result = Check(container, "CostCentre");
            return result;
        }
    }
}
