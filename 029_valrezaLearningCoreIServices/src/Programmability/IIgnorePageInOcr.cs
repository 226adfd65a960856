using valreza.Workflow.Core;

namespace valreza.Learning.Core.IServices.Programmability
{
    /// <summary>
    /// This programmability class is for checking, if a page should be OCRed.
    /// </summary>
    public interface IIgnorePageInOcr
    {
        #region fields
        #endregion
        #region constructors and destructors
        #endregion
        #region methods

        /// <summary>
        /// This method is called by the code to find out, if a page is to be skipped during OCR.
        /// </summary>
        /// <param name="page">number of page (zero based) </param>
        /// <param name="documentContainer">complete document</param>
        /// <returns>true if page should be skipped during OCR</returns>
        bool IgnorePage(int page, DocumentContainer documentContainer);

        #endregion
        #region properties
        #endregion
    }
}
