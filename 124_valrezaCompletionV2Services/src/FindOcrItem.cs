/*
 * Locates a decimal amount in the session's OCR results and returns the region to highlight.
 * GetValues turns the amount into candidate strings, which are searched first in the classic OCR
 * pages and then in the quick OCR pages. The first match found gives the region and page; when
 * neither result set contains a match, null is returned.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.PageOcr.Quick;

namespace valreza.CompletionV2.Services
{
    public static class FindOcrItem
    {
        public static HighlightRegion FindItem(this CompletionSession session, decimal value)
        {
            var allValues = GetValues(value);
            var choice = new List<IOcrItem>();

            OcrItem selectedClassicWord;
            // For each candidate in order, a page is checked only if its full text contains the
            // string, and then a short group with exactly that text is sought; the first hit ends
            // both loops.
            if (session.OcrResults!=null)
            {
                foreach (var val in allValues)
                {
                    foreach (var page in session.OcrResults.OcrPages)
                    {
                        if (page.FullText.Contains(val))
                        {
                            selectedClassicWord = page.ShortGroups.FirstOrDefault(c => c.Text == val);
                            if (selectedClassicWord != null)
                            {
                                choice.Add(selectedClassicWord);
                                break;
                            }
                        }
                    }
                    if (choice.Any())
                    {
                        break;
                    }
                }
            }

            OcrItemQuick selectedQuickOcrWord;
            // Runs even when the classic search has found something; any match is appended after
            // it, so First() below still prefers the classic result. Words must equal the
            // candidate exactly.
            if (session.OcrResultsQuick!=null)
            {
                foreach (var val in allValues)
                {
                    foreach (var page in session.OcrResultsQuick.OcrPages)
                    {
                        selectedQuickOcrWord = page.Words.FirstOrDefault(c => c.Text == val);
                        if (selectedQuickOcrWord != null)
                        {
                            choice.Add(selectedQuickOcrWord);
                            break;

                        }
                    }
                    if (choice.Any())
                    {
                        break;
                    }
                }
            }

            return choice.Any() ? new HighlightRegion(choice.First().ItemRegion, choice.First().Page) : null;
        }

        private static List<string> GetValues(decimal value)
        {
            // Four cultures times four formats, with five variants each, give 80 strings before
            // Distinct removes duplicates; e.g. 1234.5 with "F" under the US culture gives
            // "1234.50", plus "1234.50E", "1234.50*" and "1234.50'".
            var cultures = new List<int>() { 1031, 1033, 2057, 1049 };// German, EnglishUS, EnglishUK, Russian //https://msdn.microsoft.com/de-de/library/ee825488%28v=cs.20%29.aspx
            var formats = new List<string>() { "C", "F", "G", "N" };
            List<string> result = new List<string>();
            foreach (var culture in cultures)
            {
                foreach (var format in formats)
                {
                    var val = value.ToString(format, new System.Globalization.CultureInfo(culture));
                    result.Add(val);
                    // When the formatted text contains spaces, such as a space used as group
                    // separator, a copy with apostrophes in their place is added as well.
                    result.Add(val.Replace(' ', '\''));
                    result.Add(val+"E");
                    result.Add(val + "*");
                    result.Add(val+"'");
                }
            }
            return result.Distinct().ToList();
        }
    }
}
