namespace valreza.Learning.Core.IServices.Recognition
{
    /// <summary>
    /// interface for the pageskipchecker
    /// </summary>
    public interface IPageSkipChecker
    {
        /// <summary>
        /// amount of pages to skip at the beginning of a document
        /// </summary>
        int CountOfBottomPagesToUse { get; }

        /// <summary>
        /// amount of pages to skip at the end of a document
        /// </summary>
        int CountOfTopPagesToUse { get; }

        /// <summary>
        /// gets a bool if the pageno should be skipped
        /// </summary>
        /// <param name="pageNoToProcess"></param>
        /// <param name="pageCount"></param>
        /// <returns></returns>
        bool MustSkip(int pageNoToProcess, int pageCount);

        /// <summary>
        /// initializes the pageskipchecker
        /// </summary>
        /// <param name="countOfTopPagesToUse"></param>
        /// <param name="countOfBottomPagesToUse"></param>
        void Initialize(int countOfTopPagesToUse, int countOfBottomPagesToUse);
    }
}
