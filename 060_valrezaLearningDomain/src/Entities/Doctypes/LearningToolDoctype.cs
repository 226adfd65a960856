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

        /// <summary>
        /// Takes the doctype unless the user chose one before and this choice is automatic.
        /// </summary>
        public virtual bool TryToSetDoctypeId(int doctypeId, bool selectedByUser)
        {
            if (SelectedByUser && !selectedByUser) return false;
            DoctypeId = doctypeId;
            SelectedByUser = selectedByUser;
            return true;
        }
    }
}
