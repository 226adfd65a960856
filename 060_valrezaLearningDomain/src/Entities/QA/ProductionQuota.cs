using System;

namespace valreza.Learning.Domain.Entities.QA
{
    /// <summary>
    /// How many documents of a supplier, profile and field are to be done, and how many are.
    /// </summary>
    [Serializable]
    public class ProductionQuota : EntityBase
    {
        public virtual int SupplierId { get; set; }
        public virtual int ProfileId { get; set; }
        public virtual int FieldId { get; set; }
        public virtual int Quota { get; set; }
        public virtual int DocsDone { get; set; }
    }
}
