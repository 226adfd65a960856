using System;

namespace valreza.Learning.Domain.Entities.ImportExport
{
    /// <summary>
    /// Export state of one document for one export type.
    /// </summary>
    [Serializable]
    public class DocumentExportState : EntityBase
    {
        public DocumentExportState(int id)
        {
            Id = id;
        }

        /// <summary>
        /// A new state of a document for one export type (050).
        /// </summary>
        public DocumentExportState(string documentId, string typeName)
        {
            DocumentId = documentId;
            TypeName = typeName;
        }

        public virtual string DocumentId { get; set; }
        public virtual string TypeName { get; set; }
        public virtual string Message { get; set; }
        public virtual ExportState State { get; set; }
    }
}
