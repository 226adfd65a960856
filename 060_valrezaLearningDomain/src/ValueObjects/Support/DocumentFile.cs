/*
 * Serializable description of one file of a document: its identity, owning DocumentId, name, page
 * count, origin hint, revision, and optional file type and version.
 */
using System;
using valreza.CaptureThis.Common.Enums;

namespace valreza.Learning.Domain.ValueObjects.Support
{
    [Serializable]
    public class DocumentFile
    {
        private int _revision;

        public int Id { get; set; }
        /// <summary>
        /// Each instance gets a new Guid unless it is created through the Guid constructor; the
        /// private setter means the value cannot be changed afterwards.
        /// </summary>
        public Guid RowId { get; private set; } = Guid.NewGuid();
        public Guid ParentRowId { get; set; }
        public string DocumentId { get; set; }
        public string DocumentFileName { get; set; }
        public int PageCount { get; set; }
        public DateTime CreationTime { get; set; }
        public string OriginHint { get; set; }
        public int Revision { get => _revision; set
            {
                // Zero is allowed; any negative revision throws ArgumentException and leaves the
                // old value in place.
                if (value < 0)
                {
                    throw new ArgumentException("'value' darf nicht kleiner 0 sein", nameof(value));
                }
                _revision = value;
            }
        }
        public FileType? FileType { get; set; }
        public FileTypeVersion? FileTypeVersion { get; set; }

        public DocumentFile()
        {
        }

        public DocumentFile(Guid rowId)
        {
            RowId = rowId;
        }
    }
}
