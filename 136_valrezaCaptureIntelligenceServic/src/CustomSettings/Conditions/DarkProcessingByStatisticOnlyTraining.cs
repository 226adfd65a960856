/*
 * Statistic-based dark-processing variant that mirrors the electronic-only one with the two Only
 * flags swapped. OnlyDocumentValues is set, sources are not ignored and amounts must be safe,
 * while DarkProcessingByStatisticBase performs all validation.
 */
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    [CustomSettingCondition(text: "Alle Pflichtfelder gefüllt - Nur PDF-Training (T) zulässig", explanation: "Alle Pflichtfelder (DF/RF) wurden erkannt, nur DF-Quelle PDF-Training (T) ist zulässig")]
    public class DarkProcessingByStatisticOnlyTraining : DarkProcessingByStatisticBase
    {
        public DarkProcessingByStatisticOnlyTraining()
        {

            MessagePrefix = "Alle Pflichtfelder gefüllt - Nur PDF-Training (T) zulässig:";
            IgnoreRecognitionSource = false;
            OnlyDocumentValues = true;
            OnlyElectronicValues = false;
            AmountsMustBeSafe = true;
        }
    }
}
