using System;
using valreza.CaptureThis.Common.Lookup;

namespace valreza.Learning.Domain.Entities.Lookup
{
    /// <summary>
    /// Condition of a lookup rule: a field checked by CheckType against CheckValue, or, without a
    /// field, a custom condition named by CustomSettingImpl.
    /// </summary>
    [Serializable]
    public class RuleCondition : EntityBase, ICloneable
    {
        public virtual int? FieldId { get; set; }

        public virtual string CustomSettingImpl { get; set; }

        public virtual CheckType CheckType { get; set; }

        public virtual string CheckValue { get; set; }

        /// <summary>
        /// The check value as it is shown (a value-list key as its display text).
        /// </summary>
        public virtual string CheckDisplayValue { get; set; }

        public virtual bool IsActive { get; set; }

        public virtual object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// Equal in content, whatever the ids.
        /// </summary>
        public virtual bool ContentEqual(RuleCondition other)
        {
            return CompareTo(other, false);
        }

        public virtual bool CompareTo(RuleCondition other, bool withId = true)
        {
            if (other == null) return false;
            if (withId && Id != other.Id) return false;
            return FieldId == other.FieldId && CustomSettingImpl == other.CustomSettingImpl && CheckType == other.CheckType
                   && CheckValue == other.CheckValue && IsActive == other.IsActive;
        }
    }
}
