/*
 * Event data pairing a document tree node with a list of image pages; both references are kept
 * exactly as passed, so later changes to the list are visible here.
 */
using System.Collections.Generic;
using valreza.ImageViewer.Entities;

namespace valreza.ImageViewer.Thumbnails
{
    public class DocumentRemovedEventArgs : System.EventArgs
    {
        public DocumentNode DocumentNode { get; set; }
        public List<ImagePage> DeletedPages { get; set; }

        public DocumentRemovedEventArgs(DocumentNode node, List<ImagePage> deletedPages)
        {
            this.DocumentNode = node;
            DeletedPages = deletedPages;
        }
    }
}
