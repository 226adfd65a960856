/*
 * Serializable record of one archived document's id and barcode, with nullable import, export and
 * delete times that stay null until set.
 */
using System;

namespace valreza.Learning.Domain
{
    [Serializable]
    public class PermanentDocumentLog
    {
        public string ArchiveId { get; set; }

        public string Barcode { get; set; }

        public DateTime? Imported { get; set; }

        public DateTime? Exported { get; set; }

        public DateTime? Deleted { get; set; }
    }
}
