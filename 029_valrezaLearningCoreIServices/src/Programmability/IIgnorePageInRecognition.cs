using valreza.Workflow.Core;

namespace valreza.Learning.Core.IServices.Programmability
{
    /// <summary>
    /// This programmability class is for checking, whether a page should be ignored for recognition.
    /// </summary>
    public interface IIgnorePageInRecognition
    {
        /// <summary>
        /// This method is called by the code to determine if a page is to be skipped during recognition.
        /// </summary>
        /// <param name="page">number of page (zero based) </param>
        /// <param name="documentContainer">complete document</param>
        /// <returns>true if page should be skipped during OCR</returns>
        bool IgnorePage(int page, DocumentContainer documentContainer);
    }
}
