/*
 * Statistic-based dark-processing variant that keeps source checking on and sets
 * OnlyElectronicValues, with OnlyDocumentValues off and amounts required to be safe.
 * RunValidations in DarkProcessingByStatisticBase does the work, and its per-field source check
 * receives these flags.
 */
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Recognition;
using valreza.Translation;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    [CustomSettingCondition(text: "Alle Pflichtfelder gefüllt - Nur XML-Freiform (<FF>) zulässig", explanation: "Alle Pflichtfelder (DF/RF) wurden erkannt, nur DF-Quelle XML-Freiform (<FF>) ist zulässig")]
    public class DarkProcessingByStatisticOnlyElectronicDocument : DarkProcessingByStatisticBase
    {
        public DarkProcessingByStatisticOnlyElectronicDocument()
        {
            MessagePrefix = "Alle Pflichtfelder gefüllt - Nur XML-Freiform (<FF>) zulässig:";
            IgnoreRecognitionSource = false;
            OnlyDocumentValues = false;
            OnlyElectronicValues = true;
            AmountsMustBeSafe = true;
        }
    }
}
