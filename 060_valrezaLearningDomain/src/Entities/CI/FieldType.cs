using System;
using valreza.Learning.Domain.ValueObjects.CI;

namespace valreza.Learning.Domain.Entities.CI
{
    /// <summary>
    /// Type of a field (date, amount, text, a format or special format ...); the first field type
    /// of a field decides its .NET value type.
    /// </summary>
    [Serializable]
    public class FieldType : EntityBase, ICloneable
    {
        public virtual string InternalName { get; set; }

        public virtual FieldTypeCategory Category { get; set; }

        public virtual Type ValueType { get; set; }

        public virtual object Clone()
        {
            var clone = (FieldType)MemberwiseClone();
            clone.Category = (FieldTypeCategory)Category?.Clone();
            return clone;
        }
    }
}
