using System;

namespace valreza.Learning.Domain.Entities.ImportExport
{
    /// <summary>
    /// Import state of one file for one import type.
    /// </summary>
    [Serializable]
    public class DocumentImportState : EntityBase
    {
        public DocumentImportState(int id)
        {
            Id = id;
        }

        public virtual string FileName { get; set; }
        public virtual string TypeName { get; set; }
        public virtual string Message { get; set; }
        public virtual DateTime? ReportedErrorOn { get; set; }
        public virtual ImportState State { get; set; }
    }
}
