/*
 * Variant of the reference-based line item completeness condition that turns on OnlySave in its
 * constructor and otherwise runs the inherited check unchanged, so the result, logging and booking
 * table choice all come from the base CheckCondition.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Workflow.Core;
using valreza.Translation;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    [CustomSettingCondition("Einzelpositionen vollständig (nur Training zulässig)", "", CustomSettingControlType.None, "Tabellen sind durch Training erkannt und vollständig (Prüfung durch eingestellte Referenz)")]
    public class LineItemsFromTraining : LineItemsCompleteByReferenceAndFromTraining
    {
        public LineItemsFromTraining()
        {
            // Set at construction, before any check runs, so every call of the inherited check
            // sees it.
            this.OnlySave = true;
        }

        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition settings, InternalCustomSettingsResult internalResult)
        {
            var result = base.CheckCondition(container, settings, internalResult);

            return result;
        }
    }
}
