using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Extensions;

namespace valreza.AF.Common.PageOcr
{
    /// <summary>
    /// Fügt Trennzeichen, die die OCR als eigenes Wort liefert ("-", "/", ".", ",", ":"), mit den
    /// berührenden Nachbarwörtern derselben Zeile zusammen: "12" "." "03" wird "12.03".
    /// </summary>
    public class OcrItemListJoin
    {
        private const string Seperators = "-/.,:";

        protected bool IsSeperator(string text)
        {
            return text != null && text.Length == 1 && Seperators.Contains(text[0]);
        }

        /// <summary>
        /// Die Liste wird in Lesereihenfolge erwartet; zusammengefügte Wörter werden im ersten Wort
        /// geändert und die übrigen entfallen.
        /// </summary>
        public List<OcrItem> JoinOCRWords(IEnumerable<OcrItem> words)
        {
            var result = new List<OcrItem>();
            OcrItem previous = null;
            foreach (var word in words)
            {
                if (previous != null && !string.IsNullOrEmpty(word.Text) && !string.IsNullOrEmpty(previous.Text)
                    && (IsSeperator(word.Text) || IsSeperator(previous.Text.Last().ToString()))
                    && previous.Region.Bottom.IsSimilar(word.Region.Bottom, previous.Region.Height / 3)
                    && previous.Region.Right <= word.Region.Right
                    && word.Region.Left - previous.Region.Right < previous.AverageCharWidth / 2)
                {
                    previous.Text += word.Text;
                    previous.Region = System.Drawing.Rectangle.Union(previous.Region, word.Region);
                    continue;
                }

                previous = word;
                result.Add(word);
            }

            return result;
        }
    }
}
