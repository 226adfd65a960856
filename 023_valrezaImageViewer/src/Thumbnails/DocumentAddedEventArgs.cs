/*
 * Event data pairing a document tree node with a list of image pages; the constructor stores both
 * references as given, so the list is shared with the caller rather than copied.
 */
using System.Collections.Generic;
using valreza.ImageViewer.Entities;

namespace valreza.ImageViewer.Thumbnails
{
    public class DocumentAddedEventArgs : System.EventArgs
    {
        public DocumentNode DocumentNode { get; set; }
        public List<ImagePage> DeletedPages { get; set; }

        public DocumentAddedEventArgs(DocumentNode node, List<ImagePage> deletedPages)
        {
            this.DocumentNode = node;
            DeletedPages = deletedPages;
        }
    }
}
