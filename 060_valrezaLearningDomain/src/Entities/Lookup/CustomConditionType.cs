using System;

namespace valreza.Learning.Domain.Entities.Lookup
{
    /// <summary>
    /// A type of custom condition, named by its type name and shown under its display name.
    /// </summary>
    [Serializable]
    public class CustomConditionType : EntityBase
    {
        public virtual string Name { get; set; }
        public virtual string TypeName { get; set; }
        public virtual string DisplayName { get; set; }
        public virtual bool IsActive { get; set; }

        public override bool Equals(object obj)
        {
            return obj is CustomConditionType other && other.TypeName == TypeName;
        }

        public override int GetHashCode()
        {
            return TypeName?.GetHashCode() ?? 0;
        }

        /// <summary>
        /// Equal in what the administration keeps of a condition type: its name and type name.
        /// </summary>
        public virtual bool AdminCompareTo(CustomConditionType other)
        {
            return other != null && Name == other.Name && TypeName == other.TypeName;
        }
    }
}
