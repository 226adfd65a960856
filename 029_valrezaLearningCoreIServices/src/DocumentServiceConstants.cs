namespace valreza.Learning.Core.IServices
{
    /// <summary>
    /// Values the document service stores in a document's columns.
    /// </summary>
    public static class DocumentServiceConstants
    {
        /// <summary>
        /// The Lock column: whether a station holds the document.
        /// </summary>
        public enum UnlockState
        {
            NotLocked = 0,
            Locked = 1
        }
    }
}
