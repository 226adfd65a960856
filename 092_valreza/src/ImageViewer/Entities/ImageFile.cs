/*
 * Holds a file name, an archive id and a page list; Pages starts null until it is assigned.
 */
using System.Collections.Generic;

namespace valreza.ImageViewer.Entities
{
    public class ImageFile
    {
        public string Filename { get;
            set; }
        public string ArchiveId { get;
            set; }
        public List<ImagePage> Pages { get;
            set; }
    }
}
