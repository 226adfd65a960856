using System.Collections.Generic;
using System.Linq;
using Nuance.OmniPage.CSDK.ArgTypes;
using valreza.AF.Common.PageOcr.Quick;

namespace valreza.OcrRecognition
{
    /// <summary>
    /// The OmniPage 22 engine: the recognition of NuanceRecognition19_20 and the recognition of single
    /// regions with a character filter, which NuanceRecognition chooses by field type.
    /// </summary>
    public abstract class NuanceRecognition22 : NuanceRecognition19_20
    {
        /// <summary>
        /// Recognises the letters of each item's region (twips) on the page (from 1) and gives the
        /// item their text; with recheckAfterError a region without letters is read once more without
        /// the character filter.
        /// </summary>
        protected void RecognizeRegions(string image, List<OcrItemQuick> itemsToRecognize, int page, ActiveLanguages languages, bool recheckAfterError, CHR_FILTER filter)
        {
            foreach (var item in itemsToRecognize)
            {
                var letters = RecognizeLetters(image, page, item.Region, languages, filter);
                if (letters.Length == 0 && recheckAfterError)
                {
                    letters = RecognizeLetters(image, page, item.Region, languages, 0);
                }
                if (letters.Length > 0)
                {
                    item.Text = new string(letters.Select(l => l.Letter).ToArray());
                }
            }
        }
    }
}
