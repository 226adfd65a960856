using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Addresses;

namespace valreza.Learning.Domain.Entities.Suppliers
{
    /// <summary>
    /// A sender (supplier) address; a supplier may belong to a sender group.
    /// </summary>
    [Serializable]
    public class Supplier : EntityBase
    {
        public virtual int ClientId { get; set; }

        public virtual bool Active { get; set; } = true;

        public virtual bool Deleted { get; set; }

        public virtual string Comment { get; set; }

        public virtual bool IsSenderGroup { get; set; }

        /// <summary>
        /// Number and name, e.g. "70001 Muster GmbH".
        /// </summary>
        public virtual string FullName => string.Format("{0} {1}", CustomerSupplierNumber, Name).Trim();

        public virtual string Name { get; set; }

        public virtual string CustomerSupplierNumber { get; set; }

        public virtual int ParentSendergroupId { get; set; }

        /// <summary>
        /// Member of a sender group: ParentSendergroupId 0 means none.
        /// </summary>
        public virtual bool IsInSenderGroup => ParentSendergroupId > 0;
        public virtual bool Trained { get; set; }
        public virtual bool IgnoreWarning { get; set; }
        public virtual bool DisableFreeFormRecognition { get; set; }
        public virtual bool IsDummy { get; set; }

        /// <summary>
        /// The address mappings of the supplier, filled by the supplier service (not stored with the supplier).
        /// </summary>
        public virtual List<AddressMapping> AddressMappings { get; set; } = new List<AddressMapping>();

        /// <summary>
        /// The routed suppliers per profile id, filled by the supplier service.
        /// </summary>
        public virtual Dictionary<int, List<RoutedSupplier>> RoutedSuppliersForProfiles { get; set; } = new Dictionary<int, List<RoutedSupplier>>();

        /// <summary>
        /// The warnings found for the sender in the training list (not stored with the supplier).
        /// </summary>
        public virtual List<Warning> Warnings { get; set; } = new List<Warning>();

        /// <summary>
        /// Documents were recognised for this sender number but completed for another one, or the reverse.
        /// </summary>
        public virtual bool HasSupplierConflict { get; set; }

        /// <summary>
        /// The files completed for this sender, by the other sender number they were recognised as.
        /// </summary>
        public virtual Dictionary<string, List<string>> WrongSupplierFiles { get; set; } = new Dictionary<string, List<string>>();

        /// <summary>
        /// The statistic selects the documents of a single sender by its id and those of a sender
        /// group by the group's id; the other id is -1.
        /// </summary>
        public virtual int GetSupplierIdForStatisticIfNotSenderGroup()
        {
            return IsSenderGroup ? -1 : Id;
        }

        public virtual int GetParentSenderGroupIdForStatistic()
        {
            return IsSenderGroup ? Id : -1;
        }
    }
}
