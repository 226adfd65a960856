using System;

namespace valreza.Learning.Domain.Entities.Suppliers
{
    /// <summary>
    /// Routes documents of one supplier to another; the names flag conflicts with other routes.
    /// </summary>
    [Serializable]
    public class RoutedSupplier : EntityBase
    {
        public virtual string RouteFrom { get; set; }
        public virtual string RouteTo { get; set; }
        public virtual string RouteFromName { get; set; }
        public virtual string RouteToName { get; set; }
        public virtual string RouteFromNameConflicted { get; set; }
        public virtual string RouteToNameConflicted { get; set; }
        public virtual bool Conflict { get; set; }
        public virtual int ProfileId { get; set; }
        public virtual bool Active { get; set; }
        public virtual int ReleaseId { get; set; }
    }
}
