/*
 * Derives the Audatex main type field from the words that FindWordsBetweenHorizontal returns
 * between the manufacturer field and the Audatex subtype on the current page, and adds them as a
 * local-template result.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition.Recognition.Analyzer
{
    public class AudatexHaupttyp : valreza.Recognition.Analyzer.AnalyzerBase
    {
        public override string ToString()
        {
            return "Audatex Haupttyp finden";
        }

        public override bool Analyze()
        {
            var untertyp_Audatex = GetRecognitionResult("Untertyp_Audatex");
            // Fabrikat is preferred, and Hersteller is only read when Fabrikat has no result.
            var fabrikat = GetRecognitionResult("Fabrikat") ?? GetRecognitionResult("Hersteller");

            if (fabrikat != null && untertyp_Audatex != null)
            {
                var haupttypWords = fabrikat.LinkedOcrItem.FindWordsBetweenHorizontal(untertyp_Audatex.LinkedOcrItem, ocrResults.GetPage(Page));
                if (haupttypWords != null)
                {
                    var recognitionResult = haupttypWords.ToRecognitionResult("Haupttyp_Audatex", 0, RecognitionType.LocalTemplate);
                    _results.AddResult(recognitionResult);
                }
            }
            // Returns true whether or not a result was added, and does not call base.Analyze.
            return true;
        }
    }
}
