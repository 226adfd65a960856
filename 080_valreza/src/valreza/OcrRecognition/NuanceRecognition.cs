/*
 * Chooses a character filter from the field type and a language set from language names, then
 * passes both to the region recognition of NuanceRecognition22.
 */
namespace valreza.OcrRecognition
{
    using valreza.AF.Common.PageOcr.Quick;
    using global::Nuance.OmniPage.CSDK.ArgTypes;
    using System;
    using System.Collections.Generic;

    public class NuanceRecognition : NuanceRecognition22
    {
        public NuanceRecognition()
            : base()
        {
            
        }

        public override void RecognizeRegions(string image, List<OcrItemQuick> itemsToRecognize, int page, List<string> languages, bool recheckAfterError, string fieldType)
        {
            // This default is kept only for "ArticleNumber"; every other field type is given a
            // different filter below.
            CHR_FILTER chrFilter = CHR_FILTER.FILTER_DIGIT | CHR_FILTER.FILTER_UPPERCASE | CHR_FILTER.FILTER_LOWERCASE | CHR_FILTER.FILTER_PUNCTUATION | CHR_FILTER.FILTER_PLUS;

            if (fieldType == "Amount")
            {
                // Beträge erkennen NUR 0 bis 9, Komma. Nicht Blank !!! (Blank erzeugt sonst im Regionsbild schwarzen Punkt unten).
                chrFilter = CHR_FILTER.FILTER_DIGIT | CHR_FILTER.FILTER_PUNCTUATION | CHR_FILTER.FILTER_PLUS; 
            }
            else if (fieldType != "ArticleNumber")
            {
                // Any other field type, including null, gets FILTER_MISCELLANEOUS in place of
                // FILTER_PLUS.
                chrFilter = CHR_FILTER.FILTER_DIGIT | CHR_FILTER.FILTER_UPPERCASE | CHR_FILTER.FILTER_LOWERCASE | CHR_FILTER.FILTER_PUNCTUATION | CHR_FILTER.FILTER_MISCELLANEOUS;
            }

            // German is always included. Each name that Enum.TryParse accepts is OR-ed in, and
            // names it rejects are ignored, so ["English", "xyz"] gives German | English.
            var activeLanguage = ActiveLanguages.German;
            foreach (var language in languages)
            {

                ActiveLanguages activeLanguages;
                if (Enum.TryParse(language, out activeLanguages))
                {
                    activeLanguage |= activeLanguages;
                }           
            }

            RecognizeRegions(image, itemsToRecognize, page, activeLanguage, recheckAfterError, chrFilter);
        } 
    }
}
