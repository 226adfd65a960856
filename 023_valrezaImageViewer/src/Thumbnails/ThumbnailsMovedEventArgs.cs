/*
 * Event data carrying a list of Thumbnail objects, held by reference rather than copied, plus the
 * IsRightPanel flag stored exactly as given.
 */
using System.Collections.Generic;

namespace valreza.ImageViewer.Thumbnails
{
    public class ThumbnailsMovedEventArgs : System.EventArgs
    {
        public ThumbnailsMovedEventArgs(List<Thumbnail> thumbnails, bool isRightPanel)
        {
            this.Thumbnails = thumbnails;
            IsRightPanel = isRightPanel;
        }

        public List<Thumbnail> Thumbnails { get; set; }

        public bool IsRightPanel { get; set; }
    }
}
