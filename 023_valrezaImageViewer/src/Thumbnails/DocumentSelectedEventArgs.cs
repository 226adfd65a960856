/*
 * Event data carrying a single document tree node, which stays settable after construction.
 */
namespace valreza.ImageViewer.Thumbnails
{
    public class DocumentSelectedEventArgs : System.EventArgs
    {
        public DocumentNode DocumentNode { get; set; }

        public DocumentSelectedEventArgs(DocumentNode node)
        {
            this.DocumentNode = node;
        }
    }
}
