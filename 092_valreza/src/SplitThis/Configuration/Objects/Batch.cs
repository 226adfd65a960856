/*
 * A batch of documents with its completion data and export target. AllPageResults is keyed by
 * ImagePage instances, which use reference equality, so a lookup needs the very same object.
 */
using System.Collections.Generic;
using valreza.SplitThis.Configuration.Objects;
using valreza.ImageViewer.Entities;
using valreza.Workflow.Core;

namespace valreza.SplitThis.Configuration.Objects
{
    public class Batch
    {
        public List<Document> Documents { get; set; }

        public DocumentContainer Completion { get; set; }

        public string ExportedTo { get; set; }

        public Dictionary<ImagePage, DocumentContainer> AllPageResults { get; set; }
        
    }
}
