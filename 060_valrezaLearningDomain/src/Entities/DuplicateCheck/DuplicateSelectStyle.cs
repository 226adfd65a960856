using System;

namespace valreza.Learning.Domain.Entities.DuplicateCheck
{
    /// <summary>
    /// Which values must be equal for two documents to count as duplicates, and what then happens.
    /// </summary>
    [Serializable]
    public class DuplicateSelectStyle : EntityBase
    {
        public virtual bool AmountEqual { get; set; }
        public virtual bool DocumentDateEqual { get; set; }
        public virtual bool DocumentNumberEqual { get; set; }
        public virtual bool SupplierEqual { get; set; }
        public virtual bool BarcodeEqual { get; set; }
        public virtual bool ClientEqual { get; set; }
        public virtual DuplicateRecordAction Action { get; set; }
    }
}
