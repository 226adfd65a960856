/*
 * Wraps one ImagePage together with its completion data and its ExportedTo string.
 */
using valreza.ImageViewer.Entities;
using valreza.Workflow.Core;

namespace valreza.SplitThis.Configuration.Objects
{
    public class Page
    {
        public ImagePage ImagePage { get; set; }
        public DocumentContainer Completion { get; set; }

        public string ExportedTo { get; set; }
    }
}
