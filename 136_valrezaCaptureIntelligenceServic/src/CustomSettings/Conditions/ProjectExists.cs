/*
 * Defines a label-type booking condition whose descriptive attribute string says every amount to
 * be booked has a project. CheckCondition passes the key "Project" to the inherited Check and
 * returns its result unchanged, leaving settings and internalResult unused.
 */
using valreza.AF.Common.Logging;
using valreza.CaptureIntelligence.Services.CustomSettings.Conditions.BookingConditions;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Log;
using valreza.Workflow.Core;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    [CustomSettingCondition("Projekt vorhanden", "", CustomSettingControlType.Label,
       "Jedem zu buchenden Betrag ist ein Projekt zugeordnet")]
    public class ProjectExists : BookingConditionBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ProjectExists));

        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition settings, InternalCustomSettingsResult internalResult)
        {
            // Reassigned on every call, before Check, because the prefix belongs to the base
            // class.
            MessagePrefix = "Projekt vorhanden";
            var result = false;
            result = Check(container, "Project");
            return result;
        }
    }
}
