/*
 * Combines several OCR results for one file into a single multi-page result in twips. Readable
 * results are ordered by preference, and each page starts from the first reader that has it. Words
 * from later readers are added only where they do not conflict with words already kept.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.PageOcr.Valreza;
using valreza.OcrRecognition;

namespace valreza.Workflow.Services.Stations.Ocr
{
    /// <summary>
    /// Merges the results of several OCR engines page by page into one result in the internal
    /// format (twips): the words of the preferred result stay, and each word of a further result
    /// is added where no word of the merge lies yet. The text layer of a PDF is preferred to the
    /// OCR of its image, unless priorizeImageBeforeText.
    /// </summary>
    public class OcrEngineResultsMerger
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(OcrEngineResultsMerger));
        private readonly DuplicateWordRemove.IntersectKonflictCheck _intersectKonflictCheck = new DuplicateWordRemove.IntersectKonflictCheck();

        public MultiPageResultReader MergeOcrEngineResults(List<OcrRecognitionResult> recognizedOcrFiles, bool priorizeImageBeforeText)
        {
            // OrderBy is stable and false sorts before true. With priorizeImageBeforeText false,
            // text-based results get the key false and come first. Otherwise image results lead.
            // Unreadable results become null and are dropped.
            var readers = recognizedOcrFiles
                .Where(x => x?.Result != null && x.Result.Length > 0)
                .OrderBy(x => x.IsTextbased == priorizeImageBeforeText)
                .Select(Read)
                .Where(x => x != null)
                .ToList();

            // Returns null when no result could be read.
            if (!readers.Any())
                return null;

            var merged = new MultiPageResultReader(new ValrezaOcrPlugin());
            // Readers with fewer pages are skipped on the later pages.
            var pageCount = readers.Max(x => x.OcrPages.Count);
            for (int pageIndex = 0; pageIndex < pageCount; pageIndex++)
            {
                SinglePageResultReader mergedPage = null;
                var words = new List<OcrItem>();
                foreach (var reader in readers.Where(x => x.OcrPages.Count > pageIndex))
                {
                    var page = reader.OcrPages[pageIndex];
                    // This page object is reused, so its DPI and other settings carry over, while
                    // its Words are replaced below.
                    if (mergedPage == null)
                        mergedPage = page;

                    foreach (var word in page.Words ?? new OcrItem[0])
                    {
                        // Conversion happens in place and before the conflict check, so all
                        // compared regions share one unit.
                        if (reader.OcrType.IsInPixel())
                            word.Region = word.Region.PixelToTwips(page.DpiX, page.DpiY);

                        // Earlier readers win: a conflicting word from a later reader is
                        // discarded.
                        if (!words.Any(x => _intersectKonflictCheck.HasIntersectKonflict(x, word)))
                            words.Add(word);
                    }
                }

                mergedPage.Page = pageIndex + 1;
                mergedPage.Words = words.ToArray();
                // Groups and lines are rebuilt because Words was just replaced.
                mergedPage.InitializeWordGroups();
                mergedPage.InitializeLines();
                merged.Add(mergedPage);
            }

            return merged;
        }

        private static MultiPageResultReader Read(OcrRecognitionResult result)
        {
            try
            {
                var reader = new MultiPageResultReader();
                using (var stream = new MemoryStream(result.Result))
                {
                    reader.AddPages(stream, 0);
                }
                return reader;
            }
            catch (Exception ex)
            {
                // Failures are logged and yield null rather than aborting the merge.
                _log.Error($"OCR-Ergebnis {result.OcrType} kann nicht gelesen werden", ex);
                return null;
            }
        }
    }
}
