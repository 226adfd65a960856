/*
 * The most lenient of the statistic-based dark-processing variants. It only sets flags on
 * DarkProcessingByStatisticBase: ignore recognition sources, restrict neither to document nor to
 * electronic values, and do not require safe amounts. The base's RunValidations does all the
 * checking.
 */
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Recognition;
using valreza.Translation;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    [CustomSettingCondition(text: "Alle Pflichtfelder gefüllt - Alle Informationsquellen (FF, T, <FF>) erlaubt", explanation: "Alle Pflichtfelder (DF/RF) wurden erkannt, jede DF-Quelle (FF, T, <FF>) erlaubt")]
    public class DarkProcessingByStatisticIgnoreSource : DarkProcessingByStatisticBase
    {
        public DarkProcessingByStatisticIgnoreSource()
        {

            MessagePrefix = "Alle Pflichtfelder gefüllt - Alle Informationsquellen (FF, T, <FF>) erlaubt:";
            IgnoreRecognitionSource = true;
            OnlyDocumentValues = false;
            OnlyElectronicValues = false;
            AmountsMustBeSafe = false;
        }
    }
}
