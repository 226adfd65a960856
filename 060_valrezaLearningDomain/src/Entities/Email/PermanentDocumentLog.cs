/*
 * Holds a serializable record pairing an archive id and barcode with optional import, export and
 * deletion times.
 */
namespace valreza.Learning.Domain.Entities.Email
{
	using System;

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
