using valreza.CaptureThis.Common.Completion;
using valreza.Workflow.Core;

namespace valreza.Learning.Core.IServices.Programmability
{
    /// <summary>
    /// <para>
    /// This is used to pass a file from a webservice file request for the CompletionV2 to display in its image preview.
    /// </para>
    /// </summary>
    public interface IGetCompletionImageFile
    {
        #region methods

        /// <summary>
        /// Returns the image file for the archive id so the completion client can show it in its
        /// preview.
        /// </summary>
        CompletionImageFileContainer GetCompletionFile(string archiveId, DocumentContainer documentContainer);

        #endregion
    }
}
