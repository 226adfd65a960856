using System.Collections.Generic;
using System.Linq;

namespace valreza.Completion.Controls
{
    /// <summary>
    /// The pages of a document that come from another page of its original file: the viewer shows
    /// the original file, so a document page's fields, OCR results and thumbnails are shown on the
    /// page it maps to.
    /// </summary>
    public class PageMappingContainer
    {
        public List<PageMapping> PageMappings { get; } = new List<PageMapping>();

        /// <summary>The original page that a document page maps to; an unmapped page stays as it is.</summary>
        public int GetMappedPage(int page)
        {
            var mapping = PageMappings.FirstOrDefault(m => m.Page == page);
            return mapping?.MapTo ?? page;
        }
    }

    /// <summary>A document page and the page of the original file that it shows.</summary>
    public class PageMapping
    {
        public int Page { get; set; }
        public int MapTo { get; set; }
    }
}
