/*
 * Configures the completion-behaviour dark-processing check in its lenient form. The base class is
 * told to ignore the recognition source of values and not to require safe amounts; this class adds
 * no logic of its own.
 */
using valreza.CaptureThis.Common.CaptureIntelligence;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    [CustomSettingCondition(text: "Pflichtfelder aus Erfassungsverhalten komplett (unsicher)", explanation: "Alle Pflichtfelder aus Erfassungsverhalten (unsicher) erkannt")]
    public class DarkProcessingByCompletionBehavoirIgnoreSource : DarkProcessingByCompletionBehaviorBase
    {
        public DarkProcessingByCompletionBehavoirIgnoreSource()
        {
            MessagePrefix = "Pflichtfelder komplett (unsicher):";
            IgnoreRecognitionSource = true;
            AmountsMustBeSafe = false;
        }
    }
}
