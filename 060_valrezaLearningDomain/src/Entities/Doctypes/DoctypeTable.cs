using System;

namespace valreza.Learning.Domain.Entities.Doctypes
{
    /// <summary>
    /// Assigns a line item table to a doctype.
    /// </summary>
    [Serializable]
    public class DoctypeTable : EntityBase
    {
        public virtual int DoctypeId { get; set; }
        public virtual int TableId { get; set; }
    }
}
