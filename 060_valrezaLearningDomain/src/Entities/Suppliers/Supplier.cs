using System;

namespace valreza.Learning.Domain.Entities.Suppliers
{
    /// <summary>
    /// A sender (supplier) address; a supplier may belong to a sender group.
    /// </summary>
    [Serializable]
    public class Supplier : EntityBase
    {
        public virtual string Name { get; set; }

        public virtual string CustomerSupplierNumber { get; set; }

        public virtual int ParentSendergroupId { get; set; }

        /// <summary>
        /// Member of a sender group: ParentSendergroupId 0 means none.
        /// </summary>
        public virtual bool IsInSenderGroup => ParentSendergroupId > 0;
    }
}
