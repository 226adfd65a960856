using System;
using valreza.AF.Common;

namespace valreza.Learning.Domain.Entities.Lookup
{
    /// <summary>
    /// The table of lookup rules that a rule belongs to.
    /// </summary>
    [Serializable]
    public class LookupTable : EntityBase, IEntitiy<int>
    {
        public virtual string InternalName { get; set; }

        public virtual bool CompareTo(LookupTable other, bool withId = true)
        {
            if (other == null) return false;
            if (withId && Id != other.Id) return false;
            return InternalName == other.InternalName;
        }
    }
}
