using valreza.BarcodeRecognition;

namespace valreza.SplitThis.DocumentProcessing
{
    /// <summary>
    /// Checks one page of a file for emptiness with the empty-page detection of the barcode
    /// recognition.
    /// </summary>
    public static class EmptyPageChecker
    {
        public static bool IsEmptyPage(string fileName, int pageIndex, int whitePageTolerance)
        {
            using (var emptyPages = new EmptyPages(fileName, whitePageTolerance))
            {
                return emptyPages.IsEmptyPage(pageIndex);
            }
        }
    }
}
