/*
 * Statistic-based dark-processing variant whose flags differ from the most lenient one only in
 * keeping the recognition source in play and requiring safe amounts. DarkProcessingByStatisticBase
 * performs all validation.
 */
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Recognition;
using valreza.Translation;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    [CustomSettingCondition(text: "Alle Pflichtfelder gefüllt - Nur PDF-Training (T) und XML-Freiform (<FF>) zulässig", explanation: "Alle Pflichtfelder (DF/RF) wurden erkannt, nur DF-Quelle PDF-Training (T) und XML-Freiform (<FF>) ist zulässig")]
    public class DarkProcessingByStatisticOnlyTrainingAndElectronicDocument : DarkProcessingByStatisticBase
    {
        public DarkProcessingByStatisticOnlyTrainingAndElectronicDocument()
        {

            MessagePrefix = "Alle Pflichtfelder gefüllt - Nur PDF-Training (T) und XML-Freiform (<FF>) zulässig:";
            // Both Only flags stay false here, which is the only difference from the two
            // single-source variants.
            IgnoreRecognitionSource = false;
            OnlyDocumentValues = false;
            OnlyElectronicValues = false;
            AmountsMustBeSafe = true;
        }
    }
}
