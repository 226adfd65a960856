using System;

namespace valreza.Learning.Domain.Entities.ValueListNormalizedValues
{
    /// <summary>
    /// Normalized text of a value list row, used to match document text against the row.
    /// </summary>
    [Serializable]
    public class ValueListNormalizedValue : EntityBase
    {
        public virtual string NormalizedValue { get; set; }

        public virtual int ValueId { get; set; }
        public virtual int ColumnIdx { get; set; }
        public virtual string SoundExValues { get; set; }
        public virtual Guid SearchValueId { get; set; }
        /// <summary>
        /// Whether the value is new, unchanged, updated or to be deleted when the list is saved.
        /// </summary>
        public virtual valreza.CaptureThis.Common.Recognition.ValueLists.ValueListElementDataState State { get; set; }
        public virtual OrgnisationalUnitCollection OrgnisationalUnitCollection { get; set; } = new OrgnisationalUnitCollection();
    }
}
