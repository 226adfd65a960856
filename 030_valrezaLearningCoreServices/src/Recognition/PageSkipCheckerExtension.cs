/*
 * Filters a multi-page OCR result down to the pages to process. Pages without words are always
 * dropped, and when the checker reports that some pages may be skipped, each page is also tested
 * with MustSkip against its page number and the total page count. An empty result is written to
 * debug output and returned as an empty array, not null.
 */
using System.Linq;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Tools;

namespace valreza.Learning.Core.Services.Recognition
{
    public static class PageSkipCheckerExtension
    {
        public static SinglePageResultReader[] GetFilteredPagesByPageSkipChecker(this MultiPageResultReader pages,
            PageSkipChecker pageSkipChecker)
        {
            SinglePageResultReader[] skipedPages;
            // When no skipping is configured, MustSkip is never called and only the word filter
            // applies.
            if (pageSkipChecker.ShouldAnyPagesBeSkipped)
            {
                skipedPages = pages.Where(reader => reader.Words != null && reader.Words.Length > 0 &&
                                                    !pageSkipChecker.MustSkip(reader.Page, pages.PageCount))
                    .ToArray();
            }
            else
            {
                skipedPages = pages.Where(reader => reader.Words != null && reader.Words.Length > 0)
                    .ToArray();
            }

            if (skipedPages.Length == 0)
            {
                DebugCTTools.WriteLine4Debug($"Alle Seiten von {pages.PageCount} aus {pages.Filename} wurden gefiltert",
                    true);
            }

            return skipedPages;
        }
    }
}
