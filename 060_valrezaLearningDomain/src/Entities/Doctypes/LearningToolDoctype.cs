using System;

namespace valreza.Learning.Domain.Entities.Doctypes
{
    /// <summary>
    /// The doctype set for a document in the learning tool, and whether the user chose it.
    /// </summary>
    [Serializable]
    public class LearningToolDoctype : EntityBase
    {
        public virtual string ArchiveId { get; set; }
        public virtual int DoctypeId { get; set; }
        public virtual bool SelectedByUser { get; set; }
    }
}
