/*
 * Configures the completion-behaviour dark-processing check so the base class keeps checking each
 * value's recognition source and requires amounts to be safe. All checking logic lives in
 * DarkProcessingByCompletionBehaviorBase.
 */
using valreza.CaptureThis.Common.CaptureIntelligence;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    [CustomSettingCondition(text: "Pflichtfelder aus Erfassungsverhalten komplett trainiert", explanation: "Alle Pflichtfelder aus Erfassungsverhalten durch Training erkannt")]
    public class DarkProcessingByCompletionBehavoirAndTraining : DarkProcessingByCompletionBehaviorBase
    {
        public DarkProcessingByCompletionBehavoirAndTraining()
        {
            MessagePrefix = "Pflichtfelder komplett trainiert:";
            IgnoreRecognitionSource = false;
            AmountsMustBeSafe = true;
        }
    }
}
