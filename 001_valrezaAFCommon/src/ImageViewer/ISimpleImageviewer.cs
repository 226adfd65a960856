using System.Collections.Generic;
using System.Drawing;

namespace valreza.AF.Common.ImageViewer
{
    /// <summary>
    /// Basic viewer: load, close, message text and page events.
    /// </summary>
    public interface ISimpleImageviewer : IRectangeOnPagePainter
    {
        void ShowImage(string fileName);
        void CloseImage();
        void ShowImage(string fileName, string documentName);
        void SetMessageText(string text);
        void SetMessageText(string text, Color color);
        event ChangedPageEventHandler ChangedPage;
        event ClosedImageEventHandler ClosedImage;

        /// <summary>
        /// Returns true if a document has been loaded
        /// </summary>
        /// <returns></returns>
        bool IsDocumentLoaded();

        /// <summary>
        /// Gets the current PageCount of the document being shown
        /// </summary>
        int PageCount { get; }

        void ActivateMouseSelection(bool activate);

        /// <summary>
        /// Gets/Sets DisableDrawing-Property
        /// </summary>
        bool DisableDrawing { get; set; }

        /// <summary>
        /// Loads a document from several file entries at once.
        /// </summary>
        void LoadDocument(IList<ViewerFileData> fileData);
    }
}
