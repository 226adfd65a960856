using System;

namespace valreza.Learning.Domain.Entities.Doctypes
{
    /// <summary>
    /// Assigns a field to a doctype with its priority.
    /// </summary>
    [Serializable]
    public class DoctypeField : EntityBase, ICloneable
    {
        public virtual int DoctypeId { get; set; }
        public virtual int FieldId { get; set; }
        public virtual int Priority { get; set; }

        public virtual object Clone()
        {
            return MemberwiseClone();
        }
    }
}
