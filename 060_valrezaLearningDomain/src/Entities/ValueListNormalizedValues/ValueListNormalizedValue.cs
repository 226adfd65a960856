using System;

namespace valreza.Learning.Domain.Entities.ValueListNormalizedValues
{
    /// <summary>
    /// Normalized text of a value list row, used to match document text against the row.
    /// </summary>
    [Serializable]
    public class ValueListNormalizedValue : EntityBase
    {
        public virtual int ValueId { get; set; }
    }
}
