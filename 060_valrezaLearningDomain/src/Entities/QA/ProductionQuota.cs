using System;

namespace valreza.Learning.Domain.Entities.QA
{
    /// <summary>
    /// How many documents of a supplier, profile and field are to be done, and how many are.
    /// </summary>
    [Serializable]
    public class ProductionQuota : EntityBase
    {
        /// <summary>
        /// The quota is taken over the last MinDocs documents: once as many are done, the oldest
        /// file leaves the quota when a new one comes.
        /// </summary>
        public const int MinDocs = 20;

        public virtual int SupplierId { get; set; }
        public virtual int ProfileId { get; set; }
        public virtual int FieldId { get; set; }
        public virtual double Quota { get; set; }
        public virtual int DocsDone { get; set; }
    }
}
