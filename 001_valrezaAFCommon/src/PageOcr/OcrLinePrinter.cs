/*
 * Turns OCR pages into plain text, either through an instance whose line-number flag is set by a
 * chained call or through the static Print that takes the flag directly.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace valreza.AF.Common.PageOcr
{
    /// <summary>
    /// Gibt den OCR-Text Seite für Seite und Zeile für Zeile aus, auf Wunsch mit Zeilennummern
    /// ("3: Text"); die Seiten trennt eine Leerzeile.
    /// </summary>
    public class OcrLinePrinter
    {
        private bool _writeLineNumbers;

        public OcrLinePrinter SetWriteLineNumbers(bool writeLineNumbers)
        {
            _writeLineNumbers = writeLineNumbers;
            return this;
        }

        public string Print(MultiPageResultReader reader)
        {
            return Print(reader, _writeLineNumbers);
        }

        public static string Print(IEnumerable<IOcrPage> pages, bool withLineNumbers = false)
        {
            var result = new StringBuilder();
            // Null pages are skipped and a page with no OcrLines adds nothing. A blank line goes
            // before a page only when text has already been written, and lines follow LineIndex
            // order, not list order. Example: two pages holding "A","B" and "C" give A, B, an
            // empty line, then C, each ending in a line break.
            foreach (var page in pages.Where(x => x != null))
            {
                if (result.Length > 0)
                {
                    result.AppendLine();
                }

                foreach (var line in (page.OcrLines ?? Enumerable.Empty<IOcrLine>()).OrderBy(x => x.LineIndex))
                {
                    result.AppendLine(withLineNumbers ? line.LineIndex + ": " + line.Text : line.Text);
                }
            }

            return result.ToString();
        }
    }
}
