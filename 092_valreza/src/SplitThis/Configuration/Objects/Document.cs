/*
 * One document: its list of pages, its completion data, its export target and a numeric id; Pages
 * starts null until assigned.
 */
using System.Collections.Generic;
using valreza.SplitThis.Configuration.Objects;
using valreza.ImageViewer.Entities;
using valreza.Workflow.Core;

namespace valreza.SplitThis.Configuration.Objects
{
    public class Document
    {
        public List<Page> Pages { get; set; }
        public DocumentContainer Completion { get; set; }
        public string ExportedTo { get; set; }

        public int DocumentId { get; set; }
    }
}
